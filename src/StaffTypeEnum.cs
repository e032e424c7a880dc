/// <summary>
/// 员工类型
/// </summary>
public enum StaffTypeEnum
{
    Hamal,//搬运工
    Technician,//操作工
    Researchers,//研究员
    Normal,//普通员工
}
