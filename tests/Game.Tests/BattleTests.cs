/*
 * Drives the battle end to end through the one shared game, using the singletons and Play/Engine
 * helpers. Each test first reaches a running battle with a full wave on the field. It then kills
 * teams, clicks popups and skill slots, and advances game time until an expected state appears.
 * Finally it checks stage, gold, jewels, HP and popup text against it. Tests that change the
 * auto-restart setting or the quit request put them back in finally blocks, so later tests start
 * from the usual state.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Joins the collection that shares GameFixture, so every test here runs against the same
    /// server and game, one at a time.
    /// </summary>
    [Collection("Game")]
    public class BattleTests
    {
        /// <summary>
        /// Expression-bodied so each read fetches the current Instance; a stored reference would
        /// keep pointing at objects dropped when StartGame reloads scene 0.
        /// </summary>
        static GameManager gm => GameManager.Instance;
        static UnitManager um => UnitManager.Instance;
        static UIManager ui => UIManager.Instance;
        static DataManager dm => DataManager.Instance;
        static UserData user => dm.userData;
        /// <summary>
        /// Resolved through UIManager's popup objects on every read, so they follow the UIManager
        /// of the latest start.
        /// </summary>
        static GameOverPopup over => ui.gameOverPopup.GetComponent<GameOverPopup>();
        static ConfirmPopup confirm => ui.confirmPopup.GetComponent<ConfirmPopup>();

        /// <summary>
        /// Brings each test to the same point: a started game, tooltips cleared, and a wave fully
        /// on the field with the battle running.
        /// </summary>
        static void Ready()
        {
            Play.StartGame();
            Play.DismissTooltips();
            Engine.RunFor(1f);
            WholeWave();
        }

        static void WholeWave() // a wave comes, then the battle holds until all of it is in
        {
            Play.UntilWave();
            Pause();
            Engine.RunFor(1f);
            ui.OnClickPause();
        }

        /// <summary>
        /// OnClickPause toggles, so this always ends paused: if paused, the first call resumes and
        /// the second pauses; if running, only the second call counts.
        /// </summary>
        static void Pause() { if (gm.isPauseBattle) ui.OnClickPause(); ui.OnClickPause(); }

        /// <summary>
        /// The Count check matters because TrueForAll is true on an empty list, which would pass
        /// while allies are being rebuilt after a restart.
        /// </summary>
        static bool AlliesUp() => um.allyUnits.Count > 0 && um.allyUnits.TrueForAll(u => u.GetCurHP() == u.maxHp);

        /// <summary>
        /// The stage is read before the kill so the wait compares against the pre-clear value; five
        /// game seconds are allowed for it to step by one.
        /// </summary>
        static void ClearWave()
        {
            int stage = gm.stage;
            Play.Kill(um.enemyUnits);
            Play.Until(() => gm.stage == stage + 1, 5f);
            WholeWave();
        }

        /// <summary>
        /// The true argument includes inactive slots, and an empty slot counts as 0 through the
        /// null-conditional.
        /// </summary>
        static int ItemCount() => Inventory.Instance.GetComponentsInChildren<InventoryItemSlot>(true).Sum(s => s.GetItem()?.count ?? 0);

        [Fact]
        public void ClearedWavePaysGoldHealsAndBringsTheNextStage()
        {
            Ready();
            Unit hurt = um.allyUnits.First(u => u.IsAlive());
            // Halves the ally's HP so the heal at the next wave can be measured.
            hurt.OnBeHit(null, hurt.GetCurHP() / 2, false);
            int hp = hurt.GetCurHP(), stage = gm.stage, gold = user.gold;
            gm.clearedStageCount = 0; // no boss on the field
            // A copy, because um.enemyUnits is refilled when the next wave comes and the old
            // members must still be known.
            var wave = um.enemyUnits.ToList();

            Play.Kill(um.enemyUnits);
            Play.Until(() => gm.stage == stage + 1, 5f);
            Assert.Equal(stage + 1, user.currentStage);
            // The clear pays 10 gold per stage number; clearing stage 4 pays 40.
            Assert.Equal(gold + 10 * stage, user.gold);
            Assert.NotNull(gm.GetComponentInChildren<GetGold>(true));

            // The new wave is recognised by its first enemy not belonging to the copied old wave.
            Play.Until(() => um.enemyUnits.Count > 0 && !wave.Contains(um.enemyUnits[0]), 10f);
            // The heal is at least 30% of max HP, rounded, and capped at max; with maxHp 250 the
            // floor is hp + 75.
            Assert.InRange(hurt.GetCurHP(), hp + Mathf.RoundToInt(hurt.maxHp * 0.3f), hurt.maxHp);
            Assert.Equal("+" + 10 * stage, ui.bonusMount2.text);
            Assert.Equal((stage + 1).ToString(), ui.stageText.text);

            // Loot: some clear of twenty drops an item.
            int items = ItemCount();
            // Each pass clears one wave, and the loop stops at the first clear that raises the
            // count.
            for (int i = 0; i < 20 && ItemCount() == items; i++) ClearWave();
            Assert.True(ItemCount() > items, "no item dropped in 20 clears");

            // The stage and gold reach the server: a new start loads them.
            Pause();
            Engine.RunFor(1f);
            stage = gm.stage; gold = user.gold;
            int max = user.maxClearStage;
            // A fresh UserData drops the values in memory, so what the reload shows must come from
            // loading.
            dm.userData = new UserData();
            Application.LoadLevel(0);
            Play.Until(() => user.loadComplete, 60f); // before any clear
            Assert.Equal(new[] { stage, max, gold }, new[] { user.currentStage, user.maxClearStage, user.gold });
            // Leaves a running main scene for the next test.
            Play.StartGame();
        }

        [Fact]
        public void BossesComeByStageBandAndAreStronger()
        {
            Ready();
            // Paired by index: from stage 5 a boss comes every 5th clear, from 20 every 10th, from
            // 60 every 20th, and at 150 every 30th. The boss is due when clearedStageCount is one
            // less than the interval.
            int[] stages = { 5, 20, 60, 150 }, every = { 5, 10, 20, 30 };
            // The last expected power is log base 1.3 of 150 times 1.2, about 19.1 × 1.2 ≈ 22.9.
            float[] power = { 3f, 3f, 4f, Mathf.Log(150, 1.3f) * 1.2f };
            for (int i = 0; i < stages.Length; i++)
            {
                gm.stage = stages[i];
                gm.clearedStageCount = every[i] - 1;
                Assert.True(um.IsBossStage());
                // Compared to three decimal places, since the float log is not exact.
                Assert.Equal(power[i], um.GetBossPower(), 3);
                gm.clearedStageCount = every[i] - 2;
                Assert.False(um.IsBossStage());
                Assert.Equal(1f, um.GetBossPower());
            }

            // The fifth wave below stage 10: one Ogre with 3x HP that pays jewels.
            gm.stage = 3;
            // Three clears done makes the next clear the fifth.
            gm.clearedStageCount = 3;
            ClearWave();
            Assert.Equal(UnitID.Ogre, um.enemyUnits.Single().unitID);
            // Expected HP: (50 + 10·3)·3 = 240.
            Assert.Equal((50 + 10 * 3) * 3, um.enemyUnits[0].maxHp);
            int gold = user.gold, jewel = user.jewel;
            // Clearing the Ogre pays 5 jewels and no gold, and the wave after it has three enemies
            // again.
            ClearWave();
            Assert.Equal(gold, user.gold);
            Assert.Equal(jewel + 5, user.jewel);
            Assert.Equal(3, um.enemyUnits.Count);
        }

        [Fact]
        public void GameOverRestartsFromTheRestartStage()
        {
            Ready();
            Play.Kill(um.allyUnits);
            Play.Until(() => Play.IsOpen("PopupGameOver"), 5f);
            // Game over pauses the battle.
            Assert.True(gm.isPauseBattle);
            Assert.Contains(user.GetRestartStage().ToString(), over.stage.text);

            over.OnClickRestart();
            Play.Until(() => AlliesUp() && !Play.IsOpen("PopupGameOver"), 5f);
            Assert.Equal(user.GetRestartStage(), gm.stage);
            // A restart also resets the clear count to 0.
            Assert.Equal(0, gm.clearedStageCount);
            Play.Until(() => !gm.isPauseBattle, 5f);

            // A restart of the game while popups are up (as after a VIP purchase) leaves none of their handlers behind.
            Play.Kill(um.allyUnits);
            Play.Until(() => Play.IsOpen("PopupGameOver"), 5f);
            // Opens a second popup before restarting, so more than one popup is up at once.
            ui.OnClickTeamButton();
            Play.StartGame();
            ui.ShowConfirmPopup(ConfirmPopupType.SendContact);
            Engine.RunFor(1.2f);
            // Fails if, within 1.5 game seconds of closing the confirm popup, the UI camera turns
            // back to the popup layer.
            Play.StaysUnfocused(confirm.OnClickClose);
        }

        [Fact]
        public void ReviveNeedsJewelsThenGameOverComesAgainAndQuitAsksFirst()
        {
            Ready();
            int need = DataManager.GetNeedToReviveJewel();
            gm.clearedStageCount = 0; // no boss pays
            // One jewel short, so the first revive must fail.
            user.jewel = need - 1;
            Play.Kill(um.allyUnits);
            Play.Until(() => Play.IsOpen("PopupGameOver"), 5f);

            over.OnClickRevive();
            Play.Until(() => Play.IsOpen("PopupConfirm"), 2f);
            Assert.Equal(Locale.Text("Not enough jewel."), confirm.content.text);
            Assert.Equal(need - 1, user.jewel);
            // A failed revive spends nothing and leaves the team dead under the game-over popup.
            Assert.True(Play.IsOpen("PopupGameOver") && !um.allyUnits.Any(u => u.IsAlive()));
            confirm.OnClickClose();
            Engine.RunFor(1f);

            user.jewel = need + 5;
            over.OnClickRevive();
            Play.Until(() => AlliesUp() && !Play.IsOpen("PopupGameOver"), 5f);
            // The revive cost exactly the needed jewels: (need + 5) − need = 5.
            Assert.Equal(5, user.jewel);

            Engine.RunFor(2f);
            Play.Kill(um.allyUnits); // game over is checked again after a revive
            Play.Until(() => Play.IsOpen("PopupGameOver"), 5f);
            // The finally clears the quit request and closes both popups even when an assertion
            // fails, so the next test does not start on a quit request or a game over.
            try
            {
                over.OnClickGameQuit();
                Play.Until(() => Play.IsOpen("PopupConfirm"), 2f);
                Assert.Equal(Locale.Text("Do you want to quit?"), confirm.content.text);
                // Quitting waits for OK on the confirm dialog.
                Assert.False(Engine.quitRequested);
                confirm.OnClickOK();
                Assert.True(Engine.quitRequested);
            }
            finally
            {
                Engine.quitRequested = false;
                confirm.OnClickClose();
                over.OnClickRestart();
            }
            Play.Until(() => AlliesUp() && !Play.IsOpen("PopupGameOver"), 5f);
        }

        [Fact]
        public void AutoRestartFiresAfterTheTenSecondCountdown()
        {
            Ready();
            bool was = dm.IsAutoRestart();
            try
            {
                // SetAutoRestart toggles the setting, which is why the finally calls it again only
                // when the value differs from the saved one.
                if (!was) dm.SetAutoRestart();
                Play.Kill(um.allyUnits);
                Play.Until(() => Play.IsOpen("PopupGameOver"), 5f);
                float shown = Time.time;
                Engine.RunFor(3.5f);
                // After 3.5 of the ten seconds, the label shows 7 seconds left.
                Assert.Equal(Locale.Text("Restart") + "(7" + Locale.Text("s") + ")", over.restartButtonTitle.text);
                user.jewel = 0;
                over.OnClickRevive(); // the not-enough-jewel dialog holds the countdown
                Engine.RunFor(8f);
                Assert.True(Play.IsOpen("PopupGameOver"));
                confirm.OnClickClose();
                Play.Until(() => !Play.IsOpen("PopupGameOver"), 8f);
                // The countdown ran 3.5 s, stood still for the 8 s the dialog was open, then ran
                // its last 6.5 s, about 18 s in all.
                Assert.InRange(Time.time - shown, 17.9f, 18.5f);
                Play.Until(AlliesUp, 5f);
            }
            finally
            {
                if (dm.IsAutoRestart() != was) dm.SetAutoRestart();
            }
        }

        [Fact]
        public void PauseStopsBattleTimeUntilResumed()
        {
            Ready();
            // A unit's name, HP and position joined for all living units; any movement or damage
            // changes the string.
            Func<string> snapshot = () => string.Join(";", um.units.Where(u => u.IsAlive()).Select(u => u.name + u.GetCurHP() + u.GetCurPos()));
            ui.OnClickPause();
            // Pausing shows the battle tooltip.
            Assert.True(GameTooltip.Instance.IsShow());
            string before = snapshot();
            Engine.RunFor(5f);
            Assert.Equal(0f, GameManager.GetDeltaTime());
            Assert.Equal(before, snapshot());

            ui.OnClickPause();
            Engine.Step();
            // Once resumed, battle delta is the frame delta times gameSpeed, compared to five
            // decimals.
            Assert.Equal(Time.deltaTime * gm.gameSpeed, GameManager.GetDeltaTime(), 5);
            Engine.RunFor(3f);
            Assert.NotEqual(before, snapshot());
        }

        [Fact]
        public void SkillSlotTapReservesOneCastAndAutoCastIsSaved()
        {
            Ready();
            Pause(); // the cooldown stands still
            var cd = dm.GetCharacterData();
            var skill = cd.skillList[0];
            var other = cd.skillList[1];
            // Both skills need at least level 1 to appear in the control slots.
            if (skill.level == 0) skill.IncreaseLevel();
            if (other.level == 0) other.IncreaseLevel();
            ui.UpdateSkillSlot();
            // Gives the rebuilt slots time to appear before one is looked up.
            Engine.RunFor(0.5f);
            var slot = ui.skillControlSlotContainer.GetComponentsInChildren<SkillSlotButton>().Single(s => s.skillData == skill);
            // saved reads the PlayerPrefs key made of unit id and skill type; reserved counts this
            // skill's copies in the reserved container.
            Func<int> saved = () => PlayerPrefs.GetInt(cd.unitID + skill.skillType.ToString()), reserved = () => ui.skillReservedSlotContainer.GetComponentsInChildren<SkillSlotButton>().Count(s => s.skillData == skill);

            skill.autoCast = other.autoCast = true;
            Player.Commands.Touch(slot, 1.5f); // a long touch on the slot
            // The long touch writes 1 under the key and leaves the other skill's auto-cast on.
            Assert.Equal(1, saved());
            Assert.True(other.autoCast);
            skill.IncreaseLevel();
            Assert.False(skill.autoCast); // the choice outlives an upgrade
            Player.Commands.Touch(slot, 0.3f); // too short
            Assert.False(skill.autoCast);
            skill.ResetSkillCooltime();
            Play.Until(() => reserved() == 0, 2f); // an older copy leaves
            // With the battle paused, a tap reserves nothing even right after the cooldown reset.
            ui.OnClickSkillSlot(slot.gameObject);
            Assert.Equal(0, reserved());
            Assert.False(skill.isReservedCasting);

            ui.OnClickPause();
            Play.Until(skill.CanUseSkill, 30f);
            ui.OnClickSkillSlot(slot.gameObject);
            // A second tap while one cast is reserved does not add another copy.
            ui.OnClickSkillSlot(slot.gameObject);
            Assert.Equal(1, reserved());
            Assert.True(skill.isReservedCasting);
            // The skill becoming unusable marks the cast; its reserved copy must then leave.
            Play.Until(() => !skill.CanUseSkill(), 20f);
            Play.Until(() => reserved() == 0, 2f);

            // A second long touch writes 0, and a reserved copy is expected to appear again within
            // 30 game seconds without a tap.
            Player.Commands.Touch(slot, 1.5f);
            Assert.Equal(0, saved());
            Play.Until(() => reserved() == 1, 30f);
        }

        [Fact]
        public void KillsCountForTheDailyQuestAndOnlyADoneQuestPays()
        {
            Ready();
            DailyQuest quest = DailyQuest.Instance;
            Pause(); // only this test's kill counts
            gm.clearedStageCount = 0; // no boss pays
            // Parses "(count/target)" from the quest text: "Kill (3/50)" splits into "Kill ", "3",
            // "50", "" and gives [3, 50]. The 0.4 s run lets the text refresh first.
            Func<int[]> progress = () => { Engine.RunFor(0.4f); return DailyQuest.Instance.content.text.Split('(', '/', ')').Skip(1).Take(2).Select(int.Parse).ToArray(); };
            int[] was = progress();
            Unit dead = um.enemyUnits.First(u => u.IsAlive());
            Play.Kill(new[] { dead });
            // The count rises by one but never past the target.
            Assert.Equal(Math.Min(was[0] + 1, was[1]), progress()[0]);
            // A homing shot whose target fell turns to a living enemy, not to the corpse under it.
            Bullet shot = new GameObject("Shot").AddComponent<Bullet>();
            shot.transform.position = dead.transform.position;
            Unit target = um.GetInDistanceEnemy(um.allyUnits[0], shot, 1000f);
            // Null is accepted when no living enemy is in range.
            Assert.True(target == null || target.IsAlive());
            UnityEngine.Object.Destroy(shot.gameObject);
            // Collects a quest that is already done, so the next click takes the not-done path.
            if (quest.IsDone()) quest.OnClickQuest();

            int jewel = user.jewel, reward = quest.GetRewardCount();
            // Clicking an unfinished quest only shows the reward notice and pays nothing.
            quest.OnClickQuest();
            Play.Until(() => Play.IsOpen("PopupConfirm"), 2f);
            Assert.Equal(string.Format(Locale.Text("If you complete a quest, you can get the {0} jewels."), reward), confirm.content.text);
            Assert.Equal(jewel, user.jewel);
            confirm.OnClickClose();
            Engine.RunFor(1f);

            // The reward is the target divided by dailyQuestRewardDiv, in integers; a target of 50
            // with a divisor of 10 gives 5.
            Assert.Equal(progress()[1] / DataManager.dailyQuestRewardDiv, reward);
            while (!quest.IsDone()) quest.IncreaseKillCount();
            Play.StartGame(); // a done quest stays done over a restart
            Pause();
            quest = DailyQuest.Instance;
            Assert.True(quest.IsDone());
            jewel = user.jewel;
            quest.OnClickQuest();
            // Collecting pays the reward, marks the quest not done and starts the new count at 0.
            Assert.Equal(jewel + reward, user.jewel);
            Assert.False(quest.IsDone());
            Assert.Equal(0, progress()[0]);
            Play.StartGame(); // the new target's count survives a restart
            Pause();
            Assert.True(progress()[0] < reward * DataManager.dailyQuestRewardDiv);
            // Pause left the battle paused; this toggle resumes it.
            ui.OnClickPause();
        }
    }
}
