/*
 * Models an extractor inside a room that holds a finite remaining stock and moves it, 30 at a
 * time, into an output CacheBox. Start runs Init, which finds the owning RoomItem on the parent
 * and then makes sure a box exists. Every ten seconds Update reports or withdraws an exploit task
 * with TaskQueueManage, depending on the stock left. It also asks for transport when the box is
 * more than a fifth full. Exploit does the actual transfer, and once stock falls below zero the
 * room is destroyed through FactoryInfoPanel.
 */
using UnityEngine;

/// <summary>
/// 挖掘机 挖掘物品
/// </summary>
public class Digging : MonoBehaviour {

    private float refreshTimer;

    /// <summary>
    /// 名称
    /// </summary>
    [SerializeField]
    private string diggingName = "煤矿";

    /// <summary>
    /// 名称
    /// </summary>
    public string DiggingName
    {
        get
        {
            return diggingName;
        }

        set
        {
            // Only a real change is applied; the new name is copied to the box's item name and the
            // room's type display is refreshed.
            if (value != diggingName)
            {
                diggingName = value;
                if (outCacheBox != null)
                {
                    outCacheBox.CurrCacheItems.itemName = diggingName;
                }
                if (belongToRoomObj != null)
                {
                    belongToRoomObj.GetComponent<RoomItem>().SetRoomTypeShow();
                }
            }
        }
    }

    /// <summary>
    /// 总存储量
    /// </summary>
    private float totalStorage = 1000000;

    /// <summary>
    /// 总存储量
    /// </summary>
    public float TotalStorage
    {
        get
        {
            return totalStorage;
        }

        set
        {
            totalStorage = value;
        }
    }

    /// <summary>
    /// 剩余存储量
    /// </summary>
    [SerializeField]
    private float remainStorage = 1000000;

    /// <summary>
    /// 剩余存储量
    /// </summary>
    public float RemainStorage
    {
        get
        {
            return remainStorage;
        }

        set
        {
            remainStorage = value;
            // Only a negative value triggers room destruction, so setting exactly 0 keeps the
            // room; the stored value is clamped to 0 either way.
            if (remainStorage<0)
            {
                remainStorage = 0;
                if (belongToRoomObj != null)
                {
                    MonoSingletonBase<FactoryInfoPanel>.Instance.DestroyRoom(belongToRoomObj.GetComponent<RoomItem>());
                }
            }
        }
    }

    /// <summary>
    /// 开采速度
    /// </summary>
    private float exploitSpeed = 1;

    /// <summary>
    /// 开采速度
    /// </summary>
    public float ExploitSpeed
    {
        get
        {
            return exploitSpeed;
        }

        set
        {
            exploitSpeed = value;
        }
    }

    /// <summary>
    /// 所属的房间
    /// </summary>
    [SerializeField]
    private GameObject belongToRoomObj;

    /// <summary>
    /// 产出的储物箱 
    /// </summary>
    [SerializeField]
    private CacheBox outCacheBox;

    /// <summary>
    /// 产出的储物箱 
    /// </summary>
    public CacheBox OutCacheBox
    {
        get
        {
            return outCacheBox;
        }

        set
        {
            outCacheBox = value;
        }
    }

    void Start () {
        Init();
	}
	
	// Update is called once per frame
	void Update () {
        refreshTimer += Time.deltaTime;
        // Runs once per ten seconds of scaled time, not every frame.
        if (refreshTimer > 10)//十秒刷新
        {
            refreshTimer = 0;
            if (belongToRoomObj != null)
            {
                RoomItem roomItem = belongToRoomObj.GetComponent<RoomItem>();
                if (RemainStorage > 0)
                {
                    MonoSingletonBase<TaskQueueManage>.Instance.TryReportSpecialTask(roomItem, TaskItem.taskItemTypeEnum.Exploit, roomItem.TaskPriority);
                }
                else
                {
                    MonoSingletonBase<TaskQueueManage>.Instance.TryRemoveSpecialTask(roomItem, TaskItem.taskItemTypeEnum.Exploit);
                }
                // With the default capacity of 2000, transport is requested once the box holds
                // more than 400 items.
                if (OutCacheBox != null && OutCacheBox.CurrCacheItems.itemNum > OutCacheBox.Accommodation / 5.0f)
                {
                    MonoSingletonBase<TaskQueueManage>.Instance.TryReportTask(roomItem, OutCacheBox, CacheBoxTypeEnum.OutCacheBox, roomItem.TaskPriority);//申请搬运产物
                }
            }
        }
	}

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        // Fills belongToRoomObj from the parent only when the inspector left it empty and the
        // parent has a RoomItem.
        if (belongToRoomObj==null && transform.parent!=null && transform.parent.GetComponent<RoomItem>() != null)
        {
            belongToRoomObj = transform.parent.GetComponent<RoomItem>().gameObject;
        }
        CheckCacheBox();
    }

    /// <summary>
    /// 不存在则生成一个储存物品的箱子
    /// </summary>
    public void CheckCacheBox()
    {
        //检查储存物品的箱子
        if (OutCacheBox == null)
        {
            // The box is created at this object's position as its child, named after the current
            // DiggingName, typed as an output box, emptied and given a capacity of 2000.
            GameObject cacheBoxObj = GameObject.Instantiate(MonoSingletonBase<GameManage>.Instance.cacheBoxPrefab, transform.position, Quaternion.identity, this.transform);//生成一个存储物品用的箱子
            cacheBoxObj.GetComponent<CacheBox>().CurrCacheItems.itemName = DiggingName;
            cacheBoxObj.GetComponent<CacheBox>().CacheBoxType = CacheBoxTypeEnum.OutCacheBox;
            cacheBoxObj.GetComponent<CacheBox>().CurrCacheItems.itemNum = 0;
            cacheBoxObj.GetComponent<CacheBox>().Accommodation = 2000;
            OutCacheBox = cacheBoxObj.GetComponent<CacheBox>();
        }
    }

    /// <summary>
    /// 挖矿
    /// </summary>
	public bool Exploit()
    {
        // Succeeds only when stock remains and the box has more than 30 free slots: with capacity
        // 2000, 1969 held passes (1999 < 2000) but 1970 fails. A stock of 10 still yields 30 items
        // and drives RemainStorage to -20, which the setter clamps to 0 while it destroys the
        // room.
        if (RemainStorage > 0 && OutCacheBox != null && OutCacheBox.CurrCacheItems.itemNum + 30 < OutCacheBox.Accommodation)
        {
            RemainStorage -= 30;
            OutCacheBox.CurrCacheItems.itemNum += 30;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 尝试获取产出缓存物品栏信息
    /// </summary>
    /// <returns></returns>
    public string TryGetOutCacheStr()
    {
        if (OutCacheBox != null)
        {
            // Gives the item name, an "x", then the count; the result is an empty string when no
            // box exists.
            return OutCacheBox.CurrCacheItems.itemName + "x" + OutCacheBox.CurrCacheItems.itemNum;
        }
        return string.Empty;
    }

}
