/*
 * Simulates one production machine. Each frame while its status is Runing, it advances a cycle
 * timer. When a cycle of productionRate, scaled by the level multiplier, completes, it takes
 * recipe amounts from its input cache boxes, adds outputs to its output boxes and reports both
 * amounts to ItemStatisticManage. On start it links to a parent RoomItem, builds a cache box for
 * each recipe item and registers with MachineRunManage, which later calls CheckMachineStatus in
 * turn to set LackOfItems, CacheBoxFill or Runing and to post hauling tasks. Level sets cycle
 * time, material savings, pollution and power draw, and timed random rolls while running can raise
 * Error, which posts a repair task.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Machine : BasePhyEntity {


    /// <summary>
    /// Recipe inputs for one production cycle; each entry's itemNum is the amount taken from the
    /// input box with the same itemName.
    /// </summary>
    [SerializeField]
    private List<ProductionMaterial> materialList = new List<ProductionMaterial>();
    /// <summary>
    /// Recipe outputs added each cycle to the output box with the same itemName.
    /// </summary>
    [SerializeField]
    private List<ProductionMaterial> productList = new List<ProductionMaterial>();
    /// <summary>
    /// Input boxes, matched to recipe entries by itemName in CheckMachineStatus and Playing;
    /// CheckCacheBox adds one for any material name that has none.
    /// </summary>
    [SerializeField]
    private List<CacheBox> materialCacheBoxList = new List<CacheBox>();
    [SerializeField]
    private List<CacheBox> productCacheBoxList = new List<CacheBox>();

    [SerializeField]
    private bool isRuning = true;
    /// <summary>
    /// Seconds of running time between the random error, patent and explosion rolls in Playing.
    /// </summary>
    [SerializeField]
    private float machineCheckErr = 10f;
    /// <summary>
    /// Seconds into the current production cycle; reset to 0 when a cycle completes.
    /// </summary>
    private float timer;
    /// <summary>
    /// Running time gathered toward the next machineCheckErr roll.
    /// </summary>
    private float timerErr;
    /// <summary>
    /// Base cycle length in seconds; Playing and GetProductionSchedule multiply it by
    /// productionRateAddition.
    /// </summary>
    [SerializeField]
    private float productionRate;
    /// <summary>
    /// Error chance per roll: 0.1 becomes Random.Range(0, 100) &lt; 10, about one roll in ten.
    /// </summary>
    [SerializeField]
    private float errPro = 0.1f;
    private float checkItemTimer = 2;
    [SerializeField]
    private MachineRunStatusEnum machineRunStatus;
    /// <summary>
    /// Cycle-time multiplier from TryGetLevelEffectValue(Level, 1), refreshed by the Level setter;
    /// 1 matches level 1.
    /// </summary>
    private float productionRateAddition = 1;
    /// <summary>
    /// Fraction of Accommodation below which an input box asks for a refill; with 200 and 0.5, that
    /// is under 100 items.
    /// </summary>
    [SerializeField]
    private float inCacheBoxWaringPCT = 0.5f;
    /// <summary>
    /// Fraction of Accommodation above which an output box asks to be emptied.
    /// </summary>
    [SerializeField]
    private float outCacheBoxWaringPCT = 0.5f;
    [SerializeField]
    private string needTech;
    [SerializeField]
    private float ecoPollution = 10;
    [SerializeField]
    private float electricPower = 3000;
    [SerializeField]
    private bool isInstall=false;

    private int level = 1;

    private Tweener tweener;
    /// <summary>
    /// Room object the machine stands in, set by Init from a RoomItem parent; the MachineRunStatus
    /// setter needs it when it reports an Error.
    /// </summary>
    public GameObject belongToRoomObj;
    private RoomItem roomItem;
    

    /// <summary>
    /// Names of materials whose per-cycle amount may be cut by reduceNum; filled by
    /// SetProfressReduceItem.
    /// </summary>
    private List<string> reduceItemList = new List<string>();

    /// <summary>
    /// Material picked for this cycle's saving, or empty when no saving applies.
    /// </summary>
    private string reduceItemName;
    /// <summary>
    /// Units saved on the picked material, from TryGetLevelEffectValue(Level, 2).
    /// </summary>
    private int reduceNum;

    public List<ProductionMaterial> MaterialList
    {
        get
        {
            return materialList;
        }

        set
        {
            materialList = value;
        }
    }
    public List<ProductionMaterial> ProductList
    {
        get
        {
            return productList;
        }

        set
        {
            productList = value;
        }
    }
    public List<CacheBox> MaterialCacheBoxList
    {
        get
        {
            return materialCacheBoxList;
        }

        set
        {
            materialCacheBoxList = value;
        }
    }
    public List<CacheBox> ProductCacheBoxList
    {
        get
        {
            return productCacheBoxList;
        }

        set
        {
            productCacheBoxList = value;
        }
    }
    public float ProductionRate
    {
        get
        {
            return productionRate;
        }

        set
        {
            productionRate = value;
        }
    }
    public MachineRunStatusEnum MachineRunStatus
    {
        get
        {
            return machineRunStatus;
        }

        set
        {
            machineRunStatus = value;
            // Entering Error reports an L2 RepairMachine task for the owning room, found through
            // belongToRoomObj.
            if (MachineRunStatus == MachineRunStatusEnum.Error)
            {
                MonoSingletonBase<TaskQueueManage>.Instance.TryReportSpecialTask(belongToRoomObj.GetComponent<RoomItem>(), TaskItem.taskItemTypeEnum.RepairMachine, TaskItem.taskLvlEnum.L2);
            }
        }
    }
    public float InCacheBoxWaringPCT
    {
        get
        {
            return inCacheBoxWaringPCT;
        }

        set
        {
            inCacheBoxWaringPCT = value;
        }
    }
    public float OutCacheBoxWaringPCT
    {
        get
        {
            return outCacheBoxWaringPCT;
        }

        set
        {
            outCacheBoxWaringPCT = value;
        }
    }
    public string NeedTech
    {
        get
        {
            return needTech;
        }

        set
        {
            needTech = value;
        }
    }
    public bool IsRuning
    {
        get
        {
            return isRuning;
        }

        set
        {
            isRuning = value;
        }
    }
    public float Timer
    {
        get
        {
            return timer;
        }

        set
        {
            timer = value;
        }
    }
    public float EcoPollution
    {
        get
        {
            return ecoPollution;
        }

        set
        {
            ecoPollution = value;
        }
    }
    public bool IsInstall
    {
        get
        {
            return isInstall;
        }

        set
        {
            isInstall = value;
        }
    }
    public int Level
    {
        get
        {
            return level;
        }

        set
        {
            level = value;
            // A new level refreshes the cycle multiplier and the set of materials that can be
            // reduced; level 4, for example, turns a 10 s cycle into 6 s.
            productionRateAddition = TryGetLevelEffectValue(Level, 1);
            SetProfressReduceItem();
        }
    }
    public float ElectricPower
    {
        get
        {
            return electricPower;
        }

        set
        {
            electricPower = value;
        }
    }

    void Start () {
        // Init runs before registration so the cache boxes exist by the time MachineRunManage
        // calls CheckMachineStatus.
        Init();
        MonoSingletonBase<MachineRunManage>.Instance.TryReportMachine(this);
    }

    private void OnDestroy()
    {
        // The task manager singleton can be null during teardown, and then the box tasks are not
        // removed.
        if (MonoSingletonBase<TaskQueueManage>.Instance != null)
        {
            for (int i = 0; i < MaterialCacheBoxList.Count; i++)
            {
                MonoSingletonBase<TaskQueueManage>.Instance.TryRemoveTask(MaterialCacheBoxList[i]);
            }
            for (int i = 0; i < ProductCacheBoxList.Count; i++)
            {
                MonoSingletonBase<TaskQueueManage>.Instance.TryRemoveTask(ProductCacheBoxList[i]);
            }
        }
    }

    void Update () {
        Playing(); 
	}
    /// <summary>
    /// Gives every recipe material and product a box: with existing boxes, only names that have no
    /// box get a new one; a null or empty list is rebuilt for all names.
    /// </summary>
    public void CheckCacheBox()
    {
        if (materialCacheBoxList != null && materialCacheBoxList.Count > 0)
        {
            for (int i = 0; i < materialList.Count; i++)
            {
                int j = 0;
                for (; j < materialCacheBoxList.Count; j++)
                {
                    if (materialCacheBoxList[j].CurrCacheItems.itemName == materialList[i].itemName)
                    {
                        break;
                    }
                }
                // j reaching Count means the search found no box holding this material.
                if (j >= materialCacheBoxList.Count)
                {
                    // New boxes come from the GameManage prefab, parented to the machine at its
                    // position, empty and holding up to 200 items.
                    var cacheBoxObj = Instantiate(MonoSingletonBase<GameManage>.Instance.cacheBoxPrefab, transform.position, Quaternion.identity, transform);
                    var cacheBox = cacheBoxObj.GetComponent<CacheBox>();
                    cacheBox.CurrCacheItems.itemName = materialList[i].itemName;
                    cacheBox.CacheBoxType = CacheBoxTypeEnum.InCacheBox;
                    cacheBox.CurrCacheItems.itemNum = 0;
                    cacheBox.Accommodation = 200;
                    materialCacheBoxList.Add(cacheBox);
                }
            }
        }
        else
        {
            materialCacheBoxList = new List<CacheBox>();
            for (int i = 0; i < materialList.Count; i++)
            {
                var cacheBoxObj = Instantiate(MonoSingletonBase<GameManage>.Instance.cacheBoxPrefab, transform.position, Quaternion.identity, transform);
                var cacheBox = cacheBoxObj.GetComponent<CacheBox>();
                cacheBox.CurrCacheItems.itemName = materialList[i].itemName;
                cacheBox.CacheBoxType = CacheBoxTypeEnum.InCacheBox;
                cacheBox.CurrCacheItems.itemNum = 0;
                cacheBox.Accommodation = 200;
                materialCacheBoxList.Add(cacheBox);
            }
        }

        if (productCacheBoxList != null && productCacheBoxList.Count > 0)
        {
            for (int i = 0; i < productList.Count; i++)
            {
                int j = 0;
                for (; j < productCacheBoxList.Count; j++)
                {
                    if (productCacheBoxList[j].CurrCacheItems.itemName == productList[i].itemName)
                    {
                        break;
                    }
                }
                if (j >= productCacheBoxList.Count)
                {
                    // Output boxes are built the same way but typed OutCacheBox.
                    var cacheBoxObj = Instantiate(MonoSingletonBase<GameManage>.Instance.cacheBoxPrefab, transform.position, Quaternion.identity, transform);
                    var cacheBox = cacheBoxObj.GetComponent<CacheBox>();
                    cacheBox.CurrCacheItems.itemName = productList[i].itemName;
                    cacheBox.CacheBoxType = CacheBoxTypeEnum.OutCacheBox;
                    cacheBox.CurrCacheItems.itemNum = 0;
                    cacheBox.Accommodation = 200;
                    productCacheBoxList.Add(cacheBox);
                }
            }
        }
        else
        {

            productCacheBoxList = new List<CacheBox>();
            for (int i = 0; i < productList.Count; i++)
            {
                var cacheBoxObj = Instantiate(MonoSingletonBase<GameManage>.Instance.cacheBoxPrefab, transform.position, Quaternion.identity, transform);
                var cacheBox = cacheBoxObj.GetComponent<CacheBox>();
                cacheBox.CurrCacheItems.itemName = productList[i].itemName;
                cacheBox.CacheBoxType = CacheBoxTypeEnum.OutCacheBox;
                cacheBox.CurrCacheItems.itemNum = 0;
                cacheBox.Accommodation = 200;
                productCacheBoxList.Add(cacheBox);
            }
        }
    }
    private void Init()
    {
        // A RoomItem on the parent becomes the owning room; otherwise roomItem and belongToRoomObj
        // stay as they were.
        if (transform.parent != null && transform.parent.GetComponent<RoomItem>() != null)
        {
            roomItem = transform.parent.GetComponent<RoomItem>();
            belongToRoomObj = roomItem.gameObject;
        }
        CheckCacheBox();
        // Status goes to Runing only after the boxes exist, so Playing can start cycling at once.
        MachineRunStatus = MachineRunStatusEnum.Runing;
    }
    /// <summary>
    /// Error and Stop are left untouched here; only LackOfItems, CacheBoxFill and Runing are set.
    /// Hauling tasks carry the room's TaskPriority, or 0 without a room.
    /// </summary>
    public void CheckMachineStatus()
    {
        if (MachineRunStatus != MachineRunStatusEnum.Error && MachineRunStatus != MachineRunStatusEnum.Stop)
        {
            int taskPriority = 0;
            if (roomItem!=null)
            {
                taskPriority = roomItem.TaskPriority;
            }

            var isRun = true;
            if (MaterialCacheBoxList != null)
            {
                for (int i = 0; i < MaterialCacheBoxList.Count; i++)
                {
                    if (MaterialCacheBoxList[i].CurrCacheItems.itemNum < MaterialCacheBoxList[i].Accommodation * InCacheBoxWaringPCT)
                    {
                        MonoSingletonBase<TaskQueueManage>.Instance.TryReportTask(roomItem, MaterialCacheBoxList[i], CacheBoxTypeEnum.InCacheBox, taskPriority);
                    }
                    // A box passes if a recipe entry has its name and needs no more than it holds;
                    // recipe 5 against a box of 3 finds no match, sets LackOfItems and stops
                    // scanning inputs.
                    int j = 0;
                    for (; j < materialList.Count; j++)
                    {
                        if (materialList[j].itemName == MaterialCacheBoxList[i].CurrCacheItems.itemName && materialList[j].itemNum <= MaterialCacheBoxList[i].CurrCacheItems.itemNum)
                        {
                            break;
                        }
                    }
                    if (j >= materialList.Count)
                    {
                        MachineRunStatus = MachineRunStatusEnum.LackOfItems;
                        isRun = false;
                        break;
                    }
                }
            }

            // Outputs are checked even after an input shortage, so CacheBoxFill overwrites
            // LackOfItems when both apply.
            if (productCacheBoxList != null)
            {
                for (int i = 0; i < productCacheBoxList.Count; i++)
                {
                    if (ProductCacheBoxList[i].CurrCacheItems.itemNum > ProductCacheBoxList[i].Accommodation * OutCacheBoxWaringPCT)
                    {
                        MonoSingletonBase<TaskQueueManage>.Instance.TryReportTask(roomItem, ProductCacheBoxList[i], CacheBoxTypeEnum.OutCacheBox, taskPriority);
                    }

                    int j = 0;
                    for (; j < productList.Count; j++)
                    {
                        // A box passes if one more cycle fits: 198 held plus 5 produced is 203,
                        // over 200, so the status becomes CacheBoxFill.
                        if (productList[j].itemName == productCacheBoxList[i].CurrCacheItems.itemName && productList[j].itemNum + productCacheBoxList[i].CurrCacheItems.itemNum <= productCacheBoxList[i].Accommodation)
                        {
                            break;
                        }
                    }
                    if (j >= productList.Count)
                    {
                        MachineRunStatus = MachineRunStatusEnum.CacheBoxFill;
                        isRun = false;
                        break;
                    }
                }
            }
            // Runing is restored only when no box failed either check.
            if (isRun)
            {
                MachineRunStatus = MachineRunStatusEnum.Runing;
            }
        }
    }
    private void Playing()
    {
        // Nothing advances unless the status is Runing, so both timers pause while the machine is
        // stopped, short of materials, full or broken.
        if (MachineRunStatus == MachineRunStatusEnum.Runing)
        {
            Timer += Time.deltaTime;
            // Cycle length example: productionRate 10 at level 3 gives 10 * 0.8 = 8 seconds.
            if (Timer > productionRate * productionRateAddition)
            {
                Timer = 0;
                // Each cycle, with chance TryGetLevelEffectValue(Level, 3), one eligible material
                // is picked at random for a saving; at level 5 that is 30%.
                if (reduceItemList.Count > 0 && Random.Range(0f, 1f) < TryGetLevelEffectValue(Level, 3))
                {
                    reduceItemName = reduceItemList[Random.Range(0, reduceItemList.Count)];
                }
                else
                {
                    reduceItemName = string.Empty;
                }

                for (int j = 0; j < materialList.Count; j++)
                {
                    if (materialCacheBoxList != null && materialCacheBoxList.Count > 0)
                    {
                        int i = 0;
                        for (; i < materialCacheBoxList.Count; i++)
                        {
                            // Takes from the first box with a matching name and enough stock; if
                            // none qualifies, nothing is taken for this material, and outputs are
                            // still added.
                            if (materialCacheBoxList[i].CurrCacheItems.itemName == materialList[j].itemName && materialCacheBoxList[i].CurrCacheItems.itemNum >= materialList[j].itemNum)
                            {

                                // The saving applies only to the picked material and only when the
                                // box holds more than the reduced amount; recipe 5 with reduceNum
                                // 2 takes 3.
                                if (reduceItemName == materialList[j].itemName && materialCacheBoxList[i].CurrCacheItems.itemNum > (materialList[j].itemNum - reduceNum))
                                {
                                    materialCacheBoxList[i].CurrCacheItems.itemNum -= (materialList[j].itemNum - reduceNum);
                                    MonoSingletonBase<ItemStatisticManage>.Instance.TryAddItemHandlingCapacities(materialList[j].itemName, -(int)(materialList[j].itemNum - reduceNum));
                                }
                                else
                                {
                                    materialCacheBoxList[i].CurrCacheItems.itemNum -= materialList[j].itemNum;
                                    MonoSingletonBase<ItemStatisticManage>.Instance.TryAddItemHandlingCapacities(materialList[j].itemName, -(int)materialList[j].itemNum);
                                }
                                break;
                            }
                        }
                    }
                }

                for (int j = 0; j < productList.Count; j++)
                {
                    if (productCacheBoxList != null && productCacheBoxList.Count > 0)
                    {
                        int i = 0;
                        for (; i < productCacheBoxList.Count; i++)
                        {
                            // Every matching box with room gets the output; a box that would pass
                            // Accommodation gets nothing this cycle.
                            if (productCacheBoxList[i].CurrCacheItems.itemName == productList[j].itemName && productCacheBoxList[i].CurrCacheItems.itemNum + productList[j].itemNum <= productCacheBoxList[i].Accommodation)
                            {
                                productCacheBoxList[i].CurrCacheItems.itemNum += productList[j].itemNum;
                                MonoSingletonBase<ItemStatisticManage>.Instance.TryAddItemHandlingCapacities(productList[j].itemName, (int)productList[j].itemNum);
                            }
                        }
                    }
                }
            }




            // This timer counts running time only; each time it passes machineCheckErr, three
            // independent rolls are made.
            timerErr += Time.deltaTime;
            if (timerErr > machineCheckErr)
            {
                timerErr = 0;
                // One chance in 1000 per roll to create a patent for this machine's ItemType.
                if (Random.Range(0f, 1000) < 1)
                {
                    MonoSingletonBase<PatentManage>.Instance.CreatePatentItemType(ItemType);
                }
                if (Random.Range(0f, 100) < errPro * 100)
                {
                    MachineRunStatus = MachineRunStatusEnum.Error;
                }
                // Five chances in 10000, then an explosion only if LastExplodeDay is at least a
                // random int from 5 to 9 (the upper bound is exclusive); the day counter is then
                // reset and the room takes explosion hurt.
                if (Random.Range(0f, 10000) < 5)
                {
                    if (MonoSingletonBase<PropertyManage>.Instance.LastExplodeDay >= Random.Range(5, 10))
                    {
                        print("判断爆炸成功！");
                        MonoSingletonBase<PropertyManage>.Instance.LastExplodeDay = 0;
                        MonoSingletonBase<TradeManage>.Instance.SetPeopleExplodeHurt(roomItem, true);
                    }
                }
            }
        }
       
    }
    /// <summary>
    /// Posts the same threshold tasks as CheckMachineStatus without changing status, and only when
    /// an owning room object exists.
    /// </summary>
    private void CheckCacheBoxWarning()
    {
        if (belongToRoomObj != null)
        {
            int taskPriority = 0;
            RoomItem roomItem =belongToRoomObj.GetComponent<RoomItem>();
            if (roomItem!=null)
            {
                taskPriority = roomItem.TaskPriority;
            }

            for (int i = 0; i < MaterialCacheBoxList.Count; i++)
            {
                if (MaterialCacheBoxList[i].CurrCacheItems.itemNum < MaterialCacheBoxList[i].Accommodation * InCacheBoxWaringPCT)
                {
                    MonoSingletonBase<TaskQueueManage>.Instance.TryReportTask(roomItem, MaterialCacheBoxList[i], CacheBoxTypeEnum.InCacheBox, taskPriority);
                }
            }
            for (int i = 0; i < ProductCacheBoxList.Count; i++)
            {
                if (ProductCacheBoxList[i].CurrCacheItems.itemNum > ProductCacheBoxList[i].Accommodation * OutCacheBoxWaringPCT)
                {
                    MonoSingletonBase<TaskQueueManage>.Instance.TryReportTask(roomItem, ProductCacheBoxList[i], CacheBoxTypeEnum.OutCacheBox, taskPriority);
                }
            }
        }
    }
    /// <summary>
    /// getType 1 lists inputs, 2 lists outputs and 3 both; other values return empty. Each box is
    /// written as name, "x", count and then spiltStr, including after the last one, e.g. "Ax10;".
    /// </summary>
    public string GetCacheBox(int getType,string spiltStr)
    {
        string cacheBoxStr = string.Empty;
        if (getType == 1 || getType == 3)
        {
            for (int i = 0; i < MaterialCacheBoxList.Count; i++)
            {
                cacheBoxStr += MaterialCacheBoxList[i].CurrCacheItems.itemName + "x" + MaterialCacheBoxList[i].CurrCacheItems.itemNum + spiltStr;
            }
            
        }
        if (getType == 2 || getType == 3)
        {
            for (int i = 0; i < ProductCacheBoxList.Count; i++)
            {
                cacheBoxStr += ProductCacheBoxList[i].CurrCacheItems.itemName + "x" + ProductCacheBoxList[i].CurrCacheItems.itemNum + spiltStr;
            }
            
        }
        return cacheBoxStr;
    }
    /// <summary>
    /// Materials {2 A, 1 B} and products {1 C} at rate 5 give "2A+1B=1C(5s)"; the trailing "+" is
    /// cut from each side, the rate is the base one not scaled by level, and either list empty
    /// gives "".
    /// </summary>
    public string  GetProductionFormula()
    {
        string formulaStr = string.Empty;
        if(MaterialList.Count>0 && ProductList.Count > 0)
        {
            for (int i=0;i < MaterialList.Count;i++)
            {
                formulaStr+= MaterialList[i].itemNum + MaterialList[i].itemName + "+";

            }
            formulaStr = formulaStr.Remove(formulaStr.Length - 1);
            formulaStr += "=";
            for (int i = 0; i < ProductList.Count; i++)
            {
                formulaStr += ProductList[i].itemNum + ProductList[i].itemName + "+";
            }
            formulaStr = formulaStr.Remove(formulaStr.Length - 1);
            formulaStr = formulaStr + "(" + productionRate + "s)";
        }
        return formulaStr;
    }
    /// <summary>
    /// Fraction of the current cycle done: 0 right after a cycle, nearing 1 just before the next.
    /// </summary>
    public float GetProductionSchedule()
    {
        // Elapsed time divided by the level-scaled cycle length that Playing uses.
        return Timer / (productionRate * productionRateAddition);
    }
    public string GetMachineRunStatusStr()
    {
        // Display text for each status; Runing and any unlisted value give an empty string.
        switch (MachineRunStatus)
        {
            case MachineRunStatusEnum.CacheBoxFill: return ("生产物品已满");
            case MachineRunStatusEnum.Error: return ("故障");
            case MachineRunStatusEnum.LackOfItems: return ("缺少工作原料");
            case MachineRunStatusEnum.Runing: return (string.Empty);
            case MachineRunStatusEnum.Stop: return ("停止工作");
        }
        return string.Empty; 
    }
    public string GetBelongToRoom()
    {
        // Room name of the owning room, or empty when the machine has none.
        if (belongToRoomObj!=null) {
            return belongToRoomObj.GetComponent<RoomItem>().RoomName;
        }
        else
        {
            return string.Empty;
        }
    }
    public float TryGetMachinePollutionValue()
    {
        // Level factor 1 - 0.15 * (Level - 1): at level 3 it is 0.7, so EcoPollution 10 gives 7,
        // or 0.7 when installed.
        float levelEffectAddition =(float)( 1.0f - 0.15 * (Level - 1));
        return IsInstall ? (float)(EcoPollution * 0.1*levelEffectAddition) : (float)(EcoPollution * levelEffectAddition);
    }
    public float TryGetMachineElectricPowerValue()
    {
        // Power falls 8% per level above 1: at level 3, 3000 * 0.84 = 2520.
        return ElectricPower * (float)(1 - 0.08 * (Level - 1));
    }
    /// <summary>
    /// 获取等级效果
    /// </summary>
    /// <param name="effectType">0：速度,1：生产时常,2：减少原料数量,3：触发几率</param>
    public float TryGetLevelEffectValue(int levelNo, int effectType)
    {
        // Type 0 returns levelNo * 10000 for levels 1 to 4, else 0.
        if (effectType == 0)
        {
            if (levelNo >= 1 && levelNo < 5)
            {
                return levelNo * 10000;
            }
            else
            {
                return 0;
            }
        }
        else if (effectType == 1)
        {
            // Type 1 is the cycle-time multiplier; level 1 and out-of-range levels get 1.
            if (levelNo == 2)
            {
                return 0.9f;
            }
            else if (levelNo == 3)
            {
                return 0.8f;
            }
            else if (levelNo == 4)
            {
                return 0.6f;
            }
            else if (levelNo == 5)
            {
                return 0.5f;
            }
            else
            {
                return 1;
            }
        }
        else if (effectType == 2)
        {
            // Type 2 is units saved: 0 at levels 1 and 2, 1 at 3 and 4, 2 at 5.
            if (levelNo == 2)
            {
                return 0f;
            }
            else if (levelNo == 3)
            {
                return 1f;
            }
            else if (levelNo == 4)
            {
                return 1f;
            }
            else if (levelNo == 5)
            {
                return 2f;
            }
            else
            {
                return 0;
            }
        }
        else if (effectType == 3)
        {
            // Type 3 is the chance per cycle that the saving applies.
            if (levelNo == 2)
            {
                return 0.05f;
            }
            else if (levelNo == 3)
            {
                return 0.1f;
            }
            else if (levelNo == 4)
            {
                return 0.2f;
            }
            else if (levelNo == 5)
            {
                return 0.3f;
            }
            else
            {
                return 0;
            }
        }
        // Any other effect type gives 0.
        return 0;
    }
    /// <summary>
    /// 获取等级效果
    /// </summary>
    /// <param name="effectType">0：速度,1：生产时常,2：减少原料数量,3：触发几率</param>
    public float TryGetLevelEffectValue(int effectType)
    {
        // Same table, looked up for the current Level.
        return TryGetLevelEffectValue(Level,effectType);
    }
    private string TryGetLevelEffectStr(int levelNo)
    {
        // Level 4 reads cycle time 60% and a 20% chance of saving 1 material.
        string str = "生产时间*" + (TryGetLevelEffectValue(levelNo, 1) * 100).ToString("F0") + "% ";
        str += "生产材料*" + (TryGetLevelEffectValue(levelNo, 3) * 100).ToString("F0") + "%几率减少" + (TryGetLevelEffectValue(levelNo, 2)).ToString("F0") + "个原料消耗";
        return str;
    }
    public string TryGetLevelEffectStr()
    {
        string str = "当前等级:" + TryGetLevelEffectStr(Level) + "\n";
        // Level 5 is the top of the table, so the next level shows as none.
        if (Level >= 5)
        {
            str += "下一等级:无";
        }
        else
        {
            str += "下一等级:" + TryGetLevelEffectStr(Level + 1);
        }
        return str;
    }
    private void SetProfressReduceItem()
    {
        // Only materials needing more than reduceNum units qualify, so at level 5 (reduceNum 2) a
        // recipe amount of 2 is never cut to zero; the list is rebuilt only when reduceNum is
        // positive.
        reduceItemName = string.Empty;
        reduceNum = (int)TryGetLevelEffectValue(Level, 2);
        if (reduceNum > 0)
        {
            reduceItemList.Clear();
            for (int i = 0; i < materialList.Count; i++)
            {
                if (reduceNum < materialList[i].itemNum)
                {
                    reduceItemList.Add(materialList[i].itemName);
                }
            }
        }
    }
    public void SetCacheBoxNum(int num)
    {
        // Overwrites every input and output box count with num, with no check against
        // Accommodation.
        for (int i = 0; i < MaterialCacheBoxList.Count; i++)
        {
            MaterialCacheBoxList[i].CurrCacheItems.itemNum = num;
        }
        for (int i = 0; i < ProductCacheBoxList.Count; i++)
        {
            ProductCacheBoxList[i].CurrCacheItems.itemNum = num;
        }
    }
}
