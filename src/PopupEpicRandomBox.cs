/*
 * Lists every epic equipment item in a grid. Show hides the item tooltip, clears the grid,
 * restarts the loading coroutine and opens the popup. coLoadItem creates one RandomItemInfo entry
 * per item from ItemData and repositions the grid after each one, waiting one frame between
 * entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupEpicRandomBox : SingletonMono<PopupEpicRandomBox>
{
    public UIGrid grid;

    #region Public Methods
    public void Show()
    {
        SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
        Util.DestroyChild(grid.transform);
        StopAllCoroutines(); // an earlier show's loading would add its entries again
        StartCoroutine(coLoadItem());
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupEpicRandomBox/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
    }
    #endregion

    IEnumerator coLoadItem()
    {
        // An empty list leaves the grid empty.
        List<ItemInfo> list = Singleton<ItemData>.Instance.GetItemList(ItemType.Equipment, ItemQuality.Epic);

        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Util.CreateGameObject(GamePrefabType.UI, "RandomItemInfo");
            go.transform.parent = grid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = Vector3.zero;
            go.name = "Item" + i;
            // Entries are placed directly on the Popup layer so they match the open popup.
            go.layer = (int)LayerType.Popup;

            RandomItemInfo item = go.GetComponent<RandomItemInfo>();
            item.SetData(list[i]);

            grid.Reposition();
            // One entry is added per frame: 30 items take 30 frames to appear.
            yield return null;
        }
    }

    public void Close()
    {
        // The tooltip is hidden on close as well as on Show.
        SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupEpicRandomBox/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
    }
}
