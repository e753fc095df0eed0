/*
 * Runs the in-game menu popup: localized labels, music and sound toggles, Google Play Games login,
 * leaderboard, achievements, review, contact and a community page. ShowPopup opens the menu and
 * pauses the battle, and OnClickClose resumes the battle and closes it. Each toggle flips a flag
 * in DataManager, saves it, applies it to SoundManager and then refreshes its label.
 */
using UnityEngine;

public class MenuPopup : MonoBehaviour
{
    public UILabel loginID;
    public UILabel sound;
    public UILabel music;
    public UILabel login;

    /// <summary>
    /// Set by ShowPopup; while it is true, Update rewrites the login ID label every frame.
    /// </summary>
    bool showPopup = false;

    bool clickReview = false;

    /// <summary>
    /// Start fills indices 0 to 13, so the array needs at least 14 labels in that order.
    /// </summary>
    public UILabel[] label;

    public GameObject site;

    void Start()
    {
        label[0].text = Locale.Text("Ranking");
        label[1].text = Locale.Text("View");
        label[2].text = Locale.Text("Achievement");
        label[3].text = Locale.Text("View");
        label[4].text = Locale.Text("Music");
        // Toggle labels name the action rather than the state: music that is on shows "Off".
        if (Singleton<DataManager>.Instance.musicOn == true) { label[5].text = Locale.Text("Off"); } else { label[5].text = Locale.Text("On"); }
        label[6].text = Locale.Text("Sound");
        if (Singleton<DataManager>.Instance.soundOn == true) { label[7].text = Locale.Text("Off"); } else { label[7].text = Locale.Text("On"); }
        label[8].text = Locale.Text("Write Review");
        label[9].text = Locale.Text("Review");
        label[10].text = Locale.Text("Google Play Login");
        if (SingletonMono<GPGSManager>.Instance.IsLogon()) { label[11].text = Locale.Text("Connected"); } else label[11].text = Locale.Text("Login");
        label[12].text = Locale.Text("Contact us");
        label[13].text = Locale.Text("Contact");
    }

    void Update()
    {
        if (showPopup)
        {
            loginID.text = "아이디:" + SingletonMono<GPGSManager>.Instance.GetID();
        }
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Same rule as in Start: the label names the action that a click would take.
    /// </summary>
    private void SetMusicLabel()
    {
        if (Singleton<DataManager>.Instance.musicOn)
        {
            music.text = Locale.Text("Off");
        }
        else
        {
            music.text = Locale.Text("On");
        }
    }

    private void SetSoundLabel()
    {
        if (Singleton<DataManager>.Instance.soundOn)
        {
            sound.text = Locale.Text("Off");
        }
        else
        {
            sound.text = Locale.Text("On");
        }
    }

    private void SetLoginLabel()
    {
        if (SingletonMono<GPGSManager>.Instance.IsLogon())
        {
            login.text = Locale.Text("Connected");
        }
        else
        {
            login.text = Locale.Text("Login");
        }
    }

    public void ShowPopup()
    {
        // The menu does not open during PvP or on top of the character popup.
        if (SingletonMono<GameManager>.Instance.isPvPMode) return;

        if (SingletonMono<PopupCharacter>.Instance.IsOpen()) return;

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupMenu/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open, 0);
        // The battle stays paused while the menu is open; OnClickClose resumes it.
        SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
        showPopup = true;
        SetMusicLabel();
        SetSoundLabel();
        SetLoginLabel();
    }

    public void OnClickClose()
    {
        SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupMenu/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close, 0);
    }

    
    public void OnClickReview()
    {
        clickReview = true;
        Application.OpenURL(Global.REVIEW_URL);
        // The review is recorded through userData.CheckReview right after the page is requested.
        Singleton<DataManager>.Instance.userData.CheckReview();
    }

    public void OnClickRanking()
    {
        SingletonMono<GPGSManager>.Instance.ShowLeaderboardUI();
    }

    public void OnClickArchive()
    {
        SingletonMono<GPGSManager>.Instance.ShowAchiveUI();
    }

    /// <summary>
    /// Both branches flip and save the flag, then stop or start the BGM to match the new state.
    /// </summary>
    public void OnClickMusic()
    {
        if (Singleton<DataManager>.Instance.musicOn)
        {
            Singleton<DataManager>.Instance.musicOn = !Singleton<DataManager>.Instance.musicOn;
            Singleton<DataManager>.Instance.SaveToPrefab();
            SoundManager.instance.StopBGM();
        }
        else
        {
            Singleton<DataManager>.Instance.musicOn = !Singleton<DataManager>.Instance.musicOn;
            Singleton<DataManager>.Instance.SaveToPrefab();
            SoundManager.instance.PlayBGM();
        }
        SetMusicLabel();
    }

    public void OnClickSound()
    {
        // Sound is paused or resumed according to the old flag value, before the flag is flipped
        // and saved.
        if (Singleton<DataManager>.Instance.soundOn)
        {
            SoundManager.instance.PauseSound2();
        }
        else
        {
            SoundManager.instance.ResumeSound2();
        }

        Singleton<DataManager>.Instance.soundOn = !Singleton<DataManager>.Instance.soundOn;
        Singleton<DataManager>.Instance.SaveToPrefab();
        SetSoundLabel();
    }

    public void OnClickLogin()
    {
        if (SingletonMono<GPGSManager>.Instance.IsLogon())
        {
            SingletonMono<GPGSManager>.Instance.DoLogout();
        }
        else
        {
            SingletonMono<GPGSManager>.Instance.DoLogin();
        }

        // The label reflects IsLogon right after the login or logout call.
        SetLoginLabel();
    }

    public void OnClickContact()
    {
        SingletonMono<PopupContact>.Instance.Show();
    }

    public void OnClickClearAsset()
    {
        // Hands straight off to userData.ClearAsset; this method asks for no confirmation.
        Singleton<DataManager>.Instance.userData.ClearAsset();
    }

    public void OnClickSite()
    {
        Application.OpenURL("https://community.example/miniwarrior");
    }
}
