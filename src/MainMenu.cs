using UnityEngine;

/// <summary>
/// Main menu hub; the static Instance is valid only while this scene object exists. The static
/// fields carry what a level leaves for the menu across the scene load.
/// </summary>
public class MainMenu : MonoBehaviour
{
	private static MainMenu instance;
	
	#region Fields
	
	/// <summary>
	/// The scene id of the last level played, set when a level finishes its region and goes to the
	/// region window.
	/// </summary>
	public static int LastLevelId;
	
	/// <summary>
	/// Set by a level before loading the menu; the menu then opens on the region window once.
	/// </summary>
	public static bool ShouldGotoRegionWindow;
	
	public UILabel KillCountLabel;
	public GameObject InputBlocker;
	public GameObject RegionWindow;
	#endregion
	
	#region Properties
	
	public static MainMenu Instance
	{
		get { return instance; }
	}
	#endregion
	
	#region Unity methods
	
	private void Awake()
	{
		instance = this;
	}
	
	private void OnDestroy()
	{
		instance = null;
	}
	
	private void Start()
	{
		UpdateKillCount();
		
		if(ShouldGotoRegionWindow)
		{
			RegionWindow.SetActive(true);
			ShouldGotoRegionWindow = false;
		}
	}
	#endregion
	
	#region Menu
	
	/// <summary>
	/// Blocks the menu's buttons while an interstitial ad is showing.
	/// </summary>
	public void ToggleInputBlock(bool isActive)
	{
		InputBlocker.SetActive(isActive);
	}
	
	public void UpdateKillCount()
	{
		KillCountLabel.text = ProgressManager.GetTotalKillCount().ToString();
	}
	#endregion
}
