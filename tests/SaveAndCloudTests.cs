/*
 * Drives the running game through TestHost "call" and "set" strings and Engine time steps, then
 * checks scene names, singleton state, logs and files. The tests cover a save file written to the
 * path in the filePath preference and read back on load, and rank rows in the cloud tables behind
 * BmobDataControl. They also cover notices that are in force, and the analytics id and welcome ad.
 * Each test starts with TestHost.Start or TestHost.NewGame and ends by requiring that TestHost
 * recorded no exceptions. Cloud rows are read back through Rows, which takes whatever a BmobUnity
 * Find hands to its callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using cn.bmob.api;
using cn.bmob.io;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Save and load, the online rank list, cloud records, notices, analytics and ads.</summary>
public class SaveAndCloudTests
{
    /// <summary>
    /// These are evaluated on every access rather than stored, so each read goes back to the
    /// singleton's Instance.
    /// </summary>
    static FactoryInfoPanel Panel => MonoSingletonBase<FactoryInfoPanel>.Instance;
    static PropertyManage Property => MonoSingletonBase<PropertyManage>.Instance;
    static TradeManage Trade => MonoSingletonBase<TradeManage>.Instance;

    [Fact]
    public void AutoSaveKeepsPlayingAndSaveAndBackRewritesTheSameFile()
    {
        TestHost.NewGame();
        // The auto-save slider is set while the settings panel is open, between the two
        // OnClickSetPanel calls.
        TestHost.Run("call SetManage.OnClickSetPanel");
        TestHost.Run("set SetManage.autoSaveGameSlider 1");
        TestHost.Run("call SetManage.OnClickSetPanel");
        // After 25 s of engine time an auto-save must have run without leaving GameScene. The file
        // named by filePath must hold a game time of 1, and SaveManage must list exactly one save.
        Engine.Run(25f);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        string path = PlayerPrefs.GetString("filePath");
        Assert.Equal(1, JObject.Parse(File.ReadAllText(path))["fileItem"]["fileGameTime"].Value<int>());
        Assert.Single(MonoSingletonBase<SaveManage>.Instance.FileItemList);

        TestHost.Run("set PropertyManage.Cash 1234");
        // Save-and-back must write over the same file. The folder afterwards holds only that path,
        // and its JSON carries the cash of 1234 set just before.
        TestHost.Run("call SetManage.OnClickSaveAndBack");
        Engine.Step();
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { path }, Directory.GetFiles(Path.GetDirectoryName(path)));
        Assert.Equal(1234, JObject.Parse(File.ReadAllText(path))["cash"].Value<float>());
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void LoadASavedGameRestoresRoomsStaffCashAndLoan()
    {
        // with no save yet nothing is loaded and no story is set
        TestHost.Start();
        // OnClickLoadGame with nothing saved is checked by cash staying 0 and the staff list
        // staying empty.
        TestHost.Run("call MainGamePanel.OnClickLoadGame");
        Engine.Step();
        Assert.Equal((0f, 0), (Property.Cash, Panel.PeopleList.Count));

        TestHost.NewGame();
        // An empty room is set to use 1 and confirmed, which makes it a warehouse. An applicant is
        // then hired and the first bank loan taken, so the save has rooms, staff, cash and a loan
        // to restore.
        RoomItem room = Panel.roomItemList.First(x => x.RoomType == RoomTypeEnum.Empty);
        TestHost.Click(room);
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 1");
        TestHost.Confirm();
        Assert.Equal(RoomTypeEnum.Warehouse, room.RoomType);
        TestHost.Run("call AppointPeopleItem#0.OnClick");
        TestHost.Run("call BankItem#0.OnClick");
        Engine.Run(2f);
        string person = Panel.PeopleList.Single().PeopleClass.PersonName;
        float cash = Property.Cash, loan = Trade.BankLoanList.Single().Bankloan.Money;
        // Room type and 2D position are captured per room in list order, so the reload must
        // rebuild the rooms in the same order and place.
        var rooms = Panel.roomItemList.Select(x => (x.RoomType, (Vector2)x.transform.position)).ToList();
        TestHost.Run("call SetManage.OnClickSaveAndBack");
        Engine.Step();
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);

        TestHost.Run("call MainGamePanel.OnClickLoadGame");
        // Two engine steps are taken after the load call before the active scene is checked.
        Engine.Step();
        Engine.Step();
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(rooms, Panel.roomItemList.Select(x => (x.RoomType, (Vector2)x.transform.position)).ToList());
        Assert.Equal(person, Panel.PeopleList.Single().PeopleClass.PersonName);
        // Cash and the loan amount are compared exactly with the values read before saving.
        Assert.Equal(cash, Property.Cash);
        Assert.Equal(loan, Trade.BankLoanList.Single().Bankloan.Money);
        Assert.Empty(TestHost.Exceptions);
    }

    /// <summary>
    /// Story mode name used by every upload here and matched against StoryModeItem entries by name.
    /// </summary>
    const string Mode = "富二代的娱乐人生";
    static BmobDataControl Cloud => MonoSingletonBase<BmobDataControl>.Instance;
    static SqlControl Sql => MonoSingletonBase<SqlControl>.Instance;

    /// <summary>
    /// Runs an empty BmobQuery over a table and keeps the results handed to the callback. The
    /// method returns null unless Find calls back before returning, and the callers' Single would
    /// then throw.
    /// </summary>
    static List<T> Rows<T>(string table) where T : BmobTable, new()
    {
        List<T> rows = null;
        Cloud.bmobUnityObject.GetComponent<BmobUnity>().Find<T>(table, new BmobQuery(), (resp, e) => rows = resp.results);
        return rows;
    }

    [Fact]
    public void RankListShowsTheTopRowsOfAModeAndRenamesThePlayer()
    {
        TestHost.Start();
        string me = Sql.GetUserAnalysisUserId();
        // The rival ranks above the player on coin. The third row uses an older version string and
        // the highest coin of all.
        Cloud.UploadGameInfo("rival", "对手", Mode, 30, 9000000, DebugManage.Instance.Version);
        Cloud.UploadGameInfo(me, "老板", Mode, 10, 6000000, DebugManage.Instance.Version);
        Cloud.UploadGameInfo("old", "旧版", Mode, 5, 90000000, "0.1.5008");
        TestHost.Run("call RankListManage.OnOpenPanel");
        Assert.True(MonoSingletonBase<RankListManage>.Instance.rankListPanel.activeSelf);
        var item = UnityEngine.Object.FindObjectsOfType<StoryModeItem>().First(x => x.clickMode == "RankList" && x.StoryMode.storyModeName == Mode);
        item.OnClickStoryModeItem();
        Engine.Step();
        var rows = UnityEngine.Object.FindObjectsOfType<rankShowItem>();
        // The panel shows 20 rows whatever the number of uploads. Its third row shows filler text
        // instead of the old-version row, so rows whose version differs from
        // DebugManage.Instance.Version are left out despite the highest coin.
        Assert.Equal(20, rows.Length);
        Assert.Equal(new[] { "对手", "老板", "虚位以待" }, rows.Take(3).Select(x => x.userNameText.text));
        // Money text is the coin amount followed by a unit suffix.
        Assert.Equal("9000000金钱", rows[0].moneyText.text);
        // The player's own row, second here, is tinted (1, 0.8, 0.8).
        Assert.Equal(new Color(1, 0.8f, 0.8f), rows[1].showItemImg.color);

        TestHost.Run("set RankListManage.userNameInput 对手");
        TestHost.Run("call RankListManage.OnClickReSetName");
        // A name already held by another row is refused with a message, and nothing is renamed.
        Assert.Equal("此名称已存在！", MonoSingletonBase<RankListManage>.Instance.messageText.text);
        TestHost.Run("set RankListManage.userNameInput 大老板");
        TestHost.Run("call RankListManage.OnClickReSetName");
        // A free name is saved locally by SqlControl and also rewritten in the player's own cloud
        // GameInfo row.
        Assert.Equal("大老板", Sql.GetUserAnalysisUserName());
        Assert.Equal("大老板", Rows<GameInfo>("GameInfo").Single(x => x.UserId == me).UserName);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void CloudKeepsTheBestResultsAccountsAndFeedback()
    {
        TestHost.Start();
        Cloud.UploadGameInfo("u1", "老板", Mode, 10, 6000000, DebugManage.Instance.Version);
        // A lower coin for the same user and mode leaves the row as it was. A higher one, 7000000,
        // replaces both coin and game time (20).
        Cloud.UploadGameInfo("u1", "老板", Mode, 12, 100, DebugManage.Instance.Version);
        Assert.Equal(6000000, Rows<GameInfo>("GameInfo").Single().Coin.Get());
        Cloud.UploadGameInfo("u1", "老板", Mode, 20, 7000000, DebugManage.Instance.Version);
        Assert.Equal(new[] { 7000000.0, 20 }, Rows<GameInfo>("GameInfo").Select(x => new[] { x.Coin.Get(), x.GameTime.Get() }).Single());
        // a version outside the rank list's finds its own row too, so a second upload updates it
        Cloud.UploadGameInfo("u3", "旧版", Mode, 5, 100, "0.1.5008");
        Cloud.UploadGameInfo("u3", "旧版", Mode, 6, 200, "0.1.5008");
        Assert.Equal(200, Rows<GameInfo>("GameInfo").Single(x => x.UserId == "u3").Coin.Get());

        Cloud.UploadScore("老板", "local", 1, 50, 3.5);
        // Scores keep the higher value: 50 stays after 40 is uploaded. Once the account exists,
        // the kept row reports p1 as its player id.
        Cloud.UploadScore("老板", "local", 1, 40, 2);
        Cloud.FirstSetPlayer("p1", "pwd", "老板", "老板");
        Cloud.UploadPlayerInfo("p1", "pwd2", "新老板");
        GameScore score = Rows<GameScore>("GameScore").Single();
        Assert.Equal((50, "p1"), (score.score.Get(), score.PlayerId));
        List<PlayerInfo> players = null;
        // SelectPlayerInfo answers through a callback. It must find the player by the new password
        // and return the nickname set by UploadPlayerInfo.
        Cloud.SelectPlayerInfo("p1", "pwd2", x => players = x);
        Assert.Equal("新老板", players.Single().PlayerNickName);
        Cloud.InsertSuggest("p1", "新老板", "好玩", DebugManage.Instance.Version);
        Assert.Equal("好玩", Rows<PlayerSuggest>("PlayerSuggest").Single().Content);

        // an unreadable table fails the query: the failure is printed and nothing is written
        string table = Path.Combine(Application.persistentDataPath, "bmob", "GameInfo.json");
        File.WriteAllText(table, "broken");
        Cloud.UploadGameInfo("u2", "新人", Mode, 1, 1, DebugManage.Instance.Version);
        // The failed query leaves the file exactly as written.
        Assert.Equal("broken", File.ReadAllText(table));
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void ServerNoticesInForceShowByPriority()
    {
        TestHost.Start();
        var notice = (ServerNoticeManage)HostApp.Find("ServerNoticeManage");
        // Before any notice exists the text is empty.
        Assert.Equal("", notice.noticeText.text);
        BmobUnity bmob = Cloud.bmobUnityObject.GetComponent<BmobUnity>();
        // Creates a Notice row whose active window runs from fromDays to toDays, counted from now.
        // The create callback is ignored.
        void Add(string content, int priority, int fromDays, int toDays) =>
            bmob.Create("Notice", new Notice { Content = content, Priority = priority, StartDate = DateTime.Now.AddDays(fromDays), EndDate = DateTime.Now.AddDays(toDays) }, (r, e) => { });
        Add("维护通知", 1, -1, 1);
        Add("新版本上线", 5, -2, 2);
        // The expired and not-yet-started notices carry the top priority of 9, so only their dates
        // keep them out.
        Add("已过期", 9, -5, -1);
        Add("未开始", 9, 1, 5);
        // Reloading MainScene brings a new ServerNoticeManage that reads the table, which is why
        // it is looked up again.
        SceneManager.LoadScene("MainScene");
        Engine.Step();
        notice = (ServerNoticeManage)HostApp.Find("ServerNoticeManage");
        // Notices in force are listed from higher priority to lower, each followed by two
        // newlines.
        Assert.Equal("新版本上线\n\n维护通知\n\n", notice.noticeText.text);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void AnalyticsStartAndAWelcomeAdShowsOnlyWhenReady()
    {
        TestHost.Start();
        // An analytics user id already exists after start-up.
        Assert.NotEqual("", Sql.GetUserAnalysisUserId());
        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
        // Starting a new game tries to preload an ad, and with none available the SDK logs the
        // failure.
        Assert.Contains("[TGSDK-Unity]  PreloadAdFailedCallback : no ad available", TestHost.Logs);

        var log = new List<string>();
        Application.LogCallback listen = (message, stack, type) => log.Add(message);
        // Messages are captured only across the two ad calls, and the handler is removed before
        // the assertions.
        Application.logMessageReceived += listen;
        TestHost.Run("call TgAdsManage.PlayWelcomeAds");
        // The first call finds no ready ad and logs the failure. Marking the welcome scene ready
        // makes the second call show the ad, close it with an award, and log completion.
        Together.TGSDK.SetAdReadyForTest("YOUR_WELCOME_AD_SCENE_ID", true);
        TestHost.Run("call TgAdsManage.PlayWelcomeAds");
        Application.logMessageReceived -= listen;
        Assert.Equal(new[] { "准备加载欢迎广告", "加载失败", "准备加载欢迎广告", "[TGSDK-Unity]  AdShow : YOUR_WELCOME_AD_SCENE_ID SuccessCallback : ",
            "[TGSDK-Unity]  AdClose : YOUR_WELCOME_AD_SCENE_ID Callback :  Award : True", "加载完成" }, log);
        // Showing the ad uses up its readiness, so the scene can no longer show one.
        Assert.False(Together.TGSDK.CouldShowAd("YOUR_WELCOME_AD_SCENE_ID"));
        Assert.Empty(TestHost.Exceptions);
    }
}
