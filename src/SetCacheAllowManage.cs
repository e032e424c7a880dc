/*
 * Runs the single panel that edits which items a warehouse's cache boxes refuse. Start clears the
 * paste buffer, builds one toggle row per item class and one filter button per item-type string,
 * then hides the panel. OnOpenPanel later shows the panel for a WareHouse and loads the first
 * cache box's list into the toggles. A toggle that is on means allowed, and GetChooseAllowList
 * turns the unchecked rows into the not-allowed name list used by ensure, copy and the
 * all-warehouse action. Filtering only shows or hides rows and never changes toggles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetCacheAllowManage : MonoSingletonBase<SetCacheAllowManage>
{
    public GameObject setCacheAllowObj;
    public GameObject setCacheAllowShowItemPrefab;
    public Transform setCacheAllowGridTrans;
    public WareHouse wareHouse;
    public Button copyBtn;
    public Button pasteBtn;
    /// <summary>
    /// Row references are kept in creation order; every toggle read and bulk change goes through
    /// this list.
    /// </summary>
    List<SetCacheAllowShowItem> setCacheAllowShowItemList = new List<SetCacheAllowShowItem>();

    public Transform allBtnGridTrans;

    bool isShowPanel = false;
    /// <summary>
    /// Visibility is switched through the CanvasGroup rather than SetActive, so the rows and their
    /// toggle states stay in place while the panel is hidden.
    /// </summary>
    public bool IsShowPanel
    {
        get => isShowPanel;
        set
        {
            isShowPanel = value;
            if (IsShowPanel == true)
            {
                setCacheAllowObj.GetComponent<CanvasGroup>().alpha = 1;
                setCacheAllowObj.GetComponent<CanvasGroup>().interactable = true;
                setCacheAllowObj.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                setCacheAllowObj.GetComponent<CanvasGroup>().alpha = 0;
                setCacheAllowObj.GetComponent<CanvasGroup>().interactable = false;
                setCacheAllowObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }
    /// <summary>
    /// 被复制的不允许单子
    /// </summary>
    List<string> notAllowList;

    /// <summary>
    /// Acts as the copy buffer: null disables the paste button and greys it, and any list enables
    /// it.
    /// </summary>
    public List<string> NotAllowList
    {
        get => notAllowList;
        set
        {
            notAllowList = value;
            if (NotAllowList == null)
            {
                pasteBtn.enabled = false;
                pasteBtn.GetComponent<Image>().color = Color.gray;
            }
            else
            {
                pasteBtn.enabled = true;
                pasteBtn.GetComponent<Image>().color = Color.white;
            }
        }
    }

    /// <summary>
    /// Setting NotAllowList to null first puts the paste button in its disabled state before
    /// anything is copied.
    /// </summary>
    private void Start()
    {
        NotAllowList = null;
        InitItemGrid();
        InitItemBtn();
        IsShowPanel = false;
    }


    public void InitItemBtn()
    {
        List<string> itemStrList = MonoSingletonBase<ItemManage>.Instance.TryGetItemStrs();

        for (int i = 0; i < itemStrList.Count; i++)
        {
            GameObject show = Instantiate(MonoSingletonBase<GameManage>.Instance.allowItemTypeBtnPrefab, allBtnGridTrans);
            show.GetComponent<AllowItemTypeButton>().ItemName = itemStrList[i];
        }
    }
    public void InitItemGrid()
    {
        // Rows are only built when itemClassList has entries; a null or empty list leaves the
        // panel without rows.
        List<Item> itemList = MonoSingletonBase<GameManage>.Instance.itemClassList;
        if (itemList != null && itemList.Count > 0)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                GameObject show = Instantiate(setCacheAllowShowItemPrefab, setCacheAllowGridTrans);
                show.GetComponent<SetCacheAllowShowItem>().Item = itemList[i];
                setCacheAllowShowItemList.Add(show.GetComponent<SetCacheAllowShowItem>());
            }
        }
    }

    /// <summary>
    /// 获取选择的允许列表
    /// </summary>
    public List<string> GetChooseAllowList()
    {
        // Despite the method name, the result holds the names of unchecked rows, that is, the
        // items not allowed. With row A on and row B off, it returns just B. Null rows are
        // skipped.
        List<string> notAllowList = new List<string>();
        for (int i = 0; i < setCacheAllowShowItemList.Count; i++)
        {
            SetCacheAllowShowItem show = setCacheAllowShowItemList[i];
            if (show != null)
            {
                if (show.chooseToggle.isOn == false)
                {
                    notAllowList.Add(show.Item.ItemName);
                }
            }
        }
        return notAllowList;
    }
    /// <summary>
    /// 设置允许列表
    /// </summary>
    public void SetChooseAllowList(List<string> notAllowList)
    {

        // Each row is first set to allowed, then turned off if its name appears in notAllowList,
        // which must not be null. A list holding B leaves A on and B off.
        for (int i = 0; i < setCacheAllowShowItemList.Count; i++)
        {
            SetCacheAllowShowItem show = setCacheAllowShowItemList[i];
            if (show != null)
            {
                show.chooseToggle.isOn = true;
                for (int j = 0; j < notAllowList.Count; j++)
                {
                    if (show.Item != null && notAllowList[j] == show.Item.ItemName)
                    {
                        show.chooseToggle.isOn = false;
                    }

                }
            }
        }
    }

    /// <summary>
    /// 点击确定修改
    /// </summary>
    public void OnClickEnsure()
    {
        List<string> notAllowList = GetChooseAllowList();
        if (wareHouse != null)
        {
            // Every cache box of the chosen warehouse receives the same list instance.
            for (int i = 0; i < wareHouse.cacheBoxeList.Count; i++)
            {
                wareHouse.cacheBoxeList[i].NotAllowItems = notAllowList;
            }
        }
        IsShowPanel = false;
    }
    /// <summary>
    /// 一键修改所有建筑允许列表
    /// </summary>
    public void OnClickAllEnsure()
    {
        List<string> notAllowList = GetChooseAllowList();
        // The list is taken before the dialog opens, so later toggle changes do not affect it.
        // Confirming applies it to all rooms through FactoryInfoPanel, and cancelling does
        // nothing.
        MessageBox.Show("是否一键设置所有仓库允许列表？", MessageBoxType.ConfirmCancel, () =>
        {
            MonoSingletonBase<FactoryInfoPanel>.Instance.SetAllRoomAllowList(notAllowList);
        }, () =>
        {

        });

        // The panel closes right away, without waiting for the dialog's answer.
        IsShowPanel = false;
    }
    /// <summary>
    /// 点击取消
    /// </summary>
    public void OnClickCancel()
    {
        IsShowPanel = false;
    }

    public void OnOpenPanel(WareHouse _wareHouse)
    {
        IsShowPanel = true;
        wareHouse = _wareHouse;
        // The first cache box stands for the whole warehouse; with no boxes, the toggles keep
        // whatever state they last had.
        if (wareHouse != null && wareHouse.cacheBoxeList.Count > 0)
        {
            List<string> notAllowItems = wareHouse.cacheBoxeList[0].NotAllowItems;
            SetChooseAllowList(notAllowItems);
        }
    }
    public void OnClickCopy()
    {
        List<string> notAllowList = GetChooseAllowList();

        // Storing a non-null list here enables the paste button.
        NotAllowList = notAllowList;
    }
    public void OnClickPaste()
    {
        if (NotAllowList != null)
        {
            SetChooseAllowList(NotAllowList);
        }
    }

    /// <summary>
    /// Sets every row, hidden or not, to the same allowed state.
    /// </summary>
    public void OnClickSetAllItemAllow(bool isAllow)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        for (int i = 0; i < setCacheAllowShowItemList.Count; i++)
        {
            setCacheAllowShowItemList[i].chooseToggle.isOn = isAllow;
        }
    }

    public void OnClickSetItemTypeAllow(string filterStr, bool isAllow)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        // The label 全部 applies to all rows; any other string is turned into an item type, and only
        // rows of that type change.
        if (filterStr == "全部")
        {
            for (int i = 0; i < setCacheAllowShowItemList.Count; i++)
            {
                setCacheAllowShowItemList[i].chooseToggle.isOn = isAllow;
            }

        }
        else
        {
            ItemTypeEnum itemType = MonoSingletonBase<ItemManage>.Instance.TryGetItemType(filterStr);
            for (int i = 0; i < setCacheAllowShowItemList.Count; i++)
            {
                if (setCacheAllowShowItemList[i].Item.ItemType == itemType)
                {
                    setCacheAllowShowItemList[i].chooseToggle.isOn = isAllow;
                }
            }
        }
    }
    /// <summary>
    /// 过滤
    /// </summary>
    public void OnClickFilter(Button button)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);

        // Every button with an Image in the grid is reset to white, so only the clicked one stays
        // grey as the active filter.
        foreach (Transform item in allBtnGridTrans)
        {
            if (item.GetComponent<Image>() != null)
            {
                item.GetComponent<Image>().color = Color.white;
            }
        }

        button.GetComponent<Image>().color = Color.gray;
        // The filter key is the button's child label, so it must be 全部 or a string that
        // TryGetItemType understands.
        string filterStr = button.GetComponentInChildren<Text>().text;
        SetFilter(filterStr);
    }
    void SetFilter(string filterStr)
    {
        if (filterStr == "全部")
        {
            for (int i = 0; i < setCacheAllowShowItemList.Count; i++)
            {
                SetOptionItemActive(setCacheAllowShowItemList[i], true);
            }

        }
        else
        {
            // All rows are shown first, then rows whose ItemType differs are hidden. Toggles are
            // untouched, so hidden rows still count in GetChooseAllowList.
            ItemTypeEnum itemType = MonoSingletonBase<ItemManage>.Instance.TryGetItemType(filterStr);
            for (int i = 0; i < setCacheAllowShowItemList.Count; i++)
            {
                SetOptionItemActive(setCacheAllowShowItemList[i], true);
            }
            for (int i = 0; i < setCacheAllowShowItemList.Count; i++)
            {
                if (setCacheAllowShowItemList[i].Item.ItemType == itemType)
                {
                    SetOptionItemActive(setCacheAllowShowItemList[i], true);
                }
                else
                {
                    SetOptionItemActive(setCacheAllowShowItemList[i], false);
                }
            }
        }
    }
    void SetOptionItemActive(SetCacheAllowShowItem optionItem, bool isActive)
    {
        // Null entries are skipped.
        if (optionItem != null)
        {
            optionItem.gameObject.SetActive(isActive);
        }
    }
}
