using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs J2, J72, J74-J77: save and load, the online rank list, cloud records, notices, analytics and ads.</summary>
public class SaveAndCloudTests
{
    static void NewGame()
    {
        TestHost.Start();
        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
    }

    static void Confirm() => TestHost.Run("call EventTriggerListener#0.OnPointerClick click");
    static FactoryInfoPanel Panel => MonoSingletonBase<FactoryInfoPanel>.Instance;
    static PropertyManage Property => MonoSingletonBase<PropertyManage>.Instance;
    static TradeManage Trade => MonoSingletonBase<TradeManage>.Instance;

    static void Click(Vector3 p)
    {
        TestHost.Run($"mouse {p.x} {p.y} down");
        TestHost.Run($"mouse {p.x} {p.y} up");
    }

    [Fact]
    public void J72_AutoSaveKeepsPlayingAndSaveAndBackRewritesTheSameFile()
    {
        NewGame();
        TestHost.Run("set SetManage.autoSaveGameSlider 1");
        Engine.Run(25f);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        string path = PlayerPrefs.GetString("filePath");
        Assert.Equal(1, JObject.Parse(File.ReadAllText(path))["fileItem"]["fileGameTime"].Value<int>());
        Assert.Single(MonoSingletonBase<SaveManage>.Instance.FileItemList);

        TestHost.Run("set PropertyManage.Cash 1234");
        TestHost.Run("call SetManage.OnClickSaveAndBack");
        Engine.Step();
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { path }, Directory.GetFiles(Path.GetDirectoryName(path)));
        Assert.Equal(1234, JObject.Parse(File.ReadAllText(path))["cash"].Value<float>());
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void J2_LoadASavedGameRestoresRoomsStaffCashAndLoan()
    {
        NewGame();
        RoomItem room = Panel.roomItemList.First(x => x.RoomType == RoomTypeEnum.Empty);
        Vector3 roomPos = room.transform.position;
        Click(roomPos);
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 1");
        Confirm();
        Assert.Equal(RoomTypeEnum.Warehouse, room.RoomType);
        TestHost.Run("call AppointPeopleItem#0.OnClick");
        TestHost.Run("call BankItem#0.OnClick");
        Engine.Run(2f);
        string person = Panel.PeopleList.Single().PeopleClass.PersonName;
        float cash = Property.Cash, loan = Trade.BankLoanList.Single().Bankloan.Money;
        var rooms = Panel.roomItemList.Select(x => (x.RoomType, (Vector2)x.transform.position)).ToList();
        TestHost.Run("call SetManage.OnClickSaveAndBack");
        Engine.Step();
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);

        TestHost.Run("call MainGamePanel.OnClickLoadGame");
        Engine.Step();
        Engine.Step();
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(rooms, Panel.roomItemList.Select(x => (x.RoomType, (Vector2)x.transform.position)).ToList());
        Assert.Equal(person, Panel.PeopleList.Single().PeopleClass.PersonName);
        Assert.Equal(cash, Property.Cash);
        Assert.Equal(loan, Trade.BankLoanList.Single().Bankloan.Money);
        Assert.Empty(TestHost.Exceptions);
    }
}
