using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs J6-J22: rooms and land, machines and production, electricity.</summary>
public class RoomsAndMachinesTests
{
    static void NewGame()
    {
        TestHost.Start();
        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
    }

    /// <summary>Presses the open dialog's confirm button.</summary>
    static void Confirm()
    {
        Assert.Equal("ConfirmButton", HostApp.Find("EventTriggerListener#0").name);
        TestHost.Run("call EventTriggerListener#0.OnPointerClick click");
    }

    static string Notice() => MonoSingletonBase<SystemNotice>.Instance.noticeText.text;
    static float Cash => MonoSingletonBase<PropertyManage>.Instance.Cash;
    static FactoryInfoPanel Panel => MonoSingletonBase<FactoryInfoPanel>.Instance;

    /// <summary>Clicks a room on the map (press and release over it).</summary>
    static RoomItem Click(RoomItem room)
    {
        Vector3 p = room.transform.position;
        TestHost.Run($"mouse {p.x} {p.y} down");
        TestHost.Run($"mouse {p.x} {p.y} up");
        return room;
    }

    static RoomItem Room(int n) => (RoomItem)HostApp.Find("RoomItem#" + n);

    [Fact]
    public void J6_BuildARoomByDraggingAndMoveIt()
    {
        NewGame();
        int rooms = Panel.roomItemList.Count;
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
        Assert.Equal(5000000 - 3000, Cash);

        // move it by dragging; a drop onto another room is refused and the room goes back
        Click(built);
        TestHost.Run("call FactoryInfoPanel.OnMoveRoomDown");
        TestHost.Run("mouse 4 -7");
        TestHost.Run("call FactoryInfoPanel.OnMoveRoomUp");
        Assert.Equal(new Vector2(4, -7), (Vector2)built.transform.position);
        TestHost.Run("call FactoryInfoPanel.OnMoveRoomDown");
        TestHost.Run("mouse -10 3");
        TestHost.Run("call FactoryInfoPanel.OnMoveRoomUp");
        Assert.Equal(new Vector2(4, -7), (Vector2)built.transform.position);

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
    public void J7_BuyLandAndALockedRoom()
    {
        NewGame();
        var land = (Land)HostApp.Find("Land#0");
        TestHost.Run("call Land#0.OnClickUnLock");
        Confirm();
        Assert.False(land.IsLocked);
        Assert.False(land.landObj.activeSelf);
        Assert.Equal("土地购买成功！ ", Notice());

        RoomItem locked = Click(Room(2));
        Assert.Equal(RoomTypeEnum.Locked, locked.RoomType);
        TestHost.Run("call FactoryInfoPanel.BuyRoom");
        Assert.Equal(RoomTypeEnum.Empty, locked.RoomType);
        Assert.Equal("购买成功，您已拥有该房产", Notice());
        Assert.Equal(5000000 - 500000 - 3000, Cash);

        TestHost.Run("set PropertyManage.Cash 100");
        TestHost.Run("call Land#1.OnClickUnLock");
        Confirm();
        Assert.Equal("资金不足！无法购买土地", Notice());
        Click(Room(3));
        TestHost.Run("call FactoryInfoPanel.BuyRoom");
        Assert.Equal("资金不足！无法购买房产", Notice());
        Assert.Equal(RoomTypeEnum.Locked, Room(3).RoomType);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void J8_SelectAndInspectARoom()
    {
        NewGame();
        RoomItem warehouse = Panel.roomItemList.First(r => r.RoomType == RoomTypeEnum.Warehouse);
        Click(warehouse);
        Assert.True(Panel.IsShowPanel);
        Assert.Equal("仓库", Panel.roomTypeText.text);
        Assert.Equal("仓库", Panel.roomContectText.text);
        Assert.Equal("未安装全自动拣货机", Panel.roomPickMachineText.text);
        Assert.True(Panel.dismantleButton.enabled);
        Assert.False(Panel.buildWareHouseBtn.enabled);
        Click(Room(0));
        Assert.Equal("空房间", Panel.roomTypeText.text);
        Assert.True(Panel.buildWareHouseBtn.enabled);
        Assert.Empty(TestHost.Exceptions);
    }
}
