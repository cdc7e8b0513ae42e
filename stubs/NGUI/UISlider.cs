// Stand-in for NGUI's UISlider (the NGUI library is not here): a progress bar the player drags;
// the dragging is the host's part, the value work is the bar's.

/// <summary>
/// A draggable progress bar.
/// </summary>
public class UISlider : UIProgressBar
{
}
