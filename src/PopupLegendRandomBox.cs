/*
 * Lists legend equipment in one grid and artifact equipment in a second grid. Show clears both
 * grids, hides the tooltip, restarts the loading coroutine and opens the popup. coLoadItem adds
 * one RandomItemInfo per item, one per frame, first for all legend items into grid and then for
 * all artifact items into grid2. Each grid is repositioned after every entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupLegendRandomBox : SingletonMono<PopupLegendRandomBox>
{
    public UIGrid grid;
    public UIGrid grid2;

    #region Public Methods
    public void Show()
    {
        // Both grids are cleared so a repeated Show does not keep entries from the last one.
        Util.DestroyChild(grid.transform);
        Util.DestroyChild(grid2.transform);
        SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
        StopAllCoroutines(); // an earlier show's loading would add its entries again
        StartCoroutine(coLoadItem());
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupLegendRandomBox/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
    }
        #endregion

    IEnumerator coLoadItem()
    {
        List<ItemInfo> list = Singleton<ItemData>.Instance.GetItemList(ItemType.Equipment, ItemQuality.Legend);

        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Util.CreateGameObject(GamePrefabType.UI, "RandomItemInfo");
            go.transform.parent = grid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = Vector3.zero;
            go.name = "Item" + i;
            go.layer = (int)LayerType.Popup;

            RandomItemInfo item = go.GetComponent<RandomItemInfo>();
            item.SetData(list[i]);

            grid.Reposition();
            // Each yield spreads creation over frames: 10 legend items take 10 frames before the
            // artifact list starts.
            yield return null;
        }

        // The artifact list is fetched only after every legend entry exists.
        list = Singleton<ItemData>.Instance.GetItemList(ItemType.Equipment, ItemQuality.Artifact);

        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Util.CreateGameObject(GamePrefabType.UI, "RandomItemInfo");
            go.transform.parent = grid2.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = Vector3.zero;
            // Names restart at Item0 in grid2, so names are unique only within each grid.
            go.name = "Item" + i;
            go.layer = (int)LayerType.Popup;

            RandomItemInfo item = go.GetComponent<RandomItemInfo>();
            item.SetData(list[i]);

            grid2.Reposition();
            yield return null;
        }
    }

    public void Close()
    {
        // The tooltip is hidden on close as well as on Show.
        SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupLegendRandomBox/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
    }
}
