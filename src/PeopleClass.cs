/*
 * Holds one worker's stats: name, staff type, clothes colour, carry weight and pieces per trip,
 * pay, move speed and fatigue. The staff type and carry weight also build the two display strings
 * that describe the worker.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 员工属性
/// </summary>
[System.Serializable]
public class PeopleClass
{
    [SerializeField] private string personName;
    public string PersonName { get => personName; set => personName = value; }
    [SerializeField] private StaffTypeEnum staffType;
    public StaffTypeEnum StaffType { get => staffType; set => staffType = value; }
    /// <summary>
    /// 衣服颜色, saved apart in SavePeople.poepleColor, so it is left out of the Json.
    /// </summary>
    [SerializeField] [JsonIgnore] private Color clothesColor = Color.white;
    [JsonIgnore]
    public Color ClothesColor { get => clothesColor; set => clothesColor = value; }
    //一次搬运重量kg
    [SerializeField] private float carryingWeight;
    public float CarryingWeight { get => carryingWeight; set => carryingWeight = value; }
    //一次搬运数量
    [SerializeField] private float carryOneTime;
    public float CarryOneTime { get => carryOneTime; set => carryOneTime = value; }
    //月薪
    [SerializeField] private float pay;
    public float Pay { get => pay; set => pay = value; }
    /// <summary>
    /// Base walking speed; People multiplies it by the efficiency rate every frame.
    /// </summary>
    [SerializeField] private float currMoveSpeed;
    public float CurrMoveSpeed { get => currMoveSpeed; set => currMoveSpeed = value; }
    //疲劳 0-100
    [SerializeField] private float fatige;
    public float Fatige { get => fatige; set => fatige = value; }

    public string GetStaffTypeStr()
    {
        switch (StaffType)
        {
            case StaffTypeEnum.Hamal: return "搬运工";
            case StaffTypeEnum.Technician: return "操作工";
            case StaffTypeEnum.Researchers: return "研究员";
        }
        // Staff types outside the three cases get an empty label.
        return string.Empty;
    }

    /// <summary>
    /// 员工特点：the work the type takes from the task queue, and the strength flag above 100kg.
    /// </summary>
    public string GetStaffTraitStr()
    {
        string trait;
        switch (StaffType)
        {
            case StaffTypeEnum.Hamal: trait = "负责搬入搬出物资"; break;
            case StaffTypeEnum.Technician: trait = "负责维修机器和开采矿产"; break;
            case StaffTypeEnum.Researchers: trait = "负责科技研究"; break;
            default: trait = "不接受任务"; break;
        }
        // The test is strictly above 100, so a worker rated exactly 100kg gets no note; 120
        // appends 一次可搬运120kg.
        if (CarryingWeight > 100f)
        {
            trait += "，力大无穷：一次可搬运" + CarryingWeight.ToString("F0") + "kg";
        }
        return trait;
    }
}
