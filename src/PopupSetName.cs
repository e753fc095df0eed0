using UnityEngine;

/// <summary>
/// Name popup for a new player. The name typed in nameInput becomes the user name and is sent to
/// the server; an empty name is refused with a notice and the popup stays open.
/// </summary>
public class PopupSetName : SingletonMono<PopupSetName>
{
    public static event CloseEventHandler closePopupEvent;
    public UILabel content;
    public UILabel buttonLabel;
    public UIInput nameInput;

    #region Public Methods
    public void Show()
    {
        Debug.Log("PopupSetName: a new player is asked for a name");
        SingletonMono<UIManager>.Instance.UpdateUIFont();
        content.text = Locale.Text("Please input your nickname to use\r\nin the game.");
        buttonLabel.text = Locale.Text("Confirm");

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupSetName/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
    }

    /// <summary>
    /// The confirm button. Leading and trailing spaces are dropped, so a name of only spaces counts
    /// as empty.
    /// </summary>
    public void OnClickConfirm()
    {
        string name = nameInput.value == null ? string.Empty : nameInput.value.Trim();
        if (name == string.Empty)
        {
            SingletonMono<GameTooltip>.Instance.Show(GameTooltipType.Custom, Locale.Text("Please input your nickname to use\r\nin the game."));
            return;
        }

        UserData userData = Singleton<DataManager>.Instance.userData;
        userData.userName = name;
        userData.setName = true;
        SingletonMono<UIManager>.Instance.allyName.text = name;
        SingletonMono<WWWManager>.Instance.SetName();

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupSetName/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);

        if (closePopupEvent != null) closePopupEvent();
    }

    /// <summary>
    /// Hides the whole popup; UIManager calls it when no name is needed and after the popup closed.
    /// </summary>
    public void Deactive()
    {
        GameObject.Find("/UI Root/Popup/PopupSetName").SetActive(false);
    }
    #endregion
}
