/*
 * Runs the popup for one skin as a small state machine: each WindowStates value has its own
 * container, and SwitchState shows exactly that one. ShopGui opens it through ToggleWindow with a
 * starting state. The buttons then move it through buy, download or load, and equip, and
 * SkinLoader results arrive in OnSkinLoaded. parentGui, selectedSkin and selectedData are set on
 * opening and kept after closing. SwitchState refreshes the parent's skin buttons on every change,
 * so the window must be opened with a ShopGui before any state switch. Buying without enough stars
 * shows a notice and, after redirectTime seconds, sends the player to a star pack.
 */
using System.Collections;
using UnityEngine;

public class SkinInfoWindow : MonoBehaviour
{
	public enum WindowStates
	{
		BuySkin,
		UnableToBuy,
		DownloadSkin,
		DownloadingSkin,
		DownloadingError,
		LoadSkin,
		EquipSkin,
		NotEnoughStars
	}

	public GameObject BuyContainer;
	
	public GameObject UnableToBuyContainer;
	
	public GameObject DownloadContainer;
	
	public GameObject DownloadingContainer;
	
	public GameObject DownloadingErrorContainer;
	
	public GameObject LoadContainer;
	
	public GameObject EquipContainer;
	
	public GameObject NotEnoughStarsContainer;
	
	public Transform LoadingCircle;
	
	public UISprite[] HeaderSprites;
	
	public UILabel[] HeaderLabels;
	
	public UILabel[] BodyLabels;
	
	public UILabel PriceLabel;

	private GameObject localObject;
	
	private ShopGui parentGui;
	
	private SkinInfoWindow.WindowStates currentState;
	
	private SkinManager.Skins selectedSkin;
	
	private SkinManager.SkinData selectedData;
	
	private float redirectTime = 2f;

	private void Update()
	{
		// Spins the loading circle clockwise at 100 degrees per second, only while a download is
		// running.
		if (this.currentState == SkinInfoWindow.WindowStates.DownloadingSkin)
		{
			Vector3 angles = this.LoadingCircle.localEulerAngles;
			angles.z = angles.z - 100f * Time.deltaTime;
			this.LoadingCircle.localEulerAngles = angles;
		}
	}

	/// <summary>
	/// Closing only deactivates the object and returns, leaving parentGui and the selected skin as
	/// they were. On opening, a BuySkin request for a skin that cannot be bought becomes
	/// UnableToBuy, and parentGui is assigned before SwitchState, which needs it. The price label
	/// is set only for buyable skins: a price of 150 gives "[ffff00]x[-]150", which NGUI colour
	/// markup renders as a yellow x followed by the amount.
	/// </summary>
	public void ToggleWindow(bool isActive, ShopGui parentGui = null, SkinInfoWindow.WindowStates windowState = SkinInfoWindow.WindowStates.BuySkin, SkinManager.Skins skin = SkinManager.Skins.Default)
	{
		AnalyticsManager.ReportFlowStep(string.Concat(new string[] { "ToggleWindow:", windowState.ToString(), "Skin:", skin.ToString() }));
		if (this.localObject == null)
		{
			this.localObject = base.gameObject;
		}
		this.localObject.SetActive(isActive);
		if (!isActive)
		{
			return;
		}
		this.selectedData = SkinManager.GetSkinData(skin);
		if (windowState == SkinInfoWindow.WindowStates.BuySkin && !this.selectedData.CanBeBought)
		{
			windowState = SkinInfoWindow.WindowStates.UnableToBuy;
		}
		this.parentGui = parentGui;
		this.selectedSkin = skin;
		this.SwitchState(windowState);
		string skinName = Translator.GetText(this.selectedData.NameId);
		for (int i = 0; i < this.HeaderLabels.Length; i++)
		{
			this.HeaderLabels[i].text = skinName;
		}
		string description = Translator.GetText(this.selectedData.DescriptionId);
		for (int j = 0; j < this.BodyLabels.Length; j++)
		{
			this.BodyLabels[j].text = description;
		}
		string headerSprite = this.GetHeaderSprite();
		for (int k = 0; k < this.HeaderSprites.Length; k++)
		{
			this.HeaderSprites[k].spriteName = headerSprite;
		}
		if (this.selectedData.CanBeBought)
		{
			this.PriceLabel.text = string.Concat("[ffff00]x[-]", this.selectedData.Price);
		}
	}

	/// <summary>
	/// With too few stars, for example a price of 150 and 30 stars owned, the window shows
	/// NotEnoughStars and redirects for the 120 missing stars. Otherwise the price is taken off the
	/// stored and displayed star count before the skin is unlocked. When the player is not signed
	/// in to Google Play, the deduction is also recorded as negative unsaved stars.
	/// </summary>
	public void OnPressingBuyBtn()
	{
		if (!this.selectedData.CanBeBought)
		{
			return;
		}
		int stars = ProgressManager.GetStars();
		if (stars < this.selectedData.Price)
		{
			this.SwitchState(SkinInfoWindow.WindowStates.NotEnoughStars);
			int starsMissing = this.selectedData.Price - stars;
			this.StartRedirect(starsMissing);
			return;
		}
		stars -= this.selectedData.Price;
		ProgressManager.SetStars(stars);
		StarBoosterGui.Instance.SetStars(stars);
		AnalyticsManager.ReportFlowStep(string.Concat("PressedBuy:", this.selectedData.NameId));
		AnalyticsManager.ReportWalletDecrease(this.selectedData.Price, this.selectedData.NameId);
		if (!GooglePlay.IsSignedIn)
		{
			ProgressManager.AddUnsavedStars(-this.selectedData.Price);
		}
		SkinManager.UnlockSkin(this.selectedSkin);
		// A newly bought skin goes to Download if its files are not on disk, and otherwise
		// straight to Equip.
		if (!SkinLoader.GotSkinOnDisk(this.selectedSkin))
		{
			this.SwitchState(SkinInfoWindow.WindowStates.DownloadSkin);
		}
		else
		{
			this.SwitchState(SkinInfoWindow.WindowStates.EquipSkin);
		}
	}

	public void OnPressingDownloadBtn()
	{
		AnalyticsManager.ReportFlowStep(string.Concat("PressedDownload:", this.selectedSkin));
		// Both download and load report their result to OnSkinLoaded.
		SkinLoader.DownloadSkins(this.selectedSkin, this.OnSkinLoaded);
		this.SwitchState(SkinInfoWindow.WindowStates.DownloadingSkin);
	}

	/// <summary>
	/// Unlike download, loading does not change state; the window stays in LoadSkin until
	/// OnSkinLoaded runs.
	/// </summary>
	public void OnPressingLoadBtn()
	{
		AnalyticsManager.ReportFlowStep(string.Concat("PressedLoad:", this.selectedSkin));
		SkinLoader.LoadSkins(this.selectedSkin, this.OnSkinLoaded);
	}

	public void OnPressingEquipBtn()
	{
		// Equipping the skin that is already current just closes the window.
		if (this.selectedSkin == SkinManager.CurrentSkin)
		{
			this.ToggleWindow(false, null, SkinInfoWindow.WindowStates.BuySkin, SkinManager.Skins.Default);
			return;
		}
		AnalyticsManager.ReportFlowStep(string.Concat("PressedEquip:", this.selectedSkin));
		SkinManager.SwitchSkin(this.selectedSkin);
		// The parent's buttons are refreshed before closing, and other listeners learn of the
		// change through the OnSkinSwitched message.
		this.parentGui.UpdateSkinButtons();
		this.ToggleWindow(false, null, SkinInfoWindow.WindowStates.BuySkin, SkinManager.Skins.Default);
		MessagePump.Instance.SendMsg("OnSkinSwitched", null);
	}

	public void OnPressingAbortDownload()
	{
		AnalyticsManager.ReportFlowStep(string.Concat("PressedAbortDownload:", this.selectedSkin));
		// The state is not changed here; the result comes from the downloader.
		Downloader.Instance.AbortDownload();
	}

	public void OnPressingClose()
	{
		AnalyticsManager.ReportFlowStep(string.Concat("PressedClose:", this.selectedSkin));
		this.ToggleWindow(false, null, SkinInfoWindow.WindowStates.BuySkin, SkinManager.Skins.Default);
	}

	private void SwitchState(SkinInfoWindow.WindowStates newState)
	{
		this.BuyContainer.SetActive(newState == SkinInfoWindow.WindowStates.BuySkin);
		this.UnableToBuyContainer.SetActive(newState == SkinInfoWindow.WindowStates.UnableToBuy);
		this.DownloadContainer.SetActive(newState == SkinInfoWindow.WindowStates.DownloadSkin);
		this.DownloadingContainer.SetActive(newState == SkinInfoWindow.WindowStates.DownloadingSkin);
		this.DownloadingErrorContainer.SetActive(newState == SkinInfoWindow.WindowStates.DownloadingError);
		this.LoadContainer.SetActive(newState == SkinInfoWindow.WindowStates.LoadSkin);
		this.EquipContainer.SetActive(newState == SkinInfoWindow.WindowStates.EquipSkin);
		this.NotEnoughStarsContainer.SetActive(newState == SkinInfoWindow.WindowStates.NotEnoughStars);
		// Needs parentGui to be set. It runs on every state change so the store buttons follow
		// changes in ownership and downloads.
		this.parentGui.UpdateSkinButtons();
		this.currentState = newState;
	}

	/// <summary>
	/// Any skin not listed here gets an empty sprite name.
	/// </summary>
	private string GetHeaderSprite()
	{
		if (this.selectedSkin == SkinManager.Skins.Default)
		{
			return "SkinImage-Big-Default";
		}
		if (this.selectedSkin == SkinManager.Skins.SuperHero)
		{
			return "SkinImage-Big-Superhero";
		}
		if (this.selectedSkin == SkinManager.Skins.Medical)
		{
			return "SkinImage-Big-Nurse";
		}
		if (this.selectedSkin == SkinManager.Skins.Funk)
		{
			return "SkinImage-Big-Funk";
		}
		if (this.selectedSkin == SkinManager.Skins.Cube)
		{
			return "SkinImage-Big-Cube";
		}
		if (this.selectedSkin == SkinManager.Skins.Demon)
		{
			return "SkinImage-Big-Demons";
		}
		if (this.selectedSkin == SkinManager.Skins.Dev)
		{
			return "SkinImage-Big-Developers";
		}
		if (this.selectedSkin == SkinManager.Skins.FiftyLevels)
		{
			return "SkinImage-Big-50levels";
		}
		if (this.selectedSkin == SkinManager.Skins.HundredLevels)
		{
			return "SkinImage-Big-100Levels";
		}
		if (this.selectedSkin == SkinManager.Skins.Snipe)
		{
			return "SkinImage-Big-Snipers";
		}
		if (this.selectedSkin == SkinManager.Skins.Summer)
		{
			return "SkinImage-Big-Hippie";
		}
		return string.Empty;
	}

	private void StartRedirect(int starsMissing)
	{
		base.StartCoroutine(this.RedirectAfterSeconds(this.redirectTime, starsMissing));
	}

	/// <summary>
	/// Closes this window, returns the store to its default view, then picks a pack by the
	/// shortfall: more than 200 missing buys 500 stars, 101 to 200 buys 200, and otherwise 100. For
	/// example, 120 missing opens the 200-star purchase, and exactly 200 missing does too.
	/// </summary>
	private IEnumerator RedirectAfterSeconds(float time, int starsMissing)
	{
		yield return new WaitForSeconds(time);
		this.OnPressingClose();
		this.parentGui.OnPressingBackBtn();
		if (starsMissing > 200)
		{
			this.parentGui.OnPressingBuy500Stars();
		}
		else if (starsMissing > 100)
		{
			this.parentGui.OnPressingBuy200Stars();
		}
		else
		{
			this.parentGui.OnPressingBuy100Stars();
		}
	}

	private void OnSkinLoaded(int statusId)
	{
		// Only NoIssues counts as success, and success goes straight to equipping. Any other value
		// shows the error state.
		if (statusId == (int)Downloader.DownloadMessages.NoIssues)
		{
			this.OnPressingEquipBtn();
		}
		else
		{
			this.SwitchState(SkinInfoWindow.WindowStates.DownloadingError);
		}
	}
}
