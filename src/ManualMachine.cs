/*
 * Each second, a lab bench reports a research task for its parent room and adds research workload
 * to the tech tree: 0.1 times its machine bonus, plus the people bonus while OperatePeople is set.
 * With the defaults, one tick adds 0.1 × (0.5 + 0.3) = 0.08 with a researcher and 0.05 without.
 * When the bench is destroyed, its room's research task is removed.
 */
using UnityEngine;

/// <summary>
/// 实验台 研究所里的研究设备，研究员操作时提升研究速度
/// </summary>
public class ManualMachine : BasePhyEntity
{
    /// <summary>
    /// 设备研究加成
    /// </summary>
    [SerializeField]
    private float machineAddition = 0.5f;
    /// <summary>
    /// 研究员操作时的研究加成
    /// </summary>
    [SerializeField]
    private float peopleAddition = 0.3f;
    /// <summary>
    /// 正在操作的研究员
    /// </summary>
    private People operatePeople;

    /// <summary>
    /// Seconds since the last tick.
    /// </summary>
    private float refreshTimer;

    public float MachineAddition { get => machineAddition; }
    public float PeopleAddition { get => peopleAddition; }

    /// <summary>
    /// 研究员领取本研究所的研究任务后到达实验台时设置，离开时置空
    /// </summary>
    public People OperatePeople
    {
        get { return operatePeople; }
        set { operatePeople = value; }
    }

    void Update()
    {
        // Same 1 s tick and 0.1 step as TechTreeManage, so each lab adds its share of the rate
        // TryGetLabMachineRate shows.
        refreshTimer += Time.deltaTime;
        if (refreshTimer > 1.0f)
        {
            // Reset to 0 rather than reduced by 1, so time past the second is dropped and ticks
            // run slightly longer than a second.
            refreshTimer = 0;
            // Nothing is reported when the bench has no parent or the parent has no RoomItem, but
            // the workload is still added.
            RoomItem roomItem = transform.parent != null ? transform.parent.GetComponent<RoomItem>() : null;
            if (roomItem != null)
            {
                MonoSingletonBase<TaskQueueManage>.Instance.TryReportSpecialTask(roomItem, TaskItem.taskItemTypeEnum.Research, roomItem.TaskPriority);
            }
            float addition = MachineAddition;
            if (OperatePeople != null)
            {
                addition += PeopleAddition;
            }
            MonoSingletonBase<TechTreeManage>.Instance.SetTechCurrWorkload(0.10f * addition);
        }
    }

    void OnDestroy()
    {
        // 拆除实验室时带走它的研究任务
        if (MonoSingletonBase<TaskQueueManage>.Instance != null && transform.parent != null)
        {
            // The Instance check skips removal once the task queue manager is gone.
            MonoSingletonBase<TaskQueueManage>.Instance.TryRemoveSpecialTask(transform.parent.GetComponent<RoomItem>(), TaskItem.taskItemTypeEnum.Research);
        }
    }
}
