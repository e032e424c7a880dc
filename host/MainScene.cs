using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The menu scene, built as the editor holds it: one object per menu manager and the prefabs and
/// records the menu's code needs.
/// </summary>
public static class MainScene
{
    /// <summary>The build version the editor sets on DebugManage: the rank list
    /// (BmobDataControl.SelectGameInfo) counts only rows of 0.1.7008-0.1.7012, this build's and the older ones.</summary>
    public const string Version = "0.1.7012";

    public static void Build()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographic = true;
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<CanvasSet>();
        canvas.AddComponent<MyGraphicRaycaster>().TargetCamera = camera.GetComponent<Camera>();

        SoundManage sound = Add<SoundManage>("SoundManage");
        sound.bgms.Add(new SoundManage.BgmSound { BgmType = SoundManage.BgmTypeEnum.Normal });
        Add<SqlControl>("SqlControl");
        Add<SetManage>("SetManage");
        Add<MainGamePanel>("MainGamePanel");
        Add<GameManage>("GameManage");
        Add<LanguageSet>("LanguageSet");
        Add<DebugManage>("DebugManage").Version = Version;
        Add<TgAdsManage>("TgAdsManage");
        Add<UserAnalysisManage>("UserAnalysisManage").SceneStr = "MainScene";
        Add<AboutManage>("AboutManage");
        Add<ExitGamePanel>("ExitGamePanel").ExitTypeValue = -1;
        Add<Loading>("Loading");
        Add<TooltipPanel>("TooltipPanel");
        Add<TooltipShowItem>("HowPlay").tooltipType = "HowPlay";

        BmobDataControl bmob = Add<BmobDataControl>("BmobDataControl");
        bmob.bmobUnityObject = new GameObject("BmobUnity");
        bmob.bmobUnityObject.AddComponent<cn.bmob.api.BmobUnity>();
        Add<ServerNoticeManage>("ServerNoticeManage");

        StoryModeManage story = Add<StoryModeManage>("StoryModeManage");
        story.storyModeBooks.AddRange(GameData.StoryModes());
        GameObject storyGrid = new GameObject("StoryModeGrid");
        foreach (StoryMode mode in story.storyModeBooks)
        {
            GameObject item = new GameObject(mode.storyModeName);
            item.transform.SetParent(storyGrid.transform);
            item.AddComponent<StoryModeItem>().StoryMode = mode;
        }

        RankListManage rankList = Add<RankListManage>("RankListManage");
        rankList.rankShowItemPrefab = Engine.NewAsset("rankShowItem");
        rankList.rankShowItemPrefab.AddComponent<rankShowItem>();
        rankList.storyItemPrefab = Engine.NewAsset("StoryModeItem");
        rankList.storyItemPrefab.AddComponent<StoryModeItem>();
    }

    static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }
}
