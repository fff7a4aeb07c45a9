/// <summary>
/// Shop item categories; None is 0, ExtensionTicket last at 7.
/// </summary>
public enum ShopCategory
{
    None,
    Food,
    Medical,
    Higiene,
    Toy,
    Decoration,
    Other,
    ExtensionTicket
}
