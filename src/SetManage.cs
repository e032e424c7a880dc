/*
 * Settings panel controller that loads saved game settings from the SqlControl settings table on
 * Start, copies them into the sliders and toggles, and pushes them to the sound, time, factory,
 * item-statistic and debug singletons. While the panel is visible, slider edits are polled every
 * frame, which updates the volume levels and value labels live. Every hide calls SaveSet,
 * including the hide at the end of Start. SaveSet reads the controls back, writes them to the
 * database and, only in GameScene, applies them again to the gameplay singletons. Settings that
 * touch GameScene-only objects are skipped in other scenes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class SetManage : MonoSingletonBase<SetManage>
{
    public GameObject setPanelObj;
    public Slider masterSlider;
    public Slider bgmSlider;
    public Slider effectSlider;
    public Text masterVolumeText;
    public Text bgmVolumeText;
    public Text effectVolumeText;
    public Slider refreshTimeSlider;
    public Text refreshTimeText;
    public Slider autoSaveGameSlider;
    public Text autoSaveGameText;
    public Slider InCacheSlider;
    public Text InCacheValueText;
    public Slider OutCacheSlider;
    public Text OutCacheValueText;
    public Toggle toggle0;
    public Toggle toggle1;
    public Toggle isCreateItemToggle0;
    public Toggle isCreateItemToggle1;

    public Toggle setFpsToggle0;
    public Toggle setFpsToggle1;
    public Toggle setFpsToggle2;
    /// <summary>
    /// Backing flag for IsShowPanel; change it only through the property so the panel object and
    /// saving stay in step.
    /// </summary>
    bool isShowPanel;
    /// <summary>
    /// Last values seen by UpdateSlider for each slider. A label is rewritten only when its slider
    /// differs from its cached value, and these start at 0.
    /// </summary>
    float lastmasterValue;
    float lastbgmValue;
    float lasteffectValue;
    /// <summary>
    /// Serialized and kept equal to refreshTimeSlider by UpdateSlider; SaveSet hands this value,
    /// not the slider, to ItemStatisticManage.
    /// </summary>
    [SerializeField]
    float lastrefreshTimeValue;
    float lastautoSaveGameValue;
    float lastInCacheValue;
    float lastOutCacheValue;
    /// <summary>
    /// Objects disabled at Start when the active scene is MainScene.
    /// </summary>
    public GameObject[] hideMainSceneObjs;
    /// <summary>
    /// Frame rate setting: the raw stored value after Start, and exactly 30, 45 or 60 after
    /// SaveSet.
    /// </summary>
    public int setFps;
    /// <summary>
    /// The setter activates or deactivates setPanelObj and saves through SaveSet on every hide,
    /// even when the panel was already hidden.
    /// </summary>
    public bool IsShowPanel
    {
        get
        {
            return isShowPanel;
        }
        set
        {
            isShowPanel = value;
            setPanelObj.SetActive(IsShowPanel);
            if (IsShowPanel == false)
            {
                SaveSet();
            }
        }
    }
    public float RefreshTimeValue
    {
        get
        {
            return lastrefreshTimeValue;
        }
        set
        {
            lastrefreshTimeValue = value;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // Only MainScene hides the objects in hideMainSceneObjs; other scenes leave them as
        // placed.
        if (SceneManager.GetActiveScene().name == "MainScene")
        {
            for (int i = 0; i < hideMainSceneObjs.Length; i++)
            {
                hideMainSceneObjs[i].SetActive(false);
            }
        }
        // Only the first row of the settings table is read. With a null table or no rows, the
        // sliders keep their editor values and no toggle is changed.
        var dt = MonoSingletonBase<SqlControl>.Instance.GetGameSet();
        if (dt != null && dt.Rows.Count > 0)
        {
            // float.Parse throws on a column that is not numeric, and that stops the rest of
            // Start.
            masterSlider.value = float.Parse(dt.Rows[0]["MasterVolume"].ToString());
            bgmSlider.value = float.Parse(dt.Rows[0]["BgmVolume"].ToString());
            effectSlider.value = float.Parse(dt.Rows[0]["EffectVolume"].ToString());
            refreshTimeSlider.value = float.Parse(dt.Rows[0]["ItemStaRefreshTime"].ToString());
            autoSaveGameSlider.value = float.Parse(dt.Rows[0]["AutoSaveGameDay"].ToString());
            InCacheSlider.value = float.Parse(dt.Rows[0]["InCacheTaskValue"].ToString());
            OutCacheSlider.value = float.Parse(dt.Rows[0]["OutCacheTaskValue"].ToString());
            // Sound levels are applied directly here. UpdateSlider applies them again only if a
            // slider differs from its cached last value.
            MonoSingletonBase<SoundManage>.Instance.MasterVolume = masterSlider.value;
            MonoSingletonBase<SoundManage>.Instance.BgmVolume = bgmSlider.value;
            MonoSingletonBase<SoundManage>.Instance.EffectVolume = effectSlider.value;

            int chooseRoomType = int.Parse(dt.Rows[0]["ChooseRoomType"].ToString());
            int isCreateItem = int.Parse(dt.Rows[0]["IsCreateItem"].ToString());
            setFps = int.Parse(dt.Rows[0]["SetFPS"].ToString());
            // These singletons are used only in GameScene, so the assignments are skipped in any
            // other scene.
            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                MonoSingletonBase<GameTimeManage>.Instance.AutoSaveGameTime = autoSaveGameSlider.value;
                MonoSingletonBase<FactoryInfoPanel>.Instance.ChooseRoomType = chooseRoomType;
                DebugManage.Instance.SetFPS = setFps;
            }
            // Only the value 1 turns item creation on. Any other value sets only the toggles and
            // leaves the GameManage flag as it was.
            if (isCreateItem == 1)
            {
                MonoSingletonBase<GameManage>.Instance.isPickMachineCreateItem = true;

                isCreateItemToggle1.isOn = true;
                isCreateItemToggle0.isOn = false;
            }
            else
            {

                isCreateItemToggle1.isOn = false;
                isCreateItemToggle0.isOn = true;
            }
            // Room type 0 selects toggle0; any other stored value selects toggle1, which SaveSet
            // later writes back as 1.
            if (chooseRoomType == 0)
            {
                toggle0.isOn = true;
                toggle1.isOn = false;
            }
            else
            {
                toggle0.isOn = false;
                toggle1.isOn = true;
            }
            // Stored frame rates map to the nearest option: 30 selects the first toggle, 45 the
            // second, and 60 or anything above 46 the third.
            if(setFps <= 31)
            {
                setFpsToggle0.isOn = true;
                setFpsToggle1.isOn = false;
                setFpsToggle2.isOn = false;
            }
            else if (setFps <= 46)
            {
                setFpsToggle0.isOn = false;
                setFpsToggle1.isOn = true;
                setFpsToggle2.isOn = false;
            }
            else 
            {
                setFpsToggle0.isOn = false;
                setFpsToggle1.isOn = false;
                setFpsToggle2.isOn = true;
            }
        }
        // Labels are filled before hiding. The hide then calls SaveSet, so the loaded or default
        // values are written straight back to the database.
        UpdateSlider();
        IsShowPanel = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Sliders are polled only while the panel is open; a change is picked up on the first
        // frame after it opens.
        if (IsShowPanel == true)
        {
            UpdateSlider();
        }
    }
    /// <summary>
    /// Reads every control and persists it through SqlControl.SaveGameSet. Then, in GameScene only,
    /// it pushes the same values to the gameplay systems.
    /// </summary>
    public void SaveSet()
    {

        int chooseRoomType = 0;
        if (toggle1.isOn)
        {
            chooseRoomType = 1;
        }
        int isCreateItem = 0;
        if (isCreateItemToggle1.isOn)
        {
            isCreateItem = 1;
        }
        // 45 is the fallback when none of the three frame rate toggles is on.
        setFps = 45;
        if (setFpsToggle0.isOn)
        {
            setFps = 30;
        }
        else if(setFpsToggle1.isOn)
        {
            setFps = 45;
        }
        else if(setFpsToggle2.isOn)
        {
            setFps = 60;
        }
        // The int cast truncates volumes, so 72.8 is stored as 72; the remaining slider values are
        // passed as floats.
        MonoSingletonBase<SqlControl>.Instance.SaveGameSet((int)masterSlider.value, (int)bgmSlider.value, (int)effectSlider.value, refreshTimeSlider.value, chooseRoomType, autoSaveGameSlider.value, InCacheSlider.value, OutCacheSlider.value, isCreateItem, setFps);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {

            MonoSingletonBase<ItemStatisticManage>.Instance.RefreshTime = this.RefreshTimeValue;
            MonoSingletonBase<GameTimeManage>.Instance.AutoSaveGameTime = autoSaveGameSlider.value;
            MonoSingletonBase<FactoryInfoPanel>.Instance.ChooseRoomType = chooseRoomType;
            MonoSingletonBase<GameManage>.Instance.isPickMachineCreateItem = isCreateItem == 1;
            DebugManage.Instance.SetFPS = setFps;
        }
    }
    /// <summary>
    /// Compares each slider with its cached value; on a change it applies volumes to SoundManage
    /// and rewrites the label, so unchanged sliders do no work.
    /// </summary>
    void UpdateSlider()
    {
        // The float comparison is exact, so any slider movement at all counts as a change.
        if (masterSlider.value != lastmasterValue)
        {
            MonoSingletonBase<SoundManage>.Instance.MasterVolume = masterSlider.value;
            masterVolumeText.text = masterSlider.value.ToString("F0");
            lastmasterValue = masterSlider.value;
        }
        if (bgmSlider.value != lastbgmValue)
        {
            MonoSingletonBase<SoundManage>.Instance.BgmVolume = bgmSlider.value;
            bgmVolumeText.text = bgmSlider.value.ToString("F0");
            lastbgmValue = bgmSlider.value;
        }
        if (effectSlider.value != lasteffectValue)
        {
            MonoSingletonBase<SoundManage>.Instance.EffectVolume = effectSlider.value;
            effectVolumeText.text = effectSlider.value.ToString("F0");
            lasteffectValue = effectSlider.value;
        }
        if (refreshTimeSlider.value != this.RefreshTimeValue)
        {
            refreshTimeText.text = refreshTimeSlider.value.ToString("F0");
            this.RefreshTimeValue = refreshTimeSlider.value;
        }
        if (autoSaveGameSlider.value != lastautoSaveGameValue)
        {
            autoSaveGameText.text = autoSaveGameSlider.value.ToString("F0");
            lastautoSaveGameValue = autoSaveGameSlider.value;
        }
        if (InCacheSlider.value != lastInCacheValue)
        {
            // Cache thresholds are fractions shown as percentages, for example 0.35 displays as
            // "35%".
            InCacheValueText.text = (InCacheSlider.value * 100).ToString("F0") + "%";
            lastInCacheValue = InCacheSlider.value;
        }
        if (OutCacheSlider.value != lastOutCacheValue)
        {

            OutCacheValueText.text = (OutCacheSlider.value * 100).ToString("F0") + "%";
            lastOutCacheValue = OutCacheSlider.value;
        }
    }
    #region 界面点击

    /// <summary>
    /// Toggles the panel with a click sound; closing it saves through the IsShowPanel setter.
    /// </summary>
    public void OnClickSetPanel()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        IsShowPanel = !IsShowPanel;
    }

    #endregion
    #region 界面点击

    /// <summary>
    /// cacheType 1 describes the input-side threshold and any other value the output-side one. On
    /// confirm, cacheType and both slider values are passed along; cancel does nothing.
    /// </summary>
    public void OnClickSetAllMachineTaskValue(int cacheType)
    {
        string info = "";
        if (cacheType == 1)
        {
            info = "是否立即对所有设备生效？生效后所有入料口物品数量小于总容量的" + (InCacheSlider.value * 100).ToString("F0") + "% 就会触发搬运";
        }
        else
        {
            info = "是否立即对所有设备生效？生效后所有出料口物品数量大于总容量的" + (OutCacheSlider.value * 100).ToString("F0") + "% 就会触发搬运";
        }
        MessageBox.Show(info, MessageBoxType.ConfirmCancel, () =>
        {
            MonoSingletonBase<FactoryInfoPanel>.Instance.TrySetAllMachineCacheTaskValue(cacheType, InCacheSlider.value, OutCacheSlider.value);
        }, () =>
        {

        });
    }

    #endregion

    /// <summary>
    /// Saves first, so the SaveManage back action runs with the settings already persisted.
    /// </summary>
    public void OnClickSaveAndBack()
    {
        SaveSet();
        MonoSingletonBase<SaveManage>.Instance.OnClickBackGame();
    }
}
