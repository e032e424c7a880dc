/// <summary>
/// 员工状态
/// </summary>
public enum PeopleStatusEnum
{
    Idle,//空闲
    Sleep,//休息
    OnWork,//工作中
}
