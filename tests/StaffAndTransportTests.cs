/*
 * Plays the factory game through TestHost commands and Engine time to check staff hiring,
 * inspection, firing and hours. It also checks the task queue that hands work to porters and
 * technicians, wages and back pay, and transport carts. Warehouse allow lists and the pickers
 * fitted to rooms and loading bays are covered as well. Helpers find rooms by type, total items
 * across a room's CacheBox children, hire an applicant row with a chosen staff type, and buy from
 * a supplier. A purchase sends out a TransportCart. Tests then compare cash, notices logged with
 * the 【通知】 prefix and scene objects, and require that no exceptions were recorded.
 */
using System.Collections.Generic;
using System.Linq;
using Together;
using UnityEngine;
using Xunit;

/// <summary>Staff, tasks and transport, warehouses and pickers.</summary>
public class StaffAndTransportTests
{
    /// <summary>Presses the open dialog's confirm button.</summary>
    static void Confirm()
    {
        // The first EventTriggerListener must be the confirm button before it is pressed, so a
        // test fails here rather than clicking the wrong control.
        Assert.Equal("ConfirmButton", HostApp.Find("EventTriggerListener#0").name);
        TestHost.Confirm();
    }

    /// <summary>
    /// Notices reach the log as the fixed prefix plus the message, so matching needs the whole
    /// text.
    /// </summary>
    static bool Noticed(string text) => TestHost.Logs.Contains("【通知】" + text);
    static float Cash => MonoSingletonBase<PropertyManage>.Instance.Cash;
    static FactoryInfoPanel Panel => MonoSingletonBase<FactoryInfoPanel>.Instance;
    static TaskQueueManage Tasks => MonoSingletonBase<TaskQueueManage>.Instance;
    /// <summary>
    /// Picks the first room of the type in list order. First throws when no room has that type.
    /// </summary>
    internal static RoomItem Warehouse => Panel.roomItemList.First(r => r.RoomType == RoomTypeEnum.Warehouse);
    static RoomItem Plant => Panel.roomItemList.First(r => r.RoomType == RoomTypeEnum.Plant);
    /// <summary>
    /// Gathers every T component, several per object if present, from all objects
    /// Engine.SceneObjects returns.
    /// </summary>
    static List<T> All<T>() where T : Component => Engine.SceneObjects().SelectMany(g => g.GetComponents<T>()).ToList();

    /// <summary>Hires the applicant of row n, whose trade is chosen first.</summary>
    internal static People Hire(int row, StaffTypeEnum type, bool allDay = false)
    {
        ((AppointPeopleItem)HostApp.Find("AppointPeopleItem#" + row)).PeopleClass.StaffType = type;
        // The staff type is written to the row's data before its click hires it. The new hire is
        // taken as the last entry of PeopleList.
        TestHost.Run("call AppointPeopleItem#" + row + ".OnClick");
        People people = Panel.PeopleList.Last();
        // allDay sets hours 0 through 23, so the person counts as on duty at any game time.
        if (allDay)
            people.WorkTimeList = Enumerable.Range(0, 24).ToList();
        return people;
    }

    /// <summary>
    /// Sums itemNum over the room's CacheBox children holding the named item. Boxes holding other
    /// items add nothing.
    /// </summary>
    static float Items(RoomItem room, string item) =>
        room.GetComponentsInChildren<CacheBox>().Where(b => b.CurrCacheItems.itemName == item).Sum(b => b.CurrCacheItems.itemNum);

    /// <summary>Buys units of the first offered item from a supplier; returns the item.</summary>
    static string Buy(int units)
    {
        // Opens supplier 1's offer and sets the first prepay row's amount on both its DealItem and
        // its input field before OnClickInputNum. The item name is read before the order is
        // confirmed.
        TestHost.Run("call TradeDetailManage.OnLookForCompany 1");
        ((PrePayItem)HostApp.Find("PrePayItem#0")).DealItem.Num = units;
        TestHost.Run("set PrePayItem#0.itemNumInput " + units);
        TestHost.Run("call PrePayItem#0.OnClickInputNum");
        string item = ((PrePayItem)HostApp.Find("PrePayItem#0")).itemNameText.text;
        TestHost.Run("call TradeDetailManage.OnClickEnsure");
        return item;
    }

    [Fact]
    public void HireAnApplicant()
    {
        TestHost.NewGame();
        var row = (AppointPeopleItem)HostApp.Find("AppointPeopleItem#0");
        string name = row.PeopleClass.PersonName;
        TestHost.Run("call AppointPeopleItem#0.OnClick");
        People people = Assert.Single(Panel.PeopleList);
        Assert.Equal(name, people.PeopleClass.PersonName);
        // Hiring adds one PeopleSetItem row linked to the same People object, and the applicant
        // row's CurrState becomes 1.
        Assert.Same(people, Assert.Single(All<PeopleSetItem>()).People);
        Assert.Equal(1, row.CurrState);
        // The hire notice must begin with the hire text and end with the person's name.
        Assert.Contains(TestHost.Logs, l => l.StartsWith("【通知】成功雇佣") && l.EndsWith(name));

        // With no video ad ready the staff ad only reports a reload, and three applicant rows
        // remain. Once the scene is marked ready, the ad adds a fourth applicant flagged as
        // one-time.
        TestHost.Run("call TgAdsManage.PlayStaffVidioAds");
        Assert.True(Noticed("啊哦,加载未完成，已重新加载 请重试"));
        Assert.Equal(3, All<AppointPeopleItem>().Count);
        TGSDK.SetAdReadyForTest("YOUR_VIDEO_AD_SCENE_ID", true);
        TestHost.Run("call TgAdsManage.PlayStaffVidioAds");
        Assert.Equal(4, All<AppointPeopleItem>().Count);
        Assert.True(All<AppointPeopleItem>().Last().IsOnceTimes);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void InspectAndFilterStaff()
    {
        TestHost.NewGame();
        People porter = Hire(0, StaffTypeEnum.Hamal);
        People technician = Hire(1, StaffTypeEnum.Technician);
        // Selecting the first person fills the info panel with their trade and their pay shown
        // without decimals. It also shows the default hours of 8:00-20:00 and a staff count of 2.
        TestHost.Run("call People#0.OnClickPeople");
        Assert.Equal(porter.PeopleClass.PersonName, Panel.staffNameText.text);
        Assert.Equal("搬运工", Panel.staffTypeText.text);
        Assert.Equal(porter.PeopleClass.Pay.ToString("F0"), Panel.staffPayText.text);
        Assert.Equal("8:00-20:00", Panel.staffWorkTimeText.text);
        Assert.Equal("2", Panel.staffNumText.text);
        TestHost.Run("call FactoryInfoPanel.OnForcePeople");
        // OnForcePeople moves the map camera onto the person; positions are compared in x and y
        // only.
        Assert.Equal((Vector2)porter.transform.position, (Vector2)MonoSingletonBase<MapCamera>.Instance.transform.position);

        // Staff type filter 2 hides the porter's row and keeps the technician's, and filter 0
        // shows every row again.
        TestHost.Run("call FactoryInfoPanel.OnClickStaffType 2");
        var rows = All<PeopleSetItem>();
        Assert.False(rows.First(r => r.People == porter).gameObject.activeSelf);
        Assert.True(rows.First(r => r.People == technician).gameObject.activeSelf);
        TestHost.Run("call FactoryInfoPanel.OnClickStaffType 0");
        Assert.All(rows, r => Assert.True(r.gameObject.activeSelf));
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void FireAStaffMember()
    {
        TestHost.NewGame();
        People people = Hire(0, StaffTypeEnum.Hamal);
        Hire(1, StaffTypeEnum.Hamal);
        TestHost.Run("call People#0.OnClickPeople");
        TestHost.Run("call FactoryInfoPanel.DismissalPeople");
        // Dismissal asks for confirmation and charges one month's pay, so cash drops from the
        // starting 5000000 by that pay.
        Assert.Equal("确定解雇员工吗？需要赔付一个月工资", MonoSingletonBase<MessageBoxDialog>.Instance.MessageText.text);
        Confirm();
        Assert.True(people.IsFired);
        Assert.Equal(5000000 - people.PeopleClass.Pay, Cash);
        Assert.True(Noticed("辞退员工完成！员工结算薪资已支付"));
        // Dismissing the same person again only reports that they leave after the current task.
        // One second later they are gone from PeopleList and a single People remains.
        TestHost.Run("call FactoryInfoPanel.DismissalPeople");
        Confirm();
        Assert.True(Noticed("员工已辞退，完成当前任务后离开"));
        Engine.Run(1f);
        Assert.DoesNotContain(people, Panel.PeopleList);
        Assert.Single(All<People>());

        // With 10 cash the final pay cannot be covered, so the remaining person is not fired.
        TestHost.Run("set PropertyManage.Cash 10");
        TestHost.Run("call People#0.OnClickPeople");
        TestHost.Run("call FactoryInfoPanel.DismissalPeople");
        Confirm();
        Assert.True(Noticed("辞退员工失败！员工结算薪资无法支付"));
        Assert.False(Panel.PeopleList[0].IsFired);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void SetStaffWorkingHours()
    {
        TestHost.NewGame();
        People first = Hire(0, StaffTypeEnum.Hamal);
        People second = Hire(1, StaffTypeEnum.Hamal);
        TestHost.Run("call People#0.OnClickPeople");
        TestHost.Run("call FactoryInfoPanel.OnClickSetWorkTime");
        var editor = MonoSingletonBase<PeopleSetWorkManage>.Instance.singlePeopleWorkItem;
        Assert.True(MonoSingletonBase<PeopleSetWorkManage>.Instance.setWorkPanel.activeSelf);
        Assert.Equal(first.PeopleClass.PersonName, editor.workNameText.text);

        // Work-time mode 0 adds a touched hour and mode 1 removes one. Hour 2 is added and hour 8
        // dropped for the first person at once.
        TestHost.Run("call FactoryInfoPanel.OnClickWorkTime 0");
        editor.timeSetList[2].OnTouchThis();
        TestHost.Run("call FactoryInfoPanel.OnClickWorkTime 1");
        editor.timeSetList[8].OnTouchThis();
        Assert.Contains(2, first.WorkTimeList);
        Assert.DoesNotContain(8, first.WorkTimeList);
        // After 1.5 s the editor cells and the panel text match the list. The text joins
        // consecutive hours into ranges: 2 gives 2:00-3:00, and 9 to 19 give 9:00-20:00.
        Engine.Run(1.5f);
        Assert.True(editor.timeSetList[2].IsWorkTime);
        Assert.False(editor.timeSetList[8].IsWorkTime);
        Assert.Equal("2:00-3:00 9:00-20:00", Panel.staffWorkTimeText.text);

        // Copy then paste onto the second person gives equal hours held in a separate list, so
        // editing one later leaves the other alone.
        TestHost.Run("call FactoryInfoPanel.OnClickCopyWorkTime");
        TestHost.Run("call People#1.OnClickPeople");
        TestHost.Run("call FactoryInfoPanel.OnClickPasteWorkTime");
        Assert.Equal(first.WorkTimeList.OrderBy(h => h), second.WorkTimeList.OrderBy(h => h));
        Assert.NotSame(first.WorkTimeList, second.WorkTimeList);
        Assert.True(All<PeopleSetItem>().First(r => r.People == second).timeSetList[2].IsWorkTime);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void PorterFillsAMachineFromTheWarehouse()
    {
        TestHost.NewGame();
        // The new game starts with 400 ore in the warehouse and none in the plant.
        Assert.Equal(400, Items(Warehouse, "铁矿"));
        Assert.Equal(0, Items(Plant, "铁矿"));
        People porter = Hire(0, StaffTypeEnum.Hamal, true);
        // In 12 s an all-day porter must carry some ore across and have a work count above zero.
        Engine.Run(12f);
        Assert.True(Items(Plant, "铁矿") > 0);
        Assert.True(Items(Warehouse, "铁矿") < 400);
        Assert.True(porter.WorkNum > 0);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void TechnicianReturnsABrokenMachineToRunning()
    {
        TestHost.NewGame();
        Machine machine = Plant.Machine;
        // The machine is broken and the room's HP lowered to 40 before a technician who works at
        // all hours is hired.
        machine.MachineRunStatus = MachineRunStatusEnum.Error;
        Plant.Hp = 40;
        People technician = Hire(0, StaffTypeEnum.Technician, true);
        Engine.Run(4f);
        // Within 4 s the technician holds the repair task. Ten seconds later the machine is
        // running, HP is back to MaxHp, and no repair task is left in the queue.
        Assert.Equal(TaskItem.taskItemTypeEnum.RepairMachine, technician.TaskItem.TaskItemType);
        Engine.Run(10f);
        Assert.NotEqual(MachineRunStatusEnum.Error, machine.MachineRunStatus);
        Assert.Equal(Plant.MaxHp, Plant.Hp);
        Assert.False(Tasks.TryCheckIsHaveTask(TaskItem.taskItemTypeEnum.RepairMachine));
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void StaffSleepInADormBedOutsideWorkHours()
    {
        TestHost.NewGame();
        // RoomItem#0, set to use 3 and confirmed, becomes a dorm.
        RoomItem room = TestHost.Click((RoomItem)HostApp.Find("RoomItem#0"));
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 3");
        Confirm();
        Assert.Equal(RoomTypeEnum.Dorm, room.RoomType);
        People people = Hire(0, StaffTypeEnum.Hamal);
        // The porter's default hours do not include the current game hour, so they start off duty.
        Assert.DoesNotContain(MonoSingletonBase<GameTimeManage>.Instance.GameTimeInt, people.WorkTimeList);
        // Within 7.5 s exactly one bed is taken, by this porter, who is asleep at the bed's
        // position.
        Engine.Run(7.5f);
        Bed bed = room.GetComponentsInChildren<Bed>().Single(b => b.People != null);
        Assert.Same(people, bed.People);
        Assert.Equal(PeopleStatusEnum.Sleep, people.PeopleStatus);
        Assert.Equal((Vector2)bed.transform.position, (Vector2)people.transform.position);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void ResearcherLeavesTheLabWhenTheShiftEnds()
    {
        TestHost.NewGame();
        RoomItem room = TestHost.Click((RoomItem)HostApp.Find("RoomItem#0"));
        // Use 4 makes the room a lab, and the researcher's hours are narrowed to 0 through 7.
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 4");
        Confirm();
        People researcher = Hire(0, StaffTypeEnum.Researchers);
        researcher.WorkTimeList = Enumerable.Range(0, 8).ToList();
        // At 7.5 s the researcher is operating the lab's ManualMachine. Two seconds on, they hold
        // no task and are no longer OnWork.
        Engine.Run(7.5f);
        Assert.Same(researcher, room.GetComponentInChildren<ManualMachine>().OperatePeople);
        Engine.Run(2f);
        Assert.Null(researcher.TaskItem);
        Assert.NotEqual(PeopleStatusEnum.OnWork, researcher.PeopleStatus);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void PayWagesOnDay05()
    {
        TestHost.NewGame();
        People porter = Hire(0, StaffTypeEnum.Hamal);
        People technician = Hire(1, StaffTypeEnum.Technician);
        // Three runs of 24 s and then one more bring the date to day 05, when wages go out.
        Engine.Run(24f * 3);
        float before = Cash;
        Engine.Run(24f);
        Assert.Equal("05", MonoSingletonBase<GameTimeManage>.Instance.GameDate.ToString("dd"));
        Assert.True(Noticed("全体员工工资已发放完毕！"));
        // joined on day 01: 3 of 30 days
        Assert.Equal(before - (porter.PeopleClass.Pay + technician.PeopleClass.Pay) * 3 / 30f, Cash, 0);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void UnpaidWagesBecomeBackPay()
    {
        TestHost.NewGame();
        Hire(0, StaffTypeEnum.Hamal);
        Engine.Run(24f);
        // With cash at 1, a forced PayCalculation cannot cover the wages.
        TestHost.Run("set PropertyManage.Cash 1");
        TestHost.Run("call PropertyManage.PayCalculation");
        Assert.True(Noticed("资金不足，无法支付全部员工工资！请尽快解决！"));
        // the back pay exceeds the cash, so the judge sells assets and settles it
        Assert.True(Noticed("拖欠债务处理完成"));
        // After the settlement no back pay remains.
        Assert.Equal(0, MonoSingletonBase<PropertyManage>.Instance.BackPay);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void UnpaidWagesAddToEarlierBackPay()
    {
        TestHost.NewGame();
        Hire(0, StaffTypeEnum.Hamal);
        Engine.Run(24f);
        // A paid run with ample cash measures one wage bill as the drop in cash.
        TestHost.Run("set PropertyManage.Cash 100000");
        float before = Cash;
        TestHost.Run("call PropertyManage.PayCalculation");
        float wages = before - Cash;
        // 1 owed from before, within the cash, so nothing is judged until the wages go unpaid
        TestHost.Run("set PropertyManage.Cash 1");
        TestHost.Run("set PropertyManage.BackPay 1");
        TestHost.Run("call PropertyManage.PayCalculation");
        // The settlement deal with the debt office is the last such deal, and it totals minus the
        // new wages plus the earlier 1. For example, wages of 100 give -101.
        Deal settled = MonoSingletonBase<PropertyManage>.Instance.DealList.Last(d => d.DealCompany.CompanyName == "债务处理中心");
        Assert.Equal(-(wages + 1), settled.DealTotalPrice, 0);
    }

    [Fact]
    public void QueueWorkAsTasks()
    {
        TestHost.NewGame();
        // After 4 s the plant has reported its ore box, giving exactly one CarryInCacheBox task
        // for that box.
        Engine.Run(4f);
        CacheBox ironBox = Plant.Machine.MaterialCacheBoxList.First(b => b.CurrCacheItems.itemName == "铁矿");
        TaskItem carry = Assert.Single(Tasks.TaskItemList, t => t.TaskCacheBox == ironBox);
        Assert.Equal(TaskItem.taskItemTypeEnum.CarryInCacheBox, carry.TaskItemType);
        Assert.Contains("补充[铁矿]到炼钢车间 <优先级0> 状态：", Tasks.TryGetTaskInfoStr(Plant));

        int count = Tasks.TaskItemList.Count;
        // Reporting the same box again adds no task, so duplicates are dropped.
        Tasks.TryReportTask(Plant, ironBox, 1, 3);
        Assert.Equal(count, Tasks.TaskItemList.Count);
        // Setting Error twice still leaves a single repair task.
        Plant.Machine.MachineRunStatus = MachineRunStatusEnum.Error;
        Plant.Machine.MachineRunStatus = MachineRunStatusEnum.Error;
        Assert.Single(Tasks.TaskItemList, t => t.TaskItemType == TaskItem.taskItemTypeEnum.RepairMachine);
        Assert.Contains("参与[炼钢车间]的修理工作", Tasks.TryGetTaskInfoStr(Plant));

        // Priority -1 pauses the room's tasks, and the info text marks them paused.
        Tasks.TrySetTaskPriority(Plant, -1);
        Assert.Contains("(暂停任务)", Tasks.TryGetTaskInfoStr(Plant));
        TestHost.Run("call TaskQueueManage.OnClickOpenPanel");
        // After OnClickOpenPanel here, the queue panel reports as not shown.
        Assert.False(Tasks.IsShowPanel);
        // TryRemoveTask drops every task that belongs to the room.
        Tasks.TryRemoveTask(Plant);
        Assert.DoesNotContain(Tasks.TaskItemList, t => t.TaskRoomItem == Plant);

        // a demolished lab takes its research task with it
        RoomItem lab = TestHost.Click((RoomItem)HostApp.Find("RoomItem#0"));
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 4");
        Confirm();
        // After 1.5 s the new lab has a single research task.
        Engine.Run(1.5f);
        Assert.Single(Tasks.TaskItemList, t => t.TaskRoomItem == lab && t.TaskItemType == TaskItem.taskItemTypeEnum.Research);
        TestHost.Click(lab);
        TestHost.Run("call FactoryInfoPanel.RemoveRoom");
        Confirm();
        Engine.Run(1.5f);
        Assert.DoesNotContain(Tasks.TaskItemList, t => t.TaskRoomItem == lab);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void HandOutTasksAndChooseBoxes()
    {
        TestHost.NewGame();
        People porter = Hire(0, StaffTypeEnum.Hamal);
        People technician = Hire(1, StaffTypeEnum.Technician);
        Engine.Run(4f);
        Plant.Machine.MachineRunStatus = MachineRunStatusEnum.Error;
        // With the machine broken, the technician is handed the repair and the porter a carry task
        // that records the porter as its receiver.
        Assert.True(Tasks.TryReceivedWork(technician));
        Assert.Equal(TaskItem.taskItemTypeEnum.RepairMachine, technician.TaskItem.TaskItemType);
        Assert.True(Tasks.TryReceivedWork(porter));
        Assert.Equal(TaskItem.taskItemTypeEnum.CarryInCacheBox, porter.TaskItem.TaskItemType);
        Assert.Same(porter, porter.TaskItem.ReceivedPeople);

        // Once the plant's tasks are paused, a third porter finds nothing to take.
        Tasks.TrySetTaskPriority(Plant, -1);
        People other = Hire(2, StaffTypeEnum.Hamal);
        Assert.False(Tasks.TryReceivedWork(other));

        Vector2 from = Plant.transform.position;
        // Searching from the plant for ore returns a warehouse box holding ore.
        CacheBox iron = Tasks.GetBestRoomByItem("铁矿", 50, from, 2, 1);
        Assert.Equal("铁矿", iron.CurrCacheItems.itemName);
        Assert.Same(Warehouse, iron.BelongToRoomItem);
        // The second search, with the last two arguments swapped, also lands in the warehouse, and
        // the returned box reports the requested item.
        CacheBox empty = Tasks.GetBestRoomByItem("原木", 50, from, 1, 2);
        Assert.Same(Warehouse, empty.BelongToRoomItem);
        Assert.Equal("原木", empty.CurrCacheItems.itemName);
        // An item nothing holds gives null.
        Assert.Null(Tasks.GetBestRoomByItem("面包", 50, from, 2, 1));
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void ACartDeliversAnOrderAndLeaves()
    {
        TestHost.NewGame();
        People porter = Hire(0, StaffTypeEnum.Hamal, true);
        // The porter's per-trip and total carrying limits are raised to 500 and 5000.
        porter.PeopleClass.CarryOneTime = 500;
        porter.PeopleClass.CarryingWeight = 5000;
        string item = Buy(200);
        Assert.True(Noticed("进货订单生成成功，运输车已派出！"));
        var cart = (TransportCart)HostApp.Find("TransportCart");
        // The order sends a cart whose boxes hold the full 200 units.
        Assert.Equal(200, cart.wareHouse.cacheBoxeList.Sum(b => b.CurrCacheItems.itemNum));

        // A second order while the lane is occupied is refused, and no second cart appears.
        Buy(200);
        Assert.True(Noticed("已有运输车占据车道 请等待车道空余"));
        Assert.Single(All<TransportCart>());

        // After 14 s the cart has CarStatus 1 and the queue holds a CarryOutCacheBox task for its
        // RoomItem.
        Engine.Run(14f);
        Assert.Equal(1, cart.CarStatus);
        Assert.Contains(Tasks.TaskItemList, t => t.TaskRoomItem == cart.GetComponent<RoomItem>() && t.TaskItemType == TaskItem.taskItemTypeEnum.CarryOutCacheBox);
        Engine.Run(60f);
        Assert.Equal(200, Items(Warehouse, item));
        // Unity's overloaded equality makes a destroyed cart compare equal to null, so this checks
        // that the cart left after delivery.
        Assert.True(cart == null);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void ACartCarriesTheWholeOrder()
    {
        TestHost.NewGame();
        // A 3000-unit order is all on the one cart, spread across its boxes.
        string item = Buy(3000);
        var cart = (TransportCart)HostApp.Find("TransportCart");
        Assert.Equal(3000, cart.wareHouse.cacheBoxeList.Where(b => b.CurrCacheItems.itemName == item).Sum(b => b.CurrCacheItems.itemNum));
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void SetWhatAWarehouseMayHold()
    {
        TestHost.NewGame();
        TestHost.Click(Warehouse);
        TestHost.Run("call FactoryInfoPanel.OnSetCacheAllowList");
        Assert.True(MonoSingletonBase<SetCacheAllowManage>.Instance.IsShowPanel);
        // Toggling the ore entry, then copying and confirming, leaves ore disallowed in every box
        // of this warehouse while coal stays allowed.
        All<SetCacheAllowShowItem>().First(r => r.Item.ItemName == "铁矿").OnClickItem();
        TestHost.Run("call SetCacheAllowManage.OnClickCopy");
        TestHost.Run("call SetCacheAllowManage.OnClickEnsure");
        Assert.All(Warehouse.WareHouse.cacheBoxeList, b => Assert.False(b.IsAllowItem("铁矿")));
        Assert.True(Warehouse.WareHouse.cacheBoxeList[0].IsAllowItem("煤矿"));
        // The ore already stored now has to leave, so the warehouse gets exactly one haul-out
        // task.
        TaskItem haul = Assert.Single(Tasks.TaskItemList, t => t.TaskRoomItem == Warehouse);
        Assert.Equal("搬运出仓库 内[铁矿]", haul.TaskInfo);

        // stock still not allowed after the haul gets a new task
        Tasks.TryFinishWork(haul);
        // After the haul is finished and 16 s pass, a new carry-out task exists for the warehouse.
        Engine.Run(16f);
        Assert.Single(Tasks.TaskItemList, t => t.TaskRoomItem == Warehouse && t.TaskItemType == TaskItem.taskItemTypeEnum.CarryOutCacheBox);

        // all warehouses: allow everything again
        TestHost.Run("call FactoryInfoPanel.OnSetCacheAllowList");
        // Allowing every item and applying it to all warehouses asks for confirmation first.
        TestHost.Run("call SetCacheAllowManage.OnClickSetAllItemAllow true");
        TestHost.Run("call SetCacheAllowManage.OnClickAllEnsure");
        Assert.Equal("是否一键设置所有仓库允许列表？", MonoSingletonBase<MessageBoxDialog>.Instance.MessageText.text);
        Confirm();
        Assert.True(Warehouse.WareHouse.cacheBoxeList[0].IsAllowItem("铁矿"));
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void InstallUpgradeAndPauseARoomPicker()
    {
        TestHost.NewGame();
        TestHost.Click(Plant);
        TestHost.Run("call FactoryInfoPanel.SetRoomInstallPickMachine");
        // Installing without the picking tech unlocked is refused. The tech is then unlocked
        // directly on its tree item.
        Assert.True(Noticed("未解锁科技【自动分拣技术】不能安装设备！"));
        All<TechTreeItem>().First(t => t.Tech.TechName == "自动分拣技术").IsUnLocked = true;
        TestHost.Run("call FactoryInfoPanel.SetRoomInstallPickMachine");
        Confirm();
        Assert.True(Noticed("安装全自动拣货机完成"));
        // The install costs 1000000 of the starting 5000000.
        Assert.Equal(4000000, Cash);
        PickingMachine picker = Plant.GetComponent<PickingMachine>();
        // A new picker starts with radius 5 and weight 800, running, and reaches the warehouse.
        Assert.Equal((5f, 800f, 1), (picker.Radius, picker.PickWeight, picker.RunStatus));
        Assert.Contains(Warehouse, picker.pickRoomItems);

        // A second install on the same room upgrades the picker to radius 10 and weight 1100, and
        // status 0 pauses it.
        TestHost.Run("call FactoryInfoPanel.SetRoomInstallPickMachine");
        Confirm();
        Assert.Equal((10f, 1100f), (picker.Radius, picker.PickWeight));
        TestHost.Run("call FactoryInfoPanel.SetRoomPickMachineStatus 0");
        Assert.Equal(0, picker.RunStatus);

        // With 100 cash the warehouse install is refused and no picker is added.
        TestHost.Run("set PropertyManage.Cash 100");
        TestHost.Click(Warehouse);
        TestHost.Run("call FactoryInfoPanel.SetRoomInstallPickMachine");
        Confirm();
        Assert.True(Noticed("资金不足！无法安装全自动拣货机"));
        Assert.Null(Warehouse.GetComponent<PickingMachine>());
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void UnlockALoadingBayAndFitItsPicker()
    {
        TestHost.NewGame();
        var bay = (CarStayPos)HostApp.Find("CarStayPos#1");
        // Bay 1 starts locked, and unlocking it costs 30000.
        Assert.True(bay.IsLocked);
        TestHost.Run("call CarStayPos#1.OnClickCarStay");
        Confirm();
        Assert.False(bay.IsLocked);
        Assert.True(Noticed("车辆运输点已打通！ "));
        Assert.Equal(5000000 - 30000, Cash);

        // The remaining 4970000 is not enough for a bay picker, so no PickingMachine is added.
        TestHost.Run("call CarStayPos#1.OnClickInstallPickMachine");
        Confirm();
        Assert.True(Noticed("资金不足！无法安装自动拣货设备"));
        Assert.Null(bay.GetComponent<PickingMachine>());
        TestHost.Run("set PropertyManage.Cash 20000000");
        TestHost.Run("call CarStayPos#1.OnClickInstallPickMachine");
        Confirm();
        Assert.True(Noticed("车辆自动拣货设备已安装！ "));
        // A bay picker starts at radius 10 and weight 800, and an upgrade takes it to 15 and 1100.
        Assert.Equal("【运行中】自动拣货设备 范围:10 运输重量800", bay.pickMachineText.text);
        TestHost.Run("call CarStayPos#1.OnClickInstallPickMachine");
        Confirm();
        Assert.Equal("【运行中】自动拣货设备 范围:15 运输重量1100", bay.pickMachineText.text);
        // Pausing leaves the status text starting with the paused marker.
        TestHost.Run("call CarStayPos#1.OnClickSetPickMachineStatue 0");
        Assert.Equal(0, bay.GetComponent<PickingMachine>().RunStatus);
        Assert.StartsWith("【已暂停】", bay.pickMachineText.text);

        // With 100 cash, bay 2 stays locked.
        TestHost.Run("set PropertyManage.Cash 100");
        TestHost.Run("call CarStayPos#2.OnClickCarStay");
        Confirm();
        Assert.True(Noticed("资金不足！无法打通车辆运输点"));
        Assert.True(((CarStayPos)HostApp.Find("CarStayPos#2")).IsLocked);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void PickersMoveGoodsBetweenRoomsInTheirRadius()
    {
        TestHost.NewGame();
        TestHost.Run("set PropertyManage.Cash 20000000");
        All<TechTreeItem>().First(t => t.Tech.TechName == "自动分拣技术").IsUnLocked = true;
        TestHost.Click(Plant);
        TestHost.Run("call FactoryInfoPanel.SetRoomInstallPickMachine");
        Confirm();
        // The picker is paused right after install, so the warehouse ore is untouched for 21 s.
        TestHost.Run("call FactoryInfoPanel.SetRoomPickMachineStatus 0");
        // one picker is served every 20 s
        Engine.Run(21f);
        Assert.Equal(400, Items(Warehouse, "铁矿"));
        // Once resumed, the picker takes ore out of the warehouse within 21 s.
        TestHost.Run("call FactoryInfoPanel.SetRoomPickMachineStatus 1");
        Engine.Run(21f);
        Assert.True(Items(Warehouse, "铁矿") < 400);

        // bay 1's picker at its starting radius unloads a parked cart into the starting rooms
        TestHost.Run("call FactoryInfoPanel.SetRoomPickMachineStatus 0");
        TestHost.Run("call CarStayPos#0.OnClickInstallPickMachine");
        Confirm();
        string item = Buy(200);
        float stock = Items(Warehouse, item) + Items(Plant, item);
        var cart = (TransportCart)HostApp.Find("TransportCart");
        // After 40 s the cart's 200 units have moved into the warehouse or the plant, and the cart
        // is empty.
        Engine.Run(40f);
        Assert.Equal(stock + 200, Items(Warehouse, item) + Items(Plant, item));
        Assert.Equal(0, cart.wareHouse.cacheBoxeList.Sum(b => b.CurrCacheItems.itemNum));
        Assert.Empty(TestHost.Exceptions);
    }
}
