/*
 * A pop-in window that sells one power-up, unlimited ammo or fast reload, chosen by the PowerUp
 * field. A caller opens it with Show and passes the action that turns the power-up on. That action
 * runs after a star purchase or when an ad video finishes, and the window then closes. When the
 * player has too few stars, the window switches to its out-of-stars panel. After redirectTime
 * seconds it closes, opens the shop and starts the shop's 200-star purchase. The static IsActive
 * flag lets other screens see that the window is open.
 */
using UnityEngine;
using System.Collections;

public class BuyPowerupWindow : PopInWindow
{
    public enum PowerUps : int { UnlimitedAmmo, FastReload }
	private enum WindowStates : int { Default, OutOfStars }

	public BuyPowerupWindow.PowerUps PowerUp;
	
	public GameObject DefaultContainer;
	public GameObject OutOfStarsContainer;
	public ShopGui ShopObj;
	
	/// <summary>
	/// Index 0 is shown when there is no network connection and index 1 when there is, so the array
	/// needs at least two entries.
	/// </summary>
	public GameObject[] WatchAdBtnContainers;
	
    private System.Action activateCallback;
	/// <summary>
	/// Cost in stars of either power-up, used by the affordability check and by both Buy methods.
	/// </summary>
	private int price = 10;
	private float redirectTime = 2.0f;
	
	public static bool IsActive { get; private set; }
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
			OnPressingClose();
	}
	
	public void Show(System.Action activateCallback)
	{
		if(localObject == null)
			localObject = this.gameObject;
		
		// Stored before anything can trigger it: WatchedReloadVideo and WatchedAmmoVideo invoke it
		// without a null check, so Show must run before any buy or watch action.
		this.activateCallback = activateCallback;
		
		localObject.SetActive(true);
		
		bool isConnected = NetworkTester.IsConnected();
		
		WatchAdBtnContainers[0].SetActive(!isConnected);
		WatchAdBtnContainers[1].SetActive(isConnected);
		
		IsActive = true;
	}
	
	public void OnPressingBuyWithStars()
	{
		int stars = ProgressManager.GetStars();
		
		// A player with exactly price stars can buy; 10 stars against a price of 10 leaves 0.
		if(stars >= price)
		{
			if(PowerUp == PowerUps.FastReload)
				BuyFastReload();
			else if(PowerUp == PowerUps.UnlimitedAmmo)
				BuyUnlimitedAmmo();
		}
		else
		{
			SwitchState(WindowStates.OutOfStars);
			StartRedirect();
		}
	}
	
	public void OnPressingWatchMovie()
	{
		// Offline, pressing the watch button does nothing; this matches Show, which switches the
		// ad button containers when there is no connection.
		if(!NetworkTester.IsConnected()) return;

		if(PowerUp == PowerUps.FastReload)
			WatchFastReloadMovie();
		else
			WatchUnlimitedAmmoMovie();
	}
	
	public void OnPressingClose()
	{
		// Resetting to the default panel keeps the next Show from opening on the out-of-stars
		// panel.
		SwitchState(WindowStates.Default);
		localObject.SetActive(false);
		IsActive = false;
	}
	
	private void SwitchState(BuyPowerupWindow.WindowStates newState)
	{
		DefaultContainer.SetActive(newState == WindowStates.Default);
		OutOfStarsContainer.SetActive(newState == WindowStates.OutOfStars);
	}
	
	private void WatchFastReloadMovie()
	{
		AdManager.Instance.PlayVideo("LevelStart", WatchedReloadVideo);
	}
	
	private void WatchUnlimitedAmmoMovie()
	{
		//play the ad
		AdManager.Instance.PlayVideo("LevelStart", WatchedAmmoVideo);
	}
	
	private void BuyFastReload()
	{
		int stars = ProgressManager.GetStars();
		
		// Both the saved count and the on-screen counter get stars - price, so 25 stars become 15.
		ProgressManager.SetStars(stars - price);
		StarBoosterGui.Instance.SetStars(stars - price);
		
		// Reuses the video-finished handler, so a purchase activates the power-up and closes the
		// window the same way an ad reward does.
		WatchedReloadVideo();
		
		AnalyticsManager.ReportWalletDecrease(price, "QuickReload");

		// When the player is not signed in to Google Play, the deduction is also recorded as a
		// negative amount of unsaved stars.
		if(!GooglePlay.IsSignedIn)
		{
			ProgressManager.AddUnsavedStars(-price);
		}
	}
	
	private void BuyUnlimitedAmmo()
	{
		int stars = ProgressManager.GetStars();
		
		ProgressManager.SetStars(stars - price);
		StarBoosterGui.Instance.SetStars(stars - price);
		
		WatchedAmmoVideo();
		
		AnalyticsManager.ReportWalletDecrease(price, "UnlimitedAmmo");

		if(!GooglePlay.IsSignedIn)
		{
			ProgressManager.AddUnsavedStars(-price);
		}
	}
	
	private void StartRedirect()
	{
		StartCoroutine(RedirectAfterSeconds(redirectTime));
	}
	
	private IEnumerator RedirectAfterSeconds(float time)
	{
		yield return new WaitForSeconds(time);
		
		// Closes this window before opening the shop and starting its 200-star purchase.
		OnPressingClose();
		ShopObj.Show(ShopGui.GuiStates.Default);
        ShopObj.OnPressingBuy200Stars();
	}
	
	private void WatchedReloadVideo()
	{
		activateCallback();
		OnPressingClose();
	}
	
	private void WatchedAmmoVideo()
	{
		activateCallback();
		OnPressingClose();
	}
}
