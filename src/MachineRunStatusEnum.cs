/// <summary>
/// 机器运行状态。Runing comes first so an unset status reads as running.
/// </summary>
public enum MachineRunStatusEnum
{
    Runing,//运行中
    Stop,//停止工作
    Error,//故障
    LackOfItems,//缺少工作原料
    CacheBoxFill,//生产物品已满
}
