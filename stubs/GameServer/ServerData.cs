// Stand-in for the game's remote server: what it keeps in its data file (server.json).
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// Everything the stand-in stores: users, gifts, PvP matches, store buffs, season results and contacts.
    /// </summary>
    public class ServerData
    {
        /// <summary>"SERVERDOWN" makes the client show the server-down popup with Description.</summary>
        public string ServerInfo = "OK";
        public string Description = "";
        public string IAPKey = "iap-key-placeholder";

        /// <summary>GetVersion's answer: the current client version, and where and as what the game has moved (empty: it has not).</summary>
        public string Version = "1.0.0";
        public string CHANGE_URL = "";
        public string NEW_PACKAGE_NAME = "";

        public int Season = 1;
        public string SeasonEndDate = "";

        /// <summary>Last number handed out to a gift, match or store buff row.</summary>
        public int LastNo;

        /// <summary>One record per user, keyed by the protocol's field names (plain text).</summary>
        public List<Dictionary<string, string>> Users = new List<Dictionary<string, string>>();
        public List<GiftRow> Gifts = new List<GiftRow>();
        public List<MatchRow> Matches = new List<MatchRow>();
        public List<StoreItemRow> StoreItems = new List<StoreItemRow>();
        public List<SeasonResultRow> SeasonResults = new List<SeasonResultRow>();
        public List<Dictionary<string, string>> Contacts = new List<Dictionary<string, string>>();

        /// <summary>Uploaded portrait PNGs, Base64, keyed by the uploaded file name without ".png".</summary>
        public Dictionary<string, string> Portraits = new Dictionary<string, string>();
    }

    /// <summary>A pending gift in a user's gift box.</summary>
    public class GiftRow
    {
        public int No;
        public string UserID;
        public int AssetType;
        public int ItemID;
        public int Amount;
        public string Date;
    }

    /// <summary>A PvP match, recorded at FindOpponent as the searcher's loss and flipped by PvPResultWin.</summary>
    public class MatchRow
    {
        public int No;
        public string UserID;
        public string OpponentID;
        public string PvPType;
        public int Season;
        public string Date;
        public int Result;
    }

    /// <summary>A running store buff (AddStoreItem); sent back in the user row's StoreItemData.</summary>
    public class StoreItemRow
    {
        public int No;
        public string UserID;
        public int ItemBuffType;
        public string FinishDate;
    }

    /// <summary>A user's final season-ladder standing in a finished season.</summary>
    public class SeasonResultRow
    {
        public int Season;
        public string UserID;
        public int Rating;
    }
}
