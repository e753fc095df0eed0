/*
 * Tells the player they lack jewels and offers the shop. Both buttons close the popup and report
 * the choice through confirmPopupEvent: false for close, true for the shop. Only the close button
 * also raises closePopupEvent. Only the shop button then closes every popup and opens the Store
 * menu.
 */
using UnityEngine;

public class PurchasePopup3 : MonoBehaviour {

    
    public UILabel content;
	public UILabel storeButton;

	public static event CloseEventHandler closePopupEvent;
    public static event ConfirmEventHandler confirmPopupEvent;

	void Start()
	{	
		content.text = Locale.Text("You have not enough jewel.\r\nDo you want to get more?");
		storeButton.text = Locale.Text("Enter Shop");
	}

	void Update () {
	
	}

	public void ShowPopup()
	{
		GameObject go = GameObject.Find("/UI Root/Popup/PopupPurchase3/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Open, 0.05f);

	}
	
	public void OnClickClose()
	{
        GameObject go = GameObject.Find("/UI Root/Popup/PopupPurchase3/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Close);	     
       	if(closePopupEvent != null)
		{	
			closePopupEvent();
		}
        if (confirmPopupEvent != null)
        {
            confirmPopupEvent(false);
        }
	}

	public void OnClickStore()
	{
        GameObject go = GameObject.Find("/UI Root/Popup/PopupPurchase3/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Close);	     
        // Subscribers are notified before AllPopupClose and the Store menu run.
        if (confirmPopupEvent != null)
        {
            confirmPopupEvent(true);
        }

        SingletonMono<UIManager>.Instance.AllPopupClose();
		SingletonMono<UIManager>.Instance.ShowMenu(GameMenu.Store);	
	}	
}
