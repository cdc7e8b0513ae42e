/*
 * Shows one skin's store state on its button: owned, buyable with stars, or locked with a
 * description. SetAvailable stores whether the skin is owned, and Toggle and ToggleDownloaded only
 * change the active and download markers of an owned button.
 */
using UnityEngine;

public class SkinStoreBtn : MonoBehaviour
{
	public GameObject AvailableContainer;
	
	public UISprite ActiveSprite;
	
	public UISprite DownloadSprite;
	
	public UISprite LockedSprite;
	
	public GameObject StarBuyBtn;
	
	public UILabel StarPriceLabel;
	
	public UILabel DescriptionLabel;
	
	private bool isAvailable;

	public void SetAvailable(bool isAvailable, bool canBeBought, int price, string descriptionText)
	{
		this.AvailableContainer.SetActive(isAvailable);
		this.isAvailable = isAvailable;
		// The lock and description show only for a skin that is neither owned nor buyable.
		this.LockedSprite.enabled = !isAvailable && !canBeBought;
		this.StarBuyBtn.SetActive(!isAvailable && canBeBought);
		this.StarPriceLabel.text = string.Concat("[ffff00]x[-]", price);
		this.DescriptionLabel.enabled = !isAvailable && !canBeBought;
		this.DescriptionLabel.text = descriptionText;
	}

	public void Toggle(bool isActive)
	{
		if (!this.isAvailable)
		{
			return;
		}
		this.ActiveSprite.enabled = isActive;
	}

	public void ToggleDownloaded(bool isDownloaded)
	{
		if (!this.isAvailable)
		{
			return;
		}
		this.DownloadSprite.enabled = !isDownloaded;
	}
}
