/*
 * Checks the game's server-backed features against the server held by GameFixture: gift box, PvP
 * matching, season reward, ranking, profiles, PvP log, contact form and portraits. Tests change
 * the stored JSON through game.EditServer, read it back with Play.ServerFile and poll with
 * Play.Until, since replies arrive asynchronously. StoreRival stores a copy of the current user
 * under RivalID with the top rating and a chosen 3:3 team, and StartForPvP sets up a stage-1 game
 * in which a 3:3 search can only meet that rival. The server keeps currencies as strings, so tests
 * compare against ToString values.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Gift box, PvP, season reward, ranking, profiles, PvP log, contact and portraits with the server stand-in.</summary>
    [Collection("Game")]
    public class ServerTests
    {
        /// <summary>
        /// Used both as the rival's user ID and as its portrait file name.
        /// </summary>
        const string RivalID = "rival-user";
        readonly GameFixture game;

        public ServerTests(GameFixture game)
        {
            this.game = game;
        }

        static DataManager DM { get { return Singleton<DataManager>.Instance; } }
        static GameManager GM { get { return SingletonMono<GameManager>.Instance; } }
        static UIManager UI { get { return SingletonMono<UIManager>.Instance; } }
        static ConfirmPopup Confirm { get { return UI.confirmPopup.GetComponent<ConfirmPopup>(); } }
        /// <summary>
        /// Returns the user row with the given ID, or the current user's when none is given; null
        /// when it is absent.
        /// </summary>
        static JsonObject User(JsonObject data, string userID = null)
        {
            return data["Users"].AsArray().FirstOrDefault(u => (string)u["UserID"] == (userID ?? DM.GetUserID()))?.AsObject();
        }

        /// <summary>
        /// Stamps the row with the current user's ID, appends it and gives it the next LastNo; with
        /// LastNo 41 the row gets No 42, which is returned.
        /// </summary>
        static int AddRow(JsonObject data, string list, JsonObject row)
        {
            row["UserID"] = DM.GetUserID();
            data[list].AsArray().Add(row);
            data["LastNo"] = (int)data["LastNo"] + 1;
            return (int)(row["No"] = (int)data["LastNo"]);
        }

        /// <summary>A copy of us with the best rating, the portrait and the only other PvP 3:3 team (the Knight).</summary>
        void StoreRival(byte[] png = null, string team = null)
        {
            // The old rival is removed before cloning, so each call leaves exactly one.
            game.EditServer(d =>
            {
                // The portrait is stored base64-encoded, empty when no image is given.
                d["Portraits"][RivalID] = Convert.ToBase64String(png ?? new byte[0]);
                JsonArray users = d["Users"].AsArray();
                users.Remove(User(d, RivalID));
                JsonObject me = User(d);
                JsonObject rival = me.DeepClone().AsObject();
                // Every user but the current one loses its 3:3 team; the rival, added after, keeps
                // the team given below.
                users.Where(u => u != me).ToList().ForEach(u => u["PvP3Data"] = "");
                rival["UserID"] = RivalID;
                rival["UserName"] = "Rival";
                rival["UserPortrait"] = png == null ? "" : game.server.Url + RivalID + ".png";
                // An empty team string leaves even the rival without a 3:3 team, so a search finds
                // no one.
                rival["PvP3Data"] = team ?? (int)UnitID.Knight + ",";
                rival["SeasonLadderRating"] = "99999";
                users.Add(rival);
            });
        }

        /// <summary>Starts on stage 1 (a search waits for 2 living enemies) with 3 starters, hearts and the rival.</summary>
        UserData StartForPvP(string rivalTeam = null)
        {
            // Three starters, stage 1 and a restart, then the rival, 5 hearts and an empty
            // lastPvPDate, so no cooldown blocks a search.
            Play.StartGame();
            Team(3);
            GM.stage = 1;
            GM.DoRestart();
            StoreRival(null, rivalTeam);
            DM.userData.heart = 5;
            DM.userData.lastPvPDate = "";
            return DM.userData;
        }

        /// <summary>
        /// The first size slots get starter units and the rest NONE; 0 empties the team.
        /// </summary>
        static void Team(int size)
        {
            for (int i = 0; i < DM.userData.slotDataList.Count; i++)
            {
                DM.userData.slotDataList[i].allocatedUnitID = i < size ? DataManager.starterUnits[i] : UnitID.NONE;
            }
        }

        /// <summary>
        /// Shows the PvP menu, lets 0.2 seconds pass for its items, then returns the one for the
        /// type.
        /// </summary>
        static PvPItemButton PvPButton(PvPType type)
        {
            UI.ShowMenu(GameMenu.PvP);
            Engine.RunFor(0.2f);
            return UI.pvpItems.First(p => p.pvpType == type);
        }

        [Fact]
        public void GiftFromTheServerIsCreditedOnceAndGone()
        {
            Play.StartGame();
            int no = 0;
            // Adds a 4321 gold gift and keeps its number, used to watch the server drop it.
            game.EditServer(d => no = AddRow(d, "Gifts", new JsonObject { ["AssetType"] = (int)AssetType.Gold, ["Amount"] = 4321, ["Date"] = "2026-01-01 00:00:00" }));
            PopupGiftBox box = PopupGiftBox.Instance;
            box.Show();
            Play.StaysUnfocused(box.Close); // closed before its list came
            // Expected gold once the gift is credited, taken before any claim.
            int gold = DM.GetAsset(AssetType.Gold) + 4321;

            box.Show();
            Func<GiftBoxItem> gift = () => box.grid.GetComponentsInChildren<GiftBoxItem>().FirstOrDefault(g => g.label.text.Contains("4321"));
            GiftBoxItem item = null;
            Play.Until(() => (item = gift()) != null);
            // Two quick claims must credit the gift only once.
            item.OnClickGet();
            item.OnClickGet();
            Assert.Equal(gold, DM.GetAsset(AssetType.Gold));

            // The server drops the gift row, then the list drops the item.
            Play.Until(() => !Play.ServerFile()["Gifts"].AsArray().Any(g => (int)g["No"] == no));
            Play.Until(() => gift() == null);
            // A delete the server does not answer takes its loading indicator down too.
            GameObject indicator = GameObject.Find("/UI Root/LoadingIndicator");
            Play.Until(() => !indicator.activeSelf); // the list's reload is through
            // The server is stopped and restarted on the same port, so the same URL reaches it for
            // the rest of the run.
            int port = new Uri(game.server.Url).Port;
            game.server.Stop();
            WWWManager.Instance.DeleteGift(item, no);
            Assert.True(indicator.activeSelf);
            Play.Until(() => !indicator.activeSelf, 10f);
            game.server.Start(port);
            box.Close();
            // Closing the box ends with the new gold stored on the server, which the next start
            // loads.
            Play.Until(() => (string)User(Play.ServerFile())["Gold"] == (gold).ToString());

            Play.StartGame();
            Assert.Equal(gold, DM.GetAsset(AssetType.Gold));
        }

        [Fact]
        public void JewelGiftHeldByTheServerIsCreditedOnStart()
        {
            Play.StartGame();
            int jewel = 0;
            // d is rebound to the current user's row; a Gift of 7 is credited with a message on
            // the next start and then set back to 0.
            game.EditServer(d => { d = User(d); d["Gift"] = "7"; jewel = int.Parse((string)d["Jewel"]); });
            Play.StartGame();
            Assert.Equal(jewel + 7, DM.GetAsset(AssetType.Jewel));
            Assert.Equal(string.Format(Locale.Text("You got the {0} jewels."), 7), Confirm.content.text);
            Confirm.OnClickClose();
            Play.Until(() => (string)User(Play.ServerFile())["Gift"] == "0");
        }

        [Fact]
        public void PvPMatchFindsTheStoredRivalAndRecordsTheWin()
        {
            // An empty rival team makes the first search find no one.
            UserData user = StartForPvP("");
            int wins = user.winCount;

            // A search that found no one first: its reply handler must not start the next match twice.
            PvPButton(PvPType.PVP3).OnClickMatch();
            Play.Until(() => Confirm.content.text.Contains("couldn't find") && !GM.searchingOpponent);
            Confirm.OnClickOK();
            StoreRival();
            // Matches stored before this duel; the win must add exactly one.
            int matches = Play.ServerFile()["Matches"].AsArray().Count;

            UI.OnClickPvPMatching(PvPButton(PvPType.PVP3).gameObject);
            Play.Until(() => GM.isPvPMode, 60f);
            int jewel = DM.GetAsset(AssetType.Jewel); // the stage's clears pay too, but not during the duel
            Assert.Equal("Rival", DM.opponentUserData.userName);
            Play.Until(() => !GM.searchingOpponent, 60f);
            Engine.RunFor(1.2f);
            // Three allies face one enemy, the rival's Knight.
            Assert.Equal(3, UnitManager.Instance.allyUnits.Count);
            Assert.Single(UnitManager.Instance.enemyUnits);
            // Up to 300 seconds for the duel; the win pays GetJewelForPvPWin.
            Play.Until(() => !GM.isPvPMode, 300f);
            Assert.Equal(jewel + DataManager.GetJewelForPvPWin(PvPType.PVP3), DM.GetAsset(AssetType.Jewel));
            // 15 more seconds must not start a second match.
            Engine.RunFor(15f);
            Assert.False(GM.isPvPMode);
            Play.Until(() => user.winCount == wins + 1);
            JsonArray all = Play.ServerFile()["Matches"].AsArray();
            Assert.Equal(matches + 1, all.Count);
            // The stored match names the rival and a Result of 1 for the win.
            Assert.Equal(RivalID, (string)all.Last()["OpponentID"]);
            Assert.Equal(1, (int)all.Last()["Result"]);
        }

        [Fact]
        public void PvPSearchRefusalsShowTheirPopups()
        {
            UserData user = StartForPvP();
            PvPItemButton pvp3 = PvPButton(PvPType.PVP3);
            // Each refusal waits for its text, accepts it and expects the match button enabled
            // again.
            Action<string> refused = text =>
            {
                Play.Until(() => Confirm.content.text.Contains(text));
                Confirm.OnClickOK();
                Assert.True(pvp3.button.isEnabled);
            };

            user.heart = 0;
            pvp3.OnClickMatch();
            refused(Locale.Text("heart"));
            Assert.Equal(0, user.heart);

            user.heart = 5;
            // lastPvPDate set to now puts the player in the PvP cooldown.
            user.lastPvPDate = Util.Now();
            pvp3.OnClickMatch();
            refused("You can PvP after");
            Assert.Equal(5, user.heart); // a refused search keeps its heart

            user.lastPvPDate = "";
            PvPButton(PvPType.PVP8).OnClickMatch();
            refused(Locale.Text("6 or more"));

            // The team is restored right after the click, so only the empty team at click time
            // leads to the battle power refusal.
            Team(0);
            pvp3.OnClickMatch();
            Team(3);
            refused("Not enough battle power.");
            Assert.Equal(5, user.heart);
        }

        [Fact]
        public void SeasonLadderRewardPopupShowsTheServersRewards()
        {
            Play.StartGame();
            PopupSeasonLadderReward popup = PopupSeasonLadderReward.Instance;
            // The reward popup shows the item, jewels and gold from DataManager and the current
            // ladder season.
            PvPButton(PvPType.Ladder).OnClickReward();
            Assert.True(Play.IsOpen("PopupSeasonLadderReward"));
            Assert.Equal(ItemData.Instance.GetItem(DataManager.rewardItem).GetItemName(), popup.itemName.text);
            Assert.Contains(DataManager.rewardJewel.ToString(), popup.jewelLabel.text);
            Assert.Contains(DataManager.rewardGold.ToString(), popup.goldLabel.text);
            Assert.Contains(DM.ladderSeason.ToString(), popup.title.text);
            popup.Close();
        }

        [Fact]
        public void RankingRowsShowTheStoredPlayersNamesAndRatings()
        {
            Play.StartGame();
            StoreRival();
            PopupRanking ranking = PopupRanking.Instance;
            ranking.Show();
            Func<RankingItem[]> rows = () => ranking.grid.GetComponentsInChildren<RankingItem>();
            // Waits for at least two rows, so the list holds someone besides the current user.
            Play.Until(() => rows().Length >= 2);
            Assert.Contains(rows(), r => r.userName.text == "Rival" && r.rating.text == "99999");
            ranking.Close();
        }

        [Fact]
        public void ProfilesShowSelfAndTheStoredRivalWithPortraitAndCharacters()
        {
            Play.StartGame();
            // The test needs only that these exact bytes come back from the server as the rival's
            // portrait.
            byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAYAAAA=");
            StoreRival(png);
            PopupUserInfo info = PopupUserInfo.Instance;
            // The rival is a copy of the current user, so both profiles list as many characters as
            // the current user has.
            Func<bool> allHeroes = () => info.grid.GetComponentsInChildren<UserCharacterItem>().Length == DM.userData.characterDataList.Count;

            // The own profile fills at once; the rival's needs the server, so the test waits for
            // name and texture.
            info.Show();
            Assert.Equal(DM.userData.userName, info.userName.text);
            Assert.True(allHeroes());
            Play.StaysUnfocused(info.Close);

            info.Show(RivalID);
            Play.Until(() => info.userName.text == "Rival" && info.portrait.mainTexture != null);
            Assert.Equal(png, ((Texture2D)info.portrait.mainTexture).EncodeToPNG());
            Assert.True(allHeroes());
            info.Close();

            // The versus screen's portrait: UserData.LoadPortrait.
            UserData rival = new UserData(false) { userPortrait = game.server.Url + RivalID + ".png" };
            // Loads the portrait by URL into the versus screen's opponent texture and sets
            // loadPortrait when done.
            rival.LoadPortrait();
            Play.Until(() => rival.loadPortrait);
            Assert.Equal(png, ((Texture2D)UI.portraitOpponent.mainTexture).EncodeToPNG());
        }

        [Fact]
        public void PortraitIsUploadedAfterSignInAndShownOnTheNextStart()
        {
            Play.StartGame();
            // After sign-in the server stores the portrait URL as server URL, user ID and .png.
            Play.Until(() => (string)User(Play.ServerFile())["UserPortrait"] == game.server.Url + DM.GetUserID() + ".png", 10f);
            Play.StartGame();
            Play.Until(() => UI.portraitAlly.mainTexture != null);
            // On the next start the ally portrait and the profile both show a 96-pixel-wide
            // texture.
            Assert.Equal(96, UI.portraitAlly.mainTexture.width);
            Assert.Equal(DM.userData.userName, UI.allyName.text);
            PopupUserInfo.Instance.Show();
            Assert.Equal(96, PopupUserInfo.Instance.portrait.mainTexture.width);
            PopupUserInfo.Instance.Close();
        }

        [Fact]
        public void PvPLogShowsEachStoredMatchWithItsResultScoreAndType()
        {
            Play.StartGame();
            StoreRival();
            game.EditServer(d =>
            {
                foreach (string type in new[] { "PVP5", "Ladder" })
                {
                    // The day in each date depends on the type name's length, so the two rows
                    // differ; PVP5 is a win and Ladder a loss.
                    AddRow(d, "Matches", new JsonObject { ["OpponentID"] = RivalID, ["PvPType"] = type, ["Season"] = 1,
                        ["Date"] = "2099-01-0" + type.Length + " 00:00:00", ["Result"] = type == "PVP5" ? 1 : 0 });
                }
            });
            PopupPvPLog log = PopupPvPLog.Instance;
            log.Show();
            Play.StaysUnfocused(log.Close);
            log.Show();
            Play.Until(() => log.grid.GetComponentsInChildren<PvPLogItem>().Length >= 2);
            // Each row is joined as name, result, score and the date label's text, which the
            // patterns expect to show the PvP type.
            string[] rows = log.grid.GetComponentsInChildren<PvPLogItem>().Select(r => string.Join("|", r.userName.text, r.winLose.text, r.score.text, r.date.text)).ToArray();
            Assert.Contains(rows, r => Regex.IsMatch(r, @"^Rival\|L\|.*\|Season Ladder"));
            Assert.Contains(rows, r => Regex.IsMatch(r, @"^Rival\|W\|\+3\|PvP 5vs5"));
            log.Close();
        }

        [Fact]
        public void ContactFormReachesTheServerAndKeepsTheEmail()
        {
            Play.StartGame();
            PopupContact contact = PopupContact.Instance;
            contact.Show();
            // GUID parts make the email and question unique, so only this send's row matches on
            // the server.
            string mail = contact.emailInput.value = "tester" + Guid.NewGuid().ToString("N") + "@mail.test";
            string question = contact.contentInput.value = "Question " + Guid.NewGuid().ToString("N");
            string kind = contact.popupList.value = Locale.Text("Bug report");
            contact.Send();
            Play.Until(() => Play.ServerFile()["Contacts"].AsArray().Any(c => (string)c["Content"] == question
                && (string)c["EMail"] == mail && (string)c["Kind"] == kind && (string)c["UserID"] == DM.GetUserID()));
            // After the send's confirm the popup closes, and reopening it shows the email kept.
            Confirm.OnClickOK();
            Engine.RunFor(1.5f);
            Assert.False(Play.IsOpen("PopupContact"));
            contact.Show();
            Assert.Equal(mail, contact.email.text);
            contact.Close();
            Engine.RunFor(1.5f);
        }
    }
}
