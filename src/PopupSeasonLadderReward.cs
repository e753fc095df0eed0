using UnityEngine;

/// <summary>
/// Season ladder rewards as the server sent them with the user data (DataManager.ladderSeason,
/// ladderSeasonEndDate, rewardItem, rewardJewel, rewardGold): ranks 1-3 get the reward item,
/// 4-10 the jewels and 11-20 the gold, each bracket with its badge.
/// </summary>
public class PopupSeasonLadderReward : SingletonMono<PopupSeasonLadderReward>
{
    public UILabel title;
    public UILabel remain;
    public UILabel rewardTitle;
    public UILabel badgeTitle;

    public UILabel rank1Label;
    public UILabel rank2Label;
    public UILabel rank3Label;
    public UISprite badge1;
    public UISprite badge2;
    public UISprite badge3;

    public UISprite itemIcon;
    public UILabel itemName;
    public UILabel jewelLabel;
    public UILabel goldLabel;

    #region Public Methods
    public void Show()
    {
        SingletonMono<UIManager>.Instance.UpdateUIFont();
        DataManager dataManager = Singleton<DataManager>.Instance;

        title.text = string.Format("{0} {1}", Locale.Text("Season Ladder"), dataManager.ladderSeason);
        remain.text = string.Empty;
        if (dataManager.ladderSeasonEndDate != string.Empty)
        {
            remain.text = string.Format("{0}: {1}", Locale.Text("Remain"), Util.GetRemainServerDate(dataManager.ladderSeasonEndDate));
        }
        rewardTitle.text = Locale.Text("Reward Item");
        badgeTitle.text = Locale.Text("Badge");

        // The badges are the ones PopupUserInfo shows for these ranks.
        rank1Label.text = Locale.Text("1th-3rd");
        rank2Label.text = Locale.Text("4th-10th");
        rank3Label.text = Locale.Text("11th-20th");
        badge1.spriteName = "HUD_FameMark_01";
        badge2.spriteName = "HUD_FameMark_02";
        badge3.spriteName = "HUD_FameMark_03";

        // Before any user data arrived the reward item is None, which has no catalogue entry.
        ItemInfo item = Singleton<ItemData>.Instance.GetItem(DataManager.rewardItem);
        itemIcon.spriteName = item == null ? string.Empty : item.sprite;
        itemName.text = item == null ? string.Empty : item.GetItemName();
        jewelLabel.text = string.Format(Locale.Text("Jewel {0}ea"), DataManager.rewardJewel);
        goldLabel.text = string.Format(Locale.Text("{0} Gold"), DataManager.rewardGold);

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupSeasonLadderReward/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
    }

    public void Close()
    {
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupSeasonLadderReward/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
    }
    #endregion
}
