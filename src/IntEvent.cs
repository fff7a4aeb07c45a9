/// <summary>
/// Handler that takes one int value; IIDChooser raises OnValueChanged with it.
/// </summary>
public delegate void IntEvent(int value);
