// Stand-in for NGUI's UISprite (the NGUI library is not here): a widget that keeps the name of
// the atlas sprite it shows.
using UnityEngine;

/// <summary>
/// A sprite widget.
/// </summary>
public class UISprite : UIWidget
{
	[SerializeField]
	private string sprite = string.Empty;

	/// <summary>
	/// The name of the shown sprite.
	/// </summary>
	public string spriteName
	{
		get { return sprite; }
		set { sprite = value; }
	}
}
