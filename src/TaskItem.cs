/*
 * Serializable task record holding the room, source and target cache boxes, priority, receiving
 * People and status. While a task is in the LackMaterial state, CheckLackMaterial is meant to be
 * called repeatedly. Every eighth call it asks TaskQueueManage for a box that can serve the source
 * box's item, and it either returns the task to UnReceive or reports that it is still short. It
 * also maps the status to a display string and declares the status, level and task type enums.
 */
using UnityEngine;

[System.Serializable]
public class TaskItem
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
        // Entering LackMaterial resets the timer, so the first recheck happens a full eight calls
        // later.
        set
        {
            taskItemStatus = value;
            if(TaskItemStatus == taskItemStatusEnum.LackMaterial)
            {
                Timer = 0;
            }
        }
    }

    float timer;
    public float Timer { get => timer; set => timer = value; }

    /// <summary>
    /// Timer counts calls to CheckLackMaterial, not seconds, so this threshold is a number of
    /// calls.
    /// </summary>
    float WaitLackMateralTimes = 8;
    public void CheckLackMaterial()
    {
        Timer++;
        if (Timer >= WaitLackMateralTimes)
        {
            Timer = 0;
            if (TaskCacheBox != null)
            {
                // For CacheBoxType 1 the amount is the free space. For example, Accommodation 50
                // holding 20 gives 30, searched with arguments 2 and 1. For other types the amount
                // is the current count, searched with 1 and 2.
                float accommodation = CacheBoxType == 1 ? TaskCacheBox.Accommodation - TaskCacheBox.CurrCacheItems.itemNum : TaskCacheBox.CurrCacheItems.itemNum;
                CacheBox canTakeCacheBox = MonoSingletonBase<TaskQueueManage>.Instance.GetBestRoomByItem(taskCacheBox.CurrCacheItems.itemName, accommodation, taskCacheBox.transform.position, CacheBoxType == 1 ? 2 : 1, CacheBoxType == 1 ? 1 : 2);
                if (canTakeCacheBox != null)
                {
                    // A box was found, so the task goes back to UnReceive and TaskQueueManage is
                    // told the shortage has cleared. Otherwise it is told the shortage remains,
                    // and the status stays as it was until the next check.
                    TaskItemStatus = taskItemStatusEnum.UnReceive;
                    MonoSingletonBase<TaskQueueManage>.Instance.SetTaskLackMaterialTaskStatus(this, true);
                }
                else
                {
                    MonoSingletonBase<TaskQueueManage>.Instance.SetTaskLackMaterialTaskStatus(this, false);
                }
            }
            else
            {
                // A task with no source box has nothing to wait for, so it returns to UnReceive
                // immediately.
                TaskItemStatus = taskItemStatusEnum.UnReceive;
            }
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
                // UnReceive shows as a single space. Any value not listed falls through to an
                // empty string.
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
    /// Task level constants as plain ints 1 to 3, not an enum.
    /// </summary>
    public static class taskLvlEnum { public const int L1 = 1, L2 = 2, L3 = 3; }
    public enum taskItemTypeEnum
    {
        CarryInCacheBox,//搬入物资箱
        CarryOutCacheBox,//搬出物资箱
        BuildMachine,//建造机器
        BuildRoomItem,//建造房间
        RepairMachine,//维修机器
        Research,//研究
        Exploit,//开采物资
    }
}
