/*
 * A singleton MonoBehaviour keeps one shared queue of TaskItem jobs and a registry of
 * CacheBoxManageItem storage entries. Rooms and boxes add jobs through the TryReport methods,
 * which fill in a TaskInfo label and append to TaskItemList. People pull work through
 * TryReceivedWork, and jobs leave through TryFinishWork or the TryRemove methods. Every four
 * seconds Update rechecks jobs that lack material and re-sorts the queue by descending priority,
 * the order TryReceivedWork scans in. The cache box half answers where to fetch or deposit an
 * item, using search stages that get less strict each time and a shuffled order; a negative
 * priority keeps a job listed but never handed out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TaskQueueManage : MonoSingletonBase<TaskQueueManage> {  
    
    /// <summary>
    /// Starts at 1 rather than 0, so the first refresh in Update fires after about three seconds.
    /// Each later one comes four seconds after the reset.
    /// </summary>
    private float refreshTimer = 1f;

    /// <summary>
    /// Must carry a CanvasGroup, because the IsShowPanel setter fetches it on every change without
    /// a null check.
    /// </summary>
    public GameObject taskQueueShowPanel;
    public Text btnText;
    private bool isShowPanel;

    /// <summary>
    /// Visibility is set through the CanvasGroup rather than SetActive. Alpha, interactable and
    /// blocksRaycasts change together, so the hidden panel neither draws nor takes clicks, and
    /// btnText swaps between its two labels.
    /// </summary>
    public bool IsShowPanel {
        get => isShowPanel;
        set {
            isShowPanel = value;

            if (IsShowPanel) {
                taskQueueShowPanel.GetComponent<CanvasGroup>().alpha = 1;
                btnText.text = "收起";

                taskQueueShowPanel.GetComponent<CanvasGroup>().interactable = true;
                taskQueueShowPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
            } else {
                taskQueueShowPanel.GetComponent<CanvasGroup>().alpha = 0;
                btnText.text = "展开";

                taskQueueShowPanel.GetComponent<CanvasGroup>().interactable = false;
                taskQueueShowPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }

    /// <summary>
    /// Serialized so it shows in the Inspector. Every queue method calls Count, Add or FindAll on
    /// it directly, so it must be assigned before any of them run.
    /// </summary>
    [SerializeField]
    private List<TaskItem> taskItemList;

    public List<TaskItem> TaskItemList {
        get => taskItemList;
        set => taskItemList = value;
    }

    /// <summary>
    /// Registry the box search reads. Each entry pairs a CacheBox with its own CacheBoxType, which
    /// TrySetCacheBoxType can change independently of the box.
    /// </summary>
    [SerializeField]
    private List<CacheBoxManageItem> allCacheBoxList;

    public List<CacheBoxManageItem> AllCacheBoxList {
        get => allCacheBoxList;
        set => allCacheBoxList = value;
    }

    void Start() {        
        // Runs the setter so the panel starts expanded and the button label matches that state.
        IsShowPanel = true;
    }
        
    void Update() {
        refreshTimer += Time.deltaTime;

        // After the reset to 0, refreshes land every 4 seconds of accumulated deltaTime, whatever
        // the frame rate.
        if (refreshTimer >= 4) {
            refreshTimer = 0;

            RefreshTaskItemStatus();

            // OrderByDescending is a stable sort, so tasks with equal priority keep their
            // insertion order. ToList builds a new list and the setter swaps the reference, so
            // anything holding the old list no longer sees the queue.
            TaskItemList = TaskItemList.OrderByDescending(x => x.TaskPriority).ToList();
        }
    }

    public void OnClickOpenPanel() {
        // Each call flips the current state, so the same button both opens and closes the panel.
        IsShowPanel = !IsShowPanel;
    }

    /// <summary> 刷新任务队列状态 </summary>
    private void RefreshTaskItemStatus() {
        // Only LackMaterial tasks get CheckLackMaterial. Null entries are dropped from the queue
        // here.
        for (int i = 0; i < TaskItemList.Count; i++) {
            if (TaskItemList[i] != null) {
                if (TaskItemList[i].TaskItemStatus == TaskItem.taskItemStatusEnum.LackMaterial) {
                    TaskItemList[i].CheckLackMaterial();
                }
            } else {
                TaskItemList.Remove(TaskItemList[i]);
            }
        }
    }

    /// <summary> 修改指定任务的任务队列状态 </summary>
    public void SetTaskLackMaterialTaskStatus(TaskItem _taskItem, bool isFindItem) {
        // A task matches when it lacks material, has the same CacheBoxType as _taskItem, and its
        // box holds the same item name; _taskItem itself matches if it is queued. Because &&
        // short-circuits, the box item name is read only after the CacheBoxType test passes.
        for (int i = 0; i < TaskItemList.Count; i++) {
            if (TaskItemList[i] != null) {
                if (TaskItemList[i].TaskItemStatus == TaskItem.taskItemStatusEnum.LackMaterial &&
                    TaskItemList[i].CacheBoxType == _taskItem.CacheBoxType &&
                    TaskItemList[i].TaskCacheBox.CurrCacheItems.itemName == _taskItem.TaskCacheBox.CurrCacheItems.itemName) {

                    // The timer is reset on every match, even when isFindItem is false and the
                    // status stays LackMaterial.
                    TaskItemList[i].Timer = 0;

                    if (isFindItem) {
                        // Moving back to UnReceive is what lets TryReceivedWork hand the task out
                        // again.
                        TaskItemList[i].TaskItemStatus = TaskItem.taskItemStatusEnum.UnReceive;
                    }
                }
            }
        }
    }

    #region TaskItem管理

    /// <summary> 尝试提交任务 </summary>
    public void TryReportTask(RoomItem roomItem, CacheBox cacheBox, int cacheBoxType) {
        // Shortest overload: priority 0, and the per-box duplicate check stays on.
        TryReportTask(roomItem, cacheBox, cacheBoxType, 0);
    }

    /// <summary> 尝试提交任务 </summary>
    public void TryReportTask(RoomItem roomItem, CacheBox cacheBox, int cacheBoxType, int taskPriority) {
        // Keeps the duplicate check on, so a second report for the same box is ignored.
        TryReportTask(roomItem, cacheBox, cacheBoxType, taskPriority, false);
    }

    /// <summary> 尝试提交任务(有忽略重复项) </summary>
    public void TryReportTask(RoomItem roomItem, CacheBox cacheBox, int cacheBoxType, int taskPriority, bool isIgnoreRepetition) {
        // Duplicates are judged by box reference only. Any queued task for this box, of any status
        // or type, blocks the new one.
        if (isIgnoreRepetition == false) {
            for (int i = 0; i < TaskItemList.Count; i++) {
                if (TaskItemList[i].TaskCacheBox == cacheBox) {
                    return;
                }
            }
        }

        // roomItem and cacheBox are read below without a null check, so callers must pass both.
        TaskItem _taskItem = new TaskItem();
        _taskItem.TaskRoomItem = roomItem;
        _taskItem.TaskCacheBox = cacheBox;
        _taskItem.CacheBoxType = cacheBoxType;
        _taskItem.TaskPriority = taskPriority;

        string _taskInfo = string.Empty;

        // Only cacheBoxType 1 makes a carry-in task. Every other value, including 2 or 3, makes a
        // carry-out task with the matching label.
        if (cacheBoxType == 1) {
            _taskInfo += "补充[" + cacheBox.CurrCacheItems.itemName + "]到" + roomItem.RoomName;
            _taskItem.TaskItemType = TaskItem.taskItemTypeEnum.CarryInCacheBox;
        } else {
            _taskInfo += "搬运出" + roomItem.RoomName + " 内[" + cacheBox.CurrCacheItems.itemName + "]";
            _taskItem.TaskItemType = TaskItem.taskItemTypeEnum.CarryOutCacheBox;
        }

        _taskItem.TaskInfo = _taskInfo;
        // The task is appended at the end and only moves to its priority position at the next
        // four-second sort in Update.
        TaskItemList.Add(_taskItem);
    }

    /// <summary> 尝试提交任务(多个同任务) </summary>
    public void TryReportMultiTask(RoomItem roomItem, CacheBox cacheBox, int cacheBoxType, int taskPriority, int taskNum) {
        // Tops this box up to taskNum tasks rather than adding taskNum more. For example, taskNum
        // 3 with 1 task already queued for the box reports 2 more.
        if (roomItem != null && cacheBox != null) {
            List<TaskItem> _currTaskItemList = TaskItemList.FindAll(x => x.TaskCacheBox == cacheBox);
            int _currCacheBoxTaskNum = 0;

            if (_currTaskItemList != null && _currTaskItemList.Count > 0) {
                // Tasks for the box count whatever their status, so Received or LackMaterial ones
                // also reduce how many get added.
                _currCacheBoxTaskNum = _currTaskItemList.Count;
            }

            if (_currCacheBoxTaskNum < taskNum) {
                int _finalShouldReportTaskNum = taskNum - _currCacheBoxTaskNum;

                for (int i = 0; i < _finalShouldReportTaskNum; i++) {
                    // isIgnoreRepetition true is required here; otherwise the first added task
                    // would make every later call in this loop return early.
                    TryReportTask(roomItem, cacheBox, cacheBoxType, taskPriority, true);
                }
            }
        }
    }

    /// <summary> 尝试提交特殊任务 </summary>
    public void TryReportSpecialTask(RoomItem roomItem, TaskItem.taskItemTypeEnum taskItemType, int taskPriority) {
        // Special tasks are deduplicated by room and type, so a room holds at most one of each
        // special type.
        if (roomItem != null) {
            for (int i = 0; i < TaskItemList.Count; i++) {
                if (TaskItemList[i].TaskRoomItem == roomItem && TaskItemList[i].TaskItemType == taskItemType) {
                    return;
                }
            }

            TaskItem _taskItem = new TaskItem();
            _taskItem.TaskRoomItem = roomItem;
            // With no box and CacheBoxType -1, these tasks never match the box-based lookups in
            // TryRemoveTask(CacheBox) or TryReportMultiTask.
            _taskItem.TaskCacheBox = null;
            _taskItem.CacheBoxType = -1;
            _taskItem.TaskPriority = taskPriority;

            string _taskInfo = string.Empty;

            // Only RepairMachine, Research and Exploit set TaskItemType and a label. For any other
            // type the task is still added, with TaskItemType at its default and an empty
            // TaskInfo.
            if (taskItemType == TaskItem.taskItemTypeEnum.RepairMachine) {
                _taskInfo += "参与[" + roomItem.RoomName + "]的修理工作";
                _taskItem.TaskItemType = taskItemType;
            } else if (taskItemType == TaskItem.taskItemTypeEnum.Research) {
                _taskInfo += "参与[" + roomItem.RoomName + "]的研究工作";
                _taskItem.TaskItemType = taskItemType;
            } else if (taskItemType == TaskItem.taskItemTypeEnum.Exploit) {
                _taskInfo += "参与[" + roomItem.RoomName + "]的开采工作";
                _taskItem.TaskItemType = taskItemType;
            }

            _taskItem.TaskInfo = _taskInfo;
            TaskItemList.Add(_taskItem);
        }
    }

    /// <summary> 改变优先级 </summary>
    public void TrySetTaskPriority(RoomItem roomItem, int priority) {
        // Every task bound to the room gets the same priority, box and special alike. A negative
        // value pauses them, because TryReceivedWork and TryCheckIsHaveTask skip priority below 0;
        // the new order applies at the next sort.
        List<TaskItem> _finalTaskItemList = TaskItemList.FindAll(x => x.TaskRoomItem == roomItem);

        if (_finalTaskItemList != null && _finalTaskItemList.Count > 0) {
            for (int i = 0; i < _finalTaskItemList.Count; i++) {
                _finalTaskItemList[i].TaskPriority = priority;
            }
        }
    }

    /// <summary> 获得 某个房间 的任务信息 </summary>
    public string TryGetTaskInfoStr(RoomItem roomItem) {
        // Builds one line per task of the room: label, priority, a paused marker when the priority
        // is negative, and the status text from GetTaskItemStatusStr. A room with no tasks gives
        // an empty string.
        List<TaskItem> _finalTaskItemList = TaskItemList.FindAll(x => x.TaskRoomItem == roomItem);

        string _finalTaskInfo = string.Empty;

        if (_finalTaskItemList != null && _finalTaskItemList.Count > 0) {
            for (int i = 0; i < _finalTaskItemList.Count; i++) {
                _finalTaskInfo += _finalTaskItemList[i].TaskInfo +
                                      " <优先级" + _finalTaskItemList[i].TaskPriority +
                                      (_finalTaskItemList[i].TaskPriority >= 0 ? string.Empty : "(暂停任务)") + "> 状态：" +
                                      _finalTaskItemList[i].GetTaskItemStatusStr() + "\n";
            }
        }

        return _finalTaskInfo;
    }

    /// <summary> 移除特定的任务 </summary>
    public void TryRemoveTask(CacheBox cacheBox) {
        // Unlike the room overload, matching tasks stay in TaskItemList and are only marked
        // Finish. TryReceivedWork offers only UnReceive tasks, so they are never handed out again.
        if (cacheBox != null) {
            List<TaskItem> _currTaskItemList = TaskItemList.FindAll(x => x.TaskCacheBox == cacheBox);

            if (_currTaskItemList != null && _currTaskItemList.Count > 0) {
                for (int i = 0; i < _currTaskItemList.Count; i++) {
                    _currTaskItemList[i].TaskItemStatus = TaskItem.taskItemStatusEnum.Finish;
                    if (_currTaskItemList[i].ReceivedPeople != null) {
                        // Clears the worker's link so that person no longer holds the finished
                        // task.
                        _currTaskItemList[i].ReceivedPeople.TaskItem = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 移除指定房间的所有任务
    /// </summary>
    public void TryRemoveTask(RoomItem roomItem) {
        if (roomItem != null) {
            // Loops over the FindAll snapshot, so removing from TaskItemList inside the loop does
            // not shift the indices it walks.
            List<TaskItem> _currTaskItemList = TaskItemList.FindAll(x => x.TaskRoomItem == roomItem);

            if (_currTaskItemList != null && _currTaskItemList.Count > 0) {
                for (int i = _currTaskItemList.Count - 1; i >= 0; i--) {
                    _currTaskItemList[i].TaskItemStatus = TaskItem.taskItemStatusEnum.Finish;
                    if (_currTaskItemList[i].ReceivedPeople != null) {
                        _currTaskItemList[i].ReceivedPeople.TaskItem = null;
                    }
                    TaskItemList.Remove(_currTaskItemList[i]);
                }
            }
        }
    }

    public void TryRemoveSpecialTask(RoomItem roomItem, TaskItem.taskItemTypeEnum taskItemType) {
        if (roomItem != null) {
            // Runs backwards, so RemoveAt(i) only shifts entries that have already been checked.
            for (int i = TaskItemList.Count - 1; i >= 0; i--) {
                if (TaskItemList[i].TaskRoomItem == roomItem && TaskItemList[i].TaskItemType == taskItemType) {
                    TaskItemList[i].TaskItemStatus = TaskItem.taskItemStatusEnum.Finish;

                    if (TaskItemList[i].ReceivedPeople != null) {
                        TaskItemList[i].ReceivedPeople.TaskItem = null;
                    }

                    TaskItemList.RemoveAt(i);
                }
            }
        }
    }

    /// <summary> 尝试领取工作 </summary>
    public bool TryReceivedWork(People people) {
        // Scans in queue order, which after the last sort is highest priority first; the first
        // eligible task wins. A task is eligible when it is UnReceive, its priority is
        // non-negative, and its type suits the person's StaffType.
        for (int i = 0; i < TaskItemList.Count; i++) {
            if (TaskItemList[i].TaskItemStatus == TaskItem.taskItemStatusEnum.UnReceive && TaskItemList[i].TaskPriority >= 0) {
                // Hamal staff take only carry tasks, and each one must pass TryCheckTask first. A
                // task that fails it has already been removed from the queue.
                if (people.PeopleClass.StaffType == StaffTypeEnum.Hamal) {
                    if (TaskItemList[i].TaskItemType == TaskItem.taskItemTypeEnum.CarryInCacheBox ||
                       TaskItemList[i].TaskItemType == TaskItem.taskItemTypeEnum.CarryOutCacheBox) {

                        if (TryCheckTask(TaskItemList[i])) {
                            people.TaskItem = TaskItemList[i];
                            TaskItemList[i].TaskItemStatus = TaskItem.taskItemStatusEnum.Received;
                            TaskItemList[i].ReceivedPeople = people;
                            return true;
                        }
                        // TryCheckTask dropped the task, so the next one now sits at i.
                        i--;
                    }
                } else if (people.PeopleClass.StaffType == StaffTypeEnum.Technician) {
                    if (TaskItemList[i].TaskItemType == TaskItem.taskItemTypeEnum.RepairMachine) {
                        people.TaskItem = TaskItemList[i];
                        TaskItemList[i].TaskItemStatus = TaskItem.taskItemStatusEnum.Received;
                        TaskItemList[i].ReceivedPeople = people;
                        return true;
                    }
                } else if (people.PeopleClass.StaffType == StaffTypeEnum.Researchers) {
                    if (TaskItemList[i].TaskItemType == TaskItem.taskItemTypeEnum.Research) {
                        people.TaskItem = TaskItemList[i];
                        TaskItemList[i].TaskItemStatus = TaskItem.taskItemStatusEnum.Received;
                        TaskItemList[i].ReceivedPeople = people;
                        return true;
                    }
                }
            }
        }

        // Second pass for technicians only, reached when no repair task was eligible.
        if (people.PeopleClass.StaffType == StaffTypeEnum.Technician) {
            for (int i = 0; i < TaskItemList.Count; i++) {
                if (TaskItemList[i].TaskItemStatus == TaskItem.taskItemStatusEnum.UnReceive && TaskItemList[i].TaskPriority >= 0) {
                    if (TaskItemList[i].TaskItemType == TaskItem.taskItemTypeEnum.Exploit) {
                        people.TaskItem = TaskItemList[i];
                        TaskItemList[i].TaskItemStatus = TaskItem.taskItemStatusEnum.Received;
                        TaskItemList[i].ReceivedPeople = people;
                        return true;
                    }
                }
            }
        }

        // False when no task fits. The person's TaskItem is left untouched.
        return false;
    }

    /// <summary> 提前检测是否任务队列里有对应类型的 </summary>
    public bool TryCheckIsHaveTask(TaskItem.taskItemTypeEnum taskType) {
        // Uses the same UnReceive and non-negative priority test as TryReceivedWork, but skips
        // TryCheckTask. A true result for a carry type can still end in TryReceivedWork removing
        // that task as invalid.
        for (int i = 0; i < TaskItemList.Count; i++) {
            if (TaskItemList[i].TaskItemType == taskType && TaskItemList[i].TaskItemStatus == TaskItem.taskItemStatusEnum.UnReceive && TaskItemList[i].TaskPriority >= 0) {
                return true;
            }
        }
        return false;
    }

    /// <summary> 检测是否为无效任务，如果有父物体则是有效任务 </summary>
    public bool TryCheckTask(TaskItem _taskItem) {
        // A task is valid only when it has a box and that box belongs to a room. Every other case
        // removes the task from TaskItemList and returns false; that removal is why the caller
        // steps i back.
        if (_taskItem != null) {
            if (_taskItem.TaskCacheBox != null) {
                if (_taskItem.TaskCacheBox.BelongToRoomItem != null) {
                    return true;
                } else {
                    print("!!检查到无所属存储的任务");
                    TaskItemList.Remove(_taskItem);
                    // The orphaned box is also dropped from AllCacheBoxList, so later searches
                    // stop offering it.
                    TryRemoveCacheBox(_taskItem.TaskCacheBox);
                }
            } else {
                TaskItemList.Remove(_taskItem);
            }
        } else {
            TaskItemList.Remove(_taskItem);
        }

        return false;
    }

    /// <summary> 尝试完成任务 </summary>
    public void TryFinishWork(TaskItem _taskItem) {
        // Marks the task Finish and removes it. Unlike TryRemoveWork, it leaves the worker's
        // TaskItem link alone.
        for (int i = 0; i < TaskItemList.Count; i++) {
            if (TaskItemList[i] == _taskItem) {
                _taskItem.TaskItemStatus = TaskItem.taskItemStatusEnum.Finish;
                TaskItemList.RemoveAt(i);
            }
        }
    }

    /// <summary> 放弃当前的任务 </summary>
    public void TryGiveUpWork(TaskItem _taskItem) {
        for (int i = 0; i < TaskItemList.Count; i++) {
            if (TaskItemList[i] == _taskItem) {
                // The task goes back to LackMaterial, not UnReceive. It is handed out again only
                // after something resets it, such as SetTaskLackMaterialTaskStatus with isFindItem
                // true.
                TaskItemList[i].TaskItemStatus = TaskItem.taskItemStatusEnum.LackMaterial;
                TaskItemList[i].ReceivedPeople = null;
                break;
            }
        }
    }

    /// <summary> 移除任务 </summary>
    public void TryRemoveWork(TaskItem _taskItem) {
        // Removes only the first match and clears the worker's link. The task's status is left as
        // it was.
        for (int i = 0; i < TaskItemList.Count; i++) {
            if (TaskItemList[i] == _taskItem) {
                if (TaskItemList[i].ReceivedPeople != null) {
                    TaskItemList[i].ReceivedPeople.TaskItem = null;
                }
                TaskItemList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary> 尝试移除某个房间的所有绑定任务（销毁房间时） </summary>
    public void TryRemoveWork(RoomItem roomItem) {
        if (roomItem != null) {
            // Runs backwards so RemoveAt does not skip the entry after a removed one. Workers on
            // these tasks get their TaskItem cleared.
            for (int i = TaskItemList.Count - 1; i >= 0; i--) {
                if (TaskItemList[i].TaskRoomItem == roomItem) {
                    if (TaskItemList[i].ReceivedPeople != null) {
                        TaskItemList[i].ReceivedPeople.TaskItem = null;
                    }
                    TaskItemList.RemoveAt(i);
                }
            }
        }
    }

    public void TryClearAllTask() {
        // Empties the queue without touching any ReceivedPeople link, so workers keep their
        // references to the dropped tasks.
        TaskItemList.Clear();
    }
    #endregion

    #region CacheBox管理

    /// <summary> 提交当前的存储箱子信息 </summary>
    public void TryReportCacheBox(CacheBox _cacheBox, int _cacheBoxType) {
        // Boxes not yet placed in a room are not registered. The same box reference is never added
        // twice.
        if (_cacheBox != null && _cacheBox.BelongToRoomItem != null) {
            for (int i = 0; i < AllCacheBoxList.Count; i++) {
                if (AllCacheBoxList[i].CacheBox == _cacheBox) {
                    return;
                }
            }

            CacheBoxManageItem _cacheBoxManage = new CacheBoxManageItem();
            _cacheBoxManage.CacheBox = _cacheBox;
            _cacheBoxManage.CacheBoxType = _cacheBoxType;
            // The position is a snapshot taken when the box is registered; this method does not
            // update it later.
            _cacheBoxManage.CacheBoxPos = _cacheBox.transform.position;

            AllCacheBoxList.Add(_cacheBoxManage);
        }
    }

    /// <summary> 移除某个存储箱子信息 </summary>
    public void TryRemoveCacheBox(CacheBox _cacheBox) {
        for (int i = 0; i < AllCacheBoxList.Count; i++) {
            if (AllCacheBoxList[i].CacheBox == _cacheBox) {
                // Removes every entry for the box.
                AllCacheBoxList.RemoveAt(i);
            }
        }
    }

    /// <summary> 修改指定存储箱子的存储类型 </summary>
    public void TrySetCacheBoxType(CacheBox _cacheBox, int _cacheBoxType) {
        for (int i = 0; i < AllCacheBoxList.Count; i++) {
            if (AllCacheBoxList[i].CacheBox == _cacheBox) {
                // Changes only the registry's CacheBoxType. The search compares this for candidate
                // filtering but compares the box's own CacheBoxType in its first stage.
                AllCacheBoxList[i].CacheBoxType = _cacheBoxType;
            }
        }
    }

    /// <summary> 尝试检验此存储仓库是否符合 “有父物体” </summary>
    public bool TryCheckCacheBox(CacheBox _cacheBox) {
        // Dereferences _cacheBox straight away, so callers pass only boxes taken from registry
        // entries.
        if (_cacheBox.BelongToRoomItem != null) {
            return true;
        } else {
            print("!!检查到无所属存储");
            return false;
        }
    }

    /// <summary> 清除当前所有存储 </summary>
    public void TryClearAllCacheBox() {
        // Clears only the registry. TaskItems that still point to boxes are kept.
        AllCacheBoxList.Clear();
    }

    /// <summary> 获得最佳匹配的存储箱子 </summary>
    public CacheBox GetBestRoomByItem1(string itemName, float ItemNum, Vector2 fromPos, int searchType, int numType) {
        //先搜索仓库和有同类物资的
        sameItemBoxList = AllCacheBoxList.FindAll(x => x.CacheBox.CurrCacheItems.itemName == itemName && (x.CacheBoxType == searchType || x.CacheBoxType == 3));
        // Follows the same stages as GetBestRoomByItem, except the candidate list goes into the
        // sameItemBoxList field rather than a local.
        if (sameItemBoxList != null && sameItemBoxList.Count > 0) {
            int[] index = new int[sameItemBoxList.Count];//声明映射数组

            for (int i = 0; i < index.Length; i++) {
                index[i] = i;//数组初始化
            }

            int[] randomIndex = index.OrderBy(x => System.Guid.NewGuid()).ToArray();

            for (int i = 0; i < sameItemBoxList.Count; i++) {
                if (numType == 1) {
                    if (sameItemBoxList[randomIndex[i]].CacheBox.CacheBoxType == searchType && sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum >= ItemNum && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                } else {
                    if (sameItemBoxList[randomIndex[i]].CacheBox.CacheBoxType == searchType && (sameItemBoxList[randomIndex[i]].CacheBox.Accommodation - sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum) >= (ItemNum / 3f) && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox) && sameItemBoxList[randomIndex[i]].CacheBox.IsAllowItem(itemName)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                }
            }

            //如果上面寻找失败了，则到原本的库存上寻找  这里不用检查物品类型
            for (int i = 0; i < sameItemBoxList.Count; i++) {
                if (numType == 1) {
                    if (sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum >= ItemNum && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                } else {
                    if ((sameItemBoxList[randomIndex[i]].CacheBox.Accommodation - sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum) >= ItemNum && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox) && sameItemBoxList[randomIndex[i]].CacheBox.IsAllowItem(itemName)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                }
            }

            if (numType == 1) {
                for (int i = 0; i < sameItemBoxList.Count; i++) {
                    if (sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum > (ItemNum / 4f) && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                }
            } else {
                for (int i = 0; i < sameItemBoxList.Count; i++) {
                    if ((sameItemBoxList[randomIndex[i]].CacheBox.Accommodation - sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum) > (ItemNum / 4f) && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox) && sameItemBoxList[randomIndex[i]].CacheBox.IsAllowItem(itemName)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                }
            }
        }

        /* 此处已经寻找不到了 则取一个空箱子设置物品后返回 (需要注意的是该箱子物品种类需要检测一下) */
        for (int i = 0; i < AllCacheBoxList.Count; i++) {
            if (searchType == 1 || searchType == 3) {
                if (numType == 2 && AllCacheBoxList[i].CacheBox.CurrCacheItems.itemName == string.Empty && AllCacheBoxList[i].CacheBox.CacheBoxType == 3 && TryCheckCacheBox(AllCacheBoxList[i].CacheBox) && AllCacheBoxList[i].CacheBox.IsAllowItem(itemName)) {
                    AllCacheBoxList[i].CacheBox.CurrCacheItems.itemName = itemName;
                    AllCacheBoxList[i].CacheBox.CurrCacheItems.itemNum = 0;
                    return AllCacheBoxList[i].CacheBox;
                }
            }
        }

        //如果还是失败了，就只随机返回一个存储物品种类是本次物品的cachebox
        if (sameItemBoxList != null && sameItemBoxList.Count > 0) {
            int[] index = new int[sameItemBoxList.Count];//声明映射数组

            for (int i = 0; i < index.Length; i++) {
                index[i] = i;//数组初始化
            }

            int[] randomIndex = index.OrderBy(x => System.Guid.NewGuid()).ToArray();

            if (numType == 1) {
                for (int i = 0; i < sameItemBoxList.Count; i++) {
                    if (sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum > 0 && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                }
            } else {
                for (int i = 0; i < sameItemBoxList.Count; i++) {
                    if ((sameItemBoxList[randomIndex[i]].CacheBox.Accommodation - sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum) > 0 && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox) && sameItemBoxList[randomIndex[i]].CacheBox.IsAllowItem(itemName)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                }
            }
        }

        return null;
    }
    /// <summary>
    /// numType 1 means fetching, which needs stock in itemNum; any other value means depositing,
    /// which needs free space, Accommodation minus itemNum. Candidates are registry entries whose
    /// box already holds itemName and whose registry type is searchType or 3. Stage one also
    /// requires the box's own type to equal searchType and asks for the full amount, or for a
    /// deposit at least a third of it. Later stages relax this to the full amount, then more than a
    /// quarter, then an empty type-3 box, then anything nonzero.
    /// </summary>
    public CacheBox GetBestRoomByItem(string itemName, float ItemNum, Vector2 fromPos, int searchType, int numType) {
        //先搜索仓库和有同类物资的
        var sameItemBoxList = AllCacheBoxList.FindAll(x => x.CacheBox.CurrCacheItems.itemName == itemName && (x.CacheBoxType == searchType || x.CacheBoxType == 3));
        if (sameItemBoxList != null && sameItemBoxList.Count > 0) {
            int[] index = new int[sameItemBoxList.Count];//声明映射数组

            for (int i = 0; i < index.Length; i++) {
                index[i] = i;//数组初始化
            }

            // Sorting the indices by fresh Guids shuffles them, so equally good boxes are picked
            // at random instead of in registry order. randomIndex[i] maps a loop position to a
            // list index.
            int[] randomIndex = index.OrderBy(x => System.Guid.NewGuid()).ToArray();

            for (int i = 0; i < sameItemBoxList.Count; i++) {
                if (numType == 1) {
                    if (sameItemBoxList[randomIndex[i]].CacheBox.CacheBoxType == searchType && sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum >= ItemNum && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                } else {
                    // For a deposit of ItemNum 12, this stage accepts 4 or more free slots. Stage
                    // two then asks for at least 12 and stage three for more than 3.
                    if (sameItemBoxList[randomIndex[i]].CacheBox.CacheBoxType == searchType && (sameItemBoxList[randomIndex[i]].CacheBox.Accommodation - sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum) >= (ItemNum / 3f) && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox) && sameItemBoxList[randomIndex[i]].CacheBox.IsAllowItem(itemName)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                }
            }

            //如果上面寻找失败了，则到原本的库存上寻找  这里不用检查物品类型
            for (int i = 0; i < sameItemBoxList.Count; i++) {
                if (numType == 1) {
                    if (sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum >= ItemNum && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                } else {
                    if ((sameItemBoxList[randomIndex[i]].CacheBox.Accommodation - sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum) >= ItemNum && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox) && sameItemBoxList[randomIndex[i]].CacheBox.IsAllowItem(itemName)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                }
            }

            // Worked example: fetching ItemNum 8 accepts a box holding 3 here, because 3 > 2.
            // Stage one rejected it, since it needed 8.
            if (numType == 1) {
                for (int i = 0; i < sameItemBoxList.Count; i++) {
                    if (sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum > (ItemNum / 4f) && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                }
            } else {
                for (int i = 0; i < sameItemBoxList.Count; i++) {
                    if ((sameItemBoxList[randomIndex[i]].CacheBox.Accommodation - sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum) > (ItemNum / 4f) && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox) && sameItemBoxList[randomIndex[i]].CacheBox.IsAllowItem(itemName)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                }
            }
        }

        /* 此处已经寻找不到了 则取一个空箱子设置物品后返回 (需要注意的是该箱子物品种类需要检测一下) */
        for (int i = 0; i < AllCacheBoxList.Count; i++) {
            // Runs only for searchType 1 or 3 with numType 2, so fetches never claim an empty box.
            if (searchType == 1 || searchType == 3) {
                if (numType == 2 && AllCacheBoxList[i].CacheBox.CurrCacheItems.itemName == string.Empty && AllCacheBoxList[i].CacheBox.CacheBoxType == 3 && TryCheckCacheBox(AllCacheBoxList[i].CacheBox) && AllCacheBoxList[i].CacheBox.IsAllowItem(itemName)) {
                    // Claims the first box of type 3 in registry order with no item name set that
                    // allows the item. It writes the item name into the box and zeroes its count
                    // before returning it.
                    AllCacheBoxList[i].CacheBox.CurrCacheItems.itemName = itemName;
                    AllCacheBoxList[i].CacheBox.CurrCacheItems.itemNum = 0;
                    return AllCacheBoxList[i].CacheBox;
                }
            }
        }

        //如果还是失败了，就只随机返回一个存储物品种类是本次物品的cachebox
        if (sameItemBoxList != null && sameItemBoxList.Count > 0) {
            int[] index = new int[sameItemBoxList.Count];//声明映射数组

            for (int i = 0; i < index.Length; i++) {
                index[i] = i;//数组初始化
            }

            int[] randomIndex = index.OrderBy(x => System.Guid.NewGuid()).ToArray();

            if (numType == 1) {
                for (int i = 0; i < sameItemBoxList.Count; i++) {
                    if (sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum > 0 && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                }
            } else {
                for (int i = 0; i < sameItemBoxList.Count; i++) {
                    if ((sameItemBoxList[randomIndex[i]].CacheBox.Accommodation - sameItemBoxList[randomIndex[i]].CacheBox.CurrCacheItems.itemNum) > 0 && TryCheckCacheBox(sameItemBoxList[randomIndex[i]].CacheBox) && sameItemBoxList[randomIndex[i]].CacheBox.IsAllowItem(itemName)) {
                        return sameItemBoxList[randomIndex[i]].CacheBox;
                    }
                }
            }
        }

        // Null when every stage fails, which includes an empty registry.
        return null;
    }

    #endregion

    /// <summary>
    /// Written by GetBestRoomByItem1. GetBestRoomByItem declares a local of the same name, which
    /// shadows this field.
    /// </summary>
    private List<CacheBoxManageItem> sameItemBoxList;
}
