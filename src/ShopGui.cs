/*
 * Drives the store screen, which has two views: a default view of star packs and the ad-free
 * offer, and a skin view with one button per skin. Show activates the object, refreshes prices,
 * skin buttons and the ad-free display, then switches to the requested view. SwitchState toggles
 * the two containers and records the view in currentState, which decides what closing does. Skin
 * presses go through ClickedOnSkin to open the SkinInfoWindow in the state that matches the skin's
 * ownership, disk and memory status. That window calls back into UpdateSkinButtons and the
 * star-pack purchase methods, and purchases go through IAPManager with OnPurchasedProduct as the
 * callback.
 */
using UnityEngine;

public class ShopGui : MonoBehaviour
{
	public enum GuiStates
	{
		Default,
		Skin
	}

	public GameObject DefaultContainer;
	
	public GameObject SkinContainer;
	
	public SkinInfoWindow SkinInfoGui;
	
	public ConfirmBuyWindow ConfirmWindow;
	
	public SkinStoreBtn[] SkinStoreBtns;
	
	public UILabel[] ShopItemPrices;
	
	public UISprite AdFreeIcon;

	/// <summary>
	/// Cached on the first call to Show; OnPressingClose uses it to hide the shop.
	/// </summary>
	private GameObject localObject;
	
	private ShopGui.GuiStates currentState;

	/// <summary>
	/// Set true by Show, and set false only when the shop is closed from the default view.
	/// </summary>
	public static bool IsActive { get; set; }

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.OnPressingClose();
		}
	}

	public void Show(ShopGui.GuiStates startingState = ShopGui.GuiStates.Default)
	{
		if (this.localObject == null)
		{
			this.localObject = base.gameObject;
		}
		this.localObject.SetActive(true);
		this.UpdateShopPrices();
		this.UpdateSkinButtons();
		this.UpdateAdFreeVersion();
		AnalyticsManager.ReportFlowStart("Store");
		this.SwitchState(startingState);
		ShopGui.IsActive = true;
	}

	/// <summary>
	/// Button i stands for the skin whose enum value is i, so the order of SkinStoreBtns must match
	/// SkinManager.Skins. SetAvailable runs first because Toggle and ToggleDownloaded do nothing on
	/// a button it marked unavailable. Index 0 is always treated as downloaded.
	/// </summary>
	public void UpdateSkinButtons()
	{
		SkinManager.Skins currentSkin = SkinManager.CurrentSkin;
		for (int i = 0; i < this.SkinStoreBtns.Length; i++)
		{
			SkinManager.Skins skin = (SkinManager.Skins)i;
			SkinManager.SkinData skinData = SkinManager.GetSkinData(skin);
			this.SkinStoreBtns[i].SetAvailable(SkinManager.GotSkin(skin), skinData.CanBeBought, skinData.Price, Translator.GetText(skinData.DescriptionId));
			this.SkinStoreBtns[i].Toggle(currentSkin == skin);
			this.SkinStoreBtns[i].ToggleDownloaded(i == 0 || SkinLoader.GotSkinOnDisk(skin));
		}
	}

	/// <summary>
	/// Backs out one level: from the skin view it returns to the default view, and only from the
	/// default view does it hide the shop.
	/// </summary>
	public void OnPressingClose()
	{
		if (this.currentState == ShopGui.GuiStates.Default)
		{
			ShopGui.IsActive = false;
			this.localObject.SetActive(false);
			AnalyticsManager.ReportFlowStep("ClosingStore");
		}
		else
		{
			this.SwitchState(ShopGui.GuiStates.Default);
		}
	}

	public void OnPressingSkinBtn()
	{
		this.SwitchState(ShopGui.GuiStates.Skin);
	}

	public void OnPressingBackBtn()
	{
		this.SwitchState(ShopGui.GuiStates.Default);
	}

	public void OnPressingBuy100Stars()
	{
		IAPManager.Buy(IAPManager.Products.OneHundredStars, this.OnPurchasedProduct);
	}

	public void OnPressingBuy200Stars()
	{
		IAPManager.Buy(IAPManager.Products.TwoHundredStars, this.OnPurchasedProduct);
	}

	public void OnPressingBuy500Stars()
	{
		IAPManager.Buy(IAPManager.Products.FiveHundredStars, this.OnPurchasedProduct);
	}

	public void OnPressingBuyAdFreeVersion()
	{
		// When ad mode is already off, the ad-free product is not offered again.
		if (!Settings.AdMode)
		{
			return;
		}
		IAPManager.Buy(IAPManager.Products.AdFreeVersion, this.OnPurchasedProduct);
	}

	public void OnPressingDefaultSkinBtn()
	{
		// The default skin skips the ownership and download checks in ClickedOnSkin and always
		// opens in the equip state.
		this.SkinInfoGui.ToggleWindow(true, this, SkinInfoWindow.WindowStates.EquipSkin, SkinManager.Skins.Default);
	}

	public void OnPressingSuperHeroSkinBtn()
	{
		this.ClickedOnSkin(SkinManager.Skins.SuperHero);
	}

	public void OnPressingMedicalSkinBtn()
	{
		this.ClickedOnSkin(SkinManager.Skins.Medical);
	}

	public void OnPressingFunkSkinBtn()
	{
		this.ClickedOnSkin(SkinManager.Skins.Funk);
	}

	public void OnPressingCubeSkinBtn()
	{
		this.ClickedOnSkin(SkinManager.Skins.Cube);
	}

	public void OnPressingDemonSkinBtn()
	{
		this.ClickedOnSkin(SkinManager.Skins.Demon);
	}

	public void OnPressingDevSkinBtn()
	{
		this.ClickedOnSkin(SkinManager.Skins.Dev);
	}

	public void OnPressingFiftyLevelsSkinBtn()
	{
		this.ClickedOnSkin(SkinManager.Skins.FiftyLevels);
	}

	public void OnPressingHundredLevelsSkinBtn()
	{
		this.ClickedOnSkin(SkinManager.Skins.HundredLevels);
	}

	public void OnPressingSnipeSkinBtn()
	{
		this.ClickedOnSkin(SkinManager.Skins.Snipe);
	}

	public void OnPressingSummerSkinBtn()
	{
		this.ClickedOnSkin(SkinManager.Skins.Summer);
	}

	private void SwitchState(ShopGui.GuiStates newState)
	{
		this.DefaultContainer.SetActive(newState == ShopGui.GuiStates.Default);
		this.SkinContainer.SetActive(newState == ShopGui.GuiStates.Skin);
		// Skin buttons are refreshed on entering the skin view, so they reflect any purchases or
		// switches made since Show.
		if (newState == ShopGui.GuiStates.Skin)
		{
			this.UpdateSkinButtons();
		}
		this.currentState = newState;
		AnalyticsManager.ReportFlowStep(string.Concat("Category: ", newState.ToString()));
	}

	/// <summary>
	/// Label i shows the product whose enum value is i + 1, so label 0 shows product 1. A product
	/// with no data keeps its existing label text.
	/// </summary>
	private void UpdateShopPrices()
	{
		for (int i = 0; i < this.ShopItemPrices.Length; i++)
		{
			IAPManager.Products product = (IAPManager.Products)(i + 1);
			IAPManager.ProductData productData = IAPManager.GetProductData(product);
			if (productData == null)
			{
				continue;
			}
			this.ShopItemPrices[i].text = productData.Price;
		}
	}

	/// <summary>
	/// Picks the first missing step: a skin that is not owned opens Buy, one owned but not on disk
	/// opens Download, one on disk but not in memory opens Load, and otherwise Equip.
	/// </summary>
	private void ClickedOnSkin(SkinManager.Skins skin)
	{
		if (!SkinManager.GotSkin(skin))
		{
			this.SkinInfoGui.ToggleWindow(true, this, SkinInfoWindow.WindowStates.BuySkin, skin);
		}
		else if (!SkinLoader.GotSkinOnDisk(skin))
		{
			this.SkinInfoGui.ToggleWindow(true, this, SkinInfoWindow.WindowStates.DownloadSkin, skin);
		}
		else if (!SkinLoader.GotSkinInMemory(skin))
		{
			this.SkinInfoGui.ToggleWindow(true, this, SkinInfoWindow.WindowStates.LoadSkin, skin);
		}
		else
		{
			this.SkinInfoGui.ToggleWindow(true, this, SkinInfoWindow.WindowStates.EquipSkin, skin);
		}
	}

	/// <summary>
	/// When ad mode is off, price label 0 is hidden and the ad-free icon is shown in its place.
	/// </summary>
	private void UpdateAdFreeVersion()
	{
		this.ShopItemPrices[0].enabled = Settings.AdMode;
		this.AdFreeIcon.enabled = !Settings.AdMode;
	}

	/// <summary>
	/// Maps the bought product to a translated name for the confirmation window; any other product
	/// gives an empty name. The ad-free display is refreshed last so it matches Settings.AdMode
	/// after the purchase.
	/// </summary>
	private void OnPurchasedProduct(IAPManager.Products itemBought)
	{
		string wareString = string.Empty;
		if (itemBought == IAPManager.Products.AdFreeVersion)
		{
			wareString = Translator.GetText("AdFreeHeader");
		}
		else if (itemBought == IAPManager.Products.OneHundredStars)
		{
			wareString = Translator.GetText("OneHundredStars");
		}
		else if (itemBought == IAPManager.Products.TwoHundredStars)
		{
			wareString = Translator.GetText("TwoHundredStars");
		}
		else if (itemBought == IAPManager.Products.FiveHundredStars)
		{
			wareString = Translator.GetText("FiveHundredStars");
		}
		AnalyticsManager.ReportFlowStep(string.Concat("ItemBought:", itemBought.ToString()));
		this.ConfirmWindow.Show(wareString);
		this.UpdateAdFreeVersion();
	}
}
