/// <summary>
/// Callback taking no arguments and returning nothing; any such method fits.
/// </summary>
public delegate void SimpleEvent();
