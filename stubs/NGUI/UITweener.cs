// Stand-in for the base of NGUI's tweens (the NGUI library is not here): moves a factor from 0 to
// 1 over the duration in game time, applying it each frame.
using UnityEngine;

/// <summary>
/// A tween: while enabled, advances its factor by Time.deltaTime / duration, applies it, and
/// disables itself at the end.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	/// <summary>
	/// Seconds from start to end.
	/// </summary>
	public float duration = 1f;

	private float factor;

	/// <summary>
	/// Enables the tween; it plays from its current factor to the end.
	/// </summary>
	public void PlayForward()
	{
		enabled = true;
	}

	/// <summary>
	/// Goes back to the start and applies it.
	/// </summary>
	public void ResetToBeginning()
	{
		factor = 0f;
		Apply(0f);
	}

	// Protected, not private: the engine looks life-cycle methods up on the derived tween.
	protected void Update()
	{
		factor = duration > 0f ? factor + Time.deltaTime / duration : 1f;
		if (factor > 1f)
			factor = 1f;

		Apply(factor);

		if (factor >= 1f)
			enabled = false;
	}

	/// <summary>
	/// Sets the tweened value for the factor (0 is from, 1 is to).
	/// </summary>
	protected abstract void Apply(float f);
}
