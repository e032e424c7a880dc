using System.Collections.Generic;
using UnityEngine;


#region json存储相关数据类
/// <summary>
/// 保存的位置
/// </summary>
[System.Serializable]
public class SavePos
{
    /// <summary>
    /// Position that is stored rounded to two decimals.
    /// </summary>
    public float x;
    public float y;
    public float z;

    public SavePos() { }
    //构造函数
    public SavePos(float _x, float _y, float _z)
    {
        x = (float)System.Convert.ToDouble(string.Format("{0:F}", _x));
        y = (float)System.Convert.ToDouble(string.Format("{0:F}", _y));
        z = (float)System.Convert.ToDouble(string.Format("{0:F}", _z));
    }

    //构造函数
    public SavePos(Vector3 vector3)
    {
        x = (float)System.Convert.ToDouble(string.Format("{0:F}", vector3.x));
        y = (float)System.Convert.ToDouble(string.Format("{0:F}", vector3.y));
        z = (float)System.Convert.ToDouble(string.Format("{0:F}", vector3.z));
    }

    //返回坐标
    public Vector3 GetPos()
    {
        // This returns the rounded values, not the ones originally passed in.
        return new Vector3(x, y, z);
    }
}
/// <summary>
/// 保存的颜色
/// </summary>
[System.Serializable]
public class SaveColor
{
    public float r;
    public float g;
    public float b;
    public float a;

    public SaveColor() { }
    //构造函数
    public SaveColor(float _r, float _g, float _b, float _a)
    {
        // Colour channels are rounded the same way. For example, 0.333 becomes 0.33.
        r = (float)System.Convert.ToDouble(string.Format("{0:F}", _r));
        g = (float)System.Convert.ToDouble(string.Format("{0:F}", _g));
        b = (float)System.Convert.ToDouble(string.Format("{0:F}", _b));
        a = (float)System.Convert.ToDouble(string.Format("{0:F}", _a));
    }
}
/// <summary>
/// 保存的人物
/// </summary>
[System.Serializable]
public class SavePeople
{
    public string gameGuid;
    /// <summary>
    /// 人物分类
    /// </summary>
    public PeopleClass peopleClass;
    /// <summary>
    /// 人物颜色
    /// </summary>
    public SaveColor poepleColor;
    /// <summary>
    /// 人物位置
    /// </summary>
    public SavePos peoplePos;
    /// <summary>
    /// 工作列表
    /// </summary>
    public List<int> workList;
    /// <summary>
    /// 当前任务
    /// </summary>
    public string targetItem;
    /// <summary>
    /// 当前任务数量
    /// </summary>
    public float currItemNum;
    /// <summary>
    /// 等级
    /// </summary>
    public int level = 1;
    /// <summary>
    /// 体力
    /// </summary>
    public float hp = 100;
    /// <summary>
    /// 体力上限
    /// </summary>
    public float maxHp = 100;
    /// <summary>
    /// 离职？
    /// </summary>
    public bool isFired;

    /// <summary>
    /// 当前任务时间
    /// </summary>
    public int workNum;


    public SavePeople()
    {
        // peopleClass is never null on a fresh instance. The other reference fields start null.
        peopleClass = new PeopleClass();
    }
    //构造函数
    public SavePeople(string gameGuid,PeopleClass peopleClass, SaveColor poepleColor, SavePos peoplePos, List<int> workList, string targetItem, float currItemNum, bool isFired,int level,int workNum)
    {
        // hp and maxHp are not parameters, so they stay at 100. The list reference is stored as
        // given, so later changes to it show up here.
        this.gameGuid= gameGuid;
        this.peopleClass = peopleClass;
        this.poepleColor = poepleColor;
        this.peoplePos = peoplePos;
        this.workList = workList;
        this.targetItem = targetItem;
        this.currItemNum = currItemNum;
        this.isFired = isFired;
        this.level = level;
        this.workNum = workNum;
    }
}
/// <summary>
/// 保存的敌人
/// </summary>
[System.Serializable]
public class SaveEnemy
{

    /// <summary>
    /// 人物位置
    /// </summary>
    public SavePos peoplePos;
    /// <summary>
    /// 体力
    /// </summary>
    public float hp = 100;
    /// <summary>
    /// 体力上限
    /// </summary>
    public float maxHp = 100;

    //构造函数

    public SaveEnemy()
    {
    }
}
/// <summary>
/// 保存的房间
/// </summary>
[System.Serializable]
public class SaveRoomItem
{
    /// <summary>
    /// 房间名称
    /// </summary>
    public string roomName;
    /// <summary>
    /// 房间类型
    /// </summary>
    public RoomTypeEnum roomType;
    /// <summary>
    /// 机器数据
    /// </summary>
    public SaveMachine machine;
    /// <summary>
    /// 仓库数据
    /// </summary>
    public SaveWareHouse wareHouse;
    /// <summary>
    /// 宿舍
    /// </summary>
    public SaveDorm saveDorm;
    /// <summary>
    /// 捡垃圾机
    /// </summary>

    public SavePickingMachine savePickingMachine;
    /// <summary>
    /// 采掘机
    /// </summary>
    public SaveDigging saveDigging;
    /// <summary>
    /// 武器机
    /// </summary>
    public SaveWeapon saveWeapon;
    /// <summary>
    /// 房间位置
    /// </summary>
    public SavePos roomPos;
    /// <summary>
    /// 任务优先级
    /// </summary>
    public int taskPriority;

    /// <summary>
    /// 血量
    /// </summary>
    public float hp = 100;
    /// <summary>
    /// 血量上限
    /// </summary>
    public float maxHp = 100;

    /// <summary>
    /// 是否安装太阳能
    /// </summary>
    public bool isInstallSolarPower;
    //构造函数

    public SaveRoomItem()
    {
    }
    //构造函数
    public SaveRoomItem(string roomName, RoomTypeEnum roomType, SaveMachine machine, SaveWareHouse wareHouse, SavePos roomPos, int taskPriority)
    {
        // The dorm, picking, digging and weapon parts, hp, maxHp and solar power keep their field
        // defaults.
        this.roomName = roomName;
        this.roomType = roomType;
        this.roomPos = roomPos;
        this.machine = machine;
        this.wareHouse = wareHouse;
        this.taskPriority = taskPriority;
    }
}


/// <summary>
/// A fresh machine defaults to running, level 1 and a 0.5 warning level on both sides.
/// </summary>
[System.Serializable]
public class SaveMachine
{
    /// <summary>
    /// 输料仓
    /// </summary>
    public List<SaveCacheBox> materialCacheBoxList;
    /// <summary>
    /// 输出仓
    /// </summary>
    public List<SaveCacheBox> productCacheBoxList;
    /// <summary>
    /// 机器名
    /// </summary>
    public string machineName;
    /// <summary>
    /// 机器是否在运行
    /// </summary>
    public bool isRuning = true;
    /// <summary>
    /// 机器时间
    /// </summary>
    public float timer;
    /// <summary>
    /// 机器状态
    /// </summary>
    public MachineRunStatusEnum machineRunStatus;
    /// <summary>
    /// 输料仓警戒
    /// </summary>
    public float inCacheBoxWaringPCT = 0.5f;
    /// <summary>
    /// 输出仓警戒
    /// </summary>
    public float outCacheBoxWaringPCT = 0.5f;

    /// <summary>
    /// 是否安装
    /// </summary>
    public bool isInstall;

    public int level = 1;

    public SaveMachine()
    {

    }
    public SaveMachine(List<SaveCacheBox> materialCacheBoxList, List<SaveCacheBox> productCacheBoxList, string machineName, bool isRuning, float timer, MachineRunStatusEnum machineRunStatus, float inCacheBoxWaringPCT, float outCacheBoxWaringPCT,bool isInstall,int level)
    {
        // The lists are stored by reference, not copied.
        this.materialCacheBoxList = materialCacheBoxList;
        this.productCacheBoxList = productCacheBoxList;
        this.machineName = machineName;
        this.isRuning = isRuning;
        this.timer = timer;
        this.machineRunStatus = machineRunStatus;
        this.inCacheBoxWaringPCT = inCacheBoxWaringPCT;
        this.outCacheBoxWaringPCT = outCacheBoxWaringPCT;
        this.isInstall = isInstall;
        this.level = level;
    }

}
[System.Serializable]
public class SaveDigging
{
    /// <summary>
    /// 出仓库
    /// </summary>
    public SaveCacheBox outCacheBox;
    /// <summary>
    /// 采掘机名称
    /// </summary>
    public string diggingName;
    /// <summary>
    /// 剩余矿
    /// </summary>
    public float remainStorage;
    /// <summary>
    /// 总矿
    /// </summary>
    public float totalStorage;
}
[System.Serializable]
public class SaveWeapon
{
    /// <summary>
    /// 输入仓库
    /// </summary>
    public SaveCacheBox inCacheBox;
    /// <summary>
    /// 武器名称
    /// </summary>
    public string weaponName;
}
[System.Serializable]
public class SavePickingMachine
{
    /// <summary>
    /// 是否安装
    /// </summary>
    public bool isInstall;
    /// <summary>
    /// 半径
    /// </summary>
    public float radius = 10;
    /// <summary>
    /// 单位时间捡取量
    /// </summary>
    public float pickWeight = 1000;
    /// <summary>
    /// 运行状态
    /// </summary>
    public int runStatus =1;
}
[System.Serializable]
public class SaveWareHouse
{
    public List<SaveCacheBox> cacheBoxeList;

    /// <summary>
    /// The empty constructor leaves the list null.
    /// </summary>
    public SaveWareHouse() { }
    public SaveWareHouse(List<SaveCacheBox> cacheBoxeList)
    {
        this.cacheBoxeList = cacheBoxeList;
    }

}
[System.Serializable]
public class SaveDorm
{
    /// <summary>
    /// Default dorm capacity is 5 people.
    /// </summary>
    public int peopleMax = 5;

}
#endregion
