// Stand-in for NGUI's TweenAlpha (the NGUI library is not here): tweens the alpha of the widget
// on its object.
using UnityEngine;

/// <summary>
/// Tweens the alpha of its object's UIWidget from <see cref="from"/> to <see cref="to"/>.
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Apply(float f)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.alpha = from + (to - from) * f;
	}
}
