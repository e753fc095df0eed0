/*
 * Drives the running game through its UI managers to check team growth: menu switching, reviving
 * fallen units with hearts, unlocking character slots, editing the formation, hiring, stat and
 * skill upgrades, and what survives a quit. Each test starts a game with Ready, sets currencies
 * directly with Assets, calls the same click handlers the buttons call, and then asserts on
 * DataManager state and popup labels. Paying goes through PurchasePopup2, which takes jewels, and
 * a shortfall opens PurchasePopup3, whose store button switches to the Store menu. Tests close
 * those popups and wait in Settle, so no popup is left open to catch the next test's clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Team and growth: menus, slots, team, hiring, stats, skills, hearts, saving.</summary>
    [Collection("Game")]
    public class GrowthTests
    {
        /// <summary>
        /// Read through the singletons on every access instead of being cached in a field.
        /// </summary>
        static DataManager dm => Singleton<DataManager>.Instance;
        static UIManager ui => SingletonMono<UIManager>.Instance;

        /// <summary>
        /// The purchase popups live as GameObjects on UIManager; these fetch their components each
        /// time.
        /// </summary>
        PurchasePopup2 Buy => ui.purchasePopup2.GetComponent<PurchasePopup2>();
        PurchasePopup3 Store => ui.purchasePopup3.GetComponent<PurchasePopup3>();

        /// <summary>
        /// Starts the game and waits up to 10 seconds for the reward and spin popups to close, so
        /// later clicks reach the main view.
        /// </summary>
        void Ready()
        {
            Play.StartGame();
            Play.Until(() => !Play.IsOpen("PopupReward") && !Play.IsOpen("PopupSpin"), 10f);
        }

        /// <summary>
        /// Writes the currencies straight into user data, so a test can hold exactly a price or one
        /// jewel less.
        /// </summary>
        void Assets(int gold, int jewel, int heart)
        {
            dm.userData.gold = gold;
            dm.userData.jewel = jewel;
            dm.userData.heart = heart;
        }

        /// <summary>
        /// Waits up to 5 seconds until none of the purchase, unit or confirm popups is open.
        /// </summary>
        void Settle() => Play.Until(() => !Play.IsOpen("PopupPurchase2") && !Play.IsOpen("PopupPurchase3") && !Play.IsOpen("PopupUnit") && !Play.IsOpen("PopupConfirm"), 5f);

        /// <summary>
        /// Once Skill is shown, a Store request during PvP and a Camp click during an opponent
        /// search must both leave Skill as the current menu. Each flag is reset right after its
        /// call, so the shared GameManager is left as found.
        /// </summary>
        [Fact]
        public void MenuButtonShowsItsMenuButNotDuringPvP()
        {
            Ready();
            GameManager gm = SingletonMono<GameManager>.Instance;
            // mainMenuButtons is indexed by the integer value of GameMenu.
            ui.OnClickMenuButton(ui.mainMenuButtons[(int)GameMenu.Skill]);
            Assert.Equal(GameMenu.Skill, ui.GetCurGameMenu());
            gm.isPvPMode = true;
            ui.ShowMenu(GameMenu.Store);
            gm.isPvPMode = false;
            gm.searchingOpponent = true;
            ui.OnClickMenuButton(ui.mainMenuButtons[(int)GameMenu.Camp]);
            gm.searchingOpponent = false;
            Assert.Equal(GameMenu.Skill, ui.GetCurGameMenu());
        }

        [Fact]
        public void FallenUnitIsRevivedWithHeartsElseAHeartIsOffered()
        {
            Ready();
            // Selecting button 0 first makes the tap on button 1 a change of selection, which the
            // assertion then sees in isSelected.
            ui.SetSelectCharacterButton(0);
            CharacterButton cb = ui.characterButtons[1];
            Unit unit = cb.GetCharacterData().allocatedUnit;
            // A hit of 1000000 kills the unit outright; no attacker is passed.
            unit.OnBeHit(null, 1000000, false);
            // With exactly one heart, tapping the fallen unit's slot spends it, revives the unit
            // and selects its button.
            Assets(0, 0, 1);
            ui.OnClickCharacterSlotButton(cb.gameObject);
            Assert.True(unit.IsAlive() && cb.isSelected && dm.GetAsset(AssetType.Heart) == 0);

            // The second round has no hearts left, so the tap opens PurchasePopup2 priced at one
            // heart in jewels.
            ui.SetSelectCharacterButton(0);
            unit.OnBeHit(null, 1000000, false);
            ui.OnClickCharacterSlotButton(cb.gameObject);
            int price = DataManager.GetJewelAmountByAsset(AssetType.Heart, 1);
            Assert.Equal(price.ToString(), Buy.amount.text);
            // Holding exactly that price, buying ends at 1 heart and 0 jewels.
            Assets(0, price, 0);
            Buy.OnClickPurchase();
            Assert.Equal(new[] { 1, 0 }, new[] { dm.GetAsset(AssetType.Heart), dm.GetAsset(AssetType.Jewel) });
            Settle();
        }

        [Fact]
        public void HeartNeedsJewelsElseTheStoreIsOffered()
        {
            Ready();
            int price = DataManager.GetJewelAmountByAsset(AssetType.Heart, 1);
            Assets(0, price - 1, 0);
            // The popup is opened directly; with one jewel short, buying changes neither hearts
            // nor jewels.
            ui.ShowPopup(PopupType.Purchase2);
            Buy.OnClickPurchase();
            Assert.Equal(new[] { 0, price - 1 }, new[] { dm.GetAsset(AssetType.Heart), dm.GetAsset(AssetType.Jewel) });
            Store.OnClickStore();
            Assert.Equal(GameMenu.Store, ui.GetCurGameMenu());
            Settle();
        }

        [Fact]
        public void LockedSlotIsUnlockedWithJewelsElseTheStoreIsOffered()
        {
            Ready();
            // The test uses the first two locked slots, so it needs at least two locked at start.
            List<CharacterButton> locked = ui.characterButtons.FindAll(b => !dm.GetCharacterSlotData(b.index).isOpen);
            UnitPopup team = SingletonMono<UnitPopup>.Instance;
            CharacterButton cb = locked[0];
            // Holding exactly needJewel, tapping the locked slot in the team popup shows that
            // price, and buying opens the slot and leaves 0 jewels.
            Assets(0, cb.needJewel, 0);
            ui.OnClickTeamButton();
            team.SetEmpty(cb.index);
            Assert.Equal(cb.needJewel.ToString(), Buy.amount.text);
            Buy.OnClickPurchase();
            Assert.True(dm.GetCharacterSlotData(cb.index).isOpen && dm.GetAsset(AssetType.Jewel) == 0);
            // A replace cancelled on another slot keeps that slot selected, and the next tap asks again.
            ConfirmPopup confirm = ui.confirmPopup.GetComponent<ConfirmPopup>();
            // spare is a unit not in the team; setting it while slot 0 is selected would replace
            // slot 0's unit, so a confirm asks first.
            UnitItem spare = ui.unitItems.Find(i => !dm.userData.GetTeam().Contains(i.characterData.unitID));
            team.slotItems[0].OnClickSlot();
            spare.OnClickSetFormation();
            confirm.OnClickClose();
            Play.Until(() => !Play.IsOpen("PopupConfirm"), 5f);
            // After the cancel, slot 0 is still the selection, so tapping spare again must ask
            // again.
            Assert.Equal(0, team.selectIndex);
            spare.OnClickSetFormation();
            Assert.True(Play.IsOpen("PopupConfirm"));
            confirm.OnClickClose();
            Play.Until(() => !Play.IsOpen("PopupConfirm"), 5f);
            team.OnClickClose();
            Settle();

            // The second locked slot is tapped from the main screen with one jewel short: it stays
            // locked, jewels are untouched and PurchasePopup3 opens.
            cb = locked[1];
            Assets(0, cb.needJewel - 1, 0);
            ui.OnClickCharacterSlotButton(cb.gameObject);
            Buy.OnClickPurchase();
            Assert.False(dm.GetCharacterSlotData(cb.index).isOpen);
            Assert.True(Play.IsOpen("PopupPurchase3") && dm.GetAsset(AssetType.Jewel) == cb.needJewel - 1);
            Store.OnClickClose();
            Settle();
        }

        /// <summary>
        /// Finds the team popup's item for a unit ID, taking the first match.
        /// </summary>
        UnitItem Item(UnitID id) => ui.unitItems.Find(i => i.characterData.unitID == id);

        [Fact]
        public void FormationCannotBeLeftEmptyAndIsRebuiltSlotBySlot()
        {
            Ready();
            UnitPopup popup = SingletonMono<UnitPopup>.Instance;
            ConfirmPopup confirm = ui.confirmPopup.GetComponent<ConfirmPopup>();
            // The team is read before any edit and is what the formation must equal at the end.
            List<UnitID> team = dm.userData.GetTeam();
            ui.OnClickTeamButton();
            Engine.RunFor(0.5f); // the popup has grown to its size
            // popup.slotItems is indexed in the same order as slotDataList; a 1.5 second hold on
            // the slot with the first unit asks to unassign it.
            Player.Commands.Touch(popup.slotItems[dm.userData.slotDataList.FindIndex(s => s.allocatedUnitID == team[0])], 1.5f);
            Assert.Equal(Locale.Text("Do you want to unassign?"), confirm.content.text);
            confirm.OnClickOK();
            List<UnitID> rest = team.GetRange(1, team.Count - 1);
            Assert.Equal(rest, dm.userData.GetTeam());
            // Tapping set-formation on a unit already in the team takes it out; any confirm on the
            // way is accepted, until every slot is empty.
            foreach (UnitID id in rest)
            {
                Item(id).OnClickSetFormation();
                if (Play.IsOpen("PopupConfirm")) confirm.OnClickOK();
            }
            Assert.True(dm.CheckAllSlotEmpty());
            Play.Until(() => !Play.IsOpen("PopupConfirm"), 5f);

            // Closing with no unit assigned is refused with this message, and after OK the unit
            // popup is still open.
            popup.OnClickClose();
            Assert.Equal(Locale.Text("You should assign on the slot at least one more unit."), confirm.content.text);
            confirm.OnClickOK();
            Assert.True(Play.IsOpen("PopupUnit"));

            // Selecting slot i and then setting team[i] puts every unit back in its old slot.
            for (int i = 0; i < team.Count; i++)
            {
                popup.slotItems[i].OnClickSlot();
                Item(team[i]).OnClickSetFormation();
            }
            popup.OnClickClose();
            Settle();
            Assert.Equal(team, dm.userData.GetTeam());
        }

        [Fact]
        public void CharacterIsHiredWithJewelsElseTheStoreIsOffered()
        {
            Ready();
            ui.OnClickTeamButton();
            // The first unhired character; needAmount is its jewel price, shown in the purchase
            // popup.
            UnitItem item = ui.unitItems.Find(i => !i.characterData.purchased);
            UnitID hired = item.characterData.unitID;
            Assets(0, item.characterData.needAmount, 0);
            item.OnClickPurchase();
            Assert.Equal(item.characterData.needAmount.ToString(), Buy.amount.text);
            Buy.OnClickPurchase();
            // Hired: the purchase button is hidden and no jewels remain.
            Assert.False(item.purchaseButton.activeSelf || dm.GetAsset(AssetType.Jewel) > 0);
            Engine.RunFor(1f);

            // The game ends with the team still open: the hire was saved with its price.
            Ready();
            Assert.True(dm.GetCharacterData(hired).purchased);
            ui.OnClickTeamButton();
            // The next unhired character with one jewel short stays unhired, keeps its jewels and
            // leads to the store.
            item = ui.unitItems.Find(i => !i.characterData.purchased);
            Assets(0, item.characterData.needAmount - 1, 0);
            item.OnClickPurchase();
            Buy.OnClickPurchase();
            Assert.False(item.characterData.purchased || dm.GetAsset(AssetType.Jewel) == 0);
            Store.OnClickStore();
            Settle();
        }

        [Fact]
        public void StatIsUpgradedWithGoldAndTheShortfallBoughtWithJewels()
        {
            Ready();
            ui.SetSelectCharacterButton(0);
            CharacterData cd = dm.GetCharacterData();
            UpgradeButton button = ui.statUpgradeButtons.Find(b => b.upgradeType == StatType.Vitility);
            int level = cd.GetStatLevel(StatType.Vitility);
            // Gold is set to exactly the price of the next level, so the upgrade leaves 0 gold.
            Assets(DataManager.GetNeedAssetAmount(StatType.Vitility, level + 1), 0, 0);
            button.OnClickUpgrade();
            Assert.True(dm.GetAsset(AssetType.Gold) == 0 && cd.GetStatLevel(StatType.Vitility) == level + 1);

            // Need 500 with 300 held: the 200 gold missing are bought with jewels.
            cd.statLevel[(int)StatType.Vitility] = 9;
            // UpdateLabel reprices the button after the level was written directly; at level 9 the
            // next level costs 500.
            button.UpdateLabel();
            Assert.Equal("500", button.needAssetAmount.text);
            // The jewel price of the 200 gold missing; with it and 300 gold, buying upgrades to
            // level 10 and leaves 0 of both.
            int jewels = DataManager.GetJewelAmountByAsset(AssetType.Gold, 200);
            Assets(300, jewels, 0);
            button.OnClickUpgrade();
            Assert.Equal(jewels.ToString(), Buy.amount.text);
            Buy.OnClickPurchase();
            Assert.True(cd.GetStatLevel(StatType.Vitility) == 10 && dm.GetAsset(AssetType.Gold) + dm.GetAsset(AssetType.Jewel) == 0);

            // With nothing held, the upgrade fails, the level stays 10 and PurchasePopup3 opens.
            Assets(0, 0, 0);
            button.OnClickUpgrade();
            Buy.OnClickPurchase();
            Assert.True(cd.GetStatLevel(StatType.Vitility) == 10 && Play.IsOpen("PopupPurchase3"));
            Store.OnClickClose();
            Settle();

            // Evade (0.5% a level) reaches its 30% cap at level 61: the button goes off.
            button = ui.statUpgradeButtons.Find(b => b.upgradeType == StatType.Evade);
            cd.statLevel[(int)StatType.Evade] = 59; // 29.5%: the last upgrade reaches the cap
            button.UpdateLabel();
            // At level 59 one more upgrade is still allowed.
            Assert.True(button.GetComponent<UIButton>().isEnabled);
            // At level 60 the button is disabled and its detail shows the stat's maximum with a
            // percent sign.
            cd.statLevel[(int)StatType.Evade] = 60;
            button.UpdateLabel();
            Assert.False(button.GetComponent<UIButton>().isEnabled);
            Assert.Equal(DataManager.GetMaxValue(StatType.Evade) + "%", button.detail.text);
        }

        [Fact]
        public void SkillIsLearnedWithJewelsElseTheStoreIsOffered()
        {
            Ready();
            ui.SetSelectCharacterButton(0);
            ui.UpdateView();
            Engine.RunFor(0.5f);
            // Takes the first skill item, inactive ones included.
            SkillItemButton item = ui.skillView.GetComponentsInChildren<SkillItemButton>(true)[0];
            // The level is reset to 0 and the derived info and item refreshed, so GetNeedAmount is
            // the price to learn the skill.
            item.skillData.level = 0;
            item.skillData.UpdateSkillDetailInfo();
            item.UpdateItem();
            Assets(0, item.GetNeedAmount(), 0);
            // With exactly that price the skill reaches level 1 and its button reads Upgrade.
            ui.OnClickSkillItem(item.gameObject);
            Assert.Equal(1, item.skillData.level);
            Assert.Equal(Locale.Text("Upgrade"), item.buttonLabel.text);

            // One jewel short of the next level: the skill stays at 1 and PurchasePopup3 opens.
            Assets(0, item.GetNeedAmount() - 1, 0);
            ui.OnClickSkillItem(item.gameObject);
            Assert.True(item.skillData.level == 1 && Play.IsOpen("PopupPurchase3"));
            Store.OnClickClose();
            Assert.Equal((int)LayerType.Popup, item.gameObject.layer); // the item's store answer ran
            Settle();
        }

        [Fact]
        public void GrowthIsSavedOnQuitAndComesBackEvenWithAnEmptyFormation()
        {
            Ready();
            // Distinct values are set for currencies, a stat, a skill level, a hire and an opened
            // slot, so each can be told apart after the reload.
            CharacterData cd = dm.GetCharacterData(0);
            CharacterData hired = dm.GetCharacterDataList().Find(c => !c.purchased);
            int slot = dm.userData.slotDataList.FindIndex(s => !s.isOpen);
            Assets(1234, 567, 2);
            cd.statLevel[(int)StatType.Defence] = 7;
            cd.skillList[1].level = 3;
            hired.purchased = true;
            dm.GetCharacterSlotData(slot).isOpen = true;
            // Quit while the team stands empty.
            ui.OnClickTeamButton();
            // Every slot is emptied while the team popup is open, so the quit happens with an
            // empty formation.
            dm.userData.slotDataList.ForEach(s => s.allocatedUnitID = UnitID.NONE);
            SingletonMono<GameManager>.Instance.GameQuit();
            // The quit request is read and cleared at once, so no later test sees it pending.
            bool quit = Engine.quitRequested;
            Engine.quitRequested = false;
            Assert.True(quit);
            Engine.RunFor(1f);
            Ready();

            CharacterData back = dm.GetCharacterData(cd.unitID);
            Assert.Equal(new[] { 1234, 567, 2 }, new[] { dm.GetAsset(AssetType.Gold), dm.GetAsset(AssetType.Jewel), dm.GetAsset(AssetType.Heart) });
            Assert.Equal(7, back.GetStatLevel(StatType.Defence));
            Assert.Equal(3, back.skillList[1].level);
            Assert.True(dm.GetCharacterData(hired.unitID).purchased);
            Assert.True(dm.GetCharacterSlotData(slot).isOpen);
            // The empty formation comes back as DataManager.starterUnits.
            Assert.Equal(DataManager.starterUnits, dm.userData.GetTeam());
        }
    }
}
