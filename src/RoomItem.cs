/*
 * A single room tile of the factory grid: it holds the room's current type and the content
 * component under it (machine, warehouse, dorm, digging site or weapon), and keeps the on-screen
 * labels, sprite and icons in step with that content. Building goes through TrySetRoomContent,
 * which instantiates a prefab as a child and then assigns RoomType; the RoomType setter redraws
 * the name and calls SetRoomTypeShow, and setting the type back to Empty makes that same path
 * destroy the content children. Each frame, Update advances a timer that reports repair tasks
 * while the room is damaged. Paid actions open a confirm dialog first and only change state inside
 * its confirm callback, after TryCashOut succeeds. Other managers read this room's cache boxes
 * through GetItemInCacheBox and GetItemInCacheBoxs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RoomItem : MonoBehaviour
{
    public Text roomNameText;
    public Text leftText;
    public Text rightText;
    public Text statusText;
    public Text levelText;
    public Image hpFillImg;
    public GameObject hpImg;
    /// <summary>
    /// Its x scale is captured in Awake as the base size for the enlarged digging icon.
    /// </summary>
    public SpriteRenderer roomImg;
    public SpriteRenderer machineImg;
    public SpriteRenderer progressFill;
    public SpriteRenderer pollutionClearImg;
    public SpriteRenderer pickMachineImg;
    public SpriteRenderer solarPowerImg;
    public SpriteRenderer pickLinkImg;
    public GameObject progressObj;
    /// <summary>
    /// Indexed by the integer value of RoomTypeEnum in SetRoomTypeShow, so its order must follow
    /// the enum. A type whose value is at or past the list's count keeps its current sprite.
    /// </summary>
    public List<Sprite> roomSpriteList;
    public Transform doorPos;

    [SerializeField]
    private string roomName;
    /// <summary>
    /// Serialized so a room placed in the scene can start with a type and content already set. Init
    /// fills in any content component the inspector left unassigned.
    /// </summary>
    [SerializeField]
    private RoomTypeEnum roomType;
    [SerializeField]
    private Machine machine;
    [SerializeField]
    private WareHouse wareHouse;
    private Dorm dorm;
    private Digging digging;
    private PickingMachine pickingMachine;
    private Weapon weapon;
    /// <summary>
    /// Time since the last click on this room. OnClickRoomItem uses it to require a second click
    /// within 1.5 seconds while a room type is being chosen.
    /// </summary>
    private float followTimer;
    private int taskPriority;
    private string machineLeftItem;
    private string machineRightItem;
    private string machineStatus;
    private bool isInstallGreen;
    private bool isInstallPickMachine;
    private bool isChooseLinkRoom;
    /// <summary>
    /// Last level written to levelText. The setter compares against it, so the label is rewritten
    /// only when the level changes.
    /// </summary>
    private int machineLevelChange;
    private bool isInstallSolarPower;

    /// <summary>
    /// Current and maximum health both start at 100. The Hp setter clamps into 0..MaxHp and drives
    /// the health bar.
    /// </summary>
    [SerializeField]
    private float hp=100;
    private float maxHp = 100;

    /// <summary>
    /// Price of unlocking a locked room, which TryGetBuyMoney also returns for Empty. The three
    /// build prices below are charged by TrySetUse for a warehouse, a dorm or a lab.
    /// </summary>
    [SerializeField]
    private float buyPrice = 3000;
    [SerializeField]
    private float buildWareHousePrice = 2000;
    [SerializeField]
    private float buildDormPrice = 2000;
    [SerializeField]
    private float buildLabPrice = 3000;
    /// <summary>
    /// Seconds since the last damage check in Refresh. It is reset every 5 seconds.
    /// </summary>
    private float roomHpCheckTimer;

    float refreshTimer = 1;
    /// <summary>
    /// Base x scale of roomImg, taken in Awake; the 66 remains only when roomImg is not assigned.
    /// The digging sprite is scaled from this base rather than from the current scale, so repeated
    /// redraws do not compound.
    /// </summary>
    float roomIconScale=66;
    /// <summary>
    /// Holds the list built by the latest GetItemInCacheBoxs call. Each call replaces it with a new
    /// list.
    /// </summary>
    List<CacheBox> CacheBoxList;

    public RoomItem()
    {
    }

    /// <summary>
    /// Any assignment, even to the same value, redraws the name label and the room visuals. Content
    /// fields must be set before the assignment so the Plant and Weapon branches can show the
    /// machine or weapon name; when that content is missing, the generic type label is used.
    /// </summary>
    public RoomTypeEnum RoomType
    {
        get => roomType;
        set
        {
            roomType = value;
            if (RoomType is RoomTypeEnum.Plant && Machine != null)
            {
                roomNameText.text = Machine.ItemName;
            }
            else if (RoomType is RoomTypeEnum.Weapon && Weapon != null)
            {
                roomNameText.text = Weapon.WeaponName;
            }
            else
            {
                roomNameText.text = TryGetRoomType();
            }
            // This runs on every assignment, so setting Empty here is what clears the labels and
            // destroys the content children.
            SetRoomTypeShow();
        }
    }

    public Machine Machine
    {
        get => machine;
        set => machine = value;
    }

    public WareHouse WareHouse
    {
        get => wareHouse;
        set => wareHouse = value;
    }

    public string RoomName
    {
        get => roomName;
        set => roomName = value;
    }

    public float BuyPrice
    {
        get => buyPrice;
        set => buyPrice = value;
    }

    public float BuildWareHousePrice
    {
        get => buildWareHousePrice;
        set => buildWareHousePrice = value;
    }

    public float BuildDormPrice
    {
        get => buildDormPrice;
        set => buildDormPrice = value;
    }

    public float BuildLabPrice
    {
        get => buildLabPrice;
        set => buildLabPrice = value;
    }

    /// <summary>
    /// Setting the priority also pushes it to TaskQueueManage for this room, which keeps the queue
    /// in step with the stored value.
    /// </summary>
    public int TaskPriority
    {
        get { return taskPriority; }
        set
        {
            taskPriority = value;
            MonoSingletonBase<TaskQueueManage>.Instance.TrySetTaskPriority(this, TaskPriority);
        }
    }
    /// <summary>
    /// This label property and the two after it compare with the stored string first. SetShow can
    /// call them on every refresh, and the Text component is written only when the value changes.
    /// </summary>
    public string MachineLeftItem
    {
        get { return machineLeftItem; }
        set
        {
            if (value != MachineLeftItem)
            {
                machineLeftItem = value;
                leftText.text = MachineLeftItem;
            }

        }
    }

    public string MachineRightItem
    {
        get { return machineRightItem; }
        set
        {
            if (value != MachineRightItem)
            {
                machineRightItem = value;
                rightText.text = MachineRightItem;
            }

        }
    }

    public string MachineStatus
    {
        get { return machineStatus; }
        set
        {
            if (value != MachineStatus)
            {
                machineStatus = value;
                statusText.text = MachineStatus;
            }
        }
    }

    /// <summary>
    /// Switches the pollution-clear icon between green and fully transparent. Because of the
    /// comparison with the current value, the color is written only on a change.
    /// </summary>
    public bool IsInstallGreen
    {
        get => isInstallGreen;
        set
        {
            if (value != IsInstallGreen)
            {
                isInstallGreen = value;
                if (IsInstallGreen)
                {
                    pollutionClearImg.color = Color.green;
                }
                else
                {
                    pollutionClearImg.color = Color.clear;
                }
            }
        }
    }


    public int MachineLevelChange
    {
        get { return machineLevelChange; }
        set
        {
            if (value != machineLevelChange)
            {
                machineLevelChange = value;
                levelText.text = "等级" + MachineLevelChange;
            }
        }
    }

    public Dorm Dorm
    {
        get => dorm;
        set => dorm = value;
    }

    public PickingMachine PickingMachine
    {
        get => pickingMachine;
        set => pickingMachine = value;
    }

    public bool IsInstallPickMachine
    {
        get => isInstallPickMachine;
        set
        {
            if (value != isInstallPickMachine)
            {
                isInstallPickMachine = value;
                if (isInstallPickMachine)
                {
                    pickMachineImg.color = Color.white;
                }
                else
                {
                    pickMachineImg.color = Color.clear;
                }
            }
        }
    }

    /// <summary>
    /// Marks the room while it is offered as a link target: half-transparent green when chosen,
    /// fully transparent otherwise. Unlike the other icon setters, this one tolerates a missing
    /// pickLinkImg.
    /// </summary>
    public bool IsChooseLinkRoom
    {
        get => isChooseLinkRoom;
        set
        {
            if (value != isChooseLinkRoom)
            {
                isChooseLinkRoom = value;
                if (pickLinkImg != null)
                {
                    if (isChooseLinkRoom)
                    {
                        pickLinkImg.color = new Color(0, 1, 0, 0.5f);
                    }
                    else
                    {
                        pickLinkImg.color = new Color(0, 1, 0, 0);
                    }
                }
            }
        }
    }

    public Digging Digging
    {
        get => digging;
        set => digging = value;
    }

    public bool IsInstallSolarPower
    {
        get => isInstallSolarPower;
        set
        {
            if (value != isInstallSolarPower)
            {
                isInstallSolarPower = value;
                if (isInstallSolarPower)
                {
                    solarPowerImg.color = Color.white;
                }
                else
                {
                    solarPowerImg.color = Color.clear;
                }
            }
        }
    }

    /// <summary>
    /// A value at or below 0 clamps to 0 and asks FactoryInfoPanel to destroy the room. A value at
    /// or above MaxHp clamps to MaxHp and hides the bar, and anything in between shows the bar. The
    /// fill always ends as hp / MaxHp: setting 40 with MaxHp 100 shows 0.4, and setting 130 shows
    /// 1.
    /// </summary>
    public float Hp
    {
        get => hp;
        set
        {
            if (value <= 0)
            {
                hp = 0;
                MonoSingletonBase<FactoryInfoPanel>.Instance.DestroyRoom(this);
            }
            else if (value >= MaxHp)
            {
                hp = MaxHp;
                hpImg.SetActive(false);
            }
            else
            {
                hpImg.SetActive(true);
                hp = value;
            }
            hpFillImg.fillAmount = hp / MaxHp;
        }
    }

    public Weapon Weapon
    {
        get => weapon;
        set => weapon = value;
    }

    public float MaxHp { get => maxHp; set => maxHp = value; }

    /// <summary>
    /// Captures the sprite's starting scale before SetRoomTypeShow can enlarge it. It then links
    /// any content children that the inspector left unassigned.
    /// </summary>
    private void Awake()
    {
        if (roomImg != null)
        {
            roomIconScale = roomImg.transform.localScale.x;
        }
        Init();
    }

    /// <summary>
    /// Re-assigning the type runs the setter once, after Init has linked the content. The name
    /// label, sprite and text fields then reflect what the scene placed in the room.
    /// </summary>
    void Start()
    {
        RoomType = RoomType;
    }

    void Update()
    {
        Refresh();
    }

    /// <summary>
    /// Plant and TransportCart rooms keep their text fields, since SetShow or other code fills
    /// them. Every other type has its texts, level label and pollution icon blanked.
    /// </summary>
    public void SetRoomTypeShow()
    {
        if (RoomType is RoomTypeEnum.Plant)
        {

        }
        else if (RoomType is RoomTypeEnum.TransportCart)
        {

        }
        else
        {
            leftText.text = string.Empty;
            rightText.text = string.Empty;
            statusText.text = string.Empty;
            if (pollutionClearImg != null)
            {
                pollutionClearImg.color = Color.clear;
            }
            if (levelText != null)
            {
                levelText.text = string.Empty;
            }
        }

        // The sprite is picked by the enum's integer value, so a type with value 3 takes
        // roomSpriteList[3]. A digging room then swaps in the sprite of the item in its output box
        // and sets its scale to three times the base; a base of 66 gives 198.
        if (roomSpriteList != null && (int)RoomType < roomSpriteList.Count)
        {
            roomImg.sprite = roomSpriteList[(int)RoomType];
            if (RoomType is RoomTypeEnum.Digging && Digging != null)
            {
                Sprite diggingProduct = MonoSingletonBase<ItemManage>.Instance.TryGetItemSprite(Digging.OutCacheBox.CurrCacheItems.itemName);
                roomImg.sprite = diggingProduct;
                float scale = roomIconScale * 3;
                roomImg.transform.localScale = new Vector3(scale, scale, scale);

            }
        }
        // Content prefabs are created as children of this room, so emptying it destroys every
        // child except the one named Child. Unity performs these destroys at the end of the frame.
        // A picking machine added with AddComponent sits on this object itself and is left in
        // place.
        if (RoomType == RoomTypeEnum.Empty)
        {
            foreach (Transform child in transform)
            {
                if (child.name != "Child")
                {
                    Destroy(child.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Only the branch matching the type set in the inspector runs, and only when its reference is
    /// empty. Each loop scans all direct children without breaking, so if several children carry
    /// the component the last one wins. Dorm rooms have no branch here.
    /// </summary>
    void Init()
    {
        if (RoomType is RoomTypeEnum.Plant && machine == null)
        {
            foreach (Transform child in transform)
            {
                if (child.gameObject.GetComponent<Machine>() != null)
                {
                    Machine = child.gameObject.GetComponent<Machine>();
                }
            }
        }
        else if (RoomType is RoomTypeEnum.Warehouse && WareHouse == null)
        {
            foreach (Transform child in transform)
            {
                if (child.gameObject.GetComponent<WareHouse>() != null)
                {
                    WareHouse = child.gameObject.GetComponent<WareHouse>();
                }
            }
        }
        else if (RoomType is RoomTypeEnum.Digging && Digging == null)
        {
            foreach (Transform child in transform)
            {
                if (child.gameObject.GetComponent<Digging>() != null)
                {
                    Digging = child.gameObject.GetComponent<Digging>();
                }
            }
        }
        else if (RoomType is RoomTypeEnum.Weapon && Weapon == null)
        {
            foreach (Transform child in transform)
            {
                if (child.gameObject.GetComponent<Weapon>() != null)
                {
                    Weapon = child.gameObject.GetComponent<Weapon>();
                }
            }
        }
    }

    /// <summary>
    /// Copies the content's current state into the labels for Plant, Digging and Weapon rooms and
    /// leaves other types alone. It reads Machine, Digging or Weapon without a null check, so the
    /// content matching the room's type must be present. For a plant, GetCacheBox(1, ...) fills the
    /// left label and GetCacheBox(2, ...) the right, each joined with line breaks.
    /// </summary>
    public void SetShow()
    {
        if (RoomType is RoomTypeEnum.Plant)
        {
            MachineLeftItem = Machine.GetCacheBox(1, "\n");
            MachineRightItem = Machine.GetCacheBox(2, "\n");
            MachineStatus = Machine.GetMachineRunStatusStr();
            IsInstallGreen = Machine.IsInstall;
            MachineLevelChange = Machine.Level;
        }
        else if (RoomType == RoomTypeEnum.Digging)
        {
            MachineRightItem = Digging.TryGetOutCacheStr();
        }
        else if (RoomType == RoomTypeEnum.Weapon)
        {
            MachineLeftItem = Weapon.TryGetInCacheStr();
        }
    }


    /// <summary>
    /// Calls SetShow and then waits on the shared GameManage.waitFor15Seconds object. It repeats
    /// until the coroutine is stopped or the object is destroyed.
    /// </summary>
    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            SetShow();
            yield return GameManage.waitFor15Seconds;
        }
    }

    /// <summary>
    /// Advances both timers by the frame time. Once 5 seconds have built up, the damage timer
    /// resets, and if the room is below full health a RepairMachine task for this room is reported
    /// with the value 6. A damaged room is therefore reported about every 5 seconds until it is
    /// repaired.
    /// </summary>
    void Refresh()
    {
        roomHpCheckTimer += UnityEngine.Time.deltaTime;
        followTimer += UnityEngine.Time.deltaTime;

        if (roomHpCheckTimer >= 5)
        {
            roomHpCheckTimer = 0;
            if (Hp < MaxHp)
            {
                MonoSingletonBase<TaskQueueManage>.Instance.TryReportSpecialTask(this, TaskItem.taskItemTypeEnum.RepairMachine, 6);
            }
        }

    }

    /// <summary>
    /// With ChooseRoomType at 0, a single click opens the room in FactoryInfoPanel and draws the
    /// focus line. In any other mode a click acts only if it comes within 1.5 seconds of the
    /// previous one, because every click resets followTimer. Clicks at 0 s and 1 s open the room on
    /// the second click; clicks 2 s apart only reset the timer.
    /// </summary>
    public void OnClickRoomItem()
    {
        if (MonoSingletonBase<FactoryInfoPanel>.Instance.ChooseRoomType == 0)
        {
            MonoSingletonBase<FactoryInfoPanel>.Instance.OnClickRommItem(gameObject);
            MonoSingletonBase<ItemManage>.Instance.SetForceLine(gameObject);
        }
        else
        {
            if (followTimer < 1.5)
            {
                MonoSingletonBase<FactoryInfoPanel>.Instance.OnClickRommItem(gameObject);
                MonoSingletonBase<ItemManage>.Instance.SetForceLine(gameObject);
            }
            followTimer = 0;
        }
    }

    public string TryGetRoomType()
    {
        return TryGetRoomType(RoomType);
    }

    /// <summary>
    /// Maps each room type to its display label. A type with no branch returns an empty string,
    /// which then becomes the room name label.
    /// </summary>
    public string TryGetRoomType(RoomTypeEnum roomType)
    {
        if (roomType == RoomTypeEnum.Empty)
        {
            return "空房间";
        }
        else if (roomType == RoomTypeEnum.Locked)
        {
            return "未解锁";
        }
        else if (roomType == RoomTypeEnum.Plant)
        {
            return "工作间";
        }
        else if (roomType == RoomTypeEnum.UnKnow)
        {
            return "未知";
        }
        else if (roomType == RoomTypeEnum.Warehouse)
        {
            return "仓库";
        }
        else if (roomType == RoomTypeEnum.TransportCart)
        {
            return "运输车";
        }
        else if (roomType == RoomTypeEnum.Dorm)
        {
            return "员工宿舍";
        }
        else if (roomType == RoomTypeEnum.Lab)
        {
            return "科研中心";
        }
        else if (roomType == RoomTypeEnum.Digging)
        {
            return "矿区";
        }
        else if (roomType == RoomTypeEnum.Weapon)
        {
            return "武器";
        }
        return string.Empty;

    }

    /// <summary>
    /// Returns the first box holding the named item, or null. For a warehouse, numType 1 asks for a
    /// box with at least one unit, and any other numType asks for a box with free space (itemNum
    /// below Accommodation). For a plant, searchType 2 searches products, 1 searches materials, and
    /// 3 searches products first and then materials; numType is not checked there. Other room types
    /// always return null.
    /// </summary>
    public CacheBox GetItemInCacheBox(string itemName, int searchType, int numType)
    {
        if (RoomType == RoomTypeEnum.Warehouse)
        {
            // Boxes are checked in list order, so the first qualifying box is the one returned.
            for (int i = 0; i < WareHouse.cacheBoxeList.Count; i++)
            {
                if (WareHouse.cacheBoxeList[i].CurrCacheItems.itemName == itemName)
                {
                    if (numType == 1 && WareHouse.cacheBoxeList[i].CurrCacheItems.itemNum > 0 || numType != 1 && WareHouse.cacheBoxeList[i].CurrCacheItems.itemNum < WareHouse.cacheBoxeList[i].Accommodation)
                    {
                        return WareHouse.cacheBoxeList[i];
                    }
                }
            }
        }
        else if (RoomType == RoomTypeEnum.Plant)
        {
            if (searchType == 2 || searchType == 3)
            {
                for (int i = 0; i < Machine.ProductCacheBoxList.Count; i++)
                {
                    if (Machine.ProductCacheBoxList[i].CurrCacheItems.itemName == itemName)
                    {
                        return Machine.ProductCacheBoxList[i];
                    }
                }
            }
            if (searchType == 1 || searchType == 3)
            {
                for (int i = 0; i < Machine.MaterialCacheBoxList.Count; i++)
                {
                    if (Machine.MaterialCacheBoxList[i].CurrCacheItems.itemName == itemName)
                    {
                        return Machine.MaterialCacheBoxList[i];
                    }
                }
            }

        }
        return null;
    }

    /// <summary>
    /// Searches the room's content with no excluded room kinds and no fill-level check.
    /// </summary>
    public List<CacheBox> GetItemInCacheBoxs(string itemName, int searchType, int numType)
    {
        return GetItemInCacheBoxs(itemName, searchType, numType, new List<string>(), false);
    }
    /// <summary>
    /// Collects matching boxes into a new list, which is also stored in CacheBoxList. An empty
    /// itemName matches any box. notsearchRooms skips this room when it holds the string Warehouse
    /// or Plant matching its type. A warehouse adds every box that passes the same numType rule as
    /// GetItemInCacheBox. A plant adds at most one product box and one material box, because each
    /// loop breaks on its first match.
    /// </summary>
    public List<CacheBox> GetItemInCacheBoxs(string itemName, int searchType, int numType, List<string> notsearchRooms, bool isCheckMachinePCT)
    {
        CacheBoxList = new List<CacheBox>();
        if (RoomType == RoomTypeEnum.Warehouse)
        {
            if (!notsearchRooms.Contains("Warehouse"))
            {
                for (int i = 0; i < WareHouse.cacheBoxeList.Count; i++)
                {
                    if (itemName == string.Empty || WareHouse.cacheBoxeList[i].CurrCacheItems.itemName == itemName)
                    {
                        if (numType == 1 && WareHouse.cacheBoxeList[i].CurrCacheItems.itemNum > 0 || numType != 1 && WareHouse.cacheBoxeList[i].CurrCacheItems.itemNum < WareHouse.cacheBoxeList[i].Accommodation)
                        {
                            CacheBoxList.Add(WareHouse.cacheBoxeList[i]);
                        }
                    }
                }
            }
        }
        else if (RoomType == RoomTypeEnum.Plant)
        {
            if (!notsearchRooms.Contains("Plant"))
            {
                if (searchType == 2 || searchType == 3)
                {
                    for (int i = 0; i < Machine.ProductCacheBoxList.Count; i++)
                    {
                        // Because && binds tighter than ||, an empty itemName accepts the first
                        // product box without the fill check. With isCheckMachinePCT, a named box
                        // qualifies only when it is fuller than its warning share: Accommodation
                        // 200 with OutCacheBoxWaringPCT 0.8 needs more than 160 units.
                        if (itemName == string.Empty || Machine.ProductCacheBoxList[i].CurrCacheItems.itemName == itemName && (isCheckMachinePCT ? Machine.ProductCacheBoxList[i].CurrCacheItems.itemNum > Machine.ProductCacheBoxList[i].Accommodation * Machine.OutCacheBoxWaringPCT : true))
                        {
                            CacheBoxList.Add(Machine.ProductCacheBoxList[i]);
                            break;
                        }
                    }
                }
                if (searchType == 1 || searchType == 3)
                {
                    for (int i = 0; i < Machine.MaterialCacheBoxList.Count; i++)
                    {
                        // The material check runs the other way. With isCheckMachinePCT, a box
                        // qualifies only when it holds less than Accommodation times
                        // InCacheBoxWaringPCT, so 200 at 0.3 needs fewer than 60 units; an empty
                        // itemName again skips the check.
                        if (itemName == string.Empty || Machine.MaterialCacheBoxList[i].CurrCacheItems.itemName == itemName && (isCheckMachinePCT ? Machine.MaterialCacheBoxList[i].CurrCacheItems.itemNum < Machine.MaterialCacheBoxList[i].Accommodation * Machine.InCacheBoxWaringPCT : true))
                        {
                            CacheBoxList.Add(Machine.MaterialCacheBoxList[i]);
                            break;
                        }
                    }
                }
            }
        }
        return CacheBoxList;
    }


    /// <summary>
    /// Only a locked room can be bought. The deal carries BuyPrice as a negative total and the game
    /// date as both date and id. On a successful cash-out the room becomes Empty, a notice is shown
    /// and true is returned; any other type, or a failed payment, returns false.
    /// </summary>
    public bool TryBuyRoom()
    {
        if (RoomType == RoomTypeEnum.Locked)
        {
            Deal deal = new Deal();
            deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
            deal.DealId = deal.DealDate;
            deal.DealTotalPrice = -BuyPrice;
            deal.DealType = 2;
            deal.DealCompany = new Company();
            deal.DealCompany.CompanyName = "国度地产";
            // TryCashOut decides whether the payment goes through, and the room changes only when
            // it reports success.
            bool result = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
            if (result)
            {
                RoomType = RoomTypeEnum.Empty;
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("购买成功，您已拥有该房产");

                return true;
            }
            else
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法购买房产");
            }
        }
        return false;
    }

    /// <summary>
    /// Instantiates the content prefab as a child at the room's position, stores its component, and
    /// sets RoomType last so the type setter already sees the new content when it redraws the name.
    /// No money changes hands here. Returns the created object, or null when the type has no branch
    /// or no machine or weapon prefab has the given name.
    /// </summary>
    public GameObject TrySetRoomContent(RoomTypeEnum roomTypeEnum, string machineName)
    {
        if (roomTypeEnum == RoomTypeEnum.Warehouse)
        {
            GameObject go = Instantiate(MonoSingletonBase<GameManage>.Instance.wareHousePrefabs, transform.position, Quaternion.identity, transform);
            WareHouse = go.GetComponent<WareHouse>();
            RoomType = RoomTypeEnum.Warehouse;
            return go;
        }
        else if (roomTypeEnum == RoomTypeEnum.Plant)
        {
            // The machine prefab is chosen by the ItemName of its Machine component. The copy then
            // takes its cache warning thresholds from the current settings sliders and is told
            // which room owns it before CheckCacheBox runs.
            GameObject go = MonoSingletonBase<GameManage>.Instance.machineList.Find(x => x.GetComponent<Machine>().ItemName == machineName);
            if (go != null)
            {
                GameObject goCreate = Instantiate(go, transform.position, Quaternion.identity, transform);
                Machine = goCreate.GetComponent<Machine>();
                Machine.InCacheBoxWaringPCT = MonoSingletonBase<SetManage>.Instance.InCacheSlider.value;
                Machine.OutCacheBoxWaringPCT = MonoSingletonBase<SetManage>.Instance.OutCacheSlider.value;
                Machine.belongToRoomObj = gameObject;
                Machine.CheckCacheBox();
                RoomType = RoomTypeEnum.Plant;
                return goCreate;
            }
        }
        else if (roomTypeEnum == RoomTypeEnum.Dorm)
        {
            GameObject go = Instantiate(MonoSingletonBase<GameManage>.Instance.dormPrefab, transform.position, Quaternion.identity, transform);
            Dorm = go.GetComponent<Dorm>();
            RoomType = RoomTypeEnum.Dorm;
            return go;
        }
        else if (roomTypeEnum == RoomTypeEnum.Lab)
        {
            // A lab keeps no reference on the room; its ManualMachine is registered with
            // TechTreeManage instead.
            GameObject go = Instantiate(MonoSingletonBase<GameManage>.Instance.experimentTablePrefab, transform.position, Quaternion.identity, transform);
            RoomType = RoomTypeEnum.Lab;
            MonoSingletonBase<TechTreeManage>.Instance.TryAddLabMachine(go.GetComponent<ManualMachine>());
            return go;
        }
        else if (roomTypeEnum == RoomTypeEnum.Digging)
        {
            GameObject go = Instantiate(MonoSingletonBase<GameManage>.Instance.diggingPrefab, transform.position, Quaternion.identity, transform);
            Digging = go.GetComponent<Digging>();
            // An empty machineName keeps the digging prefab's own name.
            if (machineName != string.Empty)
            {
                Digging.DiggingName = machineName;
            }
            Digging.CheckCacheBox();
            RoomType = RoomTypeEnum.Digging;
            return go;
        }
        else if (roomTypeEnum == RoomTypeEnum.Weapon)
        {
            // The weapon is looked up by WeaponName. ?. yields null when no entry matches, which
            // falls through to the null return.
            GameObject go = MonoSingletonBase<GameManage>.Instance.weaponList.Find(x => x.GetComponent<Weapon>().WeaponName == machineName)?.gameObject;
            if (go != null)
            {
                GameObject goCreate = Instantiate(go, transform.position, Quaternion.identity, transform);
                Weapon = goCreate.GetComponent<Weapon>();
                Weapon.belongToRoomObj = gameObject;
                Weapon.CheckCacheBox();
                RoomType = RoomTypeEnum.Weapon;
                return goCreate;
            }
        }

        return null;
    }

    /// <summary>
    /// Only an empty room can be built on; any other room just opens in FactoryInfoPanel. Plants
    /// and weapons are placed at once with no charge here. Warehouses, labs and dorms go through a
    /// confirm dialog, whose callback charges TryGetBuyMoney and builds only if the payment
    /// succeeds.
    /// </summary>
    public void TrySetUse(RoomTypeEnum roomTypeEnum, string machineName)
    {
        if (RoomType == RoomTypeEnum.Empty)
        {
            if (roomTypeEnum == RoomTypeEnum.Plant)
            {
                GameObject machineObj = TrySetRoomContent(roomTypeEnum, machineName);
                if (machineObj != null)
                {
                    // A new plant changes the factory's pollution total and the set of machines
                    // that picking machines and transport carts can serve, so both are refreshed.
                    MonoSingletonBase<ItemStatisticManage>.Instance.TryUpdatePollution();
                    MonoSingletonBase<FactoryInfoPanel>.Instance.TryReSetPickMachine();
                    MonoSingletonBase<TransportCartManage>.Instance.TryReSetCarStayPickMachine();
                }
            }
            else if (roomTypeEnum == RoomTypeEnum.Weapon)
            {
                TrySetRoomContent(roomTypeEnum, machineName);
            }
            else if (roomTypeEnum == RoomTypeEnum.Warehouse || roomTypeEnum == RoomTypeEnum.Lab || roomTypeEnum == RoomTypeEnum.Dorm)
            {
                MessageBox.Show("是否使用" + TryGetBuyMoney(roomTypeEnum) + "建设 " + TryGetRoomType(roomTypeEnum), MessageBoxType.ConfirmCancel, () =>
                {
                    Deal deal = new Deal();
                    deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                    deal.DealId = deal.DealDate;
                    deal.DealTotalPrice = -TryGetBuyMoney(roomTypeEnum);
                    deal.DealType = 2;
                    deal.DealCompany = new Company();
                    // The seller name is two random characters plus a fixed suffix, so each build
                    // deal shows a different supplier.
                    deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";
                    bool result = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                    if (result)
                    {
                        TrySetRoomContent(roomTypeEnum, machineName);
                    }
                    else
                    {
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法建设" + TryGetRoomType(roomTypeEnum));
                    }
                }, () =>
                {

                });
                MonoSingletonBase<FactoryInfoPanel>.Instance.OnClickRommItem(gameObject);
            }
        }
        else
        {
            MonoSingletonBase<FactoryInfoPanel>.Instance.OnClickRommItem(gameObject);
        }
    }

    /// <summary>
    /// Returns the price for a target type: Empty gives BuyPrice, and Dorm, Lab and Warehouse give
    /// their build prices. Every other type returns 0.
    /// </summary>
    public float TryGetBuyMoney(RoomTypeEnum roomType)
    {
        if (roomType == RoomTypeEnum.Empty)
        {
            return BuyPrice;
        }
        else if (roomType == RoomTypeEnum.Dorm)
        {
            return BuildDormPrice;
        }
        else if (roomType == RoomTypeEnum.Lab)
        {
            return BuildLabPrice;
        }
        else if (roomType == RoomTypeEnum.Warehouse)
        {
            return BuildWareHousePrice;
        }
        return 0;
    }
    /// <summary>
    /// Offers one paid capacity step for the room's content. The cost grows by 10000 for each 100
    /// units of capacity above a per-type base: 200 for plant material boxes and for weapon input,
    /// 500 for warehouses, 2000 for digging output. On confirm and successful payment, every
    /// affected box gains 100 units. Rooms with no boxes, or with zero capacity, get no offer.
    /// </summary>
    public void TryUpgradeCacheSpace()
    {
        float oldAccommodation = 0f;
        if (RoomType == RoomTypeEnum.Plant)
        {
            if (Machine != null && Machine.MaterialCacheBoxList != null && Machine.MaterialCacheBoxList.Count > 0)
            {
                oldAccommodation = Machine.MaterialCacheBoxList[0].Accommodation;

                if (oldAccommodation > 0)
                {
                    // The first material box stands for all the boxes. A capacity of 200 costs
                    // ((200 - 200) / 100 + 1) * 10000 = 10000, and 300 costs 20000. The division
                    // is on floats, so 250 costs 15000.
                    float needMoney = ((oldAccommodation - 200) / 100 + 1) * 10000;
                    MessageBox.Show("当前房间存储箱子最大容量为：" + oldAccommodation + " 是否花费" + needMoney + "升级存储空间，+100空间", MessageBoxType.ConfirmCancel, () =>
                    {
                        Deal deal = new Deal();
                        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                        deal.DealId = deal.DealDate;
                        deal.DealTotalPrice = -needMoney;
                        deal.DealType = 2;
                        deal.DealCompany = new Company();
                        deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";
                        bool result = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                        if (result)
                        {
                            for (int i = 0; i < Machine.MaterialCacheBoxList.Count; i++)
                            {
                                // Both material and product boxes grow, so the first material box
                                // keeps reflecting the room's level for the next price.
                                Machine.MaterialCacheBoxList[i].Accommodation += 100;
                            }
                            for (int i = 0; i < Machine.ProductCacheBoxList.Count; i++)
                            {
                                Machine.ProductCacheBoxList[i].Accommodation += 100;
                            }
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("购买成功，存储空间已经升级");
                        }
                        else
                        {
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法升级存储空间");
                        }
                    }, () =>
                    {

                    });
                }
            }
        }
        else if (RoomType == RoomTypeEnum.Warehouse)
        {
            if (WareHouse != null && WareHouse.cacheBoxeList != null && WareHouse.cacheBoxeList.Count > 0)
            {
                oldAccommodation = WareHouse.cacheBoxeList[0].Accommodation;
                if (oldAccommodation > 0)
                {
                    // With base 500, a capacity of 700 costs ((700 - 500) / 100 + 1) * 10000 =
                    // 30000.
                    float needMoney = ((oldAccommodation - 500) / 100 + 1) * 10000;
                    MessageBox.Show("当前房间存储箱子最大容量为：" + oldAccommodation + " 是否花费" + needMoney + "升级存储空间，+100空间", MessageBoxType.ConfirmCancel, () =>
                    {
                        Deal deal = new Deal();
                        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                        deal.DealId = deal.DealDate;
                        deal.DealTotalPrice = -needMoney;
                        deal.DealType = 2;
                        deal.DealCompany = new Company();
                        deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";
                        bool result = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                        if (result)
                        {
                            for (int i = 0; i < WareHouse.cacheBoxeList.Count; i++)
                            {
                                WareHouse.cacheBoxeList[i].Accommodation += 100;
                            }
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("购买成功，存储空间已经升级");
                        }
                        else
                        {
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法升级存储空间");
                        }

                    }, () =>
                    {

                    });
                }
            }
        }
        else if (RoomType == RoomTypeEnum.Digging)
        {
            if (Digging != null && Digging.OutCacheBox != null)
            {
                oldAccommodation = Digging.OutCacheBox.Accommodation;
                if (oldAccommodation > 0)
                {
                    // With base 2000, a capacity of 2000 costs 10000 and 2100 costs 20000.
                    float needMoney = ((oldAccommodation - 2000) / 100 + 1) * 10000;
                    MessageBox.Show("当前房间存储箱子最大容量为：" + oldAccommodation + " 是否花费" + needMoney + "升级存储空间，+100空间", MessageBoxType.ConfirmCancel, () =>
                    {
                        Deal deal = new Deal();
                        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                        deal.DealId = deal.DealDate;
                        deal.DealTotalPrice = -needMoney;
                        deal.DealType = 2;
                        deal.DealCompany = new Company();
                        deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";
                        bool result = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                        if (result)
                        {
                            Digging.OutCacheBox.Accommodation += 100;
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("购买成功，存储空间已经升级");
                        }
                        else
                        {
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法升级存储空间");
                        }

                    }, () =>
                    {

                    });
                }
            }
        }
        else if (RoomType == RoomTypeEnum.Weapon)
        {
            if (Weapon != null && Weapon.InCacheBox != null)
            {
                oldAccommodation = Weapon.InCacheBox.Accommodation;
                if (oldAccommodation > 0)
                {
                    float needMoney = ((oldAccommodation - 200) / 100 + 1) * 10000;
                    MessageBox.Show("当前房间存储箱子最大容量为：" + oldAccommodation + " 是否花费" + needMoney + "升级存储空间，+100空间", MessageBoxType.ConfirmCancel, () =>
                    {
                        Deal deal = new Deal();
                        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                        deal.DealId = deal.DealDate;
                        deal.DealTotalPrice = -needMoney;
                        deal.DealType = 2;
                        deal.DealCompany = new Company();
                        deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";
                        bool result = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                        if (result)
                        {
                            Weapon.InCacheBox.Accommodation += 100;
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("购买成功，存储空间已经升级");
                        }
                        else
                        {
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法升级存储空间");
                        }

                    }, () =>
                    {

                    });
                }
            }
        }
        else if (RoomType == RoomTypeEnum.Dorm)
        {
            // Dorms grow by 5 beds per step while below 50, so 45 is the last size that can be
            // raised and 50 is the cap. A dorm under 5 beds gets no offer. The cost is ((PeopleMax
            // - 5) / 5 + 1) * 10000, so 10 beds cost 20000.
            if (Dorm != null && Dorm.PeopleMax >= 5)
            {
                if (Dorm.PeopleMax < 50)
                {
                    float needMoney = ((Dorm.PeopleMax - 5) / 5 + 1) * 10000;
                    MessageBox.Show("当前宿舍最大床位：" + Dorm.PeopleMax + " 是否花费" + needMoney + "添置5床位", MessageBoxType.ConfirmCancel, () =>
                    {
                        Deal deal = new Deal();
                        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                        deal.DealId = deal.DealDate;
                        deal.DealTotalPrice = -needMoney;
                        deal.DealType = 2;
                        deal.DealCompany = new Company();
                        deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";
                        bool result = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                        if (result)
                        {
                            Dorm.PeopleMax += 5;
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("购买成功，已增加5床位");
                        }
                        else
                        {
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法购置床位");
                        }
                    }, () =>
                    {

                    });
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("宿舍床位已到达上限！人再多就要挤死了");
                }
            }
        }
    }

    /// <summary>
    /// Lists what the room's contents return on removal, each at half its MarketValue. A plant
    /// lists the machine itself once plus every non-empty material and product box; a warehouse
    /// lists its non-empty boxes; digging and weapon rooms list their single box. Returns null for
    /// Empty, Locked, TransportCart and UnKnow rooms. Other types without items, such as a dorm or
    /// lab, give an empty list.
    /// </summary>
    public List<DealItem> GetRemoveRoomDealItems()
    {
        if (RoomType != RoomTypeEnum.Empty && RoomType != RoomTypeEnum.Locked && RoomType != RoomTypeEnum.TransportCart && RoomType != RoomTypeEnum.UnKnow)
        {
            List<DealItem> dealItems = new List<DealItem>();
            if (RoomType == RoomTypeEnum.Plant && Machine != null)
            {
                {
                    DealItem dealItem = new DealItem();
                    dealItem.Item = Machine.ItemName;
                    dealItem.Num = 1;
                    dealItem.DealPrice = Machine.MarketValue / 2;
                    dealItems.Add(dealItem);
                }
                for (int i = 0; i < Machine.MaterialCacheBoxList.Count; i++)
                {
                    if (Machine.MaterialCacheBoxList[i].CurrCacheItems.itemNum > 0)
                    {
                        DealItem dealItem = new DealItem();
                        dealItem.Item = Machine.MaterialCacheBoxList[i].CurrCacheItems.itemName;
                        // Box amounts are converted to int, so a fractional amount such as 12.7 is
                        // listed as 12.
                        dealItem.Num = (int)Machine.MaterialCacheBoxList[i].CurrCacheItems.itemNum;
                        Item item = MonoSingletonBase<ItemManage>.Instance.TryGetItem(dealItem.Item);
                        dealItem.DealPrice = item.MarketValue / 2;
                        dealItems.Add(dealItem);
                    }
                }
                for (int i = 0; i < Machine.ProductCacheBoxList.Count; i++)
                {
                    if (Machine.ProductCacheBoxList[i].CurrCacheItems.itemNum > 0)
                    {
                        DealItem dealItem = new DealItem();
                        dealItem.Item = Machine.ProductCacheBoxList[i].CurrCacheItems.itemName;
                        dealItem.Num = (int)Machine.ProductCacheBoxList[i].CurrCacheItems.itemNum;
                        Item item = MonoSingletonBase<ItemManage>.Instance.TryGetItem(dealItem.Item);
                        dealItem.DealPrice = item.MarketValue / 2;
                        dealItems.Add(dealItem);
                    }
                }
            }
            else if (RoomType == RoomTypeEnum.Warehouse)
            {
                if (wareHouse != null)
                {
                    for (int i = 0; i < wareHouse.cacheBoxeList.Count; i++)
                    {
                        if (wareHouse.cacheBoxeList[i].CurrCacheItems.itemNum > 0)
                        {
                            DealItem dealItem = new DealItem();
                            dealItem.Item = wareHouse.cacheBoxeList[i].CurrCacheItems.itemName;
                            dealItem.Num = (int)wareHouse.cacheBoxeList[i].CurrCacheItems.itemNum;
                            Item item = MonoSingletonBase<ItemManage>.Instance.TryGetItem(dealItem.Item);
                            dealItem.DealPrice = item.MarketValue / 2;
                            dealItems.Add(dealItem);
                        }

                    }
                }
            }
            else if (RoomType == RoomTypeEnum.Digging && Digging != null)
            {
                if (Digging.OutCacheBox.CurrCacheItems.itemNum > 0)
                {
                    DealItem dealItem = new DealItem();
                    dealItem.Item = Digging.OutCacheBox.CurrCacheItems.itemName;
                    dealItem.Num = (int)Digging.OutCacheBox.CurrCacheItems.itemNum;
                    Item item = MonoSingletonBase<ItemManage>.Instance.TryGetItem(dealItem.Item);
                    dealItem.DealPrice = item.MarketValue / 2;
                    dealItems.Add(dealItem);
                }
            }
            else if (RoomType == RoomTypeEnum.Weapon && Weapon != null)
            {
                if (Weapon.InCacheBox.CurrCacheItems.itemNum > 0)
                {
                    DealItem dealItem = new DealItem();
                    dealItem.Item = Weapon.InCacheBox.CurrCacheItems.itemName;
                    dealItem.Num = (int)Weapon.InCacheBox.CurrCacheItems.itemNum;
                    Item item = MonoSingletonBase<ItemManage>.Instance.TryGetItem(dealItem.Item);
                    dealItem.DealPrice = item.MarketValue / 2;
                    dealItems.Add(dealItem);
                }
            }
            return dealItems;
        }

        return null;
    }

    /// <summary>
    /// Clears the room without confirmation or refund. Digging rooms are destroyed through
    /// FactoryInfoPanel; every other buildable type goes back to Empty, which also destroys the
    /// content children.
    /// </summary>
    public void TryRemoveRoomWithOutDialog()
    {
        if (RoomType != RoomTypeEnum.Empty && RoomType != RoomTypeEnum.Locked && RoomType != RoomTypeEnum.TransportCart && RoomType != RoomTypeEnum.UnKnow)
        {
            if (RoomType == RoomTypeEnum.Digging)
            {
                MonoSingletonBase<FactoryInfoPanel>.Instance.DestroyRoom(this);

            }
            else
            {
                RoomType = RoomTypeEnum.Empty;
            }
        }
    }
    /// <summary>
    /// Shows a confirm dialog and returns false in every case; the removal itself happens in the
    /// confirm callback. There the refund list is paid in as one deal and pollution is
    /// recalculated. The finally block clears the room even if building the refund throws.
    /// </summary>
    public bool TryRemoveRoom()
    {
        if (RoomType != RoomTypeEnum.Empty && RoomType != RoomTypeEnum.Locked && RoomType != RoomTypeEnum.TransportCart && RoomType != RoomTypeEnum.UnKnow)
        {
            MessageBox.Show("是否确认拆除建筑？拆除时只能返还房间内物品总价值的一半", MessageBoxType.ConfirmCancel, () =>
            {
                try
                {
                    List<DealItem> dealItems = GetRemoveRoomDealItems();
                    // An empty list skips the payment, so dorm and lab rooms are cleared without a
                    // refund.
                    if (dealItems.Count > 0)
                    {
                        Deal deal = new Deal();
                        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                        deal.DealId = deal.DealDate;
                        // The positive total from TryGetTotalPrice is paid in through TryCashIn.
                        deal.DealTotalPrice = TryGetTotalPrice(dealItems);
                        deal.DealType = 2;
                        deal.DealCompany = new Company();
                        deal.DealCompany.CompanyName = "国度地产";
                        deal.DealItems = dealItems;
                        deal.DealInfo = "拆除建筑内资产抵押";
                        MonoSingletonBase<PropertyManage>.Instance.TryCashIn(deal);
                    }
                    MonoSingletonBase<ItemStatisticManage>.Instance.TryUpdatePollution();

                }
                finally
                {
                    if (RoomType == RoomTypeEnum.Digging)
                    {
                        MonoSingletonBase<FactoryInfoPanel>.Instance.DestroyRoom(this);
                    }
                    else
                    {
                        RoomType = RoomTypeEnum.Empty;
                    }

                }

            }, () =>
            {

            });
        }
        return false;
    }

    public void TrySetCacheAllowList()
    {
        if (RoomType == RoomTypeEnum.Warehouse && WareHouse != null)
        {
            MonoSingletonBase<SetCacheAllowManage>.Instance.OnOpenPanel(WareHouse);
        }
    }

    /// <summary>
    /// Sums amount times unit price over all items. A machine at 500 plus 10 units at 25 gives 1 *
    /// 500 + 10 * 25 = 750, and an empty list gives 0.
    /// </summary>
    public float TryGetTotalPrice(List<DealItem> dealItems)
    {
        float dealTotalPrice = 0;
        for (int i = 0; i < dealItems.Count; i++)
        {
            dealTotalPrice += dealItems[i].Num * dealItems[i].DealPrice;
        }
        return dealTotalPrice;
    }

    /// <summary>
    /// Reuses a PickingMachine already on this object or adds one. It then links the machine to
    /// this room, applies the given radius, weight and run status, reloads the rooms it can reach
    /// and shows the icon. Calling it again overwrites the settings rather than adding a second
    /// component.
    /// </summary>
    public void TryInstallPickingMachine(float radius, float pickWeight, int runStatus)
    {
        PickingMachine pickingMachine = GetComponent<PickingMachine>();
        if (pickingMachine != null)
        {
            PickingMachine = pickingMachine;
            pickingMachine.belongToRoom = this;
            pickingMachine.Radius = radius;
            pickingMachine.PickWeight = pickWeight;
            pickingMachine.RunStatus = runStatus;
            pickingMachine.ReloadpickRoomItems();
            IsInstallPickMachine = true;
        }
        else
        {
            PickingMachine pickingMachineAdd = gameObject.AddComponent<PickingMachine>();
            PickingMachine = pickingMachineAdd;
            pickingMachineAdd.belongToRoom = this;
            pickingMachineAdd.Radius = radius;
            pickingMachineAdd.PickWeight = pickWeight;
            pickingMachineAdd.RunStatus = runStatus;
            pickingMachineAdd.ReloadpickRoomItems();
            IsInstallPickMachine = true;
        }
    }

    /// <summary>
    /// Each upgrade adds 5 to the radius and 300 to the pick weight, so a fresh install at 5 and
    /// 800 becomes 10 and 1100. It needs both the stored reference and the component on this
    /// object; otherwise nothing changes.
    /// </summary>
    public void TryUpdatePickingMachine()
    {
        if (PickingMachine != null && GetComponent<PickingMachine>() != null)
        {
            PickingMachine.Radius += 5;
            PickingMachine.PickWeight += 300;
            PickingMachine.ReloadpickRoomItems();
            IsInstallPickMachine = true;
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Only plant and warehouse rooms qualify, and the tech must be unlocked. Without a component,
    /// it offers an install at radius 5, weight 800 and run status 1; with one, it offers an
    /// upgrade. Either choice costs 1000000. After a successful payment, a roll below 5 on a 0 to
    /// 100 range, about a 5 percent chance, creates a special patent blueprint.
    /// </summary>
    public void TryInstallPickingMachine()
    {
        if (RoomType == RoomTypeEnum.Plant || RoomType == RoomTypeEnum.Warehouse)
        {
            if (MonoSingletonBase<TechTreeManage>.Instance.IsTechUnlocked("自动分拣技术"))
            {
                if (GetComponent<PickingMachine>() == null)
                {
                    MessageBox.Show("是否花费100万【安装】升级全自动拣货设备？", MessageBoxType.ConfirmCancel, () =>
                    {
                        Deal deal = new Deal();
                        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                        deal.DealId = deal.DealDate;
                        deal.DealTotalPrice = -1000000;
                        deal.DealType = 2;
                        deal.DealCompany = new Company();
                        deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";
                        bool result = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                        if (result)
                        {
                            // The install passes the base settings that every later upgrade builds
                            // on.
                            TryInstallPickingMachine(5, 800, 1);
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("安装全自动拣货机完成");
                            if (UnityEngine.Random.Range(0f, 100) < 5)
                            {
                                MonoSingletonBase<PatentManage>.Instance.CreateSpecialPatentBluePrint("14");
                            }
                        }
                        else
                        {
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法安装全自动拣货机");
                        }

                    }, () =>
                    {

                    });
                }
                else
                {
                    MessageBox.Show("是否花费100万【升级】全自动拣货设备？", MessageBoxType.ConfirmCancel, () =>
                    {
                        Deal deal = new Deal();
                        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                        deal.DealId = deal.DealDate;
                        deal.DealTotalPrice = -1000000;
                        deal.DealType = 2;
                        deal.DealCompany = new Company();
                        deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";
                        bool result = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                        if (result)
                        {
                            TryUpdatePickingMachine();
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("升级全自动拣货机完成");
                            if (UnityEngine.Random.Range(0f, 100) < 5)
                            {
                                MonoSingletonBase<PatentManage>.Instance.CreateSpecialPatentBluePrint("14");
                            }
                        }
                        else
                        {
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法升级全自动拣货机");
                        }

                    }, () =>
                    {

                    });
                }
            }
            else
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("未解锁科技【自动分拣技术】不能安装设备！");
            }
        }
        else
        {
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("房间不允许安装拣货机或已经安装了全自动拣货机！");
        }
    }

    /// <summary>
    /// Changes only the run status. A room without a picking machine ignores the call.
    /// </summary>
    public void TrySetPickingMachineStatue(int runStatus)
    {
        if (PickingMachine != null)
        {
            PickingMachine.RunStatus = runStatus;
        }
    }

    /// <summary>
    /// Dorm, Empty, Lab, Plant, Warehouse and Weapon rooms may get panels, and other types get a
    /// notice. An allowed room that already has panels gets neither a dialog nor a notice. After
    /// the tech check, confirming charges 50000; on success the flag is set, which shows the panel
    /// icon, with the same 5 percent blueprint roll as the picking machine.
    /// </summary>
    public void TryInstallSolarPower()
    {
        if (RoomType == RoomTypeEnum.Dorm || RoomType == RoomTypeEnum.Empty || RoomType == RoomTypeEnum.Lab || RoomType == RoomTypeEnum.Plant || RoomType == RoomTypeEnum.Warehouse || RoomType == RoomTypeEnum.Weapon)
        {
            if (!IsInstallSolarPower)
            {
                if (MonoSingletonBase<TechTreeManage>.Instance.IsTechUnlocked("太阳能利用"))
                {
                    MessageBox.Show("是否花费50000安装太阳能发电板？", MessageBoxType.ConfirmCancel, () =>
                    {
                        Deal deal = new Deal();
                        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                        deal.DealId = deal.DealDate;
                        deal.DealTotalPrice = -50000;
                        deal.DealType = 2;
                        deal.DealCompany = new Company();
                        deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "新能源有限公司";
                        bool result = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                        if (result)
                        {
                            IsInstallSolarPower = true;
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("安装太阳能发电板完成");
                            if (UnityEngine.Random.Range(0f, 100) < 5)
                            {
                                MonoSingletonBase<PatentManage>.Instance.CreateSpecialPatentBluePrint("13");
                            }
                        }
                        else
                        {
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法安装太阳能发电板");
                        }

                    }, () =>
                    {

                    });
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("未解锁科技【太阳能利用】不能安装太阳能！");
                }
            }
        }
        else
        {
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("房间不允许安装或已经安装了太阳能发电板！");
        }
    }

}
