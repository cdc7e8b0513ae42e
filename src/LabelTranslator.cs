using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LabelTranslator : MonoBehaviour 
{
	private UILabel label;

	// Just the translation key (check translator files for keys)
	public string LabelKey = string.Empty;
	
	/// <summary>
	/// The label is fetched lazily. Registering lets Translator push new text through UpdateText.
	/// </summary>
	private void Start()
	{
		if (label == null)
		{
			label = GetComponent<UILabel>();
		}

		label.text = Translator.GetText(LabelKey);
		Translator.RegisterLabel (this);
	}

	public void UpdateText(string newText)
	{
		label.text = newText;
	}
}
