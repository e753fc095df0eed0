/*
 * Shows a character's details in a popup. Show stores the CharacterData, fills the portrait, name,
 * class and bonus-stat labels, starts a coroutine that rebuilds the skill list, and plays the open
 * animation. The coroutine clears skillView, resets its clipping and position, and builds a new
 * vertical UIGrid. After one frame it adds one SkillItemInfo row per skill, then moves input to
 * the popup layer. charData is shared with the coroutine, so Show must set it before SetSkillView
 * runs. Close plays the close animation and raises closePopupEvent.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class PopupCharacterInfo : SingletonMono<PopupCharacterInfo>
{
    public static event CloseEventHandler closePopupEvent;

    public GameObject popup;
    public UISprite portrait;
    public UILabel name;
    public UILabel classInfo;
    public UILabel statBonus;
    public GameObject skillView;

    private CharacterData charData;

    public void Show(CharacterData data)
    {
        charData = data;

        // The label formats are "Class(Type)" and "<localized Bonus Stat>:<bonus text>".
        portrait.spriteName = data.unitPortrait;
        name.text = data.unitName;
        classInfo.text = string.Format("{0}({1})", data.unitClassName, data.unitTypeName);
        statBonus.text = string.Format("{0}:{1}", Locale.Text("Bonus Stat"), data.GetStatBonusText());

        SetSkillView();

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupCharacterInfo/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
    }

    private void SetSkillView()
    {
        StartCoroutine(coSetSkillView());
    }

    private IEnumerator coSetSkillView()
    {
        // The old grid and rows are removed first so that a second Show does not stack two lists.
        Util.DestroyChild(skillView.transform);

        UIPanel panel = skillView.GetComponent<UIPanel>();
        panel.clipOffset = new Vector2(0.0f, -101.32f);
        skillView.transform.localPosition = new Vector3(0.0f, 2.3f, 0.0f);

        GameObject gridObject = new GameObject();
        UIGrid grid = gridObject.AddComponent<UIGrid>();
        gridObject.transform.parent = skillView.transform;
        gridObject.name = "Grid";
        grid.transform.localPosition = new Vector3(21.06f, 0.0f, 0.0f);
        grid.transform.localScale = new Vector3(1, 1, 1);
        grid.cellWidth = 309.56f;
        grid.cellHeight = 85.0f;
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.sorting = UIGrid.Sorting.Alphabetic;
        grid.animateSmoothly = false;
        grid.hideInactive = false;
        yield return null;

        List<SkillDataInfo> list = charData.skillList;
        // A null skill list ends the coroutine here, so the event mask and layer changes at the
        // end are not applied.
        if (list == null)
            yield break;
        
        for(int i = 0; i < list.Count; i++)
        {
            GameObject go = Util.CreateGameObject(GamePrefabType.UI, "SkillItemInfo");
            go.transform.parent = gridObject.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            // Each row starts at y = i * cellHeight, e.g. the third row (i = 2) at 170; Reposition
            // then lays them out by the grid's rules.
            go.transform.localPosition = new Vector3(0.0f, i * grid.cellHeight, 0.0f);
            go.name = "Item" + i;
            SkillItemInfo skillItem = go.GetComponent<SkillItemInfo>();
            skillItem.SetSkillData(list[i]);
            grid.Reposition();
        }

        grid.Reposition();
        // Input is limited to the Popup layer: the whole UI Root goes to UI first, then only the
        // popup field's object goes back to Popup.
        SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
        Util.SetLayer(GameObject.Find("UI Root").transform, LayerType.UI);
        Util.SetLayer(popup.transform, LayerType.Popup);
        yield return null;
    }

    public void Close()
    {
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupCharacterInfo/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
        // The null check is needed because the event has no handlers when no one has subscribed.
        if (closePopupEvent != null) closePopupEvent();
    }
}
