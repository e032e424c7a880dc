/*
 * Drives one worker through an endless coroutine loop. A fired worker leaves once empty-handed,
 * carried goods are put down, the worker sleeps in a dorm outside the hours in WorkTimeList, and
 * otherwise asks for a task and runs it. Tasks, target boxes and move speed come through a
 * handshake: the worker clears a public flag, sends a report to MachineRunManage, and yields each
 * frame until the flag is set from outside. Carried goods stay in TargetItem and CurrtargetItemNum
 * across tasks, so an aborted carry leaves them in hand for the next pass to put down. Fatigue
 * from Work lowers the efficiency rate, which both lengthens work and slows walking; finished
 * tasks and mined units raise WorkNum, which sets the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 员工：在工作时间向任务队列领取任务（搬运、维修、开采、研究），工作时间外回宿舍睡觉
/// </summary>
public class People : MonoBehaviour
{
    [SerializeField]
    private PeopleClass peopleClass;
    [SerializeField]
    private float hp = 100;
    [SerializeField]
    private float maxHp = 100;
    [SerializeField]
    private float attackPower = 5;
    /// <summary>
    /// Hours of the game day, matched against GameTimeInt, in which the worker takes tasks. The
    /// default of 8 through 19 inclusive displays as 8:00-20:00.
    /// </summary>
    private List<int> workTimeList = new List<int> { 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 };
    private string targetItem = string.Empty;
    /// <summary>
    /// Amount of TargetItem currently carried. Above zero with no task, it sends the loop into
    /// PutDownItem.
    /// </summary>
    private float currtargetItemNum;
    private int workNum;
    private bool isFired;
    private string joinDate;
    private TaskItem taskItem;
    private PeopleStatusEnum peopleStatus = PeopleStatusEnum.Idle;
    /// <summary>
    /// Last rate computed by GetEffectWorkRate. MoveTo reuses it as a speed multiplier until the
    /// next Work call updates it.
    /// </summary>
    private float moveSpeedRate = 1;

    /// <summary>
    /// Dorm and bed held while sleeping. Sleep sets them on its first call, and WakeUp clears them
    /// and undoes the dorm's PeopleNum increment.
    /// </summary>
    private Dorm sleepDorm;
    private Bed sleepBed;
    /// <summary>
    /// Research bench claimed through SetOperateMachine; released on restart, on leaving and when
    /// research ends.
    /// </summary>
    private ManualMachine operateMachine;

    /// <summary>
    /// MachineRunManage 请求协议
    /// </summary>
    public bool isGetedCacheBox;
    /// <summary>
    /// Answer slot for FindCacheBox. Read it only after isGetedCacheBox turns true; it can still be
    /// null when no box was found.
    /// </summary>
    public CacheBox TargetCacheBox;
    /// <summary>
    /// Set from outside once a task request is answered. TaskItem may still be null then, which
    /// leaves the worker idle for ten seconds.
    /// </summary>
    public bool isGetedTask;
    public bool isSetedMoveSpeed;

    /// <summary>
    /// 升级所需累计工作量 (Lv2,Lv3,Lv4,Lv5)
    /// </summary>
    private static readonly int[] levelWorkNums = { 100, 300, 600, 1000 };
    /// <summary>
    /// Both arrays are indexed by level minus one. carryEffects scales both carry weight and pieces
    /// per trip; payEffects scales pay.
    /// </summary>
    private static readonly float[] carryEffects = { 1f, 1.1f, 1.2f, 1.35f, 1.5f };
    private static readonly float[] payEffects = { 1f, 1.1f, 1.2f, 1.3f, 1.4f };

    public PeopleClass PeopleClass { get => peopleClass; set => peopleClass = value; }
    public float Hp { get => hp; set => hp = value; }
    public float MaxHp { get => maxHp; set => maxHp = value; }
    public string TargetItem { get => targetItem; set => targetItem = value; }
    public float CurrtargetItemNum { get => currtargetItemNum; set => currtargetItemNum = value; }
    public int WorkNum { get => workNum; set => workNum = value; }
    public bool IsFired { get => isFired; set => isFired = value; }
    public string JoinDate { get => joinDate; set => joinDate = value; }
    public TaskItem TaskItem { get => taskItem; set => taskItem = value; }
    public PeopleStatusEnum PeopleStatus { get => peopleStatus; set => peopleStatus = value; }

    /// <summary>
    /// 工作时间（小时），赋值时复制一份，避免多人共用同一列表
    /// </summary>
    public List<int> WorkTimeList
    {
        get { return workTimeList; }
        set { workTimeList = new List<int>(value); }
    }

    /// <summary>
    /// 等级由累计工作量决定 1~5
    /// </summary>
    public int Level
    {
        get
        {
            // Counts the thresholds reached: WorkNum 350 passes 100 and 300, giving level 3; 1000
            // or more gives 5.
            int level = 1;
            for (int i = 0; i < levelWorkNums.Length; i++)
            {
                if (WorkNum >= levelWorkNums[i])
                {
                    level++;
                }
            }
            return level;
        }
    }

    void Awake()
    {
        JoinDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
    }

    void Start()
    {
        StartCoroutine(WorkCoroutine());
    }

    #region 信息

    public float TryGetLevelMaxNum()
    {
        // Threshold for the next level. Level 3 reads index 2, i.e. 600; at level 5 the index is
        // clamped to 3, so 1000 is returned.
        return levelWorkNums[Mathf.Clamp(Level - 1, 0, levelWorkNums.Length - 1)];
    }

    /// <summary>
    /// 等级效果 2:搬运重量 3:单次搬运数量 4:工资
    /// </summary>
    public float TryGetLevelEffectValue(int levelNo, int type)
    {
        // Levels out of range are clamped into 1..5 before indexing. Any type other than 2, 3 or 4
        // yields a neutral 1.
        int index = Mathf.Clamp(levelNo, 1, 5) - 1;
        if (type == 2 || type == 3)
        {
            return carryEffects[index];
        }
        else if (type == 4)
        {
            return payEffects[index];
        }
        return 1;
    }

    public float TryGetLevelEffectValue(int type)
    {
        return TryGetLevelEffectValue(Level, type);
    }

    /// <summary>
    /// 工作效率：疲劳越高效率越低（最低0.5），再乘以事件影响；同时作用于移动速度
    /// </summary>
    public float GetEffectWorkRate()
    {
        // Before the event factor, fatigue 0 gives 1.0 and fatigue 100 gives 0.5. For example,
        // fatigue 60 with an event rate of 1 yields 0.7. Storing the result in moveSpeedRate ties
        // walking speed to the same value.
        float rate = (1 - PeopleClass.Fatige / 200f) * MonoSingletonBase<GameEventManage>.Instance.TryGetWorkRate();
        moveSpeedRate = rate;
        return rate;
    }

    public string TryGetEffectWorkRateInfoStr()
    {
        return "疲劳:" + PeopleClass.Fatige.ToString("F0") + "/100 效率x" + (1 - PeopleClass.Fatige / 200f).ToString("F2") + "\n" +
               "事件影响:x" + MonoSingletonBase<GameEventManage>.Instance.TryGetWorkRate().ToString("F2");
    }

    private string TryGetLevelEffectStr(int levelNo)
    {
        return "搬运重量x" + TryGetLevelEffectValue(levelNo, 2).ToString("F2") + " 单次搬运x" + TryGetLevelEffectValue(levelNo, 3).ToString("F2") + " 工资x" + TryGetLevelEffectValue(levelNo, 4).ToString("F2");
    }

    public string TryGetLevelInfo()
    {
        string str = "当前等级:" + TryGetLevelEffectStr(Level) + "\n";
        if (Level >= 5)
        {
            str += "下一等级:无";
        }
        else
        {
            // TryGetLevelMaxNum is the work total needed to reach Level + 1, so it labels the next
            // level's row.
            str += "下一等级(" + TryGetLevelMaxNum() + "):" + TryGetLevelEffectStr(Level + 1);
        }
        return str;
    }

    public string TryGetStaffType()
    {
        return PeopleClass.GetStaffTypeStr() + (IsFired ? "(已辞退)" : string.Empty);
    }

    public string TryGetCurrMoveSpeedStr()
    {
        return "(x" + moveSpeedRate.ToString("F2") + ")";
    }

    /// <summary>
    /// 连续的小时合并显示，例：8:00-12:00 14:00-18:00
    /// </summary>
    public string TryGetWorkTimeStr()
    {
        // Sorted on a copy, so the worker's stored list keeps its order.
        List<int> hours = new List<int>(WorkTimeList);
        hours.Sort();
        string str = string.Empty;
        for (int i = 0; i < hours.Count; i++)
        {
            int start = hours[i];
            // A run grows while the next hour is at most one more, so duplicates merge too. For
            // example, {8,9,10,14,15} gives 8:00-11:00 14:00-16:00.
            while (i + 1 < hours.Count && hours[i + 1] <= hours[i] + 1)
            {
                i++;
            }
            str += start + ":00-" + (hours[i] + 1) + ":00 ";
        }
        return str == string.Empty ? "无" : str.TrimEnd();
    }

    #endregion

    #region 交互

    public void OnClickPeople()
    {
        MonoSingletonBase<FactoryInfoPanel>.Instance.OnClickPeople(this);
        MonoSingletonBase<MapCamera>.Instance.ClickToFollow(gameObject);
    }

    /// <summary>
    /// 受到伤害（攻击者不为空时反击）
    /// </summary>
    public void SetHp(float value, GameObject attackObj)
    {
        // value is added, so damage is passed as a negative amount; the result stays within
        // 0..MaxHp.
        Hp = Mathf.Clamp(Hp + value, 0, MaxHp);
        if (Hp <= 0)
        {
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("员工" + PeopleClass.PersonName + "伤势过重，离开了工厂");
            LeaveFactory();
            return;
        }
        // The counterattack happens only when the worker survives and the attacker carries an
        // Enemy component.
        if (attackObj != null && attackObj.GetComponent<Enemy>() != null)
        {
            attackObj.GetComponent<Enemy>().Hp -= attackPower;
        }
    }

    /// <summary>
    /// 放弃当前任务并重新开始工作循环
    /// </summary>
    public void ReStartCoroutines()
    {
        // Stopping all coroutines also ends any nested carry, sleep or wait. The held task is
        // therefore handed back to the queue and the bench released before the loop starts fresh.
        StopAllCoroutines();
        if (TaskItem != null)
        {
            MonoSingletonBase<TaskQueueManage>.Instance.TryGiveUpWork(TaskItem);
            TaskItem = null;
        }
        SetOperateMachine(null);
        StartCoroutine(WorkCoroutine());
    }

    #endregion

    #region 工作

    private bool IsWorkTime()
    {
        return WorkTimeList.Contains(MonoSingletonBase<GameTimeManage>.Instance.GameTimeInt);
    }

    private IEnumerator WorkCoroutine()
    {
        while (true)
        {
            // The branch order matters. A fired worker leaves only when taskless and empty-handed.
            // Carried goods are put down before sleeping, even outside working hours. A worker
            // still holding a task keeps working past the end of the shift.
            if (IsFired && TaskItem == null && CurrtargetItemNum <= 0)
            {
                LeaveFactory();
                yield break;
            }
            if (TaskItem == null && CurrtargetItemNum > 0)
            {
                WakeUp();
                PeopleStatus = PeopleStatusEnum.OnWork;
                yield return PutDownItem();
            }
            else if (TaskItem == null && !IsWorkTime())
            {
                yield return Sleep();
            }
            else
            {
                WakeUp();
                // A fired worker no longer requests tasks but can finish one already held.
                if (TaskItem == null && !IsFired)
                {
                    isGetedTask = false;
                    MonoSingletonBase<MachineRunManage>.Instance.TryReportPeopleReceiveTaskReport(new PeopleWaitCacheReport(this));
                    // Polls once per frame until the request is answered. The reset above keeps a
                    // stale true from skipping the wait.
                    while (!isGetedTask)
                    {
                        yield return null;
                    }
                }
                if (TaskItem != null)
                {
                    PeopleStatus = PeopleStatusEnum.OnWork;
                    yield return DoTask(TaskItem);
                }
                else
                {
                    PeopleStatus = PeopleStatusEnum.Idle;
                    // Waits ten seconds before asking again, so an empty queue is not polled every
                    // frame.
                    yield return GameManage.waitFor10Seconds;
                }
            }
        }
    }

    private IEnumerator DoTask(TaskItem task)
    {
        switch (task.TaskItemType)
        {
            case TaskItem.taskItemTypeEnum.CarryInCacheBox:
                yield return CarryIn(task);
                break;
            case TaskItem.taskItemTypeEnum.CarryOutCacheBox:
                yield return CarryOut(task);
                break;
            case TaskItem.taskItemTypeEnum.RepairMachine:
                yield return Repair(task);
                break;
            case TaskItem.taskItemTypeEnum.Exploit:
                yield return Exploit(task);
                break;
            case TaskItem.taskItemTypeEnum.Research:
                yield return Research(task);
                break;
            default:
                // Task types not handled above are removed from the queue and dropped, so the loop
                // asks for a new task on its next pass.
                MonoSingletonBase<TaskQueueManage>.Instance.TryRemoveWork(task);
                TaskItem = null;
                break;
        }
    }

    /// <summary>
    /// 本次能搬运的数量（整数件，受单次数量和负重限制）
    /// </summary>
    private float TryGetCarryNum(string itemName, float needNum)
    {
        float weight = MonoSingletonBase<ItemManage>.Instance.TryGetItemWeight(itemName);
        // Takes the smaller of the per-trip count and the weight limit, floors it to whole pieces,
        // then caps it at the amount needed. For example, at level 1 with CarryOneTime 5,
        // CarryingWeight 50 and item weight 4, min(5, 12.5) = 5, and a need of 3 returns 3.
        return Mathf.Min(Mathf.Floor(Mathf.Min(PeopleClass.CarryOneTime * TryGetLevelEffectValue(3), PeopleClass.CarryingWeight * TryGetLevelEffectValue(2) / weight)), needNum);
    }

    /// <summary>
    /// 从仓库/产出箱取物资补充到任务箱子
    /// </summary>
    private IEnumerator CarryIn(TaskItem task)
    {
        CacheBox taskBox = task.TaskCacheBox;
        string itemName = taskBox.CurrCacheItems.itemName;
        // The need is the free space in the task box, so a full box finishes the task at once with
        // nothing carried.
        float carryNum = TryGetCarryNum(itemName, taskBox.Accommodation - taskBox.CurrCacheItems.itemNum);
        if (carryNum <= 0)
        {
            FinishTask(task);
            yield break;
        }
        yield return FindCacheBox(itemName, carryNum, 2, 1);
        CacheBox fromBox = TargetCacheBox;
        // A source equal to the task box would take goods out and put them back into the same box,
        // so the task is returned to the queue instead.
        if (fromBox == null || fromBox == taskBox)
        {
            GiveUpTask(task);
            yield break;
        }
        task.TargetCacheBox = fromBox;
        yield return MoveTo(fromBox.transform.position);
        // Each resume after a yield rechecks that this is still the current task and that the box
        // still exists, because either can change while walking or working. Bailing out keeps any
        // goods in hand for PutDownItem.
        if (TaskItem != task)
        {
            yield break;
        }
        // The source may have been emptied or changed while walking; TryTakeItem then fails and
        // the task goes back to the queue.
        if (!TryTakeItem(fromBox, itemName, carryNum))
        {
            GiveUpTask(task);
            yield break;
        }
        yield return Work(1);
        if (taskBox == null || TaskItem != task)
        {
            yield break;
        }
        yield return MoveTo(taskBox.transform.position);
        if (taskBox == null || TaskItem != task)
        {
            yield break;
        }
        // TryPutItem may place only part of the load; the rest stays in hand and PutDownItem drops
        // it later.
        TryPutItem(taskBox);
        yield return Work(1);
        FinishTask(task);
    }

    /// <summary>
    /// 把任务箱子中的物资搬到缓存箱/仓库
    /// </summary>
    private IEnumerator CarryOut(TaskItem task)
    {
        CacheBox taskBox = task.TaskCacheBox;
        string itemName = taskBox.CurrCacheItems.itemName;
        float carryNum = TryGetCarryNum(itemName, taskBox.CurrCacheItems.itemNum);
        if (carryNum <= 0)
        {
            FinishTask(task);
            yield break;
        }
        yield return FindCacheBox(itemName, carryNum, 1, 2);
        CacheBox toBox = TargetCacheBox;
        if (toBox == null || toBox == taskBox)
        {
            GiveUpTask(task);
            yield break;
        }
        task.TargetCacheBox = toBox;
        // Here the task box is the source, so the worker walks to it first and the found box is
        // the destination.
        yield return MoveTo(taskBox.transform.position);
        if (taskBox == null || TaskItem != task)
        {
            yield break;
        }
        // An empty task box means there is nothing left to move, so the task is finished rather
        // than handed back.
        if (!TryTakeItem(taskBox, itemName, carryNum))
        {
            FinishTask(task);
            yield break;
        }
        yield return Work(1);
        if (toBox == null || TaskItem != task)
        {
            yield break;
        }
        yield return MoveTo(toBox.transform.position);
        if (toBox == null || TaskItem != task)
        {
            yield break;
        }
        TryPutItem(toBox);
        yield return Work(1);
        FinishTask(task);
    }

    /// <summary>
    /// 手中有物品且无任务时，找合适的箱子放下（找不到则等待重试）
    /// </summary>
    private IEnumerator PutDownItem()
    {
        yield return FindCacheBox(TargetItem, CurrtargetItemNum, 1, 2);
        CacheBox toBox = TargetCacheBox;
        // When no box was found, the worker waits forty seconds before the loop tries again with
        // the same goods.
        if (toBox == null)
        {
            yield return GameManage.waitFor40Seconds;
            yield break;
        }
        yield return MoveTo(toBox.transform.position);
        if (toBox != null)
        {
            TryPutItem(toBox);
            yield return Work(1);
        }
    }

    /// <summary>
    /// Starts a search request and waits until it is answered. searchType and numType are passed
    /// through unchanged in the report.
    /// </summary>
    private IEnumerator FindCacheBox(string itemName, float itemNum, int searchType, int numType)
    {
        isGetedCacheBox = false;
        TargetCacheBox = null;
        MonoSingletonBase<MachineRunManage>.Instance.TryReportPeopleWaitCacheReport(new PeopleWaitCacheReport(this, itemName, itemNum, transform.position, searchType, numType));
        while (!isGetedCacheBox)
        {
            yield return null;
        }
    }

    private bool TryTakeItem(CacheBox cacheBox, string itemName, float num)
    {
        // Refuses a missing box or one holding a different item, so a box whose contents changed
        // during the walk yields false.
        if (cacheBox == null || cacheBox.CurrCacheItems.itemName != itemName)
        {
            return false;
        }
        // Takes at most what the box holds. For example, wanting 5 from a box of 3 takes 3 and
        // adds it to what is already carried.
        float takeNum = Mathf.Min(num, cacheBox.CurrCacheItems.itemNum);
        if (takeNum <= 0)
        {
            return false;
        }
        cacheBox.CurrCacheItems.itemNum -= takeNum;
        TargetItem = itemName;
        CurrtargetItemNum += takeNum;
        return true;
    }

    private void TryPutItem(CacheBox cacheBox)
    {
        // Puts only into a box holding the same item or none, and only if the box allows that
        // item. For example, carrying 8 into a box of capacity 20 that holds 15 puts 5 and keeps
        // 3.
        if ((cacheBox.CurrCacheItems.itemName == TargetItem || cacheBox.CurrCacheItems.itemName == string.Empty) && cacheBox.IsAllowItem(TargetItem))
        {
            float putNum = Mathf.Min(CurrtargetItemNum, cacheBox.Accommodation - cacheBox.CurrCacheItems.itemNum);
            if (putNum > 0)
            {
                cacheBox.CurrCacheItems.itemName = TargetItem;
                cacheBox.CurrCacheItems.itemNum += putNum;
                CurrtargetItemNum -= putNum;
            }
        }
        // Clears the carried item name once nothing is left, so the next pickup starts clean.
        if (CurrtargetItemNum <= 0)
        {
            CurrtargetItemNum = 0;
            TargetItem = string.Empty;
        }
    }

    /// <summary>
    /// 维修：故障机器恢复运行，房间恢复满血
    /// </summary>
    private IEnumerator Repair(TaskItem task)
    {
        RoomItem roomItem = task.TaskRoomItem;
        yield return MoveTo(roomItem.transform.position);
        if (roomItem == null || TaskItem != task)
        {
            yield break;
        }
        // Work(5) lasts five seconds at full efficiency and longer when tired.
        yield return Work(5);
        if (roomItem == null || TaskItem != task)
        {
            yield break;
        }
        // Only an Error status is reset; a stopped or short-of-material machine keeps its status.
        // The room's hp is refilled either way.
        if (roomItem.Machine != null && roomItem.Machine.MachineRunStatus == MachineRunStatusEnum.Error)
        {
            roomItem.Machine.MachineRunStatus = MachineRunStatusEnum.Runing;
        }
        roomItem.Hp = roomItem.MaxHp;
        FinishTask(task);
    }

    /// <summary>
    /// 开采：挖到矿箱满、矿空、暂停开采、下班或有维修任务为止
    /// </summary>
    private IEnumerator Exploit(TaskItem task)
    {
        RoomItem roomItem = task.TaskRoomItem;
        // Mining continues only while this is still the current task, it is working time, and the
        // task priority is not negative.
        System.Func<bool> isGoOn = () => TaskItem == task && IsWorkTime() && task.TaskPriority >= 0;
        yield return MoveTo(roomItem.transform.position);
        while (roomItem != null && TaskItem == task && roomItem.Digging != null)
        {
            yield return Work(3, isGoOn);
            // Exploit() returning false ends the loop, so an emptied deposit finishes the task.
            if (roomItem == null || !isGoOn() || !roomItem.Digging.Exploit())
            {
                break;
            }
            // Each mined unit raises WorkNum once, and FinishTask adds one more when the loop
            // ends.
            WorkNum++;
            // A queued repair task breaks the loop, so this task is finished and the worker can
            // take the repair on the next pass.
            if (IsFired || MonoSingletonBase<TaskQueueManage>.Instance.TryCheckIsHaveTask(TaskItem.taskItemTypeEnum.RepairMachine))
            {
                break;
            }
        }
        if (TaskItem == task)
        {
            FinishTask(task);
        }
    }

    /// <summary>
    /// 研究：操作实验室的实验台直到下班
    /// </summary>
    private IEnumerator Research(TaskItem task)
    {
        RoomItem roomItem = task.TaskRoomItem;
        yield return MoveTo(roomItem.transform.position);
        ManualMachine manualMachine = roomItem != null ? roomItem.GetComponentInChildren<ManualMachine>() : null;
        // A bench run by someone else sends the task back; a bench already run by this worker is
        // reused.
        if (manualMachine == null || (manualMachine.OperatePeople != null && manualMachine.OperatePeople != this))
        {
            GiveUpTask(task);
            yield break;
        }
        SetOperateMachine(manualMachine);
        System.Func<bool> isGoOn = () => TaskItem == task && IsWorkTime() && !IsFired;
        while (roomItem != null && isGoOn())
        {
            // Each ten-second block counts as one unit of work. A block is cut short when the
            // shift ends, the task changes or the worker is fired.
            yield return Work(10, isGoOn);
            WorkNum++;
        }
        SetOperateMachine(null);
        if (TaskItem == task)
        {
            FinishTask(task);
        }
    }

    private void SetOperateMachine(ManualMachine manualMachine)
    {
        // Clears the old bench only if it still points to this worker, so another worker's claim
        // is not erased.
        if (operateMachine != null && operateMachine.OperatePeople == this)
        {
            operateMachine.OperatePeople = null;
        }
        operateMachine = manualMachine;
        if (operateMachine != null)
        {
            operateMachine.OperatePeople = this;
        }
    }

    /// <summary>
    /// 工作一段时间（受效率影响），期间积累疲劳；isGoOn 不再成立时提前停下
    /// </summary>
    private IEnumerator Work(float seconds, System.Func<bool> isGoOn = null)
    {
        // needTime grows as efficiency drops: 3 seconds at rate 0.5 takes 6 real seconds. Fatigue
        // then grows by the share actually done, so stopping halfway through a 3-second block adds
        // 1.5, capped at 100.
        float needTime = seconds / GetEffectWorkRate();
        float workTime = 0;
        while (workTime < needTime && (isGoOn == null || isGoOn()))
        {
            yield return null;
            workTime += Time.deltaTime;
        }
        PeopleClass.Fatige = Mathf.Min(100, PeopleClass.Fatige + seconds * workTime / needTime);
    }

    private void FinishTask(TaskItem task)
    {
        MonoSingletonBase<TaskQueueManage>.Instance.TryFinishWork(task);
        // TaskItem is cleared only if it is still this task, in case another task was assigned
        // meanwhile.
        if (TaskItem == task)
        {
            TaskItem = null;
        }
        WorkNum++;
    }

    private void GiveUpTask(TaskItem task)
    {
        MonoSingletonBase<TaskQueueManage>.Instance.TryGiveUpWork(task);
        if (TaskItem == task)
        {
            TaskItem = null;
        }
    }

    /// <summary>
    /// 按移动速度走到目标位置
    /// </summary>
    private IEnumerator MoveTo(Vector3 targetPos)
    {
        // Waits for the move-speed handshake before walking. The speed used is
        // PeopleClass.CurrMoveSpeed times the last efficiency rate.
        isSetedMoveSpeed = false;
        MonoSingletonBase<MachineRunManage>.Instance.TryReportPeopleSetMoveSpeedReport(new PeopleWaitCacheReport(this));
        while (!isSetedMoveSpeed)
        {
            yield return null;
        }
        // Keeps the current z, so only x and y change while walking.
        targetPos.z = transform.position.z;
        while (true)
        {
            Vector3 dir = targetPos - transform.position;
            float step = PeopleClass.CurrMoveSpeed * moveSpeedRate * Time.deltaTime;
            // Snapping once the target is within one step keeps the worker from overshooting and
            // jittering around it.
            if (dir.magnitude <= step)
            {
                transform.position = targetPos;
                break;
            }
            transform.position += dir.normalized * step;
            yield return null;
        }
    }

    #endregion

    #region 休息

    /// <summary>
    /// 到宿舍空床位睡觉，恢复疲劳和体力；没有宿舍则原地等待
    /// </summary>
    private IEnumerator Sleep()
    {
        if (sleepDorm == null)
        {
            // Only the first call in an off-duty stretch finds a dorm and walks to it; later calls
            // keep that dorm and just rest.
            Dorm dorm = MonoSingletonBase<FactoryInfoPanel>.Instance.TryGetUnknowDorm();
            if (dorm != null)
            {
                sleepDorm = dorm;
                // The dorm count rises even when no free bed is found. In that case the worker
                // walks to the dorm position instead.
                dorm.PeopleNum++;
                Vector3 bedPos = dorm.TryGetDormPos();
                for (int i = 0; i < dorm.bedTrans.Length; i++)
                {
                    Bed bed = dorm.bedTrans[i].GetComponent<Bed>();
                    if (bed != null && bed.People == null)
                    {
                        sleepBed = bed;
                        bed.People = this;
                        bedPos = bed.transform.position;
                        break;
                    }
                }
                PeopleStatus = PeopleStatusEnum.Idle;
                yield return MoveTo(bedPos);
            }
        }
        // Without a dorm the worker idles in place and recovers nothing. In a dorm, each
        // ten-second cycle removes 1 fatigue and adds 1 hp.
        PeopleStatus = sleepDorm != null ? PeopleStatusEnum.Sleep : PeopleStatusEnum.Idle;
        yield return GameManage.waitFor10Seconds;
        if (sleepDorm != null)
        {
            PeopleClass.Fatige = Mathf.Max(0, PeopleClass.Fatige - 1);
            Hp = Mathf.Min(MaxHp, Hp + 1);
        }
    }

    private void WakeUp()
    {
        // Called at the start of every non-sleep branch; it changes something only while the
        // worker holds a dorm or a bed.
        if (sleepBed != null && sleepBed.People == this)
        {
            sleepBed.People = null;
        }
        if (sleepDorm != null)
        {
            sleepDorm.PeopleNum--;
        }
        sleepBed = null;
        sleepDorm = null;
    }

    /// <summary>
    /// 离开工厂（辞退或受伤过重）
    /// </summary>
    private void LeaveFactory()
    {
        WakeUp();
        SetOperateMachine(null);
        if (TaskItem != null)
        {
            MonoSingletonBase<TaskQueueManage>.Instance.TryGiveUpWork(TaskItem);
            TaskItem = null;
        }
        MonoSingletonBase<FactoryInfoPanel>.Instance.TryRemovePeople(this);
    }

    #endregion
}
