/*
 * Builds the menu scene in code: an orthographic main camera, an event system and a canvas scaled
 * against a 1920 by 1080 reference, then one named GameObject per manager component. Each
 * manager's needed fields are set right after it is added. The camera comes first because the
 * canvas raycaster is pointed at it. The story list is filled before its grid items are made from
 * it.
 */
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
        CanvasSet canvasSet = canvas.AddComponent<CanvasSet>();
        canvasSet.Standard_width = 1920;
        canvasSet.Standard_height = 1080;
        // TargetCamera is set from the camera created above, so that object must already exist at
        // this point.
        canvas.AddComponent<MyGraphicRaycaster>().TargetCamera = camera.GetComponent<Camera>();

        SoundManage sound = Add<SoundManage>("SoundManage");
        sound.bgms.Add(new SoundManage.BgmSound { BgmType = SoundManage.BgmTypeEnum.Normal });
        Add<SqlControl>("SqlControl");
        SetManage set = Add<SetManage>("SetManage");
        set.setPanelObj = new GameObject("SetPanel");
        // Each slider is parented under the set panel object. The three volume sliders span 0 to
        // 100, and the refresh-time and auto-save sliders span 1 to 60.
        set.masterSlider = Slider(set.setPanelObj, 0, 100);
        set.bgmSlider = Slider(set.setPanelObj, 0, 100);
        set.effectSlider = Slider(set.setPanelObj, 0, 100);
        set.refreshTimeSlider = Slider(set.setPanelObj, 1, 60);
        set.autoSaveGameSlider = Slider(set.setPanelObj, 1, 60);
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
        // The BmobUnity component sits on its own object, reached through bmob.bmobUnityObject.
        bmob.bmobUnityObject.AddComponent<cn.bmob.api.BmobUnity>();
        Add<ServerNoticeManage>("ServerNoticeManage");

        StoryModeManage story = Add<StoryModeManage>("StoryModeManage");
        // storyModeBooks is filled before the loop, which makes one child item per story mode
        // under the grid, named by storyModeName; an empty list leaves the grid empty.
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
        // Engine.NewAsset returns the prefab object, and the matching component is added to it at
        // once.
        rankList.rankShowItemPrefab.AddComponent<rankShowItem>();
        rankList.storyItemPrefab = Engine.NewAsset("StoryModeItem");
        rankList.storyItemPrefab.AddComponent<StoryModeItem>();
    }

    /// <summary>
    /// Makes a child GameObject named Slider under the panel and returns its Slider with only the
    /// range set.
    /// </summary>
    static Slider Slider(GameObject panel, float min, float max)
    {
        GameObject go = new GameObject("Slider");
        go.transform.SetParent(panel.transform);
        Slider slider = go.AddComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        return slider;
    }

    /// <summary>
    /// Creates a GameObject with the given name, adds one T and returns the component so the caller
    /// can set its fields.
    /// </summary>
    static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }
}
