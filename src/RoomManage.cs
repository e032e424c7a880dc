/*
 * Places rooms on a snapped grid. Awake collects the Land children and builds grid nodes between
 * two corner transforms, and each node is flagged built when a barrier overlaps it. A press starts
 * a drag, either of a new half-transparent room or of an existing one. Update snaps the dragged
 * object to the nearest node and tints it red when blocked, and the release either confirms a paid
 * build through a dialog or commits or reverts a move. Both flows share createingRoomObj,
 * isCreateRooming and isAllowCreate, so a second press before its release replaces the object
 * being dragged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// One candidate cell of the placement grid: its snapped world position, its column and row
/// indices, and whether it is taken.
/// </summary>
[System.Serializable]
public class RoomCreatePos
{
    public Vector2 roomPos;
    public bool isBuilded;
    public int xIndex;
    public int yIndex;
}

/// <summary>
/// Singleton that owns the placement grid, the drag state for creating and moving rooms, and the
/// list of Land objects.
/// </summary>
public class RoomManage : MonoSingletonBase<RoomManage>
{

    public Transform roomGridTrans;
    GameObject roomItemObj;

    public Transform leftDowmTrans;
    public Transform rightUpTrans;
    public Transform landGridTrans;

    /// <summary>
    /// Filled once by InitCreateGrid in column-major order. GetNearsetNode and
    /// TrySetRoomCreateStatus scan it linearly.
    /// </summary>
    List<RoomCreatePos> roomCreateGridList;

    /// <summary>
    /// When set, InitCreateGrid spawns a NodeWall instance under nodeTrans at every grid node.
    /// </summary>
    public bool isCreateNode;

    public GameObject NodeWall;
    public Transform nodeTrans;

    public Transform roomGrid;

    [SerializeField]
    int roomTaskPriority;
    public int RoomTaskPriority { get => roomTaskPriority; set => roomTaskPriority = value; }

    /// <summary>
    /// True between a press and its release. Update only snaps the dragged object while this is
    /// set.
    /// </summary>
    bool isCreateRooming;
    /// <summary>
    /// Set while the build confirmation dialog is open, so OnPointDown ignores new presses until
    /// the player answers.
    /// </summary>
    bool isWaitDialog;
    /// <summary>
    /// Holds either the preview of a new room (OnPointDown) or the existing room being moved
    /// (OnRemoveDown).
    /// </summary>
    GameObject createingRoomObj;
    /// <summary>
    /// Counter appended to new room names. It only grows after a successful payment.
    /// </summary>
    int roomNum;
    /// <summary>
    /// Result of the last barrier check in Update. The release handlers read it to build, destroy,
    /// keep or revert.
    /// </summary>
    bool isAllowCreate;

    /// <summary>
    /// Position of a room when a move starts, restored by OnRemoveUp if the drop spot is blocked.
    /// </summary>
    Vector2 moveRoomPos;



    [SerializeField] List<Land> landList = new List<Land>();

    public List<Land> LandList { get => landList; set => landList = value; }

    private void Awake()
    {
        // Only direct children of landGridTrans are checked. Children without a Land component are
        // skipped.
        foreach(Transform item in landGridTrans)
        {
            if(item.GetComponent<Land>() != null)
            {
                LandList.Add(item.GetComponent<Land>());
            }
        }

        // The grid is built in Awake, so the corner transforms, the physics colliders and the
        // TileMapManage instance must already be usable at this point.
        InitCreateGrid();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public float x_Interval = 1f;
    public float y_Interval = 1f;

    // Update is called once per frame
    void Update()
    {
        // Each frame of a drag, the pointer is converted to world space and the object jumps to
        // the closest grid node rather than following the cursor.
        if (isCreateRooming && createingRoomObj != null)
        {
            Vector2 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RoomCreatePos nearestCreatePos = GetNearsetNode(clickPos);

            // The barrier check and the tint only run when the snap actually moves the object by
            // more than 0.1, so isAllowCreate keeps its last value while the object stays on one
            // node.
            if ((nearestCreatePos.roomPos - (Vector2)createingRoomObj.transform.position).magnitude > 0.1f)
            {
                createingRoomObj.transform.position = nearestCreatePos.roomPos;
                if (CheckIsHasBarrier(nearestCreatePos.roomPos))
                {
                    isAllowCreate = false;
                    // A blocked node gets a half-transparent red overlay. A free node clears the
                    // overlay to fully transparent.
                    createingRoomObj.GetComponent<RoomItem>().pickLinkImg.color = new Color(1, 0, 0, 0.5f);
                }
                else
                {
                    isAllowCreate = true;
                    createingRoomObj.GetComponent<RoomItem>().pickLinkImg.color = new Color(1, 1, 1, 0);
                }
            }
        }
    }


    /// <summary>
    /// Goes through the rooms under roomGridTrans in child order and returns the first match, or
    /// null. searchType 1 checks material boxes, 2 checks product boxes and 3 checks both. numType
    /// 1 needs an item count above zero, and any other numType needs free space below
    /// Accommodation. The position argument plays no part in the choice.
    /// </summary>
    public RoomItem GetNearestRoomByItem(string itemName,Vector3 fromPos,int searchType, int numType)
    {
        foreach(Transform item in roomGridTrans)
        {
            if(item.GetComponent<RoomItem>() != null)
            {
                RoomItem roomItem = item.GetComponent<RoomItem>();
                if (roomItem.RoomType == RoomTypeEnum.Plant)
                {
                    if (searchType == 1 || searchType == 3)
                    {
                        for (int i = 0; i < roomItem.Machine.MaterialCacheBoxList.Count; i++)
                        {
                            if (roomItem.Machine.MaterialCacheBoxList[i].CurrCacheItems.itemName == itemName)
                            {
                                if (numType == 1)
                                {
                                    if (roomItem.Machine.MaterialCacheBoxList[i].CurrCacheItems.itemNum > 0) { return roomItem; }
                                }
                                else
                                {
                                    if (roomItem.Machine.MaterialCacheBoxList[i].CurrCacheItems.itemNum < roomItem.Machine.MaterialCacheBoxList[i].Accommodation){ return roomItem; }
                                }
                            }
                        }
                    }

                    if (searchType == 2 || searchType == 3)
                    {
                        for (int i = 0; i < roomItem.Machine.ProductCacheBoxList.Count; i++)
                        {
                            if (roomItem.Machine.ProductCacheBoxList[i].CurrCacheItems.itemName == itemName)
                            {
                                if (numType == 1)
                                {
                                    if (roomItem.Machine.ProductCacheBoxList[i].CurrCacheItems.itemNum > 0) { return roomItem; }
                                }
                                else
                                {
                                    if (roomItem.Machine.ProductCacheBoxList[i].CurrCacheItems.itemNum < roomItem.Machine.ProductCacheBoxList[i].Accommodation) { return roomItem; }
                                }
                            }
                        }
                    }
                }
                else if (roomItem.RoomType == RoomTypeEnum.Warehouse)
                {
                    // Warehouse boxes already holding the item are matched here whatever the
                    // searchType is.
                    for (int i = 0; i < roomItem.WareHouse.cacheBoxeList.Count; i++)
                    {
                        if (roomItem.WareHouse.cacheBoxeList[i].CurrCacheItems.itemName == itemName)
                        {
                            if(numType == 1)
                            {
                                if (roomItem.WareHouse.cacheBoxeList[i].CurrCacheItems.itemNum > 0) { return roomItem; }
                            }
                            else
                            {
                                if (roomItem.WareHouse.cacheBoxeList[i].CurrCacheItems.itemNum < roomItem.WareHouse.cacheBoxeList[i].Accommodation){ return roomItem; }
                            }
                        }
                    }

                    // If no warehouse box holds the item, and the search is for free space on the
                    // material side, the first empty box is claimed. Its item name is set and its
                    // count is zeroed, so the call changes the warehouse before returning it.
                    for (int i = 0; i < roomItem.WareHouse.cacheBoxeList.Count; i++)
                    {
                        if (searchType == 1 || searchType == 3)
                        {
                            if (numType == 2)
                            {
                                if (roomItem.WareHouse.cacheBoxeList[i].CurrCacheItems.itemName == string.Empty)
                                {
                                    roomItem.WareHouse.cacheBoxeList[i].CurrCacheItems.itemName = itemName;
                                    roomItem.WareHouse.cacheBoxeList[i].CurrCacheItems.itemNum = 0;
                                    return roomItem;
                                }
                            }
                        }
                    }
                }
            }
        }

        return null;
    }
    

    public void InitCreateGrid()
    {
        roomCreateGridList = new List<RoomCreatePos>();
        Vector2 leftDownPos = leftDowmTrans.position;
        Vector2 rightUpPos = rightUpTrans.position;

        // The cast truncates, so a partial cell at the far edge is dropped. For example, corners
        // at x 0 and 10.5 with an interval of 1 give 10 columns, x 0 to 9.
        int xRange = (int)((rightUpPos.x - leftDownPos.x) / x_Interval);
        int yRange = (int)((rightUpPos.y - leftDownPos.y) / y_Interval);

        for (int x = 0; x < xRange; x++)
        {
            for (int y = 0; y < yRange; y++)
            {
                RoomCreatePos roomCreatePos = new RoomCreatePos();
                // Rounding to two decimals keeps the positions stable. The dragged room is snapped
                // to these exact values, and TrySetRoomCreateStatus later compares them with ==.
                roomCreatePos.roomPos = new Vector2((float)Math.Round(leftDownPos.x + x* x_Interval,2), (float)Math.Round(leftDownPos.y + y * y_Interval,2));
                roomCreatePos.isBuilded = false;
                roomCreatePos.xIndex = x;
                roomCreatePos.yIndex = y;
                // The starting built flag comes from the barrier test, so nodes already covered by
                // colliders or by the tile map start as taken.
                roomCreatePos.isBuilded = CheckIsHasBarrier(roomCreatePos.roomPos);
                roomCreateGridList.Add(roomCreatePos);

                if(isCreateNode)
                {
                    GameObject nodeWallObj = Instantiate(NodeWall, roomCreatePos.roomPos, Quaternion.identity);
                    nodeWallObj.transform.SetParent(nodeTrans);
                }
            }
        }
    }

    public bool CheckIsHasBarrier(Vector2 checkPos)
    {
        // The buffer holds three results, so the returned count never goes above 3.
        Collider2D[] hitColliders = new Collider2D[3];

        float radius = 1.6f;

        int hitColliderNum = Physics2D.OverlapCircleNonAlloc(checkPos, radius, hitColliders);
        // One overlapping collider within radius 1.6 is tolerated. Two or more count as blocked.
        if (hitColliderNum > 1)
        {
            return true;
        }

        // Even a spot clear of colliders is blocked when TileMapManage reports it as inside its
        // tile map.
        if (MonoSingletonBase<TileMapManage>.Instance.IsInTileMap(checkPos))
        {
            return true;
        }

        return false;
    }

    public RoomCreatePos GetNearsetNode(Vector2 currPos)
    {
        // Starts at 10000. If the list is empty, or no node is closer than that, a new
        // RoomCreatePos with a zero position and the built flag false is returned instead of a
        // grid node.
        float nearestDist = 10000;
        RoomCreatePos nearestNode = new RoomCreatePos();
        for (int i = 0; i < roomCreateGridList.Count; i++)
        {
            float currDist = (roomCreateGridList[i].roomPos - currPos).magnitude;
            if (currDist < nearestDist)
            {
                nearestDist = currDist;
                nearestNode = roomCreateGridList[i];
            }
        }
        return nearestNode;
    }


    /// <summary>
    /// Updates the first node whose position equals pos under Unity's approximate Vector2 equality.
    /// Returns false and changes nothing when no node matches.
    /// </summary>
    public bool TrySetRoomCreateStatus(Vector2 pos,bool isBuild)
    {
        for(int i = 0; i < roomCreateGridList.Count; i++)
        {
            if(roomCreateGridList[i].roomPos == pos)
            {
                roomCreateGridList[i].isBuilded = isBuild;
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 建造房间，开始按下
    /// </summary>
    public void OnPointDown()
    {
        // While a build confirmation is still open, a new press is ignored.
        if (isWaitDialog)
        {
            return;
        }

        // Camera drag is switched off so the pointer moves the room instead of the map. Both
        // release handlers switch it back on.
        MonoSingletonBase<MapCamera>.Instance.IsMoveCameraByDrag = false;

        isCreateRooming = true;
        // The preview is a child of roomGridTrans, so GetNearestRoomByItem also sees it while it
        // exists. It starts half-transparent and gets the current RoomTaskPriority.
        GameObject newRoom = Instantiate(MonoSingletonBase<GameManage>.Instance.roomItemPrefab,roomGridTrans);
        newRoom.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        newRoom.GetComponent<RoomItem>().TaskPriority = RoomTaskPriority;

        createingRoomObj = newRoom;
    }


    /// <summary>
    /// 建造房间，按键弹起
    /// </summary>
    public void OnPointUp()
    {
        isCreateRooming = false;

        // A blocked drop just discards the preview. Nothing is reserved and nothing is charged.
        if (!isAllowCreate)
        {
            Destroy(createingRoomObj);
        }
        else
        {
            isWaitDialog = true;
            // The node is marked built when the dialog opens, before the player answers or payment
            // is attempted. A failed payment or a cancel frees it again.
            TrySetRoomCreateStatus(createingRoomObj.transform.position, true);
            MessageBox.Show("是否使用" + createingRoomObj.GetComponent<RoomItem>().TryGetBuyMoney(RoomTypeEnum.Empty) + "建设一个房间", MessageBoxType.ConfirmCancel, delegate
            {
                Deal deal = new Deal();
                deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                deal.DealId = deal.DealDate;
                // The total is the negated build cost. The deal id reuses the game date string,
                // and the supplier name gets a random two-character prefix.
                deal.DealTotalPrice = -createingRoomObj.GetComponent<RoomItem>().TryGetBuyMoney(RoomTypeEnum.Empty);
                deal.DealType = 2;
                deal.DealCompany = new Company();
                deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";
                bool result = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                if (result)
                {
                    // On success the real room is created through FactoryInfoPanel at the
                    // preview's position. roomNum is read for the name and then incremented.
                    MonoSingletonBase<FactoryInfoPanel>.Instance.TryAddRoomItem(RoomTypeEnum.Empty, "房间" + roomNum++, string.Empty, createingRoomObj.transform.position, 0, false);
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法建设房间");
                    TrySetRoomCreateStatus(createingRoomObj.transform.position, false);
                }
                // Every outcome of the dialog clears isWaitDialog and destroys the preview, so the
                // next press can start.
                isWaitDialog = false;
                Destroy(createingRoomObj);
            }, delegate { 
                isWaitDialog = false;
                TrySetRoomCreateStatus(createingRoomObj.transform.position, false);
                Destroy(createingRoomObj);
            });
        }

        // Camera drag comes back as soon as the dialog is shown, not when it is answered.
        MonoSingletonBase<MapCamera>.Instance.IsMoveCameraByDrag = true;
    }

    /// <summary>
    /// 移动房间，开始按下
    /// </summary>
    /// <param name="roomItemObj"></param>
    public void OnRemoveDown(GameObject roomItemObj)
    {
        MonoSingletonBase<MapCamera>.Instance.IsMoveCameraByDrag = false;
        // Moving reuses the creation drag state, so Update snaps the existing room the same way it
        // snaps a new preview.
        isCreateRooming = true;
        createingRoomObj = roomItemObj;
        moveRoomPos = createingRoomObj.transform.position;
    }

    /// <summary>
    /// 移动房间，按键弹起
    /// </summary>
    public void OnRemoveUp()
    {
        isCreateRooming = false;

        // A blocked drop puts the room back at its starting position and clears the red overlay.
        if (!isAllowCreate)
        {
            createingRoomObj.transform.position = moveRoomPos;
            createingRoomObj.GetComponent<RoomItem>().pickLinkImg.color = new Color(1, 1, 1, 0);
        }
        else
        {
            createingRoomObj.GetComponent<RoomItem>().pickLinkImg.color = new Color(1, 1, 1, 0);
            // After a valid move, FactoryInfoPanel and TransportCartManage are asked to reset
            // their picked machine.
            MonoSingletonBase<FactoryInfoPanel>.Instance.TryReSetPickMachine();
            MonoSingletonBase<TransportCartManage>.Instance.TryReSetCarStayPickMachine();
        }

        MonoSingletonBase<MapCamera>.Instance.IsMoveCameraByDrag = true;
    }

    
    /// <summary>
    /// 尝试随机获取一个位置
    /// </summary>
    /// <returns></returns>
    public Vector2 TryGetRandomPos()
    {
        // Keeps a 10-unit margin inside the placement area on every side.
        return new Vector2(
            UnityEngine.Random.Range(leftDowmTrans.position.x + 10, rightUpTrans.position.x - 10),
            UnityEngine.Random.Range(leftDowmTrans.position.y + 10, rightUpTrans.position.y - 10)
            );
    }

    /// <summary>
    /// 尝试获取范围之外的位置
    /// </summary>
    /// <returns></returns>
    public Vector2 TryGetUnCreateRangeRandomPos()
    {
        // Picks one edge of the area from a value in 0 to 4. 3 to 4 gives the left edge, 2 to 3
        // the right, 1 to 2 the top and 0 to 1 the bottom. For example, 2.7 gives the right x with
        // a random y. The other coordinate is random along that edge.
        float randomVal = UnityEngine.Random.Range(0f, 4f);

        if (randomVal >= 3)
        {
            return new Vector2(
                 leftDowmTrans.position.x,
                 UnityEngine.Random.Range(leftDowmTrans.position.y, rightUpTrans.position.y)
                 );
        }

        if (randomVal >= 2)
        {
            return new Vector2(
                 rightUpTrans.position.x,
                 UnityEngine.Random.Range(leftDowmTrans.position.y, rightUpTrans.position.y)
                 );
        }

        if (randomVal >= 1)
        {
            return new Vector2(
                 UnityEngine.Random.Range(leftDowmTrans.position.x, rightUpTrans.position.x),
                 rightUpTrans.position.y
                 );
        }

        return new Vector2(
             UnityEngine.Random.Range(leftDowmTrans.position.x, rightUpTrans.position.x),
             leftDowmTrans.position.y
             );
    }

    public void TrySetLand(List<SaveLand> saveLands)
    {
        // With no saved data, every land is unlocked.
        if (saveLands == null || saveLands.Count <= 0)
        {
            for (int i = 0; i < LandList.Count; i++)
            {
                LandList[i].IsLocked = false;
            }
        }
        else
        {
            // Each land takes the lock state of the first saved entry with the same id. Lands with
            // no saved entry keep their current state.
            foreach (var item in LandList)
            {
                for (int i = 0; i < saveLands.Count; i++)
                {
                    if (saveLands[i].landId == item.LandId)
                    {
                        item.IsLocked = saveLands[i].IsLocked;
                        break;
                    }
                }
            }
        }

    }
}
