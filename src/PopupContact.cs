/*
 * Runs a contact form popup. Show sets the fonts for Japanese, fills the localized titles,
 * prefills the email saved under the PlayerPrefs key "EMail", and offers three question kinds. It
 * then opens the popup and, one second later, moves PopupMenu to the UI layer. Send passes the
 * shown kind, email and content to WWWManager, saves the email, and waits for ConfirmPopup; its
 * answer closes the form, and a second later PopupMenu returns to the Popup layer. isShow and
 * popupObject limit Update's Japanese label fix to while the form is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupContact : SingletonMono<PopupContact>
{
    public UILabel kindTitle;
    public UILabel emailTitle;
    public UILabel contentTitle;

    public UILabel kind;
    public UILabel kindLabel;
    public UILabel email;
    public UILabel content;
    public UILabel send;


    public UIPopupList popupList;
    public UISprite popupSprite;
    public UIInput emailInput;
    public UIInput contentInput;

    private GameObject popupObject;
    private bool isShow;

    void Start()
    {
    }

    void Update()
    {
        // popupObject stays null until the first Show.
        if (popupObject == null)
            return;

        if (!isShow)
            return;

        if (DataManager.language != SystemLanguage.Japanese)
            return;

        // Checks drop-down children named "0" to "3"; any that are absent on a frame are skipped
        // by the null check.
        for (int i = 0; i < 4; i++)
        {
            Transform t = popupObject.transform.Find("Drop-down List/" + i);
            if (t != null)
            {
                UILabel label = t.GetComponent<UILabel>();
                label.overflowMethod = UILabel.Overflow.ResizeFreely;
            }
        }
    }

    /// <summary>
    /// Called only through Invoke by name: Show schedules this one and Close schedules the reverse
    /// one below, each after one second.
    /// </summary>
    private void SetPopupMeneLayerUI()
    {
        GameObject popupMenu = GameObject.Find("UI Root/Popup/PopupMenu/Popup");
        Util.SetLayer(popupMenu.transform.parent, LayerType.UI);
    }

    private void SetPopupMeneLayerPopup()
    {
        GameObject popupMenu = GameObject.Find("UI Root/Popup/PopupMenu/Popup");
        Util.SetLayer(popupMenu.transform.parent, LayerType.Popup);
    }

    public void Show()
    {
        Invoke("SetPopupMeneLayerUI", 1.0f);
        popupObject = GameObject.Find("UI Root/Popup/PopupContact/Popup");

        if (DataManager.language == SystemLanguage.Japanese)
        {
            kind.bitmapFont = SingletonMono<UIManager>.Instance.jpnFont;
            kindLabel.bitmapFont = SingletonMono<UIManager>.Instance.jpnFont;
            email.bitmapFont = SingletonMono<UIManager>.Instance.jpnFont;
            content.bitmapFont = SingletonMono<UIManager>.Instance.jpnFont;
            popupList.bitmapFont = SingletonMono<UIManager>.Instance.jpnFont;
            popupSprite.MakePixelPerfect();
        }

        kindTitle.text = Locale.Text("Kind:");
        contentTitle.text = Locale.Text("Content:");
        kind.text = Locale.Text("General question");


        // GetString returns an empty string when the key was never saved, so a first-time user
        // sees the prompt text.
        if (PlayerPrefs.GetString("EMail") == string.Empty)
        {
            email.text = Locale.Text("Please input your email address.");
        }
        else
        {
            email.text = PlayerPrefs.GetString("EMail");
        }

        content.text = Locale.Text("Please input your question.");
        send.text = Locale.Text("Send");


        List<string> list = new List<string>();
        list.Add(Locale.Text("General question"));
        list.Add(Locale.Text("Billing question"));
        list.Add(Locale.Text("Bug report"));
        popupList.items = list;
        // The value matches the first item because both come from Locale.Text("General question").
        popupList.value = Locale.Text("General question");

        popupSprite.MakePixelPerfect();

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupContact/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
        Util.SetLayer(transform, LayerType.Popup);
        isShow = true;
    }

    public void Close()
    {
        isShow = false;

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupContact/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
        Invoke("SetPopupMeneLayerPopup", 1.0f);
    }

    public void Send()
    {
        // The label texts are what is sent, i.e. whatever the inputs currently show.
        SingletonMono<WWWManager>.Instance.SendContact(kind.text, email.text, content.text);
        Debug.Log("kind.text:" + kind.text + ",email.text:" + email.text + ",content.text:" + content.text);
        // Saved so the next Show prefills the same address.
        PlayerPrefs.SetString("EMail", email.text);

        // The handler unsubscribes itself at 287, so each Send's subscription is removed after one
        // answer.
        ConfirmPopup.confirmPopupEvent += OnConfirmSend;
        SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.SendContact);
    }

    private void OnConfirmSend(bool confirm)
    {
        ConfirmPopup.confirmPopupEvent -= OnConfirmSend;
        // Any answer, true or false, closes the form.
        Close();
    }
}
