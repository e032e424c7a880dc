/*
 * Writes the whole game state to one Json file per save under the Save folder, and rebuilds the
 * game from it on load. Saving gathers values from many manager singletons into a SaveData object
 * and keeps the same file id for the rest of the session, so later saves overwrite that file.
 * Loading restores story mode and time at once; a coroutine then clears the scene and recreates
 * everything in a fixed order, because picking machines, carts and machine statuses depend on what
 * was restored before them. Saved rooms are paired with rebuilt rooms by list index, and cache
 * boxes by position in their lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 存档管理：存档为Json文件，保存在persistentDataPath/Save下
/// </summary>
public class SaveManage : MonoSingletonBase<SaveManage>
{
    /// <summary>
    /// 存档数据
    /// </summary>
    [Serializable]
    public class SaveData
    {
        /// <summary>
        /// Holds the file's list entry too, so Awake can fill FileItemList from this field alone.
        /// </summary>
        public FileItem fileItem;
        public string storyModeName;
        public float gameTime;
        public float cash;
        public float fame;
        public float bankBalance;
        public float backPay;
        public float exploitationLicenseDay;
        public int lastExplodeDay;
        public int peopleInsurance;
        public float accumulatedCosts;
        public List<Deal> dealList;
        public List<CashStatistics> cashStatisticsList;
        public List<Investment> investmentList;
        /// <summary>
        /// Lists with initializers are filled item by item in SaveByJson. The ones without (deals,
        /// cash statistics, investments, stock records) are assigned whole from the managers.
        /// </summary>
        public List<SaveRoomItem> roomItemList = new List<SaveRoomItem>();
        public List<SavePeople> peopleList = new List<SavePeople>();
        public List<SaveEnemy> enemyList = new List<SaveEnemy>();
        public List<SaveLand> landList = new List<SaveLand>();
        public List<SaveCarStay> carStayList = new List<SaveCarStay>();
        public List<SaveTransportCart> transportCartList = new List<SaveTransportCart>();
        public List<SaveItem> itemList = new List<SaveItem>();
        public List<SaveStockItem> stockItemList = new List<SaveStockItem>();
        public List<StockManage.StockRecord> stockRecordList;
        public List<SaveForbesItem> forbesItemList = new List<SaveForbesItem>();
        public bool isJoinedGroup;
        public bool isBeListed;
        public GameEventItem gameEventItem;
        public List<Achievement> achievementList = new List<Achievement>();
        public List<BrandItem> brandItemList = new List<BrandItem>();
        public List<Patent> patentList = new List<Patent>();
        public List<SaveTech> techList = new List<SaveTech>();
        public List<SaveOrder> orderList = new List<SaveOrder>();
        public List<SaveBankLoan> bankLoanList = new List<SaveBankLoan>();
        public List<SaveRegularOrder> regularOrderList = new List<SaveRegularOrder>();
    }

    /// <summary>
    /// Matched to TechTreeItems by techName on load. Saved entries with no match are ignored, and
    /// techs with no entry keep their current state.
    /// </summary>
    [Serializable]
    public class SaveTech
    {
        public string techName;
        public float currWorkload;
        public bool isUnLocked;
        public bool isGoing;
    }

    [Serializable]
    public class SaveOrder
    {
        /// <summary>
        /// Written back to the rebuilt order's ObjGuid, so the order keeps the GUID that a
        /// transport cart stored as orderShowItemGUID.
        /// </summary>
        public string gameGuid;
        public Deal deal;
        public float orderFinishTime;
        public OrderShowItem.orderStatusEnum orderStatus;
        public float timer;
    }

    [Serializable]
    public class SaveBankLoan
    {
        public BankLoan bankLoan;
        public string startDate;
        public BankLoanShowItem.bankLoanStatusEnum bankLoanStatus;
    }

    [Serializable]
    public class SaveRegularOrder
    {
        public int tradeType;
        public List<DealItem> itemDetails;
        public float intervalDay;
        public int gameTime;
        public int orderStatus;
        public float dayTimer;
        public List<RegularOrdersShowItem.RegularEffect> regularEffectList;
    }

    /// <summary>
    /// 存档列表
    /// </summary>
    public List<FileItem> FileItemList { get; } = new List<FileItem>();

    /// <summary>
    /// 本局游戏的存档
    /// </summary>
    private FileItem currFileItem;

    /// <summary>
    /// Each save file is stored here as fileID plus .json.
    /// </summary>
    private string SaveDirPath => Path.Combine(Application.persistentDataPath, "Save");

    /// <summary>
    /// Builds the load menu at startup by reading only the fileItem field of each .json file; a
    /// missing folder leaves the list empty.
    /// </summary>
    private void Awake()
    {
        if (Directory.Exists(SaveDirPath))
        {
            foreach (string file in Directory.GetFiles(SaveDirPath, "*.json"))
            {
                FileItemList.Add(JObject.Parse(File.ReadAllText(file))["fileItem"].ToObject<FileItem>());
            }
        }
    }

    /// <summary>
    /// 保存并返回主菜单
    /// </summary>
    public void OnClickBackGame()
    {
        // Saves before the scene change, because loading MainScene discards the running game.
        SaveByJson();
        BackMain();
    }

    public void BackMain()
    {
        SceneManager.LoadScene("MainScene");
    }

    /// <summary>
    /// 保存游戏（手动与自动存档），并上传本局成绩到排行榜
    /// </summary>
    public void SaveByJson()
    {
        GameTimeManage gameTimeManage = MonoSingletonBase<GameTimeManage>.Instance;
        PropertyManage propertyManage = MonoSingletonBase<PropertyManage>.Instance;
        string storyModeName = MonoSingletonBase<StoryModeManage>.Instance.CurrStoryMode.storyModeName;
        // A new file id and path are made only while currFileItem is null. After that, and after
        // LoadByJson finds its entry, each save overwrites the same file.
        if (currFileItem == null)
        {
            currFileItem = new FileItem();
            currFileItem.fileID = BaseTools.GuidTo16String();
            currFileItem.fileFullName = Path.Combine(SaveDirPath, currFileItem.fileID + ".json");
            FileItemList.Add(currFileItem);
        }
        currFileItem.fileName = storyModeName;
        // Real clock time for the menu, unlike fileGameTime, which keeps whole game days: TotalDay
        // 12.7 stores 12.
        currFileItem.fileSaveDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        currFileItem.fileGameTime = (int)gameTimeManage.TotalDay;

        SaveData data = new SaveData();
        data.fileItem = currFileItem;
        data.storyModeName = storyModeName;
        data.gameTime = gameTimeManage.GameTime;
        data.cash = propertyManage.Cash;
        data.fame = propertyManage.Fame;
        data.bankBalance = propertyManage.BankBalance;
        data.backPay = propertyManage.BackPay;
        data.exploitationLicenseDay = propertyManage.ExploitationLicenseDay;
        data.lastExplodeDay = propertyManage.LastExplodeDay;
        data.peopleInsurance = propertyManage.PeopleInsurance;
        data.accumulatedCosts = MonoSingletonBase<ElectricSystemManage>.Instance.AccumulatedCosts;
        data.dealList = propertyManage.DealList;
        data.cashStatisticsList = propertyManage.CashStatisticsList;
        data.investmentList = propertyManage.InvestmentList;

        foreach (RoomItem roomItem in MonoSingletonBase<FactoryInfoPanel>.Instance.roomItemList)
        {
            data.roomItemList.Add(GetSaveRoomItem(roomItem));
        }
        foreach (People people in MonoSingletonBase<FactoryInfoPanel>.Instance.PeopleList)
        {
            // Clothes colour goes into its own SaveColor because PeopleClass leaves it out of the
            // Json.
            Color color = people.PeopleClass.ClothesColor;
            // GetGuid returns an empty string for a worker without an ObjGuid component.
            SavePeople savePeople = new SavePeople(GetGuid(people), people.PeopleClass, new SaveColor(color.r, color.g, color.b, color.a), new SavePos(people.transform.position),
                people.WorkTimeList, people.TargetItem, people.CurrtargetItemNum, people.IsFired, people.Level, people.WorkNum);
            savePeople.hp = people.Hp;
            savePeople.maxHp = people.MaxHp;
            data.peopleList.Add(savePeople);
        }
        foreach (Enemy enemy in MonoSingletonBase<EnemyManage>.Instance.GetAllEnemy())
        {
            // Null entries in the enemy list are skipped.
            if (enemy != null)
            {
                data.enemyList.Add(new SaveEnemy { peoplePos = new SavePos(enemy.transform.position), hp = enemy.Hp, maxHp = enemy.MaxHp });
            }
        }
        foreach (Land land in MonoSingletonBase<RoomManage>.Instance.LandList)
        {
            data.landList.Add(new SaveLand { landId = land.LandId, IsLocked = land.IsLocked });
        }
        foreach (CarStayPos carStayPos in MonoSingletonBase<TransportCartManage>.Instance.TryGetCarStays())
        {
            // GetSavePickingMachine gives null when the stay position has no PickingMachine
            // component.
            data.carStayList.Add(new SaveCarStay { carStayPosId = carStayPos.carStayPosId, IsLocked = carStayPos.IsLocked, isInstallPickMachine = carStayPos.IsInstallPickMachine, savePickingMachine = GetSavePickingMachine(carStayPos.GetComponent<PickingMachine>()) });
        }
        foreach (TransportCart cart in MonoSingletonBase<TransportCartManage>.Instance.GetCurrTransportCarts())
        {
            SaveTransportCart saveCart = new SaveTransportCart();
            saveCart.transportCartUse = cart.TransportCartUse;
            saveCart.stayPos = new SavePos(cart.thisStayPos);
            saveCart.carName = cart.CarName;
            saveCart.currMoveSpeed = cart.CurrMoveSpeed;
            saveCart.isAllowCheck = cart.IsAllowCheck;
            saveCart.isTaskGoing = cart.IsTaskGoing;
            saveCart.carStatus = cart.CarStatus;
            saveCart.carPos = new SavePos(cart.transform.position);
            saveCart.orderShowItemGUID = cart.OrderShowItem != null ? GetGuid(cart.OrderShowItem) : string.Empty;
            saveCart.wareHouse = new SaveWareHouse(GetSaveCacheBoxs(cart.wareHouse.cacheBoxeList));
            data.transportCartList.Add(saveCart);
        }
        foreach (Item item in MonoSingletonBase<GameManage>.Instance.itemClassList)
        {
            // Stores each item class's current market price, which TrySetItemMarketValue applies
            // again on load.
            data.itemList.Add(new SaveItem { itemName = item.ItemName, itemPrice = item.MarketValue });
        }
        foreach (StockItem stockItem in MonoSingletonBase<StockManage>.Instance.StockItemList)
        {
            data.stockItemList.Add(new SaveStockItem
            {
                companyName = stockItem.CompanyName,
                currHaveLockNum = stockItem.CurrHaveLockNum,
                currHaveNum = stockItem.CurrHaveNum,
                currStockPrice = stockItem.CurrStockPrice,
                openStockPrice = stockItem.OpenStockPrice,
                averagePrice = stockItem.AveragePrice,
                totalNum = stockItem.TotalNum,
                stockDayChangeList = stockItem.StockDayChangeList,
                stockHourChangeList = stockItem.StockHourChangeList,
                stockStatus = stockItem.StockStatus
            });
        }
        data.stockRecordList = MonoSingletonBase<StockManage>.Instance.StockRecordList;
        ForbesManage forbesManage = MonoSingletonBase<ForbesManage>.Instance;
        foreach (ForbesShowItem forbesItem in forbesManage.ForbesShowItemList)
        {
            data.forbesItemList.Add(new SaveForbesItem
            {
                allProperty = forbesItem.AllProperty,
                companyName = forbesItem.CompanyName,
                maxProperty = forbesItem.MaxProperty,
                isDecisioned = forbesItem.IsDecisioned,
                isAddInvestment = forbesItem.IsAddInvestment,
                isPurchased = forbesItem.IsPurchased,
                isMyself = forbesItem.IsMyself
            });
        }
        data.isJoinedGroup = forbesManage.IsJoinedGroup;
        data.isBeListed = forbesManage.IsBeListed;
        data.gameEventItem = MonoSingletonBase<GameEventManage>.Instance.GameEventItem;
        foreach (AchievementShowItem achievementItem in MonoSingletonBase<AchievementManage>.Instance.AchievementShowItemList)
        {
            data.achievementList.Add(achievementItem.Achievement);
        }
        foreach (BrandShowItem brandShowItem in MonoSingletonBase<BrandManage>.Instance.BrandItemList)
        {
            data.brandItemList.Add(brandShowItem.BrandItem);
        }
        foreach (PatentShowItem patentShowItem in MonoSingletonBase<PatentManage>.Instance.PatentShowItemList)
        {
            data.patentList.Add(patentShowItem.Patent);
        }
        foreach (TechTreeItem techTreeItem in MonoSingletonBase<TechTreeManage>.Instance.TechTreeItemList)
        {
            data.techList.Add(new SaveTech { techName = techTreeItem.Tech.TechName, currWorkload = techTreeItem.CurrWorkload, isUnLocked = techTreeItem.IsUnLocked, isGoing = techTreeItem.IsGoing });
        }
        TradeManage tradeManage = MonoSingletonBase<TradeManage>.Instance;
        foreach (OrderShowItem order in tradeManage.OrderList)
        {
            data.orderList.Add(new SaveOrder { gameGuid = GetGuid(order), deal = order.OrderDeal, orderFinishTime = order.OrderFinishTime, orderStatus = order.OrderStatus, timer = order.Timer });
        }
        foreach (BankLoanShowItem loan in tradeManage.BankLoanList)
        {
            data.bankLoanList.Add(new SaveBankLoan { bankLoan = loan.Bankloan, startDate = loan.StartDate, bankLoanStatus = loan.BankLoanStatus });
        }
        foreach (RegularOrdersShowItem regularOrder in tradeManage.RegularOrderList)
        {
            data.regularOrderList.Add(new SaveRegularOrder
            {
                tradeType = regularOrder.TradeTyte,
                itemDetails = regularOrder.ItemDetails,
                intervalDay = regularOrder.IntervalDay,
                gameTime = regularOrder.GameTime,
                orderStatus = regularOrder.OrderStatus,
                dayTimer = regularOrder.DayTimer,
                regularEffectList = regularOrder.RegularEffectList
            });
        }

        // CreateDirectory does nothing when the folder exists, so the first save also creates it.
        Directory.CreateDirectory(SaveDirPath);
        File.WriteAllText(currFileItem.fileFullName, JsonConvert.SerializeObject(data));
        // Remembers the last written file path in PlayerPrefs under filePath.
        PlayerPrefs.SetString("filePath", currFileItem.fileFullName);
        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("游戏已保存");

        SqlControl sqlControl = MonoSingletonBase<SqlControl>.Instance;
        // Uploads the player's id and name, story mode, days played and cash, after the file has
        // been written.
        MonoSingletonBase<BmobDataControl>.Instance.UploadGameInfo(sqlControl.GetUserAnalysisUserId(), sqlControl.GetUserAnalysisUserName(), storyModeName, gameTimeManage.TotalDay, propertyManage.Cash, DebugManage.Instance.Version);
    }

    /// <summary>
    /// 读取存档：故事模式和时间立即恢复，其余在所有物体Start之后恢复
    /// </summary>
    public void LoadByJson(string path)
    {
        // currFileItem is looked up by the saved file id, so further saves overwrite this file. If
        // the entry is absent it stays null, and the next save makes a new file.
        SaveData data = JsonConvert.DeserializeObject<SaveData>(File.ReadAllText(path));
        currFileItem = FileItemList.Find(x => x.fileID == data.fileItem.fileID);
        StoryModeManage storyModeManage = MonoSingletonBase<StoryModeManage>.Instance;
        // The story mode is found by name among storyModeBooks, and its market change time sets
        // MarketChangeRate.
        storyModeManage.CurrStoryMode = storyModeManage.storyModeBooks.Find(x => x.storyModeName == data.storyModeName);
        MonoSingletonBase<MarketManage>.Instance.MarketChangeRate = storyModeManage.CurrStoryMode.storyMarketChangeTime;
        MonoSingletonBase<GameTimeManage>.Instance.GameTime = data.gameTime;
        StartCoroutine(LoadCoroutine(data));
    }

    IEnumerator LoadCoroutine(SaveData data)
    {
        yield return null;
        // The scene's existing tasks, cache boxes, rooms and people are cleared first, so the
        // loaded ones are not added beside them.
        MonoSingletonBase<TaskQueueManage>.Instance.TryClearAllTask();
        MonoSingletonBase<TaskQueueManage>.Instance.TryClearAllCacheBox();
        FactoryInfoPanel factoryInfoPanel = MonoSingletonBase<FactoryInfoPanel>.Instance;
        factoryInfoPanel.TryClearAllRoomItem();
        factoryInfoPanel.TryClearAllPeople();

        // Land lock state is restored before any rooms are placed.
        MonoSingletonBase<RoomManage>.Instance.TrySetLand(data.landList);
        List<RoomItem> roomItems = new List<RoomItem>();
        foreach (SaveRoomItem saveRoom in data.roomItemList)
        {
            // roomItems is built in the same order as data.roomItemList, so index i means the same
            // room in both lists below.
            roomItems.Add(TryAddRoomItem(saveRoom));
        }
        // 拣货机在所有房间恢复后安装，以便找到范围内的房间
        for (int i = 0; i < roomItems.Count; i++)
        {
            SavePickingMachine savePicking = data.roomItemList[i].savePickingMachine;
            if (savePicking != null && savePicking.isInstall)
            {
                roomItems[i].TryInstallPickingMachine(savePicking.radius, savePicking.pickWeight, savePicking.runStatus);
            }
        }
        MonoSingletonBase<DiggingShowManage>.Instance.RefreshShow();
        MonoSingletonBase<ItemStatisticManage>.Instance.TryUpdatePollution();

        foreach (SavePeople savePeople in data.peopleList)
        {
            // Clothes colour is rebuilt from SaveColor before TryAddPeople, because the Json
            // PeopleClass does not carry it.
            savePeople.peopleClass.ClothesColor = new Color(savePeople.poepleColor.r, savePeople.poepleColor.g, savePeople.poepleColor.b, savePeople.poepleColor.a);
            factoryInfoPanel.TryAddPeople(savePeople.peopleClass, savePeople.peoplePos.GetPos(), savePeople.workList, true, savePeople.targetItem, savePeople.currItemNum, savePeople.isFired, savePeople.level, savePeople.workNum, savePeople.hp, savePeople.maxHp);
        }
        foreach (SaveEnemy saveEnemy in data.enemyList)
        {
            MonoSingletonBase<EnemyManage>.Instance.CreateEnemy(saveEnemy.peoplePos.GetPos(), saveEnemy.hp, saveEnemy.maxHp);
        }

        MonoSingletonBase<ItemManage>.Instance.TrySetItemMarketValue(data.itemList);
        MonoSingletonBase<StockManage>.Instance.TryAddStockItem(data.stockItemList);
        MonoSingletonBase<StockManage>.Instance.StockRecordList = data.stockRecordList;
        ForbesManage forbesManage = MonoSingletonBase<ForbesManage>.Instance;
        forbesManage.ReSetForbesShowItem(data.forbesItemList);
        forbesManage.IsJoinedGroup = data.isJoinedGroup;
        forbesManage.IsBeListed = data.isBeListed;
        if (data.gameEventItem != null)
        {
            MonoSingletonBase<GameEventManage>.Instance.ReSetGameEventItem(data.gameEventItem);
        }
        MonoSingletonBase<AchievementManage>.Instance.ReSetAchievement(data.achievementList);
        MonoSingletonBase<BrandManage>.Instance.CreateBrandShowItem(data.brandItemList);
        MonoSingletonBase<PatentManage>.Instance.ReSetPatent(data.patentList);
        // Walks the live tech tree and looks up each tech by name; ReLoadGoingTech runs only after
        // every state is set.
        foreach (TechTreeItem techTreeItem in MonoSingletonBase<TechTreeManage>.Instance.TechTreeItemList)
        {
            SaveTech saveTech = data.techList.Find(x => x.techName == techTreeItem.Tech.TechName);
            if (saveTech != null)
            {
                techTreeItem.IsUnLocked = saveTech.isUnLocked;
                techTreeItem.CurrWorkload = saveTech.currWorkload;
                techTreeItem.IsGoing = saveTech.isGoing;
            }
        }
        MonoSingletonBase<TechTreeManage>.Instance.ReLoadGoingTech();

        TradeManage tradeManage = MonoSingletonBase<TradeManage>.Instance;
        PropertyManage propertyManage = MonoSingletonBase<PropertyManage>.Instance;
        // The deal list is assigned whole, and each deal also gets a cash-flow entry through
        // CreateCashFlowItem.
        propertyManage.DealList = data.dealList;
        foreach (Deal deal in data.dealList)
        {
            tradeManage.CreateCashFlowItem(deal);
        }
        propertyManage.CashStatisticsList = data.cashStatisticsList;
        propertyManage.InvestmentList = data.investmentList;
        // Forbes purchase flags are reset from the investment list right after that list is
        // restored.
        forbesManage.ResetForbesItemPurchased(data.investmentList);
        propertyManage.Fame = data.fame;
        propertyManage.BankBalance = data.bankBalance;
        propertyManage.ExploitationLicenseDay = data.exploitationLicenseDay;
        propertyManage.LastExplodeDay = data.lastExplodeDay;
        propertyManage.PeopleInsurance = data.peopleInsurance;
        MonoSingletonBase<ElectricSystemManage>.Instance.AccumulatedCosts = data.accumulatedCosts;
        // Cash is set after the other property values.
        propertyManage.Cash = data.cash;

        foreach (SaveOrder saveOrder in data.orderList)
        {
            // CreateOrder rebuilds the order from its deal. Finish time, timer and status are then
            // overwritten with the saved values.
            OrderShowItem order = tradeManage.CreateOrder(saveOrder.deal);
            order.OrderFinishTime = saveOrder.orderFinishTime;
            order.Timer = saveOrder.timer;
            order.OrderStatus = saveOrder.orderStatus;
            // The GUID is restored only if the new order carries an ObjGuid component.
            if (order.GetComponent<ObjGuid>() != null)
            {
                order.GetComponent<ObjGuid>().gameGuid = saveOrder.gameGuid;
            }
        }
        foreach (SaveBankLoan saveLoan in data.bankLoanList)
        {
            // The saved status is set on the show item that CreateBankLoanShowItem returns.
            tradeManage.CreateBankLoanShowItem(saveLoan.bankLoan, saveLoan.startDate).BankLoanStatus = saveLoan.bankLoanStatus;
        }
        foreach (SaveRegularOrder saveRegular in data.regularOrderList)
        {
            tradeManage.TryAddRegularOrderItem(saveRegular.tradeType, saveRegular.itemDetails, saveRegular.intervalDay, saveRegular.gameTime, saveRegular.orderStatus, saveRegular.dayTimer, saveRegular.regularEffectList);
        }
        // 停车位先于运输车恢复：运输车状态会绑定停车位的拣货机
        MonoSingletonBase<TransportCartManage>.Instance.TrySetCarStays(data.carStayList);
        foreach (SaveTransportCart saveCart in data.transportCartList)
        {
            MonoSingletonBase<TransportCartManage>.Instance.CreateTransportCart(saveCart);
        }

        // 拖欠费用最后恢复：资金不足时会触发资产抵债判定
        propertyManage.BackPay = data.backPay;

        // 机器启动时置为运行，停机/故障状态在其后一帧恢复
        yield return null;
        // Uses the index pairing from above; rooms without a live machine or a saved machine are
        // skipped.
        for (int i = 0; i < roomItems.Count; i++)
        {
            if (roomItems[i] != null && roomItems[i].Machine != null && data.roomItemList[i].machine != null)
            {
                roomItems[i].Machine.MachineRunStatus = data.roomItemList[i].machine.machineRunStatus;
            }
        }
    }

    /// <summary>
    /// 按存档重建房间及其内容
    /// </summary>
    private RoomItem TryAddRoomItem(SaveRoomItem saveRoom)
    {
        // Takes the first name found among machine, digging and weapon. For example, a mining room
        // with no machine uses diggingName, and a room with none of them passes an empty name.
        string machineName = saveRoom.machine?.machineName ?? saveRoom.saveDigging?.diggingName ?? saveRoom.saveWeapon?.weaponName ?? string.Empty;
        Vector2 pos = saveRoom.roomPos.GetPos();
        RoomItem roomItem = MonoSingletonBase<FactoryInfoPanel>.Instance.TryAddRoomItem(saveRoom.roomType, saveRoom.roomName, machineName, pos, saveRoom.taskPriority, saveRoom.isInstallSolarPower);
        MonoSingletonBase<RoomManage>.Instance.TrySetRoomCreateStatus(pos, true);
        roomItem.MaxHp = saveRoom.maxHp;
        roomItem.Hp = saveRoom.hp;
        // Each kind of content is restored only when the rebuilt room has it and the save recorded
        // it.
        if (roomItem.Machine != null && saveRoom.machine != null)
        {
            SaveMachine saveMachine = saveRoom.machine;
            // Material and product boxes are matched by index with the boxes the new machine
            // created.
            SetCacheBoxs(roomItem.Machine.MaterialCacheBoxList, saveMachine.materialCacheBoxList);
            SetCacheBoxs(roomItem.Machine.ProductCacheBoxList, saveMachine.productCacheBoxList);
            roomItem.Machine.IsRuning = saveMachine.isRuning;
            roomItem.Machine.Timer = saveMachine.timer;
            roomItem.Machine.InCacheBoxWaringPCT = saveMachine.inCacheBoxWaringPCT;
            roomItem.Machine.OutCacheBoxWaringPCT = saveMachine.outCacheBoxWaringPCT;
            roomItem.Machine.IsInstall = saveMachine.isInstall;
            roomItem.Machine.Level = saveMachine.level;
        }
        if (roomItem.WareHouse != null && saveRoom.wareHouse != null)
        {
            SetCacheBoxs(roomItem.WareHouse.cacheBoxeList, saveRoom.wareHouse.cacheBoxeList);
        }
        if (roomItem.Dorm != null && saveRoom.saveDorm != null)
        {
            roomItem.Dorm.PeopleMax = saveRoom.saveDorm.peopleMax;
        }
        if (roomItem.Digging != null && saveRoom.saveDigging != null)
        {
            roomItem.Digging.TotalStorage = saveRoom.saveDigging.totalStorage;
            roomItem.Digging.RemainStorage = saveRoom.saveDigging.remainStorage;
            SetCacheBox(roomItem.Digging.OutCacheBox, saveRoom.saveDigging.outCacheBox);
        }
        if (roomItem.Weapon != null && saveRoom.saveWeapon != null)
        {
            SetCacheBox(roomItem.Weapon.InCacheBox, saveRoom.saveWeapon.inCacheBox);
        }
        return roomItem;
    }

    private SaveRoomItem GetSaveRoomItem(RoomItem roomItem)
    {
        SaveMachine saveMachine = null;
        if (roomItem.Machine != null)
        {
            Machine machine = roomItem.Machine;
            saveMachine = new SaveMachine(GetSaveCacheBoxs(machine.MaterialCacheBoxList), GetSaveCacheBoxs(machine.ProductCacheBoxList), machine.ItemName, machine.IsRuning, machine.Timer,
                machine.MachineRunStatus, machine.InCacheBoxWaringPCT, machine.OutCacheBoxWaringPCT, machine.IsInstall, machine.Level);
        }
        // Warehouse rooms save their boxes; other rooms store null here.
        SaveWareHouse saveWareHouse = roomItem.WareHouse != null ? new SaveWareHouse(GetSaveCacheBoxs(roomItem.WareHouse.cacheBoxeList)) : null;
        SaveRoomItem saveRoom = new SaveRoomItem(roomItem.RoomName, roomItem.RoomType, saveMachine, saveWareHouse, new SavePos(roomItem.transform.position), roomItem.TaskPriority);
        saveRoom.hp = roomItem.Hp;
        saveRoom.maxHp = roomItem.MaxHp;
        saveRoom.isInstallSolarPower = roomItem.IsInstallSolarPower;
        if (roomItem.Dorm != null)
        {
            saveRoom.saveDorm = new SaveDorm { peopleMax = roomItem.Dorm.PeopleMax };
        }
        // A picking machine is saved only when installed, and LoadCoroutine installs it only when
        // isInstall is set.
        if (roomItem.IsInstallPickMachine)
        {
            saveRoom.savePickingMachine = GetSavePickingMachine(roomItem.PickingMachine);
        }
        if (roomItem.Digging != null)
        {
            saveRoom.saveDigging = new SaveDigging { outCacheBox = GetSaveCacheBox(roomItem.Digging.OutCacheBox), diggingName = roomItem.Digging.DiggingName, remainStorage = roomItem.Digging.RemainStorage, totalStorage = roomItem.Digging.TotalStorage };
        }
        if (roomItem.Weapon != null)
        {
            saveRoom.saveWeapon = new SaveWeapon { inCacheBox = GetSaveCacheBox(roomItem.Weapon.InCacheBox), weaponName = roomItem.Weapon.WeaponName };
        }
        return saveRoom;
    }

    private SavePickingMachine GetSavePickingMachine(PickingMachine pickingMachine)
    {
        if (pickingMachine == null)
        {
            return null;
        }
        // isInstall is always true for a non-null result.
        return new SavePickingMachine { isInstall = true, radius = pickingMachine.Radius, pickWeight = pickingMachine.PickWeight, runStatus = pickingMachine.RunStatus };
    }

    private List<SaveCacheBox> GetSaveCacheBoxs(List<CacheBox> cacheBoxes)
    {
        // ConvertAll keeps the list order, which SetCacheBoxs relies on when it matches boxes by
        // index.
        return cacheBoxes.ConvertAll(GetSaveCacheBox);
    }

    private SaveCacheBox GetSaveCacheBox(CacheBox cacheBox)
    {
        return new SaveCacheBox
        {
            accommodation = cacheBox.Accommodation,
            appointNum = cacheBox.AppointNum,
            cacheBoxType = cacheBox.CacheBoxType,
            changeItemName = cacheBox.ChangeItemName,
            currCacheItems = cacheBox.CurrCacheItems,
            isReport = cacheBox.IsReport,
            isShowPanel = cacheBox.IsShowPanel,
            notAllowItems = cacheBox.NotAllowItems
        };
    }

    /// <summary>
    /// 缓存箱按序号恢复（与房间内容新建的缓存箱顺序一致）
    /// </summary>
    private void SetCacheBoxs(List<CacheBox> cacheBoxes, List<SaveCacheBox> saveCacheBoxes)
    {
        // Stops at the shorter list: with 3 saved boxes and 2 live ones, only the first two are
        // restored; a live box with no saved match keeps its values.
        for (int i = 0; i < saveCacheBoxes.Count && i < cacheBoxes.Count; i++)
        {
            SetCacheBox(cacheBoxes[i], saveCacheBoxes[i]);
        }
    }

    private void SetCacheBox(CacheBox cacheBox, SaveCacheBox saveCacheBox)
    {
        cacheBox.Accommodation = saveCacheBox.accommodation;
        cacheBox.AppointNum = saveCacheBox.appointNum;
        cacheBox.CacheBoxType = saveCacheBox.cacheBoxType;
        cacheBox.ChangeItemName = saveCacheBox.changeItemName;
        // Assigns the deserialized contents object straight to the box.
        cacheBox.CurrCacheItems = saveCacheBox.currCacheItems;
        cacheBox.IsReport = saveCacheBox.isReport;
        cacheBox.IsShowPanel = saveCacheBox.isShowPanel;
        cacheBox.NotAllowItems = saveCacheBox.notAllowItems;
    }

    private string GetGuid(Component component)
    {
        ObjGuid objGuid = component.GetComponent<ObjGuid>();
        // Empty string when the component has no ObjGuid.
        return objGuid != null ? objGuid.gameGuid : string.Empty;
    }
}
