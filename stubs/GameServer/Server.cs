// Stand-in for the game's remote server: answers every request Mode of src/WWWManager.cs over HTTP on
// 127.0.0.1, and the portrait upload and image requests. It keeps its data in one JSON file (server.json).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// The game server stand-in. Form fields arrive as Encryption.EncryptIt("M" + value); answers are JSON objects
    /// whose values are Encryption.EncryptIt(value), rows first ("0", "1", ...) and named keys after them.
    /// </summary>
    public partial class Server
    {
        #region Chosen numbers
        // No file states these; they are chosen.
        const int InitRating = 1000;
        /// <summary>Rating won or lost per match; PvPLogItem always shows +3/-3.</summary>
        const int RatingStep = 3;
        /// <summary>A new user starts with full hearts (DataManager.GetMaxHeartCount).</summary>
        const int InitHeart = 5;
        const int SeasonDays = 7;
        const int RankingRows = 100;
        const int PvPLogRows = 30;
        /// <summary>Season ladder rewards: ranks 1-3 get the item, 4-10 the jewels, 11-20 the gold.</summary>
        const int RewardJewel = 100;
        const int RewardGold = 10000;
        /// <summary>The first Legend rune (ItemData.AddRuneItem builds Legend runes as 2100 + i).</summary>
        static readonly ItemID RewardItem = (ItemID)2100;
        #endregion

        /// <summary>The user row's stored keys (as JsonToUserData reads them) with a new user's values.</summary>
        static readonly Dictionary<string, string> NewUserRow = new Dictionary<string, string>
        {
            { "UserID", "" }, { "UserGID", "" }, { "UserName", "" }, { "UserPortrait", "" },
            { "CurrentStage", "1" }, { "MaxClearStage", "0" }, { "RealMaxClearStage", "0" },
            { "Gold", "0" }, { "Heart", InitHeart.ToString() }, { "Jewel", "0" }, { "HeartRegenDate", "" },
            { "SlotDataNo", "0" }, { "SlotData", "" }, { "CharDataNo", "0" }, { "CharData", "" },
            { "SkillLevelData", "" }, { "StatLevelData", "" },
            { "PvPDataNo", "0" }, { "PvP3Data", "" }, { "PvP5Data", "" }, { "PvP8Data", "" },
            { "PvP3Power", "0" }, { "PvP5Power", "0" }, { "PvP8Power", "0" },
            { "SeasonLadderRating", InitRating.ToString() }, { "PvP3Rating", InitRating.ToString() },
            { "PvP5Rating", InitRating.ToString() }, { "PvP8Rating", InitRating.ToString() },
            { "LastSeasonLadderRanking", "0" }, { "WinCount", "0" }, { "LoseCount", "0" },
            { "CharInventoryData", "" }, { "GameInventoryData", "" }, { "GameRuneInventoryData", "" },
            { "ExpandInventoryRow", "0" }, { "ExpandRuneInventoryCol", "0" },
            { "LastLoginDate", "" }, { "LastPvPDate", "" }, { "Language", "" },
            { "Gift", "0" }, { "Reviewed", "0" }, { "SetName", "0" },
        };

        static readonly JsonSerializerOptions FileOptions = new JsonSerializerOptions { IncludeFields = true };

        readonly string dataFile;
        readonly object gate = new object();
        ServerData data;
        HttpListener listener;
        Thread thread;

        /// <summary>The address DataManager.URL must point at, e.g. "http://127.0.0.1:5000/".</summary>
        public string Url { get; private set; }

        /// <summary>
        /// dataDir: where server.json is kept; defaults to env GAME_DATA_DIR, else "GameData" in the working directory.
        /// </summary>
        public Server(string dataDir = null)
        {
            if (string.IsNullOrEmpty(dataDir))
            {
                dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            }
            if (string.IsNullOrEmpty(dataDir))
            {
                dataDir = Path.Combine(Directory.GetCurrentDirectory(), "GameData");
            }
            dataFile = Path.Combine(dataDir, "server.json");
        }

        #region Listener
        /// <summary>Loads the data file and listens on http://127.0.0.1:port/ (0 picks a free port).</summary>
        public void Start(int port = 0)
        {
            Load();
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            Url = "http://127.0.0.1:" + port + "/";
            // The portraits it holds are served at this run's address.
            foreach (Dictionary<string, string> user in data.Users)
            {
                string png;
                if (data.Portraits.TryGetValue(Field(user, "UserID"), out png) && png != "")
                {
                    user["UserPortrait"] = PortraitAddress(Field(user, "UserID"));
                }
            }
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null)
            {
                return;
            }
            listener.Close();
            // The managed listener does not always wake a thread waiting in GetContext on Close, so the
            // wait for the loop to end is bounded; a closed listener serves nothing more either way.
            thread.Join(1000);
            listener = null;
        }

        void Loop()
        {
            HttpListener l = listener;
            while (l.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = l.GetContext();
                }
                catch (Exception)
                {
                    continue;
                }
                lock (gate)
                {
                    Handle(context);
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            int status = 200;
            string type = "application/json; charset=utf-8";
            byte[] body;
            try
            {
                MemoryStream input = new MemoryStream();
                request.InputStream.CopyTo(input);
                if (request.HttpMethod == "GET")
                {
                    body = GetPortrait(request.Url.AbsolutePath);
                    type = "image/png";
                    if (body == null)
                    {
                        status = 404;
                        body = new byte[0];
                    }
                }
                else if (request.ContentType != null && request.ContentType.StartsWith("multipart/form-data"))
                {
                    body = Encoding.UTF8.GetBytes(Upload(request.ContentType, input.ToArray()));
                }
                else
                {
                    body = Encoding.UTF8.GetBytes(Answer(ParseForm(Encoding.UTF8.GetString(input.ToArray()))));
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e);
                status = 500;
                body = Encoding.UTF8.GetBytes("{}");
            }

            try
            {
                HttpListenerResponse response = context.Response;
                response.StatusCode = status;
                response.ContentType = type;
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client went away; nothing to answer.
            }
        }
        #endregion

        #region Fields, values and the data file
        /// <summary>Form body -> plain fields: url-decoded, decrypted, leading "M" removed.</summary>
        static Dictionary<string, string> ParseForm(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                // Base64 has no spaces: a '+' the client left unescaped came back as ' '.
                value = Encryption.DecryptIt(value.Replace(' ', '+'));
                form[key] = value.StartsWith("M") ? value.Substring(1) : value;
            }
            return form;
        }

        static string Enc(object value)
        {
            return Encryption.EncryptIt(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        static string Field(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : "";
        }

        static int FieldInt(Dictionary<string, string> form, string key)
        {
            int value;
            int.TryParse(Field(form, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        static void AddInt(Dictionary<string, string> user, string key, int amount)
        {
            if (user != null)
            {
                user[key] = (FieldInt(user, key) + amount).ToString(CultureInfo.InvariantCulture);
            }
        }

        Dictionary<string, string> FindUser(string userID)
        {
            return data.Users.FirstOrDefault(u => Field(u, "UserID") == userID);
        }

        void Load()
        {
            data = File.Exists(dataFile)
                ? JsonSerializer.Deserialize<ServerData>(File.ReadAllText(dataFile), FileOptions)
                : new ServerData();
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(dataFile));
            string temp = dataFile + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(data, FileOptions));
            File.Move(temp, dataFile, true);
        }
        #endregion

        #region Portraits
        /// <summary>Where this run serves a user's uploaded portrait.</summary>
        string PortraitAddress(string userID)
        {
            return Url + userID + ".png";
        }

        /// <summary>GET .../&lt;name&gt;.png: the portrait uploaded as &lt;name&gt;.png, or null.</summary>
        byte[] GetPortrait(string path)
        {
            string name = Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(path));
            string png;
            return data.Portraits.TryGetValue(name, out png) ? Convert.FromBase64String(png) : null;
        }

        /// <summary>The portrait upload: a multipart form whose file part is named &lt;UserID&gt;.png.</summary>
        string Upload(string contentType, byte[] body)
        {
            Match boundaryMatch = Regex.Match(contentType, "boundary=\"?([^\";]+)");
            if (!boundaryMatch.Success)
            {
                return "{}";
            }
            byte[] mark = Encoding.ASCII.GetBytes("--" + boundaryMatch.Groups[1].Value);
            byte[] headEndMark = Encoding.ASCII.GetBytes("\r\n\r\n");
            int stored = 0;
            int pos = Find(body, mark, 0);
            while (pos >= 0)
            {
                int headStart = pos + mark.Length;
                int headEnd = Find(body, headEndMark, headStart);
                int next = headEnd < 0 ? -1 : Find(body, mark, headEnd);
                if (next < 0)
                {
                    break;
                }
                string head = Encoding.UTF8.GetString(body, headStart, headEnd - headStart);
                Match file = Regex.Match(head, "filename=\"([^\"]+)\"");
                if (file.Success)
                {
                    int start = headEnd + headEndMark.Length;
                    // The part ends with CRLF before the next boundary.
                    byte[] png = body.AsSpan(start, next - 2 - start).ToArray();
                    string name = Path.GetFileNameWithoutExtension(file.Groups[1].Value);
                    data.Portraits[name] = Convert.ToBase64String(png);
                    // The uploader's portrait address is where this server serves the PNG.
                    Dictionary<string, string> user = FindUser(name);
                    if (user != null)
                    {
                        user["UserPortrait"] = PortraitAddress(name);
                    }
                    stored++;
                }
                pos = next;
            }
            if (stored == 0)
            {
                return "{}";
            }
            Save();
            return "{\"Result\":\"OK\"}";
        }

        static int Find(byte[] body, byte[] mark, int from)
        {
            int i = body.AsSpan(from).IndexOf(mark);
            return i < 0 ? -1 : from + i;
        }
        #endregion
    }
}
