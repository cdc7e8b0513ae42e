/*
 * Drives the shop through the handler names its buttons send, with GoogleIABStore and GoogleIAB
 * acting as the store: tests feed in prices and owned products, and GoogleIAB.Calls records each
 * store call so it can be counted. OpenShop and Press carry out each step, and OwnSkins builds the
 * shared skin setup used by the last three tests. The tests cover paid and unpaid star packs, the
 * ad-free purchase, consume retries, choosing a pack to cover a star shortfall, and buying,
 * downloading, loading and aborting skins, with LocalServer answering the download.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>
	/// Skin pack text with a Male and a Female prefab, each with an Animator and a Cape child; it
	/// is written to disk or served as a download.
	/// </summary>
	private const string Pack = "prefab Male\n: Animator\nCape\nprefab Female\n: Animator\nCape\n";

	/// <summary>
	/// IAPManager is initialized before the level starts, and one frame runs before the shop button
	/// is clicked.
	/// </summary>
	private static ShopGui OpenShop()
	{
		IAPManager.Initialize();
		Start("DC01_Diner");
		Host.Frame();
		Host.Find("StartingLevelGui").SendMessage("OnClickingShopBtn");
		return Find<ShopGui>("ShopGui");
	}

	/// <summary>
	/// The 0.1 seconds after the message let anything the handler starts over the next frames
	/// finish before the caller asserts.
	/// </summary>
	private static void Press(string target, string handler)
	{
		Host.Find(target).SendMessage(handler);
		Host.Run(0.1f);
	}

	[Fact]
	public void PaidStarPackAndAdFreeVersionAreCreditedAndEscapeStepsBack()
	{
		// The price label must show the store's string unchanged, and PayPurchases makes purchases
		// succeed.
		GoogleIABStore.AddProduct(new GoogleSkuInfo { productId = "one_hundred_stars", price = "0,99 €" });
		GoogleIABStore.PayPurchases = true;
		ShopGui shop = OpenShop();
		Assert.Equal("0,99 €", Find<UILabel>("PriceOneHundredStars").text);

		Press("ShopGui", "OnPressingBuy100Stars");
		Assert.True(Host.Find("ConfirmBuyWindow").activeSelf);
		Assert.Equal(Translator.GetText("OneHundredStars"), Find<UILabel>("WareLabel").text);
		// The 100 bought stars are added both to the total and to the unsaved stars, and exactly
		// one cloud save is made.
		Assert.Equal(100, ProgressManager.GetStars());
		Assert.Equal("100", StarBoosterGui.Instance.StarCounter.text);
		Assert.Equal(100, ProgressManager.GetUnsavedStars());
		Assert.Equal(1, GooglePlay.CloudSaves);

		Press("ShopGui", "OnPressingBuyAdFreeVersion");
		// The ad-free purchase turns AdMode off, shows the ad-free icon and hides the first price
		// label.
		Assert.False(Settings.AdMode);
		Assert.True(shop.AdFreeIcon.enabled);
		Assert.False(shop.ShopItemPrices[0].enabled);

		// The first Escape goes back from the skin list to the default container; the second
		// closes the shop and must not open the settings window.
		Press("ShopGui", "OnPressingSkinBtn");
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.True(shop.DefaultContainer.activeSelf && shop.gameObject.activeSelf);
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.False(ShopGui.IsActive || shop.gameObject.activeSelf);
		Assert.False(Host.Find("SettingsWindowGui").activeSelf);
	}

	[Fact]
	public void UnpaidPurchaseCreditsNothingAndIsReported()
	{
		// PayPurchases is left unset, so the purchase is not paid: the 30 stars stay, nothing
		// becomes unsaved, no confirmation shows, and the store's error is logged.
		ProgressManager.SetStars(30);
		OpenShop();

		Press("ShopGui", "OnPressingBuy500Stars");

		Assert.Equal(30, ProgressManager.GetStars());
		Assert.Equal(0, ProgressManager.GetUnsavedStars());
		Assert.False(Host.Find("ConfirmBuyWindow").activeSelf);
		Assert.Contains("Purchase have failed! error: Purchase not paid code: 1", Host.Log);
	}

	[Fact]
	public void FailedConsumeIsRetriedOnce()
	{
		OpenShop();

		// The first Consume runs while the product is not owned; the product is added after one
		// frame, and the retry then credits the 200 stars.
		IAPManager.Consume(IAPManager.Products.TwoHundredStars);
		Host.Frame();
		GoogleIABStore.AddOwned("two_hundred_stars");
		Host.Run(0.1f);
		Assert.Equal(200, ProgressManager.GetStars());

		IAPManager.Consume(IAPManager.Products.TwoHundredStars);
		Host.Run(0.2f);
		// Four calls for two Consume requests means two each, a first attempt and one retry, and
		// no further attempts.
		Assert.Equal(4, GoogleIAB.Calls.Count(c => c == "consumeProduct two_hundred_stars"));
	}

	[Theory]
	[InlineData(100, "one_hundred_stars")]
	[InlineData(200, "two_hundred_stars")]
	[InlineData(201, "five_hundred_stars")]
	public void ShortfallBuysTheStarPackThatCoversIt(int missing, string pack)
	{
		// Assuming the summer skin costs 350, the shortfall picks the smallest pack that covers
		// it: 100 and 200 match their own packs, while 201 is more than 200 and needs the 500
		// pack.
		ProgressManager.SetStars(350 - missing);
		OpenShop();
		Press("ShopGui", "OnPressingSkinBtn");
		Press("ShopGui", "OnPressingSummerSkinBtn");

		Press("SkinInfoWindow", "OnPressingBuyBtn");
		Assert.True(Host.Find("NotEnoughStarsContainer").activeSelf);
		Host.Run(2.0f);

		// Filtering on "purchase" and comparing with a one-element array means exactly one
		// purchase call was made, and it was for the expected pack.
		Assert.Equal(new[] { "purchaseProduct " + pack }, GoogleIAB.Calls.Where(c => c.StartsWith("purchase")));
		Assert.False(Host.Find("SkinContainer").activeSelf);
	}

	[Fact]
	public void SkinIsBoughtDownloadedAndEquipped()
	{
		using LocalServer server = new LocalServer();
		// LocalServer answers the download request for this file name with Pack.
		File.WriteAllText(Path.Combine(server.Folder, "SkinPack_SuperHero.unity"), Pack);
		ProgressManager.SetStars(120);
		OpenShop();
		Press("ShopGui", "OnPressingSkinBtn");
		Press("ShopGui", "OnPressingSuperHeroSkinBtn");
		Assert.True(Host.Find("BuyContainer").activeSelf);

		Press("SkinInfoWindow", "OnPressingBuyBtn");
		// Worked number: 120 stars minus the 100-star price leaves 20, and the spend is recorded
		// as -100 unsaved stars.
		Assert.Equal(20, ProgressManager.GetStars());
		Assert.Equal(-100, ProgressManager.GetUnsavedStars());
		Assert.True(Host.Find("DownloadContainer").activeSelf);

		// The handler is sent without Press so frames can run one at a time, up to 100, until the
		// current skin is no longer Default; one more frame lets the window and the buttons
		// update.
		Host.Find("SkinInfoWindow").SendMessage("OnPressingDownloadBtn");
		for(int i = 0; i < 100 && SkinManager.CurrentSkin == SkinManager.Skins.Default; i++)
			Host.Frame();
		Host.Frame();

		Assert.Equal(SkinManager.Skins.SuperHero, SkinManager.CurrentSkin);
		Assert.False(Host.Find("SkinInfoWindow").activeSelf);
		Assert.True(Find<SkinStoreBtn>("SkinStoreBtn_SuperHero").ActiveSprite.enabled);
		Assert.False(Find<SkinStoreBtn>("SkinStoreBtn_Default").ActiveSprite.enabled);
		// The Cape child in Zombie1's graphics shows that the downloaded pack has been applied.
		Assert.NotNull(Host.Find("Zombie1").transform.Find("Graphics/Cape"));
	}

	/// <summary>
	/// Funk, Cube and Snipe are unlocked, only Cube and Snipe have packs on disk, Cube is equipped,
	/// and Demon and Dev stay locked; the shop is left showing the skin list.
	/// </summary>
	private static void OwnSkins()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		foreach(SkinManager.Skins skin in new[] { SkinManager.Skins.Funk, SkinManager.Skins.Cube, SkinManager.Skins.Snipe })
			SkinManager.UnlockSkin(skin);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "SkinPack_Cube.unity"), Pack);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "SkinPack_Snipe.unity"), Pack);
		SkinManager.SwitchSkin(SkinManager.Skins.Cube);
		OpenShop();
		Press("ShopGui", "OnPressingSkinBtn");
	}

	[Fact]
	public void SkinButtonsShowOwnedActiveDownloadedAndLocked()
	{
		OwnSkins();
		SkinStoreBtn cube = Find<SkinStoreBtn>("SkinStoreBtn_Cube");
		SkinStoreBtn funk = Find<SkinStoreBtn>("SkinStoreBtn_Funk");
		SkinStoreBtn demon = Find<SkinStoreBtn>("SkinStoreBtn_Demon");
		SkinStoreBtn dev = Find<SkinStoreBtn>("SkinStoreBtn_Dev");

		// Cube is owned, downloaded and active; Funk is owned but needs a download; Default is not
		// active because Cube is; Demon can be bought with stars; Dev is locked, shows its
		// description and has no buy button.
		Assert.True(cube.AvailableContainer.activeSelf && cube.ActiveSprite.enabled);
		Assert.False(cube.DownloadSprite.enabled || cube.StarBuyBtn.activeSelf);
		Assert.True(funk.AvailableContainer.activeSelf && funk.DownloadSprite.enabled);
		Assert.False(funk.ActiveSprite.enabled || Find<SkinStoreBtn>("SkinStoreBtn_Default").ActiveSprite.enabled);
		Assert.True(demon.StarBuyBtn.activeSelf && !demon.AvailableContainer.activeSelf);
		Assert.False(demon.LockedSprite.enabled || demon.DescriptionLabel.enabled);
		Assert.True(dev.LockedSprite.enabled && dev.DescriptionLabel.enabled);
		Assert.False(dev.StarBuyBtn.activeSelf);
	}

	/// <summary>
	/// Default and the equipped Cube can be equipped directly, Snipe is on disk but must be loaded,
	/// Funk has no pack yet, Demon is not owned, and Dev cannot be bought.
	/// </summary>
	[Theory]
	[InlineData("Default", "EquipContainer")]
	[InlineData("Cube", "EquipContainer")]
	[InlineData("Snipe", "LoadContainer")]
	[InlineData("Funk", "DownloadContainer")]
	[InlineData("Demon", "BuyContainer")]
	[InlineData("Dev", "UnableToBuyContainer")]
	public void SkinOpensInTheStateOfItsOwnershipDiskAndMemory(string skin, string state)
	{
		OwnSkins();

		Press("ShopGui", "OnPressing" + skin + "SkinBtn");

		Assert.True(Host.Find(state).activeSelf);
	}

	[Fact]
	public void LoadedSkinIsEquippedAndAbortedDownloadStopsUntilClosed()
	{
		OwnSkins();
		Press("ShopGui", "OnPressingSnipeSkinBtn");
		Press("SkinInfoWindow", "OnPressingLoadBtn");
		Assert.Equal(SkinManager.Skins.Snipe, SkinManager.CurrentSkin);
		Assert.True(Find<SkinStoreBtn>("SkinStoreBtn_Snipe").ActiveSprite.enabled);

		Press("ShopGui", "OnPressingFunkSkinBtn");
		// Even after the abort and one second, the downloading view stays up with no error view,
		// and no Funk pack is on disk.
		Host.Find("SkinInfoWindow").SendMessage("OnPressingDownloadBtn");
		Press("SkinInfoWindow", "OnPressingAbortDownload");
		Host.Run(1.0f);
		Assert.True(Host.Find("DownloadingContainer").activeSelf);
		Assert.False(Host.Find("DownloadingErrorContainer").activeSelf);
		Assert.False(SkinLoader.GotSkinOnDisk(SkinManager.Skins.Funk));

		// Closing the window leaves Snipe equipped.
		Press("SkinInfoWindow", "OnPressingClose");
		Assert.False(Host.Find("SkinInfoWindow").activeSelf);
		Assert.Equal(SkinManager.Skins.Snipe, SkinManager.CurrentSkin);
	}
}
