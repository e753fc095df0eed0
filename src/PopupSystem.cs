/*
 * Shows a system message chosen by a SystemPopupType: new-version notices, server down and
 * connection errors. ShowPopup stores the type, switches to a Japanese bitmap font when the
 * language is Japanese, resets the transform, narrows the UI camera's event mask and fills the
 * texts. OnClickButton then acts on the stored type by opening a URL, closing, quitting or
 * reloading scene 0. Close raises the static closePopupEvent, restores the saved mask, clears
 * Util.isShowSystemPopup and destroys the object.
 */
using UnityEngine;
using LitJson;

public class PopupSystem : MonoBehaviour 
{
    public GameObject closeButton;
    public UILabel title;
    public UILabel content;
    public UILabel buttonTitle;

    /// <summary>
    /// The event mask in force before ShowPopup; Close puts it back, so ShowPopup must run first.
    /// </summary>
    LayerMask prevMask;
    SystemPopupType pt;
    
    public static event CloseEventHandler closePopupEvent;
    public UIFont jpnFont;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update () 
	{
	}

    public void ShowPopup(SystemPopupType pt, string description = "")
    {
        this.pt = pt;
        
        if (DataManager.language == SystemLanguage.Japanese)
        {
            title.bitmapFont = jpnFont;
            content.bitmapFont = jpnFont;
            buttonTitle.bitmapFont = jpnFont;   
        }
        
        transform.position = Vector3.zero;
        transform.localPosition = Vector3.zero;
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        UICamera camera = GameObject.Find("/UI Root/Camera").GetComponent<UICamera>();
        prevMask = camera.eventReceiverMask;
        // While the popup is up, only layer bit 9 receives UI events, which keeps input from
        // reaching anything behind the popup.
        camera.eventReceiverMask = 1 << 9;

        if (pt == SystemPopupType.GiveUp)
        {
            title.text = "New Version Ready";
            content.text = Locale.Text("You have to download the latest version.");
            buttonTitle.text = Locale.Text("Download");
            // GiveUp and ServerDown hide the close button, leaving the main button as the only
            // action.
            closeButton.gameObject.SetActive(false);
        }
        else if (pt == SystemPopupType.ShallYouDownload)
        {
            title.text = "New Version Ready";
            content.text = Locale.Text("The latest version available.");
            buttonTitle.text = Locale.Text("Download Now");
        }
        else if (pt == SystemPopupType.Change)
        {
            title.text = "New Version Ready";
            content.text = string.Format(Locale.Text("It is changed into {0}.\r\nWould you like to get the new game now?\r\n(* Keep your game data)"), Global.NEW_PACKAGE_NAME);
            buttonTitle.text = Locale.Text("Download Now");
        }
        else if (pt == SystemPopupType.ServerDown)
        {
            title.text = "Server Down";
            content.text = description;
            buttonTitle.text = Locale.Text("Quit");
            closeButton.gameObject.SetActive(false);
        }
        else if (pt == SystemPopupType.ConnectError)
        {
            title.text = "Connect Error";
            content.text = Locale.Text("Connect to server failed. Try to connect again.");
            buttonTitle.text = Locale.Text("Try to connect");
        }
    }

    public void OnClickClose()
    {
        Close();
    }

    public void OnClickButton()
    {
        // GiveUp and Change open a URL but keep the popup up; ShallYouDownload opens the URL and
        // then closes.
        if (pt == SystemPopupType.GiveUp)
        {
            Application.OpenURL(Global.DOWNLOAD_URL);
        }
        else if (pt == SystemPopupType.Change)
        {
            Application.OpenURL(Global.CHANGE_URL);
        }
        else if (pt == SystemPopupType.ShallYouDownload)
        {
            Application.OpenURL(Global.DOWNLOAD_URL);
            Close();
        }
        else if (pt == SystemPopupType.ServerDown)
        {
            Application.Quit();
        }
        else if (pt == SystemPopupType.ConnectError)
        {
            // The flag is cleared here by hand, because reloading scene 0 bypasses Close.
            Util.isShowSystemPopup = false;
            Application.LoadLevel(0);   
        }
        else
        {
            Close();
        }
    }
    
    private void Close()
    {
        if (closePopupEvent != null)
        {
            closePopupEvent.Invoke();    
        }

        UICamera camera = GameObject.Find("/UI Root/Camera").GetComponent<UICamera>();
        camera.eventReceiverMask = prevMask;

        Util.isShowSystemPopup = false;
        
        gameObject.SetActive(false);
        Destroy(this.gameObject);
    }
}
