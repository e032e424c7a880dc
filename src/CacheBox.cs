/*
 * Manages one storage box's displayed item and its registration with the TaskQueueManage
 * singleton. Start finds the parent RoomItem, registers the box when IsReport is set and starts a
 * coroutine. While the panel is shown, Update refreshes about every three seconds by copying
 * CurrCacheItems into ChangeItemName and ChangeItemNum, whose setters redraw the icon and texts.
 * For type 3 boxes, both the coroutine and a newly assigned NotAllowItems list report an
 * OutCacheBox task when the held item is not allowed. OnDestroy unregisters the box.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CacheBox : MonoBehaviour
{

    public float Accommodation {
        get { return accommodation; }
        set { accommodation = value; }
    }
    [SerializeField] private float accommodation;
    /// <summary>
    /// 当前缓存物品
    /// </summary>
    public ProductionMaterial CurrCacheItems {
        get { return currCacheItems; }
        set {
            currCacheItems = value;
        }
    }
    //是否显示面板（缓存箱）
    [SerializeField]
    private bool isShowPanel;

    public bool IsShowPanel {
        get { return isShowPanel; }
        set {
            isShowPanel = value;
        }
    }
    /// <summary>
    /// 当前缓存物品
    /// </summary>
    [SerializeField]
    private ProductionMaterial currCacheItems;

   private float appointNum;

    /// <summary>
    /// 更新时缓存物品
    /// </summary>
   private float changeItemNum;

    /// <summary>
    /// 更新时缓存物品
    /// </summary>
    private string changeItemName = string.Empty;

    /// <summary>
    /// 预显示面板
    /// </summary>
    public GameObject  cacheBoxObj;

    public Text itemNameText;
    public Text itemNumText;
    public SpriteRenderer itemIcon;

    [SerializeField] private int cacheBoxType = CacheBoxTypeEnum.InCacheBox; //类型：1缓存箱 2取货箱 3放货箱
    [SerializeField] private bool isReport=true;//是否向任务汇报

    /// <summary>
    /// 更新和检测时间
    /// </summary>
    private float timer;
    private float checkAllowtimer;
    private float refreshTimer = 2;
    /// <summary>
    /// Redraws only when the name changes, and the redraw runs before the field is updated;
    /// SetCacheBoxShow reads the count from CurrCacheItems, not from ChangeItemNum.
    /// </summary>
    public string ChangeItemName {
        get { return changeItemName;}
        set {
            if (value != ChangeItemName)
            {
                SetCacheBoxShow(value);
            }
            changeItemName = value;
        }
    }
    public float ChangeItemNum {
        get { return changeItemNum;}
        set {
            // Text is rewritten only for a changed count with a shown panel and a non-empty item
            // name, and CurrCacheItems must be non-null; the count prints with no decimals, so 3.6
            // shows as x4.
            if (value != ChangeItemNum && CurrCacheItems.itemName != string.Empty && IsShowPanel == true)
                {
                itemNameText.text= CurrCacheItems.itemName;
                itemNumText.text = "x" + value.ToString("F0");
            }
            changeItemNum = value;
        }
    }

    public int CacheBoxType {
        get { return cacheBoxType; }
        set {
            // TaskQueueManage is told of the new type while cacheBoxType still holds the old one;
            // assigning the same value skips the call.
            if (value != CacheBoxType)
            {
                 MonoSingletonBase<TaskQueueManage>.Instance.TrySetCacheBoxType(this,value);
            }
            cacheBoxType = value;
        }
    }
    public bool IsReport {
        get { return isReport; }
        set {
            isReport = value;
            // Each assignment of true reports the box again under its current type, even if it was
            // already true; assigning false makes no call.
            if (IsReport == true)
            {
                 MonoSingletonBase<TaskQueueManage>.Instance.TryReportCacheBox(this,CacheBoxType);
            }
        }
    }

    public RoomItem BelongToRoomItem { get => belongToRoomItem; set => belongToRoomItem = value; }
    public float AppointNum { get => appointNum; set => appointNum = value; }

    private RoomItem belongToRoomItem;

    private List<string> notAllowItems= new List<string>();
    public List<string> NotAllowItems {
        get { return notAllowItems; }
        set {
            // Assigning null leaves an empty list, so IsAllowItem can call Contains. A new list is
            // checked at once: if the panel is shown, the box is type 3 and it holds a positive
            // count of an item the list now forbids, an OutCacheBox task is reported at the room's
            // priority.
            if (notAllowItems != value)
            {
                notAllowItems = value;
                if (NotAllowItems==null)
                {
                    notAllowItems = new List<string>();
                }
                else
                {
                    if (IsShowPanel == true && CacheBoxType == 3 && CurrCacheItems.itemName != string.Empty && CurrCacheItems.itemNum > 0)
                    {
                        if (IsAllowItem(CurrCacheItems.itemName) == false)
                        {
                            if (MonoSingletonBase<TaskQueueManage>.Instance != null)
                            {
                                if (BelongToRoomItem == null)
                                {
                                    // The parent RoomItem is looked up here if Start has not yet
                                    // run, because the task report needs it.
                                    BelongToRoomItem = GetComponentInParent<RoomItem>();
                                }
                                MonoSingletonBase<TaskQueueManage>.Instance.TryReportTask(BelongToRoomItem, this, CacheBoxTypeEnum.OutCacheBox, BelongToRoomItem.TaskPriority);
                            }
                        }
                    }
                }
            }
        }
    }

    void Start()
    {
        BelongToRoomItem = GetComponentInParent<RoomItem>();
        if (CurrCacheItems!=null)
        {
            SetCacheBoxShow(CurrCacheItems.itemName);
        }
        if (IsReport == true)
        {
            MonoSingletonBase<TaskQueueManage>.Instance.TryReportCacheBox(this,CacheBoxType);
        }
        StartCoroutine(UpdateCoroutine());
    }

    void Update()
    {
        SetShow();
    }


    void OnDestroy()
    {
        if (MonoSingletonBase<TaskQueueManage>.Instance!=null)
        {
            MonoSingletonBase<TaskQueueManage>.Instance.TryRemoveCacheBox(this);
        }
    }

    void SetCacheBoxShow(string itemName)
    {
        if (IsShowPanel == true)
        {
            // An empty name clears the texts and makes the icon fully transparent; a name with no
            // sprite keeps the previous sprite and its current alpha.
            if (itemName != string.Empty)
            {
                Sprite itemSprite = MonoSingletonBase<ItemManage>.Instance.TryGetItemSprite(itemName);
                if (itemSprite != null)
                {
                    itemIcon.sprite = itemSprite;
                    itemIcon.color = new Color(1, 1, 1, 1);
                }
                itemNameText.text = itemName;
                itemNumText.text = "x" + CurrCacheItems.itemNum;
            }
            else
            {
                itemNameText.text = "空";
                itemNumText.text = string.Empty;
                itemIcon.color = new Color(1, 1, 1, 0);
            }
        }

    }


    /// <summary>
    /// 更新协程
    /// </summary>
    /// <returns></returns>
    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            // Each wait is drawn anew between 10 and 15 seconds; unlike the NotAllowItems check,
            // this one runs whether or not the panel is shown.
            yield return new WaitForSeconds(Random.Range(10f, 15f));
            if (CacheBoxType == 3 && CurrCacheItems.itemName != string.Empty && CurrCacheItems.itemNum > 0 )
            {if (IsAllowItem(CurrCacheItems.itemName) == false)
                {
                    MonoSingletonBase<TaskQueueManage>.Instance.TryReportTask(BelongToRoomItem, this, CacheBoxTypeEnum.OutCacheBox, BelongToRoomItem.TaskPriority);
                }
            }
         }
    }
    void CheckNoneCacheBox()
    {
        if (CacheBoxType == 3)
        {
            if (CurrCacheItems.itemName != string.Empty && CurrCacheItems.itemNum == 0)
            {
                // timer counts checks, not seconds: SetShow calls this about every 3 seconds, so
                // the name is cleared on the 21st consecutive zero-count check, roughly 63 seconds
                // on; any other state resets the count.
                timer++;
                if (timer > 20)
                {
                    CurrCacheItems.itemName = string.Empty;
                }
            }
            else
            {
                timer = 0;
            }
        }
    }
    void SetShow()
    {
        if (IsShowPanel == true)
        {
            refreshTimer += Time.deltaTime;
            // refreshTimer starts at 2, so the first refresh comes after about one second of the
            // panel being shown rather than three.
            if (refreshTimer > 3)
            {
                refreshTimer = 0;
                ChangeItemName = CurrCacheItems.itemName;
                ChangeItemNum = CurrCacheItems.itemNum;

                CheckNoneCacheBox();
            }
        }
    }

    /// <summary>
    /// 是否是接受物品
    /// </summary>
    /// <param name="itemName"></param>
    /// <returns></returns>
    public bool IsAllowItem(string itemName)
    {
       // Everything not on NotAllowItems is allowed, so an empty list accepts every item.
       return !NotAllowItems.Contains(itemName);

    }
    public void SetNotAllow(List<string> notAllowItems)
    {
        NotAllowItems = notAllowItems;
    }
}
