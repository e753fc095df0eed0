using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picker over PopupSynthesis: one SynthesisItem row for every other copy of the item in the
/// inventory (Inventory.GetItemList). Clicking a row closes the picker and hands the copy to
/// PopupSynthesis.SetSelectedItem. It sits on top of PopupSynthesis, so opening and closing leave
/// the synthesis popup's focus alone.
/// </summary>
public class PopupSelectItem : SingletonMono<PopupSelectItem>
{
    public UIGrid grid;

    bool isOpen = false;

    #region Public Methods
    public void Show(ItemInfo item)
    {
        Util.DestroyChild(grid.transform);

        List<ItemInfo> list = SingletonMono<Inventory>.Instance.GetItemList(item);
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Util.CreateGameObject(GamePrefabType.UI, "SynthesisItem");
            go.transform.parent = grid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = Vector3.zero;
            go.name = "Item" + i;

            SynthesisItem row = go.GetComponent<SynthesisItem>();
            row.SetData(list[i]);
        }
        grid.Reposition();

        isOpen = true;
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupSelectItem/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open, true);
        SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
        Util.SetLayer(popup.transform.parent, LayerType.Popup);
    }

    /// <summary>
    /// PopupSynthesis.Close calls this whether or not the picker was opened, so a closed picker
    /// does nothing.
    /// </summary>
    public void Close()
    {
        if (!isOpen) return;

        isOpen = false;
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupSelectItem/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close, true);
    }

    public void SetUnselect()
    {
        foreach (Transform child in grid.transform)
        {
            SynthesisItem row = child.GetComponent<SynthesisItem>();
            if (row != null)
            {
                row.SetSelected(false);
            }
        }
    }
    #endregion
}
