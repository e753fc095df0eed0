/*
 * Exercises the store, rewards, ads, hearts, buffs and settings menu of the running game against
 * the test server. Each test starts the game, calls UI handlers directly and checks assets, buffs
 * and popups, often reading the server's data file to confirm what was saved. Paid purchases
 * depend on PurchasingStandIn.paid, which Paid sets for one call only, and ad outcomes depend on
 * Advertisement.testShowResult. Speed buffs are tracked by finish-date strings, so Date,
 * SpeedTotal, EndSoon and Saved all work in Util.DateFormat and compare those strings with the
 * server's rows.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Shares the "Game" collection with the other tests, so they never run at the same time on the
    /// one engine and server.
    /// </summary>
    [Collection("Game")]
    public class StoreTests
    {
        /// <summary>
        /// These properties look the singletons up on every use, so they see the current instances
        /// after each Start.
        /// </summary>
        static DataManager DM { get { return Singleton<DataManager>.Instance; } }
        static UIManager UI { get { return SingletonMono<UIManager>.Instance; } }
        static ConfirmPopup Confirm { get { return UI.confirmPopup.GetComponent<ConfirmPopup>(); } }
        static int Jewel { get { return DM.GetAsset(AssetType.Jewel); } }
        static int Gold { get { return DM.GetAsset(AssetType.Gold); } }
        const StoreBuffType SpeedUp = StoreBuffType.GameSpeedUp;
        static float Speed { get { return GameManager.Instance.gameSpeed; } }

        /// <summary>
        /// Half a second after the start lets the first frames run before a test drives the UI.
        /// </summary>
        static void Start()
        {
            Play.StartGame();
            Engine.RunFor(0.5f);
        }

        /// <summary>
        /// Opens the store menu and searches inactive buttons too, taking the first with this
        /// amount and asset type; First throws if none matches, which fails the test.
        /// </summary>
        static StoreItemButton StoreItem(int amount, AssetType assetType = AssetType.Jewel)
        {
            UI.ShowMenu(GameMenu.Store);
            Engine.RunFor(0.2f);
            return UI.mainMenus[(int)GameMenu.Store].GetComponentsInChildren<StoreItemButton>(true)
                .First(i => i.amount == amount && i.assetType == assetType);
        }

        static int Buff(StoreBuffType type)
        {
            return DM.userData.GetRemainBuffTime(type);
        }

        static double SpeedTotal()
        {
            // Sums the seconds left on every speed buff and counts expired ones as zero; buffs
            // ending in 100 s and 7200 s give 7300, so a new buff shows up as the difference.
            return DM.userData.storeItemList.Where(i => i.itemBuffType == SpeedUp)
                .Sum(i => Math.Max(0, (DateTime.Parse(i.finishDate, CultureInfo.InvariantCulture) - DateTime.Now).TotalSeconds));
        }

        static string Date(double seconds)
        {
            // Formats with InvariantCulture, matching the culture SpeedTotal parses with, so the
            // strings compare equal to the stored dates.
            return DateTime.Now.AddSeconds(seconds).ToString(Util.DateFormat, CultureInfo.InvariantCulture);
        }

        static void Paid(Action buy)
        {
            try
            {
                PurchasingStandIn.paid = true;
                buy();
            }
            finally
            {
                // Reset in finally, so a failing purchase cannot leave later purchases paid.
                PurchasingStandIn.paid = false;
            }
        }

        static void CloseConfirm()
        {
            // Waits up to two seconds for the confirm popup, accepts it, then waits up to two
            // seconds for it to close.
            Play.Until(() => Play.IsOpen("PopupConfirm"), 2f);
            Confirm.OnClickOK();
            Play.Until(() => !Play.IsOpen("PopupConfirm"), 2f);
        }

        [Fact]
        public void JoinEventGrantsTwoHoursOfGameSpeed()
        {
            Start();
            UI.ShowJoinEvent();
            double before = SpeedTotal();
            // Closing the join popup adds a 7200-second speed buff, with one second allowed either
            // way for the time between the two reads.
            PopupJoinEvent.Instance.Close();
            Assert.InRange(SpeedTotal() - before, 7199, 7201);
            // While the buff runs, the speed is 3, the speed icon is shown and the remaining time
            // is given in whole minutes.
            Play.Until(() => Speed == 3f && UI.gameSpeed.activeSelf
                && UI.gameSpeedRemain.text == Buff(SpeedUp) / 60 + Locale.Text("m"), 3f);
        }

        [Fact]
        public void DailySpinPaysItsJewelsOnce()
        {
            Start();
            // An empty last-login date makes the daily reward due again.
            DM.userData.lastLoginDate = string.Empty;
            UI.ShowRewardPopup();
            UI.OnClickReward();
            SpinGame spin = UnityEngine.Object.FindObjectOfType<SpinGame>();
            int jewel = Jewel;
            // Spin is called twice in a row, yet the jewels must rise by spin.jewel only once.
            spin.DoSpin();
            spin.DoSpin();
            Play.Until(() => spin.btnReward.activeSelf, 8f);
            Assert.True(GameManager.Instance.isPauseBattle);
            // The amount won must lie between 25 and 200.
            Assert.InRange(spin.jewel, 25, 200);
            spin.GetReward();
            Assert.Equal(jewel + spin.jewel, Jewel);
            // Taking the reward closes the spin popup and unpauses the battle.
            Play.Until(() => !Play.IsOpen("PopupSpin") && !GameManager.Instance.isPauseBattle, 2f);
        }

        [Fact]
        public void FreeStoreItemIsGrantedOnce()
        {
            // Deleting this key makes the free 30-minute item available again.
            PlayerPrefs.DeleteKey("GameSpeedUp30Min");
            Start();
            // The store item with amount 5 is the free one; taking it adds 1800 seconds of speed
            // and disables its button.
            StoreItemButton free = StoreItem(5);
            Assert.True(free.button.isEnabled);
            double before = SpeedTotal();
            UI.OnClickStoreItem(free.gameObject);
            Assert.InRange(SpeedTotal() - before, 1799, 1801);
            Assert.False(free.button.isEnabled);
            // The button is still disabled after a restart, so the grant is remembered.
            Start();
            Assert.False(StoreItem(5).button.isEnabled);
        }

        [Fact]
        public void GoldExchangeIsRefusedWithoutJewels()
        {
            Start();
            // Picks the gold item priced at the jewels for 1000 gold and gives the user exactly
            // that many jewels, so one exchange leaves zero.
            StoreItemButton gold = StoreItem(DataManager.GetJewelAmountByAsset(AssetType.Gold, 1000), AssetType.Gold);
            DM.userData.jewel = gold.amount;
            int before = Gold;
            UI.OnClickStoreItem(gold.gameObject);
            Assert.Equal(0, Jewel);
            Assert.Equal(before + gold.totalAmount, Gold);
            Play.Until(() => UI.jewelText.text == "0", 1f);
            before = Gold;
            // A second exchange with no jewels adds no gold and shows the not-enough-jewels
            // message.
            UI.OnClickStoreItem(gold.gameObject);
            Assert.Equal(before, Gold);
            Assert.Equal(Locale.Text("Not enough jewel."), Confirm.content.text);
            CloseConfirm();
        }

        [Fact]
        public void JewelPackIsRefusedUnpaidAndGrantedWhenPaid()
        {
            Start();
            StoreItemButton pack = StoreItem(100);
            int jewel = Jewel;
            // Unpaid, the purchase fails as PaymentDeclined and adds nothing; paid, the amount-100
            // pack adds 200 jewels, which are still there after a restart.
            UI.OnClickStoreItem(pack.gameObject);
            Assert.Equal(jewel, Jewel);
            Assert.Equal(PurchaseFailureReason.PaymentDeclined.ToString(), UIAPManager.Instance.purchaseState);
            Paid(() => UI.OnClickStoreItem(pack.gameObject));
            Assert.Equal(jewel + 200, Jewel);
            CloseConfirm();
            Start();
            Assert.Equal(jewel + 200, Jewel);
        }

        [Fact]
        public void AdPaysOnlyWhenFinishedAndWaitsTheDelay()
        {
            // Both ad slots are reset before the start.
            PlayerPrefs.SetInt("AD0", 0);
            PlayerPrefs.SetInt("AD1", 0);
            Start();
            int jewel = Jewel, gold = Gold;
            try
            {
                // The first ad finishes and pays jewels, the second is skipped and pays no gold;
                // finally restores the Finished result.
                UI.OnClickShowAD1();
                Advertisement.testShowResult = ShowResult.Skipped;
                UI.OnClickShowAD2();
            }
            finally
            {
                Advertisement.testShowResult = ShowResult.Finished;
            }
            Assert.Equal(jewel + DataManager.GetAmountForAD(AssetType.Jewel), Jewel);
            Assert.Equal(gold, Gold);
            Engine.RunFor(0.5f);
            // Both buttons are disabled afterwards, and the first shows a countdown starting at
            // 30:00.
            Assert.False(UI.adButtons[0].isEnabled || UI.adButtons[1].isEnabled);
            Assert.Matches(@"^(30:00|29:\d\d)$", UI.showADButtonTitle[0].text);
            // Moving ADTIME0 back by AD_SHOW_DELAY_TIME plus one second enables only the first
            // button again.
            PlayerPrefs.SetString("ADTIME0", Date(-DataManager.AD_SHOW_DELAY_TIME - 1));
            Engine.RunFor(0.5f);
            Assert.True(UI.adButtons[0].isEnabled && !UI.adButtons[1].isEnabled);
        }

        [Fact]
        public void HeartsRechargeUpToTheMaximum()
        {
            Start();
            int max = DM.GetMaxHeartCount();
            float need = DataManager.needRechargeTime;
            // Starting two below the maximum, the first wait lines up with a recharge tick, so the
            // second wait measures one full needRechargeTime to within half a second.
            DM.userData.heart = max - 2;
            Play.Until(() => DM.userData.heart == max - 1, need + 1f);
            float start = Time.time;
            Play.Until(() => DM.userData.heart == max, need + 1f);
            Assert.InRange(Time.time - start, need - 0.5f, need + 0.5f);
            // Five more seconds add nothing past the maximum, and the recharge timer is hidden.
            Engine.RunFor(5f);
            Assert.Equal(max, DM.userData.heart);
            Assert.False(UI.heartRechargeTime.gameObject.activeSelf);
        }

        [Fact]
        public void SpeedBuffIsSavedAndExpires()
        {
            Start();
            // Waiting for the server before and after adding the buff keeps an earlier save from
            // landing after a later one.
            Saved();
            DM.userData.AddStoreItemBuff(StoreItemType.GameSpeedUp30Min);
            Saved();
            // After the restart, the loaded buffs end within three seconds, showing that the
            // shortened dates were stored on the server.
            EndSoon();
            Start();
            Assert.Contains(DM.userData.storeItemList, i => i.itemBuffType == SpeedUp && Date(3).CompareTo(i.finishDate) > 0);
            EndSoon();
            // One or two seconds remain, depending on rounding and on the time already spent.
            Assert.InRange(Buff(SpeedUp), 1, 2);
            Play.Until(() => Speed == 3f && UI.gameSpeedRemain.text.EndsWith(Locale.Text("s")), 3f);
            // A real sleep, since buff time follows DateTime.Now; afterwards the speed is back to
            // 1.5 and the buff is gone from the list.
            System.Threading.Thread.Sleep(2500);
            Play.Until(() => Speed == 1.5f && !UI.gameSpeed.activeSelf
                && !DM.userData.storeItemList.Any(i => i.itemBuffType == SpeedUp), 5f);
        }

        static void EndSoon()
        {
            // Each speed buff is set to end two seconds from now and sent to the server; Saved
            // then waits until the server's rows match.
            foreach (StoreItem item in DM.userData.storeItemList.Where(i => i.itemBuffType == SpeedUp))
            {
                item.finishDate = Date(2);
                WWWManager.Instance.UpdateStoreItem(item);
            }
            Saved();
        }

        /// <summary>Runs until the server keeps the speed buffs as the game does (a late request would overtake the next).</summary>
        static void Saved()
        {
            Play.Until(() =>
            {
                // The server file is read on every poll, and every speed buff must have a row with
                // the same No and the same FinishDate string.
                JsonArray rows = Play.ServerFile()["StoreItems"].AsArray();
                return DM.userData.storeItemList.Where(i => i.itemBuffType == SpeedUp).All(i => rows.Any(r => (int)r["No"] == i.itemNo && (string)r["FinishDate"] == i.finishDate));
            }, 5f);
        }

        [Fact]
        public void SettingsMenuSwitchesAndOpensPages()
        {
            Start();
            MenuPopup menu = UI.menuPopup.GetComponent<MenuPopup>();
            UI.ShowPopup(PopupType.Menu);
            // Each toggle is flipped and then flipped back, so the settings end as they began;
            // MusicOn is stored as 0 when music was on before the click.
            bool music = DM.musicOn, sound = DM.soundOn;
            menu.OnClickMusic();
            menu.OnClickSound();
            Assert.Equal(music ? 0 : 1, PlayerPrefs.GetInt("MusicOn"));
            Assert.Equal(Locale.Text(music ? "On" : "Off"), menu.music.text);
            Assert.Equal(sound, SoundManager.instance.isSoundPaused);
            menu.OnClickMusic();
            menu.OnClickSound();

            // Console output is captured to see which pages the ranking, achievements and site
            // buttons open, and the console is restored in finally.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                menu.OnClickRanking();
                menu.OnClickArchive();
                menu.OnClickSite();
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Matches("(?s)leaderboard.*achievements.*OpenURL: http", log.ToString());

            // After logging out, ranking asks for a login through the confirm popup; logging in
            // again shows the connected label.
            menu.OnClickLogin();
            Assert.Equal(Locale.Text("Login"), menu.login.text);
            menu.OnClickRanking();
            Assert.Equal(Locale.Text("The Google Play account login is required."), Confirm.content.text);
            CloseConfirm();
            menu.OnClickLogin();
            Assert.Equal(Locale.Text("Connected"), menu.login.text);

            // Clearing the assets zeroes gold, jewels and hearts, and the restart shows that the
            // zero was saved.
            menu.OnClickClearAsset();
            Play.Until(() => UI.goldText.text == "0" && UI.jewelText.text == "0", 2f);
            Assert.StartsWith("0/", UI.heartText.text);
            menu.OnClickClose();
            Start();
            Assert.Equal(0, Gold + Jewel);
        }

        /// <summary>Kills the next wave as the fifth below stage 10, a boss wave.</summary>
        static void BossClear()
        {
            Play.DismissTooltips();
            Play.UntilWave();
            // Stage 3 with four stages cleared makes this wave a boss wave; after the kill the
            // stage must reach 4 within five seconds.
            int stage = GameManager.Instance.stage = 3;
            GameManager.Instance.clearedStageCount = 4;
            Play.Kill(UnitManager.Instance.enemyUnits);
            Play.Until(() => GameManager.Instance.stage == stage + 1, 5f);
        }

        [Fact]
        public void ReviewPaysItsJewelsOnce()
        {
            Start();
            // With reviewed cleared, a boss clear opens the event popup that offers the review.
            DM.userData.reviewed = false;
            BossClear();
            Assert.True(Play.IsOpen("PopupEvent"));
            // The review pays GetJewelForReview once; a second boss clear opens no event popup,
            // and the server's user row ends with Reviewed set to "1".
            int paid = Jewel + DataManager.GetJewelForReview();
            UI.OnClickEvent();
            UI.menuPopup.GetComponent<MenuPopup>().OnClickReview();
            Assert.Equal(paid, Jewel);
            Play.Until(() => UI.jewelText.text == paid.ToString(), 1f);
            Play.Until(() => !Play.IsOpen("PopupEvent") && !GameManager.Instance.isPauseBattle, 2f);
            BossClear();
            Assert.False(Play.IsOpen("PopupEvent"));
            Play.Until(() => Play.ServerFile()["Users"].AsArray()
                .Any(u => (string)u["UserID"] == DM.GetUserID() && (string)u["Reviewed"] == "1"), 5f);
        }

        [Fact]
        public void PaidVipPackAppliesAfterRestart()
        {
            Start();
            // Amount 11 picks the VIP pack; paying for it asks for a restart, and after that the
            // magic item find buff is active.
            StoreItemButton vip = StoreItem(11);
            Paid(() => UI.OnClickStoreItem(vip.gameObject));
            Play.Until(() => Play.IsOpen("PopupRestart"), 5f);
            PopupRestart.Instance.OnClickRestart();
            Start();
            Assert.True(Buff(StoreBuffType.MagicItemFindChance) > 0);
        }

        [Fact]
        public void TooltipsHintOnceAndHideThemselves()
        {
            Start();
            GameTooltip tip = GameTooltip.Instance;
            // Zero lets the restart tooltip show once; after one click it no longer shows.
            PlayerPrefs.SetInt("ShowRestartTooltip", 0);
            tip.Show(GameTooltipType.Restart);
            Assert.True(tip.IsShow());
            tip.OnClick();
            tip.Show(GameTooltipType.Restart);
            Assert.False(tip.IsShow());

            ItemTooltip itemTip = ItemTooltip.Instance;
            ItemInfo item = Singleton<ItemData>.Instance.GetItem(ItemID.LightHelmet1);
            // The item tooltip's title starts with the item's name, and the tooltip hides itself
            // within 3.5 seconds.
            itemTip.ShowTooltip(Vector3.zero, item, null);
            Assert.StartsWith(item.GetItemName(), itemTip.title.text);
            Play.Until(() => !itemTip.tooltip.activeSelf, 3.5f);
        }
    }
}
