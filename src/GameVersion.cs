/// <summary>
/// A "major.minor.patch" version (the type of Global.CLIENT_VERSION) and its comparison with the
/// version the server reports.
/// </summary>
public class GameVersion
{
    private readonly string version;

    public GameVersion(string version)
    {
        this.version = version;
    }

    /// <summary>The version text, as sent to the server.</summary>
    public string GetVersion()
    {
        return version;
    }

    /// <summary>
    /// Compares with the server's version. The rules are chosen plainly from how StartManager and
    /// PopupSystem treat each result:
    /// - no or unreadable server version (the request failed): Error (connection error notice);
    /// - the server names a new address (Global.CHANGE_URL set): Change (offer the new game);
    /// - the server's major number is higher: HaveToDownload (this client can no longer play);
    /// - the server's minor number is higher: ShallYouDownload (offer the update, play on);
    /// - otherwise (only the patch differs, or this client is newer): Ok.
    /// </summary>
    public VersionCompareResultType CompareVersion(string serverVersion)
    {
        UnityEngine.Debug.Log("Version check: client " + version + ", server " + serverVersion);
        int[] server = Parse(serverVersion);
        int[] client = Parse(version);

        if (server == null || client == null)
        {
            return VersionCompareResultType.Error;
        }

        if (!string.IsNullOrEmpty(Global.CHANGE_URL))
        {
            return VersionCompareResultType.Change;
        }

        if (server[0] > client[0])
        {
            return VersionCompareResultType.HaveToDownload;
        }

        if (server[0] == client[0] && server[1] > client[1])
        {
            return VersionCompareResultType.ShallYouDownload;
        }

        return VersionCompareResultType.Ok;
    }

    /// <summary>
    /// The major, minor and patch numbers (missing parts are 0), or null when the text is not a
    /// version.
    /// </summary>
    private static int[] Parse(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        string[] parts = text.Trim().Split('.');
        if (parts.Length > 3)
        {
            return null;
        }

        int[] numbers = new int[3];
        for (int i = 0; i < parts.Length; i++)
        {
            if (!int.TryParse(parts[i], System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out numbers[i]))
            {
                return null;
            }
        }

        return numbers;
    }
}
