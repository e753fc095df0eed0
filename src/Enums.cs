/// The game's enums, gathered in one file. Where callers cast, index or send a value as a number
/// the numbers are fixed here and a comment says which caller depends on them; the others keep
/// declaration order. Where two names mean the same thing, both get one value.

#region Assets

/// <summary>
/// The player's currencies and the gift kind "Item". Gifts from the server carry it as an int
/// (WWWManager casts it), so the numbers are fixed; the order is chosen.
/// </summary>
public enum AssetType
{
    Gold = 0,
    Jewel = 1,
    Heart = 2,
    Item = 3,
}

/// <summary>
/// Why an asset was gained; sent by name in the asset log.
/// </summary>
public enum AssetGainReason
{
    AD1View,
    AD2View,
    ChangeInStore,
    ChestOpen,
    DailyQuest,
    DailyReward,
    Gift,
    HeartRecharge,
    PvPWin,
    StageClear,
}

#endregion

#region Items

/// <summary>
/// Every item. Runes are built by number in ItemData.AddRuneItem: Rare 2000-2009, Epic 2050-2059,
/// Legend 2100-2109, so no other value may fall in 2000-2109. The numbers of the other items are
/// chosen (declaration order from 1, materials and boxes from 1000); gifts and saves carry them as
/// ints. None and Nothing both mean "no item".
/// </summary>
public enum ItemID
{
    None = 0,
    Nothing = None,

    // Light armour, four tiers each
    LightShoes1 = 1,
    LightShoes2,
    LightShoes3,
    LightShoes4,
    LightBoot1,
    LightBoot2,
    LightBoot3,
    LightBoot4,
    LightRobe1,
    LightRobe2,
    LightRobe3,
    LightRobe4,
    LightArmor1,
    LightArmor2,
    LightArmor3,
    LightArmor4,
    LightPants1,
    LightPants2,
    LightPants3,
    LightPants4,
    LightHat1,
    LightHat2,
    LightHat3,
    LightHat4,
    LightHelmet1,
    LightHelmet2,
    LightHelmet3,
    LightHelmet4,
    LightGlove1,
    LightGlove2,
    LightGlove3,
    LightGlove4,
    LightBelt1,
    LightBelt2,
    LightBelt3,
    LightBelt4,

    // Accessories
    Trinket1,
    Trinket2,
    Trinket3,
    RubyRing1,
    RubyRing2,
    RubyRing3,

    // Weapons and shields
    Sword1,
    Sword2,
    Sword3,
    Sword4,
    Sword5,
    Wand1,
    Wand2,
    Wand3,
    Wand4,
    Wand5,
    Bow1,
    Bow2,
    Bow3,
    Bow4,
    Bow5,
    Shield1,
    Shield2,
    Shield3,
    Shield4,

    // Materials and boxes
    Wood1 = 1000,
    Linen1,
    Ore1,
    Essence1,
    Gem,
    Reagent1,
    Substance1,
    Crate1,
    MetalCrate1,

    // Runes: ItemData builds them as (ItemID)(2000 + i), (2050 + i) and (2100 + i), i = 0..9.
}

/// <summary>
/// The kind of an item. Inventory tests Gear where ItemData creates Equipment: one kind, two names.
/// </summary>
public enum ItemType
{
    Equipment = 0,
    Gear = Equipment,
    Consumeable = 1,
    Material = 2,
    Rune = 3,
    Gold = 4,
}

/// <summary>
/// Item tiers from lowest to highest. Inventory filters Common where ItemData creates Normal: one
/// tier, two names.
/// </summary>
public enum ItemQuality
{
    Normal = 0,
    Common = Normal,
    Rare = 1,
    Epic = 2,
    Legend = 3,
    Artifact = 4,
}

/// <summary>
/// Equipment slots. InventoryCharacter gives slot child i the type (EquipmentType)(i + 1), so None is
/// 0 and the rest are the slot order (chosen) from 1.
/// </summary>
public enum EquipmentType
{
    None = 0,
    Weapon = 1,
    Shield = 2,
    Helmet = 3,
    Chest = 4,
    Glove = 5,
    Belt = 6,
    Leg = 7,
    Foot = 8,
    Ring = 9,
    Trinket = 10,
}

public enum WeaponType
{
    None,
    Sword,
    Bow,
    Staff,
}

public enum ItemClass
{
    None,
    Light,
    Heavy,
}

/// <summary>
/// How a stat bonus applies: added as points or multiplied as a factor.
/// </summary>
public enum IncreaseType
{
    Add,
    Mul,
}

/// <summary>
/// Stats. ItemData.GetStat casts the ints 0,2,3,4,5,6,7,8,10,11,12 to the stats it switches on, and
/// UpgradeButton passes (int)StatType to DataManager.GetUpgradeLevel, so the numbers are fixed:
/// the order follows UpgradeButton's switch (1 SpellPower and 9 are the two numbers runes skip;
/// nothing in the code names 9).
/// </summary>
public enum StatType
{
    Attack = 0,
    SpellPower = 1,
    Vitility = 2,
    Defence = 3,
    Evade = 4,
    Critical = 5,
    Regen = 6,
    Haste = 7,
    Cooltime = 8,
    Gold = 10,
    Jewel = 11,
    Item = 12,
}

/// <summary>
/// Which random box a RandomBoxItem sells; anything other than Epic is the legend box.
/// </summary>
public enum RandomBoxItemType
{
    Epic,
    Legend,
}

#endregion

#region Store

/// <summary>
/// Timed store buffs. Sent to the server as an int (AddStoreItem), so the numbers are fixed.
/// </summary>
public enum StoreBuffType
{
    GameSpeedUp = 0,
    MagicItemFindChance = 1,
}

/// <summary>
/// Store products that grant a buff; the name gives the buff (a StoreBuffType) and its length
/// (UserData.AddStoreItemBuff).
/// </summary>
public enum StoreItemType
{
    GameSpeedUp30Min,
    GameSpeedUp2Hour,
    GameSpeedUp4Hour,
    GameSpeedUp6Hour,
    GameSpeedUp12Hour,
    GameSpeedUp24Hour,
    GameSpeedUp48Hour,
    MagicItemFind30Min,
    MagicItemFind2Hour,
    MagicItemFind6Hour,
    MagicItemFind12Hour,
    MagicItemFind24Hour,
}

/// <summary>
/// VIP packs ("vip1", "vip2"). Sent to the server as an int (UpdateVIP); the values are chosen.
/// </summary>
public enum VIPType
{
    None = 0,
    VIP1 = 1,
    VIP2 = 2,
}

#endregion

#region Units

/// <summary>
/// Every unit. The numbers matter: UnitManager draws enemies as (UnitID)Random.Range over 4-129,
/// 82-113 and 130-135, and sorts ids without a class of their own by range (45-54 and 66-113 Melee,
/// 114-125 Mage, 126-129 Range, anything else Melee). So the units with their own class sit at
/// 1-44 and 55-64, and the numbers with no name are generic units of their range. Which unit gets
/// which number is chosen. NONE and None both mean "no unit" and are 0, the value of an empty slot.
/// </summary>
public enum UnitID
{
    NONE = 0,
    None = NONE,

    // Units with a class of their own
    CLASHER = 1,
    GLIDER = 2,
    ARCHER = 3,
    ADEPT = 4,
    Direwolver = 5,
    Impaler = 6,
    Knight = 7,
    Pillager = 8,
    Rouser = 9,
    Spearman = 10,
    WolfRider = 11,
    Armageddon = 12,
    Blademaster = 13,
    Burner = 14,
    Enforcer = 15,
    Fighter = 16,
    Fire = 17,
    Flameheart = 18,
    Flare = 19,
    Hurricane = 20,
    Inferno = 21,
    Sky = 22,
    Warrior = 23,
    Peasant = 24,
    Sergeant = 25,
    Whitemage = 26,
    Steelclad = 27,
    Thunderer = 28,
    Thunderguard = 29,
    Sylph = 30,
    Sorceress = 31,
    Shyde = 32,
    Shaman = 33,
    Marksman = 34,
    Highlord = 35,
    Hero = 36,
    Enchantress = 37,
    Elfmarshal = 38,
    Elflord = 39,
    Druid = 40,
    Champion = 41,
    Captain = 42,
    Avenger = 43,
    Fencer = 44,

    // 45-54: generic Melee

    Archmagef = 55,
    Bowman = 56,
    Elfranger = 57,
    Greatmagef = 58,
    Master = 59,
    Necromancer = 60,
    Ranger = 61,
    Redmage = 62,
    Spearmanx = 63,
    Whitecleric = 64,

    // 66-113: generic Melee (the named ones are bosses)
    Wraith = 66,
    Spectre = 67,
    Ghast = 68,
    Ghost = 69,
    Yeti = 70,
    Mwarrior = 71,
    Mfighter = 72,
    Myrmidon = 73,
    General = 74,

    // 114-125: generic Mage (the named ones are bosses)
    Ancientlich = 114,
    Lich = 115,
    Silvermage = 116,
    Darksorcerer = 117,
    Eldermage = 118,
    Greatmage = 119,

    // 126-129: generic Range; 130-135: the early-stage enemies (generic Melee)

    // The first boss; outside every drawn range so it only comes as the boss (generic Melee).
    Ogre = 136,
}

public enum UnitClass
{
    Melee,
    Range,
    Mage,
}

public enum UnitType
{
    Dealer,
    Tanker,
    Healer,
    Buffer,
    MageDealer,
    DarkMageDealer,
    DrakeMeleeDealer,
    Monster,
}

public enum UnitTeam
{
    Ally,
    Enemy,
}

public enum UnitAttribute
{
    Ally,
    Enemy,
}

#endregion

#region Skills and combat

/// <summary>
/// Skills and the effects they spawn; ToString() is the prefab name. None is what a Skill holds
/// before SkillManager.GetSkill sets its type.
/// </summary>
public enum SkillType
{
    None = 0,
    ArcaneFlash,
    ArcaneFlash2,
    ArcaneFlashExplosion,
    AttackDebuff,
    AttackSpeedBuff,
    BigFireBall,
    BigFireBallExplosion,
    BlackHole,
    Blind,
    BloodEffect1Flash,
    CFX3_IceBall_A,
    CFX3_LightBall_A,
    DeathExplosion,
    DefenceBuff,
    DieEffect,
    DieEffect2,
    ExplosionArrow,
    Fire30,
    Fire31,
    FireBreath,
    FireExplosion,
    FireRain,
    FireballExplosion,
    Flare26,
    GreenFireExplosion,
    GroundImpact,
    HeailngRitual,
    HelixHealing,
    HitEffect4Flash,
    HolyDefenseBase,
    HolyFlash,
    IceExplosion,
    LightningBolt,
    LightningExplosion,
    LightningFlash,
    LightningFlashExplosion,
    Multishot,
    RainbowExplosion,
    RapidRecovery,
    RegenBuff,
    ShieldSphere,
    Trail1,
    Virtical17,
    VisionBuff,
}

public enum SkillValueType
{
    Damage,
    Heal,
    Buff,
    Debuff,
}

/// <summary>
/// The quantity a skill or buff changes.
/// </summary>
public enum FactorValueType
{
    Attack,
    Defence,
    HP,
    AttackSpeed,
    Critical,
    Regen,
    DamageReduce,
    Unbeatable,
    Abnormal,
}

public enum BulletType
{
    Direct,
    FlyToGoal,
}

public enum CombatTextType
{
    Normal,
    Heal,
    Evade,
}

/// <summary>
/// PvP modes. Sent by name (PVP3, PVP5, PVP8, Ladder, Rating for the rating ranking).
/// </summary>
public enum PvPType
{
    PVP3,
    PVP5,
    PVP8,
    Ladder,
    Rating,
}

#endregion

#region User interface

/// <summary>
/// Main menus. The value is the index into UIManager.mainMenuButtons and mainMenus.
/// </summary>
public enum GameMenu
{
    Stat = 0,
    Skill = 1,
    Inventory = 2,
    PvP = 3,
    Camp = 4,
    Store = 5,
}

public enum PopupType
{
    None,
    GameOver,
    Menu,
    Purchase2,
    Purchase3,
}

public enum PopupAnimationType
{
    Open,
    Close,
}

public enum ConfirmPopupType
{
    AllocateUnit,
    CantAllSlotEmpty,
    ConfirmSynthesis,
    ConfirmUpgrade,
    DailyQuest,
    GameQuit,
    GetRareItem,
    GiftGold,
    GiftItem,
    GiftJewel,
    InventoryIsFull,
    ItemDelete,
    ItemOpen,
    ItemSynthesis,
    ItemUpgrade,
    MagicExtract,
    MagicExtractComplete,
    NeedToLoginToGPGS,
    NeedToUpdate,
    NotEnoughBattleDelay,
    NotEnoughBattlePower,
    NotEnoughHeart,
    NotEnoughRuby,
    NotEnoughUnitCount1,
    NotEnoughUnitCount2,
    NotFoundOpponent,
    Purchased,
    PurchasedBuff,
    SendContact,
    UnallocateUnit,
}

/// <summary>
/// System notices. StartManager shows HaveToDownload and PopupSystem handles GiveUp: one notice
/// (download required, no way back), two names.
/// </summary>
public enum SystemPopupType
{
    ConnectError = 0,
    ServerDown = 1,
    GiveUp = 2,
    HaveToDownload = GiveUp,
    ShallYouDownload = 3,
    Change = 4,
}

/// <summary>
/// The result of comparing the client version with the server's (GameVersion.CompareVersion).
/// </summary>
public enum VersionCompareResultType
{
    Ok,
    Error,
    HaveToDownload,
    ShallYouDownload,
    Change,
}

public enum GameTooltipType
{
    Custom,
    GetItem,
    GiftBox,
    Pause,
    Restart,
    Skill,
    SkillAutoSet,
    SkillAutoUnset,
}

public enum TooltipDirection
{
    Up,
    Down,
    Left,
    Right,
}

public enum SwipeDirection
{
    Left,
    Right,
}

/// <summary>
/// Unity layers; the value is the layer index (go.layer = (int)UI, mask 1 << (int)Popup). Popup is 8;
/// UI is Unity's built-in UI layer 5 (chosen). PopupSystem uses layer 9 by number.
/// </summary>
public enum LayerType
{
    UI = 5,
    Popup = 8,
}

/// <summary>
/// Prefab folders for Util.CreateGameObject.
/// </summary>
public enum GamePrefabType
{
    UI,
    Unit,
    Bullet,
}

#endregion
