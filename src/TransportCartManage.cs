/*
 * Creates, restores and tracks the delivery carts parented under GameManage.transportCartTrans,
 * and owns the shared parking slots and the task priorities for incoming and outgoing carts. A new
 * cart gets a free slot from TryGetStayPos, falling back to slot 0. Its cache boxes are sized for
 * large orders and then filled from the deal items, all before the cart's own Start runs.
 * Restoring from a save copies back the saved fields and marks the cart IsReStar, so its Start
 * resumes instead of starting over. Slot lock and picking-machine state are saved and loaded
 * through TryGetCarStays and TrySetCarStays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//运输车生成管理
public class TransportCartManage : MonoSingletonBase<TransportCartManage>
{
    public Transform[] startEndTrans;//起始点
    public Transform[] stayTrans;//停车点

    [SerializeField] private int inTaskPriority = 4;// 进货车规划的优先级
    public int InTaskPriority { get => inTaskPriority; set => inTaskPriority = value; }

    [SerializeField] private int outTaskPriority = 5;// 出货的优先级
    public int OutTaskPriority { get => outTaskPriority; set => outTaskPriority = value; }
    /// <summary> 交易规则设置运输车仓库，应该传入count值对应的数字 </summary>
    public void SetTransportCartWareHouse(TransportCart transportCart, int transportCartUse, List<DealItem> dealItems)
    {


        // Incoming: each item with Num above 0 is poured into the empty boxes in order, filling
        // each to its Accommodation until the rest fits. For example, 1200 with capacity 500 fills
        // three boxes with 500, 500 and 200. Named boxes are skipped, and any amount left after
        // the last empty box is not placed.
        if (transportCartUse == 1)
        {
            for (int i = 0; i < dealItems.Count; i++)
            {
                if (dealItems[i].Num > 0)
                {
                    int number = dealItems[i].Num;
                    for (int j = 0; j < transportCart.wareHouse.cacheBoxeList.Count; j++)
                    {
                        // Type and IsReport are reset on every box the loop passes over, not only
                        // on the one it fills.
                        transportCart.wareHouse.cacheBoxeList[j].CacheBoxType = 2;
                        transportCart.wareHouse.cacheBoxeList[j].IsReport = false;
                        if (transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemName == string.Empty)
                        {
                            transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemName = dealItems[i].Item;
                            if (transportCart.wareHouse.cacheBoxeList[j].Accommodation >= number)
                            {
                                transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemNum = number;
                                break;
                            }
                            else
                            {
                                transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemNum = transportCart.wareHouse.cacheBoxeList[j].Accommodation;
                                number -= (int)transportCart.wareHouse.cacheBoxeList[j].Accommodation;
                            }
                        }
                    }
                }
            }
        }
        else if (transportCartUse == 2)
        {
            for (int i = 0; i < dealItems.Count; i++)
            {
                if (dealItems[i].Num > 0)
                {
                    int number = dealItems[i].Num;
                    for (int j = 0; j < transportCart.wareHouse.cacheBoxeList.Count; j++)
                    {
                        transportCart.wareHouse.cacheBoxeList[j].CacheBoxType = 1;
                        transportCart.wareHouse.cacheBoxeList[j].IsReport = false;
                        if (transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemName == string.Empty)
                        {
                            transportCart.wareHouse.cacheBoxeList[j].CurrCacheItems.itemName = dealItems[i].Item;
                            if (transportCart.wareHouse.cacheBoxeList[j].Accommodation >= number)
                            {
                                // Outgoing boxes stay empty, and the amount to ship becomes the
                                // box's Accommodation, which is the target the cart's fill check
                                // works toward. A share larger than the box leaves its capacity
                                // unchanged and carries the rest on to the next box.
                                transportCart.wareHouse.cacheBoxeList[j].Accommodation = number;
                                break;
                            }
                            else
                            {
                                number -= (int)transportCart.wareHouse.cacheBoxeList[j].Accommodation;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary> 规划开启一辆新的运输车</summary>
    public void CreateTransportCart(OrderShowItem orderShowItem, int transportCartUse)
    {
        // No cart is created for an order without deal items.
        if (orderShowItem.OrderDeal.DealItems != null)
        {
            // The slot is chosen before the new cart exists, so the new cart is not counted among
            // current carts.
            int stayPos = TryGetStayPos();
            // The cart is parented under transportCartTrans, which is where GetCurrTransportCarts
            // and the slot search look for carts.
            GameObject cartObj = Instantiate(MonoSingletonBase<GameManage>.Instance.transportCartPrefab, MonoSingletonBase<GameManage>.Instance.transportCartTrans);
            TransportCart transportCart = cartObj.GetComponent<TransportCart>();
            Deal orderDeal = orderShowItem.OrderDeal;
            string useStr = transportCartUse == 1 ? "进货" : "出货";
            cartObj.GetComponent<RoomItem>().RoomName = "[" + useStr + "]运输车";
            // Priority comes from the current incoming or outgoing setting; TrySetCarTaskPriority
            // can change it later for carts already running.
            cartObj.GetComponent<RoomItem>().TaskPriority = transportCartUse == 1 ? InTaskPriority : OutTaskPriority;
            transportCart.OrderShowItem = orderShowItem;     // 设置关联订单
            transportCart.startEndTrans = startEndTrans;
            transportCart.StayTrans = stayTrans;
            //设置停车位
            if (stayPos >= 0 && stayPos < stayTrans.Length)
            {
                transportCart.thisStayPos = stayTrans[stayPos].position;
                transportCart.thisStayTrans = stayTrans[stayPos];
            }
            else//获取空闲车位失败，第一个车位
            {
                transportCart.thisStayPos = stayTrans[0].position;
                transportCart.thisStayTrans = stayTrans[0];
            }
            // Set before the boxes are filled; SetTransportCartWareHouse sets the same box types
            // again.
            transportCart.TransportCartUse = transportCartUse;

            //超大单，哪怕是现货交易也单独给仓库的数量
            if (orderDeal.TryGetNum() > 5000f || orderDeal.DealItems.Count > 10)
            {
                // Large orders raise every box's capacity to 500 per started 5000: a total of
                // 12000 gives (int)(2.4) + 1 = 3, so 1500 per box. More than 10 items with a small
                // total still gives 500.
                int currNum = (int)(orderDeal.TryGetNum() / 5000f) + 1;
                for (int i = 0; i < transportCart.wareHouse.cacheBoxeList.Count; i++)
                {
                    transportCart.wareHouse.cacheBoxeList[i].Accommodation = currNum * 500;
                }
            }
            SetTransportCartWareHouse(transportCart, transportCartUse, orderDeal.DealItems);

            //如果是进货单，移除订单
            if (transportCartUse == 1)
            {
                // Only incoming orders leave the order list here; an outgoing order stays linked
                // to the cart, which finishes it when it drives off.
                MonoSingletonBase<TradeManage>.Instance.RemoveOrder(orderShowItem);
            }
        }
    }

    /// <summary> 规划开启一辆新的运输车</summary>
    public void CreateTransportCart(SaveTransportCart saveTransportCart)
    {
        // Rebuilds a saved cart; unlike a new cart it gets no slot search, no large-order sizing
        // and no order removal.
        GameObject cartObj = Instantiate(MonoSingletonBase<GameManage>.Instance.transportCartPrefab, MonoSingletonBase<GameManage>.Instance.transportCartTrans);
        TransportCart transportCart = cartObj.GetComponent<TransportCart>();
        string useStr = saveTransportCart.transportCartUse == 1 ? "进货" : "出货";
        cartObj.GetComponent<RoomItem>().RoomName = "[" + useStr + "]运输车";
        cartObj.GetComponent<RoomItem>().TaskPriority = saveTransportCart.transportCartUse == 1 ? InTaskPriority : OutTaskPriority;
        //设置参数
        transportCart.startEndTrans = startEndTrans;
        transportCart.StayTrans = stayTrans;
        // The saved position is matched to a slot within 0.1 units; with no match thisStayTrans
        // stays unassigned and the CarStatus setter leaves picking machines alone.
        transportCart.thisStayPos = saveTransportCart.stayPos.GetPos();
        for (int i = 0; i < stayTrans.Length; i++)
        {
            if ((transportCart.thisStayPos - stayTrans[i].position).magnitude < 0.1f)
            {
                transportCart.thisStayTrans = stayTrans[i];
                break;
            }
        }
        // Setting the use also overwrites the box types, which the saved cacheBoxType values
        // restore further down.
        transportCart.TransportCartUse = saveTransportCart.transportCartUse;
        transportCart.CarName = saveTransportCart.carName;
        transportCart.CurrMoveSpeed = saveTransportCart.currMoveSpeed;
        // These setters run their side effects: IsAllowCheck true marks named boxes as reporting
        // before the saved boxes are copied, and CarStatus binds the slot's PickingMachine.
        transportCart.IsAllowCheck = saveTransportCart.isAllowCheck;
        transportCart.IsTaskGoing = saveTransportCart.isTaskGoing;
        transportCart.CarStatus = saveTransportCart.carStatus;
        cartObj.transform.position = new Vector3(saveTransportCart.carPos.x, saveTransportCart.carPos.y, saveTransportCart.carPos.z);
        // Start runs after this method returns, so the cart sees IsReStar and resumes instead of
        // placing itself at the entry.
        transportCart.IsReStar = true;

        // The order is found through the ObjGuid on each listed order; if none matches, the cart
        // keeps no order and finishes none.
        if (saveTransportCart.orderShowItemGUID != string.Empty)
        {
            List<OrderShowItem> orderList = MonoSingletonBase<TradeManage>.Instance.OrderList;
            for (int i = 0; i < orderList.Count; i++)
            {
                if (orderList[i].GetComponent<ObjGuid>() != null && orderList[i].GetComponent<ObjGuid>().gameGuid == saveTransportCart.orderShowItemGUID)
                {
                    transportCart.OrderShowItem = orderList[i];
                    break;
                }
            }
        }

        //设置CacheBoxs缓存箱
        for (int i = 0; i < saveTransportCart.wareHouse.cacheBoxeList.Count; i++)
        {
            SaveCacheBox saveCacheBox = saveTransportCart.wareHouse.cacheBoxeList[i];
            CacheBox cacheBox = transportCart.wareHouse.cacheBoxeList[i];
            cacheBox.Accommodation = saveCacheBox.accommodation;
            cacheBox.AppointNum = saveCacheBox.appointNum;
            cacheBox.CacheBoxType = saveCacheBox.cacheBoxType;
            cacheBox.ChangeItemName = saveCacheBox.changeItemName;
            cacheBox.CurrCacheItems = saveCacheBox.currCacheItems;
            cacheBox.IsReport = saveCacheBox.isReport;
            cacheBox.IsShowPanel = saveCacheBox.isShowPanel;
        }
    }

    /// <summary> 规划开启一辆新的运输车</summary>
    public void CreateTransportCartSpecial(List<DealItem> dealItems, int transportCartUse, string specialCartName)
    {
        // Works like the order-based version, but with no linked order, the given name in the
        // label, and no order removed.
        if (dealItems != null)
        {
            int stayPos = TryGetStayPos();
            GameObject cartObj = Instantiate(MonoSingletonBase<GameManage>.Instance.transportCartPrefab, MonoSingletonBase<GameManage>.Instance.transportCartTrans);
            TransportCart transportCart = cartObj.GetComponent<TransportCart>();
            cartObj.GetComponent<RoomItem>().RoomName = "[" + specialCartName + "]运输车";
            cartObj.GetComponent<RoomItem>().TaskPriority = transportCartUse == 1 ? InTaskPriority : OutTaskPriority;
            transportCart.startEndTrans = startEndTrans;
            transportCart.StayTrans = stayTrans;
            transportCart.TransportCartUse = transportCartUse;

            //设置停车位
            if (stayPos >= 0 && stayPos < stayTrans.Length)
            {
                transportCart.thisStayPos = stayTrans[stayPos].position;
                transportCart.thisStayTrans = stayTrans[stayPos];
            }
            else//获取空闲车位失败，第一个车位
            {
                transportCart.thisStayPos = stayTrans[0].position;
                transportCart.thisStayTrans = stayTrans[0];
            }
            float totalNumber = 0;
            for (int i = 0; i < dealItems.Count; i++)
            {
                // Summing Num gives the total that decides the large-order sizing below.
                totalNumber += dealItems[i].Num;
            }

            //超大单，哪怕是现货交易也单独给仓库的数量
            if (totalNumber > 5000f || dealItems.Count > 10)
            {
                int currNum = (int)(totalNumber / 5000f) + 1;
                for (int i = 0; i < transportCart.wareHouse.cacheBoxeList.Count; i++)
                {
                    transportCart.wareHouse.cacheBoxeList[i].Accommodation = currNum * 500;
                }
            }
            SetTransportCartWareHouse(transportCart, transportCartUse, dealItems);
        }
    }
    /// <summary> 获取当前场景里面存在的运输车 </summary>
    public List<TransportCart> GetCurrTransportCarts()
    {
        List<TransportCart> transportCarts = new List<TransportCart>();
        // Only direct children are checked, and carts already leaving are included.
        foreach (Transform cartTrans in MonoSingletonBase<GameManage>.Instance.transportCartTrans)
        {
            if (cartTrans.GetComponent<TransportCart>() != null)
            {
                transportCarts.Add(cartTrans.GetComponent<TransportCart>());
            }
        }
        return transportCarts;
    }
    /// <summary> 通过订单获取运输车 </summary>
    public TransportCart GetCurrTransportCartsByOrder(OrderShowItem orderShowItem)
    {
        // Returns the first cart linked to the order, or null.
        foreach (Transform cartTrans in MonoSingletonBase<GameManage>.Instance.transportCartTrans)
        {
            if (cartTrans.GetComponent<TransportCart>() != null && cartTrans.GetComponent<TransportCart>().OrderShowItem == orderShowItem)
            {
                return cartTrans.GetComponent<TransportCart>();
            }
        }
        return null;
    }
    /// <summary> 尝试获取空闲车位 </summary>
    public int TryGetStayPos()
    {
        List<TransportCart> transportCarts = GetCurrTransportCarts();
        // With no carts, slot 0 is returned without checking its lock.
        if (transportCarts == null || transportCarts.Count <= 0)
        {
            return 0;
        }
        for (int i = 0; i < stayTrans.Length; i++)
        {
            if (stayTrans[i].GetComponent<CarStayPos>() != null && !stayTrans[i].GetComponent<CarStayPos>().IsLocked)
            {
                int j = 0;
                for (j = 0; j < transportCarts.Count; j++)
                {
                    // A slot counts as taken while a cart parked within 0.1 units of it has
                    // CarStatus below 2; a cart that is already leaving frees it.
                    if ((transportCarts[j].thisStayPos - stayTrans[i].position).magnitude < 0.1 && transportCarts[j].CarStatus < 2)
                    {
                        break;
                    }
                }
                // j reaching Count means no cart holds this slot. For example, with slot 0 locked
                // and a docked cart on slot 1, an unlocked slot 2 is returned.
                if (j >= transportCarts.Count)
                {
                    return i;
                }
            }
        }
        // Slots that are locked or have no CarStayPos are never returned.
        return -1;
    }
    /// <summary> 读取运输车停留点数据 </summary>
    public List<CarStayPos> TryGetCarStays()
    {
        // Slots without CarStayPos are skipped, so list indexes need not match stayTrans indexes.
        List<CarStayPos> carStayPoss = new List<CarStayPos>();
        for (int i = 0; i < stayTrans.Length; i++)
        {
            if (stayTrans[i].GetComponent<CarStayPos>() != null)
            {
                carStayPoss.Add(stayTrans[i].GetComponent<CarStayPos>());
            }
        }
        return carStayPoss;
    }
    /// <summary> 加载运输车停留点数据 </summary>
    public void TrySetCarStays(List<SaveCarStay> saveCarStays)
    {
        for (int i = 0; i < stayTrans.Length; i++)
        {
            CarStayPos carStayPos = stayTrans[i].GetComponent<CarStayPos>();
            if (carStayPos != null)
            {
                for (int j = 0; j < saveCarStays.Count; j++)
                {
                    // Slots are matched by carStayPosId; saved entries with no matching slot are
                    // ignored, and a later duplicate id overwrites an earlier one.
                    if (saveCarStays[j].carStayPosId == carStayPos.carStayPosId)
                    {
                        carStayPos.IsLocked = saveCarStays[j].IsLocked;
                        carStayPos.IsInstallPickMachine = saveCarStays[j].isInstallPickMachine;
                        // A machine is installed only when the slot is flagged and its saved
                        // machine data is present.
                        if (carStayPos.IsInstallPickMachine && saveCarStays[j].savePickingMachine != null)
                        {
                            carStayPos.TryInstallPickMachine(saveCarStays[j].savePickingMachine.radius, saveCarStays[j].savePickingMachine.pickWeight, saveCarStays[j].savePickingMachine.runStatus);
                        }
                    }
                }
            }
        }
    }
    public void TryReSetCarStayPickMachine()
    {
        print("重设自动拣货机器");
        if (stayTrans != null && stayTrans.Length > 0)
        {
            for (int i = 0; i < stayTrans.Length; i++)
            {
                if (stayTrans[i].GetComponent<PickingMachine>() != null)
                {
                    // Reloads the room list of every slot that has a PickingMachine.
                    stayTrans[i].GetComponent<PickingMachine>().ReloadpickRoomItems();
                }
            }
        }
    }
    public void TryReSetAllCarStatus()
    {
        foreach (Transform cartTrans in MonoSingletonBase<GameManage>.Instance.transportCartTrans)
        {
            if (cartTrans.GetComponent<TransportCart>() != null)
            {
                // Assigning the status to itself reruns the setter, which rebinds or unbinds each
                // slot's PickingMachine according to the cart's current stage.
                cartTrans.GetComponent<TransportCart>().CarStatus = cartTrans.GetComponent<TransportCart>().CarStatus;
            }
        }
    }
    /// <summary> 尝试设置小车任务的优先级 </summary>
    public void TrySetCarTaskPriority(int _transportCartUse, int TaskPriority)
    {
        // Any use other than 1 updates the outgoing priority.
        if(_transportCartUse == 1)
        {
            InTaskPriority = TaskPriority;
        }
        else
        {
            OutTaskPriority = TaskPriority;
        }
        List<TransportCart> carts = GetCurrTransportCarts();
        for (int i = 0; i < carts.Count; i++)
        {
            // Carts already running take the new priority on their RoomItem.
            if(carts[i].TransportCartUse == _transportCartUse)
            {
                carts[i].GetComponent<RoomItem>().TaskPriority = TaskPriority;
            }
        }
    }
}
