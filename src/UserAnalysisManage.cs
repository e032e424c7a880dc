/*
 * Singleton that reports usage to the MtaService analytics SDK. Start configures debug mode, the
 * user ID from SqlControl, the install channel, batched periodic reporting and the app key, then
 * opens page tracking for SceneStr, which OnDestroy closes. Static helpers record level begin, end
 * and completion as ModelTime events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 统计和地图模式的分析
/// </summary>
public class UserAnalysisManage : MonoSingletonBase<UserAnalysisManage>
{
    public string SceneStr;
    public enum ChannelTypeEnum
    {
        /// <summary>
        /// 打包来源渠道
        /// </summary>
        TapTap,
        Steam,
        Tencent,
        Baidu,
        Ali,
        HuaWei,
        Mi,
        P360,
        MeiZu,
    }
    /// <summary>
    /// Defaults to TapTap, the first enum member; only a value set before Start reaches
    /// SetInstallChannel, which receives the member's name.
    /// </summary>
    private ChannelTypeEnum channelType = default;
    public ChannelTypeEnum ChannelType {
        get { return channelType; }
        set { channelType = value; }
    }
    public bool isDebug = true;
    void Start()
    {
        //设置MTA是否调试
        MtaService.SetDebugEnable(isDebug);
        SetUser();
        MtaService.SetInstallChannel(ChannelType.ToString());
        //设置上报策略
        MtaService.SetStatSendStrategy(MtaService.MTAStatReportStrategy.MTA_STAT_REPORT_BATCH_PERIOD);
        //获取mid值，console输出
        MtaService.GetMid();
        //启动SDK数据采集和发送，传入AppKey
        string appKey = "YOUR_MTA_APP_KEY";
        MtaService.StartStatServiceWithAppKey(appKey);
        //此处设置引用进来的页面名
        MtaService.TrackBeginPage(SceneStr);
    }
    public string GetOnLineValue(string key, string defaultValue)
    {
        // Any exception from the SDK is logged and the caller's default is returned, so a failed
        // lookup never throws from here.
        try
        {
            return MtaService.GetCustomProperty(key, defaultValue);
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return defaultValue;
        }
    }

    /// <summary>
    /// 设置用户
    /// </summary>
    public void SetUser()
    {
        // The same SqlControl user ID is also attached to every level event in SetLevel.
        string userId = MonoSingletonBase<SqlControl>.Instance.GetUserAnalysisUserId();
        MtaService.SetCustomUserId(userId);

    }
    /// <summary>
    /// 存档。完成地图
    /// </summary>
    /// <param name="modeName"></param>
    /// <param name="isComplete"></param>
    public static void SetCompleteLevel(string modeName, int isComplete)
    {
        SetLevel(modeName, 3, isComplete);
    }
    /// <summary>
    /// 切换地图。地图开始
    /// </summary>
    /// <param name="modeName"></param>
    /// <param name="isComplete"></param>
    public static void StartLevel(string modeName, int isComplete)
    {
        SetLevel(modeName, 1, isComplete);
    }
    /// <summary>
    /// 完成模组
    /// </summary>
    /// <param name="modeName"></param>
    /// <param name="isComplete"></param>
    public static void EndLevel(string modeName, int isComplete)
    {
        SetLevel(modeName, 2, isComplete);
    }
    /// <summary>
    /// Type 1 begins and 2 ends a timed ModelTime event; any other value, such as 3 from
    /// SetCompleteLevel, sends a one-off event. Each event carries userId, modeName and isComplete
    /// as strings, so isComplete 1 becomes "1".
    /// </summary>
    static void SetLevel(string modeName, int Type, int isComplete)
    {
        string userId = MonoSingletonBase<SqlControl>.Instance.GetUserAnalysisUserId();
        Dictionary<string, string> prop = new Dictionary<string, string>();
        prop.Add("userId", userId);
        prop.Add("modeName", modeName);
        prop.Add("isComplete", isComplete.ToString());
        if (Type == 1)
        {
            MtaService.TrackCustomBeginKVEvent("ModelTime", prop);
        }
        else if (Type == 2)
        {
            MtaService.TrackCustomEndKVEvent("ModelTime", prop);
        }
        else
        {
            MtaService.TrackCustomKVEvent("ModelTime", prop);
        }
    }
    public void BeginGame()
    {
    }


    private void OnApplicationQuit()
    {
    }

    private void OnApplicationPause(bool pause)
    {
    }
    private void OnDestroy()
    {
        //此处设置引用进来的页面名
        MtaService.TrackEndPage(SceneStr);
    }
}
