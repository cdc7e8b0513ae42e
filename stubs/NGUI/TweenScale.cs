// Stand-in for NGUI's TweenScale (the NGUI library is not here): tweens its object's local scale.
using UnityEngine;

/// <summary>
/// Tweens transform.localScale from <see cref="from"/> to <see cref="to"/>.
/// </summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Apply(float f)
	{
		transform.localScale = Vector3.Lerp(from, to, f);
	}
}
