/// <summary>
/// The names are part of localisation keys (TranslationKeys "Blocksave " + reason).
/// </summary>
public enum BlockSavingReason
{
    None,
    Tutorial,
    PickUp,
    Dropping,
    HoldingAnimal,
    Delivery
}
