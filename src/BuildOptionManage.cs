/*
 * Builds and drives the panel used to choose a machine for a room. On Start it creates an option
 * item for each machine in GameManage's machine list whose type string is allowed by the current
 * story mode, plus a filter button for each allowed type string, then leaves the panel hidden.
 * OnOpenMachineOption places the panel and remembers the room it serves. OnClickMachine then hands
 * the chosen machine name to that room as a plant room and hides the panel. Filter clicks
 * highlight one button and show or hide option items by type, by unlock state or all together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildOptionManage : MonoSingletonBase<BuildOptionManage>
{
    private bool isShowPanel = false;
    /// <summary>
    /// Visibility goes through the panel's CanvasGroup (alpha, interactable, blocksRaycasts) rather
    /// than SetActive, so the panel and its option items stay active while hidden;
    /// machineOptionPanelObj must carry a CanvasGroup.
    /// </summary>
    public bool IsShowPanel
    {
        get { return isShowPanel; }
        set
        {
            isShowPanel = value;
            if (IsShowPanel)
            {
                machineOptionPanelObj.GetComponent<CanvasGroup>().alpha = 1;
                machineOptionPanelObj.GetComponent<CanvasGroup>().interactable = true;
                machineOptionPanelObj.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                machineOptionPanelObj.GetComponent<CanvasGroup>().alpha = 0;
                machineOptionPanelObj.GetComponent<CanvasGroup>().interactable = false;
                machineOptionPanelObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }

    public GameObject machineOptionPanelObj;//机器设置选项面板

    public Transform machineGridTrans;//机器选项容器
    public Transform allBtnGridTrans;//筛选按钮容器
    public Button unlockedBtn;//已解锁按钮

    /// <summary>
    /// Set only by OnOpenMachineOption; while it is null, OnClickMachine does nothing.
    /// </summary>
    private GameObject roomItem;
    private void Start()
    {
        IsShowPanel = true;

        // 生成选项
        List<string> allowItemTypes = MonoSingletonBase<StoryModeManage>.Instance.TryGetCurrStoryModeAllowItemTypes();
        for (int i = 0; i < MonoSingletonBase<GameManage>.Instance.machineList.Count; i++)
        {
            Machine machine = MonoSingletonBase<GameManage>.Instance.machineList[i].GetComponent<Machine>();
            // The machine's ItemType is turned into its string form through ItemManage so it can
            // be matched against the story mode's allowed type strings.
            if (allowItemTypes.Contains(MonoSingletonBase<ItemManage>.Instance.TryGetItemStr(machine.ItemType)))
            {
                GameObject machineOptionObj = GameObject.Instantiate(MonoSingletonBase<GameManage>.Instance.machineOptionItemPrefab, machineGridTrans);
                machineOptionObj.GetComponent<OptionItem>().Machine = machine;
                // Only allowed machines enter optionItemList, so filtering and ReSetAllOption
                // never touch other machines.
                optionItemList.Add(machineOptionObj.GetComponent<OptionItem>());
            }
        }

        // 生成筛选按钮
        List<string> allTypesStrs = MonoSingletonBase<ItemManage>.Instance.TryGetItemStrs();
        for (int i = 0; i < allTypesStrs.Count; i++)
        {
            if (!allowItemTypes.Contains(allTypesStrs[i])) continue;
            GameObject itemTypeBtnObj = GameObject.Instantiate(MonoSingletonBase<GameManage>.Instance.itemTypeBtnPrefab, allBtnGridTrans);
            itemTypeBtnObj.GetComponent<ItemTypeButton>().ItemName = allTypesStrs[i];
            // itemTypeBtnObj is declared inside the loop body, so each lambda captures its own
            // button and passes that button to OnClickFilter.
            itemTypeBtnObj.GetComponent<Button>().onClick.AddListener(()=> { OnClickFilter(itemTypeBtnObj.GetComponent<Button>()); });
        }
        IsShowPanel = false;
    }

    // 点击机器内容
    public void OnClickMachine(string machineName)
    {
        if (roomItem != null)
        {
            // The room is always set to RoomTypeEnum.Plant, whichever machine was picked.
            roomItem.GetComponent<RoomItem>().TrySetUse(RoomTypeEnum.Plant, machineName);
            IsShowPanel = false;
        }
    }

    // 打开选项panel
    public void OnOpenMachineOption(Vector3 createPos, GameObject _roomItem)
    {
        IsShowPanel = true;
        // Moves this component's own transform, not machineOptionPanelObj directly.
        transform.position = createPos;

        roomItem = _roomItem;
    }

    // 尝试获得需要科技
    public string TryGetNeedTechMachine(string techName)
    {
        // Scans the whole machine list, not only allowed machines, and appends the ItemName of
        // each machine whose NeedTech equals techName, followed by a space. Two matches named A
        // and B give "A B ", and no match gives an empty string.
        if (techName != string.Empty)
        {
            List<GameObject> machineObjs = MonoSingletonBase<GameManage>.Instance.machineList;
            string machineStrs = string.Empty;
            for (int i = 0; i < machineObjs.Count; i++)
            {
                if (machineObjs[i].GetComponent<Machine>().NeedTech == techName)
                {
                    machineStrs += machineObjs[i].GetComponent<Machine>().ItemName + " ";
                }
            }
            return machineStrs;
        }
        return string.Empty;
    }

    private List<OptionItem> optionItemList = new List<OptionItem>();
    /// <summary>
    /// Calls ReSetShow on every created option item in creation order.
    /// </summary>
    public void ReSetAllOption()
    {
        for (int i = 0; i < optionItemList.Count; i++)
        {
            optionItemList[i].ReSetShow();
        }
    }

    // 关闭panel
    public void OnClosePanel()
    {
        // Toggles rather than only hiding, so calling it while hidden shows the panel.
        IsShowPanel = !IsShowPanel;
    }

    // 点击筛选分类
    public void OnClickFilter(Button button)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        // Every child of the filter grid that has an Image is reset to white first, so only the
        // clicked button stays gray.
        foreach (Transform item in allBtnGridTrans)
        {
            if (item.GetComponent<Image>() != null)
                item.GetComponent<Image>().color = Color.white;
        }
        button.GetComponent<Image>().color = Color.gray;
        // The filter key is the text of the first Text found under the button. The two literal
        // labels pick "all" or "unlocked"; any other text is mapped to an ItemTypeEnum.
        string strType = button.GetComponentInChildren<Text>().text;

        if (strType == "全部")
        {
            for (int i = 0; i < optionItemList.Count; i++)
            {
                SetOptionItemActive(optionItemList[i], true);
            }
        }
        else if (strType == "已解锁")
        {
            for (int i = 0; i < optionItemList.Count; i++)
            {
                // Unlocked means the option item's IsUsable flag; items without it are hidden.
                if (optionItemList[i].IsUsable)
                {
                    SetOptionItemActive(optionItemList[i], true);
                }
                else
                {
                    SetOptionItemActive(optionItemList[i], false);
                }
            }
        }
        else
        {
            // 操作itemlist
            ItemTypeEnum itemType = MonoSingletonBase<ItemManage>.Instance.TryGetItemType(strType);

            // 全部重置
            for (int i = 0; i < optionItemList.Count; i++)
            {
                SetOptionItemActive(optionItemList[i], true);
            }
            // 是这个active，否则false
            for (int i = 0; i < optionItemList.Count; i++)
            {
                // Items whose machine type equals the selected type are shown, and every other
                // item is hidden.
                if (optionItemList[i].Machine.ItemType == itemType)
                {
                    SetOptionItemActive(optionItemList[i], true);
                }
                else
                {
                    SetOptionItemActive(optionItemList[i], false);
                }
            }
        }

    }

    // 设置选项物体active
    private void SetOptionItemActive(OptionItem optionItem,bool isActive)
    {
        // Null entries in the list are skipped.
        if (optionItem != null)
        {
            optionItem.gameObject.SetActive(isActive);
        }
    }
}
