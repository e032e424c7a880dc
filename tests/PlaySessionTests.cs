/*
 * Plays save-and-load round trips. A new game is brought into some state: a parked cart, a stopped
 * machine or unbilled power cost. The game is then saved with Save and Back, loaded from the main
 * menu, and the same state is checked again. Plant and Cart look their components up on each use,
 * so after loading they refer to the reloaded objects. Cart requires exactly one cart in the
 * scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Faults found by playing whole sessions, where parts meet.</summary>
public class PlaySessionTests
{
    static RoomItem Plant => MonoSingletonBase<FactoryInfoPanel>.Instance.roomItemList.First(r => r.RoomType == RoomTypeEnum.Plant);
    static TransportCart Cart => Engine.SceneObjects().SelectMany(g => g.GetComponents<TransportCart>()).Single();

    [Fact]
    public void ACartParkedAtSaveStaysParkedAfterLoad()
    {
        TestHost.Start();
        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
        // Buying 5000 from company 1 sends a cart. After 14 seconds it is expected in status 1,
        // and its position is recorded for comparison after the load.
        TestHost.Run("call TradeDetailManage.OnLookForCompany 1");
        TestHost.Run("call PrePayItem#0.OnClickSetNum 5000");
        TestHost.Run("call TradeDetailManage.OnClickEnsure");
        Engine.Run(14f);
        Assert.Equal(1, Cart.CarStatus);
        Vector3 parked = Cart.transform.position;
        TestHost.Run("call SetManage.OnClickSaveAndBack");
        Engine.Step();
        TestHost.Run("call MainGamePanel.OnClickLoadGame");
        Engine.Step();
        Engine.Run(2f);
        Assert.Equal(1, Cart.CarStatus);
        Assert.Equal(parked, Cart.transform.position);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void AStoppedMachineStaysStoppedAfterLoad()
    {
        TestHost.Start();
        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
        Vector3 p = Plant.transform.position;
        // Pressing and releasing the mouse over the plant selects it, and the panel's stop call
        // then acts on that machine.
        TestHost.Run($"mouse {p.x} {p.y} down");
        TestHost.Run($"mouse {p.x} {p.y} up");
        TestHost.Run("call FactoryInfoPanel.OnClickStopMachine");
        Assert.Equal(MachineRunStatusEnum.Stop, Plant.Machine.MachineRunStatus);
        TestHost.Run("call SetManage.OnClickSaveAndBack");
        Engine.Step();
        TestHost.Run("call MainGamePanel.OnClickLoadGame");
        Engine.Step();
        Engine.Run(2f);
        Assert.Equal(MachineRunStatusEnum.Stop, Plant.Machine.MachineRunStatus);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void TheMonthsPowerCostSurvivesSaveAndLoad()
    {
        TestHost.Start();
        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
        // Thirty seconds end well before the day-4 bill at hour 72 seen in the billing test, so
        // the power cost is still accumulated and negative.
        Engine.Run(30f);
        float costs = MonoSingletonBase<ElectricSystemManage>.Instance.AccumulatedCosts;
        Assert.True(costs < 0);
        TestHost.Run("call SetManage.OnClickSaveAndBack");
        Engine.Step();
        TestHost.Run("call MainGamePanel.OnClickLoadGame");
        Engine.Step();
        Engine.Step();
        // Two steps run after loading, and the costs are compared after rounding to whole numbers.
        Assert.Equal(costs, MonoSingletonBase<ElectricSystemManage>.Instance.AccumulatedCosts, 0);
        Assert.Empty(TestHost.Exceptions);
    }
}
