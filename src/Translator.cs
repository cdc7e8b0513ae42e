using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's texts in the device's language, read from Resources/Translations/[Language].txt:
/// one Key=Text a line. English is used when there is no file for the language.
/// </summary>
public static class Translator
{
	#region Fields
	
	private const string translationPath = "Translations/";
	private const string fallbackLanguage = "English";
	
	/// <summary>
	/// Null until a language is loaded.
	/// </summary>
	private static Dictionary<string, string> texts;
	
	/// <summary>
	/// Labels shown with a key, set again when the texts are loaded.
	/// </summary>
	private static List<LabelTranslator> labels = new List<LabelTranslator>();
	#endregion
	
	#region Public implementation
	
	/// <summary>
	/// Loads the texts of the system language, and shows them on the labels already registered.
	/// </summary>
	public static void SetStartupLanguage()
	{
		TextAsset textFile = Resources.Load(translationPath + Application.systemLanguage, typeof(TextAsset)) as TextAsset;
		
		if(textFile == null)
			textFile = Resources.Load(translationPath + fallbackLanguage, typeof(TextAsset)) as TextAsset;
		
		texts = new Dictionary<string, string>();
		
		if(textFile == null)
			Debug.LogError("Error! Could not load the texts for " + Application.systemLanguage + " or " + fallbackLanguage);
		else
			ReadTexts(textFile.text);
		
		labels.RemoveAll(label => label == null);
		
		for(int i = 0; i < labels.Count; i++)
		{
			labels[i].UpdateText(GetText(labels[i].LabelKey));
		}
	}
	
	/// <summary>
	/// The text for the key, or the key itself when there is none. The texts are loaded on first
	/// use if no scene has loaded them yet.
	/// </summary>
	public static string GetText(string key)
	{
		if(texts == null)
			SetStartupLanguage();
		
		string text;
		
		if(key != null && texts.TryGetValue(key, out text))
			return text;
		
		return key;
	}
	
	/// <summary>
	/// Keeps the label so a later language load updates it; destroyed labels are dropped.
	/// </summary>
	public static void RegisterLabel(LabelTranslator label)
	{
		labels.RemoveAll(registered => registered == null);
		
		if(labels.Contains(label))
			return;
		
		labels.Add(label);
	}
	#endregion
	
	#region Reading
	
	/// <summary>
	/// Each line is Key=Text, split at the first '='; lines without a key are skipped.
	/// </summary>
	private static void ReadTexts(string fileText)
	{
		string[] lines = fileText.Split('\n');
		
		for(int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			int separator = line.IndexOf('=');
			
			if(separator <= 0)
				continue;
			
			texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
		}
	}
	#endregion
}
