// Stand-in for NGUI's UITexture (the NGUI library is not here): a widget that keeps the texture
// it shows.
using UnityEngine;

/// <summary>
/// A texture widget.
/// </summary>
public class UITexture : UIWidget
{
	[SerializeField]
	private Texture texture;

	/// <summary>
	/// The shown texture.
	/// </summary>
	public Texture mainTexture
	{
		get { return texture; }
		set { texture = value; }
	}
}
