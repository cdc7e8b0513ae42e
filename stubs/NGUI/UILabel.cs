// Stand-in for NGUI's UILabel (the NGUI library is not here): a widget that keeps its text.
using UnityEngine;

/// <summary>
/// A text widget.
/// </summary>
public class UILabel : UIWidget
{
	[SerializeField]
	private string labelText = string.Empty;

	/// <summary>
	/// The shown text.
	/// </summary>
	public string text
	{
		get { return labelText; }
		set { labelText = value; }
	}
}
