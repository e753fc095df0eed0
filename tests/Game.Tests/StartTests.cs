/*
 * Drives the game's start sequence end to end against the test server held by the shared
 * GameFixture. The tests cover the loaded user, the server-down and connection-error popups, each
 * version-check result, the first-run naming and reward chain, language choice, popup focus and
 * pause, and the cipher and version comparison. StartSceneUntilSystemPopup is the common path: it
 * reloads scene 0 and runs until a PopupSystem exists, which the server-state tests then read and
 * click. Each test that changes server data, culture, the environment or a static flag undoes it
 * in a finally block, then calls Play.StartGame so the next test begins from a running main scene.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shared "Game" collection keeps xUnit from running these tests in parallel and gives them
    /// one GameFixture, since they share the engine, static flags and server file.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        /// <summary>
        /// Fixture shared by the collection: EditServer rewrites the server's data, and its server
        /// is stopped and restarted by ConnectErrorInStartScene.
        /// </summary>
        readonly GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void StartReachesTheMainSceneWithTheLoadedUser()
        {
            // Kept so finally can restore it; under a comma-decimal culture the start must still
            // read the server's drop chance as 0.3, not 3 or a parse failure.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a device whose decimal mark is a comma
                Play.StartGame();
                // A non-empty userID shows that the user record came back from the server during
                // the start.
                Assert.False(string.IsNullOrEmpty(Singleton<DataManager>.Instance.userData.userID));
                Assert.Equal(0.3f, DataManager.itemDropChance); // the server's "0.3"
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ServerDownShowsTheServersNoticeAndOnlyQuits()
        {
            try
            {
                // The server reports a shutdown together with its own description text, which the
                // popup must show unchanged as its content.
                game.EditServer(d => { d["ServerInfo"] = "SERVERDOWN"; d["Description"] = "점검 중입니다"; });
                PopupSystem popup = StartSceneUntilSystemPopup();
                Assert.Equal("Server Down", popup.title.text);
                Assert.Equal("점검 중입니다", popup.content.text);
                // With no close button, the popup's single button is the only way out, and it
                // requests a quit.
                Assert.False(popup.closeButton.activeSelf);
                popup.OnClickButton();
                Assert.True(Engine.quitRequested);
            }
            finally
            {
                // The quit request, the popup flag and the server fields are reset even when an
                // assertion fails, so later starts behave normally.
                Engine.quitRequested = false;
                Util.isShowSystemPopup = false;
                game.EditServer(d => { d["ServerInfo"] = "OK"; d["Description"] = ""; });
            }
            // Brings the game back to the main scene, since this test left it on the start scene's
            // popup.
            Play.StartGame();
        }

        [Fact]
        public void UnreachableServerShowsConnectErrorAndRetryGoesOn()
        {
            // The server is stopped while the start runs and is already running again when the
            // popup is returned.
            PopupSystem popup = ConnectErrorInStartScene();
            Assert.Equal("Connect Error", popup.title.text);
            // Unlike the server-down popup, this one can be closed.
            Assert.True(popup.closeButton.activeSelf);

            // The button retries, and because the server is back, the start goes on to scene 1 and
            // finishes loading the user within 60 seconds.
            popup.OnClickButton();
            Play.Until(() => Application.loadedLevel == 1 && Singleton<DataManager>.Instance.userData.loadComplete, 60f);
            Assert.False(Util.isShowSystemPopup, "no system popup is up in the main scene");
            Play.StartGame();
        }

        [Fact]
        public void VersionCheckShowsThePopupOfEachResult()
        {
            // The server's data file names the current version and, once the game has moved, its new address and name.
            Func<string, string, PopupSystem> start = (version, changeUrl) =>
            {
                // An empty changeUrl also clears NEW_PACKAGE_NAME, so only the third case looks
                // like a moved game.
                game.EditServer(d => { d["Version"] = version; d["CHANGE_URL"] = changeUrl; d["NEW_PACKAGE_NAME"] = changeUrl == "" ? "" : "New Game"; });
                return StartSceneUntilSystemPopup();
            };
            try
            {
                // A server version of 2.0.0 gives the forced-download text and a popup without a
                // close button.
                PopupSystem popup = start("2.0.0", "");
                Assert.Equal(Locale.Text("You have to download the latest version."), popup.content.text);
                Assert.False(popup.closeButton.activeSelf);
                popup.OnClickButton();
                // Five seconds after the button is pressed, the game is still on scene 0, so a
                // forced download never lets the start continue.
                Engine.RunFor(5f);
                Assert.Equal(0, Application.loadedLevel);
                // Reset by hand so the next start can show its own popup.
                Util.isShowSystemPopup = false;

                // A server version of 1.1.0 gives the optional-update text with a close button,
                // and pressing the button lets the start go on to scene 1.
                popup = start("1.1.0", "");
                Assert.Equal(Locale.Text("The latest version available."), popup.content.text);
                Assert.True(popup.closeButton.activeSelf);
                popup.OnClickButton();
                Play.Until(() => Application.loadedLevel == 1, 60f);

                // A change URL makes the popup name the new game; closing this popup, rather than
                // pressing its button, still lets the start reach scene 1.
                popup = start("1.0.0", "market://details?id=new.game");
                Assert.Contains("New Game", popup.content.text);
                popup.OnClickClose();
                Play.Until(() => Application.loadedLevel == 1, 60f);
            }
            finally
            {
                Util.isShowSystemPopup = false;
                // Restores the version and moved-game fields so later starts see a plain, current
                // server.
                game.EditServer(d => { d["Version"] = "1.0.0"; d["CHANGE_URL"] = ""; d["NEW_PACKAGE_NAME"] = ""; });
            }
            Play.StartGame();
        }

        [Fact]
        public void NewPlayerIsNamedThenGetsJoinAndRewardPopupsBeforeInitFinishes()
        {
            // Starts with no leftover join-popup handlers, then swaps in a fresh user ID so the
            // next reload creates a new player.
            StartGameWithNoGiftPending();
            DataManager dm = Singleton<DataManager>.Instance;
            // The real ID is kept and put back in finally, so later tests load the usual user
            // again.
            string oldID = PlayerPrefs.GetString("UserID");
            try
            {
                PlayerPrefs.SetString("UserID", Guid.NewGuid().ToString("N"));
                // A blank UserData and an uninitialised UI make the reload act as a first run, so
                // the main scene opens the naming popup and pauses the battle.
                dm.userData = new UserData();
                UIManager.isInited = false;
                Application.LoadLevel(0);
                Play.Until(() => Application.loadedLevel == 1 && Play.IsOpen("PopupSetName"), 60f);
                Assert.True(SingletonMono<GameManager>.Instance.isPauseBattle);

                // A name of only spaces counts as empty: the popup stays open and setName stays
                // false.
                PopupSetName.Instance.nameInput.value = "   ";
                PopupSetName.Instance.OnClickConfirm();
                Engine.RunFor(1f);
                Assert.True(Play.IsOpen("PopupSetName"), "an empty name is refused");
                Assert.False(dm.userData.setName);
                PopupSetName.Instance.nameInput.value = "용사 Kim";
                PopupSetName.Instance.OnClickConfirm();
                // A valid name closes the naming popup and opens the join event popup within five
                // seconds.
                Play.Until(() => Play.IsOpen("PopupJoinEvent") && !Play.IsOpen("PopupSetName"), 5f);
                // As if the player had last come yesterday: the daily reward is due after the gift.
                dm.userData.lastLoginDate = DateTime.Now.AddDays(-1).ToString(Util.DateFormat);
                // Closing the join popup leads on to the reward popup, while UI init is still held
                // back and the battle stays paused.
                PopupJoinEvent.Instance.Close();
                Play.Until(() => Play.IsOpen("PopupReward") && !Play.IsOpen("PopupJoinEvent"), 5f);
                Assert.False(UIManager.isInited);
                Assert.True(SingletonMono<GameManager>.Instance.isPauseBattle);

                // The reward opens the spin, and only closing the spin finishes UI init and
                // unpauses the battle, so the chain runs name, join, reward, spin.
                UIManager.Instance.OnClickReward();
                Play.Until(() => Play.IsOpen("PopupSpin"), 5f);
                Assert.False(UIManager.isInited);
                SingletonMono<SpinGame>.Instance.Close();
                Play.Until(() => UIManager.isInited && !SingletonMono<GameManager>.Instance.isPauseBattle, 5f);

                // The name reached the server: the next start loads it and asks for no name.
                Engine.RunFor(1f);
                dm.userData = new UserData();
                Play.StartGame();
                Assert.Equal("용사 Kim", dm.userData.userName);
                Assert.True(dm.userData.setName);
                Assert.Equal("용사 Kim", UIManager.Instance.allyName.text);
            }
            finally
            {
                // Restores the usual user ID; it takes effect on the final start below.
                PlayerPrefs.SetString("UserID", oldID);
                dm.userData = new UserData();
            }
            Play.StartGame();
        }

        [Fact]
        public void DeviceLanguagePicksTheTextAndTheFont()
        {
            try
            {
                // GAME_LANGUAGE set to Japanese makes the start choose Japanese text and the
                // Japanese bitmap font; menuName[2] is the inventory label.
                Environment.SetEnvironmentVariable("GAME_LANGUAGE", "Japanese");
                Play.StartGame();
                UIManager ui = UIManager.Instance;
                Assert.Equal("インベントリ", ui.menuName[2].text);
                Assert.Same(ui.jpnFont, ui.menuName[2].bitmapFont);
                PopupUserInfo.Instance.Show(); // each drop rate under its own rarity
                // The expected rate comes from the same GetDropRateString call, so the test checks
                // only the label layout and fixes no number.
                Assert.Contains("エピック(" + DataManager.Instance.userData.GetDropRateString(ItemQuality.Epic) + "%)", PopupUserInfo.Instance.dropRate.text);
                PopupUserInfo.Instance.Close();

                // Setting DataManager.language directly changes Locale.Text: Korean translates a
                // known key, an unknown key comes back unchanged, and Chinese returns the English
                // key.
                DataManager.language = SystemLanguage.Korean;
                Assert.Equal("인벤토리", Locale.Text("Inventory"));
                Assert.Equal("no such text", Locale.Text("no such text"));
                DataManager.language = SystemLanguage.Chinese;
                Assert.Equal("Inventory", Locale.Text("Inventory"));

                // Every entry has both translations, and they keep every placeholder of the key and use the same ones.
                Func<string, string> marks = text => string.Join(" ", Regex.Matches(text, @"\{\d\}").Select(m => m.Value).Distinct().OrderBy(m => m));
                // Each Locale.dict entry maps a key to an array whose first two slots are the
                // translations checked here.
                foreach (var entry in Locale.dict)
                {
                    foreach (Match mark in Regex.Matches(entry.Key, @"\{\d\}"))
                    {
                        Assert.Contains(mark.Value, entry.Value[0]);
                        Assert.Contains(mark.Value, entry.Value[1]);
                    }
                    // The two translations must use the same set of placeholders, including any
                    // that do not appear in the key.
                    Assert.Equal(marks(entry.Value[0]), marks(entry.Value[1]));
                }
            }
            finally
            {
                // Clearing the variable makes the next start fall back to English, which the final
                // assertion checks.
                Environment.SetEnvironmentVariable("GAME_LANGUAGE", null);
            }
            Play.StartGame();
            Assert.Equal(SystemLanguage.English, DataManager.language);
        }

        [Fact]
        public void OpenPopupHoldsFocusAndPauseUntilTheBackKeyClosesIt()
        {
            StartGameWithNoGiftPending();
            UIManager ui = UIManager.Instance;
            GameManager gm = SingletonMono<GameManager>.Instance;
            // Tooltips (loot keeps showing them) hold SetInteraction back: they are kept off the screen throughout.
            GameObject tip = GameTooltip.Instance.tooltip;
            // run advances the engine and hides the tooltip on every frame; its condition never
            // holds, so it always runs the full time.
            Action<float> run = seconds => Engine.RunUntil(() => { tip.SetActive(false); return false; }, seconds);
            // Waits until UI init is done and no popup is open, so the popup opened below is the
            // only one.
            Play.Until(() => { tip.SetActive(false); return UIManager.isInited && !ui.IsExistActivePopup(); }, 30f);

            GameObject popup = GameObject.Find("/UI Root/Popup/PopupEvent/Popup");
            // Opening the event popup through its animation pauses the battle at once.
            ui.PopupAnimation(popup, PopupAnimationType.Open);
            Assert.True(gm.isPauseBattle);
            Assert.True(ui.IsExistActivePopup());
            // Unpausing by hand while a popup is open does not last: within a second the game
            // pauses again.
            gm.SetPausePlayBattle(false);
            run(1f);
            Assert.True(gm.isPauseBattle, "an open popup pauses the battle again");

            // Escape acts as the back key: it closes the top popup, and with no popup left the
            // battle resumes.
            Input.PressKey(KeyCode.Escape);
            run(1f);
            Assert.False(popup.activeInHierarchy);
            Assert.False(ui.IsExistActivePopup());
            Assert.False(gm.isPauseBattle);

            // A confirm popup answered before its focus came takes none later.
            ConfirmPopup confirm = ui.confirmPopup.GetComponent<ConfirmPopup>();
            // Both answers are checked, close and then OK, each on a freshly shown popup.
            ui.ShowConfirmPopup(ConfirmPopupType.SendContact);
            Play.StaysUnfocused(confirm.OnClickClose);
            ui.ShowConfirmPopup(ConfirmPopupType.SendContact);
            Play.StaysUnfocused(confirm.OnClickOK);
        }

        [Fact]
        public void CipherRoundTripsAndVersionsCompare()
        {
            // The cases cover empty, one character, 16 characters, a 32-character hex GUID, 45
            // characters and non-ASCII text, so length and multibyte text must both survive the
            // round trip.
            foreach (string value in new[] { "", "7", "M0123456789abcde", Guid.NewGuid().ToString("N"), new string('x', 45), "용사 Kim의 이름" })
            {
                Assert.Equal(value, Encryption.DecryptIt(Encryption.EncryptIt(value)));
            }

            // Against client 1.2.3, an equal or higher patch is Ok, a higher minor offers a
            // download, a higher major forces one, and empty or non-version text is an Error.
            GameVersion client = new GameVersion("1.2.3");
            Assert.Equal(VersionCompareResultType.Ok, client.CompareVersion("1.2.3"));
            Assert.Equal(VersionCompareResultType.Ok, client.CompareVersion("1.2.9"));
            Assert.Equal(VersionCompareResultType.ShallYouDownload, client.CompareVersion("1.3"));
            Assert.Equal(VersionCompareResultType.HaveToDownload, client.CompareVersion("2.0.0"));
            Assert.Equal(VersionCompareResultType.Error, client.CompareVersion(""));
            Assert.Equal(VersionCompareResultType.Error, client.CompareVersion("<html>"));
            try
            {
                // A set CHANGE_URL overrides even an equal version, so it is cleared in finally or
                // later starts would see a moved game.
                Global.CHANGE_URL = "market://details?id=new.game";
                Assert.Equal(VersionCompareResultType.Change, client.CompareVersion("1.2.3"));
            }
            finally
            {
                Global.CHANGE_URL = string.Empty;
            }
        }

        /// <summary>Starts the game (which takes a pending welcome gift) and drops handlers earlier scenes left on it.</summary>
        static void StartGameWithNoGiftPending()
        {
            Play.StartGame();
            // closePopupEvent is a private static field of PopupJoinEvent; setting it to null
            // drops every handler attached to it so far.
            typeof(PopupJoinEvent).GetField("closePopupEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>Starts scene 0 against DataManager.URL and runs it until a system popup is up.</summary>
        static PopupSystem StartSceneUntilSystemPopup()
        {
            // Loading scene 0 runs the start sequence again; the method waits up to 30 seconds for
            // the first PopupSystem and returns it.
            Application.LoadLevel(0);
            Play.Until(() => GameObject.FindObjectOfType<PopupSystem>() != null, 30f);
            return GameObject.FindObjectOfType<PopupSystem>();
        }

        /// <summary>Scene 0 with the server stopped at its address: the start stops at the connection error.</summary>
        PopupSystem ConnectErrorInStartScene()
        {
            // Half a second runs first; the port is read before stopping so the server comes back
            // at the same address the game calls.
            Engine.RunFor(0.5f);
            int port = new Uri(game.server.Url).Port;
            game.server.Stop();
            try
            {
                return StartSceneUntilSystemPopup();
            }
            finally
            {
                // Restarted once the popup is found, so a retry from the caller reaches the
                // server.
                game.server.Start(port);
            }
        }
    }
}
