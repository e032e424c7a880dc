/*
 * Task record with the same fields and display strings as TaskItem. Its lack-of-material wait is
 * purely timed: after more than ten CheckLackMaterial calls, the task returns to UnReceive without
 * checking any supplies. Its enums are declared separately and have different members.
 */
using UnityEngine;

public class TaskSpecialItem
{
    [SerializeField]
    RoomItem taskRoomItem;
    [SerializeField]
    CacheBox taskCacheBox;
    [SerializeField]
    int cacheBoxType;
    [SerializeField]
    CacheBox targetCacheBox;
    [SerializeField]
    string taskInfo;
    [SerializeField]
    taskItemTypeEnum taskItemType;
    [SerializeField]
    taskItemStatusEnum taskItemStatus;
    [SerializeField]
    int taskPriority;
    [SerializeField]
    People receivedPeople;

    public RoomItem TaskRoomItem { get => taskRoomItem; set => taskRoomItem = value; }
    public CacheBox TaskCacheBox { get => taskCacheBox; set => taskCacheBox = value; }
    public CacheBox TargetCacheBox { get => targetCacheBox; set => targetCacheBox = value; }
    public string TaskInfo { get => taskInfo; set => taskInfo = value; }
    public taskItemTypeEnum TaskItemType { get => taskItemType; set => taskItemType = value; }
    public int TaskPriority { get => taskPriority; set => taskPriority = value; }
    public People ReceivedPeople { get => receivedPeople; set => receivedPeople = value; }
    public int CacheBoxType { get => cacheBoxType; set => cacheBoxType = value; }
    public taskItemStatusEnum TaskItemStatus
    {
        get => taskItemStatus;
        set
        {
            taskItemStatus = value;
            if(TaskItemStatus == taskItemStatusEnum.LackMaterial)
            {
                // Entering LackMaterial restarts the call count.
                timer = 0;
            }
        }
    }

    float timer;

    float WaitLackMateralTime = 10f;
    public void CheckLackMaterial()
    {
        timer++;
        // The comparison is strictly greater than, so the status flips on the eleventh call after
        // a reset, not the tenth.
        if (timer > WaitLackMateralTime)
        {
            timer = 0;
            TaskItemStatus = taskItemStatusEnum.UnReceive;
        }
    }

    public string GetTaskItemStatusStr()
    {
        switch (TaskItemStatus)
        {
            case taskItemStatusEnum.Finish:
                return "已完成";
            case taskItemStatusEnum.LackMaterial:
                return "缺物资";
            case taskItemStatusEnum.Received:
                return "已领取";
            case taskItemStatusEnum.UnReceive:
                return " ";
        }
        return string.Empty;
    }

    public enum taskItemStatusEnum
    {
        UnReceive,
        Received,
        LackMaterial,
        Finish,
    }

    /// <summary>
    /// CarryWareHouse is inserted third, so from BuildMachine on the integer values are one higher
    /// than in TaskItem's enum of the same name. For example, RepairMachine is 5 here but 4 there.
    /// </summary>
    public enum taskItemTypeEnum
    {
        CarryInCacheBox ,//搬入物资箱
        CarryOutCacheBox ,//搬出物资箱
        CarryWareHouse,//搬入搬出仓库
        BuildMachine ,//建造机器
        BuildRoomItem ,//建造房间
        RepairMachine ,//维修机器

    }
}
