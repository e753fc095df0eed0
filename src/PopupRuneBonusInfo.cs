using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sums the stat bonuses of a player's mounted runes, one line per stat ("Critical +4%"). Rune
/// bonuses apply to every character, which the notice line says.
/// </summary>
public class PopupRuneBonusInfo : SingletonMono<PopupRuneBonusInfo>
{
    public UILabel title;
    public UILabel content;
    public UILabel notice;
    public UILabel buttonLabel;

    #region Public Methods
    public void Show(UserData userData)
    {
        title.text = Locale.Text("Bonus Stat");
        content.text = GetBonusText(GetRunes(userData));
        notice.text = Locale.Text("It applies to all characters.");
        buttonLabel.text = Locale.Text("Confirm");

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupRuneBonusInfo/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
    }

    public void Close()
    {
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupRuneBonusInfo/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
    }
    #endregion

    /// <summary>
    /// The local player's runes are read from the live rune inventory once it is built, since the
    /// loaded list is not updated when runes are mounted or removed; any other player's come from
    /// their loaded data.
    /// </summary>
    List<ItemInfo> GetRunes(UserData userData)
    {
        if (userData == Singleton<DataManager>.Instance.userData && RuneInventory.isInited)
        {
            return SingletonMono<RuneInventory>.Instance.GetItemList();
        }

        return userData.gameRuneInventoryDataList;
    }

    /// <summary>
    /// Lines in StatType order, flat (Add) and ratio (Mul) totals apart; stats no rune gives are
    /// left out, so no runes gives an empty text.
    /// </summary>
    string GetBonusText(List<ItemInfo> runes)
    {
        List<string> lines = new List<string>();

        foreach (StatType statType in Enum.GetValues(typeof(StatType)))
        {
            foreach (IncreaseType increaseType in Enum.GetValues(typeof(IncreaseType)))
            {
                bool found = false;
                float total = 0f;

                for (int i = 0; i < runes.Count; i++)
                {
                    if (runes[i] == null || runes[i].itemType != ItemType.Rune) continue;

                    for (int j = 0; j < runes[i].statList.Count; j++)
                    {
                        if (runes[i].statList[j].statType != statType) continue;
                        if (runes[i].statList[j].increaseType != increaseType) continue;

                        found = true;
                        total += ItemInfo.GetStatAmount(runes[i].statList[j], runes[i].level);
                    }
                }

                if (found)
                {
                    lines.Add(ItemInfo.GetStatText(statType, increaseType, total, true));
                }
            }
        }

        return string.Join("\r\n", lines.ToArray());
    }
}
