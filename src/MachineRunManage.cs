/*
 * Runs as a singleton scheduler that spreads costly per-object work across frames. Registered
 * machines get CheckMachineStatus one per frame, picking machines get AutoPickItem one per
 * PickMachineTimer interval, and room UI rows refresh up to five per frame. Requests that People
 * post through the TryReport methods go into queues, and up to five are drained per queue per
 * frame, each guarded by a per-person flag so a person is served once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Request for TaskQueueManage.GetBestRoomByItem on a person's behalf; the receive-task and
/// move-speed queues reuse it with only people set.
/// </summary>
public class PeopleWaitCacheReport
{
    public People people;
    public string itemName;
    public float ItemNum;
    public Vector2 fromPos;
    public int searchType;
    public int numType;
    public PeopleWaitCacheReport(People people, string itemName, float ItemNum, Vector2 fromPos,  int searchType, int numType)
    {
        this.people = people;
        this.itemName = itemName;
        this.ItemNum = ItemNum;
        this.fromPos = fromPos;
        this.searchType = searchType;
        this.numType = numType;
    }
    public PeopleWaitCacheReport(People people)
    {
        this.people = people;
    }
    public PeopleWaitCacheReport()
    {
    }
}
/// <summary>
/// Holds a person and the start and end positions of a path request.
/// </summary>
public class PeopleFindPathReport
{
    public People people;
    public Vector2 fromPos;
    public Vector2 toPos;
    public PeopleFindPathReport(People people, Vector2 fromPos, Vector2 toPos)
    {
        this.people = people;
        this.fromPos = fromPos;
        this.toPos = toPos;
    }
    public PeopleFindPathReport()
    {
    }
}

public class MachineRunManage : MonoSingletonBase<MachineRunManage>
{
    private List<PickingMachine> pickingMachineList = new List<PickingMachine>();
    private List<Machine> machineList = new List<Machine>();
    /// <summary>
    /// The queues are non-generic, so Update casts each dequeued entry back to
    /// PeopleWaitCacheReport.
    /// </summary>
    private Queue peopleWaitCacheReportQueue = new Queue();
    private Queue peopleReceiveTaskQueue = new Queue();
    private Queue peopleSetMoveSpeedQueue = new Queue();
    private Queue peopleFindPathQueue = new Queue();

    /// <summary>
    /// Position of the next machine to check; it wraps to 0 after the last machine.
    /// </summary>
    private int machineIndex;
    private int pickMachineIndex;
    private int roomUIIndex;

    private int machineCheckTime = 180;
    private int pickMachineCheckTime = 600;
    private float pickMachineTimer = 10;
    private float timer;

    private int roomUICheckTime = 1;
    private int peopleWaitCacheCheckTime = 1;
    private int peopleWaitReceiveTaskTime = 1;
    private int peopleWaitFindPathTime = 1;

    /// <summary>
    /// Scratch reference reused by every queue in Update, replaced by each dequeued report.
    /// </summary>
    private PeopleWaitCacheReport _peopleWaitCacheReport=new PeopleWaitCacheReport();
    private PeopleFindPathReport _peopleFindPathReport = new PeopleFindPathReport();

    public int MachineCheckTime
    {
        get
        {
            return machineCheckTime;
        }

        set
        {
            // Non-positive values are clamped to 1, so a quotient that rounds to 0 in
            // SetMachineCheckTime still gives a usable value.
            if (value<=0)
            {
                machineCheckTime =1;
            }
            else
            {
                machineCheckTime = value;
            }
        }
    }
    public int PickMachineCheckTime
    {
        get
        {
            return pickMachineCheckTime;
        }

        set
        {
            if (value <= 0)
            {
                pickMachineCheckTime = 1;
            }
            else
            {
                pickMachineCheckTime = value;
            }
        }
    }
    public float PickMachineTimer
    {
        get
        {
            return pickMachineTimer;
        }

        set
        {
            if (value <= 0)
            {
                // The clamp here is 0.1 s because this interval is a float.
                pickMachineTimer = 0.1f;
            }
            else
            {
                pickMachineTimer = value;
            }
        }
    }
    public int RoomUICheckTime
    {
        get
        {
            return roomUICheckTime;
        }

        set
        {
            if (value <= 0)
            {
                roomUICheckTime = 1;
            }
            else
            {
                roomUICheckTime = value;
            }
        }
    }
    public int PeopleWaitCacheCheckTime
    {
        get
        {
            return peopleWaitCacheCheckTime;
        }

        set
        {
            if (value <= 0)
            {
                peopleWaitCacheCheckTime = 1;
            }
            else
            {
                peopleWaitCacheCheckTime = value;
            }
        }
    }
    public int PeopleWaitReceiveTaskTime
    {
        get
        {
            return peopleWaitReceiveTaskTime;
        }

        set
        {
            if (value <= 0)
            {
                peopleWaitReceiveTaskTime = 1;
            }
            else
            {
                peopleWaitReceiveTaskTime = value;
            }
        }
    }
    public int PeopleWaitFindPathTime
    {
        get
        {
            return peopleWaitFindPathTime;
        }

        set
        {
            if (value <= 0)
            {
                peopleWaitFindPathTime = 1;
            }
            else
            {
                peopleWaitFindPathTime = value;
            }
        }
    }

    void Start ()
    {
		
	}

    void Update()
    {
        timer += Time.deltaTime;
        // Any frame count modulo 1 is 0, so each of these blocks runs every frame.
        if (Time.frameCount % 1 == 0)
        {
            // With 3 machines, frames check machines 0, 1 and 2, and the fourth frame only wraps
            // and recomputes.
            if (machineIndex < machineList.Count)
            {
                machineList[machineIndex++].CheckMachineStatus();
            }
            else
            {
                machineIndex = 0;
                SetMachineCheckTime();
            }
        }
        // With 4 picking machines the interval is 2.5 s, so each one runs about every 10 s, plus
        // one tick for the wrap.
        if (timer > PickMachineTimer)
        {
            timer = 0;
            if (pickMachineIndex < pickingMachineList.Count)
            {
                pickingMachineList[pickMachineIndex++].AutoPickItem();
            }
            else
            {
                pickMachineIndex = 0;
                SetPickMachineCheckTime();
            }
        }
        if (Time.frameCount % 1 == 0)
        {
            // The wrap inside the loop lets a frame continue from 0: with 3 rooms one frame
            // refreshes 0, 1, 2, wraps, then refreshes 0 again.
            for (int i = 0; i < 5; i++)
            {
                if (roomUIIndex < MonoSingletonBase<FactoryInfoPanel>.Instance.roomItemList.Count)
                {
                    MonoSingletonBase<FactoryInfoPanel>.Instance.roomItemList[roomUIIndex++].SetShow();
                }
                else
                {
                    roomUIIndex = 0;
                    SetRoomUICheckTime();
                }
            }
        }
        if (Time.frameCount % 1 == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                if (peopleWaitCacheReportQueue.Count>0)
                {
                    _peopleWaitCacheReport = (PeopleWaitCacheReport)peopleWaitCacheReportQueue.Dequeue();
                    if (_peopleWaitCacheReport.people != null)
                    {
                        // The flag skips a person already served, and setting it afterward makes
                        // later duplicate entries for that person do nothing while it stays true.
                        if (_peopleWaitCacheReport.people.isGetedCacheBox == false)
                        {
                            _peopleWaitCacheReport.people.TargetCacheBox
                            = MonoSingletonBase<TaskQueueManage>.Instance.GetBestRoomByItem(_peopleWaitCacheReport.itemName, _peopleWaitCacheReport.ItemNum, _peopleWaitCacheReport.fromPos, _peopleWaitCacheReport.searchType,_peopleWaitCacheReport.numType);
                            _peopleWaitCacheReport.people.isGetedCacheBox = true;
                        }
                    }
                }
            }
        }
        if (Time.frameCount % 1 == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                if (peopleReceiveTaskQueue.Count > 0)
                {
                    _peopleWaitCacheReport = (PeopleWaitCacheReport)peopleReceiveTaskQueue.Dequeue();
                    if (_peopleWaitCacheReport.people != null)
                    {
                        // Same once-per-flag guard, here for handing out work through
                        // TryReceivedWork.
                        if (_peopleWaitCacheReport.people.isGetedTask == false)
                        {
                            MonoSingletonBase<TaskQueueManage>.Instance.TryReceivedWork(_peopleWaitCacheReport.people);
                            _peopleWaitCacheReport.people.isGetedTask = true;
                        }
                    }
                }
            }

        }
        if (Time.frameCount % 1 == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                if (peopleSetMoveSpeedQueue.Count > 0)
                {
                    _peopleWaitCacheReport = (PeopleWaitCacheReport)peopleSetMoveSpeedQueue.Dequeue();
                    if (_peopleWaitCacheReport.people != null)
                    {
                        // Same guard, for recomputing the person's work rate.
                        if (_peopleWaitCacheReport.people.isSetedMoveSpeed == false)
                        {
                            _peopleWaitCacheReport.people.GetEffectWorkRate();
                            _peopleWaitCacheReport.people.isSetedMoveSpeed = true;
                        }
                    }
                }
            }

        }
    }
    public void TryReportPickMachine(PickingMachine pickingMachine)
    {
        // Registration is by reference, so a machine reported twice is kept once; a new entry
        // retunes the pick interval.
        for (int i = 0; i < pickingMachineList.Count; i++)
        {
            if (pickingMachineList[i] == pickingMachine)
            {
                return;
            }
        }
        pickingMachineList.Add(pickingMachine);
        SetPickMachineCheckTime();
    }
    public void TryReportPeopleWaitCacheReport(PeopleWaitCacheReport peopleWaitCacheReport)
    {
        peopleWaitCacheReportQueue.Enqueue(peopleWaitCacheReport);
    }
    public void TryReportPeopleReceiveTaskReport(PeopleWaitCacheReport peopleWaitCacheReport)
    {
        peopleReceiveTaskQueue.Enqueue(peopleWaitCacheReport);
    }
    public void TryReportPeopleSetMoveSpeedReport(PeopleWaitCacheReport peopleWaitCacheReport)
    {
        peopleSetMoveSpeedQueue.Enqueue(peopleWaitCacheReport);
    }
    public void TryReportMachine(Machine machine)
    {
        // Duplicate reports are ignored; each new machine recomputes MachineCheckTime.
        for (int i = 0; i < machineList.Count; i++)
        {
            if (machineList[i] == machine)
            {
                return;
            }
        }
        machineList.Add(machine);
        SetMachineCheckTime();
    }
    public void SetMachineCheckTime()
    {
        if (machineList.Count > 0)
        {
            // Integer division: 200 machines give 0, which the setter turns into 1.
            MachineCheckTime = 180 / machineList.Count;
        }
        else
        {
            MachineCheckTime = 180;
        }
    }
    public void SetPickMachineCheckTime()
    {
        if (pickingMachineList.Count > 0)
        {
            // Float division: 4 machines give 2.5 seconds.
            PickMachineTimer = 10f / pickingMachineList.Count;
        }
        else
        {
            PickMachineTimer = 10;
        }
    }
    public void SetRoomUICheckTime()
    {
        if (MonoSingletonBase<FactoryInfoPanel>.Instance.roomItemList.Count > 0)
        {
            RoomUICheckTime = 180 / MonoSingletonBase<FactoryInfoPanel>.Instance.roomItemList.Count;
        }
        else
        {
            // With no rooms listed, the value is set to 100.
            RoomUICheckTime = 100;
        }
    }
}
