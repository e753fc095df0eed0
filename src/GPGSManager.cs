using UnityEngine;

/// <summary>
/// Google Play Games sign-in through Unity's Social API: signs in at start, signs out and in again
/// from the menu, and opens the leaderboard and achievement screens.
/// </summary>
public class GPGSManager : SingletonMono<GPGSManager>
{
    // Social has no sign-out, so a sign-out is kept here until the next sign-in.
    private bool signedOut = false;

    /// <summary>Keeps the manager across scenes and signs in.</summary>
    public void Init()
    {
        DontDestroyOnLoad(gameObject);
        DoLogin();
    }

    public void DoLogin()
    {
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                signedOut = false;
                SingletonMono<WWWManager>.Instance.UploadPortrait();
            }

            Debug.Log("GPGS login " + (success ? "ok: " + Social.localUser.userName : "failed"));
        });
    }

    public void DoLogout()
    {
        signedOut = true;
    }

    public bool IsLogon()
    {
        return Social.localUser.authenticated && !signedOut;
    }

    /// <summary>The signed-in player's id, or "" when signed out.</summary>
    public string GetID()
    {
        return IsLogon() ? Social.localUser.id : string.Empty;
    }

    /// <summary>The signed-in player's portrait, or null (signed out, or the player has none).</summary>
    public Texture2D GetImage()
    {
        return IsLogon() ? Social.localUser.image : null;
    }

    /// <summary>The leaderboards; a signed-out player is told to sign in first.</summary>
    public void ShowLeaderboardUI()
    {
        if (IsLogon())
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NeedToLoginToGPGS);
        }
    }

    /// <summary>The achievements; a signed-out player is told to sign in first.</summary>
    public void ShowAchiveUI()
    {
        if (IsLogon())
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NeedToLoginToGPGS);
        }
    }
}
