/*
 * The pause-settings panel. Enabling it shows the cursor and plays the scale-in tween; disabling
 * hides the cursor and rewinds the tween. Closing it saves the scope speed and sets the time scale
 * back to 1, and the slider callback maps its 0..1 value onto ScopeMovement.DragSpeed.
 */
using UnityEngine;

public class SettingsWindowGui : MonoBehaviour
{
	public Transform ScaleableContainer;
	
	public TweenScale ScaleTween;
	
	private GameObject localObject;
	
	private void Awake()
	{
		this.localObject = this.gameObject;
	}
	
	private void OnDestroy()
	{
		this.localObject = null;
	}
	
	private void OnEnable()
	{
		Screen.showCursor = true;
		
		ScaleTween.PlayForward();
	}
	
	private void OnDisable()
	{
		Screen.showCursor = false;
		ScaleTween.ResetToBeginning();
	}
	
	public void OnClickingHideSettingsWindow()
	{
		localObject.SetActive(false);
		
		// Saved under "ScopeSpeed", the key GuiManager.InitScopeSlider reads at start.
		SaveScopeSpeed();
		
		Time.timeScale = 1.0f;
	}
	
	public void OnScopeSpeedChanged()
	{
		// This is the inverse of GuiManager.InitScopeSlider; a slider value of 0.25 with a range
		// of 1..5 gives 2.
		ScopeMovement.DragSpeed = Mathf.Lerp(ScopeMovement.DragSpeedMin, ScopeMovement.DragSpeedMax, UIProgressBar.current.value);
	}
	
	public void OnScalingDone()
	{
		ScaleableContainer.localScale = Vector3.one;
	}
	
	private void SaveScopeSpeed()
	{
		PlayerPrefs.SetFloat("ScopeSpeed", ScopeMovement.DragSpeed);
	}
}
