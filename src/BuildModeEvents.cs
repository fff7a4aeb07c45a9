//is toggled twice when World artist deletes placeables -> if tries to delete object in start place where is a spider, spider will be unspawned and deleted
//on BuildMode exit placeables are still in animation and will jump to their original place, if enter and exit build mode when still in animation of jumping -> placeable will jump again to original place
public class BuildModeChangedEvent
{
    public BuildModeState Mode;
    public bool SoundOff;
}

public class BuildModeCategoryChangedEvent
{
    public CategoryObject Category;
}

/// <summary>
/// Off = 0 is normal play, so a default event reads as build mode closed. Furnishing is the mode
/// BuildMode opens with; Buildings is the buildings category, fired by SetBuildModeState.
/// </summary>
public enum BuildModeState
{
    Off,
    Furnishing,
    Buildings
}

/// <summary>
/// IsBeingDragged false marks the end of a drag; IsCanceling tells a cancel apart from a normal
/// drop.
/// </summary>
public class PlaceableDragEvent
{
    public bool IsBeingDragged;
    public Placeable Placable;
    public ItemID[] CompatibleBuildings; // DEPRECATED
    public bool PrepareToUse;
    public bool IsCanceling;
}

//use inventory / underwater building / buy menu / in build mode press RMB (also toggles event IsBeingDragged to false)
public class CancelDragEvent
{
}

public class DemolishEvent
{
    public Placeable Placable;
}

//its called when enter expand in build mode
public class PreparePlaceableToUseEvent { }
