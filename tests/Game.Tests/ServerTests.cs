using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Gift box, PvP, season reward, ranking, profiles, PvP log, contact and portraits against the server stand-in.</summary>
    [Collection("Game")]
    public class ServerTests
    {
        const string RivalID = "rival-user";
        readonly GameFixture game;

        public ServerTests(GameFixture game)
        {
            this.game = game;
        }

        static DataManager DM { get { return Singleton<DataManager>.Instance; } }

        string DataFile { get { return Path.Combine(game.dataDir, "server.json"); } }

        JsonObject ServerFile()
        {
            return JsonNode.Parse(File.ReadAllText(DataFile)).AsObject();
        }

        static JsonObject User(JsonObject data, string userID)
        {
            return data["Users"].AsArray().FirstOrDefault(u => (string)u["UserID"] == userID)?.AsObject();
        }

        /// <summary>Changes the server's data file the way it keeps it: stopped, edited, started again on its port.</summary>
        void EditServer(Action<JsonObject> edit)
        {
            Engine.RunFor(0.5f);
            int port = new Uri(game.server.Url).Port;
            game.server.Stop();
            JsonObject data = ServerFile();
            edit(data);
            File.WriteAllText(DataFile, data.ToJsonString());
            game.server.Start(port);
        }

        /// <summary>A second stored player: a copy of ours with a one-hero PvP 3:3 team (the Knight) and a better ladder rating.</summary>
        void StoreRival(string portrait = "")
        {
            EditServer(d =>
            {
                JsonArray users = d["Users"].AsArray();
                JsonObject old = User(d, RivalID);
                if (old != null)
                {
                    users.Remove(old);
                }
                JsonObject rival = User(d, DM.GetUserID()).DeepClone().AsObject();
                rival["UserID"] = RivalID;
                rival["UserName"] = "Rival";
                rival["UserPortrait"] = portrait;
                rival["PvP3Data"] = ((int)UnitID.Knight) + ",";
                rival["SeasonLadderRating"] = "1100";
                users.Add(rival);
            });
        }

        static ConfirmPopup Confirm { get { return SingletonMono<UIManager>.Instance.confirmPopup.GetComponent<ConfirmPopup>(); } }

        /// <summary>The PvP menu's search button of that mode (the menu is opened as the player opens it).</summary>
        static PvPItemButton PvPButton(PvPType type)
        {
            SingletonMono<UIManager>.Instance.ShowMenu(GameMenu.PvP);
            Engine.RunFor(0.2f);
            return SingletonMono<UIManager>.Instance.pvpItems.First(p => p.pvpType == type);
        }

        [Fact]
        public void GiftFromTheServerIsCreditedOnceAndGone()
        {
            Play.StartGame();
            int no = 0;
            EditServer(d =>
            {
                no = (int)d["LastNo"] + 1;
                d["LastNo"] = no;
                d["Gifts"].AsArray().Add(new JsonObject
                {
                    ["No"] = no, ["UserID"] = DM.GetUserID(), ["AssetType"] = (int)AssetType.Gold, ["ItemID"] = 0,
                    ["Amount"] = 4321, ["Date"] = "2026-01-01 00:00:00",
                });
            });
            int gold = DM.GetAsset(AssetType.Gold);

            PopupGiftBox box = PopupGiftBox.Instance;
            box.Show();
            Func<GiftBoxItem> gift = () => box.grid.GetComponentsInChildren<GiftBoxItem>().FirstOrDefault(g => g.label.text.Contains("4321"));
            Play.Until(() => gift() != null);
            GiftBoxItem item = gift();
            item.OnClickGet();
            item.OnClickGet();
            Assert.Equal(gold + 4321, DM.GetAsset(AssetType.Gold));

            Play.Until(() => !ServerFile()["Gifts"].AsArray().Any(g => (int)g["No"] == no));
            Play.Until(() => gift() == null);
            box.Close();
            Play.Until(() => (string)User(ServerFile(), DM.GetUserID())["Gold"] == (gold + 4321).ToString());

            Play.StartGame();
            Assert.Equal(gold + 4321, DM.GetAsset(AssetType.Gold));
        }

        [Fact]
        public void PvPMatchFindsTheStoredRivalAndRecordsTheWin()
        {
            Play.StartGame();
            StoreRival();
            UserData user = DM.userData;
            user.heart = 5;
            user.lastPvPDate = "";
            int wins = user.winCount;
            int jewel = DM.GetAsset(AssetType.Jewel);

            // A search that found no one first: its reply handler must not start this match a second time.
            EditServer(d => User(d, RivalID)["PvP3Data"] = "");
            PvPButton(PvPType.PVP3).OnClickMatch();
            Play.Until(() => Confirm.content.text.Contains("couldn't find"));
            Confirm.OnClickOK();
            StoreRival();
            user.lastPvPDate = "";
            int matches = ServerFile()["Matches"].AsArray().Count;

            SingletonMono<UIManager>.Instance.OnClickPvPMatching(PvPButton(PvPType.PVP3).gameObject);
            Play.Until(() => SingletonMono<GameManager>.Instance.isPvPMode, 60f);
            Assert.Equal("Rival", DM.opponentUserData.userName);
            UnitManager units = SingletonMono<UnitManager>.Instance;
            Play.Until(() => !SingletonMono<GameManager>.Instance.searchingOpponent, 60f);
            Engine.RunFor(1.2f);
            Assert.Equal(3, units.allyUnits.Count);
            Assert.Single(units.enemyUnits);
            Play.Until(() => !SingletonMono<GameManager>.Instance.isPvPMode, 300f);
            Engine.RunFor(15f);
            Assert.False(SingletonMono<GameManager>.Instance.isPvPMode);
            Assert.Equal(matches + 1, ServerFile()["Matches"].AsArray().Count);

            Play.Until(() => user.winCount == wins + 1);
            Assert.Equal(jewel + DataManager.GetJewelForPvPWin(PvPType.PVP3), DM.GetAsset(AssetType.Jewel));
            JsonNode match = ServerFile()["Matches"].AsArray().Last();
            Assert.Equal(RivalID, (string)match["OpponentID"]);
            Assert.Equal(1, (int)match["Result"]);
        }

        [Fact]
        public void PvPSearchRefusalsShowTheirPopups()
        {
            Play.StartGame();
            StoreRival();
            UserData user = DM.userData;
            PvPItemButton pvp3 = PvPButton(PvPType.PVP3);
            Action<string> refused = text =>
            {
                Play.Until(() => Confirm.content.text.Contains(text));
                Confirm.OnClickOK();
                Confirm.content.text = "";
                Assert.True(pvp3.button.isEnabled);
            };

            user.heart = 0;
            pvp3.OnClickMatch();
            refused(Locale.Text("heart"));
            Assert.Equal(0, user.heart);

            user.heart = 5;
            user.lastPvPDate = Util.Now();
            pvp3.OnClickMatch();
            refused("You can PvP after");
            Assert.Equal(4, user.heart);

            user.lastPvPDate = "";
            PvPButton(PvPType.PVP8).OnClickMatch();
            refused(Locale.Text("6 or more"));

            UnitID[] team = user.slotDataList.Select(s => s.allocatedUnitID).ToArray();
            user.slotDataList.ForEach(s => s.allocatedUnitID = UnitID.NONE);
            pvp3.OnClickMatch();
            for (int i = 0; i < team.Length; i++)
            {
                user.slotDataList[i].allocatedUnitID = team[i];
            }
            refused("Not enough battle power.");

            EditServer(d => User(d, RivalID)["PvP3Data"] = "");
            pvp3.OnClickMatch();
            refused("We couldn't find a suitable opponent.");
            Assert.False(SingletonMono<GameManager>.Instance.searchingOpponent);
        }

        [Fact]
        public void SeasonLadderRewardPopupShowsTheServersRewards()
        {
            Play.StartGame();
            PopupSeasonLadderReward popup = PopupSeasonLadderReward.Instance;
            PvPButton(PvPType.Ladder).OnClickReward();
            Assert.True(GameObject.Find("/UI Root/Popup/PopupSeasonLadderReward/Popup").activeInHierarchy);
            Assert.Equal(Singleton<ItemData>.Instance.GetItem(DataManager.rewardItem).GetItemName(), popup.itemName.text);
            Assert.True(DataManager.rewardJewel > 0 && DataManager.rewardGold > 0);
            Assert.Contains(DataManager.rewardJewel.ToString(), popup.jewelLabel.text);
            Assert.Contains(DataManager.rewardGold.ToString(), popup.goldLabel.text);
            Assert.Contains(DM.ladderSeason.ToString(), popup.title.text);
            popup.Close();
        }

        [Fact]
        public void RankingRowsComeInRatingOrder()
        {
            Play.StartGame();
            StoreRival();
            PopupRanking ranking = PopupRanking.Instance;
            ranking.Show();
            Func<RankingItem[]> rows = () => ranking.grid.GetComponentsInChildren<RankingItem>();
            Play.Until(() => rows().Length >= 2);
            int[] ratings = rows().Select(r => int.Parse(r.rating.text)).ToArray();
            Assert.Equal(ratings.OrderByDescending(r => r), ratings);
            Assert.Equal("1", rows()[0].ranking.text);
            Assert.Equal("Rival", rows()[0].userName.text);
            ranking.Close();
        }

        [Fact]
        public void ProfilesShowSelfAndTheStoredRivalWithPortraitAndCharacters()
        {
            Play.StartGame();
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 96, 0, 0, 0, 96, 8, 6, 0, 0, 0 };
            EditServer(d => d["Portraits"][RivalID] = Convert.ToBase64String(png));
            StoreRival(game.server.Url + RivalID + ".png");
            PopupUserInfo info = PopupUserInfo.Instance;
            int heroes = DM.userData.characterDataList.Count;

            info.Show();
            Assert.Equal(DM.userData.userName, info.userName.text);
            Assert.Equal(heroes, info.grid.GetComponentsInChildren<UserCharacterItem>().Length);
            info.Close();
            Engine.RunFor(0.5f);

            info.Show(RivalID);
            Play.Until(() => info.userName.text == "Rival" && info.portrait.mainTexture != null);
            Assert.Equal(png, ((Texture2D)info.portrait.mainTexture).EncodeToPNG());
            Assert.Equal(heroes, info.grid.GetComponentsInChildren<UserCharacterItem>().Length);
            info.Close();

            // The versus screen's own portrait: UserData.LoadPortrait through WWWManager.LoadImage.
            UserData rival = new UserData(false) { userName = "Rival", userPortrait = game.server.Url + RivalID + ".png" };
            rival.LoadPortrait();
            Play.Until(() => rival.loadPortrait);
            Assert.Equal(png, ((Texture2D)SingletonMono<UIManager>.Instance.portraitOpponent.mainTexture).EncodeToPNG());
        }

        [Fact]
        public void PvPLogListsTheStoredMatchesNewestFirst()
        {
            Play.StartGame();
            StoreRival();
            EditServer(d =>
            {
                JsonArray matches = d["Matches"].AsArray();
                foreach (string type in new[] { "PVP5", "Ladder" })
                {
                    int no = (int)d["LastNo"] + 1;
                    d["LastNo"] = no;
                    matches.Add(new JsonObject
                    {
                        ["No"] = no, ["UserID"] = DM.GetUserID(), ["OpponentID"] = RivalID, ["PvPType"] = type,
                        ["Season"] = 1, ["Date"] = "2026-01-0" + matches.Count % 9 + " 00:00:00", ["Result"] = type == "PVP5" ? 1 : 0,
                    });
                }
            });
            PopupPvPLog log = PopupPvPLog.Instance;
            log.Show();
            Func<PvPLogItem[]> rows = () => log.grid.GetComponentsInChildren<PvPLogItem>();
            Play.Until(() => rows().Length >= 2);
            Assert.Equal("Rival", rows()[0].userName.text);
            Assert.Equal("L", rows()[0].winLose.text);
            Assert.StartsWith("Season Ladder", rows()[0].date.text);
            Assert.Equal("W", rows()[1].winLose.text);
            Assert.Equal("+3", rows()[1].score.text);
            Assert.StartsWith("PvP 5vs5", rows()[1].date.text);
            log.Close();
        }

        [Fact]
        public void ContactFormReachesTheServerAndKeepsTheEmail()
        {
            Play.StartGame();
            PopupContact contact = PopupContact.Instance;
            contact.Show();
            contact.email.text = "tester@mail.test";
            contact.content.text = "Question " + Guid.NewGuid().ToString("N");
            contact.Send();
            Play.Until(() => ServerFile()["Contacts"].AsArray().Any(c => (string)c["Content"] == contact.content.text
                && (string)c["EMail"] == "tester@mail.test" && (string)c["UserID"] == DM.GetUserID()));
            Assert.Equal("tester@mail.test", PlayerPrefs.GetString("EMail"));
            Confirm.OnClickOK();
            Engine.RunFor(1.5f);
            Assert.False(GameObject.Find("/UI Root/Popup/PopupContact/Popup").activeInHierarchy);
        }
    }
}
