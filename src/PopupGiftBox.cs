/*
 * Shows the gift box, filled from a server list. Show clears the grid, asks WWWManager for the
 * gift list, opens the popup and schedules SetFocus. LoadGiftListEvent adds one GiftBoxItem per
 * GiftInfo and schedules focus again. Close cancels any pending focus, closes the popup, hides the
 * tooltip and forces a save of user data to the server.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupGiftBox : SingletonMono<PopupGiftBox>
{
    public UIGrid grid;

    public void Show()
    {
        LoadItem();
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupGiftBox/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
        DoFocus();
    }

    public void LoadItem()
    {
        // The grid is cleared only here. LoadGiftListEvent appends, so a list delivered twice
        // without LoadItem would show twice.
        Util.DestroyChild(grid.transform);
        SingletonMono<WWWManager>.Instance.ShowGiftList(true);
    }

    public void DoFocus()
    {
        // DoFocus can run twice per opening, from Show and after the list loads; SetFocus repeats
        // the same mask and layer changes each time.
        Invoke("SetFocus", 0.4f);
    }

    private void SetFocus()
    {
        // A list that arrives after the box was closed moves no focus to it.
        if (!GameObject.Find("/UI Root/Popup/PopupGiftBox/Popup").activeSelf) return;
        SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
        Util.SetLayer(GameObject.Find("UI Root").transform, LayerType.UI);
        Util.SetLayer(GameObject.Find("/UI Root/Popup/PopupGiftBox/Popup").transform, LayerType.Popup);
        SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
    }

    public void Close()
    {
        // This cancels a pending SetFocus so it does not pause battle play after the box is
        // closed.
        CancelInvoke("SetFocus");
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupGiftBox/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
        SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
        // The save runs on every close, whether or not any gift was changed.
        Singleton<DataManager>.Instance.userData.ForceSaveToServer();
    }

    public void LoadGiftListEvent(List<GiftInfo> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Util.CreateGameObject(GamePrefabType.UI, "GiftBoxItem");
            go.transform.parent = grid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = Vector3.zero;
            go.name = "Item" + i;
            go.layer = (int)LayerType.Popup;
            
            GiftBoxItem item = go.GetComponent<GiftBoxItem>();
            item.SetData(list[i]);

            grid.Reposition();
        }

        // Focus is scheduled again because the new entries arrive after Show's scheduled SetFocus.
        DoFocus();
    }
}
