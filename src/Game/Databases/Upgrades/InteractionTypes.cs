namespace Game.Databases.Upgrades
{
    public enum InteractionTypes
    {
        /// <summary>
        /// Zero value, so a field of this type that was never set reads as None.
        /// </summary>
        None, //none interaction
        OnlyFocus, //only with focus object started interaction
        UseFocused, //interaction with object that focused
        UseHeld, //interaction with object that is being held
        /// <summary>
        /// The held object is applied to the focused one, so both must be present.
        /// </summary>
        UseBoth, //interaction with to objects (held into focused)
        /// <summary>
        /// The values below have no description in this file.
        /// </summary>
        EnterUsableMode,
        ThrowOut,
        Drop
    }
}
