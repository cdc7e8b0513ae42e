// Stand-in for NGUI's UIWidget (the NGUI library is not here): the base of the drawn interface
// pieces, keeping the colour and alpha the game sets. Nothing is drawn.
using UnityEngine;

/// <summary>
/// A piece of the interface that would be drawn; keeps its colour, whose alpha is <see cref="alpha"/>.
/// </summary>
public class UIWidget : MonoBehaviour
{
	// Protected, not private: the copy made by Instantiate must see it from the derived widgets too.
	[SerializeField]
	protected Color widgetColor = Color.white;

	/// <summary>
	/// The widget's tint.
	/// </summary>
	public Color color
	{
		get { return widgetColor; }
		set { widgetColor = value; }
	}

	/// <summary>
	/// The tint's alpha.
	/// </summary>
	public float alpha
	{
		get { return widgetColor.a; }
		set { widgetColor.a = value; }
	}

	/// <summary>
	/// Does nothing: there is no renderer, so there are no pixels to fit the size to.
	/// </summary>
	public void MakePixelPerfect()
	{
	}
}
