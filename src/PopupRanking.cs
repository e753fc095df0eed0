using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ranking lists: the current or previous season ladder and the PvP 3:3, 5:5 and 8:8 ratings, for
/// all players (global) or those of the player's language (local). Rows arrive asynchronously
/// through LoadRankingListEvent after WWWManager.ShowRankingList.
/// </summary>
public class PopupRanking : SingletonMono<PopupRanking>
{
    public UIGrid grid;
    public UILabel title;
    public UILabel selectLabel;
    public UIPopupList popupList;
    public UILabel globalLabel;
    public UILabel localLabel;

    private PvPType pvpType = PvPType.Rating;
    private bool previousSeason;
    private bool global = true;

    #region Public Methods
    public void Show()
    {
        SingletonMono<UIManager>.Instance.UpdateUIFont();
        title.text = Locale.Text("Ranking");
        selectLabel.text = Locale.Text("Select:");
        globalLabel.text = Locale.Text("Gloabl");
        localLabel.text = Locale.Text("Local");

        List<string> list = new List<string>();
        list.Add(Locale.Text("Current Season Ladder Ranking"));
        list.Add(Locale.Text("Previous Season Ladder Ranking"));
        list.Add(Locale.Text("PvP 3:3 Ranking"));
        list.Add(Locale.Text("PvP 5:5 Ranking"));
        list.Add(Locale.Text("PvP 8:8 Ranking"));
        popupList.items = list;
        popupList.value = Locale.Text("Current Season Ladder Ranking");

        pvpType = PvPType.Rating;
        previousSeason = false;
        global = true;

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupRanking/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
        LoadList();
    }

    public void Close()
    {
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupRanking/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
    }

    /// <summary>
    /// The list selector's change handler: the selected text picks the ranking kind.
    /// </summary>
    public void OnChangeRankingType()
    {
        string value = popupList.value;
        previousSeason = value == Locale.Text("Previous Season Ladder Ranking");
        if (value == Locale.Text("PvP 3:3 Ranking")) pvpType = PvPType.PVP3;
        else if (value == Locale.Text("PvP 5:5 Ranking")) pvpType = PvPType.PVP5;
        else if (value == Locale.Text("PvP 8:8 Ranking")) pvpType = PvPType.PVP8;
        else pvpType = PvPType.Rating;
        LoadList();
    }

    public void OnClickGlobal()
    {
        global = true;
        LoadList();
    }

    public void OnClickLocal()
    {
        global = false;
        LoadList();
    }

    /// <summary>
    /// Callback from WWWManager. Builds one RankingItem per entry, then loads all portraits in a
    /// single call.
    /// </summary>
    public void LoadRankingListEvent(List<UserRankingData> rankingList)
    {
        List<RankingItem> itemList = new List<RankingItem>();
        for (int i = 0; i < rankingList.Count; i++)
        {
            GameObject go = Util.CreateGameObject(GamePrefabType.UI, "RankingItem");
            go.transform.parent = grid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = Vector3.zero;
            go.name = "Item" + i;
            go.layer = (int)LayerType.Popup;

            RankingItem item = go.GetComponent<RankingItem>();
            item.SetData(rankingList[i], pvpType, global);
            itemList.Add(item);
        }

        grid.Reposition();
        SingletonMono<WWWManager>.Instance.LoadImages(itemList);
        Invoke("SetFocus", 0.4f);
    }
    #endregion

    /// <summary>
    /// Clears the grid and asks for the selected list. The local list is asked with the player's
    /// language name, the one LoadData sends. Season 1 has no previous season, so that list stays
    /// empty.
    /// </summary>
    private void LoadList()
    {
        Util.DestroyChild(grid.transform);

        int prevSeason = 0;
        if (previousSeason)
        {
            prevSeason = Singleton<DataManager>.Instance.ladderSeason - 1;
            if (prevSeason <= 0) return;
        }

        string lang = global ? "Global" : DataManager.language.ToString();
        SingletonMono<WWWManager>.Instance.ShowRankingList(pvpType, lang, prevSeason);
    }

    private void SetFocus()
    {
        SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
        Util.SetLayer(GameObject.Find("UI Root").transform, LayerType.UI);
        Util.SetLayer(GameObject.Find("/UI Root/Popup/PopupRanking/Popup").transform, LayerType.Popup);
        SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
    }
}
