/// <summary>
/// Build-wide settings: version, package, store and service addresses, and table sizes. The
/// addresses and ids are placeholders of this build. CHANGE_URL and NEW_PACKAGE_NAME come from the
/// server's GetVersion reply.
/// </summary>
public static class Global
{
    #region Build

    /// <summary>The version of this client, compared with the server's at start.</summary>
    public static GameVersion CLIENT_VERSION = new GameVersion("1.0.0");

    /// <summary>This is the free build: ads are shown and the free layout is used.</summary>
    public static bool FREE_VERSION = true;

    /// <summary>The application package name (placeholder).</summary>
    public static string PACKAGE = "com.example.game";

    #endregion

    #region Addresses

    /// <summary>Where the game has moved to; set from the server's GetVersion reply.</summary>
    public static string CHANGE_URL = string.Empty;

    /// <summary>The name of the new game the Change notice offers; set from the GetVersion reply.</summary>
    public static string NEW_PACKAGE_NAME = string.Empty;

    /// <summary>The store page of this game (placeholder).</summary>
    public static string DOWNLOAD_URL = "https://store.example/apps/com.example.game";

    /// <summary>The page where the player writes a review (placeholder).</summary>
    public static string REVIEW_URL = "https://store.example/apps/com.example.game/review";

    /// <summary>Where the portrait is uploaded: the setting GAME_UPLOAD_URL, else this build's placeholder.</summary>
    public static string UPLOAD_URL
    {
        get
        {
            string url = System.Environment.GetEnvironmentVariable("GAME_UPLOAD_URL");
            return string.IsNullOrEmpty(url) ? "http://upload.example/upload.php" : url;
        }
    }

    /// <summary>The Unity Ads game id (placeholder).</summary>
    public static string UNITYADS_ID = "0000000";

    #endregion

    #region Start values and sizes

    /// <summary>Gold a new account starts with (chosen).</summary>
    public static int INIT_GOLD = 1000;

    /// <summary>Jewels a new account starts with (chosen).</summary>
    public static int INIT_JEWEL = 50;

    /// <summary>Heroes a user can own: the 20 of DataManager's roster.</summary>
    public static int MAX_CHARACTER_DATA = 20;

    /// <summary>Team slots; formations and PvP8 use slots 0-7.</summary>
    public static int MAX_CHARACTER_SLOT = 8;

    /// <summary>Skill levels kept per character; the longest skill list has 5 skills.</summary>
    public static int MAX_SKILL_DATA = 5;

    /// <summary>Stat upgrade levels, indexed by the StatType number (0-12).</summary>
    public static int MAX_STAT_DATA = 13;

    #endregion
}
