/*
 * Shows one character's details in a popup through a single inventoryCharacter view. The isShow
 * flag makes Show play the open animation and raise the popup layer only on the first call. Later
 * Show calls just swap the displayed data until Close resets the flag.
 */
using UnityEngine;

public class PopupUserCharacter : SingletonMono<PopupUserCharacter>
{
	public InventoryCharacter inventoryCharacter;
	private bool isShow;

    public static event CloseEventHandler closePopupEvent;

	public void Show(CharacterData data)
	{
		SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
		if(!isShow)
		{
			GameObject go = GameObject.Find("/UI Root/Popup/PopupUserCharacter/Popup");
			SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Open, true);
 			Util.SetLayer(go.transform.parent, LayerType.Popup);
            isShow = true;
		}

		inventoryCharacter.SetCharacterData(data, true);
	}

	public void Close()
	{
        GameObject go = GameObject.Find("/UI Root/Popup/PopupUserCharacter/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Close, true);	
		isShow = false;

		SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
	}
}
