/*
 * One row of a people-work schedule editor: a named work entry with a grid of TimeSetItem slots
 * whose highlighted state mirrors WorkTimeList, a list of slot time indexes. Slot clicks arrive
 * through OnSetPeopleTime, which adds or removes the index depending on the button selected in
 * PeopleSetWorkManage. For a single-person schedule it also forwards the list to that manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetPeopleWorkItem : MonoBehaviour
{
    public Text workNameText;
    public Transform timeSetGrid;
    string workName;
    [SerializeField]
    bool isSinglePeopleWorkSet;
    public List<TimeSetItem> timeSetList = new List<TimeSetItem>();
    /// <summary>
    /// Time indexes marked as work. The property returns and replaces this same list instance, so
    /// callers share it.
    /// </summary>
    List<int> workTimeList = new List<int>();
    public List<int> WorkTimeList
    {
        get { return workTimeList; }
        set { workTimeList = value; }
    }
    public string WorkName
    {
        get { return workName; }
        set { workName = value; }
    }
    public bool IsSinglePeopleWorkSet
    {
        get
        {
            return isSinglePeopleWorkSet;
        }
        set
        {
            isSinglePeopleWorkSet = value;
        }
    }
    private void Awake()
    {
        // Every child of timeSetGrid must carry a TimeSetItem. Each is linked back to this row so
        // its clicks can reach OnSetPeopleTime.
        foreach (Transform child in timeSetGrid)
        {
            child.GetComponent<TimeSetItem>().SetPeopleWorkItem = this;
            timeSetList.Add(child.GetComponent<TimeSetItem>());
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        workNameText.text = WorkName;
        OnReSetWorkTimeShow();
    }
    /// <summary>
    /// Marks each slot as work time when its TimeIndex appears in WorkTimeList, and clears it
    /// otherwise.
    /// </summary>
    public void OnReSetWorkTimeShow()
    {
        if (this.WorkTimeList != null)
        {
            for (int i = 0; i < timeSetList.Count; i++)
            {
                for (int j = 0; j < WorkTimeList.Count; j++) 
                {
                    if (WorkTimeList[j] == timeSetList[i].TimeIndex)
                    {
                        timeSetList[i].IsWorkTime = true;
                        break;
                    }
                    else
                    {
                        timeSetList[i].IsWorkTime = false;
                        continue;
                    }
                }
            }
            // An empty list skips the inner loop entirely, so the slots are cleared here instead
            // of keeping their old state.
            if (WorkTimeList.Count <= 0)
            {
                for(int j=0;j< timeSetList.Count; j++)
                {
                    timeSetList[j].IsWorkTime = false;
                }
            }
        }
    }
    /// <summary>
    /// Button index 0 adds the slot's index, returning early on a duplicate; any other index
    /// removes matching entries and unmarks the slot.
    /// </summary>
    public void OnSetPeopleTime(TimeSetItem timeSetItem)
    {
        if(this.WorkTimeList != null)
        {
            if(MonoSingletonBase<PeopleSetWorkManage>.Instance.ChooseBtnIndex==0)
            {
                for (int i = 0; i < this.WorkTimeList.Count; i++)
                {
                    if (this.WorkTimeList[i] == timeSetItem.TimeIndex)
                    {
                        return;
                    }
                }
                WorkTimeList.Add(timeSetItem.TimeIndex);
                timeSetItem.IsWorkTime = true;
            }
            else
            {
                for (int i = 0; i < this.WorkTimeList.Count; i++)
                {
                    if (this.WorkTimeList[i] == timeSetItem.TimeIndex)
                    {
                        this.WorkTimeList.RemoveAt(i);
                    }
                }
                timeSetItem.IsWorkTime = false;
            }      
            // Only single-person rows push the updated list to the manager at once.
            if(IsSinglePeopleWorkSet)
            {
                MonoSingletonBase<PeopleSetWorkManage>.Instance.TrySetSingleWorkTime(WorkTimeList);
            }
        }
    }
    public void OnDeletePeopleWorkTimeSet()
    {
        MonoSingletonBase<PeopleSetWorkManage>.Instance.RemovePeopleWorkItem(this);
    }
}
