using UnityEngine;

/// <summary>
/// The zombie skins: which ones the player owns and which one is worn, both kept in PlayerPrefs,
/// and each skin's names and price. The default skin is always owned.
/// </summary>
public static class SkinManager
{
	#region Enums and classes
	
	/// <summary>
	/// ProgressManager saves ownership by these values and ShopGui's buttons follow their order,
	/// so new skins go at the end.
	/// </summary>
	public enum Skins
	{
		Default,
		SuperHero,
		Medical,
		Funk,
		Cube,
		Demon,
		Dev,
		FiftyLevels,
		HundredLevels,
		Snipe,
		Summer
	}
	
	/// <summary>
	/// A skin's translation keys and its price in stars; a reward skin cannot be bought.
	/// </summary>
	public class SkinData
	{
		public string NameId;
		public string DescriptionId;
		public int Price;
		public bool CanBeBought;
		
		public SkinData(string nameId, string descriptionId, int price, bool canBeBought)
		{
			NameId = nameId;
			DescriptionId = descriptionId;
			Price = price;
			CanBeBought = canBeBought;
		}
	}
	#endregion
	
	#region Fields
	
	private const string currentSkinKey = "CurrentSkin";
	private const string ownedSkinKey = "GotSkin_";
	
	/// <summary>
	/// In the order of Skins.
	/// </summary>
	private static readonly SkinData[] skinData = new SkinData[]
	{
		new SkinData("DefaultSkinName", "DefaultSkinDescription", 0, true),
		new SkinData("SuperHeroSkinName", "SuperHeroSkinDescription", 100, true),
		new SkinData("MedicalSkinName", "MedicalSkinDescription", 0, false),
		new SkinData("FunkSkinName", "FunkSkinDescription", 150, true),
		new SkinData("CubeSkinName", "CubeSkinDescription", 200, true),
		new SkinData("DemonSkinName", "DemonSkinDescription", 250, true),
		new SkinData("DevSkinName", "DevSkinDescription", 0, false),
		new SkinData("FiftyLevelsSkinName", "FiftyLevelsSkinDescription", 0, false),
		new SkinData("HundredLevelsSkinName", "HundredLevelsSkinDescription", 0, false),
		new SkinData("SnipeSkinName", "SnipeSkinDescription", 300, true),
		new SkinData("SummerSkinName", "SummerSkinDescription", 350, true)
	};
	
	private static bool[] ownedSkins = new bool[skinData.Length];
	
	private static Skins currentSkin = Skins.Default;
	#endregion
	
	#region Properties
	
	public static Skins CurrentSkin
	{
		get { return currentSkin; }
	}
	#endregion
	
	#region Public implementation
	
	/// <summary>
	/// Reads the owned skins and the worn one from PlayerPrefs; a worn skin that is unknown or not
	/// owned falls back to the default.
	/// </summary>
	public static void Initialize()
	{
		for(int i = 0; i < ownedSkins.Length; i++)
		{
			ownedSkins[i] = PlayerPrefs.GetInt(ownedSkinKey + (Skins)i, 0) == 1;
		}
		
		int savedSkin = PlayerPrefs.GetInt(currentSkinKey, (int)Skins.Default);
		
		if(savedSkin >= 0 && savedSkin < ownedSkins.Length && GotSkin((Skins)savedSkin))
			currentSkin = (Skins)savedSkin;
		else
			currentSkin = Skins.Default;
	}
	
	public static bool GotSkin(Skins skin)
	{
		if(skin == Skins.Default)
			return true;
		
		return ownedSkins[(int)skin];
	}
	
	/// <summary>
	/// Marks the skin as owned and saves it.
	/// </summary>
	public static void UnlockSkin(Skins skin)
	{
		ownedSkins[(int)skin] = true;
		PlayerPrefs.SetInt(ownedSkinKey + skin, 1);
	}
	
	/// <summary>
	/// Makes the skin the worn one and saves it; zombies pick it up on their next skin load.
	/// </summary>
	public static void SwitchSkin(Skins skin)
	{
		currentSkin = skin;
		PlayerPrefs.SetInt(currentSkinKey, (int)skin);
	}
	
	public static SkinData GetSkinData(Skins skin)
	{
		return skinData[(int)skin];
	}
	#endregion
}
