/*
 * Exercises rooms, land, machines, mines, solar panels and electricity billing in a default new
 * game, whose starting cash of 5,000,000 is the base of the cash checks. Actions go through the
 * host's call, set and mouse commands. Most purchases open a message box that Confirm accepts, and
 * many have a second case with cash set to 100 that ends in a shortage notice and leaves the room
 * unchanged. By what the tests assert, the SetRoomUse numbers are warehouse (1), machine build
 * menu (2), dorm (3) and lab (4).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Rooms and land, machines and production, electricity.</summary>
public class RoomsAndMachinesTests
{
    /// <summary>
    /// Half a second runs after the new game, so start-up notices are raised before the list is
    /// cleared, and later notice checks see only the test's own steps.
    /// </summary>
    static void NewGame()
    {
        TestHost.NewGame();
        Engine.Run(0.5f);
        TestHost.Notices.Clear();
    }

    /// <summary>Presses the open dialog's confirm button.</summary>
    static void Confirm()
    {
        // Checks that the first event listener is the confirm button before pressing it, so a
        // wrong or absent dialog fails here instead of clicking something else.
        Assert.Equal("ConfirmButton", HostApp.Find("EventTriggerListener#0").name);
        Assert.Equal("", TestHost.Confirm());
    }

    /// <summary>
    /// Notice, Cash, Panel and Dialog read the current singleton instances each time they are used.
    /// </summary>
    static string Notice() => MonoSingletonBase<SystemNotice>.Instance.noticeText.text;
    static float Cash => MonoSingletonBase<PropertyManage>.Instance.Cash;
    static FactoryInfoPanel Panel => MonoSingletonBase<FactoryInfoPanel>.Instance;

    /// <summary>
    /// Room(n) is the RoomItem with host reference n. Story picks the first room of a type from the
    /// panel's list, such as the starting plant or warehouse.
    /// </summary>
    static RoomItem Room(int n) => (RoomItem)HostApp.Find("RoomItem#" + n);
    static RoomItem Story(RoomTypeEnum type) => Panel.roomItemList.First(r => r.RoomType == type);
    static string Dialog() => MonoSingletonBase<MessageBoxDialog>.Instance.MessageText.text;

    /// <summary>The host reference ("Type#n") of the first live component that matches.</summary>
    static string Ref<T>(System.Func<T, bool> match) where T : Component
    {
        // Tries Type#0, Type#1 and so on until the predicate matches, so a matching component must
        // exist.
        for (int i = 0; ; i++)
            if (match((T)HostApp.Find(typeof(T).Name + "#" + i)))
                return typeof(T).Name + "#" + i;
    }

    [Fact]
    public void BuildARoomByDraggingAndMoveIt()
    {
        NewGame();
        // The count taken before building shows that exactly one room is added.
        int rooms = Panel.roomItemList.Count;
        // Dragging from the build control to world point (0, -5) and releasing asks to build a
        // room there.
        TestHost.Run("call RoomManage.OnPointDown");
        TestHost.Run("mouse 0 -5");
        TestHost.Run("call RoomManage.OnPointUp");
        Assert.Contains("建设一个房间", MonoSingletonBase<MessageBoxDialog>.Instance.MessageText.text);
        Confirm();
        Engine.Step();
        Assert.Equal(rooms + 1, Panel.roomItemList.Count);
        RoomItem built = Panel.roomItemList.Last();
        Assert.Equal(RoomTypeEnum.Empty, built.RoomType);
        Assert.Equal(new Vector2(0, -5), (Vector2)built.transform.position);
        // The build costs 3000, leaving 4,997,000.
        Assert.Equal(5000000 - 3000, Cash);

        // move it by dragging; a drop onto another room is refused and the room goes back
        TestHost.Click(built);
        // Moving uses its own down/up pair. (-10, 3) is a spot taken by another room, and the
        // cancelled build below uses it again.
        TestHost.Run("call FactoryInfoPanel.OnMoveRoomDown");
        TestHost.Run("mouse 4 -7");
        TestHost.Run("call FactoryInfoPanel.OnMoveRoomUp");
        Assert.Equal(new Vector2(4, -7), (Vector2)built.transform.position);
        TestHost.Run("call FactoryInfoPanel.OnMoveRoomDown");
        TestHost.Run("mouse -10 3");
        TestHost.Run("call FactoryInfoPanel.OnMoveRoomUp");
        Assert.Equal(new Vector2(4, -7), (Vector2)built.transform.position);

        // a build dropped onto a room is cancelled without a dialog
        TestHost.Run("call RoomManage.OnPointDown");
        TestHost.Run("mouse -10 3");
        TestHost.Run("call RoomManage.OnPointUp");
        Assert.Null(Object.FindObjectOfType<MessageBoxDialog>());

        // With 100 cash the dialog still appears. The refusal comes only after confirming, and the
        // room count stays one above the start.
        TestHost.Run("set PropertyManage.Cash 100");
        TestHost.Run("call RoomManage.OnPointDown");
        TestHost.Run("mouse 0 -9");
        TestHost.Run("call RoomManage.OnPointUp");
        Confirm();
        Assert.Equal("资金不足！无法建设房间", Notice());
        Assert.Equal(rooms + 1, Panel.roomItemList.Count);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void BuyLandAndALockedRoom()
    {
        NewGame();
        var land = (Land)HostApp.Find("Land#0");
        // Unlocking land 0 hides its land object after confirmation.
        TestHost.Run("call Land#0.OnClickUnLock");
        Confirm();
        Assert.False(land.IsLocked);
        Assert.False(land.landObj.activeSelf);
        Assert.Equal("土地购买成功！ ", Notice());

        // Room 2 starts locked, and buying it turns it into an empty room without a dialog.
        RoomItem locked = TestHost.Click(Room(2));
        Assert.Equal(RoomTypeEnum.Locked, locked.RoomType);
        TestHost.Run("call FactoryInfoPanel.BuyRoom");
        Assert.Equal(RoomTypeEnum.Empty, locked.RoomType);
        Assert.Equal("购买成功，您已拥有该房产", Notice());
        // Land and room together take 503,000: 5,000,000 - 500,000 - 3,000.
        Assert.Equal(5000000 - 500000 - 3000, Cash);

        // With 100 cash the land purchase is still confirmed before being refused, while the room
        // purchase is refused at once and room 3 stays locked.
        TestHost.Run("set PropertyManage.Cash 100");
        TestHost.Run("call Land#1.OnClickUnLock");
        Confirm();
        Assert.Equal("资金不足！无法购买土地", Notice());
        TestHost.Click(Room(3));
        TestHost.Run("call FactoryInfoPanel.BuyRoom");
        Assert.Equal("资金不足！无法购买房产", Notice());
        Assert.Equal(RoomTypeEnum.Locked, Room(3).RoomType);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void SelectAndInspectARoom()
    {
        NewGame();
        // The starting warehouse has no pick machine, can be dismantled and cannot be built as a
        // warehouse. An empty room shows empty info texts and enables the warehouse button.
        RoomItem warehouse = Panel.roomItemList.First(r => r.RoomType == RoomTypeEnum.Warehouse);
        TestHost.Click(warehouse);
        Assert.True(Panel.IsShowPanel);
        Assert.Equal("仓库", Panel.roomTypeText.text);
        Assert.Equal("仓库", Panel.roomContectText.text);
        Assert.Equal("未安装全自动拣货机", Panel.roomPickMachineText.text);
        Assert.True(Panel.dismantleButton.enabled);
        Assert.False(Panel.buildWareHouseBtn.enabled);
        TestHost.Click(Room(0));
        Assert.Equal("空房间", Panel.roomTypeText.text);
        Assert.Equal(("", ""), (Panel.roomInfoText.text, Panel.roomPickMachineText.text));
        Assert.True(Panel.buildWareHouseBtn.enabled);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void GiveAnEmptyRoomAUse()
    {
        NewGame();
        RoomItem room = TestHost.Click(Room(0));
        // Use 4 asks to build the lab for 3000, and the lab gets a manual machine as a child.
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 4");
        Assert.Equal("是否使用3000建设 科研中心", Dialog());
        Confirm();
        Assert.Equal(RoomTypeEnum.Lab, room.RoomType);
        Assert.NotNull(room.GetComponentInChildren<ManualMachine>());
        Assert.Equal(5000000 - 3000, Cash);

        RoomItem other = TestHost.Click(Room(1));
        TestHost.Run("set PropertyManage.Cash 100");
        // With 100 cash, use 1 (warehouse) is refused after confirming, and room 1 stays empty.
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 1");
        Confirm();
        Assert.Equal("资金不足！无法建设仓库", Notice());
        Assert.Equal(RoomTypeEnum.Empty, other.RoomType);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void UpgradeStorageSpaceAndDormBeds()
    {
        NewGame();
        RoomItem warehouse = TestHost.Click(Story(RoomTypeEnum.Warehouse));
        // One upgrade costs 10000 and brings every cache box of the warehouse to 600.
        TestHost.Run("call FactoryInfoPanel.SetRoomCacheSpace");
        Confirm();
        Assert.All(warehouse.WareHouse.cacheBoxeList, b => Assert.Equal(600, b.Accommodation));
        Assert.Equal("购买成功，存储空间已经升级", Notice());
        Assert.Equal(5000000 - 10000, Cash);

        // the selected rooms (first toggle) up to a typed target: 600 -> 800 costs 20000 + 30000
        TestHost.Run("set FactoryInfoPanel.targetCacheNumInput 800");
        TestHost.Run("call FactoryInfoPanel.SetAllChooseRoomCacheSpace");
        Assert.Equal("是否花费50000给选择的房间类型最低升级到800？", Dialog());
        Confirm();
        Assert.All(warehouse.WareHouse.cacheBoxeList, b => Assert.Equal(800, b.Accommodation));

        RoomItem dorm = TestHost.Click(Room(0));
        // Use 3 makes a dorm. Its upgrade adds 5 beds, taking PeopleMax to 10.
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 3");
        Confirm();
        TestHost.Click(dorm);
        TestHost.Run("call FactoryInfoPanel.SetRoomCacheSpace");
        Confirm();
        Assert.Equal(10, dorm.Dorm.PeopleMax);
        Assert.Equal("购买成功，已增加5床位", Notice());
        // At 50 beds the upgrade is refused at once with the cap notice, without a dialog.
        TestHost.Run("set Dorm.PeopleMax 50");
        TestHost.Run("call FactoryInfoPanel.SetRoomCacheSpace");
        Assert.Equal("宿舍床位已到达上限！人再多就要挤死了", Notice());

        TestHost.Click(warehouse);
        // A refused warehouse upgrade leaves the first box at 800.
        TestHost.Run("set PropertyManage.Cash 100");
        TestHost.Run("call FactoryInfoPanel.SetRoomCacheSpace");
        Confirm();
        Assert.Equal("资金不足！无法升级存储空间", Notice());
        Assert.Equal(800, warehouse.WareHouse.cacheBoxeList[0].Accommodation);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void DemolishRooms()
    {
        NewGame();
        RoomItem plant = TestHost.Click(Story(RoomTypeEnum.Plant));
        // Demolishing the plant refunds half of 20000, giving 5,010,000, and records a deal with
        // the property company named in the assertion.
        TestHost.Run("call FactoryInfoPanel.RemoveRoom");
        Assert.StartsWith("是否确认拆除建筑？", Dialog());
        Confirm();
        Assert.Equal(RoomTypeEnum.Empty, plant.RoomType);
        Assert.Equal(5000000 + 20000 / 2, Cash);
        Assert.Equal("国度地产", MonoSingletonBase<PropertyManage>.Instance.DealList.Last().DealCompany.CompanyName);

        // bulk: the selected room (first toggle); its stock is refunded at half value
        RoomItem warehouse = TestHost.Click(Story(RoomTypeEnum.Warehouse));
        TestHost.Run("call FactoryInfoPanel.SetAllChooseRoomRemove");
        // The warehouse's stock is refunded too, so cash ends above 5,010,000.
        Assert.StartsWith("此操作将拆除1个房间", Dialog());
        Confirm();
        Assert.Equal(RoomTypeEnum.Empty, warehouse.RoomType);
        Assert.True(Cash > 5000000 + 10000);

        // a dorm has nothing to refund, yet it is asked for and demolished
        RoomItem dorm = TestHost.Click(Room(0));
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 3");
        Confirm();
        TestHost.Run("call FactoryInfoPanel.SetAllChooseRoomRemove");
        // The dialog still appears, stating a refund of 0.
        Assert.StartsWith("此操作将拆除1个房间，共返还金钱0 ", Dialog());
        Confirm();
        Assert.Equal(RoomTypeEnum.Empty, dorm.RoomType);

        // an empty room is refused without a dialog
        TestHost.Click(plant);
        // The plant room is empty now, so demolishing it opens no box.
        TestHost.Run("call FactoryInfoPanel.RemoveRoom");
        Assert.Null(Object.FindObjectOfType<MessageBoxDialog>());
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void DemolishAllRoomsPastAMine()
    {
        NewGame();
        // Seed 8 makes the event create the meteorite mine, as in the mining test below.
        Random.InitState(8);
        TestHost.Run("call GameEventManage.CreateGameEventItem");
        Confirm();
        TestHost.Run("call RoomManage.OnPointDown");
        TestHost.Run("mouse 0 -5");
        TestHost.Run("call RoomManage.OnPointUp");
        Confirm();
        Engine.Step();
        // The room built at (0, -5) becomes a warehouse. With the first toggle off and the fourth
        // on, the bulk removal covers 4 rooms, and afterwards no mine, warehouse or plant room may
        // remain, the new warehouse included.
        RoomItem last = TestHost.Click(Panel.roomItemList.Last());
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 1");
        Confirm();
        // Toggles are looked up by object name through Ref, and setting isOn changes which room
        // types the bulk action selects.
        TestHost.Run("set " + Ref<UnityEngine.UI.Toggle>(t => t.name == "ChooseRoomToggle1") + ".isOn 0");
        TestHost.Run("set " + Ref<UnityEngine.UI.Toggle>(t => t.name == "ChooseRoomToggle4") + ".isOn 1");
        TestHost.Run("call FactoryInfoPanel.SetAllChooseRoomRemove");
        Assert.StartsWith("此操作将拆除4个房间", Dialog());
        Confirm();
        Engine.Step();
        Assert.Equal(RoomTypeEnum.Empty, last.RoomType);
        Assert.DoesNotContain(Panel.roomItemList, r => r.RoomType == RoomTypeEnum.Digging || r.RoomType == RoomTypeEnum.Warehouse || r.RoomType == RoomTypeEnum.Plant);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void CopyARoomOntoAnEmptyRoom()
    {
        NewGame();
        RoomItem warehouse = TestHost.Click(Story(RoomTypeEnum.Warehouse));
        TestHost.Run("call FactoryInfoPanel.SetRoomCacheSpace");
        Confirm();
        // The copy is taken after the upgrade, so the paste carries the 600 capacity.
        TestHost.Run("call FactoryInfoPanel.OnClickCopyRoom");
        Confirm();
        RoomItem target = TestHost.Click(Room(0));
        TestHost.Run("call FactoryInfoPanel.OnClickPasteRoom");
        // build price and one +100 step; no solar panel to copy
        Assert.Equal("是否确定花费12000粘贴已复制的房间？", Dialog());
        Confirm();
        Engine.Step();
        Assert.Equal(RoomTypeEnum.Warehouse, target.RoomType);
        Assert.Equal(600, target.WareHouse.cacheBoxeList[0].Accommodation);
        // Cash falls by the 10000 upgrade and the 12000 paste.
        Assert.Equal(5000000 - 10000 - 12000, Cash);

        TestHost.Click(Room(1));
        TestHost.Run("set PropertyManage.Cash 100");
        // Pasting onto room 1 with 100 cash is refused after confirming and leaves the room empty.
        TestHost.Run("call FactoryInfoPanel.OnClickPasteRoom");
        Confirm();
        Assert.Equal("资金不足！无法复制房间", Notice());
        Assert.Equal(RoomTypeEnum.Empty, Room(1).RoomType);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void SetTheTaskPriorityOfRooms()
    {
        NewGame();
        RoomItem plant = Story(RoomTypeEnum.Plant);
        Engine.Run(2);
        TestHost.Click(plant);
        // Dropdown entry 0 sets priority -1, which the task queue shows as paused.
        TestHost.Run("set FactoryInfoPanel.roomTaskProDropdown 0");
        Assert.Equal(-1, plant.TaskPriority);
        Assert.Contains("(暂停任务)", MonoSingletonBase<TaskQueueManage>.Instance.TryGetTaskInfoStr(plant));

        // A typed 12 is capped at 9 in both the dialog and the result. Text that is not a number
        // gives priority 0.
        TestHost.Run("set FactoryInfoPanel.roomTaskProInput 12");
        TestHost.Run("call FactoryInfoPanel.SetAllChooseRoomTaskPriority");
        Assert.Equal("是否确定将所有选定的房间设置优先级为9", Dialog());
        Confirm();
        Assert.Equal(9, plant.TaskPriority);
        Assert.Contains("<优先级9>", MonoSingletonBase<TaskQueueManage>.Instance.TryGetTaskInfoStr(plant));

        TestHost.Run("set FactoryInfoPanel.roomTaskProInput abc");
        TestHost.Run("call FactoryInfoPanel.SetAllChooseRoomTaskPriority");
        Confirm();
        Assert.Equal(0, plant.TaskPriority);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void PutAMachineInARoom()
    {
        NewGame();
        RoomItem room = TestHost.Click(Room(0));
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 2");
        Assert.True(MonoSingletonBase<BuildOptionManage>.Instance.IsShowPanel);
        TestHost.Run("call " + Ref<OptionItem>(o => o.Machine.ItemName == "面包机") + ".OnClick");
        Assert.Equal("未解锁科技【自动烘焙技术】不能建造面包机！", Notice());
        TestHost.Run("call " + Ref<OptionItem>(o => o.Machine.ItemName == "锯木机") + ".OnClick");
        Assert.Equal("是否使用10000建造 锯木机", Dialog());
        Confirm();
        Engine.Step();
        Assert.Equal(RoomTypeEnum.Plant, room.RoomType);
        Assert.Equal("锯木机", room.Machine.ItemName);
        Assert.Equal("原木", room.Machine.MaterialCacheBoxList.Single().CurrCacheItems.itemName);
        Assert.Equal("木板", room.Machine.ProductCacheBoxList.Single().CurrCacheItems.itemName);
        Assert.Equal(5000000 - 10000, Cash);
        // the room is no longer empty: no build menu, so no second machine is bought for it
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 2");
        Assert.False(MonoSingletonBase<BuildOptionManage>.Instance.IsShowPanel);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void ItemTypeFilterShowsOnlyThatTypesMachines()
    {
        NewGame();
        TestHost.Click(Room(0));
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 2");
        BuildOptionManage build = MonoSingletonBase<BuildOptionManage>.Instance;
        ItemTypeButton wood = build.allBtnGridTrans.GetComponentsInChildren<ItemTypeButton>().Single(b => b.itemTypeNameText.text == "木类");
        wood.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        OptionItem[] options = build.machineGridTrans.GetComponentsInChildren<OptionItem>(true);
        Assert.Equal(new[] { "锯木机" }, options.Where(o => o.gameObject.activeSelf).Select(o => o.Machine.ItemName));
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void ProduceGoods()
    {
        NewGame();
        Machine machine = Story(RoomTypeEnum.Plant).Machine;
        string machineRef = Ref<Machine>(x => x == machine);
        // SetCacheBoxNum fills the product box as well as both material boxes, which is why the
        // product count goes from 20 to 21.
        TestHost.Run($"call {machineRef}.SetCacheBoxNum 20");
        Engine.Run(9);
        // one 5 s cycle: 2 iron ore and 1 coal make 1 steel
        Assert.Equal(18, machine.MaterialCacheBoxList[0].CurrCacheItems.itemNum);
        Assert.Equal(19, machine.MaterialCacheBoxList[1].CurrCacheItems.itemNum);
        Assert.Equal(21, machine.ProductCacheBoxList[0].CurrCacheItems.itemNum);

        // With the boxes at 0 the machine lacks materials, and a task to refill iron ore is queued
        // for its room.
        TestHost.Run($"call {machineRef}.SetCacheBoxNum 0");
        Engine.Run(1);
        Assert.Equal("缺少工作原料", machine.GetMachineRunStatusStr());
        Assert.Contains("补充[铁矿]", MonoSingletonBase<TaskQueueManage>.Instance.TryGetTaskInfoStr(machine.belongToRoomObj.GetComponent<RoomItem>()));
        // At 200 the product box is full, a carry-out task for steel is queued, and no more steel
        // is added.
        TestHost.Run($"call {machineRef}.SetCacheBoxNum 200");
        Engine.Run(1);
        Assert.Equal("生产物品已满", machine.GetMachineRunStatusStr());
        Assert.Contains("搬运出炼钢车间 内[钢材]", MonoSingletonBase<TaskQueueManage>.Instance.TryGetTaskInfoStr(machine.belongToRoomObj.GetComponent<RoomItem>()));
        Assert.Equal(200, machine.ProductCacheBoxList[0].CurrCacheItems.itemNum);

        // boxes in another order than the recipe still feed it
        machine.MaterialCacheBoxList.Reverse();
        // Refilling to 20 is enough for the reversed boxes to bring the machine back to Runing.
        TestHost.Run($"call {machineRef}.SetCacheBoxNum 20");
        Engine.Run(1);
        Assert.Equal(MachineRunStatusEnum.Runing, machine.MachineRunStatus);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void MachineBreakdown()
    {
        NewGame();
        Machine machine = Story(RoomTypeEnum.Plant).Machine;
        string machineRef = Ref<Machine>(x => x == machine);
        // With errPro at 1 and 50 of each item, the machine is in Error within 11 seconds, its
        // room shows the fault text, and a repair task is queued.
        TestHost.Run($"set {machineRef}.errPro 1");
        TestHost.Run($"call {machineRef}.SetCacheBoxNum 50");
        Engine.Run(11);
        Assert.Equal(MachineRunStatusEnum.Error, machine.MachineRunStatus);
        Assert.Equal("故障", machine.belongToRoomObj.GetComponent<RoomItem>().statusText.text);
        Assert.True(MonoSingletonBase<TaskQueueManage>.Instance.TryCheckIsHaveTask(TaskItem.taskItemTypeEnum.RepairMachine));
        // The steel count is recorded and must not change over six more seconds while the machine
        // is broken.
        float steel = machine.ProductCacheBoxList[0].CurrCacheItems.itemNum;
        Engine.Run(6);
        Assert.Equal(steel, machine.ProductCacheBoxList[0].CurrCacheItems.itemNum);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void StopRestartAndTuneMachines()
    {
        NewGame();
        Machine machine = Story(RoomTypeEnum.Plant).Machine;
        string machineRef = Ref<Machine>(x => x == machine);
        TestHost.Run($"call FactoryInfoPanel.OnClickMachine {machineRef}");
        // Starting the empty machine gives LackOfItems. After stopping, filling and running 6
        // seconds, it stays stopped with the product still at 20.
        TestHost.Run("call FactoryInfoPanel.OnClickRunMachine");
        Assert.Equal(MachineRunStatusEnum.LackOfItems, machine.MachineRunStatus);
        TestHost.Run("call FactoryInfoPanel.OnClickStopMachine");
        TestHost.Run($"call {machineRef}.SetCacheBoxNum 20");
        Engine.Run(6);
        Assert.Equal(MachineRunStatusEnum.Stop, machine.MachineRunStatus);
        Assert.Equal(20, machine.ProductCacheBoxList[0].CurrCacheItems.itemNum);
        TestHost.Run("call FactoryInfoPanel.OnClickRunMachine");
        Assert.Equal(MachineRunStatusEnum.Runing, machine.MachineRunStatus);

        // The panel sliders set the selected machine's warnings directly. The global call with
        // mode 1 then overwrites the input warning with 0.7; mode 2 sets the output warning, as in
        // the message box test.
        TestHost.Run("set FactoryInfoPanel.machineInCacheSlider 0.3");
        TestHost.Run("set FactoryInfoPanel.machineOutCacheSlider 0.9");
        Assert.Equal(0.3f, machine.InCacheBoxWaringPCT);
        Assert.Equal(0.9f, machine.OutCacheBoxWaringPCT);
        TestHost.Run("set SetManage.InCacheSlider 0.7");
        TestHost.Run("call SetManage.OnClickSetAllMachineTaskValue 1");
        Confirm();
        Assert.Equal(0.7f, machine.InCacheBoxWaringPCT);

        // Stop all and run all each ask first, and the machine's status follows them.
        TestHost.Run("call FactoryInfoPanel.OnClickStopAllMachine");
        Assert.Equal("是否停止所有设备运行？", Dialog());
        Confirm();
        Assert.Equal(MachineRunStatusEnum.Stop, machine.MachineRunStatus);
        TestHost.Run("call FactoryInfoPanel.OnClickRunAllMachine");
        Confirm();
        Assert.Equal(MachineRunStatusEnum.Runing, machine.MachineRunStatus);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void UpgradeMachinesAndFitPurifiers()
    {
        NewGame();
        Machine machine = Story(RoomTypeEnum.Plant).Machine;
        string machineRef = Ref<Machine>(x => x == machine);
        TestHost.Run($"call FactoryInfoPanel.OnClickMachine {machineRef}");
        // Level 2 costs 10000 and raises the machine's power value to 2760.
        TestHost.Run("call FactoryInfoPanel.OnClickUpgradeLevel");
        Assert.Equal("是否花费10000升级设备到等级2", Dialog());
        Confirm();
        Assert.Equal(2, machine.Level);
        Assert.Equal("升级设备完成！", Notice());
        Assert.Equal(2760, machine.TryGetMachineElectricPowerValue(), 1);

        // The purifier needs the pollution tech. Once it is installed for 5000, pollution is 10 *
        // 0.1 * 0.85 = 0.85, lower than the 1.0 the pollution test gets at level 1 with a
        // purifier.
        TestHost.Run("call FactoryInfoPanel.OnClickInstall");
        Assert.Equal("未解锁科技【污染净化技术】不能安装净化设备！", Notice());
        TestHost.Run("call TechTreeManage.SetUnLockTech 污染净化技术");
        TestHost.Run("call FactoryInfoPanel.OnClickInstall");
        Confirm();
        Assert.True(machine.IsInstall);
        Assert.Equal(10 * 0.1f * 0.85f, machine.TryGetMachinePollutionValue(), 3);
        Assert.Equal(5000000 - 10000 - 5000, Cash);

        TestHost.Run("set PropertyManage.Cash 100");
        TestHost.Run("call FactoryInfoPanel.OnClickUpgradeLevel");
        Confirm();
        Assert.Equal("资金不足！无法升级设备", Notice());
        // At level 5 a further upgrade is refused without a dialog.
        TestHost.Run($"set {machineRef}.Level 5");
        TestHost.Run("call FactoryInfoPanel.OnClickUpgradeLevel");
        Assert.Equal("已到达最高级 无需再升级！", Notice());
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void PollutionAndItemStatistics()
    {
        NewGame();
        var statistics = MonoSingletonBase<ItemStatisticManage>.Instance;
        // A new game holds 400 iron ore.
        Assert.Equal(400, statistics.TryGetItemNum("铁矿"));
        // one steel furnace (pollution 10)
        Assert.Equal("良好", statistics.TryGetPollutionLevel());
        Assert.Equal("良好", statistics.pollutionText.text);
        TestHost.Run("call TechTreeManage.SetUnLockTech 污染净化技术");
        // Purifying every machine lowers pollution from 10 to 1.0, which changes both the level
        // string and the label.
        TestHost.Run("call FactoryInfoPanel.OnClickAllInstall");
        Confirm();
        Assert.Equal("工厂污染值：1.0\n污染等级：优秀", statistics.TryGetPollutionStr());
        Assert.Equal("优秀", statistics.pollutionText.text);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void MineOreFromAMeteoriteMine()
    {
        NewGame();
        Random.InitState(8); // the event draw falls on the meteorite
        TestHost.Run("call GameEventManage.CreateGameEventItem");
        Assert.Contains("天外陨石", Dialog());
        Confirm();
        Engine.Step();
        RoomItem mine = Story(RoomTypeEnum.Digging);
        Digging digging = mine.Digging;
        string diggingRef = Ref<Digging>(x => x == digging);
        // The mine's box holds 2000. Each Exploit adds 30 and takes 30 from the remaining storage.
        Assert.Equal(2000, digging.OutCacheBox.Accommodation);
        float remain = digging.RemainStorage;
        Assert.Equal("True", TestHost.Run($"call {diggingRef}.Exploit"));
        Assert.Equal(30, digging.OutCacheBox.CurrCacheItems.itemNum);
        Assert.Equal(remain - 30, digging.RemainStorage);
        // After a technician is hired, the queue holds an exploit task for the mine within 11
        // seconds, and output passes 30 after 8 more.
        StaffAndTransportTests.Hire(0, StaffTypeEnum.Technician, true);
        Engine.Run(11);
        Assert.Contains(MonoSingletonBase<TaskQueueManage>.Instance.TaskItemList, t => t.TaskRoomItem == mine && t.TaskItemType == TaskItem.taskItemTypeEnum.Exploit);
        Engine.Run(8);
        Assert.True(digging.OutCacheBox.CurrCacheItems.itemNum > 30);

        TestHost.Run("call DiggingShowManage.OnOpenPanel");
        var row = (DiggingShowItem)HostApp.Find("DiggingShowItem");
        Assert.StartsWith("正常开采", row.diggingStatusText.text);
        // Pausing from the list sets the mine's priority to -1, and output stays at its recorded
        // value for four seconds.
        TestHost.Run("call DiggingShowItem.OnClickSetStatus");
        Assert.StartsWith("暂停开采", row.diggingStatusText.text);
        Assert.Equal(-1, mine.TaskPriority);
        float mined = digging.OutCacheBox.CurrCacheItems.itemNum;
        Engine.Run(4);
        Assert.Equal(mined, digging.OutCacheBox.CurrCacheItems.itemNum);

        // a full box refuses, an exhausted mine goes away
        digging.OutCacheBox.CurrCacheItems.itemNum = 1980;
        Assert.Equal("False", TestHost.Run($"call {diggingRef}.Exploit"));
        digging.OutCacheBox.CurrCacheItems.itemNum = 0;
        digging.RemainStorage = 10;
        TestHost.Run($"call {diggingRef}.Exploit");
        Engine.Step();
        // Unity's overloaded == makes a destroyed object equal null. The room and its tasks must
        // be gone, and two more seconds check that running goes on without errors.
        Assert.True(mine == null);
        Assert.DoesNotContain(Panel.roomItemList, r => r == mine);
        Assert.DoesNotContain(MonoSingletonBase<TaskQueueManage>.Instance.TaskItemList, t => t.TaskRoomItem == mine);
        Engine.Run(2);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void InstallSolarPanels()
    {
        NewGame();
        RoomItem room = TestHost.Click(Room(0));
        // Solar needs its tech, and installing it costs 50000.
        TestHost.Run("call FactoryInfoPanel.OnClickInstallSolarPower");
        Assert.Equal("未解锁科技【太阳能利用】不能安装太阳能！", Notice());
        TestHost.Run("call TechTreeManage.SetUnLockTech 太阳能利用");
        TestHost.Run("call FactoryInfoPanel.OnClickInstallSolarPower");
        Assert.Equal("是否花费50000安装太阳能发电板？", Dialog());
        Confirm();
        Assert.True(room.IsInstallSolarPower);
        Assert.Equal(5000000 - 50000, Cash);
        // One second from hour 9.5 makes the hour's generated energy 20 with one panel.
        TestHost.Run("set GameTimeManage.GameTime 9.5");
        Engine.Run(1);
        Assert.Equal(20, MonoSingletonBase<ElectricSystemManage>.Instance.AllHourGeneratedEnergy);

        TestHost.Click(Room(1));
        TestHost.Run("set PropertyManage.Cash 100");
        // Room 1 with 100 cash is refused after confirming and gets no panel.
        TestHost.Run("call FactoryInfoPanel.OnClickInstallSolarPower");
        Confirm();
        Assert.Equal("资金不足！无法安装太阳能发电板", Notice());
        Assert.False(Room(1).IsInstallSolarPower);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void BillElectricityOnDay04()
    {
        NewGame();
        var electric = MonoSingletonBase<ElectricSystemManage>.Instance;
        var property = MonoSingletonBase<PropertyManage>.Instance;
        // the steel furnace uses 3 kW, billed at 1.2 an hour
        TestHost.Run("set GameTimeManage.GameTime 70.5");
        Engine.Run(1);
        Assert.Equal(-3.6f, electric.AccumulatedCosts, 3);
        Engine.Run(1);
        Assert.Equal("整月工厂用电总费用", property.DealList.Last().DealInfo);
        Assert.Equal(-3.6f, property.DealList.Last().DealTotalPrice, 3);
        Assert.Contains("月电费已交齐！", TestHost.Notices);

        // a month later, with no money, the bill becomes back pay
        TestHost.Run("set GameTimeManage.GameTime 814.5");
        Engine.Run(1);
        TestHost.Run("set PropertyManage.Cash 1");
        Engine.Run(1);
        Assert.Contains("资金不足，无法支付电费！", TestHost.Notices);
        Deal backPay = property.DealList.Last();
        Assert.Equal("拖欠费用（员工工资或用电费用）", backPay.DealInfo);
        Assert.Equal(-7.2f, backPay.DealTotalPrice, 3);
        Assert.Empty(TestHost.Exceptions);
    }
}
