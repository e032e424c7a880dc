/*
 * Reads and writes the game's cloud records (scores, player accounts, per-mode game results,
 * feedback and timed notices) through one BmobUnity component that Awake stores in a static field,
 * so Awake must run before any other call. Every request is asynchronous: each Select method
 * passes the result list to a caller-supplied delegate only when the request succeeds, and
 * otherwise just prints the error. The Upload methods chain two steps, querying first and then,
 * inside the query callback, either updating the first matching row or inserting a new one. The
 * BmobTable subclasses at the end map each record's properties to the column names these queries
 * use.
 */
using System.Collections.Generic;
using UnityEngine;
using cn.bmob.api;
using cn.bmob.tools;
using cn.bmob.io;
using cn.bmob.json;
using cn.bmob.enums;
using cn.bmob.config;
using cn.bmob.exception;
using cn.bmob.http;
using cn.bmob.response;
public class BmobDataControl : MonoSingletonBase<BmobDataControl> {
    /// <summary>
    /// Must be assigned to a GameObject that carries the BmobUnity component, because Awake looks
    /// the component up there.
    /// </summary>
    public GameObject bmobUnityObject;
    /// <summary>
    /// Static, so every instance shares it; it stays null until an Awake has run, and any request
    /// made before then throws a NullReferenceException.
    /// </summary>
    static BmobUnity Bmob;
    /// <summary>
    /// Each of these result delegates receives the query's results list, and it is invoked only
    /// when the request succeeds.
    /// </summary>
    public delegate void GetGameInfoCallBack(List<GameInfo> gameInfos);
    public delegate void GetGameScoreCallBack(List<GameScore> gameScores);
    public delegate void GetNoticeCallBack(List<Notice> notices);
    public delegate void GetPlayerInfoCallBack(List<PlayerInfo> playerInfos);
    void Awake()
    {

        // Routes the SDK's log output to MonoBehaviour.print at TRACE level, so requests are
        // traced in the Unity console.
        BmobDebug.Register(print); BmobDebug.level = BmobDebug.Level.TRACE;
        // Bmob_Unity 初始化（必须）
        Bmob = bmobUnityObject.GetComponent<BmobUnity>();
    }

    #region 得分数据库部分
    /// <summary>
    /// Matches rows on playerName, not PlayerId; a level of zero or below drops the level filter,
    /// which is how FirstSetPlayer fetches every level by passing -1.
    /// </summary>
    public void SelectGameScore(string playerName,int level, GetGameScoreCallBack getGameScoreCallBack)
    {
        List<GameScore> bGameScores = new List<GameScore>();
        BmobQuery bQuery = new BmobQuery();
        bQuery.WhereEqualTo("playerName", playerName);
        if (level > 0)
        {
            bQuery.WhereEqualTo("level", level);
        }
        // The callback runs when the response arrives, after this method has returned; on failure
        // the caller's delegate is never called.
        Bmob.Find<GameScore>("GameScore",
            bQuery, delegate (QueryCallbackData<GameScore> resp, BmobException exception) { 
                
                if(exception != null)
                {
                    print("查询失败, 失败原因为： " + exception.Message);                   
                    return;
                }
                bGameScores = resp.results;
                getGameScoreCallBack(bGameScores);
                return;
            });

    }
    /// <summary>
    /// Creates a new GameScore row with all five columns set; success or failure is only written to
    /// the log.
    /// </summary>
    private bool InsertGameScore(string playerName,string playerId,int level,int score,double bestUseTime)
    {
        Debug.Log("插入得分数据");
        bool isOk = false;
        GameScore gs = new GameScore();
        gs.score = score;
        gs.playerName = playerName;
        gs.PlayerId = playerId;
        gs.level = level;
        gs.BestUseTime = bestUseTime;
        Bmob.Create("GameScore",
                gs,
                delegate (CreateCallbackData resp, BmobException exception)
                {

                    if (exception != null)
                    {
                        Debug.Log("保存失败, 失败原因为： " + exception.Message);
                        isOk = false;                        
                        return;
                    }
                    isOk = true;
                    Debug.Log("保存成功, @" + resp.createdAt);
                    return;
                });
        return isOk;
    }
    /// <summary>
    /// Sends only score and BestUseTime for the row whose objectId is rowId, which comes from a
    /// prior query.
    /// </summary>
    void UpdateGameScore(string rowId, int score,double bestUseTime)
    {

        GameScore gs = new GameScore();
        gs.score = score;
        gs.BestUseTime = bestUseTime;
        Bmob.Update("GameScore", rowId, gs, delegate (UpdateCallbackData resp, BmobException exception)
        {

            if (exception != null)
            {
                print("修改失败, 失败原因为： " + exception.Message);                
                return;
            }
            print("修改成功, @" + resp.updatedAt);
            return;
        });
    }
    /// <summary>
    /// Sets the PlayerId of a single score row; FirstSetPlayer calls it once for each row it finds.
    /// </summary>
    void UpdateGameScoreID(string rowId, string PlayerId)
    {
        GameScore gs = new GameScore();
        gs.PlayerId = PlayerId;      
        Bmob.Update("GameScore", rowId, gs, delegate (UpdateCallbackData resp, BmobException exception)
        {

            if (exception != null)
            {
                print("修改失败, 失败原因为： " + exception.Message);
                return;
            }
            print("修改成功, @" + resp.updatedAt);
            return;
        });
    }

    //更新个人单次记录
    public bool UploadScore(string playerName, string playerId, int level, int score,double bestUseTime)
    {
        // Keeps one best score per player name and level: the lookup runs first, and the
        // update-or-insert decision is made in its callback after this method has already returned
        // true.
        SelectGameScore(playerName, level, delegate(List<GameScore> gameScoreList)
        {
            if (gameScoreList.Count > 0)
            {
                // Only a higher score replaces the stored one. With 120 stored, 150 updates the
                // row and its BestUseTime, while 100 leaves it untouched. Only the first result is
                // compared when several rows match.
                if(score>gameScoreList[0].score.Get())
                    UpdateGameScore(gameScoreList[0].objectId, score, bestUseTime);
            }
            else
            {
               // No row exists yet for this name and level, so a new one is created with the given
               // PlayerId.
               InsertGameScore(playerName, playerId, level, score, bestUseTime);
            }
        });
        return true;

    }
    #endregion
    #region 用户数据
    /// <summary>
    /// Matches on Id. An empty pwd drops the password filter, so the lookup uses Id alone, as
    /// UploadPlayerInfo does. A null pwd is not equal to string.Empty, so it still adds the filter.
    /// </summary>
    public void SelectPlayerInfo(string Id, string pwd, GetPlayerInfoCallBack getPlayerInfoCallBack)
    {
        List<PlayerInfo> players = new List<PlayerInfo>();
        BmobQuery bQuery = new BmobQuery();
        bQuery.WhereEqualTo("Id", Id);
        if (pwd != string.Empty)
        {
            bQuery.WhereEqualTo("Password", pwd);
        }
        Bmob.Find<PlayerInfo>("PlayerInfo",
            bQuery, delegate (QueryCallbackData<PlayerInfo> resp, BmobException exception)
            {

                if (exception != null)
                {
                    print("查询失败, 失败原因为： " + exception.Message);
                    return;
                }
                players = resp.results;
                getPlayerInfoCallBack(players);
                return;
            });

    }
    /// <summary>
    /// Creates a PlayerInfo row from the three given values; the outcome is only logged.
    /// </summary>
    public bool InsertPlayerInfo(string Id, string Password, string PlayerNickName)
    {
        Debug.Log("插入用户数据");
        bool isOk = false;
        PlayerInfo playerInfo = new PlayerInfo();
        playerInfo.Id = Id;
        playerInfo.Password = Password;
        playerInfo.PlayerNickName = PlayerNickName;
        Bmob.Create("PlayerInfo",
                playerInfo,
                delegate (CreateCallbackData resp, BmobException exception)
                {

                    if (exception != null)
                    {
                        Debug.Log("保存失败, 失败原因为： " + exception.Message);
                        isOk = false;
                        return;
                    }
                    isOk = true;
                    Debug.Log("保存成功, @" + resp.createdAt);
                    return;
                });
        return isOk;
    }
    /// <summary>
    /// Overwrites the nickname and password of one row, identified by its objectId.
    /// </summary>
    bool UpdatePlayerInfo(string rowId, string pwd,string PlayerNickName)
    {
        bool isOk = false;
        PlayerInfo playerInfo = new PlayerInfo();       
        playerInfo.PlayerNickName = PlayerNickName;
        playerInfo.Password = pwd;
        Bmob.Update("PlayerInfo", rowId, playerInfo, delegate (UpdateCallbackData resp, BmobException exception)
        {

            if (exception != null)
            {
                print("修改失败, 失败原因为： " + exception.Message);
                isOk = false;
                return;
            }
            isOk = true;
            print("修改成功, @" + resp.updatedAt);
            return;
        });
        return isOk;
    }

    /// <summary>
    /// Looks the player up by Id alone. It then updates the first match's password and nickname or,
    /// when there is no match, inserts a new row.
    /// </summary>
    public void UploadPlayerInfo(string Id, string pwd, string nickName)
    {
        SelectPlayerInfo(Id, string.Empty, delegate (List<PlayerInfo> playerInfoList)
        {
            if (playerInfoList.Count > 0)
            {
                UpdatePlayerInfo(playerInfoList[0].objectId, pwd,  nickName);
            }
            else
            {
                InsertPlayerInfo(Id, pwd, nickName);
            }
        });
    }
    /// <summary>
    /// 第一次本地用户上传远程
    /// </summary>
    public void FirstSetPlayer(string Id, string pwd, string nickName,string preId)
    {
        // The insert and the score query below are both sent right away, and neither waits for the
        // other to finish.
        InsertPlayerInfo(Id, pwd, nickName);      
        // preId is matched against the playerName column, and -1 drops the level filter. Every
        // score row saved under the earlier name is therefore fetched, and each one's PlayerId is
        // set to the new Id.
        SelectGameScore(preId,-1, delegate (List<GameScore> GameScoreList)
        {
            if (GameScoreList.Count > 0)
            {
                for(int m = 0; m < GameScoreList.Count; m++)
                {
                    UpdateGameScoreID(GameScoreList[m].objectId, Id);
                }
            }
        });
    }
    #endregion
    #region 游戏情况

    /// <summary>
    /// Each argument passed as an empty string skips its filter, so passing all of them empty
    /// returns rows of any user, mode and version, up to limitNum.
    /// </summary>
    public void SelectGameInfo(string userId,string userName,string modeName, int limitNum,string version, GetGameInfoCallBack getGameInfoCallBack)
    {
        List<GameInfo> gameInfos = new List<GameInfo>();
        BmobQuery bQuery = new BmobQuery();
        // UpdateUserName passes 500 here and UploadGameInfo passes 10.
        bQuery.Limit(limitNum);
        // Sorts by highest Coin first, then by shortest GameTime among equal Coin values, so the
        // first result is the top entry.
        bQuery.OrderByDescending("Coin").ThenBy("GameTime");
        if (userId!=string.Empty)
        {          
            bQuery.WhereEqualTo("UserId", userId);
        }
        if(modeName!=string.Empty)
        {
            bQuery.WhereEqualTo("ModeName", modeName);
        }
        if(userName!=string.Empty)
        {
            bQuery.WhereEqualTo("UserName", userName);
        }
        if(version!=string.Empty)
        {
            print("检查版本");
            // A non-empty version matches rows whose Version is any of the listed values or the
            // given one.
            bQuery.WhereContainedIn("Version", new string[] { "0.1.7008", "0.1.7009", "0.1.7010", "0.1.7011", "0.1.7012", version});
        }       
        Bmob.Find<GameInfo>("GameInfo",
            bQuery, delegate (QueryCallbackData<GameInfo> resp, BmobException exception) {
                
                if(exception !=null )
                {
                    print("查询失败, 失败原因为： " + exception.Message);
                    
                    return;
                }
                gameInfos = resp.results;
                getGameInfoCallBack(gameInfos);
                return;
        });

    }
    /// <summary>
    /// Creates a GameInfo row with all six columns set; the outcome is only logged.
    /// </summary>
    private bool InsertGameInfo(string userId, string userName,string modeName,double gameTime, double coin,string version)
    {
        Debug.Log("插入得分数据");
        bool isOk = false;
        GameInfo gameInfo = new GameInfo();
        gameInfo.UserId = userId;
        gameInfo.UserName = userName;
        gameInfo.ModeName = modeName;
        gameInfo.GameTime = gameTime;
        gameInfo.Version = version;
        gameInfo.Coin = coin;
        Bmob.Create("GameInfo",
                gameInfo,
                delegate (CreateCallbackData resp, BmobException exception)
                {

                    if (exception != null)
                    {
                        Debug.Log("插入失败, 失败原因为： " + exception.Message);
                        isOk = false;
                        return;
                    }
                    isOk = true;
                    Debug.Log("插入成功, @" + resp.createdAt);
                    return;
                });
        return isOk;
    }
    /// <summary>
    /// Overwrites time, coin and version of one row; UserId, UserName and ModeName are not set on
    /// the object that is sent.
    /// </summary>
    void UpdateGameInfo(string rowId, double gameTime, double coin, string version)
    {
        GameInfo gameInfo = new GameInfo();
        gameInfo.GameTime = gameTime;
        gameInfo.Coin = coin;
        gameInfo.Version = version;
        Bmob.Update("GameInfo", rowId, gameInfo, delegate (UpdateCallbackData resp, BmobException exception)
        {

            if (exception != null)
            {
                print("修改失败, 失败原因为： " + exception.Message);
                return;
            }
            print("修改成功, @" + resp.updatedAt);
            return;
        });
    }
    /// <summary>
    /// Renames the player on up to 500 of their GameInfo rows, matched by UserId, and sends one
    /// update request per row. Rows beyond that cap keep the old name.
    /// </summary>
    public void UpdateUserName(string UserId,string UserName)
    {
        SelectGameInfo(UserId, string.Empty, string.Empty, 500,string.Empty, delegate(List<GameInfo> gameInfoList)
        {
            if(gameInfoList.Count>0)
            {
                for(int i = 0;i < gameInfoList.Count; i++)
                {
                    UpdateUserNameById(gameInfoList[i].objectId, UserName);
                }
            }
        });
    }
    void UpdateUserNameById(string rowId, string UserName)
    {

        GameInfo gameInfo = new GameInfo();
        gameInfo.UserName = UserName;
        Bmob.Update("GameInfo", rowId, gameInfo, delegate (UpdateCallbackData resp, BmobException exception)
        {

            if (exception != null)
            {
                print("修改失败, 失败原因为： " + exception.Message);               
                return;
            }
            print("修改成功, @" + resp.updatedAt);
            return;
        });
    }
    //更新游戏情况
    public bool UploadGameInfo(string userId, string userName,string modeName, double gameTime,  double coin,string version)
    {

        // Filters on userId, modeName and version but not on userName. Because results arrive
        // sorted by Coin descending, the first row is the player's highest-coin run for this mode.
        SelectGameInfo(userId, string.Empty, modeName, 10,version, delegate (List<GameInfo> gameInfoList)
         {
             print("上传数据检查"+gameInfoList.Count+"版本"+version);
             if (gameInfoList.Count > 0)
             {
                 print("coin"+coin+" 服务器金钱："+ gameInfoList[0].Coin.Get());
                 // Only a larger coin total replaces the stored row. With 300 on the server, 450
                 // updates time, coin and version, while 250 changes nothing.
                 if (coin > gameInfoList[0].Coin.Get())
                     UpdateGameInfo(gameInfoList[0].objectId, gameTime, coin,version);
             }
             else
             {
                 // No matching row exists, so a new one is inserted, and this is the only path
                 // that stores userName.
                 InsertGameInfo(userId, userName,modeName, gameTime, coin,version);
             }
         });
        // Returns before the query completes; the update or insert happens later, in the callback.
        return true;

    }
    #endregion
    #region 意见反馈
    /// <summary>
    /// Stores one feedback entry as a new PlayerSuggest row; the outcome is only logged.
    /// </summary>
    public bool InsertSuggest(string userId, string userName, string content,string version)
    {
        Debug.Log("插入反馈记录");
        bool isOk = false;
        PlayerSuggest suggest = new PlayerSuggest();
        suggest.UserId = userId;
        suggest.UserName = userName;
        suggest.Content = content;
        suggest.Version = version;
        Bmob.Create("PlayerSuggest",
                suggest,
                delegate (CreateCallbackData resp, BmobException exception)
                {

                    if (exception != null)
                    {
                        Debug.Log("保存失败, 失败原因为： " + exception.Message);
                        isOk = false;                       
                        return;
                    }
                    isOk = true;
                    Debug.Log("保存成功, @" + resp.createdAt);
                    return;
                });
        return isOk;
    }
    #endregion
    #region 获取通知
    /// <summary>
    /// Fetches the notices that are active now: StartDate at or before the current time and EndDate
    /// at or after it, at most 20, ordered by highest Priority first.
    /// </summary>
    public void SelectNotice(GetNoticeCallBack getNoticeCallBack)
    {
        List<Notice> notices = new List<Notice>();
        // DateTime.Now reads the device's local clock, so the active window is checked against
        // that clock.
        BmobDate localDate = System.DateTime.Now;
        //小于或等于开始时间
        BmobQuery startQuery = new BmobQuery();
        startQuery.WhereLessThanOrEqualTo("StartDate", localDate);
        //大于或等于结束时间
        BmobQuery endQuery = new BmobQuery();
        endQuery.WhereGreaterThanOrEqualTo("EndDate", localDate);
        // And requires both conditions, so a notice that has already ended, or has not yet
        // started, is excluded.
        BmobQuery bQuery = startQuery.And(new BmobQuery[] { endQuery });
        bQuery.Limit(20);
        bQuery.OrderByDescending("Priority");

        Bmob.Find<Notice>("Notice",
            bQuery, delegate (QueryCallbackData<Notice> resp, BmobException exception) {

                if (exception != null)
                {
                    print("查询失败, 失败原因为： " + exception.Message);
                    return;
                }
                notices = resp.results;
                getNoticeCallBack(notices);
                return;
            });

    }
    #endregion
}
/// <summary>
/// Maps a row of the GameInfo table; the column names read and written here must match the strings
/// used in the queries above.
/// </summary>
public class GameInfo : BmobTable
{
    /// <summary>
    /// Set only through the string constructor. When it is null, table falls back to the base
    /// class's value.
    /// </summary>
    private string fTable;

    public GameInfo()
    {

    }

    public GameInfo(string tableName)
    {
        this.fTable = tableName;
    }

    public string UserId { get; set; }
    public string UserName { get; set; }
    public string ModeName { get; set; }
    public string Version { get; set; }
    /// <summary>
    /// These are BmobDouble rather than double; UploadGameInfo reads the number through Get().
    /// </summary>
    public BmobDouble GameTime { get; set; }
    public BmobDouble Coin{ get; set; }
    public override string table
    {
        get
        {
            if (fTable != null)
            {
                return fTable;
            }
            return base.table;
        }
    }

    /// <summary>
    /// The base call handles inherited members, then each column from the response is copied into
    /// its property.
    /// </summary>
    public override void readFields(BmobInput input)
    {
        base.readFields(input);

        this.UserId = input.getString("UserId");
        this.UserName = input.getString("UserName");
        this.ModeName = input.getString("ModeName");
        this.Version = input.getString("Version");
        this.GameTime = input.getDouble("GameTime");
        this.Coin = input.getDouble("Coin");
    }

    /// <summary>
    /// Puts all six columns whatever their values. The update methods send objects with only some
    /// properties set through this same method.
    /// </summary>
    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);
      
        output.Put("UserId", this.UserId);
        output.Put("UserName", this.UserName);
        output.Put("ModeName", this.ModeName);
        output.Put("GameTime",this.GameTime);
        output.Put("Version", this.Version);
        output.Put("Coin", this.Coin);
    }
}
/// <summary>
/// Maps a GameScore row. Column names mix lower case (score, level, playerName) with PascalCase
/// (PlayerId, BestUseTime), and the queries above use the same spellings.
/// </summary>
public class GameScore : BmobTable
{
    private string fTable;

    public GameScore()
    {

    }

    public GameScore(string tableName)
    {
        this.fTable = tableName;
    }
    
    /// <summary>
    /// score and level are BmobInt; UploadScore compares the stored score through score.Get().
    /// </summary>
    public BmobInt score { get; set; }
    public string  playerName{ get; set; }
    public BmobInt level { get; set; }
    public string PlayerId { get; set; }
    public BmobDouble BestUseTime { get; set; }
    public override string table
    {
        get
        {
            if (fTable != null)
            {
                return fTable;
            }
            return base.table;
        }
    }

    /// <summary>
    /// Reads back the same five column names that write puts.
    /// </summary>
    public override void readFields(BmobInput input)
    {
        base.readFields(input);

        this.score = input.getInt("score");
        this.level = input.getInt("level");
        this.playerName = input.getString("playerName");
        this.PlayerId= input.getString("PlayerId");
        this.BestUseTime = input.getDouble("BestUseTime");
    }

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("score", this.score);
        output.Put("level", this.level);
        output.Put("playerName", this.playerName);
        output.Put("PlayerId", this.PlayerId);
        output.Put("BestUseTime", this.BestUseTime);
    }
}
/// <summary>
/// Maps a Notice row: StartDate and EndDate bound the window that SelectNotice checks, and Priority
/// sets the order.
/// </summary>
public class Notice : BmobTable
{
    private string fTable;

    public Notice()
    {

    }

    public Notice(string tableName)
    {
        this.fTable = tableName;
    }

    public BmobDate StartDate { get; set; }
    public BmobDate EndDate { get; set; }
    public BmobDouble Priority{ get; set; }
    public string Content { get; set; }
    
    public override string table
    {
        get
        {
            if (fTable != null)
            {
                return fTable;
            }
            return base.table;
        }
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        
        this.StartDate = input.getDate("StartDate");
        this.EndDate = input.getDate("EndDate");
        this.Content = input.getString("Content");
        this.Priority = input.getDouble("Priority");
    }

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("StartDate", this.StartDate);
        output.Put("EndDate", this.EndDate);
        output.Put("Content", this.Content);
        output.Put("Priority", this.Priority);
    }
}
/// <summary>
/// Maps a PlayerInfo row. Id is the column the lookups match on, separate from the inherited
/// objectId that the update uses.
/// </summary>
public class PlayerInfo : BmobTable
{
    private string fTable;

    public PlayerInfo()
    {

    }

    public PlayerInfo(string tableName)
    {
        this.fTable = tableName;
    }

    public string Id { get; set; }
    public string Password { get; set; }
    public string PlayerNickName{ get; set; }
    public override string table
    {
        get
        {
            if (fTable != null)
            {
                return fTable;
            }
            return base.table;
        }
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);       
        this.Id = input.getString("Id");
        this.Password = input.getString("Password");
        this.PlayerNickName = input.getString("PlayerNickName");
    }

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);       
        output.Put("Id", this.Id);
        output.Put("Password", this.Password);
        output.Put("PlayerNickName", this.PlayerNickName);

    }
}
/// <summary>
/// Maps a feedback row, which InsertSuggest creates.
/// </summary>
public class PlayerSuggest : BmobTable
{
    private string fTable;

    public PlayerSuggest()
    {

    }

    public PlayerSuggest(string tableName)
    {
        this.fTable = tableName;
    }

    public string UserId { get; set; }
    public string UserName { get; set; }
    public string Content { get; set; }
    public string Version { get; set; }
    public override string table
    {
        get
        {
            if (fTable != null)
            {
                return fTable;
            }
            return base.table;
        }
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);

        this.UserId = input.getString("UserId");
        this.UserName = input.getString("UserName");
        this.Content = input.getString("Content");
        this.Version = input.getString("Version");
    }

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("UserId", this.UserId);
        output.Put("UserName", this.UserName);
        output.Put("Content", this.Content);
        output.Put("Version", this.Version);
    }
}
