// Stand-in for the game's remote server: the answer to each request Mode of src/WWWManager.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>Answers one request; an unknown Mode or user gets "{}", which WWWManager treats as an error.</summary>
        string Answer(Dictionary<string, string> form)
        {
            CheckSeason();
            JsonObject reply;
            switch (Field(form, "Mode"))
            {
                case "GetServerInfo": reply = GetServerInfo(); break;
                case "GetVersion": reply = GetVersion(); break;
                case "LoadData": reply = LoadData(form); break;
                case "SaveData": reply = SaveData(form); break;
                case "SetName": reply = SetName(form); break;
                case "GetUserData": reply = GetUserData(form); break;
                case "MyGiftList": reply = MyGiftList(form); break;
                case "DeleteGift": reply = DeleteGift(form); break;
                case "ConsumeGift": reply = ConsumeGift(form); break;
                case "FindOpponent": reply = FindOpponent(form); break;
                case "PvPResultWin": reply = PvPResultWin(form); break;
                case "GetPvPData": reply = GetPvPData(form); break;
                case "RankingList": reply = RankingList(form); break;
                case "AddStoreItem": reply = AddStoreItem(form); break;
                case "UpdateStoreItem": reply = UpdateStoreItem(form); break;
                case "DeleteStoreItem": reply = DeleteStoreItem(form); break;
                case "UpdateVIP": reply = UpdateVIP(form); break;
                case "SendContact":
                    data.Contacts.Add(Without(form, "Mode"));
                    Save();
                    reply = Done();
                    break;
                case "PurchaseLog":
                case "AssetLog":
                case "ADLog":
                    reply = Done();
                    break;
                default: reply = new JsonObject(); break;
            }
            return reply.ToJsonString(ReplyOptions);
        }

        /// <summary>Base64's '+' and '/' are written as they are.</summary>
        static readonly JsonSerializerOptions ReplyOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static JsonObject Done()
        {
            return new JsonObject { ["Result"] = Enc("OK") };
        }

        static Dictionary<string, string> Without(Dictionary<string, string> form, params string[] keys)
        {
            Dictionary<string, string> copy = new Dictionary<string, string>(form);
            foreach (string key in keys)
            {
                copy.Remove(key);
            }
            return copy;
        }

        /// <summary>List reply: rows "0".."n-1" first, then Count.</summary>
        static JsonObject List(IEnumerable<JsonObject> rows)
        {
            JsonObject reply = new JsonObject();
            int count = 0;
            foreach (JsonObject row in rows)
            {
                reply[count.ToString(CultureInfo.InvariantCulture)] = row;
                count++;
            }
            reply["Count"] = Enc(count);
            return reply;
        }

        #region Start and account
        JsonObject GetServerInfo()
        {
            return new JsonObject
            {
                ["ServerInfo"] = Enc(data.ServerInfo),
                ["Description"] = Enc(data.Description),
                ["ServerTime"] = Enc(Util.Now()),
            };
        }

        /// <summary>The current version and the game's new address and package, as the data file holds them.</summary>
        JsonObject GetVersion()
        {
            return new JsonObject
            {
                ["Version"] = Enc(data.Version),
                ["IAPKey"] = Enc(data.IAPKey),
                ["CHANGE_URL"] = Enc(data.CHANGE_URL),
                ["NEW_PACKAGE_NAME"] = Uri.EscapeDataString(data.NEW_PACKAGE_NAME),
            };
        }

        /// <summary>
        /// Creates the user on the first call for a UserID (InitGold/InitJewel as start assets) and returns the stored
        /// user row. The logon details are recorded each time; the row's own values only change through the other modes.
        /// </summary>
        JsonObject LoadData(Dictionary<string, string> form)
        {
            Dictionary<string, string> user = FindUser(Field(form, "UserID"));
            if (user == null)
            {
                user = new Dictionary<string, string>(NewUserRow);
                foreach (string key in NewUserRow.Keys.Where(form.ContainsKey))
                {
                    user[key] = form[key];
                }
                user["Gold"] = FieldInt(form, "InitGold").ToString(CultureInfo.InvariantCulture);
                user["Jewel"] = FieldInt(form, "InitJewel").ToString(CultureInfo.InvariantCulture);
                user["HeartRegenDate"] = Field(form, "LogonDate");
                data.Users.Add(user);
            }
            foreach (KeyValuePair<string, string> field in Without(form, "Mode", "InitGold", "InitJewel"))
            {
                if (!NewUserRow.ContainsKey(field.Key))
                {
                    user[field.Key] = field.Value;
                }
            }
            GrantVIPBuffs(user);
            Save();

            // Item chances are fractions (0.3 = 30 %), the quality chances percentages; the numbers are chosen.
            JsonObject reply = new JsonObject { ["0"] = UserRow(user) };
            reply["ItemDropChance"] = Enc("0.3");
            reply["ConsumeItemChance"] = Enc("0.1");
            reply["MaterialItemChance"] = Enc("0.4");
            reply["LegendItemChange"] = Enc("1");
            reply["EpicItemChance"] = Enc("5");
            reply["RareItemChance"] = Enc("20");
            reply["BossAttackPower"] = Enc("1");
            return reply;
        }

        /// <summary>Stores every field sent; RealMaxClearStage keeps the highest MaxClearStage ever saved.</summary>
        JsonObject SaveData(Dictionary<string, string> form)
        {
            string userID = Field(form, "UserID");
            Dictionary<string, string> user = FindUser(userID);
            if (user == null)
            {
                return new JsonObject();
            }
            // The portrait address is this server's (set by the upload), so a save does not change it.
            foreach (KeyValuePair<string, string> field in Without(form, "Mode", "UserPortrait"))
            {
                user[field.Key] = field.Value;
            }
            user["RealMaxClearStage"] = Math.Max(FieldInt(user, "RealMaxClearStage"), FieldInt(user, "MaxClearStage"))
                .ToString(CultureInfo.InvariantCulture);
            Save();

            return new JsonObject
            {
                ["MyGiftCount"] = Enc(data.Gifts.Count(g => g.UserID == userID)),
                ["NeedUpdate"] = Enc("0"),
            };
        }

        JsonObject SetName(Dictionary<string, string> form)
        {
            Dictionary<string, string> user = FindUser(Field(form, "UserID"));
            if (user == null)
            {
                return new JsonObject();
            }
            user["UserName"] = Field(form, "UserName");
            user["SetName"] = "1";
            Save();
            return Done();
        }

        JsonObject GetUserData(Dictionary<string, string> form)
        {
            Dictionary<string, string> user = FindUser(Field(form, "UserID"));
            return user == null ? new JsonObject() : new JsonObject { ["0"] = UserRow(user) };
        }

        /// <summary>The row JsonToUserData reads: the stored values, the rankings, store buffs, season and rewards.</summary>
        JsonObject UserRow(Dictionary<string, string> user)
        {
            JsonObject row = new JsonObject();
            foreach (string key in NewUserRow.Keys)
            {
                row[key] = Enc(Field(user, key));
            }
            row["SeasonLadderRanking"] = Enc(Ranking(user, "SeasonLadderRating"));
            row["PvP3Ranking"] = Enc(Ranking(user, "PvP3Rating"));
            row["PvP5Ranking"] = Enc(Ranking(user, "PvP5Rating"));
            row["PvP8Ranking"] = Enc(Ranking(user, "PvP8Rating"));
            row["StoreItemData"] = Enc(StoreItemData(Field(user, "UserID")));
            row["Season"] = Enc(data.Season);
            row["EndDate"] = Enc(data.SeasonEndDate);
            row["RewardItem"] = Enc((int)RewardItem);
            row["RewardJewel"] = Enc(RewardJewel);
            row["RewardGold"] = Enc(RewardGold);
            return row;
        }

        /// <summary>1 + the number of users rated higher.</summary>
        int Ranking(Dictionary<string, string> user, string ratingKey)
        {
            int rating = FieldInt(user, ratingKey);
            return 1 + data.Users.Count(u => FieldInt(u, ratingKey) > rating);
        }
        #endregion

        #region Gifts
        JsonObject MyGiftList(Dictionary<string, string> form)
        {
            string userID = Field(form, "UserID");
            return List(data.Gifts.Where(g => g.UserID == userID).Select(g => new JsonObject
            {
                ["AssetType"] = Enc(g.AssetType),
                ["ItemID"] = Enc(g.ItemID),
                ["Amount"] = Enc(g.Amount),
                ["No"] = Enc(g.No),
                ["Date"] = Enc(g.Date),
            }));
        }

        JsonObject DeleteGift(Dictionary<string, string> form)
        {
            int no = FieldInt(form, "No");
            if (data.Gifts.RemoveAll(g => g.No == no) == 0)
            {
                return new JsonObject();
            }
            Save();
            return Done();
        }

        void AddGift(string userID, AssetType assetType, ItemID itemID, int amount)
        {
            data.Gifts.Add(new GiftRow
            {
                No = ++data.LastNo, UserID = userID, AssetType = (int)assetType, ItemID = (int)itemID, Amount = amount, Date = Util.Now(),
            });
        }

        /// <summary>The client has credited Gift; the user's pending Gift drops by that much.</summary>
        JsonObject ConsumeGift(Dictionary<string, string> form)
        {
            Dictionary<string, string> user = FindUser(Field(form, "UserID"));
            if (user == null)
            {
                return new JsonObject();
            }
            user["Gift"] = Math.Max(0, FieldInt(user, "Gift") - FieldInt(form, "Gift")).ToString(CultureInfo.InvariantCulture);
            Save();
            return Done();
        }
        #endregion

        #region PvP
        static string RatingKey(string pvpType)
        {
            switch (pvpType)
            {
                case "PVP3": return "PvP3Rating";
                case "PVP5": return "PvP5Rating";
                case "PVP8": return "PvP8Rating";
                default: return "SeasonLadderRating";
            }
        }

        /// <summary>PvP3 and PvP5 have their own team; PvP8, Ladder and Rating use the PvP8 team (as WWWManager sends).</summary>
        static string TeamPrefix(string pvpType)
        {
            return pvpType == "PVP3" ? "PvP3" : pvpType == "PVP5" ? "PvP5" : "PvP8";
        }

        /// <summary>
        /// The other stored player with a team for this mode whose battle power is closest. The match is recorded at
        /// once as the searcher's loss (there is no lose request); PvPResultWin turns it into a win.
        /// </summary>
        JsonObject FindOpponent(Dictionary<string, string> form)
        {
            string userID = Field(form, "UserID");
            string pvpType = Field(form, "PvPMode");
            int power = FieldInt(form, "BattlePower");
            string team = TeamPrefix(pvpType);
            if (FindUser(userID) == null)
            {
                return new JsonObject();
            }

            Dictionary<string, string> opponent = data.Users
                .Where(u => Field(u, "UserID") != userID && Field(u, team + "Data") != "")
                .OrderBy(u => Math.Abs(FieldInt(u, team + "Power") - power))
                .FirstOrDefault();
            if (opponent == null)
            {
                return new JsonObject();
            }

            MatchRow match = new MatchRow
            {
                No = ++data.LastNo, UserID = userID, OpponentID = Field(opponent, "UserID"), PvPType = pvpType,
                Season = data.Season, Date = Util.Now(), Result = 0,
            };
            data.Matches.Add(match);
            Score(match, 1);
            Save();

            return new JsonObject
            {
                ["0"] = UserRow(opponent),
                ["PvPHistoryNo"] = Enc(match.No),
                ["Season"] = Enc(data.Season),
                ["EndDate"] = Enc(data.SeasonEndDate),
            };
        }

        /// <summary>
        /// Counts the match's result (times = 1) or takes it back (times = -1): win/lose counts for both players and
        /// RatingStep of rating; a ladder match of a finished season no longer moves the rating.
        /// </summary>
        void Score(MatchRow match, int times)
        {
            Dictionary<string, string> searcher = FindUser(match.UserID);
            Dictionary<string, string> opponent = FindUser(match.OpponentID);
            bool won = match.Result == 1;
            AddInt(searcher, won ? "WinCount" : "LoseCount", times);
            AddInt(opponent, won ? "LoseCount" : "WinCount", times);

            string ratingKey = RatingKey(match.PvPType);
            if (ratingKey != "SeasonLadderRating" || match.Season == data.Season)
            {
                int step = (won ? RatingStep : -RatingStep) * times;
                AddInt(searcher, ratingKey, step);
                AddInt(opponent, ratingKey, -step);
            }
        }

        JsonObject PvPResultWin(Dictionary<string, string> form)
        {
            int no = FieldInt(form, "PvPHistoryNo");
            MatchRow match = data.Matches.FirstOrDefault(m => m.No == no);
            if (match == null)
            {
                return new JsonObject();
            }
            if (match.Result == 0)
            {
                Score(match, -1);
                match.Result = 1;
                Score(match, 1);
                Save();
            }

            Dictionary<string, string> searcher = FindUser(match.UserID);
            return new JsonObject
            {
                ["WinCount"] = Enc(FieldInt(searcher, "WinCount")),
                ["LoseCount"] = Enc(FieldInt(searcher, "LoseCount")),
            };
        }

        /// <summary>The user's matches, newest first, as seen by the user: the other player, won or lost, rating change.</summary>
        JsonObject GetPvPData(Dictionary<string, string> form)
        {
            string userID = Field(form, "UserID");
            IEnumerable<MatchRow> matches = data.Matches
                .Where(m => m.UserID == userID || m.OpponentID == userID)
                .Reverse()
                .Take(PvPLogRows);
            return List(matches.Select(m =>
            {
                bool searcher = m.UserID == userID;
                bool won = searcher == (m.Result == 1);
                Dictionary<string, string> other = FindUser(searcher ? m.OpponentID : m.UserID) ?? new Dictionary<string, string>();
                return new JsonObject
                {
                    ["UserID"] = Enc(Field(other, "UserID")),
                    ["UserName"] = Enc(Field(other, "UserName")),
                    ["UserPortrait"] = Enc(Field(other, "UserPortrait")),
                    ["PvPType"] = Enc(m.PvPType),
                    ["Date"] = Enc(m.Date),
                    ["Result"] = Enc(won ? 1 : 0),
                    ["Rating"] = Enc(won ? RatingStep : -RatingStep),
                };
            }));
        }

        /// <summary>
        /// Players by rating, best first, RankingRows at most. "Ladder"/"Rating" of a finished season use that season's
        /// final ratings. Lang other than "" or "Global" keeps the players of that language; ranks count within the list.
        /// </summary>
        JsonObject RankingList(Dictionary<string, string> form)
        {
            string pvpType = Field(form, "PvPType");
            string lang = Field(form, "Lang");
            int season = FieldInt(form, "Season");
            string ratingKey = RatingKey(pvpType);

            List<KeyValuePair<Dictionary<string, string>, int>> entries;
            if (ratingKey == "SeasonLadderRating" && season != data.Season)
            {
                entries = data.SeasonResults.Where(r => r.Season == season)
                    .Select(r => new KeyValuePair<Dictionary<string, string>, int>(FindUser(r.UserID), r.Rating))
                    .Where(e => e.Key != null)
                    .ToList();
            }
            else
            {
                entries = data.Users.Select(u => new KeyValuePair<Dictionary<string, string>, int>(u, FieldInt(u, ratingKey))).ToList();
            }
            if (lang != "" && lang != "Global")
            {
                entries = entries.Where(e => Field(e.Key, "Language") == lang).ToList();
            }

            List<KeyValuePair<Dictionary<string, string>, int>> sorted = entries.OrderByDescending(e => e.Value).ToList();
            return List(sorted.Take(RankingRows).Select(e => new JsonObject
            {
                ["UserID"] = Enc(Field(e.Key, "UserID")),
                ["UserName"] = Enc(Field(e.Key, "UserName")),
                ["UserPortrait"] = Enc(Field(e.Key, "UserPortrait")),
                ["Rating"] = Enc(e.Value),
                ["Ranking"] = Enc(1 + sorted.Count(o => o.Value > e.Value)),
            }));
        }

        /// <summary>
        /// Ends every season whose end date has passed: records each player's final rating and rank, sends the rewards
        /// to ranked players who searched a ladder match in that season, and starts the next season from InitRating.
        /// </summary>
        void CheckSeason()
        {
            DateTime now = DateTime.Now;
            if (data.SeasonEndDate == "")
            {
                data.SeasonEndDate = now.AddDays(SeasonDays).ToString(Util.DateFormat, CultureInfo.InvariantCulture);
                Save();
            }

            DateTime end = DateTime.ParseExact(data.SeasonEndDate, Util.DateFormat, CultureInfo.InvariantCulture);
            if (now < end)
            {
                return;
            }
            while (now >= end)
            {
                foreach (Dictionary<string, string> user in data.Users)
                {
                    string userID = Field(user, "UserID");
                    int ranking = Ranking(user, "SeasonLadderRating");
                    data.SeasonResults.Add(new SeasonResultRow
                    {
                        Season = data.Season, UserID = userID, Rating = FieldInt(user, "SeasonLadderRating"),
                    });
                    user["LastSeasonLadderRanking"] = ranking.ToString(CultureInfo.InvariantCulture);

                    bool played = data.Matches.Any(m => m.Season == data.Season && m.UserID == userID && RatingKey(m.PvPType) == "SeasonLadderRating");
                    if (played && ranking <= 3)
                    {
                        AddGift(userID, AssetType.Item, RewardItem, 1);
                    }
                    else if (played && ranking <= 10)
                    {
                        AddGift(userID, AssetType.Jewel, ItemID.None, RewardJewel);
                    }
                    else if (played && ranking <= 20)
                    {
                        AddGift(userID, AssetType.Gold, ItemID.None, RewardGold);
                    }
                }
                foreach (Dictionary<string, string> user in data.Users)
                {
                    user["SeasonLadderRating"] = InitRating.ToString(CultureInfo.InvariantCulture);
                }

                data.Season++;
                end = end.AddDays(SeasonDays);
                data.SeasonEndDate = end.ToString(Util.DateFormat, CultureInfo.InvariantCulture);
            }
            Save();
        }
        #endregion

        #region Store buffs and VIP
        JsonObject AddStoreItem(Dictionary<string, string> form)
        {
            StoreItemRow item = new StoreItemRow
            {
                No = ++data.LastNo, UserID = Field(form, "UserID"), ItemBuffType = FieldInt(form, "ItemBuffType"),
                FinishDate = Field(form, "FinishDate"),
            };
            data.StoreItems.Add(item);
            Save();
            return new JsonObject { ["No"] = Enc(item.No) };
        }

        JsonObject UpdateStoreItem(Dictionary<string, string> form)
        {
            int no = FieldInt(form, "ItemNo");
            StoreItemRow item = data.StoreItems.FirstOrDefault(s => s.No == no);
            if (item == null)
            {
                return new JsonObject();
            }
            item.FinishDate = Field(form, "FinishDate");
            Save();
            return Done();
        }

        JsonObject DeleteStoreItem(Dictionary<string, string> form)
        {
            int no = FieldInt(form, "ItemNo");
            if (data.StoreItems.RemoveAll(s => s.No == no) == 0)
            {
                return new JsonObject();
            }
            Save();
            return Done();
        }

        /// <summary>The user's store buffs as [{"No":..,"ItemBuffType":..,"FinishDate":".."},...], or "null" for none.</summary>
        string StoreItemData(string userID)
        {
            List<StoreItemRow> items = data.StoreItems.Where(s => s.UserID == userID).ToList();
            if (items.Count == 0)
            {
                return "null";
            }
            JsonArray list = new JsonArray();
            foreach (StoreItemRow item in items)
            {
                list.Add(new JsonObject { ["No"] = item.No, ["ItemBuffType"] = item.ItemBuffType, ["FinishDate"] = item.FinishDate });
            }
            return list.ToJsonString();
        }

        JsonObject UpdateVIP(Dictionary<string, string> form)
        {
            Dictionary<string, string> user = FindUser(Field(form, "UserID"));
            if (user == null)
            {
                return new JsonObject();
            }
            user["VIPType"] = Field(form, "VIPType");
            user["VIPGrantDate"] = "";
            Save();
            return Done();
        }

        /// <summary>
        /// VIP packages give, once a day at LoadData, Game Speed 2X and Magic Item Find +30 % for 2 hours (package 1)
        /// or 12 hours (package 2), as store buffs (UIManager's VIP texts; the restart popup says they apply on restart).
        /// </summary>
        void GrantVIPBuffs(Dictionary<string, string> user)
        {
            string vip = Field(user, "VIPType");
            string today = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (vip == "" || Field(user, "VIPGrantDate") == today)
            {
                return;
            }
            int hours = int.Parse(vip, CultureInfo.InvariantCulture) == (int)VIPType.VIP2 ? 12 : 2;
            string finish = DateTime.Now.AddHours(hours).ToString(Util.DateFormat, CultureInfo.InvariantCulture);
            foreach (StoreBuffType buff in new[] { StoreBuffType.GameSpeedUp, StoreBuffType.MagicItemFindChance })
            {
                data.StoreItems.Add(new StoreItemRow { No = ++data.LastNo, UserID = Field(user, "UserID"), ItemBuffType = (int)buff, FinishDate = finish });
            }
            user["VIPGrantDate"] = today;
        }
        #endregion
    }
}
