/*
 * Shows an event reward notice. Show refreshes the UI fonts and fills the localized labels before
 * opening. Close grants the GameSpeedUp2Hour store buff, closes the popup and raises
 * closePopupEvent.
 */
using UnityEngine;

public class PopupJoinEvent : SingletonMono<PopupJoinEvent>
{
    public static event CloseEventHandler closePopupEvent;
    public UILabel content;
    public UILabel buttonLabel;

    #region Public Methods
    public void Show()
    {
        SingletonMono<UIManager>.Instance.UpdateUIFont();
        buttonLabel.text = Locale.Text("Confirm");
        content.text = Locale.Text("We're pleased to offer the 2x Game Speed Up Item(2 Hours)\r\n(* You can also use this item\r\nin the store for free.)");

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupJoinEvent/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
    }

    public void Close()
    {
        // The buff is granted on close, not on Show, once for every Close call.
        Singleton<DataManager>.Instance.userData.AddStoreItemBuff(StoreItemType.GameSpeedUp2Hour);

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupJoinEvent/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);

        // The null check avoids a call when no handler is subscribed.
        if (closePopupEvent != null) closePopupEvent();
    } 
    #endregion
}
