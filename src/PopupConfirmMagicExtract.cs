/*
 * Asks the player to confirm a magic extraction. Show unchecks the toggle, fills the localized
 * texts, places the toggle for the current language and opens the popup. Half a second later
 * SetFocus limits input to this popup and pauses battle play. Each button closes the popup and
 * raises confirmPopupEvent, with true for extract and false for close.
 */
using UnityEngine;

public class PopupConfirmMagicExtract : SingletonMono<PopupConfirmMagicExtract>
{
    public static event ConfirmEventHandler confirmPopupEvent;

    public UILabel content;
    public UILabel buttonTitle;
    public UIToggle toggle;
    public UILabel toggleTitle;

    #region Public Methods
    public void Show()
    {
        // The toggle is reset on every Show, so a choice from a previous opening does not carry
        // over.
        toggle.value = false;
        toggleTitle.text = Locale.Text("All gear in the inventory");
        content.text = Locale.Text("Do you want to extract the magic?");
        buttonTitle.text = Locale.Text("Extract Magic");

        // Only the toggle's x changes: French -81.67, Japanese -118.8, any other language -107.5;
        // y stays -79.
        if (DataManager.language == SystemLanguage.French)
        {
            toggle.transform.localPosition = new Vector3(-81.67f, -79.0f, 0.0f);
        }
        else if (DataManager.language == SystemLanguage.Japanese)
        {
            toggle.transform.localPosition = new Vector3(-118.8f, -79.0f, 0.0f);
        }
        else
        {
            toggle.transform.localPosition = new Vector3(-107.5f, -79.0f, 0.0f);
        }

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupConfirmMagicExtract/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
        // Invoke looks the method up by its name string, so renaming SetFocus stops this call
        // without any compile error.
        Invoke("SetFocus", 0.5f);
    }

    private void SetFocus()
    {
        SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
        Util.SetLayer(GameObject.Find("UI Root").transform, LayerType.UI);
        Util.SetLayer(GameObject.Find("/UI Root/Popup/PopupConfirmMagicExtract").transform, LayerType.Popup);
        // Battle play is paused once focus moves to the popup.
        SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
    }


    public void OnClickMagicExtract()
    {
        // Closes without OnClose, whose confirmPopupEvent(false) is the cancel: listeners receive
        // only true for an extract click.
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupConfirmMagicExtract/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
        if (confirmPopupEvent != null) confirmPopupEvent(true);
    }

    public void OnClose()
    {
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupConfirmMagicExtract/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
        // Closing raises false, so a listener waiting for an answer still gets one.
        if (confirmPopupEvent != null) confirmPopupEvent(false);
    }
    #endregion
}
