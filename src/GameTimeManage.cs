/*
 * Runs the game clock: Update advances elapsed game hours from real time, and each whole hour
 * passed fires OnGameTimeChange, preceded by OnGameDayChange when the hour wraps to 0. Day
 * rollovers also count toward an automatic save through SaveManage. The clock text refreshes each
 * hour, at Start and when GameTime is set, so gameTimeText must be assigned.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏时间管理：游戏时钟，每游戏小时、每游戏日发出事件
/// </summary>
public class GameTimeManage : MonoSingletonBase<GameTimeManage>
{
    /// <summary>
    /// 每游戏小时对应的现实秒数（timeScale为1时），一天即24秒
    /// </summary>
    [SerializeField]
    private float hourRealSeconds = 1f;

    /// <summary>
    /// 游戏开始日期
    /// </summary>
    private static readonly DateTime startDate = new DateTime(2020, 1, 1, 0, 0, 0);

    public Text gameTimeText;

    private double gameTime;       //已过去的游戏小时数
    private int passedHours;       //已发出事件的整小时数
    private float autoSaveGameTime = 12; //自动保存间隔（游戏天数）
    private int autoSaveDayCount;  //距上次自动保存的天数

    public event Action<int> OnGameTimeChange;
    public event Action<float, string> OnGameDayChange;

    /// <summary>
    /// 已过去的游戏小时数（存档恢复时设置，不补发之前的事件）
    /// </summary>
    public float GameTime
    {
        get { return (float)gameTime; }
        set
        {
            // Setting GameTime moves passedHours to the whole hour reached, so Update fires no
            // events for hours already past, and it restarts the auto-save day count.
            gameTime = value;
            passedHours = (int)value;
            autoSaveDayCount = 0;
            SetShow();
        }
    }

    /// <summary>
    /// 当前小时 0-23
    /// </summary>
    public int GameTimeInt
    {
        get { return passedHours % 24; }
    }

    /// <summary>
    /// 已过去的整天数
    /// </summary>
    public float TotalDay
    {
        // passedHours / 24 is integer division before the float conversion, so 47 hours gives 1,
        // not 1.96.
        get { return passedHours / 24; }
    }

    public DateTime GameDate
    {
        get { return startDate.AddHours(gameTime); }
    }

    public float AutoSaveGameTime
    {
        get { return autoSaveGameTime; }
        set { autoSaveGameTime = value; }
    }

    void Start()
    {
        SetShow();
    }

    void Update()
    {
        gameTime += Time.deltaTime / hourRealSeconds;
        // A frame can cover several hours when deltaTime is large, so the loop fires each hour in
        // order. From 23.7 with 0.5 more hours, passedHours goes from 23 to 24, and hour 0 fires
        // OnGameDayChange with day 1, then OnGameTimeChange(0).
        while ((int)gameTime > passedHours)
        {
            passedHours++;
            if (GameTimeInt == 0)
            {
                OnGameDayChange?.Invoke(TotalDay, startDate.AddHours(passedHours).ToString("dd"));
                autoSaveDayCount++;
                // With the default of 12, every twelfth day rollover saves; a value of zero or
                // less turns auto-save off.
                if (autoSaveGameTime > 0 && autoSaveDayCount >= autoSaveGameTime)
                {
                    autoSaveDayCount = 0;
                    AutoSave();
                }
            }
            OnGameTimeChange?.Invoke(GameTimeInt);
            SetShow();
        }
    }

    /// <summary>
    /// 自动保存
    /// </summary>
    private void AutoSave()
    {
        MonoSingletonBase<SaveManage>.Instance.SaveByJson();
    }

    /// <summary>
    /// 获取游戏日期时间字符串
    /// </summary>
    public string TryGetGameDateTimeStr()
    {
        return GameDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 获取已过去的天数（含小数）
    /// </summary>
    public float TryGetDayValue()
    {
        return (float)(gameTime / 24);
    }

    void SetShow()
    {
        // The shown day is TotalDay + 1, so hour 30 reads as day 2.
        gameTimeText.text = startDate.AddHours(passedHours).ToString("yyyy年MM月dd日 HH:00") + " 第" + (TotalDay + 1) + "天";
    }
}
