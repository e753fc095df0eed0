using UnityEngine;

/// <summary>
/// Shown after a VIP pack is bought (WWWManager.UpdateVIP): the pack applies only after a restart.
/// Its button restarts the game from the start scene.
/// </summary>
public class PopupRestart : SingletonMono<PopupRestart>
{
    public UILabel content;
    public UILabel buttonTitle;

    #region Public Methods
    public void Show()
    {
        content.text = Locale.Text("To apply the VIP item\r\nyou have to restart the game.");
        buttonTitle.text = Locale.Text("Restart");

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupRestart/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
    }

    /// <summary>
    /// The restart button: loads the start scene again, which reloads the game data with the VIP pack.
    /// </summary>
    public void OnClickRestart()
    {
        Application.LoadLevel(0);
    }
    #endregion
}
