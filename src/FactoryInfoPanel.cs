/*
 * Runs the factory information panel, a tabbed window whose tab indices 0 to 3 show the room,
 * staff, machine and electricity views. Click handlers record a selection in roomItemObj,
 * ForcePeople or forceMachine, and the buttons that follow act on that selection. roomItemList and
 * PeopleList hold every room and person, and the bulk operations walk these lists. Each paid
 * action first asks for confirmation through MessageBox. Its callback then builds a Deal with a
 * negative total and changes the game only when PropertyManage.TryCashOut accepts it. Update
 * refreshes the staff or machine view about once a second while the panel is visible.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton panel component whose UI references are assigned in the Inspector; other managers
/// reach it through MonoSingletonBase&lt;FactoryInfoPanel&gt;.Instance to register rooms and people
/// or to run bulk queries over them.
/// </summary>
[Serializable]
public class FactoryInfoPanel : MonoSingletonBase<FactoryInfoPanel>

{
    /// <summary>
    /// Serialized so the Inspector shows it, but Start always passes false through the IsShowPanel
    /// setter, so the panel begins hidden whatever value is stored here.
    /// </summary>
    [SerializeField]
    private bool isShowPanel;
    /// <summary>
    /// Shows or hides the panel through the CanvasGroup on factoryInfoPanelObj instead of
    /// deactivating it: alpha, interactable and blocksRaycasts all switch together, so a hidden
    /// panel stays active but is invisible and lets clicks pass. The setter needs
    /// factoryInfoPanelObj to carry a CanvasGroup. Update, UpdatePeopleInfo, UpdateMachineInfo and
    /// OnClickElectricInfo all read this flag before they refresh anything.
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
            if (IsShowPanel)
            {
                factoryInfoPanelObj.GetComponent<CanvasGroup>().alpha = 1;
                factoryInfoPanelObj.GetComponent<CanvasGroup>().interactable = true;
                factoryInfoPanelObj.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                factoryInfoPanelObj.GetComponent<CanvasGroup>().alpha = 0;
                factoryInfoPanelObj.GetComponent<CanvasGroup>().interactable = false;
                factoryInfoPanelObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }
    public GameObject factoryInfoPanelObj;
    private Vector3 initPanelPos;
    public GameObject[] tabBtns;
    /// <summary>
    /// Resting local Y of the tab buttons, read from the first tab in Awake and Start; OnClickTab
    /// raises the selected tab 40 units above this value and returns the others to it.
    /// </summary>
    private float buttonLocalPosY;
    /// <summary>
    /// Index of the active tab (0 rooms, 1 staff, 2 machines, 3 electricity); each refresh method
    /// returns early unless this matches its own tab, so updates for hidden tabs cost nothing.
    /// </summary>
    private int currBtnIndex;
    /// <summary>
    /// Registry of every room in play, filled from scene children by SetUIRoomItemGridShow and by
    /// TryAddRoomItem, and shrunk by DestroyRoom and TryClearAllRoomItem; nearly every bulk room,
    /// machine and electricity method iterates it.
    /// </summary>
    public List<RoomItem> roomItemList = new List<RoomItem>();
    /// <summary>
    /// Parent whose RoomItem children are registered once in Awake.
    /// </summary>
    public Transform roomGridTrans;
    /// <summary>
    /// Parent for the small room thumbnails created by AddRoomShowToGrid and destroyed by
    /// RemoveAllShowUIRoom.
    /// </summary>
    public Transform showUIRoomGridTrans;

    //工厂房间
    public GameObject roomSetPanel;
    //房间编号
    public Text roomNumText;
    //房间名
    public Text roomNameText;
    //房间类型
    public Text roomTypeText;
    //房间设备
    public Text roomContectText;
    //房间信息
    public Text roomInfoText;
    //拣货机器信息
    public Text roomPickMachineText;
    //任务优先级设置 
    public Dropdown roomTaskProDropdown;
    /// <summary>
    /// The room object last clicked; set only by OnClickRommItem, and every single-room button
    /// below does nothing while it is null.
    /// </summary>
    private GameObject roomItemObj;
    //购买按钮
    public Button buyBtn;
    /// <summary>
    /// The build, dismantle and abandon-order buttons are enabled, greyed and relabelled by
    /// OnClickRommItem according to the selected room's type.
    /// </summary>
    public Button buildWareHouseBtn;
    public Button buildDormBtn;
    public Button buildLabBtn;
    public Button buildMachineBtn;
    public Button dismantleButton;
    public Button giveUpCarOrderButton;
    /// <summary>
    /// Scope toggles for bulk actions; GetChooseRoomToggles turns the first one that is on into a
    /// scope number from 1 to 4 for GetAllChooseRoomItems.
    /// </summary>
    public List<Toggle> chooseRoomToggles;
    /// <summary>
    /// Target capacity typed for SetAllChooseRoomCacheSpace; text that does not parse becomes 0,
    /// which upgrades nothing.
    /// </summary>
    public InputField targetCacheNumInput;

    /// <summary>
    /// Priority typed for SetAllChooseRoomTaskPriority; values above 9 are clamped to 9 and values
    /// below -1 are rejected.
    /// </summary>
    public InputField roomTaskProInput;

    /// <summary>
    /// Index of the highlighted work-time button, -1 until OnClickWorkTime is called; other code
    /// reads it through ChooseBtnIndex.
    /// </summary>
    private int chooseBtnIndex = -1;


    /// <summary>
    /// Source room for copy and paste. It holds a reference to the RoomItem, not a snapshot, so
    /// OnClickPasteRoom prices and copies the source's settings as they are at paste time.
    /// </summary>
    private RoomItem copyRoomItem;

    /// <summary>
    /// The bulk methods declare locals with the same name, which hide this field, so they never
    /// write it; only the ChooseRoomType property reads or writes it.
    /// </summary>
    private int chooseRoomType = 0;

    public int ChooseRoomType { get => chooseRoomType; set => chooseRoomType = value; }
    private bool isShowRoomSetPanel;

    /// <summary>
    /// Unlike the main panel, the room settings sub-panel is shown and hidden with SetActive.
    /// </summary>
    public bool IsShowRoomSetPanel { get => isShowRoomSetPanel; set { isShowRoomSetPanel = value; roomSetPanel.SetActive(IsShowRoomSetPanel); } }




    //工厂人员
    public Transform staffGridTrans;
    /// <summary>
    /// Parent of the PeopleSetItem rows, kept in descending carrying-weight order by
    /// AddPeopleToGrid.
    /// </summary>
    public Transform showUIStaffGridTrans;
    public Text staffNumText;
    public Text staffAllPayText;
    public Text staffNameText;
    public Text staffTypeText;
    public Text staffDescribeText;
    public Text staffMoveSpeedText;
    public Text staffCarryWeightText;
    public Text staffCarryOnceTimeText;
    public Text staffCurrTaskText;
    public Text staffCurrTargetItemText;
    public Text staffPayText;
    public Text staffWorkTimeText;
    public Image staffFatigeFillImg;
    public Text staffFatigeText;

    public Image staffLevelFillImg;
    public Text staffLevelText;
    public Text staffLevelFillText;
    public Text staffTraitText;
    public Text staffEmotionText;

    /// <summary>
    /// Staff filter buttons: index 0 shows everyone and 1 to 3 filter by staff type in
    /// OnClickStaffType.
    /// </summary>
    public Button[] staffTypeBtns;
    /// <summary>
    /// Needs at least three sprites in the order idle, sleep, on-work, or TryGetPeopleStatusIcon
    /// returns null.
    /// </summary>
    public Sprite[] staffStatusImgs;
    /// <summary>
    /// One sprite per staff level 1 to 5; TryGetPeopleLevelIcon maps level n to index n-1.
    /// </summary>
    public Sprite[] levelImgs;

    public Button[] timeSetBtns;
    /// <summary>
    /// Highlight images parallel to the work-time buttons; OnClickWorkTime tints one green and
    /// clears the rest.
    /// </summary>
    public Image[] timeBtnImgs;

    /// <summary>
    /// The person whose details fill the staff tab; set by OnClickPeople and used by the dismiss,
    /// focus, task reset and work-time buttons.
    /// </summary>
    private People forcePeople = null;
    public People ForcePeople { get => forcePeople; set => forcePeople = value; }


    public List<People> PeopleList { get => peopleList; set => peopleList = value; }

    /// <summary>
    /// Registry of hired people; AddPeopleToGrid refuses duplicates, and each entry normally has a
    /// matching row in peopleSetItemList.
    /// </summary>
    private List<People> peopleList = new List<People>();
    /// <summary>
    /// Holds whatever WorkTimeList returned at copy time; while it is still empty,
    /// OnClickPasteWorkTime does nothing.
    /// </summary>
    private List<int> copyWorkTime = new List<int>();
    /// <summary>
    /// Set by SetUIPeopleGridShow to the count of every child under staffGridTrans, including
    /// children without a People component.
    /// </summary>
    private int peopleNum = 0;

    /// <summary>
    /// UI rows for the people in PeopleList; OnClickStaffType shows or hides them, and
    /// TryRemovePeople and TryClearAllPeople destroy them.
    /// </summary>
    private List<PeopleSetItem> peopleSetItemList = new List<PeopleSetItem>();
    public int ChooseBtnIndex { get => chooseBtnIndex; set => chooseBtnIndex = value; }
    //工厂设备

    public Image machineImg;
    public Text machineNameText;
    public Text machinebelongToRoomText;
    public Text machineReactionEquationText;
    public Transform inCacheBoxGridTrans;
    public Transform outCacheBoxGridTrans;
    public Text machineCurrStatusText;
    public Slider machineInCacheSlider;
    public Text machineInCacheTaskValueText;
    public Slider machineOutCacheSlider;
    public Text machineOutCacheTaskValueText;

    public Text machineinstallInfoText;
    public Text machinepollutionText;
    public Text machineLevelInfoText;
    public Text machineLevelText;
    /// <summary>
    /// The machine shown on the machine tab. OnClickMachine sets it, and OnClickRommItem also sets
    /// it for plant rooms, so the cache sliders and the stop, run, upgrade and purifier buttons act
    /// on the machine of the last clicked plant room.
    /// </summary>
    private Machine forceMachine = null;

    public Text electricRoomInfoText;
    public Text electricAllHourUsePowerText;
    public Text electricAllHourGeneratedEnergyText;
    public Text electricAccumulatedCostsText;

    /// <summary>
    /// Starts at 1 so that the first visible frame pushes it past the threshold and refreshes at
    /// once instead of waiting a full second.
    /// </summary>
    private float refreshTimer = 1;


    /// <summary>
    /// Unity runs every Awake before any Start, so both registries already hold the scene's
    /// pre-placed people and rooms when other components start and query this panel.
    /// </summary>
    private void Awake()
    {


        initPanelPos = factoryInfoPanelObj.GetComponent<RectTransform>().localPosition;
        if (tabBtns.Length > 0)
        {
            buttonLocalPosY = tabBtns[0].GetComponent<RectTransform>().localPosition.y;
        }
        SetUIPeopleGridShow();
        SetUIRoomItemGridShow();
    }

    /// <summary>
    /// Captures the same positions again, then hides the panel through the setter, which also turns
    /// off raycast blocking.
    /// </summary>
    private void Start()
    {
        initPanelPos = factoryInfoPanelObj.GetComponent<RectTransform>().localPosition;
        if (tabBtns.Length > 0)
        {
            buttonLocalPosY = tabBtns[0].GetComponent<RectTransform>().localPosition.y;
        }
        IsShowPanel = false;
    }

    /// <summary>
    /// Counts time only while the panel is visible and refreshes at most about once per second.
    /// Only the staff (1) and machine (2) tabs refresh on a timer; the room tab changes when a room
    /// is clicked or when a room button calls OnClickRommItem again, and the electricity tab
    /// changes on tab switch.
    /// </summary>
    private void Update()
    {


        if (IsShowPanel)
        {
            refreshTimer += Time.deltaTime;

            if (refreshTimer > 1)
            {
                // Resetting to zero rather than subtracting 1 drops the extra time, so refreshes
                // drift with frame timing instead of catching up.
                refreshTimer = 0;
                if (currBtnIndex == 1)
                {
                    UpdatePeopleInfo();
                }
                if (currBtnIndex == 2)
                {
                    UpdateMachineInfo();
                }
            }

        }
    }

    /// <summary>
    /// Loops forever, refreshing both tabs every half second through GameManage.waitFor05Seconds;
    /// each update method still returns early unless its own tab is showing.
    /// </summary>
    private IEnumerator updateCoroutine()
    {
        while (true)
        {
            yield return GameManage.waitFor05Seconds;
            UpdatePeopleInfo();
            UpdateMachineInfo();
        }
    }



    #region 工厂房间

    /// <summary>
    /// Toggles visibility instead of only hiding, so a second call shows the panel again on the tab
    /// it last had.
    /// </summary>
    public void OnClickClose()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        IsShowPanel = !IsShowPanel;


    }

    /// <summary>
    /// Greys out a button by disabling the Button component and tinting its Image, without
    /// deactivating it. A null button is skipped and string.Empty keeps the current label. The
    /// button needs an Image and a Text in its children.
    /// </summary>
    private void SetBtnShow(Button btn, string btnTxt, bool enable)
    {
        if (btn != null)
        {
            btn.enabled = enable;
            if (enable)
            {
                btn.GetComponent<Image>().color = Color.white;
            }
            else
            {
                btn.GetComponent<Image>().color = Color.gray;
            }
            if (btnTxt != string.Empty)
            {
                btn.GetComponentInChildren<Text>().text = btnTxt;
            }
        }
    }
    /// <summary>
    /// Both this method and OnClickTab play the click sound, so opening through here plays it
    /// twice.
    /// </summary>
    public void OnClickOpenPanel(int panelIndex)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        IsShowPanel = true;
        OnClickTab(panelIndex);
    }

    /// <summary>
    /// currBtnIndex is set before anything else so that the refresh methods this triggers already
    /// see the new tab. Each tab object needs a TradeTabButton and a RectTransform. The loop lifts
    /// the chosen tab by 40 and returns the others, for example from 0 to 40 for the chosen one,
    /// over 0.3 seconds.
    /// </summary>
    public void OnClickTab(int btnIndex)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        currBtnIndex = btnIndex;
        for (int i = 0; i < tabBtns.Length; i++)
        {
            if (i != btnIndex)
            {
                tabBtns[i].GetComponent<TradeTabButton>().IsShowPanel = false;

                // Exact float comparison: a tween starts only when the button is not already at
                // its target, so repeated clicks do not restart finished moves.
                if (tabBtns[i].GetComponent<RectTransform>().localPosition.y != buttonLocalPosY)
                {
                    tabBtns[i].GetComponent<RectTransform>().DOLocalMoveY(buttonLocalPosY, 0.3f);
                }
            }
            else
            {
                tabBtns[i].GetComponent<TradeTabButton>().IsShowPanel = true;

                if (tabBtns[i].GetComponent<RectTransform>().localPosition.y != buttonLocalPosY + 40)
                {
                    tabBtns[i].GetComponent<RectTransform>().DOLocalMoveY(buttonLocalPosY + 40, 0.3f);
                }
            }
        }

        // The electricity tab has no timed refresh in Update, so its texts are rebuilt each time
        // it is selected.
        if (currBtnIndex == 3)
        {
            OnClickElectricInfo();
        }
    }

    #region 封装房间操作

    /// <summary>
    /// 点击房间barBtn
    /// </summary>
    /// <param name="_roomItemObj"></param>
    public void OnClickRommItem(GameObject _roomItemObj)
    {
        // Opens the panel on the room tab and remembers the clicked object, then rebuilds the room
        // texts and button states from its RoomItem. The single-room buttons below call this again
        // after acting, so the view shows the room's new state.
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);

        IsShowPanel = true;
        OnClickTab(0);
        roomItemObj = _roomItemObj;
        if (roomItemObj != null)
        {
            RoomItem _roomItem = roomItemObj.GetComponent<RoomItem>();
            roomNameText.text = _roomItem.RoomName;
            roomTypeText.text = _roomItem.TryGetRoomType();
            // Clamps the stored priority into -1..9 before mapping it to a dropdown option. For
            // example, 12 becomes 9 and shows option 10, and -5 becomes -1 and shows option 0.
            int proNum = 0;
            if (_roomItem.TaskPriority > 9)
            {
                proNum = 9;
            }
            else if (_roomItem.TaskPriority < -1)
            {
                proNum = -1;
            }
            else
            {
                proNum = _roomItem.TaskPriority;
            }
            // Option index is priority + 1, so option 0 means -1; SetRoomTaskPriority reverses
            // this by subtracting 1.
            roomTaskProDropdown.value = proNum + 1;
            // Cleared first so room types that set no info do not keep the previous room's text.
            roomContectText.text = string.Empty;
            roomInfoText.text = string.Empty;
            roomPickMachineText.text = string.Empty;

            // Three button layouts: a locked room can only be bought, at the price in its label;
            // an empty room offers each build option with its cost; any built room only offers
            // dismantling.
            if (_roomItem.RoomType == RoomTypeEnum.Locked)
            {
                SetBtnShow(buyBtn, "购买(" + _roomItem.BuyPrice + ")", true);
                SetBtnShow(buildDormBtn, "建设宿舍", false);
                SetBtnShow(buildMachineBtn, "建设设备", false);
                SetBtnShow(buildWareHouseBtn, "建设仓库", false);

                SetBtnShow(dismantleButton, "拆除", false);
                SetBtnShow(buildLabBtn, "建设研究所", false);
                SetBtnShow(giveUpCarOrderButton, "放弃出货订单", false);

            }
            else if (_roomItem.RoomType == RoomTypeEnum.Empty)
            {
                SetBtnShow(buyBtn, "购买", false);
                SetBtnShow(buildDormBtn, "建设宿舍(" + _roomItem.BuildDormPrice + ")", true);
                // No price in this label because the machine is chosen later in BuildOptionManage.
                SetBtnShow(buildMachineBtn, "建设设备", true);
                SetBtnShow(buildWareHouseBtn, "建设仓库(" + _roomItem.BuildWareHousePrice + ")", true);

                SetBtnShow(buildLabBtn, "建设研究所(" + _roomItem.BuildLabPrice + ")", true);
                SetBtnShow(dismantleButton, "拆除", false);
                SetBtnShow(giveUpCarOrderButton, "放弃出货订单", false);

            }
            else
            {
                SetBtnShow(buyBtn, "购买", false);
                SetBtnShow(buildDormBtn, "建设宿舍", false);
                SetBtnShow(buildMachineBtn, "建设设备", false);
                SetBtnShow(buildWareHouseBtn, "建设仓库", false);
                SetBtnShow(buildLabBtn, "建设研究所", false);
                SetBtnShow(dismantleButton, "拆除", true);
                SetBtnShow(giveUpCarOrderButton, "放弃出货订单", false);
                string pickMachineInfo = string.Empty;

                // Plant rooms also become the machine tab's focus, and the cache-threshold sliders
                // and their percent labels are loaded from that machine.
                if (_roomItem.RoomType == RoomTypeEnum.Plant)
                {
                    roomContectText.text = _roomItem.Machine.ItemName;
                    forceMachine = _roomItem.Machine;
                    if (forceMachine != null)
                    {
                        machineInCacheSlider.value = forceMachine.InCacheBoxWaringPCT;
                        machineInCacheTaskValueText.text = (machineInCacheSlider.value * 100).ToString("F0") + "%";
                        machineOutCacheSlider.value = forceMachine.OutCacheBoxWaringPCT;
                        machineOutCacheTaskValueText.text = (machineOutCacheSlider.value * 100).ToString("F0") + "%";
                    }

                    // Plant, transport cart, digging and weapon rooms all append the task status
                    // list from TaskQueueManage for this room.
                    string str = _roomItem.Machine.ItemDescribe + "\n";
                    str += "任务状态列表：\n" + MonoSingletonBase<TaskQueueManage>.Instance.TryGetTaskInfoStr(roomItemObj.GetComponent<RoomItem>());
                    roomInfoText.text = str;

                }
                else if (_roomItem.RoomType == RoomTypeEnum.Warehouse)
                {
                    roomContectText.text = "仓库";
                    roomInfoText.text = "用来存储各种物品的仓库储存间 初级仓库共8个储存空间";

                }
                else if (_roomItem.RoomType == RoomTypeEnum.Dorm)
                {
                    // Bed count and occupancy are shown only when the room has a Dorm; otherwise
                    // both texts stay empty.
                    if (_roomItem.Dorm != null)
                    {
                        roomContectText.text = "床铺x" + _roomItem.Dorm.PeopleMax;
                        roomInfoText.text = "用于员工住宿休息用," + "可供" + _roomItem.Dorm.PeopleMax + "人入住" + "\n" +
                       " 目前有" + _roomItem.Dorm.PeopleNum + "人入住：\n";
                    }
                }
                else if (_roomItem.RoomType == RoomTypeEnum.TransportCart)
                {
                    // Only transport cart rooms re-enable the abandon-order button that the branch
                    // above disabled.
                    SetBtnShow(giveUpCarOrderButton, "放弃出货订单", true);

                    string str = "任务状态列表：\n" + MonoSingletonBase<TaskQueueManage>.Instance.TryGetTaskInfoStr(roomItemObj.GetComponent<RoomItem>());
                    roomInfoText.text = str;

                }
                else if (_roomItem.RoomType == RoomTypeEnum.Digging)
                {
                    string str = "当前采矿许可证使用剩余期限：" + MonoSingletonBase<PropertyManage>.Instance.ExploitationLicenseDay.ToString("F0") + "\n可在名望商店兑换采矿许可证使用期限！\n";
                    if (_roomItem.Digging != null)
                    {
                        // Remaining share is RemainStorage * 100 / TotalStorage with one decimal,
                        // for example 250 of 1000 shows 25.0%.
                        str += "矿区贮藏量" + _roomItem.Digging.TotalStorage + " 剩余量" + (_roomItem.Digging.RemainStorage * 100f / _roomItem.Digging.TotalStorage).ToString("F1") + "%\n";
                    }
                    str += "任务状态列表：\n" + MonoSingletonBase<TaskQueueManage>.Instance.TryGetTaskInfoStr(roomItemObj.GetComponent<RoomItem>());
                    roomInfoText.text = str;
                }
                else if (_roomItem.RoomType == RoomTypeEnum.Weapon)
                {
                    string str = "任务状态列表：\n" + MonoSingletonBase<TaskQueueManage>.Instance.TryGetTaskInfoStr(roomItemObj.GetComponent<RoomItem>());
                    roomInfoText.text = str;
                }

                // Clears the link highlight on every room, then marks only the rooms served by
                // this room's picking machine, so the highlights always belong to the current
                // selection.
                SetAllRoomLinkClear();
                if (_roomItem.IsInstallPickMachine && _roomItem.PickingMachine != null)
                {
                    // RunStatus 1 shows as running; any other value shows as paused.
                    pickMachineInfo = (_roomItem.PickingMachine.RunStatus == 1 ? "【运行中】" : "【已暂停】") + "已安装全自动拣货机 拣货范围:" + _roomItem.PickingMachine.Radius + " 拣货总重量" + _roomItem.PickingMachine.PickWeight + "kg" + "\n再次升级后 拣货范围+5 拣货总重量+500kg";
                    if (_roomItem.PickingMachine.pickRoomItems != null)
                    {
                        for (int i = 0; i < _roomItem.PickingMachine.pickRoomItems.Count; i++)
                        {
                            _roomItem.PickingMachine.pickRoomItems[i].IsChooseLinkRoom = true;
                        }
                    }
                }
                else
                {
                    pickMachineInfo = "未安装全自动拣货机";
                }
                roomPickMachineText.text = pickMachineInfo;
            }

        }
    }
    /// <summary>
    /// 聚焦房间
    /// </summary>
    public void OnForceRoom()
    {
        // Moves the map camera to the selected room; does nothing when no room has been clicked.
        if (roomItemObj != null)
        {
            MonoSingletonBase<MapCamera>.Instance.ForceItem(roomItemObj.transform.position);
        }
    }

    /// <summary>
    /// Turns off the link highlight on every registered room; OnClickRommItem calls it before
    /// marking the selected room's picking-machine links.
    /// </summary>
    public void SetAllRoomLinkClear()
    {
        for (int i = 0; i < roomItemList.Count; i++)
        {
            roomItemList[i].IsChooseLinkRoom = false;
        }
    }
    /// <summary>
    /// Returns the Dorm of the first dorm room, in registry order, that has a free bed, or null
    /// when every dorm is full or none exists.
    /// </summary>
    public Dorm TryGetUnknowDorm()
    {
        for (int i = 0; i < roomItemList.Count; i++)
        {
            if (roomItemList[i].RoomType == RoomTypeEnum.Dorm)
            {
                if (roomItemList[i].Dorm != null && roomItemList[i].Dorm.PeopleNum < roomItemList[i].Dorm.PeopleMax)
                {
                    return roomItemList[i].Dorm;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 设置任务优先级
    /// </summary>
    public void SetRoomTaskPriority()
    {
        // Writes the dropdown choice back as a priority, for example option 0 gives -1 and option
        // 10 gives 9.
        if (roomItemObj != null)
        {
            roomItemObj.GetComponent<RoomItem>().TaskPriority = roomTaskProDropdown.value - 1;
        }
    }

    /// <summary>
    /// 设置所有对应类型的优先级
    /// </summary>
    /// <param name="roomTypeEnum"></param>
    /// <param name="_priority"></param>
    public void SetAllRoomTaskPriority(RoomTypeEnum roomTypeEnum, int _priority)
    {

        // Values outside -1..9 are ignored completely. Accepted values become RoomManage's
        // RoomTaskPriority as well as the priority of every registered room of the given type.
        if (_priority >= -1 && _priority <= 9)
        {
            MonoSingletonBase<RoomManage>.Instance.RoomTaskPriority = _priority;

            for (int i = 0; i < roomItemList.Count; i++)
            {
                if (roomItemList[i].RoomType == roomTypeEnum)
                {
                    roomItemList[i].TaskPriority = _priority;
                }
            }
        }

    }

    /// <summary>
    /// A value that does not parse makes TryParse write 0, so the priority becomes 0. For example
    /// "15" is clamped to 9, while "-3" fails the range test and nothing happens.
    /// </summary>
    public void SetAllChooseRoomTaskPriority()
    {
        int _priority = -2;
        int.TryParse(roomTaskProInput.text, out _priority);
        _priority = _priority > 9 ? 9 : _priority;
        if (_priority >= -1 && _priority <= 9)
        {

            // The room list is built before the dialog and captured by the confirm callback, so
            // the confirm step applies to the rooms chosen at click time.
            int chooseRoomType = GetChooseRoomToggles();
            List<RoomItem> chooseRoomList = GetAllChooseRoomItems(chooseRoomType);
            if (chooseRoomList != null && chooseRoomList.Count > 0)
            {
                MessageBox.Show("是否确定将所有选定的房间设置优先级为" + _priority, MessageBoxType.ConfirmCancel, () =>
                {


                    for (int i = 0; i < chooseRoomList.Count; i++)
                    {
                        chooseRoomList[i].TaskPriority = _priority;
                    }
                }, () =>
                {
                    // Cancel callback: closing the dialog changes nothing.
                    return;
                });
            }
        }
    }

    /// <summary>
    /// 升级房间空间
    /// </summary>
    public void SetRoomCacheSpace()
    {
        // Delegates the upgrade and its cost to RoomItem.TryUpgradeCacheSpace; the view is not
        // refreshed here.
        if (roomItemObj != null)
        {
            roomItemObj.GetComponent<RoomItem>().TryUpgradeCacheSpace();
        }
    }

    /// <summary>
    /// 安装全自动拣货机
    /// </summary>
    public void SetRoomInstallPickMachine()
    {
        if (roomItemObj != null)
        {
            // Installs through RoomItem, then calls OnClickRommItem again so the picking-machine
            // text and link highlights show the result.
            roomItemObj.GetComponent<RoomItem>().TryInstallPickingMachine();
            OnClickRommItem(roomItemObj);
        }
    }

    /// <summary>
    /// 设置自动拣货机器开关
    /// </summary>
    public void SetRoomPickMachineStatus(int status)
    {
        // Passes the status through to the selected room and refreshes the view, so the running or
        // paused label updates.
        if (roomItemObj != null)
        {
            roomItemObj.GetComponent<RoomItem>().TrySetPickingMachineStatue(status);
            OnClickRommItem(roomItemObj);
        }
    }

    /// <summary>
    /// setType 2 installs picking machines, 0 sets the status of every chosen room to 0, and any
    /// other value sets it to 1. Installation needs the tech unlocked and applies only to plant and
    /// warehouse rooms without a PickingMachine component. Each costs 1,000,000, so three eligible
    /// rooms cost 3,000,000.
    /// </summary>
    public void SetAllChooseRoomPickMachine(int setType)
    {

        int chooseRoomType = GetChooseRoomToggles();
        List<RoomItem> chooseRoomList = GetAllChooseRoomItems(chooseRoomType);
        if (chooseRoomList != null && chooseRoomList.Count > 0)
        {
            if (setType == 2)
            {
                if (MonoSingletonBase<TechTreeManage>.Instance.IsTechUnlocked("自动分拣技术"))
                {
                    float allPrice = 0;
                    for (int i = 0; i < chooseRoomList.Count; i++)
                    {
                        if (chooseRoomList[i].GetComponent<PickingMachine>() == null)
                        {
                            if (chooseRoomList[i].RoomType == RoomTypeEnum.Plant || chooseRoomList[i].RoomType == RoomTypeEnum.Warehouse)
                            {
                                allPrice += 1000000;
                            }
                        }
                    }


                    // When no chosen room is eligible the price stays 0 and nothing is shown.
                    if (allPrice > 0)
                    {
                        MessageBox.Show("是否为当前所有选定房间安装自动拣货设备", MessageBoxType.ConfirmCancel, () =>
                        {
                            Deal d = new Deal();
                            d.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                            d.DealId = d.DealDate;
                            d.DealTotalPrice = -allPrice;
                            d.DealType = 2;
                            d.DealCompany = new Company();
                            d.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";

                            bool isPass = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(d);
                            if (isPass)
                            {
                                // Eligibility is checked again inside the callback, so rooms that
                                // got a machine while the dialog was open are skipped.
                                for (int i = 0; i < chooseRoomList.Count; i++)
                                {
                                    if (chooseRoomList[i].GetComponent<PickingMachine>() == null)
                                    {
                                        if (chooseRoomList[i].RoomType == RoomTypeEnum.Plant || chooseRoomList[i].RoomType == RoomTypeEnum.Warehouse)
                                        {
                                            // New machines get radius 5, pick weight 800 and
                                            // status 1; OnClickPasteRoom prices radius 5 at the
                                            // same 1,000,000.
                                            chooseRoomList[i].TryInstallPickingMachine(5f, 800f, 1);
                                            // Each installed room has a 5 percent chance of
                                            // calling CreateSpecialPatentBluePrint.
                                            if (UnityEngine.Random.Range(0f, 100f) < 5f)
                                            {
                                                MonoSingletonBase<PatentManage>.Instance.CreateSpecialPatentBluePrint("14");
                                            }
                                        }
                                    }

                                }
                                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("安装自动拣货机完成");
                            }
                            else
                            {
                                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足，无法安装自动拣货设备");
                            }
                        }, () =>
                        {
                            return;
                        });
                    }
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("未解锁科技【自动分拣技术】不能安装设备！");
                }
            }
            else if (setType == 0)
            {
                for (int i = 0; i < chooseRoomList.Count; i++)
                {
                    chooseRoomList[i].TrySetPickingMachineStatue(0);
                }
            }
            else
            {
                for (int i = 0; i < chooseRoomList.Count; i++)
                {
                    chooseRoomList[i].TrySetPickingMachineStatue(1);
                }
            }
        }
    }

    #region 拆除房间


    /// <summary>
    /// Collects the refund items of each chosen room and counts the rooms that return a list; when
    /// none do, nothing is shown. On confirm, the refund is paid in through TryCashIn first,
    /// pollution is recalculated, and then each chosen room is removed without a further dialog.
    /// </summary>
    public void SetAllChooseRoomRemove()
    {
        int chooseRoomType = GetChooseRoomToggles();
        List<RoomItem> chooseRoomList = GetAllChooseRoomItems(chooseRoomType);
        if (chooseRoomList != null && chooseRoomList.Count > 0)
        {
            int removeNum = 0;

            List<DealItem> alldealItems = new List<DealItem>();
            for (int i = 0; i < chooseRoomList.Count; i++)
            {
                List<DealItem> _dealItems = chooseRoomList[i].GetRemoveRoomDealItems();
                if (_dealItems != null)
                {
                    removeNum++;
                    alldealItems.AddRange(_dealItems);
                }
            }
            if (removeNum > 0)
            {
                float totalPrice = TryGetTotalPrice(alldealItems);
                MessageBox.Show("此操作将拆除" + removeNum + "个房间，共返还金钱" + totalPrice.ToString("F0") + " 是否确定移除房间？", MessageBoxType.ConfirmCancel, () =>
                {
                    Deal d = new Deal();
                    d.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                    d.DealId = d.DealDate;
                    // The total is computed again from the same item list, so it matches the
                    // amount shown in the dialog.
                    d.DealTotalPrice = TryGetTotalPrice(alldealItems);
                    d.DealType = 2;
                    d.DealCompany = new Company();
                    d.DealCompany.CompanyName = "国度地产";
                    d.DealItems = alldealItems;
                    d.DealInfo = "拆除所有选择建筑内资产抵押";

                    MonoSingletonBase<PropertyManage>.Instance.TryCashIn(d);
                    MonoSingletonBase<ItemStatisticManage>.Instance.TryUpdatePollution();

                    for (int i = 0; i < chooseRoomList.Count; i++)
                    {
                        chooseRoomList[i].TryRemoveRoomWithOutDialog();
                    }
                }, () =>
                {
                    return;
                });
            }
        }
    }

    /// <summary>
    /// Sums Num * DealPrice over the items, for example 2 × 300 plus 1 × 50 gives 650; an empty
    /// list gives 0.
    /// </summary>
    public float TryGetTotalPrice(List<DealItem> dealItems)
    {
        float totalPrice = 0;
        for (int i = 0; i < dealItems.Count; i++)
        {
            totalPrice += dealItems[i].Num * dealItems[i].DealPrice;
        }
        return totalPrice;
    }
    #endregion

    #region 一键升级存储空间

    /// <summary>
    /// 给所有设备、仓库最低升存储空间
    /// </summary>
    public void SetAllRoomCacheSpace()
    {
        // Prices one +100 step for every plant and warehouse room, based on the capacity of its
        // first cache box. A plant step costs ((capacity − 200) / 100 + 1) × 10000, so 400 costs
        // 30000. Warehouses use 500 as their base, so 700 also costs 30000. The math is not
        // rounded, so 450 in a plant costs 35000. Rooms whose first box has 0 capacity add nothing
        // to the price.
        float allPrice = 0;

        for (int i = 0; i < roomItemList.Count; i++)
        {
            float accNum = 0;
            if (roomItemList[i] != null && roomItemList[i].RoomType == RoomTypeEnum.Plant)
            {
                if (roomItemList[i].Machine != null && roomItemList[i].Machine.MaterialCacheBoxList != null && roomItemList[i].Machine.MaterialCacheBoxList.Count > 0)
                {
                    accNum = roomItemList[i].Machine.MaterialCacheBoxList[0].Accommodation;

                    if (accNum > 0)
                    {
                        allPrice += ((accNum - 200) / 100 + 1) * 10000;
                    }

                }
            }
            else if (roomItemList[i] != null && roomItemList[i].RoomType == RoomTypeEnum.Warehouse)
            {
                if (roomItemList[i].WareHouse != null && roomItemList[i].WareHouse.cacheBoxeList != null && roomItemList[i].WareHouse.cacheBoxeList.Count > 0)
                {
                    accNum = roomItemList[i].WareHouse.cacheBoxeList[0].Accommodation;

                    if (accNum > 0)
                    {
                        allPrice += ((accNum - 500) / 100 + 1) * 10000;
                    }

                }
            }

        }

        if (allPrice > 0)
        {
            MessageBox.Show("是否花费" + allPrice.ToString("F0") + "给所有的设备、仓库+100空间？", MessageBoxType.ConfirmCancel, () =>
            {


                Deal d = new Deal();
                d.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                d.DealId = d.DealDate;
                d.DealTotalPrice = -allPrice;
                d.DealType = 2;
                d.DealCompany = new Company();
                d.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";

                bool isPass = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(d);
                if (isPass)
                {
                    // After payment every material and product box of each plant, and every box of
                    // each warehouse, gains 100 capacity.
                    for (int i = 0; i < roomItemList.Count; i++)
                    {
                        float accNum = 0;
                        if (roomItemList[i] != null && roomItemList[i].RoomType == RoomTypeEnum.Plant)
                        {
                            for (int j = 0; j < roomItemList[i].Machine.MaterialCacheBoxList.Count; j++)
                            {
                                roomItemList[i].Machine.MaterialCacheBoxList[j].Accommodation += 100;
                            }
                            for (int j = 0; j < roomItemList[i].Machine.ProductCacheBoxList.Count; j++)
                            {
                                roomItemList[i].Machine.ProductCacheBoxList[j].Accommodation += 100;
                            }
                        }
                        else if (roomItemList[i] != null && roomItemList[i].RoomType == RoomTypeEnum.Warehouse)
                        {
                            for (int j = 0; j < roomItemList[i].WareHouse.cacheBoxeList.Count; j++)
                            {
                                roomItemList[i].WareHouse.cacheBoxeList[j].Accommodation += 100;
                            }

                        }
                    }
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("购买成功，存储空间已经升级");
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法给所有设备、仓库升存储空间");
                }


            }, () =>
            {
                return;
            });
        }

    }

    /// <summary>
    /// 给所有选择的房间升存储空间到target值
    /// </summary>
    public void SetAllChooseRoomCacheSpace()
    {

        // The default 100 is replaced by TryParse, which writes 0 on bad input. Scopes 1 to 4 are
        // passed straight through, so with no toggle on (scope 0) nothing happens.
        int target = 100;
        int.TryParse(targetCacheNumInput.text, out target);

        int chooseRoomType = GetChooseRoomToggles();

        if (chooseRoomType == 1)
        {
            SetAllRoomCacheSpace(target, 1);
        }
        else if (chooseRoomType == 2)
        {
            SetAllRoomCacheSpace(target, 2);
        }
        else if (chooseRoomType == 3)
        {
            SetAllRoomCacheSpace(target, 3);
        }
        else if (chooseRoomType == 4)
        {
            SetAllRoomCacheSpace(target, 4);
        }

    }

    /// <summary>
    /// Returns the 1-based index of the first toggle that is on, for example 3 when the third is
    /// on; 0 when none is on or the list is null or empty.
    /// </summary>
    private int GetChooseRoomToggles()
    {
        if (chooseRoomToggles != null && chooseRoomToggles.Count > 0)
        {
            for (int i = 0; i < chooseRoomToggles.Count; i++)
            {
                if (chooseRoomToggles[i].isOn)
                {
                    return i + 1;
                }
            }


        }
        return 0;
    }

    /// <summary>
    /// Resolves a scope number into rooms. Scope 1 is the selected room, 2 every room of the same
    /// type, 3 every plant with the same machine name or every weapon room with the same weapon
    /// name, and 4 every room. Scopes 1 to 3 need a selected room and return null without one, and
    /// scope 3 also returns null for other room types. Any other number returns an empty list.
    /// </summary>
    public List<RoomItem> GetAllChooseRoomItems(int setRoomType)
    {
        RoomItem _roomItem = null;
        if (roomItemObj != null)
        {
            _roomItem = roomItemObj.GetComponent<RoomItem>();
        }
        List<RoomItem> chooseRoomList = new List<RoomItem>();
        if (setRoomType == 1)
        {
            if (_roomItem != null)
            {
                chooseRoomList.Add(_roomItem);
            }
            else
            {
                return null;
            }
        }
        else if (setRoomType == 2)
        {
            if (_roomItem != null)
            {
                for (int i = 0; i < roomItemList.Count; i++)
                {
                    if (roomItemList[i].RoomType == _roomItem.RoomType)
                    {
                        chooseRoomList.Add(roomItemList[i]);
                    }
                }
            }
            else
            {
                return null;
            }
        }
        else if (setRoomType == 3)
        {
            if (_roomItem != null)
            {
                if (_roomItem.RoomType == RoomTypeEnum.Plant || _roomItem.RoomType == RoomTypeEnum.Weapon)
                {
                    for (int i = 0; i < roomItemList.Count; i++)
                    {
                        // Compares machine names, so plants built with the same machine are
                        // grouped even when their settings differ.
                        if (_roomItem.RoomType == RoomTypeEnum.Plant && roomItemList[i].RoomType == RoomTypeEnum.Plant && roomItemList[i].Machine != null && roomItemList[i].Machine.ItemName == _roomItem.Machine.ItemName)
                        {
                            chooseRoomList.Add(roomItemList[i]);
                        }
                        if (_roomItem.RoomType == RoomTypeEnum.Weapon && roomItemList[i].RoomType == RoomTypeEnum.Weapon && roomItemList[i].Weapon != null && roomItemList[i].Weapon.WeaponName == _roomItem.Weapon.WeaponName)
                        {
                            chooseRoomList.Add(roomItemList[i]);
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        else if (setRoomType == 4)
        {
            // A copy, so a caller's loop that destroys rooms (mines) does not skip the next room.
            return new List<RoomItem>(this.roomItemList);
        }

        return chooseRoomList;
    }

    /// <summary>
    /// Prices raising each chosen room to cacheAccNum in 100-unit steps, where each step costs
    /// 10000 more than the one before. The first step costs (int)((capacity − base) / 100 + 1) ×
    /// 10000, with base 200 for plant and weapon rooms, 500 for warehouses and 2000 for digging.
    /// With n = (target − capacity) / 100, the total is n × first + n(n − 1) × 10000 / 2. For a
    /// plant going from 200 to 500: 10000 + 20000 + 30000 = 60000.
    /// </summary>
    public void SetAllRoomCacheSpace(float cacheAccNum, int setRoomType)
    {
        List<RoomItem> chooseRoomList = GetAllChooseRoomItems(setRoomType);
        if (chooseRoomList != null && chooseRoomList.Count > 0)
        {
            float allPrice = 0;

            for (int i = 0; i < chooseRoomList.Count; i++)
            {
                float accNum = 0;
                if (chooseRoomList[i] != null && chooseRoomList[i].RoomType == RoomTypeEnum.Plant)
                {
                    if (chooseRoomList[i].Machine != null && chooseRoomList[i].Machine.MaterialCacheBoxList != null && chooseRoomList[i].Machine.MaterialCacheBoxList.Count > 0)
                    {
                        accNum = chooseRoomList[i].Machine.MaterialCacheBoxList[0].Accommodation;

                        if (cacheAccNum > accNum)
                        {
                            float pricePretime = (int)((accNum - 200) / 100 + 1) * 10000;
                            // The step count is not rounded, so gaps that are not multiples of 100
                            // are charged partly. For example 200 to 350 gives n = 1.5 and costs
                            // 15000 + 3750 = 18750.
                            float addList = (cacheAccNum - accNum) / 100;
                            allPrice += addList * pricePretime + addList * (addList - 1) * 10000 / 2;
                        }
                    }

                }
                else if (chooseRoomList[i] != null && chooseRoomList[i].RoomType == RoomTypeEnum.Warehouse)
                {
                    if (chooseRoomList[i].WareHouse != null && chooseRoomList[i].WareHouse.cacheBoxeList != null && chooseRoomList[i].WareHouse.cacheBoxeList.Count > 0)
                    {
                        accNum = chooseRoomList[i].WareHouse.cacheBoxeList[0].Accommodation;
                        if (cacheAccNum > accNum)
                        {
                            float pricePretime = (int)((accNum - 500) / 100 + 1) * 10000;
                            float addList = (cacheAccNum - accNum) / 100;
                            allPrice += addList * pricePretime + addList * (addList - 1) * 10000 / 2;
                        }
                    }

                }
                else if (chooseRoomList[i] != null && chooseRoomList[i].RoomType == RoomTypeEnum.Weapon)
                {
                    if (chooseRoomList[i].Weapon != null && chooseRoomList[i].Weapon.InCacheBox != null)
                    {
                        accNum = chooseRoomList[i].Weapon.InCacheBox.Accommodation;

                        if (cacheAccNum > accNum)
                        {
                            float pricePretime = (int)((accNum - 200) / 100 + 1) * 10000;
                            float addList = (cacheAccNum - accNum) / 100;
                            allPrice += addList * pricePretime + addList * (addList - 1) * 10000 / 2;
                        }
                    }

                }
                else if (chooseRoomList[i] != null && chooseRoomList[i].RoomType == RoomTypeEnum.Digging)
                {
                    if (chooseRoomList[i].Digging != null && chooseRoomList[i].Digging.OutCacheBox != null)
                    {
                        accNum = chooseRoomList[i].Digging.OutCacheBox.Accommodation;
                        if (cacheAccNum > accNum)
                        {
                            float pricePretime = (int)((accNum - 2000) / 100 + 1) * 10000;
                            float addList = (cacheAccNum - accNum) / 100;
                            allPrice += addList * pricePretime + addList * (addList - 1) * 10000 / 2;
                        }
                    }

                }
            }

            // Rooms already at or above the target add nothing, so when every chosen room is there
            // the dialog is skipped.
            if (allPrice > 0)
            {
                MessageBox.Show("是否花费" + allPrice.ToString("F0") + "给选择的房间类型最低升级到" + cacheAccNum.ToString("F0") + "？", MessageBoxType.ConfirmCancel, () =>
                {
                    Deal d = new Deal();
                    d.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                    d.DealId = d.DealDate;
                    d.DealTotalPrice = -allPrice;
                    d.DealType = 2;
                    d.DealCompany = new Company();
                    d.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";

                    bool isPass = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(d);
                    if (isPass)
                    {
                        // Only boxes below the target are raised and none is lowered, and every
                        // box is raised even though only the first one was priced.
                        for (int i = 0; i < chooseRoomList.Count; i++)
                        {
                            float accNum = 0;
                            if (chooseRoomList[i] != null && chooseRoomList[i].RoomType == RoomTypeEnum.Plant)
                            {
                                for (int j = 0; j < chooseRoomList[i].Machine.MaterialCacheBoxList.Count; j++)
                                {
                                    if (cacheAccNum > chooseRoomList[i].Machine.MaterialCacheBoxList[j].Accommodation)
                                    {
                                        chooseRoomList[i].Machine.MaterialCacheBoxList[j].Accommodation = cacheAccNum;
                                    }
                                }
                                for (int j = 0; j < chooseRoomList[i].Machine.ProductCacheBoxList.Count; j++)
                                {
                                    if (cacheAccNum > chooseRoomList[i].Machine.ProductCacheBoxList[j].Accommodation)
                                    {
                                        chooseRoomList[i].Machine.ProductCacheBoxList[j].Accommodation = cacheAccNum;
                                    }
                                }

                            }
                            else if (chooseRoomList[i] != null && chooseRoomList[i].RoomType == RoomTypeEnum.Warehouse)
                            {
                                for (int j = 0; j < chooseRoomList[i].WareHouse.cacheBoxeList.Count; j++)
                                {
                                    if (cacheAccNum > chooseRoomList[i].WareHouse.cacheBoxeList[j].Accommodation)
                                    {
                                        chooseRoomList[i].WareHouse.cacheBoxeList[j].Accommodation = cacheAccNum;
                                    }
                                }
                            }
                            else if (chooseRoomList[i] != null && chooseRoomList[i].RoomType == RoomTypeEnum.Weapon)
                            {
                                if (cacheAccNum > chooseRoomList[i].Weapon.InCacheBox.Accommodation)
                                {
                                    chooseRoomList[i].Weapon.InCacheBox.Accommodation = cacheAccNum;
                                }
                            }
                            else if (chooseRoomList[i] != null && chooseRoomList[i].RoomType == RoomTypeEnum.Digging)
                            {
                                if (cacheAccNum > chooseRoomList[i].Digging.OutCacheBox.Accommodation)
                                {
                                    chooseRoomList[i].Digging.OutCacheBox.Accommodation = cacheAccNum;
                                }
                            }
                        }
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("购买成功，存储空间已经升级到" + cacheAccNum.ToString("F0"));
                    }
                    else
                    {
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法给所有设备、仓库升存储空间");
                    }


                }, () =>
                {
                    return;
                });
            }

        }

    }

    #endregion

    /// <summary>
    /// Assigns one not-allowed item list to every cache box of every warehouse room; plant, weapon
    /// and digging rooms keep their own lists.
    /// </summary>
    public void SetAllRoomAllowList(List<string> notAllowList)
    {
        for (int i = 0; i < roomItemList.Count; i++)
        {
            if (roomItemList[i] != null && roomItemList[i].RoomType == RoomTypeEnum.Warehouse)
            {
                if (roomItemList[i].WareHouse != null && roomItemList[i].WareHouse.cacheBoxeList != null && roomItemList[i].WareHouse.cacheBoxeList.Count > 0)
                {
                    for (int j = 0; j < roomItemList[i].WareHouse.cacheBoxeList.Count; j++)
                    {
                        roomItemList[i].WareHouse.cacheBoxeList[j].NotAllowItems = notAllowList;

                    }
                }
            }
        }
    }

    /// <summary>
    /// setType 1 sets only the input threshold, 2 only the output threshold and 3 both. It applies
    /// to every room that has a Machine, whatever its RoomType.
    /// </summary>
    public void TrySetAllMachineCacheTaskValue(int setType, float inCachaTaskValue, float outCachaTaskValue)
    {
        if (roomItemList != null && roomItemList.Count > 0)
        {
            for (int i = 0; i < roomItemList.Count; i++)
            {
                if (roomItemList[i] != null && roomItemList[i].Machine != null)
                {
                    if (setType == 1 || setType == 3)
                    {
                        roomItemList[i].Machine.InCacheBoxWaringPCT = inCachaTaskValue;
                    }
                    if (setType == 2 || setType == 3)
                    {
                        roomItemList[i].Machine.OutCacheBoxWaringPCT = outCachaTaskValue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Makes every installed picking machine reload the rooms it serves; called after a room
    /// changes use and after a paste, since those change which rooms exist as targets.
    /// </summary>
    public void TryReSetPickMachine()
    {
        Debug.Log("重设自动拣货机器");
        if (roomItemList != null && roomItemList.Count > 0)
        {
            for (int i = 0; i < roomItemList.Count; i++)
            {
                if (roomItemList[i].PickingMachine != null)
                {
                    roomItemList[i].PickingMachine.ReloadpickRoomItems();
                }
            }
        }
    }
    /// <summary>
    /// 设置任务排序图层
    /// </summary>
    public void SetDropDownSort()
    {
        // Moves the first Canvas found under the priority dropdown into the UI sorting layer so
        // its option list draws in that layer.
        roomTaskProDropdown.GetComponentInChildren<Canvas>().sortingLayerName = "UI";
    }
    /// <summary>
    /// 子物体添加到显示Grid中
    /// <returns></returns>
    /// </summary>
    public int SetUIRoomItemGridShow()
    {

        // Registers each child of roomGridTrans that has a RoomItem, in hierarchy order, and names
        // unnamed rooms with a running index. The index counts only RoomItem children, so the
        // third such child becomes room 2. It returns how many were added and appends without
        // checking for existing entries; Awake is its only caller here.
        int index = 0;

        foreach (Transform childTrans in roomGridTrans)
        {

            if (childTrans.GetComponent<RoomItem>() != null)
            {
                RoomItem _roomItem = childTrans.GetComponent<RoomItem>();
                roomItemList.Add(_roomItem);
                if (_roomItem.RoomName == string.Empty)
                {
                    _roomItem.RoomName = "房间" + index;
                }
                index++;
            }
        }

        return index;
    }



    /// <summary>
    /// 根据游戏物体设置显示标签、并添加到显示Grid中
    /// </summary>
    public void AddRoomShowToGrid(RoomItem _roomItem)
    {

        // The thumbnail takes the room's sprite and name as they are now; nothing here updates it
        // later.
        GameObject showItem = GameObject.Instantiate(MonoSingletonBase<GameManage>.Instance.showRoomItemPrefab, showUIRoomGridTrans);
        showItem.GetComponent<Image>().sprite = _roomItem.GetComponent<Image>().sprite;
        showItem.GetComponentInChildren<Text>().text = _roomItem.RoomName;
    }

    /// <summary>
    /// 探索房间创建房间物体 并添加到显示Grid中
    /// </summary>
    public RoomItem TryAddRoomItem(RoomTypeEnum roomType, string roomName, string machineName, Vector2 createPos, int priority, bool isInstallSolarPower)
    {
        // Creates and registers a room from given settings, used when rooms are added or restored.
        // Priority and solar flag are set before TrySetRoomContent builds the room's content for
        // its type and machine name. The room is then added to roomItemList and gets a thumbnail.
        GameObject go = GameObject.Instantiate<GameObject>(MonoSingletonBase<GameManage>.Instance.roomItemPrefab, createPos, Quaternion.identity, MonoSingletonBase<GameManage>.Instance.roomItemGridTrans);
        RoomItem _roomItem = go.GetComponent<RoomItem>();
        _roomItem.RoomType = roomType;
        _roomItem.RoomName = roomName;
        go.transform.position = createPos;
        _roomItem.TaskPriority = priority;
        _roomItem.IsInstallSolarPower = isInstallSolarPower;
        _roomItem.TrySetRoomContent(roomType, machineName);
        roomItemList.Add(_roomItem);

        AddRoomShowToGrid(_roomItem);
        // Digging rooms have their PolygonCollider2D disabled, so 2D physics queries no longer hit
        // them.
        if (roomType == RoomTypeEnum.Digging)
        {
            go.GetComponent<PolygonCollider2D>().enabled = false;
        }

        return _roomItem;
    }

    /// <summary>
    /// Adds up hourly power use: each plant's machine value, 1000 per dorm and 12000 per lab; other
    /// rooms use nothing. For example two dorms and a lab give 14000 plus the machines. The
    /// electricity tab shows the same numbers divided by 1000 as KW.
    /// </summary>
    public float TryGetHourElectric()
    {
        float value = 0;
        for (int i = 0; i < roomItemList.Count; i++)
        {
            if (roomItemList[i].RoomType == RoomTypeEnum.Plant && roomItemList[i].Machine != null)
            {
                value += roomItemList[i].Machine.TryGetMachineElectricPowerValue();
            }
            else if (roomItemList[i].RoomType == RoomTypeEnum.Dorm)
            {
                value += 1000;
            }
            else if (roomItemList[i].RoomType == RoomTypeEnum.Lab)
            {
                value += 12000;
            }
        }
        return value;
    }

    /// <summary>
    /// Solar rooms produce only when gameTime is between 8 and 17 inclusive, each adding 20000
    /// times the patent rate. Three solar rooms at hour 12 with rate 1 give 60000, and at hour 18
    /// they give 0. Each producing room per call has a 3 in 10000 chance of calling
    /// CreateSpecialPatentBluePrint.
    /// </summary>
    public float TryGetHourGeneratedEnergy(int gameTime)
    {
        float value = 0;
        float specialAddition = MonoSingletonBase<PatentManage>.Instance.GetSpecialPatentRate(1);
        for (int i = 0; i < roomItemList.Count; i++)
        {
            if (roomItemList[i].IsInstallSolarPower && gameTime >= 8 && gameTime <= 17)
            {
                value += 20000 * specialAddition;
                if (UnityEngine.Random.Range(0f, 10000f) < 3f)
                {
                    MonoSingletonBase<PatentManage>.Instance.CreateSpecialPatentBluePrint("13");
                }
            }
        }
        return value;
    }

    /// <summary>
    /// 清除所有RoomItem物体和显示Grid物体
    /// </summary>
    public void TryClearAllRoomItem()
    {
        // Destroys every room object, empties the registry and removes all thumbnails. Unity
        // destroys objects at the end of the frame, so the objects stay reachable until then.
        for (int i = 0; i < roomItemList.Count; i++)
        {
            GameObject.Destroy(roomItemList[i].gameObject);
        }
        roomItemList.Clear();
        RemoveAllShowUIRoom();
    }

    /// <summary>
    /// 清除所有Grid中的显示物体
    /// </summary>
    public void RemoveAllShowUIRoom()
    {
        // Destroying children while iterating the transform is safe here because Unity defers
        // Destroy until the end of the frame.
        foreach (Transform childTrans in showUIRoomGridTrans)
        {
            GameObject.Destroy(childTrans.gameObject);
        }
    }

    /// <summary>
    /// 购买探索房间
    /// </summary>
    public void BuyRoom()
    {
        // Buying is handled by RoomItem.TryBuyRoom; the view is rebuilt so a bought room shows its
        // build options.
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        if (roomItemObj != null)
        {
            roomItemObj.GetComponent<RoomItem>().TryBuyRoom();
            OnClickRommItem(roomItemObj);
        }
    }

    public void OnClickGiveUpCarOrder()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        // Acts only for transport cart rooms whose TransportCartUse is 2 and that have an order
        // item; the abandon flow itself belongs to that order item.
        if (roomItemObj != null && roomItemObj.GetComponent<RoomItem>().RoomType == RoomTypeEnum.TransportCart)
        {
            TransportCart transportCart = roomItemObj.GetComponent<TransportCart>();
            if (transportCart != null && transportCart.TransportCartUse == 2 && transportCart.OrderShowItem != null)
            {
                transportCart.OrderShowItem.OnClickAbandonOrder();
            }

        }

    }

    /// <summary>
    /// 设置探索房间具体用途
    /// </summary>
    public void SetRoomUse(int useType)
    {
        // Routes a use choice: 1 warehouse, 2 machine, 3 dorm, 4 lab, 5 weapon. Choices 1, 3 and 4
        // call TrySetUse on the selected room with no type check here. Choices 2 and 5 need an
        // empty room and open a chooser instead of building directly. The view is refreshed in
        // every case.
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        if (roomItemObj != null)
        {
            if (useType == 1)//设置为仓库
            {
                roomItemObj.GetComponent<RoomItem>().TrySetUse(RoomTypeEnum.Warehouse, string.Empty);
                // A new warehouse changes the possible targets, so picking machines reload their
                // rooms and transport carts reset their picking-machine stops.
                TryReSetPickMachine();
                MonoSingletonBase<TransportCartManage>.Instance.TryReSetCarStayPickMachine();
            }
            else if (useType == 2 && roomItemObj.GetComponent<RoomItem>().RoomType == RoomTypeEnum.Empty)//设置为设备
            {
                MonoSingletonBase<BuildOptionManage>.Instance.OnOpenMachineOption(transform.position, roomItemObj);
            }
            else if (useType == 3)//设置为宿舍
            {

                roomItemObj.GetComponent<RoomItem>().TrySetUse(RoomTypeEnum.Dorm, string.Empty);
            }
            else if (useType == 4)//设置为实验室
            {

                roomItemObj.GetComponent<RoomItem>().TrySetUse(RoomTypeEnum.Lab, string.Empty);
            }
            else if (useType == 5)//设置为武器
            {
                if (roomItemObj.GetComponent<RoomItem>().RoomType == RoomTypeEnum.Empty)
                {
                    // Weapon rooms are allowed only when the current story mode's name equals this
                    // literal; otherwise a notice is shown.
                    if (MonoSingletonBase<StoryModeManage>.Instance.CurrStoryMode.storyModeName == "异族入侵")
                    {
                        MonoSingletonBase<WeaponManage>.Instance.OnOpenMachineOption(transform.position, roomItemObj);
                    }
                    else
                    {
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("仅【异族入侵】故事模式可用");
                    }
                }
            }

            OnClickRommItem(roomItemObj);
        }
    }

    /// <summary>
    /// 拆除建设好的探索房间
    /// </summary>
    public void RemoveRoom()
    {

        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        if (roomItemObj != null)
        {
            // Removal, including any confirmation, is left to RoomItem.TryRemoveRoom; this method
            // neither refreshes the view nor clears roomItemObj.
            roomItemObj.GetComponent<RoomItem>().TryRemoveRoom();
        }
    }

    /// <summary>
    /// 下移房间
    /// </summary>
    public void OnMoveRoomDown()
    {
        // OnMoveRoomDown passes the selected room, while OnMoveRoomUp passes nothing, but both
        // require a selection.
        if (roomItemObj != null)
        {
            MonoSingletonBase<RoomManage>.Instance.OnRemoveDown(roomItemObj);
        }
    }

    /// <summary>
    /// 上移房间
    /// </summary>
    public void OnMoveRoomUp()
    {
        if (roomItemObj != null)
        {
            MonoSingletonBase<RoomManage>.Instance.OnRemoveUp();
        }
    }

    /// <summary>
    /// Removes the room's queued tasks, destroys its object and drops the first matching registry
    /// entry. A room that is not in roomItemList is left alone and not destroyed.
    /// </summary>
    public void DestroyRoom(RoomItem _roomItem)
    {
        for (int i = 0; i < roomItemList.Count; i++)
        {
            if (roomItemList[i] == _roomItem)
            {
                MonoSingletonBase<TaskQueueManage>.Instance.TryRemoveTask(_roomItem);
                GameObject.Destroy(_roomItem.gameObject);
                roomItemList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// 设置仓库物品的允许放入列表
    /// </summary>
    public void OnSetCacheAllowList()
    {
        // The allow-list editing happens in RoomItem.TrySetCacheAllowList for the selected room.
        if (roomItemObj != null)
        {
            roomItemObj.GetComponent<RoomItem>().TrySetCacheAllowList();
        }
    }

    public void OpenRoomSetPanel()
    {
        IsShowRoomSetPanel = !IsShowRoomSetPanel;
    }


    /// <summary>
    /// Records the selected room as the paste source; the one-button dialog is only a notice, and
    /// both callbacks do nothing.
    /// </summary>
    public void OnClickCopyRoom()
    {
        if (roomItemObj != null)
        {
            copyRoomItem = roomItemObj.GetComponent<RoomItem>();
            MessageBox.Show("此房间已复制，请选择空房间进行粘贴", MessageBoxType.Yes, () =>
            {
                return;
            }, () =>
            {
                return;
            });
        }

    }

    public void OnClickPasteRoom()
    {
        // Pasting needs a selection, a copied source and a target that is not the source itself,
        // and the target must be an empty room.
        if (roomItemObj != null && copyRoomItem != null && roomItemObj != copyRoomItem.gameObject)
        {
            if (roomItemObj.GetComponent<RoomItem>().RoomType == RoomTypeEnum.Empty)
            {
                // The price rebuilds what the source has over a fresh room: its build cost, then
                // extras priced with the same rising-step series as the cache upgrades. A plant
                // adds its machine's base value and capacity steps from 200. For example 500 gives
                // n = 3 and costs 60000. It adds 5000 for a purifier, and level steps from 1 cost
                // 20000 + 10000 = 30000 for level 3.
                float totalPrice = 0;
                if (copyRoomItem.RoomType == RoomTypeEnum.Plant)
                {
                    totalPrice += copyRoomItem.TryGetBuyMoney(RoomTypeEnum.Plant);
                    if (copyRoomItem.Machine != null)
                    {
                        totalPrice += copyRoomItem.Machine.MarketBaseValue;
                    }
                    float defaultMaterialcash = 200;
                    float cacheBoxNum = copyRoomItem.Machine.MaterialCacheBoxList[0].Accommodation;
                    if (cacheBoxNum > defaultMaterialcash)
                    {
                        // With the default at 200 the first step always costs 10000.
                        float pricePretime = (int)((defaultMaterialcash - 200) / 100 + 1) * 10000;
                        float addList = (cacheBoxNum - defaultMaterialcash) / 100;
                        totalPrice += addList * pricePretime + addList * (addList - 1) * 10000 / 2;
                    }
                    totalPrice += copyRoomItem.Machine.IsInstall ? 5000 : 0;
                    float defaultLevel = 1;
                    float machineLevel = copyRoomItem.Machine.Level;
                    if (machineLevel > defaultLevel)
                    {
                        float pricePretime = (int)defaultLevel * 10000;
                        float addList = machineLevel - defaultLevel;
                        totalPrice += addList * pricePretime + addList * (addList - 1) * 10000 / 2;
                    }
                }
                else if (copyRoomItem.RoomType == RoomTypeEnum.Warehouse)
                {
                    totalPrice += copyRoomItem.TryGetBuyMoney(RoomTypeEnum.Warehouse);
                    // Warehouse capacity is priced from 500 in 100-unit steps, so 700 adds 10000 +
                    // 20000 = 30000.
                    float defaultCash = 500;
                    float cacheBoxNum = copyRoomItem.WareHouse.cacheBoxeList[0].Accommodation;
                    if (cacheBoxNum > defaultCash)
                    {
                        float pricePretime = (int)((defaultCash - 500) / 100 + 1) * 10000;
                        float addList = (cacheBoxNum - defaultCash) / 100;
                        totalPrice += addList * pricePretime + addList * (addList - 1) * 10000 / 2;
                    }
                }
                else if (copyRoomItem.RoomType == RoomTypeEnum.Dorm)
                {
                    totalPrice += copyRoomItem.TryGetBuyMoney(RoomTypeEnum.Dorm);
                    // Dorm beds are priced in steps of 5 from 5 beds, so 15 beds gives n = 2 and
                    // adds 10000 + 20000 = 30000.
                    float defaultCash = 5;
                    float cacheBoxNum = copyRoomItem.Dorm.PeopleMax;
                    if (cacheBoxNum > defaultCash)
                    {
                        float pricePretime = (int)((defaultCash - 5) / (5) + 1) * 10000;
                        float addList = (cacheBoxNum - defaultCash) / 5;
                        totalPrice += addList * pricePretime + addList * (addList - 1) * 10000 / 2;
                    }
                }
                else if (copyRoomItem.RoomType == RoomTypeEnum.Lab)
                {
                    totalPrice += copyRoomItem.TryGetBuyMoney(RoomTypeEnum.Lab);
                }
                else if (copyRoomItem.RoomType == RoomTypeEnum.Weapon)
                {
                    totalPrice += copyRoomItem.TryGetBuyMoney(RoomTypeEnum.Weapon);
                    totalPrice += copyRoomItem.Weapon.marketValue;
                }
                // Solar panels add 50000 and a picking machine adds 1,000,000 per 5 units of
                // radius, so radius 10 adds 2,000,000. This applies to every room type.
                totalPrice += copyRoomItem.IsInstallSolarPower ? 50000 : 0;
                if (copyRoomItem.GetComponent<PickingMachine>() != null)
                {
                    float radius = copyRoomItem.GetComponent<PickingMachine>().Radius;
                    totalPrice += (radius / 5) * 1000000;
                }
                // A source that prices at 0 shows no dialog, and nothing is pasted.
                if (totalPrice > 0)
                {
                    MessageBox.Show("是否确定花费" + totalPrice.ToString("F0") + "粘贴已复制的房间？", MessageBoxType.ConfirmCancel, () =>
                    {
                        Deal d = new Deal();
                        d.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                        d.DealId = d.DealDate;
                        d.DealTotalPrice = -totalPrice;
                        d.DealType = 2;
                        d.DealCompany = new Company();
                        d.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料公司";

                        bool isPass = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(d);
                        if (isPass)
                        {
                            CopyRoom();
                        }
                        else
                        {
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法复制房间");
                        }
                    }, () =>
                    {
                        return;
                    });
                }
            }
        }
    }

    /// <summary>
    /// Runs only after payment. It sets type, priority and solar flag, and TrySetRoomContent builds
    /// the content. Box capacities and not-allowed lists are then copied index by index, so the new
    /// content needs at least as many boxes as the source. An exception is only logged, and
    /// whatever was applied before it stays. Pollution and picking machines are refreshed either
    /// way.
    /// </summary>
    private void CopyRoom()
    {

        try
        {
            string machineName = string.Empty;
            if (copyRoomItem.RoomType == RoomTypeEnum.Plant)
            {
                machineName = copyRoomItem.Machine.ItemName;
            }
            else if (copyRoomItem.RoomType == RoomTypeEnum.Weapon)
            {
                machineName = copyRoomItem.Weapon.WeaponName;
            }

            RoomItem _roomItem = roomItemObj.GetComponent<RoomItem>();
            _roomItem.RoomType = copyRoomItem.RoomType;
            _roomItem.TaskPriority = copyRoomItem.TaskPriority;
            _roomItem.IsInstallSolarPower = copyRoomItem.IsInstallSolarPower;
            _roomItem.TrySetRoomContent(copyRoomItem.RoomType, machineName);
            if (_roomItem != null)
            {
                if (copyRoomItem.RoomType == RoomTypeEnum.Plant)
                {
                    _roomItem.Machine.IsInstall = copyRoomItem.Machine.IsInstall;
                    _roomItem.Machine.Level = copyRoomItem.Machine.Level;


                    List<CacheBox> copyMaterialCacheBoxList = copyRoomItem.Machine.MaterialCacheBoxList;
                    for (int i = 0; i < copyMaterialCacheBoxList.Count; i++)
                    {
                        CacheBox cacheBox = _roomItem.Machine.MaterialCacheBoxList[i];
                        cacheBox.Accommodation = copyMaterialCacheBoxList[i].Accommodation;
                        cacheBox.NotAllowItems = copyMaterialCacheBoxList[i].NotAllowItems;
                    }

                    List<CacheBox> copyProductCacheBoxList = copyRoomItem.Machine.ProductCacheBoxList;
                    for (int i = 0; i < copyProductCacheBoxList.Count; i++)
                    {
                        CacheBox cacheBox = _roomItem.Machine.ProductCacheBoxList[i];
                        cacheBox.Accommodation = copyProductCacheBoxList[i].Accommodation;
                        cacheBox.NotAllowItems = copyProductCacheBoxList[i].NotAllowItems;
                    }



                }
                else if (copyRoomItem.RoomType == RoomTypeEnum.Weapon)
                {
                    _roomItem.Weapon.WeaponName = copyRoomItem.Weapon.WeaponName;
                    _roomItem.Weapon.InCacheBox.Accommodation = copyRoomItem.Weapon.InCacheBox.Accommodation;
                    _roomItem.Weapon.InCacheBox.NotAllowItems = copyRoomItem.Weapon.InCacheBox.NotAllowItems;
                }
                else if (copyRoomItem.RoomType == RoomTypeEnum.Warehouse)
                {
                    List<CacheBox> copyCacheBoxList = copyRoomItem.WareHouse.cacheBoxeList;
                    for (int i = 0; i < copyCacheBoxList.Count; i++)
                    {
                        CacheBox cacheBox = _roomItem.WareHouse.cacheBoxeList[i];
                        cacheBox.Accommodation = copyCacheBoxList[i].Accommodation;
                        cacheBox.NotAllowItems = copyCacheBoxList[i].NotAllowItems;
                    }
                }
                else if (copyRoomItem.RoomType == RoomTypeEnum.Dorm)
                {
                    if (copyRoomItem.Dorm != null)
                    {
                        _roomItem.Dorm.PeopleMax = copyRoomItem.Dorm.PeopleMax;
                    }
                }
                if (copyRoomItem.GetComponent<PickingMachine>() != null)
                {
                    PickingMachine pickingMachine = copyRoomItem.GetComponent<PickingMachine>();
                    // The target gets its own picking machine with the source's radius, weight and
                    // run status.
                    _roomItem.TryInstallPickingMachine(pickingMachine.Radius, pickingMachine.PickWeight, pickingMachine.RunStatus);

                }


            }
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
        MonoSingletonBase<ItemStatisticManage>.Instance.TryUpdatePollution();
        MonoSingletonBase<FactoryInfoPanel>.Instance.TryReSetPickMachine();

    }

    #endregion

    #endregion

    #region 工厂人员

    /// <summary>
    /// 点击使用的接口
    /// </summary>
    /// <param name="_people"></param>
    public void OnClickPeople(People _people)
    {

        // Opens the staff tab and focuses the given person. A null argument keeps the previous
        // focus. UpdatePeopleInfo runs at once instead of waiting for the timed refresh.
        IsShowPanel = true;
        OnClickTab(1);
        if (_people != null)
        {
            ForcePeople = _people;
            UpdatePeopleInfo();
        }


    }

    /// <summary>
    /// 聚焦当前人物
    /// </summary>
    public void OnForcePeople()
    {
        // Moves the map camera to the focused person; does nothing with no focus.
        if (ForcePeople != null)
        {
            MonoSingletonBase<MapCamera>.Instance.ForceItem(ForcePeople.transform.position);
        }

    }

    /// <summary>
    /// Asks first and checks the person only when confirmed. Firing costs one month of
    /// PeopleClass.Pay, without the story or level factors used on the pay display. Only a
    /// successful payment sets IsFired.
    /// </summary>
    public void DismissalPeople()
    {
        MessageBox.Show("确定解雇员工吗？需要赔付一个月工资", MessageBoxType.ConfirmCancel, () =>
        {
            if (ForcePeople != null && !ForcePeople.IsFired)
            {
                Deal d = new Deal();
                d.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                d.DealId = d.DealDate;
                d.DealTotalPrice = -ForcePeople.PeopleClass.Pay;
                d.DealType = 2;
                d.DealCompany = new Company();
                d.DealCompany.CompanyName = "工资代发机构";
                d.DealInfo = "解雇员工结算一个月薪资";
                bool isPass = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(d);
                if (isPass)
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("辞退员工完成！员工结算薪资已支付");
                    ForcePeople.IsFired = true;
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("辞退员工失败！员工结算薪资无法支付");
                }


            }
            else
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("员工已辞退，完成当前任务后离开");
            }

        }, () =>
        {
            return;
        });

    }

    public void TryCoerceRemoveTask()
    {
        if (ForcePeople != null)
        {
            // Calls ReStartCoroutines on the focused person; nothing else is changed here.
            ForcePeople.ReStartCoroutines();
        }
    }

    /// <summary>
    /// Destroys the first UI row for the person and then the person's object, removing each from
    /// its list. Either step is skipped when no match is found.
    /// </summary>
    public void TryRemovePeople(People _people)
    {
        for (int i = 0; i < peopleSetItemList.Count; i++)
        {
            if (peopleSetItemList[i].People == _people)
            {
                if (peopleSetItemList[i] != null)
                {
                    GameObject.Destroy(peopleSetItemList[i].gameObject);

                }
                peopleSetItemList.RemoveAt(i);
                break;
            }
        }
        for (int i = 0; i < PeopleList.Count; i++)
        {
            if (PeopleList[i] == _people)
            {
                GameObject.Destroy(_people.gameObject);
                PeopleList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Adds each child with a People component to the registry and the grid. peopleNum counts every
    /// child, so it can be higher than the number of people added.
    /// </summary>
    public void SetUIPeopleGridShow()
    {
        int i = 0;
        foreach (Transform childTrans in staffGridTrans)
        {
            i++;
            if (childTrans.GetComponent<People>() != null)
            {
                AddPeopleToGrid(childTrans.GetComponent<People>());

            }
        }
        peopleNum = i;
    }

    /// <summary>
    /// 添加新人到员工识图中
    /// </summary>
    public void AddPeopleToGrid(People people)
    {

        // Ignores a person who is already registered, then creates a row at the end of the grid.
        // The row is moved before the first existing row with a strictly lower carrying weight,
        // keeping descending order. For example, with weights 50, 30 and 20, a new 40 goes to
        // index 1. Equal weights stay after existing ones, because the new row meets itself
        // without moving.
        for (int i = 0; i < PeopleList.Count; i++)
        {
            if (PeopleList[i] == people)
            {
                return;
            }
        }
        PeopleList.Add(people);
        GameObject item = GameObject.Instantiate(MonoSingletonBase<GameManage>.Instance.showPeopleItemPrefab, showUIStaffGridTrans);
        PeopleSetItem _peopleSetItem = item.GetComponent<PeopleSetItem>();
        _peopleSetItem.People = people;
        peopleSetItemList.Add(_peopleSetItem);


        int thisIndex = 0;
        foreach (Transform childTrans in showUIStaffGridTrans)
        {
            PeopleSetItem childPeopleSetItem = childTrans.GetComponent<PeopleSetItem>();
            if (childPeopleSetItem != null && childPeopleSetItem.People != null)
            {
                if (childPeopleSetItem.People.PeopleClass.CarryingWeight < _peopleSetItem.People.PeopleClass.CarryingWeight)
                {
                    item.transform.SetSiblingIndex(thisIndex);
                    break;
                }
            }
            thisIndex++;
        }

    }

    public void TrySetPeopleWorkItemSet(People _people)
    {
        if (_people != null)
        {
            // Only rows bound to this person refresh their work-time display.
            foreach (Transform childTrans in showUIStaffGridTrans)
            {
                if (childTrans.GetComponent<PeopleSetItem>() != null && childTrans.GetComponent<PeopleSetItem>().People == _people)
                {
                    childTrans.GetComponent<PeopleSetItem>().OnReSetWorkTimeShow();
                }
            }
        }
    }
    /// <summary>
    /// 定时刷新人物工作时间显示
    /// </summary>
    public void TryRefreshAllPeopleWorkItemShow()
    {
        // Every child of the staff grid needs a PeopleSetItem, since its People is read without a
        // null check. The count of children visited is logged.
        int i = 0;
        foreach (Transform childTrans in showUIStaffGridTrans)
        {
            i++;
            if (childTrans.GetComponent<PeopleSetItem>().People != null)
            {
                childTrans.GetComponent<PeopleSetItem>().OnReSetWorkTimeShow();
            }
        }
        Debug.Log("刷新所有显示：" + i);
    }

    /// <summary>
    /// 增加新人物到游戏并添加到Grid中
    /// </summary>
    public void TryAddPeople(PeopleClass peopleClass, Vector3 createPos, List<int> workTime, bool isSetWorkTime, string targetItem, float currItemNum, bool IsFired, int level, int workNum, float hp, float maxhp)
    {
        // Creates a person from saved values and registers them before applying the work time. The
        // work time list is assigned only when isSetWorkTime is true, so otherwise the person
        // keeps its default.
        GameObject go = GameObject.Instantiate(MonoSingletonBase<GameManage>.Instance.peoplePrefab, createPos, Quaternion.identity, MonoSingletonBase<GameManage>.Instance.peopleGridTrans);
        People _people = go.GetComponent<People>();
        _people.PeopleClass = peopleClass;
        _people.TargetItem = targetItem;
        _people.CurrtargetItemNum = currItemNum;
        _people.IsFired = IsFired;
        _people.WorkNum = workNum;
        _people.Hp = hp;
        _people.MaxHp = maxhp;

        MonoSingletonBase<FactoryInfoPanel>.Instance.AddPeopleToGrid(_people);

        if (isSetWorkTime)
        {
            _people.WorkTimeList = workTime;
        }
    }

    /// <summary>
    /// 清除所有游戏中的物体
    /// </summary>
    public void TryClearAllPeople()
    {
        // Destroys every person and every UI row and empties both lists. The filter state and
        // focused person are not reset here.
        for (int i = 0; i < PeopleList.Count; i++)
        {
            GameObject.Destroy(PeopleList[i].gameObject);
        }
        PeopleList.Clear();

        for (int i = 0; i < peopleSetItemList.Count; i++)
        {
            GameObject.Destroy(peopleSetItemList[i].gameObject);
        }
        peopleSetItemList.Clear();
    }


    /// <summary>
    /// Both getters return string.Empty with no focused person, so callers can show them directly.
    /// </summary>
    public string TryGetPeoplepEmotionInfo()
    {
        if (ForcePeople != null)
        {
            return ForcePeople.TryGetEffectWorkRateInfoStr();
        }
        return string.Empty;
    }
    public string TryGetPeoplepLevelInfo()
    {
        if (ForcePeople != null)
        {
            return ForcePeople.TryGetLevelInfo();
        }
        return string.Empty;
    }

    /// <summary>
    /// 更新人物属性显示
    /// </summary>
    public void UpdatePeopleInfo()
    {
        // Runs only while the staff tab is showing with a focused person. Total payroll sums Pay ×
        // level pay factor × story addition over everyone. For example, pays of 1000 with factors
        // 1.0 and 1.2 and addition 1.5 give 1500 + 1800 = 3300.
        if (ForcePeople != null && IsShowPanel && currBtnIndex == 1)
        {
            staffNameText.text = ForcePeople.PeopleClass.PersonName;

            if (PeopleList != null)
            {
                staffNumText.text = PeopleList.Count.ToString();
                float allPay = 0;
                float allPayPct = MonoSingletonBase<StoryModeManage>.Instance.CurrStoryMode.storyPeoplePayAddition;
                for (int i = 0; i < PeopleList.Count; i++)
                {
                    allPay += (PeopleList[i].PeopleClass.Pay * PeopleList[i].TryGetLevelEffectValue(4) * allPayPct);
                }
                staffAllPayText.text = "￥" + allPay.ToString("F0");
            }


            staffTypeText.text = ForcePeople.TryGetStaffType();

            string moveSpeedStr = ForcePeople.PeopleClass.CurrMoveSpeed.ToString("F1");
            staffMoveSpeedText.text = moveSpeedStr + ForcePeople.TryGetCurrMoveSpeedStr();

            // Fatigue is shown on a 0 to 100 scale, so 45 fills the bar to 0.45.
            staffFatigeFillImg.fillAmount = ForcePeople.PeopleClass.Fatige / 100;
            staffFatigeText.text = ForcePeople.PeopleClass.Fatige.ToString("F0") + "/" + 100;


            float maxLevelNum = ForcePeople.TryGetLevelMaxNum();
            // Level progress is WorkNum over the current level's maximum, for example 30 of 120
            // fills a quarter.
            staffLevelFillImg.fillAmount = ForcePeople.WorkNum / maxLevelNum;
            staffLevelText.text = ForcePeople.Level.ToString("F0");
            staffLevelFillText.text = ForcePeople.WorkNum.ToString("F0") + "/" + maxLevelNum.ToString("F0");

            staffEmotionText.text = "x" + ForcePeople.GetEffectWorkRate().ToString("F2");



            float weight = ForcePeople.PeopleClass.CarryingWeight;
            float weightEffectValue = ForcePeople.TryGetLevelEffectValue(2);
            // Carrying weight is shown as the result and its factors, for example 50 × 1.20 shows
            // 60.00(50.00*1.20); level effect index 2 scales weight, 3 scales the per-trip amount
            // and 4 scales pay.
            staffCarryWeightText.text = (weight * weightEffectValue).ToString("F2") + "(" + weight.ToString("F2") + "*" + weightEffectValue.ToString("F2") + ")";
            float carryGainNum = ForcePeople.PeopleClass.CarryOneTime;
            float carryGainNumEffectValue = ForcePeople.TryGetLevelEffectValue(3);
            staffCarryOnceTimeText.text = (carryGainNum * carryGainNumEffectValue).ToString("F3") + "(" + carryGainNum.ToString("F3") + "*" + carryGainNumEffectValue.ToString("F2") + ")";
            staffWorkTimeText.text = ForcePeople.TryGetWorkTimeStr();
            staffCurrTargetItemText.text = ForcePeople.CurrtargetItemNum > 0 ? "x" + ForcePeople.CurrtargetItemNum + ForcePeople.TargetItem : "无";

            // A queued task wins; otherwise carrying items means the person is putting them away,
            // and only with neither is "none" shown.
            if (ForcePeople.TaskItem != null)
            {
                staffCurrTaskText.text = ForcePeople.TaskItem.TaskInfo;

            }
            else if (ForcePeople.CurrtargetItemNum > 0)
            {
                staffCurrTaskText.text = "将手中物品放在合适位置(请确保有足够仓库存储或工厂 否则任务将因为无法转移物品陷入死循环)";
            }
            else
            {
                staffCurrTaskText.text = "无";
            }


            float payPct = MonoSingletonBase<StoryModeManage>.Instance.CurrStoryMode.storyPeoplePayAddition;
            float levelPayPct = ForcePeople.TryGetLevelEffectValue(4);
            string payInfoStr = (ForcePeople.PeopleClass.Pay * payPct * levelPayPct).ToString("F0");
            // The breakdown is added only when a factor differs from 1. For example 1000 with
            // factors 1.5 and 1.2 shows 1800(1000*1.50*1.20), and with both at 1 it shows just
            // 1000.
            if (payPct != 1 || levelPayPct != 1)
            {
                payInfoStr += "(" + ForcePeople.PeopleClass.Pay.ToString("F0") + "*" + payPct.ToString("F2") + "*" + levelPayPct.ToString("F2") + ")";
            }

            staffPayText.text = payInfoStr;

            staffTraitText.text = ForcePeople.PeopleClass.GetStaffTraitStr();
        }
    }


    public void OnClickWorkTime(int btnIndex)
    {
        // Tints the chosen work-time button green and clears the others; ChooseBtnIndex is read by
        // other code.
        for (int i = 0; i < timeBtnImgs.Length; i++)
        {
            if (btnIndex == i)
            {
                timeBtnImgs[i].color = Color.green;
            }
            else
            {
                timeBtnImgs[i].color = Color.clear;
            }
        }

        ChooseBtnIndex = btnIndex;
    }

    public void OnClickCopyWorkTime()
    {
        if (ForcePeople != null)
        {
            // Holds the list returned by WorkTimeList, ready for OnClickPasteWorkTime.
            copyWorkTime = ForcePeople.WorkTimeList;
        }
    }

    public void OnClickPasteWorkTime()
    {
        if (ForcePeople != null && copyWorkTime.Count > 0)
        {
            // After pasting, only the rows bound to this person refresh.
            ForcePeople.WorkTimeList = copyWorkTime;
            TrySetPeopleWorkItemSet(ForcePeople);
        }
    }


    public void OnClickSetWorkTime()
    {
        // Opens the work-time editor for the focused person, which may be null.
        MonoSingletonBase<PeopleSetWorkManage>.Instance.OpenPanel(ForcePeople);
    }

    public void OnClickStaffType(int btnIndex)
    {
        // Highlights only when the index is within range. The filter treats 0 and any index other
        // than 1 to 3 as "all", so index 7 shows everyone and changes no highlight.
        if (staffTypeBtns.Length > btnIndex)
        {
            for (int i = 0; i < staffTypeBtns.Length; i++)
            {
                if (i == btnIndex)
                {
                    staffTypeBtns[i].GetComponent<Image>().color = new Color(0f, 1f, 1f);
                }
                else
                {
                    staffTypeBtns[i].GetComponent<Image>().color = Color.gray;
                }
            }
        }

        string typeStr = "全部";
        if (btnIndex == 1)
        {

            typeStr = "搬运工";

        }
        else if (btnIndex == 2)
        {

            typeStr = "操作工";
        }
        else if (btnIndex == 3)
        {

            typeStr = "研究员";
        }

        if (typeStr == "全部")
        {
            for (int i = 0; i < peopleSetItemList.Count; i++)
            {
                peopleSetItemList[i].gameObject.SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < peopleSetItemList.Count; i++)
            {
                // Rows are matched by comparing GetStaffTypeStr with the literal for the chosen
                // type; inactive rows stay in peopleSetItemList.
                if (peopleSetItemList[i].People.PeopleClass.GetStaffTypeStr() == typeStr)
                {
                    peopleSetItemList[i].gameObject.SetActive(true);
                }
                else
                {
                    peopleSetItemList[i].gameObject.SetActive(false);
                }
            }
        }


    }

    public Sprite TryGetPeopleStatusIcon(PeopleStatusEnum peopleStatus)
    {
        // Idle, sleep and on-work map to sprites 0, 1 and 2; any other status, or fewer than three
        // sprites, gives null.
        if (staffStatusImgs.Length >= 3)
        {
            if (peopleStatus == PeopleStatusEnum.Idle)
            {
                return staffStatusImgs[0];
            }
            else if (peopleStatus == PeopleStatusEnum.Sleep)
            {
                return staffStatusImgs[1];
            }
            else if (peopleStatus == PeopleStatusEnum.OnWork)
            {
                return staffStatusImgs[2];
            }
        }
        return null;
    }

    public Sprite TryGetPeopleLevelIcon(int levelNo)
    {
        // Level n returns levelImgs[n − 1]; levels outside 1 to 5, or fewer than five sprites,
        // give null.
        if (levelImgs.Length >= 5 && levelNo >= 1 && levelNo <= 5)
        {
            return levelImgs[levelNo - 1];
        }
        return null;
    }


    #endregion

    #region 工厂机器
    public void OnClickMachine(Machine _machine)
    {
        // Opens the machine tab and focuses the machine, refreshing at once. A null argument keeps
        // the previous focus.
        IsShowPanel = true;
        OnClickTab(2);
        if (_machine != null)
        {
            forceMachine = _machine;

            UpdateMachineInfo();
        }


    }

    public void UpdateMachineInfo()
    {
        // Runs only while the machine tab is showing with a focused machine. Each slot child in
        // the two cache grids needs a MachineCacheBoxShow.
        if (forceMachine != null && IsShowPanel && currBtnIndex == 2)
        {
            machineImg.sprite = forceMachine.ItemSprite;
            machineNameText.text = forceMachine.ItemName;
            machinebelongToRoomText.text = forceMachine.GetBelongToRoom();
            machineReactionEquationText.text = forceMachine.GetProductionFormula();
            machineCurrStatusText.text = forceMachine.GetMachineRunStatusStr();
            machineinstallInfoText.text = forceMachine.IsInstall ? "已安装净化器" : "未安装净化器 花费5000安装";
            float machinePollutionValue = forceMachine.TryGetMachinePollutionValue();
            machinepollutionText.text = machinePollutionValue.ToString("F1");

            machineLevelInfoText.text = forceMachine.TryGetLevelEffectStr();
            machineLevelText.text = forceMachine.Level.ToString("F0");

            // Slot child k shows cache box k. The inner loop finds that index or reaches the end,
            // which marks a slot with no box. Empty input slots get an empty name but keep their
            // number, while empty output slots get a placeholder name and 0.
            int childIndex = 0;
            foreach (Transform childTrans in inCacheBoxGridTrans)
            {

                int i;
                for (i = 0; i < forceMachine.MaterialCacheBoxList.Count; i++)
                {
                    if (childIndex == i)
                    {
                        childTrans.gameObject.GetComponent<MachineCacheBoxShow>().ChangeItemName = forceMachine.MaterialCacheBoxList[i].CurrCacheItems.itemName;
                        childTrans.gameObject.GetComponent<MachineCacheBoxShow>().ChangeItemNum = forceMachine.MaterialCacheBoxList[i].CurrCacheItems.itemNum;
                        break;
                    }
                }
                if (i >= forceMachine.MaterialCacheBoxList.Count)
                {
                    childTrans.gameObject.GetComponent<MachineCacheBoxShow>().ChangeItemName = string.Empty;
                }
                childIndex++;
            }
            childIndex = 0;
            foreach (Transform childTrans in outCacheBoxGridTrans)
            {

                int i;
                for (i = 0; i < forceMachine.ProductCacheBoxList.Count; i++)
                {
                    if (childIndex == i)
                    {
                        childTrans.gameObject.GetComponent<MachineCacheBoxShow>().ChangeItemName = forceMachine.ProductCacheBoxList[i].CurrCacheItems.itemName;
                        childTrans.gameObject.GetComponent<MachineCacheBoxShow>().ChangeItemNum = forceMachine.ProductCacheBoxList[i].CurrCacheItems.itemNum;
                        break;
                    }
                }
                if (i >= forceMachine.ProductCacheBoxList.Count)
                {
                    childTrans.gameObject.GetComponent<MachineCacheBoxShow>().ChangeItemName = "空";
                    childTrans.gameObject.GetComponent<MachineCacheBoxShow>().ChangeItemNum = 0f;
                }
                childIndex++;
            }
        }
    }


    /// <summary>
    /// Shows the slider value as a whole percent, for example 0.75 shows 75%, and stores the raw
    /// value as the machine's input threshold.
    /// </summary>
    public void MachineInSliderValueChange()
    {
        if (forceMachine != null)
        {
            machineInCacheTaskValueText.text = (machineInCacheSlider.value * 100).ToString("F0") + "%";
            forceMachine.InCacheBoxWaringPCT = machineInCacheSlider.value;
        }
    }

    /// <summary>
    /// Same as the input slider, but it stores the output threshold.
    /// </summary>
    public void MachineOutSliderValueChange()
    {
        if (forceMachine != null)
        {
            machineOutCacheTaskValueText.text = (machineOutCacheSlider.value * 100).ToString("F0") + "%";
            forceMachine.OutCacheBoxWaringPCT = machineOutCacheSlider.value;

        }
    }

    /// <summary>
    /// 陈停止生产
    /// </summary>
    public void OnClickStopMachine()
    {
        // Stops the focused machine whatever its current status.
        if (forceMachine != null)
        {
            forceMachine.MachineRunStatus = MachineRunStatusEnum.Stop;
        }
    }

    /// <summary>
    /// 重新启动生产
    /// </summary>
    public void OnClickRunMachine()
    {
        // Restarts only a stopped machine, so other run states are left as they are.
        if (forceMachine != null && forceMachine.MachineRunStatus == MachineRunStatusEnum.Stop)
        {
            forceMachine.MachineRunStatus = MachineRunStatusEnum.Runing;
        }
    }

    public void OnClickStopAllMachine()
    {
        // Stops every plant machine after confirmation; rooms of other types are not touched.
        MessageBox.Show("是否停止所有设备运行？", MessageBoxType.ConfirmCancel, () =>
        {
            for (int i = 0; i < roomItemList.Count; i++)
            {
                if (roomItemList[i].RoomType == RoomTypeEnum.Plant && roomItemList[i].Machine != null)
                {
                    roomItemList[i].Machine.MachineRunStatus = MachineRunStatusEnum.Stop;
                }
            }
        }, () =>
        {
            return;
        });
    }

    /// <summary>
    /// 继续启动全部生产
    /// </summary>
    public void OnClickRunAllMachine()
    {

        // Restarts only plant machines that are stopped, after confirmation.
        MessageBox.Show("是否重新启动所有设备运行？", MessageBoxType.ConfirmCancel, () =>
        {
            for (int i = 0; i < roomItemList.Count; i++)
            {
                if (roomItemList[i].RoomType == RoomTypeEnum.Plant && roomItemList[i].Machine != null)
                {
                    if (roomItemList[i].Machine.MachineRunStatus == MachineRunStatusEnum.Stop)
                    {
                        roomItemList[i].Machine.MachineRunStatus = MachineRunStatusEnum.Runing;
                    }
                }
            }
        }, () =>
        {
            return;
        });


    }
    /// <summary>
    /// 机器设备一键升级
    /// </summary>
    public void OnClickUpgradeLevel()
    {
        // Levels 1 to 4 can be raised by one. The price comes from TryGetLevelEffectValue(Level,
        // 0), read again when confirmed. Level 5, or 0 and below, shows the top-level notice.
        // After payment pollution is recalculated.
        if (forceMachine != null)
        {
            if (forceMachine.Level > 0 && forceMachine.Level < 5)
            {
                MessageBox.Show("是否花费" + forceMachine.TryGetLevelEffectValue(forceMachine.Level, 0).ToString("F0") + "升级设备到等级" + (forceMachine.Level + 1), MessageBoxType.ConfirmCancel, () =>
                {
                    Deal d = new Deal();
                    d.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                    d.DealId = d.DealDate;
                    d.DealTotalPrice = -forceMachine.TryGetLevelEffectValue(forceMachine.Level, 0);
                    d.DealType = 2;
                    d.DealCompany = new Company();
                    d.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";

                    bool isPass = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(d);
                    if (isPass)
                    {
                        forceMachine.Level++;
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("升级设备完成！");
                        MonoSingletonBase<ItemStatisticManage>.Instance.TryUpdatePollution();
                    }
                    else
                    {
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法升级设备");
                    }


                }, () =>
                {
                    return;
                });
            }
            else
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("已到达最高级 无需再升级！");
            }
        }
    }

    /// <summary>
    /// The price is the sum of TryGetLevelEffectValue(0) over every plant machine. Only machines
    /// below level 5 are raised after payment. A total of 0 shows nothing.
    /// </summary>
    public void OnClickAllUpgrade()
    {
        float allPrice = 0;
        for (int i = 0; i < roomItemList.Count; i++)
        {
            if (roomItemList[i].RoomType == RoomTypeEnum.Plant && roomItemList[i].Machine != null)
            {
                allPrice += roomItemList[i].Machine.TryGetLevelEffectValue(0);
            }
        }
        if (allPrice > 0)
        {
            MessageBox.Show("是否花费" + allPrice + "为所有机器设备升级? 升级后可降低生产速度 有几率少消耗生产原料", MessageBoxType.ConfirmCancel, () =>
            {
                Deal d = new Deal();
                d.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                d.DealId = d.DealDate;
                d.DealTotalPrice = -allPrice;
                d.DealType = 2;
                d.DealCompany = new Company();
                d.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";

                bool isPass = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(d);
                if (isPass)
                {
                    for (int i = 0; i < roomItemList.Count; i++)
                    {
                        if (roomItemList[i].RoomType == RoomTypeEnum.Plant && roomItemList[i].Machine != null && roomItemList[i].Machine.Level < 5)
                        {
                            allPrice += roomItemList[i].Machine.Level++;
                        }
                    }
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("一键升级设备完成！");
                    MonoSingletonBase<ItemStatisticManage>.Instance.TryUpdatePollution();
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法一键安装升级设备");
                }


            }, () =>
            {
                return;
            });
        }

    }

    /// <summary>
    /// 机器设备一键安装
    /// </summary>
    public void OnClickInstall()
    {
        // Acts only on a focused machine without a purifier, and needs the tech unlocked. The
        // fixed price is 5000; after payment the flag is set and pollution is recalculated.
        if (forceMachine != null && !forceMachine.IsInstall)
        {
            if (MonoSingletonBase<TechTreeManage>.Instance.IsTechUnlocked("污染净化技术"))
            {
                MessageBox.Show("是否花费5000安装污染净化器，可以净化90%的污染", MessageBoxType.ConfirmCancel, () =>
                {
                    Deal d = new Deal();
                    d.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                    d.DealId = d.DealDate;
                    d.DealTotalPrice = -5000;
                    d.DealType = 2;
                    d.DealCompany = new Company();
                    d.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "环保有限公司";

                    bool isPass = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(d);
                    if (isPass)
                    {
                        forceMachine.IsInstall = true;
                        MonoSingletonBase<ItemStatisticManage>.Instance.TryUpdatePollution();
                    }
                    else
                    {
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法安装净化器");
                    }


                }, () =>
                {
                    return;
                });
            }
            else
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("未解锁科技【污染净化技术】不能安装净化设备！");
            }
        }
    }

    /// <summary>
    /// 一键为所有设备安装净化器
    /// </summary>
    public void OnClickAllInstall()
    {
        // Costs 5000 for each plant machine without a purifier, for example four machines cost
        // 20000. The tech check happens only when something needs installing, so with nothing to
        // do no notice appears.
        float allPrice = 0;
        for (int i = 0; i < roomItemList.Count; i++)
        {
            if (roomItemList[i].RoomType == RoomTypeEnum.Plant && roomItemList[i].Machine != null && !roomItemList[i].Machine.IsInstall)
            {
                allPrice += 5000;
            }
        }

        if (allPrice > 0)
        {

            if (MonoSingletonBase<TechTreeManage>.Instance.IsTechUnlocked("污染净化技术"))
            {
                MessageBox.Show("是否花费" + allPrice + "给所有未净化的机器安装污染净化器，可以净化90%的污染", MessageBoxType.ConfirmCancel, () =>
                {
                    Deal d = new Deal();
                    d.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                    d.DealId = d.DealDate;
                    d.DealTotalPrice = -allPrice;
                    d.DealType = 2;
                    d.DealCompany = new Company();
                    d.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "环保有限公司";

                    bool isPass = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(d);
                    if (isPass)
                    {
                        for (int i = 0; i < roomItemList.Count; i++)
                        {
                            if (roomItemList[i].RoomType == RoomTypeEnum.Plant && roomItemList[i].Machine != null && !roomItemList[i].Machine.IsInstall)
                            {
                                roomItemList[i].Machine.IsInstall = true;
                            }
                        }
                        MonoSingletonBase<ItemStatisticManage>.Instance.TryUpdatePollution();
                    }
                    else
                    {
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法一键安装净化器");
                    }


                }, () =>
                {
                    return;
                });
            }
            else
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("未解锁科技【污染净化技术】不能安装净化设备！");
            }
        }
    }

    #endregion

    #region 电力系统

    public void OnClickElectricInfo()
    {
        // The room-specific line needs a selected room, a visible panel and the electricity tab.
        // The totals further down are refreshed on every call.
        if (roomItemObj != null && IsShowPanel && currBtnIndex == 3)
        {
            RoomItem _roomItem = roomItemObj.GetComponent<RoomItem>();
            // The prefix gets a newline only when one of the three branches below adds a value;
            // the later EndsWith test drops the bare prefix for other room types.
            string usePowerText = "用电量:";
            if (_roomItem != null)
            {
                if (_roomItem.RoomType == RoomTypeEnum.Plant && _roomItem.Machine != null)
                {

                    // Machine power is divided by 1000 to show KW, for example 3500 shows 3.5KW.
                    usePowerText += (_roomItem.Machine.TryGetMachineElectricPowerValue() / 1000).ToString("F1") + "KW\n";
                }
                else if (_roomItem.RoomType == RoomTypeEnum.Dorm)
                {
                    usePowerText += "1KW\n";
                }
                else if (_roomItem.RoomType == RoomTypeEnum.Lab)
                {
                    usePowerText += "12KW\n";
                }
            }

            float specialAddition = MonoSingletonBase<PatentManage>.Instance.GetSpecialPatentRate(1);


            // The usage line (plant, dorm or lab) comes first, then the solar output in KW.
            // Example: patent rate 1.5 shows 30.00.
            electricRoomInfoText.text = (usePowerText.EndsWith("\n") ? usePowerText : string.Empty) + (_roomItem.IsInstallSolarPower ? "已经安装太阳能 产电量:" + (20 * specialAddition).ToString("F2") + "KW/h" : "未安装太阳能");


        }
        // Totals come from ElectricSystemManage and show even when no room is selected.
        electricAllHourUsePowerText.text = "当前小时总用电量：" + MonoSingletonBase<ElectricSystemManage>.Instance.AllHourUsePower.ToString("F1") + "KW";
        electricAllHourGeneratedEnergyText.text = "当前小时总发电量：" + MonoSingletonBase<ElectricSystemManage>.Instance.AllHourGeneratedEnergy.ToString("F1") + "KW";

        electricAccumulatedCostsText.text = "未结算月累计费用：" + MonoSingletonBase<ElectricSystemManage>.Instance.AccumulatedCosts.ToString("F0") + "（正数表示发电量大于使用电量 国家补贴费用.负数表示使用量大于发电量 缴纳电费）";

    }


    public void OnClickInstallSolarPower()
    {
        if (roomItemObj != null)
        {
            RoomItem _roomItem = roomItemObj.GetComponent<RoomItem>();
            // Cost and tech checks for a single solar panel are handled by
            // RoomItem.TryInstallSolarPower.
            _roomItem.TryInstallSolarPower();



        }

    }

    /// <summary>
    /// Dorm, empty, lab, plant and warehouse rooms without solar cost 50000 each, for example three
    /// cost 150000. Locked, transport cart, digging and weapon rooms are not included. The tech
    /// check happens only when something needs installing.
    /// </summary>
    public void OnClickInstallAllSolarPower()
    {
        float allPrice = 0;
        for (int i = 0; i < roomItemList.Count; i++)
        {
            if (roomItemList[i].RoomType == RoomTypeEnum.Dorm || roomItemList[i].RoomType == RoomTypeEnum.Empty
                || roomItemList[i].RoomType == RoomTypeEnum.Lab || roomItemList[i].RoomType == RoomTypeEnum.Plant
                || roomItemList[i].RoomType == RoomTypeEnum.Warehouse)
            {
                if (roomItemList[i].IsInstallSolarPower == false)
                {
                    allPrice += 50000;
                }

            }
        }

        if (allPrice > 0)
        {
            if (MonoSingletonBase<TechTreeManage>.Instance.IsTechUnlocked("太阳能利用"))
            {
                MessageBox.Show("是否花费" + allPrice + "给所有仍未安装太阳能的房间安装太阳能发电板？", MessageBoxType.ConfirmCancel, () =>
                {
                    Deal d = new Deal();
                    d.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                    d.DealId = d.DealDate;
                    d.DealTotalPrice = -allPrice;
                    d.DealType = 2;
                    d.DealCompany = new Company();
                    d.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "新能源有限公司";

                    bool isPass = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(d);
                    if (isPass)
                    {
                        // Eligibility is checked again after payment, so rooms that got panels
                        // while the dialog was open are skipped but were still priced.
                        for (int i = 0; i < roomItemList.Count; i++)
                        {
                            if (roomItemList[i].RoomType == RoomTypeEnum.Dorm || roomItemList[i].RoomType == RoomTypeEnum.Empty
                                || roomItemList[i].RoomType == RoomTypeEnum.Lab || roomItemList[i].RoomType == RoomTypeEnum.Plant
                                || roomItemList[i].RoomType == RoomTypeEnum.Warehouse)
                            {
                                if (roomItemList[i].IsInstallSolarPower == false)
                                {
                                    roomItemList[i].IsInstallSolarPower = true;
                                }

                            }
                        }
                        MonoSingletonBase<ItemStatisticManage>.Instance.TryUpdatePollution();
                    }
                    else
                    {
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法一键安装太阳能");
                    }


                }, () =>
                {
                    return;
                });
            }
            else
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("未解锁科技【太阳能利用】不能安装太阳能！");
            }
        }
    }
    #endregion
}
