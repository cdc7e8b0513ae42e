/// <summary>
/// Drag speed of the sniper scope. The settings slider maps its 0 to 1 value linearly between
/// DragSpeedMin and DragSpeedMax, and the chosen speed is saved as "ScopeSpeed".
/// </summary>
public static class ScopeMovement
{
	#region Fields
	
	public static readonly float DragSpeedMin = 0.25f;
	public static readonly float DragSpeedMax = 2.0f;
	
	/// <summary>
	/// Starts at the speed used before the player picks one; it must stay between the minimum and
	/// maximum so the slider shows it.
	/// </summary>
	public static float DragSpeed = 1.0f;
	#endregion
}
