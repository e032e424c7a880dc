/*
 * Lists every digging room in a panel shown and hidden through a CanvasGroup. RefreshShow destroys
 * the old rows and creates one DiggingShowItem for each room in FactoryInfoPanel's roomItemList
 * whose RoomType is Digging, keeping the rows in DiggingShowItemList. Each time the panel is
 * shown, the info text is refreshed with the remaining exploitation licence days.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DiggingShowManage : MonoSingletonBase<DiggingShowManage>
{
    public GameObject diggingShowPanel;
    public GameObject diggingShowItemPrefab;
    public Transform diggingGridTrans;
    public Text diggingInfoText;

    private bool isShowPanel = false;
    public bool IsShowPanel
    {
        get { return isShowPanel; }
        set
        {
            isShowPanel = value;

            if (IsShowPanel)
            {
                diggingShowPanel.GetComponent<CanvasGroup>().alpha = 1;
                diggingShowPanel.GetComponent<CanvasGroup>().interactable = true;
                diggingShowPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
                // Licence days are shown rounded to a whole number.
                diggingInfoText.text = "采矿许可证剩余采矿时间：" + MonoSingletonBase<PropertyManage>.Instance.ExploitationLicenseDay.ToString("F0");
            }
            else
            {
                diggingShowPanel.GetComponent<CanvasGroup>().alpha = 0;
                diggingShowPanel.GetComponent<CanvasGroup>().interactable = false;
                diggingShowPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }

    private List<DiggingShowItem> diggingShowItemList = new List<DiggingShowItem>();
    public List<DiggingShowItem> DiggingShowItemList
    {
        get { return diggingShowItemList; }
        set { diggingShowItemList = value; }
    }

    void Start()
    {
        IsShowPanel = false;
        RefreshShow();
        
    }

    // 刷新生成item
    public void RefreshShow()
    {
        // 先删除清空
        RemoveAllDiggingShowItem();

        // 生成
        List<RoomItem> roomItemList = MonoSingletonBase<FactoryInfoPanel>.Instance.roomItemList.FindAll(x => x.RoomType == RoomTypeEnum.Digging);
        // FindAll returns an empty list when no digging rooms exist, so no rows are created.
        if (roomItemList != null && roomItemList.Count > 0)
        {
            for (int i = 0; i < roomItemList.Count; i++)
            {
                DiggingShowItem diggingShowItem = GameObject.Instantiate(diggingShowItemPrefab, diggingGridTrans).GetComponent<DiggingShowItem>();
                // The room is assigned right after Instantiate, before the row's Start runs, so
                // Start reads the room's priority.
                diggingShowItem.roomItem = roomItemList[i];

                DiggingShowItemList.Add(diggingShowItem);
            }
        }
    }

    // 清空所有show item
    public void RemoveAllDiggingShowItem()
    {
        // Destroys every child of the grid, not only rows from the list; Destroy takes effect at
        // the end of the frame, while the list is cleared at once.
        foreach (Transform item in diggingGridTrans)
        {
            Destroy(item.gameObject);
        }
        DiggingShowItemList.Clear();
    }

    void Update()
    {
    }

    public void OnOpenPanel()
    {
        // Each call flips the panel between shown and hidden.
        IsShowPanel = !IsShowPanel;
    }
}
