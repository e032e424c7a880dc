/*
 * Drives a running game through TestHost commands and Engine ticks to check random events, debt
 * handling, alien invasion, turrets and achievements. Each test starts a game through NewGame,
 * sometimes in a story mode, and seeds Unity's Random where a roll decides the outcome. It then
 * reads the result from manager singletons, the message dialog and TestHost.Logs. Every test ends
 * by asserting that TestHost recorded no exceptions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EventsAndEnemiesTests
{
    /// <summary>Starts a new game, in the story mode of the n-th menu item when given.</summary>
    static void NewGame(int storyItem = -1)
    {
        TestHost.Start();
        // The story item is clicked before OnClickNewGame, so the game starts in that mode; the
        // step and one run then let the new game begin before the test acts on it.
        if (storyItem >= 0)
            TestHost.Run("call StoryModeItem#" + storyItem + ".OnClickStoryModeItem");
        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
        Engine.Run(1);
    }

    /// <summary>
    /// Text of the shared message box, which most tests compare against the notice they expect.
    /// </summary>
    static string Dialog() => ((MessageBoxDialog)HostApp.Find("MessageBoxDialog")).MessageText.text;

    static void Confirm()
    {
        // One step first, so the dialog raised by the previous command is in place before
        // TestHost.Confirm answers it; an empty reply is expected.
        Engine.Step();
        Assert.Equal("", TestHost.Confirm());
    }

    [Fact]
    public void AnEventIsRolledAfterTheDayChange()
    {
        NewGame(3); // 福祸相依
        // The fixed seed decides which event is rolled, so the dialog and tooltip checks give the
        // same result on every run.
        Random.InitState(63);
        Engine.Run(45);
        GameEventManage events = GameEventManage.Instance;
        Assert.NotNull(events.GameEventItem);
        Assert.StartsWith("发生了事件[" + events.TryGetGameEventTypeStr(events.GameEventItem.gameEventType) + "]", Dialog());
        Assert.EndsWith(" 0天", events.gameEventInfoText.text);
        int tip = 0;
        while (((TooltipShowItem)HostApp.Find("TooltipShowItem#" + tip)).tooltipType != "GameEvent") tip++;
        TestHost.Run("call TooltipShowItem#" + tip + ".OnPointerDown click");
        Assert.StartsWith("[", TooltipPanel.Instance.toolTipText.text);
        Assert.True(TooltipPanel.Instance.IsShowPanel);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void AConfirmedMeteoriteLeavesAMine()
    {
        NewGame();
        Random.InitState(64);
        // Rerolls up to 60 times until a meteorite landing is current; the ?. treats a missing
        // event as not yet found.
        for (int i = 0; i < 60 && GameEventManage.Instance.GameEventItem?.gameEventType != GameEventManage.GameEventTypeEnum.MeteoriteLand; i++)
        {
            // EndEvent comes before CreateGameEventItem so that each roll replaces the previous
            // event.
            TestHost.Run("call GameEventManage.EndEvent");
            TestHost.Run("call GameEventManage.CreateGameEventItem");
        }
        Assert.Equal("发生了事件[天外陨石] 可能会持续一段时间\n", Dialog());
        Confirm();
        RoomItem mine = FactoryInfoPanel.Instance.roomItemList.Single(r => r.RoomType == RoomTypeEnum.Digging);
        // The new mine's storage must fall between 50000 and 99998, and it is still untouched, so
        // remaining equals total.
        Assert.InRange(mine.Digging.TotalStorage, 50000, 99998);
        Assert.Equal(mine.Digging.TotalStorage, mine.Digging.RemainStorage);
        Assert.Single(DiggingShowManage.Instance.DiggingShowItemList);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void AFineThatCashCannotCoverIsRefused()
    {
        NewGame();
        TestHost.Run("set ItemStatisticManage.pollutionValue 50");
        Random.InitState(640);
        int tries = 0;
        do
        {
            TestHost.Run("call GameEventManage.EndEvent");
            TestHost.Run("call GameEventManage.CreateGameEventItem");
        } while (!Dialog().Contains("行政决定罚款") && ++tries < 60);
        // Cash is emptied after the fine is rolled but before it is confirmed, so the payment
        // meets an empty account.
        TestHost.Run("set PropertyManage.Cash 0");
        Confirm();
        Assert.Contains("【通知】资金不足！无法支付行政罚款", TestHost.Logs);
        // The refused fine leaves cash at zero rather than driving it below zero.
        Assert.Equal(0, PropertyManage.Instance.Cash);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void ConfirmingAnEventThatHasEndedDoesNothing()
    {
        NewGame();
        // The event is created and then ended, so Confirm answers a dialog whose event is gone;
        // this must not throw.
        TestHost.Run("call GameEventManage.CreateGameEventItem");
        TestHost.Run("call GameEventManage.EndEvent");
        Confirm();
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void AnUnpaidPowerBillSellsGoods()
    {
        NewGame();
        TestHost.Run("set PropertyManage.Cash 0");
        // 71 is one hour before 72 = 3 × 24, so Run(2) crosses midnight into the day the power
        // bill falls due.
        TestHost.Run("set GameTimeManage.GameTime 71");
        Engine.Run(2); // day 04: the power bill
        Assert.Contains("【通知】资金不足，无法支付电费！", TestHost.Logs);
        Assert.StartsWith("检查到您无力支付当前贷款或员工工资，法院判处资产抵债！", Dialog());
        // The shortfall is met by a forced sale that must include 400 iron ore; afterwards the
        // back pay is cleared and cash is positive.
        Assert.Contains(PropertyManage.Instance.DealList, d => d.DealInfo == "资产抵债" && d.DealItems.Any(x => x.Item == "铁矿" && x.Num == 400));
        Assert.Contains("【通知】拖欠债务处理完成", TestHost.Logs);
        Assert.Equal(0, PropertyManage.Instance.BackPay);
        Assert.True(PropertyManage.Instance.Cash > 0);

        // a lab is listed by name at half what building it cost
        TestHost.Run("call FactoryInfoPanel.OnClickRommItem RoomItem#0");
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 4");
        Confirm();
        // With cash at zero, setting a back pay of 8000 starts a second forced sale, this time
        // with a lab on the list.
        TestHost.Run("set PropertyManage.Cash 0");
        TestHost.Run("set PropertyManage.BackPay 8000");
        // 1500 is half of a 3000 build cost.
        Assert.Contains(PropertyManage.Instance.DealList, d => d.DealInfo == "资产抵债" && d.DealItems.Any(x => x.Item == "实验台" && x.DealPrice == 1500));
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void AnOverdueLoanIsPaidFromTheSaleWithoutABackPayNotice()
    {
        NewGame();
        TestHost.Run("call BankItem#0.OnClick");
        BankLoan loan = TradeManage.Instance.BankLoanList[0].Bankloan;
        // Cash is 20000 short of the loan's prepayment sum, so cash alone cannot repay the loan.
        TestHost.Run("set PropertyManage.Cash " + (int)(loan.TryGetPrePayMoney() - 20000));
        // For example, Day 30 gives 767, one hour before 768 = 32 × 24, so Run(2) crosses a
        // midnight.
        TestHost.Run("set GameTimeManage.GameTime " + (loan.Day * 24 + 47));
        Engine.Run(2);
        Assert.Empty(TradeManage.Instance.BankLoanList);
        Assert.Contains(PropertyManage.Instance.DealList, d => d.DealInfo == "资产抵债");
        Assert.DoesNotContain(TestHost.Logs, l => l.Contains("无法支付拖欠费用"));
        // Status 0, unlike the 2 seen when debts exceed all assets, means the game carries on
        // after the sale.
        Assert.Equal(0, GameJudge.Instance.GameStatus);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void DebtsBeyondAllAssetsEndTheGame()
    {
        NewGame();
        string save = Path.Combine(Application.persistentDataPath, "save1.json");
        // A dummy save file, named in the "filePath" pref, gives the game-over flow a save to
        // delete.
        File.WriteAllText(save, "{}");
        PlayerPrefs.SetString("filePath", save);
        TestHost.Run("set PropertyManage.Cash 0");
        // With no cash, a back pay of 100,000,000 exceeds everything the company owns, so the game
        // ends at once and every room is gone.
        TestHost.Run("set PropertyManage.BackPay 100000000");
        Assert.Equal(2, GameJudge.Instance.GameStatus);
        Assert.True(GameJudge.Instance.gameOverPanel.activeSelf);
        Assert.Empty(FactoryInfoPanel.Instance.roomItemList);
        // Confirming the game-over panel deletes the save and returns to MainScene.
        TestHost.Run("call GameJudge.OnClickEnsure");
        Engine.Step();
        Assert.False(File.Exists(save));
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        // 'load game' now finds no save, as before the first one
        TestHost.Run("call MainGamePanel.OnClickLoadGame");
        Engine.Step();
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void AliensAreAnnouncedAndInvadeOnDayTen()
    {
        NewGame(1); // 异族入侵
        // 215 and later 239 are each one hour before a midnight (216 and 240), so the two runs
        // cross consecutive day changes: first the warning, then the invasion.
        TestHost.Run("set GameTimeManage.GameTime 215");
        Engine.Run(2);
        Assert.StartsWith("注意明天将会有异族从四周随机位置入侵", Dialog());
        Confirm();
        TestHost.Run("set GameTimeManage.GameTime 239");
        Engine.Run(2);
        Assert.StartsWith("有异族入侵！！", Dialog());
        // The invasion must spawn exactly three enemies.
        Assert.Equal(3, EnemyManage.Instance.GetAllEnemy().Count);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void AnEnemyDamagesARoomWhichAsksForRepair()
    {
        NewGame(1);
        RoomItem room = FactoryInfoPanel.Instance.roomItemList.First(r => r.RoomName == "仓库");
        EnemyManage.Instance.CreateEnemy(room.transform.position, 1f);
        // Eight ticks give the enemy time to damage the warehouse, which must then queue a repair
        // task for that room.
        Engine.Run(8);
        Assert.True(room.Hp < room.MaxHp);
        Assert.Contains(TaskQueueManage.Instance.TaskItemList, t => t.TaskRoomItem == room && t.TaskItemType == TaskItem.taskItemTypeEnum.RepairMachine);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void OtherStoriesHaveNoInvasion()
    {
        NewGame();
        // This is the same hour that brings the invasion in story 1, but with the default story no
        // enemy appears.
        TestHost.Run("set GameTimeManage.GameTime 239");
        Engine.Run(2);
        Assert.Empty(EnemyManage.Instance.GetAllEnemy());
        Assert.Empty(TestHost.Exceptions);
    }

    /// <summary>
    /// Scans weapon options by index with no upper bound, so the name must exist among the options.
    /// </summary>
    static WeaponOptionItem Option(string name)
    {
        for (int i = 0; ; i++)
        {
            var item = (WeaponOptionItem)HostApp.Find("WeaponOptionItem#" + i);
            if (item.Weapon.WeaponName == name) return item;
        }
    }

    static void ClickEmptyRoom()
    {
        // A press and release at (-10, 3), where ATurretIsBuiltOnAnEmptyRoom later finds its room,
        // selects it before use 5 is chosen.
        TestHost.Run("mouse -10 3 down");
        TestHost.Run("mouse -10 3 up");
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 5");
    }

    [Fact]
    public void ATurretIsBuiltOnAnEmptyRoom()
    {
        NewGame(1);
        ClickEmptyRoom();
        Assert.True(WeaponManage.Instance.IsShowPanel);
        Option("速射机枪").OnClick();
        Assert.Equal("是否使用30000建造 速射机枪", Dialog());
        Confirm();
        RoomItem room = FactoryInfoPanel.Instance.roomItemList.First(r => r.transform.position == new Vector3(-10, 3, 0));
        Assert.Equal(RoomTypeEnum.Weapon, room.RoomType);
        Assert.Equal("速射机枪", room.Weapon.WeaponName);
        Assert.Equal(200, room.Weapon.InCacheBox.Accommodation);
        // The 30000 build cost is taken from the 2,000,000 this story is expected to start with.
        Assert.Equal(2000000 - 30000, PropertyManage.Instance.Cash);
        Assert.False(WeaponManage.Instance.IsShowPanel);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void TurretsNeedMoneyAndTheInvasionStory()
    {
        NewGame(1);
        // 1000 is below the price of the heavy cannon, so its build is refused.
        TestHost.Run("set PropertyManage.Cash 1000");
        ClickEmptyRoom();
        Option("重型机炮").OnClick();
        Confirm();
        Assert.Contains("【通知】资金不足！无法建设重型机炮", TestHost.Logs);
        // A second game in the default story; here the same click must be refused with the
        // story-only notice, and the weapon panel stays shut.
        NewGame();
        ClickEmptyRoom();
        Assert.Contains("【通知】仅【异族入侵】故事模式可用", TestHost.Logs);
        Assert.False(WeaponManage.Instance.IsShowPanel);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void ATurretAsksForAmmoAndFiresOnlyWithAmmo()
    {
        NewGame(1);
        Random.InitState(69);
        // The game's existing turret and the room it belongs to.
        Weapon weapon = (Weapon)HostApp.Find("Weapon");
        RoomItem room = weapon.belongToRoomObj.GetComponent<RoomItem>();
        // The enemy stays by the warehouse it attacks, 4 units from the turret.
        EnemyManage.Instance.CreateEnemy(FactoryInfoPanel.Instance.roomItemList.First(r => r.RoomName == "仓库").transform.position, 1f);
        Enemy enemy = EnemyManage.Instance.GetAllEnemy()[0];
        Engine.Run(5);
        // With an empty ammo box the turret cannot fire, so the enemy keeps full health and the
        // room asks for ammo to be carried in.
        Assert.Equal(100, enemy.Hp);
        Assert.Contains(TaskQueueManage.Instance.TaskItemList, t => t.TaskRoomItem == room && t.TaskItemType == TaskItem.taskItemTypeEnum.CarryInCacheBox);
        // Ammo is put straight into the box, bypassing the carry task.
        weapon.InCacheBox.CurrCacheItems.itemNum = 150;
        Engine.Run(8);
        Assert.True(weapon.InCacheBox.CurrCacheItems.itemNum < 150);
        // The enemy may be destroyed, and then compares equal to null as a Unity object, or only
        // damaged.
        Assert.True(enemy == null || enemy.Hp < 100);
        Assert.Equal("普通弹药x" + weapon.InCacheBox.CurrCacheItems.itemNum, weapon.TryGetInCacheStr());
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void SpendingCompletesAnAchievementAndTheDailyCountResets()
    {
        NewGame();
        TestHost.Run("set ForbesManage.DonationInput 1000000");
        TestHost.Run("call ForbesManage.OnClickDonation");
        // The 1,000,000 donation counts as spending for the achievements read below.
        Confirm();
        var rows = AchievementManage.Instance.AchievementShowItemList;
        AchievementShowItem daily = rows.Single(r => r.Achievement.achievementType == AchievementTypeEnum.CashOutDay);
        AchievementShowItem total = rows.Single(r => r.Achievement.achievementType == AchievementTypeEnum.AllCashOut);
        // One donation completes the daily goal, but the total stands at 1000000/10000000 and is
        // still unfinished.
        Assert.Equal("已完成", daily.achievementBtnText.text);
        Assert.Equal("1000000/10000000", total.achievementProgressText.text);
        Assert.Equal("未完成", total.achievementBtnText.text);
        Assert.Equal("10/100", rows.Single(r => r.Achievement.achievementType == AchievementTypeEnum.FrameIn).achievementProgressText.text);
        // A 24-hour run crosses a day change: the daily count resets to 0/1000000 while the goal
        // stays marked as completed.
        Engine.Run(24);
        Assert.Equal("0/1000000", daily.achievementProgressText.text);
        Assert.Equal("已完成", daily.achievementBtnText.text);
        Assert.Empty(TestHost.Exceptions);
    }
}
