// Stand-in for NGUI's UIToggle (the NGUI library is not here): a checkbox that keeps its value and
// tells its listeners when the value changes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A checkbox. A change of value notifies the listeners once, with <see cref="current"/> set to
/// this toggle; setting the same value notifies nobody.
/// </summary>
public class UIToggle : MonoBehaviour
{
	/// <summary>
	/// The toggle whose change is being handled, else null.
	/// </summary>
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	private bool isChecked;

	static UIToggle()
	{
		Host.OnReset += () => current = null;
	}

	/// <summary>
	/// Whether the box is checked.
	/// </summary>
	public bool value
	{
		get { return isChecked; }
		set
		{
			if (isChecked == value)
				return;

			isChecked = value;

			UIToggle previous = current;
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

	/// <summary>
	/// A click flips the box.
	/// </summary>
	private void OnClick()
	{
		value = !value;
	}
}
