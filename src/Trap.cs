using UnityEngine;

/// <summary>
/// A trap object, carried by a zombie or placed in a level; TrapType says how it kills.
/// </summary>
public class Trap : MonoBehaviour
{
	#region Enums
	
	/// <summary>
	/// The kinds of trap hit that Character.HitByTrap tells apart.
	/// </summary>
	public enum TrapType
	{
		Explosion,
		Toxic,
		Lightning,
		Fireworks,
		Propane
	}
	#endregion
}
