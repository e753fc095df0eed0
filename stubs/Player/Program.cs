// Stand-in for the Unity player: the program's start. It starts the game server stand-in (unless GAME_SERVER_URL
// is set), registers the two scenes' loaders and runs the player loop until Application.Quit or the given number
// of game seconds. There are no scene files: the loaders below are the scenes' wiring (the objects a scene holds,
// their Inspector-wired fields and the arrays the code indexes) and nothing else. When standard input is redirected,
// its lines are run first as the player's taps, touches, text and keys (Commands.cs).
// Usage: dotnet run --project stubs/Player -- [game seconds] [< commands]
using System;
using System.Globalization;
using UnityEngine;

namespace Player
{
    static class Program
    {
        static int Main(string[] args)
        {
            float gameSeconds = float.PositiveInfinity;
            if (args.Length > 0 && !float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out gameSeconds))
            {
                Console.Error.WriteLine("usage: dotnet run --project stubs/Player -- [game seconds]");
                return 2;
            }

            GameServer.Server server = null;
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
            {
                server = new GameServer.Server();
                server.Start();
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
                if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_UPLOAD_URL")))
                {
                    Environment.SetEnvironmentVariable("GAME_UPLOAD_URL", server.Url + "upload");
                }
            }

            Engine.RegisterSceneLoader(0, Scenes.LoadStartScene);
            Engine.RegisterSceneLoader(1, Scenes.LoadGameScene);
            Application.LoadLevel(0);
            string line;
            while (Console.IsInputRedirected && !Engine.quitRequested && (line = Console.In.ReadLine()) != null)
            {
                Commands.Run(line);
            }
            while (!Engine.quitRequested && Time.time < gameSeconds)
            {
                Engine.Step();
            }

            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "player: stopped at {0:0.0} s", Time.time));
            if (server != null)
            {
                server.Stop();
            }
            return 0;
        }
    }

    /// <summary>
    /// The scenes' wiring. Objects that the code finds by path, blank fields of engine types and singletons that
    /// nothing wires come into being through the engine stand-in and the project's own code.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The popups under "UI Root/Popup" that the code opens by path; a scene holds them closed (inactive).
        /// </summary>
        static readonly string[] popupNames =
        {
            "PopupCharacter", "PopupCharacterInfo", "PopupConfirm", "PopupConfirmMagicExtract", "PopupContact",
            "PopupDoSynthesis", "PopupDoUpgrade", "PopupEpicRandomBox", "PopupEvent", "PopupGameOver", "PopupGiftBox",
            "PopupJoinEvent", "PopupLegendRandomBox", "PopupMenu", "PopupPurchase2", "PopupPurchase3", "PopupPvPLog",
            "PopupRanking", "PopupRestart", "PopupReward", "PopupRuneBonusInfo", "PopupSeasonLadderReward",
            "PopupSelectUpgrade", "PopupSetName", "PopupSpin", "PopupSynthesis", "PopupUnit",
            "PopupUpgrade", "PopupUserCharacter", "PopupUserInfo",
        };

        #region Scene 0

        /// <summary>
        /// Scene 0: "UI Root" with its "Camera" (UICamera), and StartManager.
        /// </summary>
        public static void LoadStartScene()
        {
            GameObject uiRoot = new GameObject("UI Root");
            Child(uiRoot, "Camera").AddComponent<UICamera>();
            Child(uiRoot, "StartManager").AddComponent<StartManager>();
        }

        #endregion

        #region Scene 1

        /// <summary>
        /// Scene 1: "UI Root" with its Camera, the closed popups, UIManager and the scene's own objects, then
        /// "GameManager" (whose Start initialises the user interface and the battle).
        /// </summary>
        public static void LoadGameScene()
        {
            GameObject uiRoot = new GameObject("UI Root");
            Child(uiRoot, "Camera").AddComponent<UICamera>();

            // UIManager.Awake looks up "Camera" and "UI Root/Popup", so both come first.
            GameObject popupRoot = Child(uiRoot, "Popup");
            foreach (string name in popupNames)
            {
                Child(popupRoot, name, false);
            }

            UIManager uiManager = uiRoot.AddComponent<UIManager>();
            WireUIManager(uiManager, uiRoot, popupRoot);
            WireSceneSingletons(uiRoot, popupRoot);

            GameObject gameManager = new GameObject("GameManager");
            gameManager.AddComponent<GameManager>();
        }

        static void WireUIManager(UIManager ui, GameObject uiRoot, GameObject popupRoot)
        {
            // Main menus and their buttons, in GameMenu order; the Stat menu is the one shown at start.
            GameObject menus = Child(uiRoot, "Menus");
            GameObject menuBar = Child(uiRoot, "MainMenu");
            ui.menuName = new UILabel[6];
            for (int i = 0; i < 6; i++)
            {
                string menu = ((GameMenu)i).ToString();
                ui.mainMenus.Add(Child(menus, menu, i == 0));
                GameObject button = Child(menuBar, menu + "Button");
                button.AddComponent<UIButton>();
                ui.mainMenuButtons.Add(button);
                ui.menuName[i] = Child(button, "Label").AddComponent<UILabel>();
            }
            GameObject statMenu = ui.mainMenus[(int)GameMenu.Stat];
            GameObject pvpMenu = ui.mainMenus[(int)GameMenu.PvP];
            GameObject campMenu = ui.mainMenus[(int)GameMenu.Camp];
            GameObject storeMenu = ui.mainMenus[(int)GameMenu.Store];

            GameObject slots = Child(uiRoot, "CharacterButtons");
            for (int i = 0; i < Global.MAX_CHARACTER_SLOT; i++)
            {
                CharacterButton button = Child(slots, "CharacterButton" + i).AddComponent<CharacterButton>();
                // The revive cost in hearts is the label's text (chosen: 1 heart, like a PvP entry).
                button.needJewelForRevive.text = "1";
                ui.characterButtons.Add(button);
            }
            ui.statUpgradeButtons.AddRange(Children<UpgradeButton>(statMenu, "UpgradeButton", 6));

            // The asset counters count up from the number they show, so they start at "0".
            ui.goldText.text = "0";
            ui.jewelText.text = "0";

            ui.storeItemTitle = Children<UILabel>(storeMenu, "StoreItemTitle", 16);
            ui.storeItemBonus = Children<UILabel>(storeMenu, "StoreItemBonus", 13);
            ui.storeItemPrice = Children<UILabel>(storeMenu, "StoreItemPrice", 14);
            ui.clearBonusTitle = new UILabel[] { Child(ui.clearBonus1, "Title").AddComponent<UILabel>(), Child(ui.clearBonus2, "Title").AddComponent<UILabel>() };
            ui.showADTitle = Children<UILabel>(storeMenu, "ShowADTitle", 2);
            ui.showADContent = Children<UILabel>(storeMenu, "ShowADContent", 2);
            ui.showADButtonTitle = Children<UILabel>(storeMenu, "ShowADButtonTitle", 2);
            ui.adButtons = Children<UIButton>(storeMenu, "ADButton", 2);

            ui.randomBoxItem = new RandomBoxItem[2];
            ui.randomBoxItem[0] = Child(storeMenu, "EpicRandomBox").AddComponent<RandomBoxItem>();
            ui.randomBoxItem[0].itemType = RandomBoxItemType.Epic;
            ui.randomBoxItem[1] = Child(storeMenu, "LegendRandomBox").AddComponent<RandomBoxItem>();
            ui.randomBoxItem[1].itemType = RandomBoxItemType.Legend;
            WireStoreItems(storeMenu);

            // The camp's production rows, one per item the camp's labels name. The intervals are chosen: the
            // materials and light gear every 30 minutes, the Metal Crate once a day.
            ItemID[] products = { ItemID.Linen1, ItemID.LightHelmet1, ItemID.LightBoot1, ItemID.LightArmor1, ItemID.MetalCrate1 };
            ui.productItems = new ProductItem[products.Length];
            for (int i = 0; i < products.Length; i++)
            {
                ProductItem item = Child(campMenu, "ProductItem" + i).AddComponent<ProductItem>();
                item.itemID = products[i];
                item.produceMinutes = products[i] == ItemID.MetalCrate1 ? 0 : 30;
                ui.productItems[i] = item;
            }

            PvPType[] pvpTypes = { PvPType.PVP3, PvPType.PVP5, PvPType.PVP8, PvPType.Ladder };
            foreach (PvPType pvpType in pvpTypes)
            {
                Child(pvpMenu, "PvPItem" + pvpType).AddComponent<PvPItemButton>().pvpType = pvpType;
            }

            ui.confirmPopup = Popup<ConfirmPopup>(popupRoot, "PopupConfirm").gameObject;
            ui.purchasePopup2 = Popup<PurchasePopup2>(popupRoot, "PopupPurchase2").gameObject;
            ui.purchasePopup3 = Popup<PurchasePopup3>(popupRoot, "PopupPurchase3").gameObject;
            ui.gameOverPopup = Popup<GameOverPopup>(popupRoot, "PopupGameOver").gameObject;
            MenuPopup menuPopup = Popup<MenuPopup>(popupRoot, "PopupMenu");
            menuPopup.label = Children<UILabel>(menuPopup.gameObject, "Label", 14);
            ui.menuPopup = menuPopup.gameObject;

            // Shown only when their menu, banner, weather or duel is on.
            ui.inventoryMenu.SetActive(false);
            ui.pvpInfo.SetActive(false);
            ui.pvpContainer.SetActive(false);
            ui.clearBonus1.SetActive(false);
            ui.clearBonus2.SetActive(false);
            ui.fog.SetActive(false);
            ui.snow.SetActive(false);
            ui.flyingEmber.SetActive(false);
            ui.fallingLeaves.SetActive(false);
        }

        /// <summary>
        /// The store's rows, one per title UIManager.InitUILabel writes, with the product codes StoreItemButton
        /// reads: the jewel packs, gold and a heart for jewels, the VIP packs and the game speed items.
        /// </summary>
        static void WireStoreItems(GameObject storeMenu)
        {
            int row = 0;
            int[] jewelPacks = { 100, 10000, 30000, 50000, 100000, 150000, 200000 };
            foreach (int amount in jewelPacks)
            {
                StoreItem(storeMenu, row++, amount, 0, AssetType.Jewel, AssetType.Jewel);
            }
            StoreItem(storeMenu, row++, DataManager.GetJewelAmountByAsset(AssetType.Gold, 1000), 1000, AssetType.Gold, AssetType.Jewel);
            StoreItem(storeMenu, row++, DataManager.GetJewelAmountByAsset(AssetType.Gold, 10000), 10000, AssetType.Gold, AssetType.Jewel);
            StoreItem(storeMenu, row++, DataManager.GetJewelAmountByAsset(AssetType.Heart, 1), 1, AssetType.Heart, AssetType.Jewel);
            int[] codes = { 11, 12, 5, 6, 7, 8 };
            foreach (int code in codes)
            {
                StoreItem(storeMenu, row++, code, 0, AssetType.Jewel, AssetType.Jewel);
            }
        }

        static void StoreItem(GameObject storeMenu, int row, int amount, int totalAmount, AssetType assetType, AssetType needAsset)
        {
            StoreItemButton item = Child(storeMenu, "StoreItem" + row).AddComponent<StoreItemButton>();
            item.amount = amount;
            item.totalAmount = totalAmount;
            item.assetType = assetType;
            item.needAsset = needAsset;
        }

        /// <summary>
        /// The scene's singletons whose Start or Update does work by itself, or that hold wiring a scene gives them.
        /// </summary>
        static void WireSceneSingletons(GameObject uiRoot, GameObject popupRoot)
        {
            Child(uiRoot, "UnitManager").AddComponent<UnitManager>();
            Child(uiRoot, "BulletManager").AddComponent<BulletManager>();
            Child(uiRoot, "CombatTextManager").AddComponent<CombatTextManager>();
            Child(uiRoot, "AdsManager").AddComponent<AdsManager>();
            Child(uiRoot, "DailyQuest").AddComponent<DailyQuest>();
            Child(uiRoot, "ItemTooltip").AddComponent<ItemTooltip>().tooltip.SetActive(false);
            Child(uiRoot, "GameTooltip").AddComponent<GameTooltip>().tooltip.SetActive(false);
            Child(uiRoot, "PopupCharacter").AddComponent<PopupCharacter>();
            PopupContact contact = Child(uiRoot, "PopupContact").AddComponent<PopupContact>();
            contact.emailInput.label = contact.email;
            contact.contentInput.label = contact.content;
            contact.popupList.textLabel = contact.kind;
            Child(uiRoot, "PopupUpgrade").AddComponent<PopupUpgrade>();
            Child(uiRoot, "PopupDoUpgrade").AddComponent<PopupDoUpgrade>();
            Child(uiRoot, "PopupDoSynthesis").AddComponent<PopupDoSynthesis>();

            // The daily spin wheel lives on its popup, so it pauses the battle only while shown.
            GameObject spinPopup = Child(popupRoot.transform.Find("PopupSpin").gameObject, "Popup");
            SpinGame spin = spinPopup.AddComponent<SpinGame>();
            // The reward button shows only once the wheel has stopped.
            spin.btnReward.SetActive(false);

            // Rating, ranking, grade, badge, frames and title per list: 0 ladder, 1 8v8, 2 5v5, 3 3v3.
            PopupUserInfo userInfo = Child(uiRoot, "PopupUserInfo").AddComponent<PopupUserInfo>();
            userInfo.rating = Children<UILabel>(userInfo.gameObject, "Rating", 4);
            userInfo.ranking = Children<UILabel>(userInfo.gameObject, "Ranking", 4);
            userInfo.grade = Children<UILabel>(userInfo.gameObject, "Grade", 4);
            userInfo.title = Children<UILabel>(userInfo.gameObject, "Title", 4);
            // Each badge sits on its own panel (PopupUserInfo sets the badge parent's UIPanel).
            userInfo.badge = new UISprite[4];
            for (int i = 0; i < 4; i++)
            {
                userInfo.badge[i] = Child(Child(userInfo.gameObject, "BadgePanel" + i), "Badge").AddComponent<UISprite>();
            }
            userInfo.frame1 = Children<UISprite>(userInfo.gameObject, "Frame1_", 4);
            userInfo.frame2 = Children<UISprite>(userInfo.gameObject, "Frame2_", 4);

            // The equipment page of another player's character: one slot per EquipmentType, in enum order.
            PopupUserCharacter userCharacter = Child(uiRoot, "PopupUserCharacter").AddComponent<PopupUserCharacter>();
            InventoryCharacter inventoryCharacter = Child(userCharacter.gameObject, "InventoryCharacter").AddComponent<InventoryCharacter>();
            EquipmentSlots(inventoryCharacter);
            userCharacter.inventoryCharacter = inventoryCharacter;

            // The character popup's page prefab (PopupCharacter.Open) has the same ten slots.
            EquipmentSlots(((GameObject)Resources.Load("UI/InventoryCharacter")).GetComponent<InventoryCharacter>());

            // Formation slots: index = position, and each name ends in its slot digit (long touch reads it). Each is an
            // NGUI slot button in a scroll view, which a long touch's ray finds: a box collider, a drag component and a
            // place of its own (a row of 200-unit cells above the skill bar's, chosen).
            UnitPopup unitPopup = Child(uiRoot, "UnitPopup").AddComponent<UnitPopup>();
            GameObject slotParent = Child(popupRoot.transform.Find("PopupUnit").gameObject, "Popup");
            unitPopup.slotItems = new UnitSlotItem[Global.MAX_CHARACTER_SLOT];
            for (int i = 0; i < Global.MAX_CHARACTER_SLOT; i++)
            {
                UnitSlotItem slot = Child(slotParent, "Slot" + i).AddComponent<UnitSlotItem>();
                slot.gameObject.AddComponent<BoxCollider>();
                slot.gameObject.AddComponent<UIDragScrollView>();
                slot.transform.localPosition = new Vector3(200f * i, 200f, 0f);
                slot.index = i;
                unitPopup.slotItems[i] = slot;
            }
        }

        #endregion

        #region Helpers

        static GameObject Child(GameObject parent, string name, bool active = true)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            if (!active)
            {
                go.SetActive(false);
            }
            return go;
        }

        /// <summary>A closed popup's component on its root "UI Root/Popup/name".</summary>
        static T Popup<T>(GameObject popupRoot, string name) where T : Component
        {
            return popupRoot.transform.Find(name).gameObject.AddComponent<T>();
        }

        /// <summary>count new children "name0", "name1", ... of parent, each with a new T, in that order.</summary>
        static T[] Children<T>(GameObject parent, string name, int count) where T : Component
        {
            T[] components = new T[count];
            for (int i = 0; i < count; i++)
            {
                components[i] = Child(parent, name + i).AddComponent<T>();
            }
            return components;
        }

        /// <summary>
        /// The page's slot per EquipmentType, "CharInventory" + the type under slotContainer, each with its
        /// CharInventoryItem (the blank object and component come into being where missing).
        /// </summary>
        static void EquipmentSlots(InventoryCharacter page)
        {
            for (int i = 1; i <= 10; i++)
            {
                page.slotContainer.transform.Find("CharInventory" + (EquipmentType)i).gameObject.GetComponent<CharInventoryItem>();
            }
        }

        #endregion
    }
}
