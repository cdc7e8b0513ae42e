/// <summary>
/// What a mission asks of the player: kill a number of zombies, or keep them from running away.
/// </summary>
public enum MissionStyle
{
	KillAction,
	RunAwayAction
}
