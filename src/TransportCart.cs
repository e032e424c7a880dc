/*
 * Drives one delivery cart through its visit: it drives to its assigned parking slot, docks 6
 * units below it, and keeps its cache boxes reporting work to TaskQueueManage until they are done,
 * then leaves and destroys itself. Carts with TransportCartUse 1 arrive loaded and must be
 * emptied; carts with 2 arrive empty and must be filled up to each box's Accommodation, and on
 * leaving they mark their linked order finished. CarStatus tracks the stage (0 driving in, 1
 * docked, 2 leaving), and its setter binds or unbinds the PickingMachine on the parking slot.
 * Carts restored from a save set IsReStar and resume from the stage stored in IsAllowCheck and
 * IsTaskGoing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

//运输车
public class TransportCart : MonoBehaviour
{
    //名字
    private string carName;
    public WareHouse wareHouse;//仓库
    public Transform[] startEndTrans;//起始点
    public Transform[] StayTrans;//停车侯选点
    public Transform thisStayTrans;//当前停车位置
    public Vector3 thisStayPos;//当前停留点
    [SerializeField] private float currMoveSpeed = 2f;// 当前移动速度
    [SerializeField] private int transportCartUse = 1;// 运输车用途 1进 2出

    private RoomItem roomItem;//订单对应的任务

    private OrderShowItem orderShowItem;// 关联的订单

    /// <summary>
    /// Boxes on an incoming cart get CacheBoxType 2 and boxes on an outgoing cart get 1; any other
    /// use value also gives 1.
    /// </summary>
    public int TransportCartUse { get => transportCartUse; set { transportCartUse = value; for (int i = 0; i < wareHouse.cacheBoxeList.Count; i++) { wareHouse.cacheBoxeList[i].CacheBoxType = TransportCartUse == 1 ? 2 : 1; } } }

    /// <summary>
    /// Only turning checks on touches the boxes: true marks every named box as reporting, while
    /// false leaves IsReport as it is.
    /// </summary>
    public bool IsAllowCheck { get => isAllowCheck; set { isAllowCheck = value; if (IsAllowCheck) { SetCarWareHouseCacheReport(IsAllowCheck); } } }
    public float CurrMoveSpeed { get => currMoveSpeed; set => currMoveSpeed = value; }
    public string CarName { get => carName; set => carName = value; }
    private bool isAllowCheck;//允许检测
    public OrderShowItem OrderShowItem { get => orderShowItem; set => orderShowItem = value; }

    private bool isReStar = false;
    public bool IsReStar { get => isReStar; set => isReStar = value; }

    private bool isTaskGoing = true;
    public bool IsTaskGoing { get => isTaskGoing; set => isTaskGoing = value; }

    private float timer = 0f;

    private int carStatus = 0;
    /// <summary> 0 等待状态 1 完成任务 2 离开厂区 </summary>
    public int CarStatus { get => carStatus; set { carStatus = value; if (CarStatus == 1) { if (thisStayTrans != null && thisStayTrans.gameObject.GetComponent<PickingMachine>() != null) { thisStayTrans.gameObject.GetComponent<PickingMachine>().belongToRoom = this.GetComponent<RoomItem>(); thisStayTrans.gameObject.GetComponent<PickingMachine>().ReloadpickRoomItems(); } } else if (CarStatus == 2) { if (roomItem != null) { MonoSingletonBase<TaskQueueManage>.Instance.TryRemoveTask(roomItem); } if (thisStayTrans != null && thisStayTrans.gameObject.GetComponent<PickingMachine>() != null) { thisStayTrans.gameObject.GetComponent<PickingMachine>().belongToRoom = null; } } else { if (thisStayTrans != null && thisStayTrans.gameObject.GetComponent<PickingMachine>() != null) { thisStayTrans.gameObject.GetComponent<PickingMachine>().belongToRoom = null; } } } }


    void Start()
    {
        // A new cart always starts with checks off until it docks; a restored cart keeps the value
        // loaded from its save.
        IsAllowCheck = IsReStar && IsAllowCheck;
        //新订单
        if (!IsReStar)
        {
            if (startEndTrans.Length > 0)
            {
                // Only new carts are placed at the entry point; restored carts keep the position
                // set by the loader.
                this.transform.position = startEndTrans[0].position;
            }
            roomItem = this.GetComponent<RoomItem>();
            StartCoroutine(CarMove());
        }
        else// 读取存档
        {
            roomItem = this.GetComponent<RoomItem>();
            StartCoroutine(ReStart());
        }
    }
    void Update()
    {
        if (IsAllowCheck)
        {
            timer += Time.deltaTime;
            // Tasks are reported every 3 seconds while checks are on.
            if (timer >= 3f)
            {
                timer = 0f;
                CheckCacheBoxWarning();
            }
        }
    }
    private void CheckCacheBoxWarning()
    {
        //进货报警
        if (TransportCartUse == 1)
        {
            for (int i = 0; i < wareHouse.cacheBoxeList.Count; i++)
            {
                if (wareHouse.cacheBoxeList[i].CurrCacheItems.itemName != string.Empty && wareHouse.cacheBoxeList[i].CurrCacheItems.itemNum > 0)
                {
                    // One task per started 200 items: 450 items give (int)(450 / 200) + 1 = 3
                    // tasks, and 1 to 199 items give 1.
                    int taskNum = (int)(wareHouse.cacheBoxeList[i].CurrCacheItems.itemNum / 200f) + 1;
                    // Incoming boxes are reported with task type 2 and outgoing boxes below with
                    // type 1, both at the cart's RoomItem priority.
                    MonoSingletonBase<TaskQueueManage>.Instance.TryReportMultiTask(roomItem, wareHouse.cacheBoxeList[i], 2, roomItem.TaskPriority, taskNum);
                }
            }
        }
        else if (TransportCartUse == 2)//出货报警
        {
            for (int i = 0; i < wareHouse.cacheBoxeList.Count; i++)
            {
                if (wareHouse.cacheBoxeList[i].CurrCacheItems.itemName != string.Empty && wareHouse.cacheBoxeList[i].CurrCacheItems.itemNum < wareHouse.cacheBoxeList[i].Accommodation)
                {
                    // Counts the missing items instead: Accommodation 500 with itemNum 100 gives
                    // (int)(400 / 200) + 1 = 3 tasks.
                    int taskNum = (int)((wareHouse.cacheBoxeList[i].Accommodation - wareHouse.cacheBoxeList[i].CurrCacheItems.itemNum) / 200f) + 1;
                    MonoSingletonBase<TaskQueueManage>.Instance.TryReportMultiTask(roomItem, wareHouse.cacheBoxeList[i], 1, roomItem.TaskPriority, taskNum);
                }
            }
        }
    }
    IEnumerator CheckTask()
    {
        // The check runs first and the wait follows, so after the work is done the cart still
        // waits one more 40-second interval before the loop ends.
        while (IsTaskGoing)
        {
            if (TransportCartUse == 1)
            {
                int i = 0;
                if (wareHouse.cacheBoxeList.Count > 0)
                {
                    for (i = 0; i < wareHouse.cacheBoxeList.Count; i++)
                    {
                        if (wareHouse.cacheBoxeList[i].CurrCacheItems.itemName != string.Empty && wareHouse.cacheBoxeList[i].CurrCacheItems.itemNum > 0)
                        {
                            break;
                        }
                    }
                    // i reaches Count only when no box holds items, so an incoming cart finishes
                    // once all boxes are empty; an empty box list finishes at once.
                    if (i >= wareHouse.cacheBoxeList.Count)
                    {
                        IsTaskGoing = false;
                    }
                }
                else
                {
                    IsTaskGoing = false;
                }
            }
            else if (TransportCartUse == 2)
            {
                int j = 0;
                if (wareHouse.cacheBoxeList.Count > 0)
                {
                    for (j = 0; j < wareHouse.cacheBoxeList.Count; j++)
                    {
                        if (wareHouse.cacheBoxeList[j].CurrCacheItems.itemName != string.Empty && wareHouse.cacheBoxeList[j].CurrCacheItems.itemNum < wareHouse.cacheBoxeList[j].Accommodation)
                        {
                            break;
                        }
                    }
                    // An outgoing cart finishes when no named box is below its Accommodation;
                    // boxes without an item name never hold it back.
                    if (j >= wareHouse.cacheBoxeList.Count)
                    {
                        IsTaskGoing = false;
                    }
                }
                else
                {
                    IsTaskGoing = false;
                }
            }
            yield return GameManage.waitFor40Seconds;
        }
    }
    //运输车移动
    IEnumerator CarMove()
    {
        CarStatus = 0;
        yield return Move(thisStayPos);
        // Drives to the slot, then 6 units down to dock; moving back to thisStayPos on the way out
        // undoes the same offset.
        yield return Move(thisStayPos + new Vector3(0f, -6f, 0f));
        // Checks start only after docking, so no tasks are reported while the cart is still
        // driving in.
        IsAllowCheck = true;
        CarStatus = 1;
        IsTaskGoing = true;
        yield return CheckTask();
        CarStatus = 2;
        yield return Move(thisStayPos);
        // startEndTrans needs at least two entries: index 0 is the entry used in Start and index 1
        // is the exit.
        yield return Move(startEndTrans[1].position);
        if (TransportCartUse == 2)
        {
            if (this.OrderShowItem != null)
            {
                this.OrderShowItem.TrySetOrderFinish();
                // Only outgoing carts with a linked order finish it and add 1 to achievement 7.
                MonoSingletonBase<AchievementManage>.Instance.SetAchievementValue(7, 1);
            }
        }
        Destroy(this.gameObject);
        yield return null;
    }

    //运输车移动
    IEnumerator Move(Vector3 targetPos)
    {
        float distance = (targetPos - this.transform.position).magnitude;
        // Duration is distance over speed, which keeps the speed constant: 10 units at speed 2
        // take 5 seconds. The tween is polled every 0.5 seconds, so the coroutine can resume up to
        // that long after arrival.
        Tweener tweener = this.transform.DOMove(targetPos, distance / CurrMoveSpeed).SetEase(Ease.Linear);//插值方式
        while (tweener != null && tweener.IsPlaying())
        {
            yield return GameManage.waitFor05Seconds;
        }
    }


    //运输车居留
    IEnumerator ReStart()
    {
        //已投入使用，已到停车点
        if (IsAllowCheck)
        {
            //任务进行中
            if (IsTaskGoing)
            {
                // A docked cart that was still working resumes at status 1 and the task check; one
                // that had finished goes straight to leaving.
                CarStatus = 1; yield return CheckTask();
                CarStatus = 2; yield return Move(thisStayPos);
                yield return Move(startEndTrans[1].position);
                if (TransportCartUse == 2)
                {
                    if (this.OrderShowItem != null)
                    {
                        OrderShowItem.TrySetOrderFinish();
                        MonoSingletonBase<AchievementManage>.Instance.SetAchievementValue(7, 1);
                    }
                }
                Destroy(this.gameObject);
                yield return null;
            }
            else
            {
                CarStatus = 2; yield return Move(thisStayPos);
                yield return Move(startEndTrans[1].position);
                if (TransportCartUse == 2)
                {
                    if (this.OrderShowItem != null)
                    {
                        OrderShowItem.TrySetOrderFinish();
                        MonoSingletonBase<AchievementManage>.Instance.SetAchievementValue(7, 1);
                    }
                }
                Destroy(this.gameObject);
                yield return null;
            }
        }
        else
        {
            // A cart saved before docking replays the whole visit from its saved position, because
            // Start skips the entry placement for restored carts.
            yield return CarMove();
        }
    }
    public void SetCarWareHouseCacheReport(bool isReport)
    {
        // Only boxes with an item name are touched.
        for (int i = 0; i < wareHouse.cacheBoxeList.Count; i++)
        {
            if (wareHouse.cacheBoxeList[i].CurrCacheItems.itemName != string.Empty)
            {
                wareHouse.cacheBoxeList[i].IsReport = isReport;
            }
        }
    }

}
