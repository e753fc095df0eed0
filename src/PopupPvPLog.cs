/*
 * Shows the player's PvP history. Show clears the grid, opens the popup, schedules SetFocus and
 * requests PvP data for the current user ID. LoadData builds one PvPLogItem per PvPLogData entry,
 * then passes all items to WWWManager.LoadImages and stops the loading indicator. Close cancels
 * any pending focus so battle play is not paused after closing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A plain record of one log entry, which LoadData hands to one PvPLogItem.
/// </summary>
public class PvPLogData
{
    public string userID;
    public string userName;
    public string userPortrait;
    public string pvpType;
    public string date;
    public int rating;
    public bool result;
}

public class PopupPvPLog : SingletonMono<PopupPvPLog>
{
    public UIGrid grid;

    public void Show()
    {
        Util.DestroyChild(grid.transform);
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupPvPLog/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
        Invoke("SetFocus", 0.5f);

        // The request is made after the grid is cleared, so the rows LoadData builds are the only
        // ones shown.
        SingletonMono<WWWManager>.Instance.GetPvPData(Singleton<DataManager>.Instance.GetUserID());
    }

    public void Close()
    {
        // Cancelling keeps a pending SetFocus from changing layers or pausing after the popup has
        // closed.
        CancelInvoke("SetFocus");
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupPvPLog/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
    }

    private void SetFocus()
    {
        SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
        Util.SetLayer(GameObject.Find("UI Root").transform, LayerType.UI);
        Util.SetLayer(GameObject.Find("/UI Root/Popup/PopupPvPLog/Popup").transform, LayerType.Popup);
        SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
    }

    public void LoadData(List<PvPLogData> list)
    {
        // The items are collected so their images can be loaded in one call after every row
        // exists.
        List<PvPLogItem> itemList = new List<PvPLogItem>();
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Util.CreateGameObject(GamePrefabType.UI, "PvPLogItem");
            go.transform.parent = grid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = Vector3.zero;
            go.name = "Item" + i;
            go.layer = (int)LayerType.Popup;

            PvPLogItem item = go.GetComponent<PvPLogItem>();
            item.SetData(list[i]);
            itemList.Add(item);

            grid.Reposition();
        }

        SingletonMono<WWWManager>.Instance.LoadImages(itemList);
        // The loading indicator is stopped only after the rows are built and image loading has
        // started.
        Util.StopLoadingIndicator();
    }
}
