/*
 * Exercises the bag, rune inventory and item upgrade popups of the running game. Helpers find bag
 * slots by their transform names ("ItemSlotRow" i "/Slot" j over 3 rows plus the expanded ones,
 * and "RuneSlotCol" i), so Slots, Items and SlotOf see the bag in grid order. Start starts the
 * game, clears the bag and adds only the given items. Tests call the handlers the UI buttons call,
 * then assert on slot contents, item counts, jewels and tooltip or confirm text. Enchant and the
 * synthesis test set the popup's success percentage before clicking, which fixes each attempt's
 * outcome.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests;

[Collection("Game")]
public class ItemTests
{
    static Inventory Inv => Inventory.Instance;
    static RuneInventory Runes => RuneInventory.Instance;
    static UserData User => DataManager.Instance.userData;
    static ConfirmPopup Confirm => UIManager.Instance.confirmPopup.GetComponent<ConfirmPopup>();
    static PurchasePopup2 Purchase => UIManager.Instance.purchasePopup2.GetComponent<PurchasePopup2>();
    static string Tip => GameTooltip.Instance.content.text;
    static PopupUpgrade Up => PopupUpgrade.Instance;
    static ItemInfo New(ItemID id) => ItemData.Instance.GetItem(id);
    /// <summary>
    /// Adds the items one by one, so stacks form as AddItem builds them.
    /// </summary>
    static void Give(ItemID id, int n) { for (int i = 0; i < n; i++) Inv.AddItem(New(id)); }
    /// <summary>
    /// Adds LightShoes1 until CheckCanAdd refuses, leaving the bag full.
    /// </summary>
    static void Fill() { while (Inv.CheckCanAdd(New(ItemID.LightShoes1))) Inv.AddItem(New(ItemID.LightShoes1)); }
    static RuneItemSlot RuneSlot(int i) => Runes.inventoryGrid.transform.Find("RuneSlotCol" + i).GetComponent<RuneItemSlot>();
    /// <summary>
    /// Adds item 2000 to the rune inventory and returns the first filled slot among the first 10;
    /// First throws if none is filled.
    /// </summary>
    static RuneItemSlot AnyRune() { Runes.AddItem(New((ItemID)2000), null); return Enumerable.Range(0, 10).Select(RuneSlot).First(r => !r.IsEmpty()); }
    /// <summary>
    /// Row by row from row 0 across gameInventoryColCount columns, so index 0 is the first slot of
    /// the top row.
    /// </summary>
    static InventoryItemSlot[] Slots() => Enumerable.Range(0, 3 + User.expandInventoryRow).SelectMany(i => Enumerable.Range(0, User.gameInventoryColCount)
        .Select(j => Inv.inventoryGrid.transform.Find("ItemSlotRow" + i + "/Slot" + j).GetComponent<InventoryItemSlot>())).ToArray();
    static ItemInfo[] Items() => Slots().Where(s => !s.IsEmpty()).Select(s => s.GetItem()).ToArray();
    /// <summary>
    /// First throws when no slot holds the item.
    /// </summary>
    static InventoryItemSlot SlotOf(ItemID id) => Slots().First(s => !s.IsEmpty() && s.GetItem().itemID == id);

    /// <summary>Starts the game with only these items in the bag.</summary>
    static void Start(params ItemID[] ids)
    {
        Play.StartGame();
        foreach (InventoryItemSlot s in Slots()) if (!s.IsEmpty()) s.SetEmpty();
        foreach (ItemID id in ids) Inv.AddItem(New(id));
    }

    [Fact]
    public void LootStacksSortsDeletesAfterConfirmAndOpensAChest()
    {
        Start();
        Give(ItemID.Wood1, 21);
        Inv.AddItem(New(ItemID.MetalCrate1));
        // The 21 Wood1 fill a stack of 19 and start one of 2; the crate added after sits in the
        // third slot.
        Assert.Equal(new[] { 19, 2, 1 }, Items().Select(x => x.GetCount()).ToArray());
        Slots()[0].OnClickItem();
        // Delete asks first: closing the confirm keeps all three stacks, and OK empties slot 0.
        Inv.OnClickDelete();
        Confirm.OnClickClose();
        Assert.Equal(3, Items().Length);
        Inv.OnClickDelete();
        Confirm.OnClickOK();
        Assert.True(Slots()[0].IsEmpty());

        // Sorting moves the remaining wood and the crate to the first two slots, wood first.
        Inv.OnClickSort();
        Assert.Equal(new[] { ItemID.Wood1, ItemID.MetalCrate1 }, Slots().Take(2).Select(s => s.GetItem().itemID));
        int jewel = User.jewel;
        Slots()[1].OnClickItem();
        // Opening the crate pays 100 jewels and uses it up, leaving only the wood.
        Inv.OnClickOpen();
        Assert.Equal(jewel + 100, User.jewel);
        Assert.Single(Items());
    }

    [Fact]
    public void FullInventoryRefusesMoreAndExpandFollowsThePriceLadder()
    {
        Start();
        Fill();
        Assert.False(Inv.CheckCanAdd(New(ItemID.Wood1)));
        int rows = User.expandInventoryRow, jewel = User.jewel = 100000;
        // The n-th expansion costs ladder[min(rows + n, 5)]; with no extra rows yet, the two buys
        // cost 1000 and then 3000.
        int[] ladder = { 1000, 3000, 5000, 10000, 20000, 30000 };
        for (int n = 0; n < 2; n++)
        {
            Inv.OnClickExpand(); Purchase.OnClickPurchase();
            // The compound assignment updates the expected total before comparing it.
            Assert.Equal(jewel -= ladder[System.Math.Min(rows + n, 5)], User.jewel);
        }
        Assert.True(Inv.CheckCanAdd(New(ItemID.LightShoes1)));

        // With no jewels the expansion fails: the row count stays at two more than at start and
        // PurchasePopup3 opens, closed here.
        User.jewel = 0;
        Inv.OnClickExpand(); Purchase.OnClickPurchase();
        Assert.Equal(rows + 2, User.expandInventoryRow);
        UIManager.Instance.purchasePopup3.GetComponent<PurchasePopup3>().OnClickClose();
        Engine.RunFor(1f);
    }

    [Fact]
    public void InventorySurvivesASaveAndAReload()
    {
        Start(ItemID.LightShoes1, ItemID.MetalCrate1);
        // DoUpgrade raises the shoes from level 1 to 2, checked after the reload.
        SlotOf(ItemID.LightShoes1).DoUpgrade();
        Give(ItemID.Wood1, 21);
        // Two seconds allow the forced save to reach the server before the game starts again.
        User.ForceSaveToServer();
        Engine.RunFor(2f);
        int[] wood = Items().Where(x => x.itemID == ItemID.Wood1).Select(x => x.count).ToArray(); // as saved, with any loot
        Play.StartGame();
        Assert.Equal(2, SlotOf(ItemID.LightShoes1).GetItem().level);
        Assert.Equal(wood, Items().Where(x => x.itemID == ItemID.Wood1).Select(x => x.count));
        Assert.Contains(Items(), x => x.itemID == ItemID.MetalCrate1);
    }

    [Fact]
    public void RandomBoxesSellForJewelsOrThroughTheStore()
    {
        Start();
        var epic = UIManager.Instance.randomBoxItem[0];
        int price = DataManager.epicRandomItemNeedJewel;
        User.jewel = price - 1;
        // One jewel short: no item, no charge, and a confirm opens, accepted here.
        epic.OnPurchase();
        Assert.Empty(Items());
        Assert.Equal(price - 1, User.jewel);
        Confirm.OnClickOK();

        User.jewel = price;
        // With exactly the price the box yields one Epic item and leaves 0 jewels.
        epic.OnPurchase();
        Assert.Equal(0, User.jewel);
        Assert.Equal(ItemQuality.Epic, Assert.Single(Items()).itemQuality);
        // The second box, tried with 0 jewels, adds nothing even after 2 seconds.
        UIManager.Instance.randomBoxItem[1].OnPurchase();
        Engine.RunFor(2f);
        Assert.Single(Items());

        // A full bag refuses the box before charging and says so in the tooltip.
        Fill();
        User.jewel = price;
        epic.OnPurchase();
        Assert.Equal(price, User.jewel);
        Assert.Contains("Inventory is full", Tip);
    }

    [Fact]
    public void EquipSwapsWithTheWornItemAndUnequipNeedsRoom()
    {
        Start(ItemID.LightShoes1, ItemID.LightShoes2);
        Inv.OnClickOpenCharacter();
        var ch = PopupCharacter.Instance.GetCurrentInventoryCharacter();
        // A swipe moves the character popup to another hero; the swipe back returns to the first.
        Player.Commands.Swipe(1f);
        Assert.NotSame(ch, PopupCharacter.Instance.GetCurrentInventoryCharacter());
        // Pages stand 682 apart: the strip moves a whole page, on a swipe and when opened on a later hero.
        System.Func<int> page = () => int.Parse(PopupCharacter.Instance.GetCurrentInventoryCharacter().gameObject.name.Replace("InventoryCharacter", ""));
        System.Func<float> strip = () => PopupCharacter.Instance.GetCurrentInventoryCharacter().transform.parent.Find("InventoryCharacter0").localPosition.x;
        Engine.RunFor(0.5f);
        Assert.Equal(-682f * page(), strip());
        Player.Commands.Swipe(-1f);
        Assert.Same(ch, PopupCharacter.Instance.GetCurrentInventoryCharacter());
        var worn = ch.slotContainer.transform.Find("CharInventoryFoot").GetComponent<CharInventoryItem>();
        // Equipping both shoes in turn puts each in the foot slot, so the second swaps the first
        // back into the bag; itemInfo is indexed by EquipmentType.Foot minus 1.
        foreach (ItemID id in new[] { ItemID.LightShoes1, ItemID.LightShoes2 })
        {
            SlotOf(id).OnClickItem();
            Inv.OnclickEquip();
            Assert.Equal(id, ch.GetCharacterData().itemInfo[(int)EquipmentType.Foot - 1].itemID);
        }
        Assert.Equal(ItemID.LightShoes1, Assert.Single(Items()).itemID);

        // With the bag full, unequipping is refused with a tooltip and the shoes stay worn.
        Fill();
        worn.OnClickItem();
        Inv.OnclickEquip();
        Assert.Contains("Inventory is full", Tip);
        Assert.Equal(ItemID.LightShoes2, worn.GetItem().itemID);

        // One slot is freed and the worn shoes upgraded to level 2; unequipping then moves them,
        // level kept, into slot 0 and fills the bag again.
        Slots()[0].SetEmpty();
        worn.DoUpgrade();
        worn.OnClickItem();
        Inv.OnclickEquip();
        Assert.Equal(ItemID.None, worn.GetItem().itemID);
        Assert.DoesNotContain(Slots(), s => s.IsEmpty());
        Assert.Equal(ItemID.LightShoes2, Slots()[0].GetItem().itemID);
        Assert.Equal(2, Slots()[0].GetItem().level);
        // The popup is closed and reopened on the first slot index whose character differs from
        // the first purchased one, so it opens on a later page.
        Inv.OnClickOpenCharacter();
        Engine.RunFor(0.5f);
        UIManager.Instance.SetSelectCharacterButton(Enumerable.Range(0, Global.MAX_CHARACTER_SLOT).First(i => DataManager.Instance.GetCharacterData(i) is CharacterData c && c != DataManager.Instance.GetPurchasedCharacterList()[0]));
        Inv.OnClickOpenCharacter();
        Engine.Step(); // the pages of the last open go
        Assert.True(page() > 0);
        Assert.Equal(-682f * page(), strip());
        Inv.OnClickOpenCharacter();
    }

    [Fact]
    public void RunesMountUnmountExpandAndShowTheirBonus()
    {
        ItemID rune = (ItemID)2000;
        Start(rune);
        // Clears rune slots 0 up to 3 plus expandRuneInventoryCol.
        for (int i = 0; i < 4 + User.expandRuneInventoryCol; i++) if (!RuneSlot(i).IsEmpty()) RuneSlot(i).SetEmpty();
        // Equipping the bag's rune mounts it in rune slot 0 and empties the bag; the bonus info
        // then lists a bonus with a plus sign.
        SlotOf(rune).OnClickItem();
        Inv.OnclickEquip();
        Assert.Equal(rune, RuneSlot(0).GetItem().itemID);
        Assert.Empty(Items());
        Runes.OnClickRuneBonusInfo();
        Assert.Contains("+", PopupRuneBonusInfo.Instance.content.text);
        PopupRuneBonusInfo.Instance.Close();

        // Equipping a mounted rune unmounts it back into bag slot 0.
        RuneSlot(0).OnClickItem();
        Inv.OnclickEquip();
        Assert.True(RuneSlot(0).IsEmpty());
        Assert.Equal(rune, Slots()[0].GetItem().itemID);

        while (Runes.GetEmptyItemSlot() != null) Runes.AddItem(New(rune));
        // With every rune slot filled, a bag rune cannot be equipped.
        Slots()[0].OnClickItem();
        Assert.False(Inv.equipButton.isEnabled);
        // The expansion costs the price read before buying; afterwards a rune slot is free and the
        // label shows the price of the following expansion.
        int jewel = User.jewel = 100000, price = Runes.GetJewelAmountForSlotExpand();
        Runes.OnClickExpand(); Purchase.OnClickPurchase();
        Assert.Equal(jewel - price, User.jewel);
        Assert.NotNull(Runes.GetEmptyItemSlot());
        Assert.Equal(Runes.GetJewelAmountForSlotExpand().ToString(), Runes.expandAmount.text);
    }

    [Fact]
    public void ExtractTurnsOneItemOrAllCommonGearIntoEssence()
    {
        // The Linen1 in slot 0 is deleted and the rest sorted, leaving two LightShoes1, one
        // LightShoes2 and the Wood1.
        Start(ItemID.Linen1, ItemID.LightShoes1, ItemID.LightShoes1, ItemID.LightShoes2, ItemID.Wood1);
        Slots()[0].OnClickItem();
        Inv.OnClickDelete();
        Confirm.OnClickOK();
        Inv.OnClickSort();
        var popup = PopupConfirmMagicExtract.Instance;
        var answers = new System.Collections.Generic.List<bool>();
        // Records each answer the extract popup raises; the handler is removed afterwards so later
        // tests do not add to this list.
        PopupConfirmMagicExtract.confirmPopupEvent += answers.Add;
        SlotOf(ItemID.LightShoes2).OnClickItem();
        Inv.OnClickMagicExtract();
        popup.OnClose();
        Inv.OnClickMagicExtract();
        popup.OnClickMagicExtract();
        PopupConfirmMagicExtract.confirmPopupEvent -= answers.Add;
        Assert.Equal(new[] { false, true }, answers); // a cancel, then an extract that is no cancel too
        Engine.RunFor(1f);
        // LightShoes2 becomes 2 Essence1 in one stack: two LightShoes1, wood and essence remain, 4
        // items.
        Assert.Equal(2, Inv.GetItemCount(ItemID.Essence1));
        Assert.Equal(4, Items().Length);

        SlotOf(ItemID.LightShoes1).OnClickItem();
        Inv.OnClickMagicExtract();
        // With the toggle on, extracting takes all common gear: both LightShoes1 go, Essence1
        // reaches 4, and only materials remain.
        popup.toggle.value = true;
        popup.OnClickMagicExtract();
        Engine.RunFor(1f);
        Assert.Equal(4, Inv.GetItemCount(ItemID.Essence1));
        Assert.Equal(new[] { ItemType.Material, ItemType.Material }, Items().Select(x => x.itemType));

        // Closing the rune's extract confirm does nothing; deleting it empties its slot and adds
        // no essence.
        var rune = AnyRune();
        rune.OnClickItem();
        Inv.OnClickMagicExtract();
        Confirm.OnClickClose();
        Inv.OnClickDelete();
        Confirm.OnClickOK();
        Engine.RunFor(1f);
        Assert.True(rune.IsEmpty());
        Assert.Equal(4, Inv.GetItemCount(ItemID.Essence1));
    }

    /// <summary>Enchants the clicked item through the popups, outcome made certain.</summary>
    static void Enchant(System.Action click, bool success)
    {
        // Clicks the item, picks Enchant and forces the result, then accepts the confirm asked
        // from level 15 and closes the result after a 12 second wait.
        click();
        Inv.OnclickUpgrade();
        PopupSelectUpgrade.Instance.OnClickEnchant();
        Up.currentPercentage = success ? 100 : -1;
        Up.OnClickUpgrade();
        if (Inv.selectedItemInfo.level >= 15) Confirm.OnClickOK();
        Engine.RunFor(12f);
        PopupDoUpgrade.Instance.OnClickClose();
        Engine.RunFor(1f);
    }

    [Fact]
    public void EnchantSucceedsFailsCapsAtNinetyAndDestroysFromLevelFifteen()
    {
        Start(ItemID.LightShoes1);
        var slot = SlotOf(ItemID.LightShoes1);
        // Level 3 and the given materials set up the enchant; eight Add clicks bring the chance to
        // its 90 cap with 5 stones and disable Add.
        slot.GetItem().level = 3;
        Give(ItemID.Essence1, 20); Give(ItemID.Linen1, 19); Give(ItemID.Gem, 10);
        slot.OnClickItem();
        Inv.OnclickUpgrade();
        PopupSelectUpgrade.Instance.OnClickEnchant();
        for (int i = 0; i < 8; i++) Up.OnClickAdd();
        Assert.Equal(90f, Up.currentPercentage);
        Assert.Equal(5, Up.stoneAmount);
        Assert.False(Up.addButton.isEnabled);
        Up.Close();

        // Success raises level 3 to 4 and uses 3 Essence1 (20 to 17); the failure after keeps
        // level 4 and uses 4 (17 to 13).
        Enchant(slot.OnClickItem, true);
        Assert.Equal(4, slot.GetItem().level);
        Assert.Equal(17, Inv.GetItemCount(ItemID.Essence1));
        Enchant(slot.OnClickItem, false);
        Assert.Equal(4, slot.GetItem().level);
        Assert.Equal(13, Inv.GetItemCount(ItemID.Essence1));

        // A failed enchant at level 15 destroys the shoes and uses all 15 Essence1 held.
        slot.GetItem().level = 15;
        Give(ItemID.Essence1, 2); Give(ItemID.Linen1, 11);
        Enchant(slot.OnClickItem, false);
        Assert.DoesNotContain(Items(), x => x.itemID == ItemID.LightShoes1 && x.level == 15);
        Assert.Equal(0, Inv.GetItemCount(ItemID.Essence1));

        // A rune at level 15 that fails is destroyed likewise, leaving its slot empty.
        var rune = AnyRune();
        rune.GetItem().level = 15;
        Give(ItemID.Essence1, 15); Give(ItemID.Reagent1, 15);
        Enchant(rune.OnClickItem, false);
        Assert.True(rune.IsEmpty());
    }

    [Fact]
    public void EnchantOffersToBuyMissingMaterialsUnlessTheBagIsFull()
    {
        Start(ItemID.LightShoes1);
        int jewel = User.jewel = 5000;
        // Opened directly with no materials, the upgrade offers them for 1000 jewels and, once
        // bought, puts 2 of Essence1 and Linen1 in the bag.
        Up.Open(SlotOf(ItemID.LightShoes1).GetItem());
        Up.OnClickUpgrade();
        Purchase.OnClickPurchase();
        Assert.Equal(jewel - 1000, User.jewel);
        Assert.Equal(2, Inv.GetItemCount(ItemID.Essence1) + Inv.GetItemCount(ItemID.Linen1));

        // With one essence gone and the bag full, the offer is refused with a confirm saying the
        // inventory is full.
        Inv.ConsumeItem(ItemID.Essence1, 1);
        Fill();
        Up.Open(SlotOf(ItemID.LightShoes1).GetItem());
        Up.OnClickUpgrade();
        Assert.Contains("Inventory is full", Confirm.content.text);
        Confirm.OnClickOK();
        Up.Close();
    }

    [Fact]
    public void SynthesisMakesTheNextTierOrLosesTheMaterials()
    {
        Start(ItemID.LightShoes1);
        Give(ItemID.Substance1, 2); Give(ItemID.Reagent1, 2);
        // A failed synthesis, then a successful one: the pair uses up both Substance1 and both
        // Reagent1, and the success turns LightShoes1 into LightShoes2.
        foreach (bool success in new[] { false, true })
        {
            SlotOf(ItemID.LightShoes1).OnClickItem();
            Inv.OnclickUpgrade();
            PopupSelectUpgrade.Instance.OnClickSynthesis();
            PopupSynthesis.Instance.currentPercentage = success ? 100 : -1;
            PopupSynthesis.Instance.OnClickSynthesis();
            Confirm.OnClickOK();
            Engine.RunFor(12f);
            PopupDoSynthesis.Instance.OnClickClose();
            Engine.RunFor(1f);
        }
        Assert.Equal(ItemID.LightShoes2, Assert.Single(Items(), x => x.itemType == ItemType.Gear).itemID);
        Assert.Equal(0, Inv.GetItemCount(ItemID.Substance1) + Inv.GetItemCount(ItemID.Reagent1));
    }
}
