/*
 * Binds one list row to a worker. Assigning People copies the name and work-time list; Update then
 * refreshes the status and level icons about once a second.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 员工列表中的一行：名字、状态和等级图标，以及该员工的工作时间格子（直接编辑员工的工作时间）
/// </summary>
public class PeopleSetItem : SetPeopleWorkItem
{
    public Image statusImg;
    public Image levelImg;

    private People people;
    private float refreshTimer;

    public People People
    {
        get { return people; }
        set
        {
            // Assigning null throws, because the setter reads the worker's data at once.
            people = value;
            WorkName = people.PeopleClass.PersonName;
            WorkTimeList = people.WorkTimeList;
        }
    }

    void Update()
    {
        refreshTimer += Time.deltaTime;
        if (refreshTimer > 1 && People != null)
        {
            // Resetting to zero throttles the icon lookups to roughly one per second.
            refreshTimer = 0;
            statusImg.sprite = MonoSingletonBase<FactoryInfoPanel>.Instance.TryGetPeopleStatusIcon(People.PeopleStatus);
            levelImg.sprite = MonoSingletonBase<FactoryInfoPanel>.Instance.TryGetPeopleLevelIcon(People.Level);
        }
    }

    /// <summary>
    /// 员工的工作时间列表可能被整体替换（粘贴/设置），刷新前重新取
    /// </summary>
    public new void OnReSetWorkTimeShow()
    {
        WorkTimeList = People.WorkTimeList;
        base.OnReSetWorkTimeShow();
    }
}
