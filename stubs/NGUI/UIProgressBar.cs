// Stand-in for NGUI's UIProgressBar (the NGUI library is not here): a bar that keeps its 0 to 1
// value and tells its listeners when it changes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bar filled from 0 to 1. A change of value notifies the listeners once, with
/// <see cref="current"/> set to this bar; setting the same value notifies nobody.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
	/// <summary>
	/// The bar whose change is being handled, else null.
	/// </summary>
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	// Protected, not private: the copy made by Instantiate must see it from UISlider too.
	[SerializeField]
	protected float barValue = 1f;

	static UIProgressBar()
	{
		Host.OnReset += () => current = null;
	}

	/// <summary>
	/// The fill, kept within 0 and 1.
	/// </summary>
	public float value
	{
		get { return barValue; }
		set
		{
			float clamped = value < 0f ? 0f : (value > 1f ? 1f : value);
			if (clamped == barValue)
				return;

			barValue = clamped;

			UIProgressBar previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = previous;
			}
		}
	}
}
