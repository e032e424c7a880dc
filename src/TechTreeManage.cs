/*
 * Singleton that drives the tech tree panel. It tracks which item is being viewed (currTech) and
 * which single item is being researched (CurrGoingTech). Update advances research once a second,
 * at a rate that doubles after an ad is watched, and refreshes the detail texts only while trade
 * panel 4 is open. Extra progress from outside comes through SetTechCurrWorkload, which sends it
 * to PatentManage when no tree research is running. ReLoadGoingTech rebuilds the going item and
 * the lab machine list, and TryGetLabMachineRate uses that list for the rate summary.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeManage : MonoSingletonBase<TechTreeManage>
{
    public GameObject techTreePanel;
    public Text techNameText;
    public Text techDescribeText;
    public Text techStatusText;
    public Text techPreText;
    public Text techWorkloadText;
    public Button techBtn;
    public Text techBtnText;
    public Text techRateInfoText;
    public Text adsRateText;

    /// <summary>
    /// Start appends one entry per direct child of techTreeGridTrans, after any entries already set
    /// in the inspector.
    /// </summary>
    [SerializeField]
    private List<TechTreeItem> techTreeItemList = new List<TechTreeItem>();
    public Transform techTreeGridTrans;

    private TechTreeItem currTech;
    /// <summary>
    /// OnStartResearch sets this item's IsGoing and clears IsGoing on every other item in the list.
    /// </summary>
    private TechTreeItem currGoingTech;

    private bool isShowPanel;
    private bool isGoing;//正在进行研究
    private bool isLookedAds;//观看广告

    private List<ManualMachine> techLabMachineList = new List<ManualMachine>();//科技实验室机器

    #region Get Set

    public List<TechTreeItem> TechTreeItemList
    {
        get { return techTreeItemList; }
        set { techTreeItemList = value; }
    }
    public bool IsShowPanel
    {
        get
        {
            return isShowPanel;
        }

        set
        {
            isShowPanel = value;
        }
    }

    public bool IsGoing
    {
        get
        {
            return isGoing;
        }

        set
        {
            isGoing = value;
        }
    }

    public TechTreeItem CurrGoingTech
    {
        get
        {
            return currGoingTech;
        }

        set
        {
            currGoingTech = value;
        }
    }

    public float TechGoingRate//科技研究速度
    {
        get
        {
            return techGoingRate;
        }

        set
        {
            techGoingRate = value;
        }
    }

    /// <summary>
    /// The setter also sets TechGoingRate to 2 or 1 and updates the ad text. Start assigns false,
    /// so the rate begins at 1.
    /// </summary>
    public bool IsLookedAds
    {
        get
        {
            return isLookedAds;
        }

        set
        {
            isLookedAds = value;
            if (IsLookedAds)//看了广告
            {
                TechGoingRate = 2.0f;
                adsRateText.text = "广告已观看，研究速度*2 感谢你的支持~";
            }
            else
            {
                TechGoingRate = 1.0f;
                adsRateText.text = "广告尚未观看，观看后整体研究速度*2";
            }
        }
    }
    #endregion

    private void Start()
    {
        IsLookedAds = false;
        foreach (Transform trans in techTreeGridTrans)
        {
            TechTreeItemList.Add(trans.GetComponent<TechTreeItem>());
        }
        IsShowPanel = false;
    }

    /// <summary>
    /// Starts at 1.0, so the first Update with a positive deltaTime passes the check and refreshes
    /// at once instead of waiting a second.
    /// </summary>
    private float refreshTimer = 1.0f;//UI刷新timer
    private float techGoingRate = 1.0f;//进行科技研究的速度倍率
    /// <summary>
    /// Once a second, the going item gains 0.1 times the rate. At rate 2 that is 0.2 per second, so
    /// a workload of 100 needs 500 seconds from this path alone. When the workload is reached, only
    /// this manager's IsGoing is cleared; the item's own flags are left as they are.
    /// </summary>
    private void Update()
    {
        refreshTimer += Time.deltaTime;
        if (refreshTimer > 1.0f)
        {
            refreshTimer = 0;
            if (CurrGoingTech != null && CurrGoingTech.IsGoing && !CurrGoingTech.IsUnLocked)//科技研究
            {
                CurrGoingTech.CurrWorkload += 0.10f * TechGoingRate;
                if (CurrGoingTech.CurrWorkload >= CurrGoingTech.Tech.Workload)
                {
                    IsGoing = false;
                }
            }
            // The detail texts are refreshed only when an item has been clicked and the trade
            // manager's open panel index is 4.
            if (currTech != null && MonoSingletonBase<TradeManage>.Instance.openPanelIndex == 4)
            {
                techStatusText.text = currTech.IsUnLocked ? "已解锁" : "未解锁";
                techBtn.enabled = !currTech.IsUnLocked;
                techWorkloadText.text = currTech.CurrWorkload.ToString("F0") + "/" + currTech.Tech.Workload.ToString("F0");
                techBtnText.text = currTech.IsGoing ? "研究中" : "研究";
                techRateInfoText.text = TryGetLabMachineRate();
            }
        }
    }

    //其实科技进度
    public void SetTechCurrWorkload(float workLoad)
    {
        // The workload is scaled by TechGoingRate in both branches. With no going tree item, the
        // scaled amount goes to PatentManage instead.
        if (CurrGoingTech != null)
        {
            CurrGoingTech.CurrWorkload += workLoad * TechGoingRate;
        }
        else//科技库研究，保存研究进度
        {
            MonoSingletonBase<PatentManage>.Instance.SetTechAdd(workLoad * TechGoingRate);
        }
    }



    //解锁某科技
    public void SetUnLockTech(string techName)
    {
        // Each item whose name matches is filled to full workload and unlocked. An unknown name
        // changes nothing.
        for (int i = 0; i < TechTreeItemList.Count; i++)
        {
            if (TechTreeItemList[i].Tech.TechName == techName)
            {
                TechTreeItemList[i].CurrWorkload = TechTreeItemList[i].Tech.Workload;
                TechTreeItemList[i].IsUnLocked = true;
            }
        }
    }

    //解锁所有科技
    public void SetAllUnLockTech()
    {
        for (int i = 0; i < TechTreeItemList.Count; i++)
        {
            TechTreeItemList[i].CurrWorkload = TechTreeItemList[i].Tech.Workload;
            TechTreeItemList[i].IsUnLocked = true;
        }
    }

    //获得解锁科技达成达成成就
    public void SetAchienementUnLock()
    {
        // Counts every unlocked item and reports the count as the value of achievement 4.
        int unlockedNum = 0;
        for (int i = 0; i < TechTreeItemList.Count; i++)
        {
            if (TechTreeItemList[i].IsUnLocked)
                unlockedNum++;
        }
        MonoSingletonBase<AchievementManage>.Instance.SetAchievementValue(4, unlockedNum);
    }

    //更改查看的item科技
    public void SetClickItem(TechTreeItem techTreeItem)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        // An item without prerequisites skips the inner loop below, so stale prerequisite
        // highlights would remain. They are cleared here first.
        if (techTreeItem.Tech.PreTechList.Count == 0)
        {
            for (int i = 0; i < TechTreeItemList.Count; i++)//清空之前前置科技
            {
                TechTreeItemList[i].IsNextTechChoosed = false;
            }
        }
        for (int i = 0; i < TechTreeItemList.Count; i++)
        {
            if (TechTreeItemList[i] == techTreeItem)
            {
                TechTreeItemList[i].IsChoose = true;
            }
            else
            {
                TechTreeItemList[i].IsChoose = false;
            }
            // Marks an item when its name appears in the selected item's prerequisite list. The
            // break keeps a later non-matching name from resetting the mark to false.
            for (int j = 0; j < techTreeItem.Tech.PreTechList.Count; j++)//后置科技判断
            {
                if (TechTreeItemList[i].Tech.TechName == techTreeItem.Tech.PreTechList[j])
                {
                    TechTreeItemList[i].IsNextTechChoosed = true;
                    break;
                }
                else
                {
                    TechTreeItemList[i].IsNextTechChoosed = false;
                }
            }
        }

        techPreText.text = techTreeItem.TryGetPreTechStr();
        techNameText.text = techTreeItem.Tech.TechName;
        techDescribeText.text = techTreeItem.Tech.TechDescribe + "\n 研究后可解锁设备：" + MonoSingletonBase<BuildOptionManage>.Instance.TryGetNeedTechMachine(techTreeItem.Tech.TechName);
        techStatusText.text = techTreeItem.IsUnLocked ? "已解锁" : "未解锁";
        techBtn.enabled = !techTreeItem.IsUnLocked;
        techWorkloadText.text = techTreeItem.CurrWorkload.ToString("F0") + "/" + techTreeItem.Tech.Workload.ToString("F0");
        techBtnText.text = techTreeItem.IsGoing ? "研究中" : "研究";
        currTech = techTreeItem;
    }

    //科技库是否解锁某科技
    public bool IsTechUnlocked(string techName)
    {
        // An empty name means no requirement and returns true. A name that matches no item returns
        // false. Otherwise the first item with that name decides the result.
        if (techName != string.Empty)
        {
            for (int i = 0; i < TechTreeItemList.Count; i++)
            {
                if (TechTreeItemList[i].Tech.TechName == techName)
                {
                    return TechTreeItemList[i].IsUnLocked;
                }
            }
            return false;
        }
        else
        {
            return true;
        }
    }

    //开始研究
    public void OnStartResearch()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        // Starts only when the viewed item is neither going nor unlocked. If any prerequisite
        // matches a locked item, it returns without any message. Prerequisite names that match no
        // item do not block.
        if (currTech != null && !currTech.IsGoing && !currTech.IsUnLocked)
        {
            //判断前置科技
            for (int j = 0; j < currTech.Tech.PreTechList.Count; j++)
            {
                for (int k = 0; k < TechTreeItemList.Count; k++)
                {
                    if (TechTreeItemList[k].Tech.TechName == currTech.Tech.PreTechList[j])
                    {
                        if (!TechTreeItemList[k].IsUnLocked)
                        {
                            return;
                        }
                    }
                }
            }
            // Patent research is stopped before tree research begins, so progress has one target.
            MonoSingletonBase<PatentManage>.Instance.SetUnTechGoing();//将已研究科技设置为未研究

            for (int i = 0; i < TechTreeItemList.Count; i++)
            {
                if (TechTreeItemList[i] == currTech)
                {
                    TechTreeItemList[i].IsGoing = true;
                }
                else
                {
                    TechTreeItemList[i].IsGoing = false;
                }
            }
            IsGoing = true;
            CurrGoingTech = currTech;
        }
    }

    /// <summary>
    /// 终止研究
    /// </summary>
    public void OnEndGoing()
    {
        // Unlike SetUnTechGoing, this clears the flags and sets the "no research" text even when
        // nothing is going.
        if (CurrGoingTech != null)
        {
            CurrGoingTech.IsGoing = false;
        }
        IsGoing = false;
        CurrGoingTech = null;
        techRateInfoText.text = "当前没有正在进行的研究，请添加研究项目";
    }

    /// <summary>
    /// 显示关闭科技面板
    /// </summary>
    public void OnClosePanel()
    {
        // Only flips the flag; nothing here activates or hides techTreePanel.
        IsShowPanel = !IsShowPanel;
    }

    //重新加载进行中科技
    public void ReLoadGoingTech()
    {
        // If several items are flagged as going, the last one in list order wins. If none is
        // flagged, CurrGoingTech keeps its previous value.
        for (int i = 0; i < TechTreeItemList.Count; i++)
        {
            if (TechTreeItemList[i].IsGoing)
            {
                CurrGoingTech = TechTreeItemList[i];
            }
        }
        // The machine list is rebuilt from scratch. Each Lab room contributes the first
        // ManualMachine found among its children, and rooms without one are skipped by
        // TryAddLabMachine.
        techLabMachineList.Clear();
        foreach (Transform trans in MonoSingletonBase<GameManage>.Instance.roomItemGridTrans)
        {
            if (trans.GetComponent<RoomItem>().RoomType == RoomTypeEnum.Lab)
            {
                TryAddLabMachine(trans.GetComponent<RoomItem>().GetComponentInChildren<ManualMachine>());
            }
        }
    }

    //尝试添加科技实验室机器
    public void TryAddLabMachine(ManualMachine manualMachine)
    {
        if (manualMachine != null)
        {
            techLabMachineList.Add(manualMachine);
        }
    }

    //尝试获取实验室机器研究提升速率
    public string TryGetLabMachineRate()
    {
        // The rate is 1 plus each machine's MachineAddition, plus PeopleAddition for each staffed
        // machine. Example: two machines at 0.5 each, one of them staffed with 0.3, give 2.3 and
        // one person. The value is only displayed; TechGoingRate is not changed.
        float rate = 1.0f;
        int peopleNum = 0;
        for (int i = 0; i < techLabMachineList.Count; i++)
        {
            rate += techLabMachineList[i].MachineAddition;
            if (techLabMachineList[i].OperatePeople != null)
            {
                peopleNum++;
                rate += techLabMachineList[i].PeopleAddition;
            }
        }
        return "建设" + techLabMachineList.Count + "个研究所。当前正在研究人员" + peopleNum + "个 综合提升速率" + rate + "倍";
    }

    //设置科技为未研究
    public void SetUnTechGoing()
    {
        // Does nothing when no item is going, and leaves the info text as it is.
        if (CurrGoingTech != null)
        {
            CurrGoingTech.IsGoing = false;
            IsGoing = false;
            CurrGoingTech = null;
        }
    }
}
