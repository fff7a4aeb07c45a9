/// <summary>
/// Static class containing input actions referces.
/// </summary>
public static class InputActions
{
	#region Fields And Properties

	///////////////////////////////////
	///// INPUTS TO MAKE REFERENCE ////
	///////////////////////////////////

	// Action names
	public static string Move { get; } = nameof(Move);
	/// <summary>
	/// nameof(Look) yields "Look", so the value is the property name itself, and renaming the
	/// property also changes the string.
	/// </summary>
	public static string Look { get; } = nameof(Look);
	/// <summary>
	/// Unlike the nameof entries, this value has a space ("Cursor Position"), so it differs from
	/// the property name and stays the same if the property is renamed.
	/// </summary>
	public static string CursorPosition { get; } = "Cursor Position";
	public static string Interact { get; } = nameof(Interact);
	public static string InteractSecondary { get; } = "Interact Secondary";
	public static string AnimalStatuses { get; } = "Animal Statuses";

	public static string MoreInfoHUD { get; } = "More Info HUD";

	public static string Run { get; } = nameof(Run);
	public static string Crouch { get; } = nameof(Crouch);
	public static string Exit { get; } = nameof(Exit);
	public static string Rotate { get; } = nameof(Rotate);

	// EQ system
	public static string EQ { get; } = nameof(EQ);
	/// <summary>
	/// Here the value is "Scroll Wheel", with a space, while EQ above it comes from nameof and is
	/// just "EQ".
	/// </summary>
	public static string ScrollWheel { get; } = "Scroll Wheel";
	public static string EQLeft { get; } = nameof(EQLeft);
	public static string EQStackLeft { get; } = "EQ Stack Left";

	public static string EQRight { get; } = nameof(EQRight);
	public static string EQStackRight { get; } = "EQ Stack Right";

	/// <summary>
	/// The value is "Dismount", not the property name DismountHorse, so any lookup using it must
	/// use this shorter text.
	/// </summary>
	public static string DismountHorse { get; } = "Dismount";

	////////////////////////////////////
	/// UI INPUTS TO MAKE REFERENCE ////
	////////////////////////////////////

	// U.I inputs
	public static string MoveUI { get; } = "Move UI";
	/// <summary>
	/// The UI entries add " UI" to the matching base text, so "Look" becomes "Look UI" and "Cursor
	/// Position" becomes "Cursor Position UI".
	/// </summary>
	public static string LookUI { get; } = "Look UI";
	public static string CursorPositionUI { get; } = "Cursor Position UI";

	public static string InteractUI { get; } = "Interact UI";
	public static string InteractSecondaryUI { get; } = "Interact Secondary UI";

	public static string RotateUI { get; } = "Rotate UI";
	public static string FunctionUI { get; } = "Function UI";
	public static string ExitUI { get; } = "Exit UI";

	public static string ScrollWheelUI { get; } = "Scroll Wheel UI";

	public static string RotateCameraUI { get; } = "Rotate Camera UI";

	public static string MoreInfoHUDUI { get; } = "More Info HUD UI";

	/// <summary>
	/// The text "Press Left Mouse Button" has no words in common with the property name, so
	/// searching for one will not find the other.
	/// </summary>
	public static string VirtualLeftMouseButton { get; } = "Press Left Mouse Button";
	public static string VirtualMouseVector { get; } = "Move Virtual Mouse";
	public static string Scroll { get; } = nameof(Scroll);

	/// <summary>
	/// Every entry is a get-only auto-property with an initializer, so its value is set once when
	/// the static class is initialized and cannot be reassigned.
	/// </summary>
	public static string ToggleConsole { get; } = "Toggle Console";

	public static string CloseConsole { get; } = "Close Console";
	public static string ConsoleUp { get; } = "Console Up";
	public static string ConsoleDown { get; } = "Console Down";
	public static string ScrollConsoleUp { get; } = "Scroll Console Up";
	public static string ScrollConsoleDown { get; } = "Scroll Console Down";
	public static string EnterCommand { get; } = "Enter Command";

	#endregion
}
