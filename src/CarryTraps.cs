/// <summary>
/// The trap a zombie carries in its right hand, or None. Each skin holds one prefab a trap, named
/// after the value.
/// </summary>
public enum CarryTraps
{
	None,
	Explosion,
	Toxic,
	Lightning,
	Fireworks,
	Propane
}
