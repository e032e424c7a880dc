/*
 * Opens the work-time editor for one worker. The shared edit row gets a copy of the worker's
 * hours, and TrySetSingleWorkTime writes the edited list back and refreshes that worker's row
 * through FactoryInfoPanel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 员工工作时间设置面板
/// </summary>
public class PeopleSetWorkManage : MonoSingletonBase<PeopleSetWorkManage>
{
    public GameObject setWorkPanel;
    /// <summary>
    /// 单人工作时间编辑行
    /// </summary>
    public SetPeopleWorkItem singlePeopleWorkItem;

    private People editPeople;

    /// <summary>
    /// 0 添加工作时间，其他 移除（由员工面板的按钮选择）
    /// </summary>
    public int ChooseBtnIndex
    {
        get { return MonoSingletonBase<FactoryInfoPanel>.Instance.ChooseBtnIndex; }
    }

    public void OpenPanel(People people)
    {
        if (people == null)
        {
            return;
        }
        editPeople = people;
        setWorkPanel.SetActive(true);
        singlePeopleWorkItem.IsSinglePeopleWorkSet = true;
        singlePeopleWorkItem.WorkName = people.PeopleClass.PersonName;
        singlePeopleWorkItem.workNameText.text = people.PeopleClass.PersonName;
        // Gives the edit row a copy, so panel edits do not touch the worker until
        // TrySetSingleWorkTime is called.
        singlePeopleWorkItem.WorkTimeList = new List<int>(people.WorkTimeList);
        singlePeopleWorkItem.OnReSetWorkTimeShow();
    }

    public void TrySetSingleWorkTime(List<int> workTimeList)
    {
        if (editPeople != null)
        {
            editPeople.WorkTimeList = workTimeList;
            MonoSingletonBase<FactoryInfoPanel>.Instance.TrySetPeopleWorkItemSet(editPeople);
        }
    }

    public void RemovePeopleWorkItem(SetPeopleWorkItem setPeopleWorkItem)
    {
        // The single edit row is reused for every worker, so it is never destroyed here.
        if (setPeopleWorkItem != singlePeopleWorkItem)
        {
            Destroy(setPeopleWorkItem.gameObject);
        }
    }
}
