/*
 * Moves item counts under a per-call weight budget between the room this machine belongs to and
 * the room items found around it, with separate rules for plant, transport-cart and warehouse
 * owners. ReloadpickRoomItems fills pickRoomItems from a 2D circle scan. AutoPickItem then walks
 * the owner's cache boxes and, for each item, works out how many units fit in the remaining
 * weight. It moves those units by changing CurrCacheItems.itemNum on both sides, spawning move
 * animations and a pick flag through GameManage. AutoPickItem only prunes pickRoomItems and never
 * fills it, so a reload must come first.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Attach to a machine GameObject. belongToRoom decides which transfer branch AutoPickItem runs.
/// Without an owner room the scan still works around this object, but no transfers happen.
/// </summary>
public class PickingMachine : MonoBehaviour
{
    /// <summary>
    /// Owner room. Its RoomType selects the branch in AutoPickItem, and its transform is both the
    /// scan center and one end of every move animation. When it is null, ReloadpickRoomItems
    /// centers on this machine instead.
    /// </summary>
    public RoomItem belongToRoom;
    private float radius = 10f; //拾取半径
    /// <summary>
    /// Neighbor rooms within reach, rebuilt only by ReloadpickRoomItems. The warehouse-slot spill
    /// passes use them in list order; every other pass uses a freshly shuffled order.
    /// </summary>
    public List <RoomItem> pickRoomItems = new List<RoomItem>();
    /// <summary>
    /// Scaled by the PatentManage rate at the start of AutoPickItem to give that call's budget.
    /// </summary>
    private float pickWeight = 1000;//一次拾取重量
    private float refreshTime = 5;//每个计时器的时间长度
    private float timer = 0; //摊位计时器
    /// <summary>
    /// Cached from belongToRoom at the start of the matching AutoPickItem branch on every call, and
    /// only read inside that branch.
    /// </summary>
    private Machine machine;
    private WareHouse wareHouse;
    private TransportCart transportCart;

    /// <summary>
    /// Holds the result of the latest GetItemInCacheBoxs call and is replaced for each neighbor
    /// before being walked.
    /// </summary>
    private List<CacheBox> cacheBoxes;
    /// <summary>
    /// Weight already moved in the current plant or warehouse call. It is reset to 0 when those
    /// branches start, so no budget carries over between calls. Cart branches keep their own local
    /// counter.
    /// </summary>
    private float itemCurrWeight;
    private string itemName;

    /// <summary>
    /// Weight of one unit of itemName, looked up through ItemManage again for every box handled.
    /// </summary>
    private float itemWeight;
    /// <summary>
    /// Derived as (budget − weight used) / itemWeight, truncated by the int cast. Example: budget
    /// 1000, used 250, itemWeight 30 gives 750 / 30 = 25.
    /// </summary>
    private int itemNumAccommodate;//可接纳的个数，用于拾取该物品
    /// <summary>
    /// Units still to move for the current box. It is the free space when a box is being filled and
    /// the current count when it is being emptied. It drops by minNum on every step.
    /// </summary>
    private float needItemNum;
    /// <summary>
    /// Set when the current neighbor gave or took at least one unit. It decides whether that
    /// neighbor gets one move animation.
    /// </summary>
    private bool isPickItem;
    /// <summary>
    /// Units moved in a single step: the smallest of the remaining need, the weight allowance, and
    /// what the other box can give or hold.
    /// </summary>
    private float minNum;

    /// <summary>
    /// Scratch name lists for the warehouse slot-labeling pass. Both are cleared when that pass
    /// starts, so they hold only the latest call's names.
    /// </summary>
    private List<string> outCacheList = new List<string>();
    private List<string> currWareHouseList = new List<string>();
    //机器是否开启
    // 0闲置状态 1运行状态 2完全关闭，只能被拆除
    public int RunStatus = 1;

    /// <summary>
    /// Radius of the OverlapCircleAll scan. A new value takes effect only at the next
    /// ReloadpickRoomItems.
    /// </summary>
    public float Radius
    {
        get
        {
            return radius;
        }

        set
        {
            radius = value;
        }
    }

    /// <summary>
    /// Base weight per call. For example, a rate of 1.5 from PatentManage turns 1000 into a budget
    /// of 1500.
    /// </summary>
    public float PickWeight
    {
        get
        {
            return pickWeight;
        }

        set
        {
            pickWeight = value;
        }
    }

    /// <summary>
    /// Hands this machine to MachineRunManage through TryReportPickMachine once, when Unity calls
    /// Start.
    /// </summary>
    void Start()
    {
        //上报
        MonoSingletonBase<MachineRunManage>.Instance.TryReportPickMachine(this);
    }

    /// <summary>
    /// Rebuilds pickRoomItems from scratch. It collects every Collider2D overlapping a circle of
    /// Radius and keeps those tagged "RoomItem" that carry a RoomItem component. The center object
    /// itself is skipped so a room never trades with itself. If nothing overlaps, the list stays
    /// empty and later AutoPickItem calls move nothing.
    /// </summary>
    public void ReloadpickRoomItems()
    {
        pickRoomItems.Clear();
        if (belongToRoom != null)
        {
            // Only objects with a Collider2D can be found. Rooms without one never become
            // neighbors, however close they are.
            Collider2D[] hit = Physics2D.OverlapCircleAll(belongToRoom.transform.position, Radius);

            if (hit.Length > 0)
            {
                for (int i = 0; i < hit.Length; i++)
                {
                    if (hit[i].gameObject.tag == "RoomItem")
                    {
                        // Excludes the owner room, which is always inside its own circle.
                        if (hit[i].gameObject != belongToRoom.gameObject)
                        {
                            if (hit[i].gameObject.GetComponent<RoomItem>() != null)
                            {
                                pickRoomItems.Add(hit[i].gameObject.GetComponent<RoomItem>());
                            }
                        }
                    }
                }
            }
        }
        else 
        {
            // Without an owner room the circle centers on this machine, and only this GameObject
            // is excluded.
            Collider2D[] hit = Physics2D.OverlapCircleAll(transform.position, Radius);

            if (hit.Length > 0)
            {
                for (int i = 0; i < hit.Length; i++)
                {
                    if (hit[i].gameObject.tag == "RoomItem")
                    {
                        if (hit[i].gameObject != this.gameObject)
                        {
                            if (hit[i].gameObject.GetComponent<RoomItem>() != null)
                            {
                                pickRoomItems.Add(hit[i].gameObject.GetComponent<RoomItem>());
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 自动拾取物品
    /// </summary>
    public void AutoPickItem()
    {
        try
        {
            // Any RunStatus other than 1 skips the whole call, including the blueprint roll at the
            // end.
            if (RunStatus == 1)
            {
                // Weight budget for this call: the PatentManage rate times PickWeight, for example
                // 1.2 × 1000 = 1200. Every branch sizes its per-item allowance against it.
                float maxPickWeight = MonoSingletonBase<PatentManage>.Instance.GetSpecialPatentRate(2) * PickWeight;
                // Becomes true once any neighbor transfer happens in this call, and then produces
                // a single pick flag at the end.
                bool isPickItemFinal = false; //防止速度过快一次搬运过多
                if (pickRoomItems != null && pickRoomItems.Count >= 0)
                {
                    // Walks backwards so RemoveAt cannot shift entries that are still unchecked.
                    // Destroyed Unity objects compare equal to null and are dropped here, which
                    // keeps the shuffled indexes below pointing at live rooms.
                    for (int i = pickRoomItems.Count - 1; i >= 0; i--)
                    {
                        if (pickRoomItems[i] == null)
                        {
                            pickRoomItems.RemoveAt(i);
                        }
                    }
                }
                // All transfers need an owner room. Without one, only the blueprint roll below can
                // run.
                if (belongToRoom != null && pickRoomItems != null && pickRoomItems.Count >= 0)
                {
                    // Plant owner with a Machine. The material boxes are refilled from neighbors
                    // first, and then the product boxes are drained to neighbors and to empty
                    // warehouse slots. Both passes share itemCurrWeight, so weight spent on
                    // materials is no longer available for products.
                    if (belongToRoom.RoomType == RoomTypeEnum.Plant && belongToRoom.Machine != null)
                    {
                        machine = belongToRoom.Machine;

                        ///计算拾取重量
                        ///对加工厂来说，优先运送进仓物品至加工厂，再运送出仓物品至周边缓存盒或仓库，至拾取重量满为止
                        itemCurrWeight = 0;
                        ///未填满进仓，寻找进仓对应资源,从PickRoomItem开始
                        for (int i = 0; i < machine.MaterialCacheBoxList.Count; i++)
                        {
                            // A material box is refilled only below its threshold. For example,
                            // Accommodation 100 with InCacheBoxWaringPCT 0.5 triggers below 50
                            // units, and the box is then topped up toward the full 100.
                            if (machine.MaterialCacheBoxList[i].CurrCacheItems.itemNum < machine.MaterialCacheBoxList[i].Accommodation * machine.InCacheBoxWaringPCT)
                            {
                                itemName = machine.MaterialCacheBoxList[i].CurrCacheItems.itemName;
                                itemWeight = MonoSingletonBase<ItemManage>.Instance.TryGetItemWeight(machine.MaterialCacheBoxList[i].CurrCacheItems.itemName);

                                //本次允许取出的物品个数
                                itemNumAccommodate = (int)((maxPickWeight - itemCurrWeight) / itemWeight);

                                needItemNum = machine.MaterialCacheBoxList[i].Accommodation - machine.MaterialCacheBoxList[i].CurrCacheItems.itemNum; //最大容纳量
                                // Builds a fresh random order of neighbor indexes for each box by
                                // sorting on new GUIDs. This keeps the same neighbor from always
                                // being drawn on first.
                                int[] index = new int[pickRoomItems.Count];
                                for (int j = 0; j < index.Length; j++) { index[j] = j; }
                                int[] randomIndex = index.OrderBy(x => Guid.NewGuid()).ToArray();
                                // If not one unit of this item fits in the remaining weight, the
                                // else branch ends the whole material pass. Later boxes are
                                // skipped too, even ones with lighter items.
                                if (itemNumAccommodate > 0)
                                {
                                    for (int j = 0; j < pickRoomItems.Count; j++)
                                    {
                                        // Stops visiting neighbors as soon as the box is full or
                                        // the weight allowance is spent.
                                        if (needItemNum > 0 && itemNumAccommodate > 0)
                                        {
                                            isPickItem = false;
                                            // The boxes returned for arguments 2, 1 serve as
                                            // sources here: each step takes units from their
                                            // CurrCacheItems.itemNum.
                                            cacheBoxes = pickRoomItems[randomIndex[j]].GetItemInCacheBoxs(itemName, 2, 1);
                                            if (cacheBoxes != null && cacheBoxes.Count > 0)
                                            {
                                                for (int k = 0; k < cacheBoxes.Count; k++)
                                                {
                                                    if (needItemNum > 0 && itemNumAccommodate > 0)
                                                    {
                                                        
                                                        // Example: need 40, allowance 25, neighbor box holds
                                                        // 10, so 10 move, leaving need 30 and allowance 15.
                                                        // A next box holding 20 then gives 15, and the
                                                        // allowance reaches 0.
                                                        minNum = Mathf.Min(needItemNum, itemNumAccommodate, cacheBoxes[k].CurrCacheItems.itemNum);
                                                        if(minNum > 0)
                                                        {
                                                            // Both boxes change in the same step, so the total
                                                            // is conserved. itemCurrWeight grows by itemWeight ×
                                                            // minNum, which lowers the allowance computed for
                                                            // the next material box.
                                                            machine.MaterialCacheBoxList[i].CurrCacheItems.itemNum += minNum;
                                                            needItemNum -= minNum;
                                                            itemNumAccommodate -= (int)minNum;

                                                            cacheBoxes[k].CurrCacheItems.itemNum -= minNum;
                                                            itemCurrWeight += itemWeight * minNum;

                                                            isPickItem = true; //防止速度过快一次搬运过多
                                                        }
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                            if (isPickItem)
                                            {
                                                isPickItemFinal = true; //防止速度过快一次搬运过多
                                                // One animation per neighbor that gave anything,
                                                // from neighbor to owner, whatever the number of
                                                // units.
                                                MonoSingletonBase<GameManage>.Instance.CreateMoveItem(itemName, pickRoomItems[randomIndex[j]].transform.position, belongToRoom.transform.position);
                                            }
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }

                        ///出仓超过警戒量时，转移至周边缓存盒，其次转移至仓库空格子
                        for (int i = 0; i < machine.ProductCacheBoxList.Count; i++)
                        {
                            // A product box is drained only above its threshold. For example,
                            // Accommodation 100 with OutCacheBoxWaringPCT 0.8 triggers above 80,
                            // and then every unit in the box is offered.
                            if (machine.ProductCacheBoxList[i].CurrCacheItems.itemNum > machine.ProductCacheBoxList[i].Accommodation * machine.OutCacheBoxWaringPCT)
                            {
                                itemName = machine.ProductCacheBoxList[i].CurrCacheItems.itemName;
                                itemWeight = MonoSingletonBase<ItemManage>.Instance.TryGetItemWeight(machine.ProductCacheBoxList[i].CurrCacheItems.itemName);//单个重量

                                //本次允许取出的物品个数
                                itemNumAccommodate = (int)((maxPickWeight - itemCurrWeight) / itemWeight);

                                needItemNum = machine.ProductCacheBoxList[i].CurrCacheItems.itemNum; //当前临时框能装入的最大值
                                int[] index = new int[pickRoomItems.Count];
                                for (int j = 0; j < index.Length; j++) { index[j] = j; }
                                int[] randomIndex = index.OrderBy(x => Guid.NewGuid()).ToArray();
                                if (itemNumAccommodate > 0)
                                {
                                    for (int j = 0; j < pickRoomItems.Count; j++)
                                    {
                                        if (needItemNum > 0 && itemNumAccommodate > 0)
                                        {
                                            isPickItem = false;
                                            // The boxes returned for arguments 1, 2 serve as
                                            // destinations: their capacity is Accommodation minus
                                            // their current count.
                                            cacheBoxes = pickRoomItems[randomIndex[j]].GetItemInCacheBoxs(itemName, 1, 2);
                                            if (cacheBoxes != null && cacheBoxes.Count > 0)
                                            {
                                                for (int k = 0; k < cacheBoxes.Count; k++)
                                                {
                                                    if (needItemNum > 0 && itemNumAccommodate > 0)
                                                    {
                                                        // Example: 85 units to move, allowance 50, neighbor
                                                        // box of 100 holding 70, so min(85, 50, 30) = 30
                                                        // move.
                                                        minNum = Mathf.Min(needItemNum, itemNumAccommodate, cacheBoxes[k].Accommodation - cacheBoxes[k].CurrCacheItems.itemNum);
                                                        if (minNum > 0)
                                                        {
                                                            machine.ProductCacheBoxList[i].CurrCacheItems.itemNum -= minNum;
                                                            needItemNum -= minNum;
                                                            itemNumAccommodate -= (int)minNum;

                                                            cacheBoxes[k].CurrCacheItems.itemNum += minNum;
                                                            itemCurrWeight += itemWeight * minNum;

                                                            isPickItem = true;//防止速度过快一次搬运过多
                                                        }
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                            if (isPickItem)
                                            {
                                                isPickItemFinal = true;//防止速度过快一次搬运过多
                                                // Animation runs from owner to neighbor, matching
                                                // the direction the units went.
                                                MonoSingletonBase<GameManage>.Instance.CreateMoveItem(itemName, belongToRoom.transform.position, pickRoomItems[randomIndex[j]].transform.position);
                                            }
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // If the allowance is already 0 for this item, the remaining
                                    // product boxes wait for a later call.
                                    break;
                                }

                                /// 超重量退出，未超重量
                                /// 将剩余资源放入周边仓库的空格子
                                if (needItemNum > 0 && itemNumAccommodate > 0)
                                {
                                    // This spill pass walks pickRoomItems in list order, not the
                                    // shuffled order, so earlier warehouses are filled first.
                                    for (int j = 0; j < pickRoomItems.Count; j++)
                                    {
                                        if (needItemNum > 0 && itemNumAccommodate > 0)
                                        {
                                            isPickItem = false;

                                            ///尝试优先转移至仓库
                                            if (pickRoomItems[j] != null && pickRoomItems[j].RoomType == RoomTypeEnum.Warehouse && pickRoomItems[j].WareHouse != null)
                                            {
                                                for (int b = 0; b < pickRoomItems[j].WareHouse.cacheBoxeList.Count; b++)
                                                {
                                                    // Only slots with no item name that accept this item
                                                    // through IsAllowItem are claimed. Claiming writes
                                                    // the name and a zero count before the amount is
                                                    // computed.
                                                    if (pickRoomItems[j].WareHouse.cacheBoxeList[b].CurrCacheItems.itemName == string.Empty
                                                        && pickRoomItems[j].WareHouse.cacheBoxeList[b].IsAllowItem(itemName))
                                                    {
                                                        pickRoomItems[j].WareHouse.cacheBoxeList[b].CurrCacheItems.itemName = itemName;
                                                        pickRoomItems[j].WareHouse.cacheBoxeList[b].CurrCacheItems.itemNum = 0;

                                                        if (needItemNum > 0 && itemNumAccommodate > 0)
                                                        {
                                                            // Example: claimed slot with Accommodation 50, need
                                                            // 30, allowance 40, so 30 move and need reaches 0.
                                                            minNum = Mathf.Min(needItemNum, itemNumAccommodate, pickRoomItems[j].WareHouse.cacheBoxeList[b].Accommodation - pickRoomItems[j].WareHouse.cacheBoxeList[b].CurrCacheItems.itemNum);
                                                            if (minNum > 0)
                                                            {
                                                                machine.ProductCacheBoxList[i].CurrCacheItems.itemNum -= minNum;
                                                                needItemNum -= minNum;
                                                                itemNumAccommodate -= (int)minNum;

                                                                pickRoomItems[j].WareHouse.cacheBoxeList[b].CurrCacheItems.itemNum += minNum;
                                                                itemCurrWeight += itemWeight * minNum;

                                                                isPickItem = true;//防止速度过快一次搬运过多
                                                            }
                                                        }
                                                        else
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                            }

                                            if (isPickItem)
                                            {
                                                isPickItemFinal = true;//防止速度过快一次搬运过多
                                                // One animation per warehouse neighbor that received
                                                // units, from owner to that warehouse.
                                                MonoSingletonBase<GameManage>.Instance.CreateMoveItem(itemName, belongToRoom.transform.position, pickRoomItems[j].transform.position);
                                            }
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else if (belongToRoom.RoomType == RoomTypeEnum.TransportCart)
                    {
                        transportCart = belongToRoom.GetComponent<TransportCart>();
                        /// 超重量退出，未超重量
                        float cartCurrWeight = 0;
                        if (transportCart.TransportCartUse == 1)
                        {
                            ///出仓运输车，将车内物品转移至周边缓存盒，其次转移至仓库空格子
                            for (int j = 0; j < transportCart.wareHouse.cacheBoxeList.Count; j++)
                            {
                                // Only named cart boxes that still hold units are unloaded, and
                                // all of their units are offered.
                                if (transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemName != string.Empty && transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemNum > 0)
                                {
                                    itemName = transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemName;
                                    itemWeight = MonoSingletonBase<ItemManage>.Instance.TryGetItemWeight(transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemName);

                                    //本次允许取出的物品个数
                                    itemNumAccommodate = (int)((maxPickWeight - cartCurrWeight) / itemWeight);

                                    needItemNum = transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemNum; //最大容纳量
                                    int[] index = new int[pickRoomItems.Count];
                                    for (int j1 = 0; j1 < index.Length; j1++) { index[j1] = j1; }
                                    int[] randomIndex = index.OrderBy(x => Guid.NewGuid()).ToArray();
                                    if (itemNumAccommodate > 0)
                                    {
                                        for (int j1 = 0; j1 < pickRoomItems.Count; j1++)
                                        {
                                            if (needItemNum > 0 && itemNumAccommodate > 0)
                                            {
                                                isPickItem = false;
                                                // Neighbor boxes for arguments 1, 2 are
                                                // destinations, as in the plant product pass.
                                                cacheBoxes = pickRoomItems[randomIndex[j1]].GetItemInCacheBoxs(itemName, 1, 2);

                                                if (cacheBoxes != null && cacheBoxes.Count > 0)
                                                {
                                                    for (int k1 = 0; k1 < cacheBoxes.Count; k1++)
                                                    {
                                                        if (needItemNum > 0 && itemNumAccommodate > 0)
                                                        {
                                                            // Example: cart box holds 12, allowance 20, neighbor
                                                            // box has 5 free, so 5 move, and the next neighbor
                                                            // can take the remaining 7.
                                                            minNum = Mathf.Min(needItemNum, itemNumAccommodate, cacheBoxes[k1].Accommodation - cacheBoxes[k1].CurrCacheItems.itemNum);
                                                            if (minNum > 0)
                                                            {
                                                                transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemNum -= minNum;
                                                                needItemNum -= minNum;
                                                                itemNumAccommodate -= (int)minNum;

                                                                cacheBoxes[k1].CurrCacheItems.itemNum += minNum;
                                                                cartCurrWeight += itemWeight * minNum;

                                                                isPickItem = true; //防止速度过快一次搬运过多
                                                            }
                                                        }
                                                        else
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                                if (isPickItem)
                                                {
                                                    isPickItemFinal = true; //防止速度过快一次搬运过多
                                                    MonoSingletonBase<GameManage>.Instance.CreateMoveItem(itemName, belongToRoom.transform.position, pickRoomItems[randomIndex[j1]].transform.position);
                                                }
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // If even one unit is too heavy for the remaining budget,
                                        // unloading stops for every later cart box.
                                        break;
                                    }

                                    ///未超重量，将剩余资源放入周边仓库的空格子
                                    if (itemNumAccommodate > 0)//无法放下退出
                                    {
                                        // Walks neighbors in list order and uses only those that
                                        // are warehouses with a WareHouse component.
                                        for (int j1 = 0; j1 < pickRoomItems.Count; j1++)
                                        {
                                            if (needItemNum > 0 && itemNumAccommodate > 0)
                                            {
                                                isPickItem = false;
                                                ///未超重量，尝试优先转移至仓库
                                                if (pickRoomItems[j1] != null && pickRoomItems[j1].RoomType == RoomTypeEnum.Warehouse && pickRoomItems[j1].WareHouse != null)
                                                {
                                                    for (int b = 0; b < pickRoomItems[j1].WareHouse.cacheBoxeList.Count; b++)
                                                    {
                                                        // Same claiming rule as the plant spill: an unnamed
                                                        // slot that allows the item gets the name and a zero
                                                        // count first.
                                                        if (pickRoomItems[j1].WareHouse.cacheBoxeList[b].CurrCacheItems.itemName == string.Empty
                                                            && pickRoomItems[j1].WareHouse.cacheBoxeList[b].IsAllowItem(itemName))
                                                        {
                                                            pickRoomItems[j1].WareHouse.cacheBoxeList[b].CurrCacheItems.itemName = itemName;
                                                            pickRoomItems[j1].WareHouse.cacheBoxeList[b].CurrCacheItems.itemNum = 0;

                                                            if (needItemNum > 0 && itemNumAccommodate > 0)
                                                            {
                                                                minNum = Mathf.Min(needItemNum, itemNumAccommodate, pickRoomItems[j1].WareHouse.cacheBoxeList[b].Accommodation - pickRoomItems[j1].WareHouse.cacheBoxeList[b].CurrCacheItems.itemNum);
                                                                if (minNum > 0)
                                                                {
                                                                    transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemNum -= minNum;
                                                                    needItemNum -= minNum;
                                                                    itemNumAccommodate -= (int)minNum;

                                                                    pickRoomItems[j1].WareHouse.cacheBoxeList[b].CurrCacheItems.itemNum += minNum;
                                                                    cartCurrWeight += itemWeight * minNum;

                                                                    isPickItem = true;//防止速度过快一次搬运过多
                                                                }
                                                            }
                                                            else
                                                            {
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }

                                                if (isPickItem)
                                                {
                                                    isPickItemFinal = true; //防止速度过快一次搬运过多
                                                    MonoSingletonBase<GameManage>.Instance.CreateMoveItem(itemName, belongToRoom.transform.position, pickRoomItems[j1].transform.position);
                                                }
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Once the weight allowance is gone, the remaining cart
                                        // boxes are left for a later call.
                                        break;
                                    }
                                }
                            }
                        }
                        else if (transportCart.TransportCartUse == 2)
                        {
                            ///入仓运输车，从周边缓存盒拾取物品至车内
                            for (int j = 0; j < transportCart.wareHouse.cacheBoxeList.Count; j++)
                            {
                                // Only named boxes with free space are loaded. The need is that
                                // free space; for example, capacity 60 holding 45 gives 15.
                                if (transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemName != string.Empty && transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemNum < transportCart.wareHouse.cacheBoxeList[j].Accommodation)
                                {
                                    itemName = transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemName;
                                    itemWeight = MonoSingletonBase<ItemManage>.Instance.TryGetItemWeight(transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemName);

                                    //本次允许取出的物品个数
                                    itemNumAccommodate = (int)((maxPickWeight - cartCurrWeight) / itemWeight);

                                    needItemNum = transportCart.wareHouse.cacheBoxeList[j].Accommodation - transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemNum; //最大容纳量
                                    int[] index = new int[pickRoomItems.Count];
                                    for (int j1 = 0; j1 < index.Length; j1++) { index[j1] = j1; }
                                    int[] randomIndex = index.OrderBy(x => Guid.NewGuid()).ToArray();
                                    if (itemNumAccommodate > 0)
                                    {
                                        for (int j1 = 0; j1 < pickRoomItems.Count; j1++)
                                        {
                                            if (needItemNum > 0 && itemNumAccommodate > 0)
                                            {
                                                isPickItem = false;
                                                // Neighbor boxes for arguments 2, 1 are sources
                                                // here, as in the plant material pass.
                                                cacheBoxes = pickRoomItems[randomIndex[j1]].GetItemInCacheBoxs(itemName, 2, 1);

                                                if (cacheBoxes != null && cacheBoxes.Count > 0)
                                                {
                                                    for (int k1 = 0; k1 < cacheBoxes.Count; k1++)
                                                    {
                                                        if (needItemNum > 0 && itemNumAccommodate > 0)
                                                        {
                                                           // Example: need 15, allowance 100, neighbor box
                                                           // holds 8, so 8 move and the cart box still needs 7.
                                                           minNum = Mathf.Min(needItemNum, itemNumAccommodate, cacheBoxes[k1].CurrCacheItems.itemNum);
                                                            if(minNum > 0)
                                                            {
                                                                transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemNum += minNum;
                                                                needItemNum -= minNum;
                                                                itemNumAccommodate -= (int)minNum;

                                                                cacheBoxes[k1].CurrCacheItems.itemNum -= minNum;
                                                                cartCurrWeight += itemWeight * minNum;

                                                                isPickItem = true; //防止速度过快一次搬运过多
                                                            }
                                                        }
                                                        else
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }

                                                if (isPickItem)
                                                {
                                                    isPickItemFinal = true; //防止速度过快一次搬运过多
                                                    // One animation per neighbor that gave units, from
                                                    // that neighbor to the cart.
                                                    MonoSingletonBase<GameManage>.Instance.CreateMoveItem(itemName, pickRoomItems[randomIndex[j1]].transform.position, belongToRoom.transform.position);
                                                }
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if (belongToRoom.RoomType == RoomTypeEnum.Warehouse)
                    {
                        wareHouse = belongToRoom.WareHouse;
                        ///计算拾取重量
                        ///仓库物品转移至周边缓存盒
                        itemCurrWeight = 0;
                        for (int i = 0; i < wareHouse.cacheBoxeList.Count; i++)
                        {
                            // Each slot is considered only while some budget remains; otherwise
                            // the push pass ends.
                            if (maxPickWeight - itemCurrWeight > 0)
                            {
                                if (wareHouse.cacheBoxeList[i].CurrCacheItems.itemName != string.Empty && wareHouse.cacheBoxeList[i].CurrCacheItems.itemNum > 0)
                                {
                                    itemName = wareHouse.cacheBoxeList[i].CurrCacheItems.itemName;
                                    itemWeight = MonoSingletonBase<ItemManage>.Instance.TryGetItemWeight(wareHouse.cacheBoxeList[i].CurrCacheItems.itemName);

                                    //本次允许取出的物品个数
                                    itemNumAccommodate = (int)((maxPickWeight - itemCurrWeight) / itemWeight);

                                    needItemNum = wareHouse.cacheBoxeList[i].CurrCacheItems.itemNum; //最大容纳量
                                    int[] index = new int[pickRoomItems.Count];
                                    for (int j = 0; j < index.Length; j++) { index[j] = j; }
                                    int[] randomIndex = index.OrderBy(x => Guid.NewGuid()).ToArray();
                                    if (itemNumAccommodate > 0)
                                    {
                                        for (int j = 0; j < pickRoomItems.Count; j++)
                                        {
                                            if (needItemNum > 0 && itemNumAccommodate > 0)
                                            {
                                                isPickItem = false;
                                                
                                                // Only this branch passes the extra list and flag to
                                                // GetItemInCacheBoxs. The boxes returned here are
                                                // destinations, filled up to their free space.
                                                cacheBoxes = pickRoomItems[randomIndex[j]].GetItemInCacheBoxs(itemName, 1, 2, new List<string> { "Warehouse" }, true);

                                                if (cacheBoxes != null && cacheBoxes.Count > 0)
                                                {
                                                    for (int k = 0; k < cacheBoxes.Count; k++)
                                                    {
                                                        if (needItemNum > 0 && itemNumAccommodate > 0)
                                                        {
                                                            // Example: slot holds 40, allowance 25, neighbor box
                                                            // has 30 free, so 25 move and the allowance is
                                                            // spent.
                                                            minNum = Mathf.Min(needItemNum, itemNumAccommodate, cacheBoxes[k].Accommodation - cacheBoxes[k].CurrCacheItems.itemNum);
                                                            if (minNum > 0)
                                                            {
                                                                wareHouse.cacheBoxeList[i].CurrCacheItems.itemNum -= minNum;
                                                                needItemNum -= minNum;
                                                                itemNumAccommodate -= (int)minNum;

                                                                cacheBoxes[k].CurrCacheItems.itemNum += minNum;
                                                                itemCurrWeight += itemWeight * minNum;

                                                                isPickItem = true; //防止速度过快一次搬运过多
                                                            }
                                                        }
                                                        else
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                                if (isPickItem)
                                                {
                                                    isPickItemFinal = true; //防止速度过快一次搬运过多
                                                    // Animation from warehouse to the neighbor that
                                                    // received units.
                                                    MonoSingletonBase<GameManage>.Instance.CreateMoveItem(itemName, belongToRoom.transform.position, pickRoomItems[randomIndex[j]].transform.position);
                                                }
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A slot whose item is too heavy for the remaining weight
                                        // ends this pass, including any slots after it.
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }

                        }

                        ///超重量退出，未超重量，未填满的格子从周边缓存盒补足
                        for (int i = 0; i < wareHouse.cacheBoxeList.Count; i++)
                        {
                            // Refill pass: it runs with whatever weight the push pass left over.
                            if (maxPickWeight - itemCurrWeight > 0)
                            {
                                // Only named slots below capacity are refilled. The need is their
                                // free space; for example, 50 capacity holding 35 needs 15.
                                if (wareHouse.cacheBoxeList[i].CurrCacheItems.itemName != string.Empty && wareHouse.cacheBoxeList[i].CurrCacheItems.itemNum < wareHouse.cacheBoxeList[i].Accommodation) 
                                {
                                    itemName = wareHouse.cacheBoxeList[i].CurrCacheItems.itemName;
                                    itemWeight = MonoSingletonBase<ItemManage>.Instance.TryGetItemWeight(wareHouse.cacheBoxeList[i].CurrCacheItems.itemName);//单个重量

                                    //本次允许取出的物品个数
                                    itemNumAccommodate = (int)((maxPickWeight - itemCurrWeight) / itemWeight);

                                    needItemNum = wareHouse.cacheBoxeList[i].Accommodation - wareHouse.cacheBoxeList[i].CurrCacheItems.itemNum;
                                    int[] index = new int[pickRoomItems.Count];
                                    for (int j = 0; j < index.Length; j++) { index[j] = j; }
                                    int[] randomIndex = index.OrderBy(x => Guid.NewGuid()).ToArray();
                                    if (itemNumAccommodate > 0)
                                    {
                                        for (int j = 0; j < pickRoomItems.Count; j++)
                                        {
                                            if (needItemNum > 0 && itemNumAccommodate > 0)
                                            {
                                                isPickItem = false;
                                                // With arguments 2, 1 and the same extra list and
                                                // flag, the returned boxes are sources.
                                                cacheBoxes = pickRoomItems[randomIndex[j]].GetItemInCacheBoxs(itemName, 2, 1, new List<string> { "Warehouse" }, true);
                                                if (cacheBoxes != null && cacheBoxes.Count > 0)
                                                {
                                                    for (int k = 0; k < cacheBoxes.Count; k++)
                                                    {
                                                        if (needItemNum > 0 && itemNumAccommodate > 0)
                                                        {
                                                            // Example: need 15, allowance 40, neighbor box holds
                                                            // 9, so 9 move and the next neighbor may supply the
                                                            // remaining 6.
                                                            minNum = Mathf.Min(needItemNum, itemNumAccommodate, cacheBoxes[k].CurrCacheItems.itemNum);
                                                            if (minNum > 0)
                                                            {
                                                                wareHouse.cacheBoxeList[i].CurrCacheItems.itemNum += minNum;
                                                                needItemNum -= minNum;
                                                                itemNumAccommodate -= (int)minNum;

                                                                cacheBoxes[k].CurrCacheItems.itemNum -= minNum;
                                                                itemCurrWeight += itemWeight * minNum;

                                                                isPickItem = true;//防止速度过快一次搬运过多
                                                            }
                                                        }
                                                        else
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                                if (isPickItem)
                                                {
                                                    isPickItemFinal = true;//防止速度过快一次搬运过多
                                                    // Animation from the neighbor that gave units to the
                                                    // warehouse.
                                                    MonoSingletonBase<GameManage>.Instance.CreateMoveItem(itemName, pickRoomItems[randomIndex[j]].transform.position, belongToRoom.transform.position);
                                                }
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }


                        ///超重量退出，未超重量
                        ///周边出仓中仓库尚无未满格子的物品，为其分配仓库空格子
                        if (maxPickWeight - itemCurrWeight > 0) 
                        {
                            outCacheList.Clear();
                            currWareHouseList.Clear();
                            for (int j = 0; j < pickRoomItems.Count; j++) ///获取Pick周边全部出仓
                            {
                                // Each neighbor is queried with an empty item name, and the item
                                // names of the returned boxes are gathered without duplicates.
                                cacheBoxes = pickRoomItems[j].GetItemInCacheBoxs( string.Empty, 2, 1, new List<string> { "Warehouse" }, true);
                                for (int j1 = 0; j1 < cacheBoxes.Count; j1++)
                                {
                                    if (!outCacheList.Contains(cacheBoxes[j1].CurrCacheItems.itemName))
                                    {
                                        outCacheList.Add(cacheBoxes[j1].CurrCacheItems.itemName);
                                    }
                                }
                            }
                            // Gathers, without duplicates, the names of this warehouse's named
                            // slots that still have free space.
                            for (int j = 0; j < wareHouse.cacheBoxeList.Count; j++) ///获取仓库全部进仓
                            {
                                if (wareHouse.cacheBoxeList[j].CurrCacheItems.itemName != string.Empty && wareHouse.cacheBoxeList[j].CurrCacheItems.itemNum < wareHouse.cacheBoxeList[j].Accommodation && !currWareHouseList.Contains(wareHouse.cacheBoxeList[j].CurrCacheItems.itemName))
                                {
                                    currWareHouseList.Add(wareHouse.cacheBoxeList[j].CurrCacheItems.itemName);
                                }
                            }
                            // Walks backwards so RemoveAt does not skip entries. Names that
                            // already have an open slot are removed, leaving only items with
                            // nowhere to go.
                            for (int j = outCacheList.Count - 1; j >= 0; j--) ///去除Pick周边全部出仓中已存在的物品
                            {
                                for (int j1 = 0; j1 < currWareHouseList.Count; j1++)
                                {
                                    if (outCacheList[j] == currWareHouseList[j1])
                                    {
                                        outCacheList.RemoveAt(j);
                                        break;
                                    }
                                }
                            }

                            // Each remaining name claims at most the first empty slot that allows
                            // it. Only the name is written and the count is left as it is. Once
                            // named, the slot can match the refill pass on a later call. Names
                            // with no allowed empty slot stay unassigned.
                            for (int j = 0; j < outCacheList.Count;j++) /// 查找空格子进行资源放入，查找不来，则退出。
                            {
                                for (int d = 0; d < wareHouse.cacheBoxeList.Count; d++)
                                {
                                    if (wareHouse.cacheBoxeList[d].CurrCacheItems.itemName == string.Empty && wareHouse.cacheBoxeList[d].IsAllowItem(outCacheList[j]))
                                    {
                                        wareHouse.cacheBoxeList[d].CurrCacheItems.itemName = outCacheList[j];
                                        break;
                                    }    
                                }
                            }
                            
                        }
                    }
                }

                if (isPickItemFinal) //显示拾取标志
                {
                    // Shown once at the owner's position, however many transfers happened.
                    MonoSingletonBase<GameManage>.Instance.CreatePickMachineFlagItem(belongToRoom.transform.position);
                }

                // Independent of any transfer: a roll below 0.1 out of 100 means about one call in
                // a thousand creates a blueprint through PatentManage.
                if (UnityEngine.Random.Range(0f, 100f) < 0.1f)
                {
                    MonoSingletonBase<PatentManage>.Instance.CreateSpecialPatentBluePrint("14");
                }
            }
        }
        finally
        { 
            
        }
   
    }
}
