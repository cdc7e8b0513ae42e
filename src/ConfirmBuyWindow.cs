/*
 * Pop-in confirmation that shows the ware text in a label and hides itself on close.
 */
using UnityEngine;

public class ConfirmBuyWindow : PopInWindow
{
	public UILabel WareLabel;
	
	public void Show(string wareString)
	{
		if (localObject == null)
			localObject = gameObject;
		
		localObject.SetActive(true);
		WareLabel.text = wareString;
	}
	
	public void OnPressingClose()
	{
		localObject.SetActive(false);
	}
}
