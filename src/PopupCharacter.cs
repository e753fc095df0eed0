/*
 * Singleton that runs the character popup: one InventoryCharacter page per purchased character,
 * laid out in a horizontal strip and paged by buttons or swipes. Init must run first, because it
 * caches the objects that IsOpen, Open and ButtonUpdate use. Open builds the pages and subscribes
 * to swipes, and ButtonUpdate is the shared step after any page change. Close resets the
 * inventory, refreshes unit data and unsubscribes. selectedIndex holds the current page and is -1
 * after Close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupCharacter : SingletonMono<PopupCharacter>
{
    /// <summary>
    /// Null until Init runs; IsOpen treats that as closed.
    /// </summary>
    private GameObject popupCharacter;

    private GameObject characterContainer;

    private UIButton btnPrev;
    private UIButton btnNext;

    private List<InventoryCharacter> inventoryCharacterList = new List<InventoryCharacter>();

    /// <summary>
    /// Index into inventoryCharacterList. At -1, both Get methods return null.
    /// </summary>
    private int selectedIndex = -1;
    
    public AnimationCurve animationCurve;

    void Update()
    {
        // Runs on every 30th frame only. It re-applies the UI layer to the popup and keeps the
        // battle paused while the popup is open.
        if (Time.frameCount % 30 != 0) return;
 
        Util.SetLayer(GameObject.Find("/UI Root/Popup/PopupCharacter").transform, LayerType.UI);
        if (IsOpen())
        {
            SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
        }
    }

    public void Init()
    {
        popupCharacter = GameObject.Find("/UI Root/Popup/PopupCharacter");
        characterContainer = popupCharacter.transform.Find("Popup/Characters").gameObject;
        btnPrev = popupCharacter.transform.Find("Popup/BtnPrev").gameObject.GetComponent<UIButton>();
        btnNext = popupCharacter.transform.Find("Popup/BtnNext").gameObject.GetComponent<UIButton>();
    }

    public bool IsOpen()
    {
        if (popupCharacter == null)
        {
            return false;
        }
        return popupCharacter.activeSelf;
    }

    public void Open()
    {
        // Returning here when already open also stops the swipe handler from being subscribed
        // twice.
        if (IsOpen()) { return; }
        SingletonMono<ItemTooltip>.Instance.DisapearTooltip();

        this.inventoryCharacterList.Clear();

        GameObject popup = GameObject.Find("/UI Root/Popup/PopupCharacter/Popup");
        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open, true);
        // Old pages are destroyed, and the list was cleared above, so a reopen starts from
        // nothing.
        Util.DestroyChild(characterContainer, false);
        
        List<CharacterData> purchasedCharacterList = Singleton<DataManager>.Instance.GetPurchasedCharacterList();
        GameObject pivot = null;
        for (int i = 0; i < purchasedCharacterList.Count; i++)
        {
            CharacterData data = purchasedCharacterList[i];
            GameObject characterObject = Util.CreateGameObject(GamePrefabType.UI, "InventoryCharacter");        //inventory 생성
            characterObject.name = "InventoryCharacter" + i.ToString();

            characterObject.transform.parent = characterContainer.transform;
            characterObject.transform.localScale = new Vector3(1, 1, 1);

            // Page 0 is the pivot. Each later page is anchored to page 0's left edge at 682 * i,
            // so page 2 sits at 1364 and moving page 0 moves the whole strip.
            if (i == 0)
            {
                pivot = characterObject;
            }
            else
            {
                UIWidget widget = characterObject.AddComponent<UIWidget>();
                widget.SetAnchor(pivot.transform);
                widget.leftAnchor.SetHorizontal(pivot.transform, 682 * i);
            }

            InventoryCharacter charInventory = characterObject.GetComponent<InventoryCharacter>();
            charInventory.SetCharacterData(data);

            // The page whose data matches DataManager's selected character becomes current. If
            // none matches, selectedIndex keeps its previous value.
            if (Singleton<DataManager>.Instance.GetSelectedCharacterData() == data)
            {
                this.selectedIndex = i;
            }

            inventoryCharacterList.Add(charInventory);
        }
        // The strip is moved by 682 per index, the page spacing, so the selected page is centred.
        inventoryCharacterList[0].transform.localPosition = new Vector3(-selectedIndex * 682, 0, 0);

        ButtonUpdate();

        GetCurrentInventoryCharacter().SetSuitableItems();
        GetCurrentInventoryCharacter().SetUnselectItems();

        // Close removes this handler. A new delegate to the same method on the same object
        // compares equal, so the removal matches.
        DeviceManager.wipeEvent += new WipeEventHandler(DeviceManager_wipeEvent);
    }

    void DeviceManager_wipeEvent(SwipeDirection direction)
    {
            // A left swipe goes to the previous page and a right swipe to the next.
            if (direction == SwipeDirection.Left)
            {
                this.OnClickPrevCharacter();
            }
            else if (direction == SwipeDirection.Right)
            {
                this.OnClickNextCharacter();
            }
    }

    /// <summary>
    /// Both paging methods stop at the ends of the list. On a move they refresh through
    /// ButtonUpdate and hide the tooltip.
    /// </summary>
    public void OnClickPrevCharacter()
    {
        if (selectedIndex > 0)
        {
            selectedIndex--;
            ButtonUpdate();
            SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
        }
    }

    public void OnClickNextCharacter()
    {
        if (selectedIndex + 1 < inventoryCharacterList.Count)
        {
            selectedIndex++;
            ButtonUpdate();
            SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
        }
    }

    /// <summary>
    /// Shared refresh after a page change. It resets the inventory highlights and buttons and
    /// re-marks the new page's slots for the item selected in Inventory, or marks all slots
    /// suitable if none is selected. It then shows the arrows and slides the strip.
    /// </summary>
    private void ButtonUpdate()
    {
        btnPrev.gameObject.SetActive(false);
        btnNext.gameObject.SetActive(false);

        SingletonMono<Inventory>.Instance.SetSuitableItems();
        SingletonMono<Inventory>.Instance.SetButtonsDisable();

        GetCurrentInventoryCharacter().SetUnselectItems();
        if (SingletonMono<Inventory>.Instance.selectedSlot != null)
        {
            GetCurrentInventoryCharacter().SelectSuitableItem(SingletonMono<Inventory>.Instance.selectedSlot.GetItem());
        }
        else
        {
            GetCurrentInventoryCharacter().SetSuitableItems();
        }

        for (int i = 0; i < inventoryCharacterList.Count; i++)
        {
            // With 3 pages, index 0 shows only Next, index 1 shows both and index 2 shows only
            // Prev.
            if (i == selectedIndex)
            {
                if (i > 0)
                {
                    btnPrev.gameObject.SetActive(true);
                }

                if (i < inventoryCharacterList.Count - 1)
                {
                    btnNext.gameObject.SetActive(true);
                }


                StartCoroutine(coShowCharacter());
            }
        }
    }

    private IEnumerator coShowCharacter()
    {

        // Tweens page 0 to -682 * selectedIndex over 0.4 s; index 2 gives x = -1364.
        Vector3 destPos = new Vector3(-selectedIndex * 682, 0, 0);
        GameObject pivot = inventoryCharacterList[0].gameObject;
        TweenPosition tween = TweenPosition.Begin(pivot, 0.4f, destPos);
        // The easing comes from the inspector-set animationCurve.
        tween.animationCurve = animationCurve;

        // The coroutine ends after one frame; the tween then runs on its own.
        yield return null;
    }

    /// <summary>
    /// Returns null before a page is chosen, or if the index is past the end of the list.
    /// </summary>
    public CharacterData GetCurrentCharacterData()
    {
        if (selectedIndex == -1) return null;
        if (selectedIndex > inventoryCharacterList.Count - 1) return null;
        return inventoryCharacterList[selectedIndex].GetCharacterData();
    }

    public InventoryCharacter GetCurrentInventoryCharacter()
    {
        if (selectedIndex == -1) return null;
        if (selectedIndex > inventoryCharacterList.Count - 1) return null;
        return inventoryCharacterList[selectedIndex];
    }

    public void Close()
    {
        // Inventory buttons and highlights are reset and unit data refreshed before the battle
        // resumes. Setting selectedIndex to -1 then makes both getters return null until the next
        // Open.
        if (!IsOpen()) { return; }
        SingletonMono<Inventory>.Instance.ResetButtons();
        SingletonMono<UnitManager>.Instance.UpdateUnitsData();
        SingletonMono<ItemTooltip>.Instance.DisapearTooltip();
        SingletonMono<Inventory>.Instance.SetSuitableItems();
        SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
        selectedIndex = -1;
        DeviceManager.wipeEvent -= new WipeEventHandler(DeviceManager_wipeEvent);
        GameObject popup = GameObject.Find("/UI Root/Popup/PopupCharacter/Popup");

        SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close, true);
    }
}
