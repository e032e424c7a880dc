/*
 * Holds scene-wide references set in the inspector, such as prefabs and parent transforms, and
 * loads catalogues from Resources when the active scene is named "GameScene". At Awake it fills
 * itemList and itemClassList from material prefabs, machineList from machine prefabs and
 * weaponList from weapon components. It then initialises ItemManage and creates a static pool of
 * ItemMove objects. CreateMoveItem takes objects from that pool and RecycleItemMove returns them,
 * while CreatePickMachineFlagItem instantiates a separate prefab each time. Static cached
 * WaitForSeconds objects are shared by coroutines.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameManage : MonoSingletonBase<GameManage>
{
    /// <summary>
    /// 缓存箱预制体
    /// </summary>
    public GameObject cacheBoxPrefab;

    public GameObject showRoomItemPrefab;

    /// <summary>
    /// 人员展示预制体
    /// </summary>
    public GameObject showPeopleItemPrefab;
    public GameObject forceLinePrefab;

    public Transform forceLineGridTrans;

    /// <summary>
    /// 员工预制体
    /// </summary>
    public GameObject peoplePrefab;

    public Transform peopleGridTrans;

    public Transform createPeoplePosTrans;

    /// <summary>
    /// 预制体
    /// </summary>
    public GameObject wareHousePrefabs;

    public GameObject dormPrefab;

    public GameObject experimentTablePrefab;
    /// <summary>
    /// 挖矿场预制体
    /// </summary>
    public GameObject diggingPrefab;
    /// <summary>
    /// 加工机选项预制体 汉堡机/牛肉加工机/......
    /// </summary>
    public GameObject machineOptionItemPrefab;

    /// <summary>
    /// 加工机 黑客站 种植园 等预制体
    /// </summary>
    public GameObject roomItemPrefab;
   
    /// <summary>
    /// Filled by Init on top of whatever the inspector assigned.
    /// </summary>
    public System.Collections.Generic.List<GameObject> itemList = new List<GameObject>();

    /// <summary>
    /// Only material prefabs that carry an Item component are added here, so its count can be
    /// smaller than itemList's.
    /// </summary>
    public System.Collections.Generic.List<Item> itemClassList = new List<Item>();

    public System.Collections.Generic.List<GameObject> effectTempList = new List<GameObject>();

    public System.Collections.Generic.List<GameObject> machineList = new List<GameObject>();

    /// <summary>
    /// 移动速度
    /// </summary>
    public float moveSpeed = 3.0f;


    public Transform roomItemGridTrans;

    public Transform FindPathRangeTrans;
    /// <summary>
    /// 寻路节点预制体
    /// </summary>
    public GameObject FindPathMovePathNodePrefab;


    /// <summary>
    /// 任务队列 父类
    /// </summary>
    public Transform taskQueueGridTrans;

    /// <summary>
    /// 任务列表显示预制件
    /// </summary>
    public GameObject taskShowItemPrefab;

    /// <summary>
    /// 武器
    /// </summary>
    public List<Weapon> weaponList = new List<Weapon>();


    /// <summary>
    /// 搬运小车
    /// </summary>
    public GameObject transportCartPrefab;

    public Transform transportCartTrans;

    public Transform orderShowGridTrans;

    public GameObject orderShowItemPrefab;


    public GameObject cashFlowItemPrefab;

    public Transform cashFlowGridTrans;

    public Transform companyGridTrans;

    public GameObject companyShowItemPrefab;

    public GameObject bankLoanShowItemPrefab;

    public Transform bankLoanShowGridTrans;

    public Transform bankAppointItemGridTrans;

    public Transform messageBoxTrans;

    public GameObject messageBoxPrefab;

    public Transform marketItemGridTrans;

    public GameObject marketItemPrefab;

    public Transform itemPriceShowItemTrans;

    public GameObject itemPriceShowItemPrefab;

    public GameObject itemTypeBtnPrefab;


    public GameObject allowItemTypeBtnPrefab;

    //定期订单
    public GameObject regularOrderPrefab;

    public Transform regularOrderGridTrans;

    //现金统计
    public GameObject cashStatisticsItemPrefab;

    public Transform cashStatisticsGridTrans;

    /// <summary>
    /// Static, so any class can reach it; it is only created when Init runs in GameScene.
    /// </summary>
    public static ResourcePoolManage resourcePoolManage;

    //移动物品
    public GameObject moveItemPrefab;

    public Transform moveItemGridTrans;

    public GameObject regularOrderDetailItemPrefab;

    public Transform regularOrderDetailItemTrans;

    /// <summary>
    /// 用于生成克重物体 防止在挪动物体时 Item被原物体吞没
    /// </summary>
    public GameObject itemMoveprefab;

    public Transform itemMovePatentTrans;

    /// <summary>
    /// 是否是 由建造机器产生的 物品移动 用于限制
    /// </summary>
    public bool isPickMachineCreateItem;

    void Awake()
    {
        Init();
    }
    void Init()
    {
        // Loading is skipped in every other scene, which leaves the catalogues and the pool
        // untouched there.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name=="GameScene")
        {
            if (itemList == null)
            {
                itemList = new List<GameObject>();
            }
            object[] materialObjList = Resources.LoadAll("Prefabs/materials");
            for (int i = 0; i < materialObjList.Length; i++)
            {
                GameObject itemObj = materialObjList[i] as GameObject;
                itemList.Add(itemObj);
                Item item = itemObj.GetComponent<Item>();
                if (item != null)
                {
                    itemClassList.Add(item);
                }
            }
            object[] machineObjList = Resources.LoadAll("Prefabs/machines");
            for (int j = 0; j < machineObjList.Length; j++)
            {
                machineList.Add(machineObjList[j] as GameObject);
            }
            object[] weaponObjs = Resources.LoadAll("Prefabs/weapons");
            for (int j = 0; j < weaponObjs.Length; j++)
            {
                weaponList.Add(((GameObject)weaponObjs[j]).GetComponent<Weapon>());
            }
            // Runs only after all three catalogues are filled.
            MonoSingletonBase<ItemManage>.Instance.ItemManageInit();

            // Builds the pool from itemMoveprefab under itemMovePatentTrans, passing 200.
            resourcePoolManage = new ResourcePoolManage(itemMoveprefab, itemMovePatentTrans, 200);
        }       
    }


    /// <summary>
    /// 生成移动物体
    /// </summary>
    /// <param name="itemName"></param>
    /// <param name="fromPos"></param>
    /// <param name="toPos"></param>
    public void CreateMoveItem(string itemName, Vector3 fromPos , Vector3 toPos)
    {
        // Does nothing unless isPickMachineCreateItem is set, so callers can always call it.
        if (isPickMachineCreateItem)
        {
            ItemMove itemMove = resourcePoolManage.GetItemMove();     
            itemMove.transform.position = fromPos;
            itemMove.ItemName = itemName;      
            // Distance divided by twice moveSpeed; for example, 12 units with moveSpeed 3 gives 2,
            // which is passed to BeginMove.
            float speedlimit = (toPos - fromPos).magnitude / (moveSpeed * 2);
            itemMove.BeginMove(toPos, speedlimit);
        }
       
    }


    /// <summary>
    /// Returns an object that came from GetItemMove so it can be handed out again.
    /// </summary>
    public void RecycleItemMove(ItemMove _itemMove)
    {
        resourcePoolManage.Recycle(_itemMove);
    }


    /// <summary>
    /// 在建造机器飘过 这个是主要用来提示 玩家的
    /// </summary>
    /// <param name="fromPos"></param>
    public void CreatePickMachineFlagItem(Vector3 fromPos )
    {
        // Instantiates a fresh object from moveItemPrefab instead of using the pool, starting and
        // moving it at the same position.
        ItemMove itemMove = GameObject.Instantiate(moveItemPrefab, fromPos, Quaternion.identity, moveItemGridTrans).GetComponent<ItemMove>();
        itemMove.SetMovePos(string.Empty, fromPos, 1.0f, true);
    }

    /// <summary>
    /// Reusing these shared instances avoids allocating a new WaitForSeconds on each yield. The
    /// digits in a name do not always match its seconds: waitFor40Seconds waits 4 seconds.
    /// </summary>
    public static WaitForSeconds waitFor005Seconds = new WaitForSeconds(0.05f);

    public static WaitForSeconds waitFor02Seconds = new WaitForSeconds(0.2f);

    public static WaitForSeconds waitFor01Seconds = new WaitForSeconds(0.1f);

    public static WaitForSeconds waitFor05Seconds = new WaitForSeconds(0.5f);

    public static WaitForSeconds waitFor10Seconds = new WaitForSeconds(1f);

    public static WaitForSeconds waitFor15Seconds = new WaitForSeconds(1.5f);

    public static WaitForSeconds waitFor20Seconds = new WaitForSeconds(2f);

    public static WaitForSeconds waitFor40Seconds = new WaitForSeconds(4f);
}
