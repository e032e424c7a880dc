/*
 * Keeps the patent UI entries found under one grid and acts as the single place that drives patent
 * research, blueprint awards, bonuses and monthly income. Start collects the entries once, and
 * every later method walks that list in order. At most one entry is held as the active research
 * target; Update feeds it progress every two seconds, and SetTechingPatent, SetUnTechGoing and
 * ReSetPatent change which entry that is. Loaded patent data is swapped in by name through
 * ReSetPatent, and SettlePatentReturnMoney turns the summed returns of unlocked patents into one
 * cash-in deal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PatentManage : MonoSingletonBase<PatentManage>
{
    public List<PatentShowItem> PatentShowItemList
    {
        get
        {
            return _patentShowItemList;
        }
        set
        {
            _patentShowItemList = value;
        }
    }
    public Text patentInfoText;
    public Transform PatentGridTrans;
    /// <summary>
    /// The entry whose patent currently receives research progress, or null when nothing is being
    /// researched.
    /// </summary>
    private PatentShowItem techingPatent;
    private float timer;       // 计时器
    List<PatentShowItem> _patentShowItemList = new List<PatentShowItem>();
    private void Start()
    {
        // Iterating a Transform visits only its direct children, so entries nested deeper in the
        // grid are not collected.
        foreach(Transform child in PatentGridTrans)
        {
            if(child.GetComponent<PatentShowItem>()!=null)
            {
                PatentShowItemList.Add(child.GetComponent<PatentShowItem>());
            }
        }
    }
    private void Update()
    {
        timer += Time.deltaTime;
        // Progress is granted in fixed steps rather than per frame: 0.3 every 2 seconds, about
        // 0.15 per second. Resetting to zero drops any overshoot past 2 seconds.
        if (timer > 2f)
        {
            timer = 0f;
            SetTechAdd(0.3f);
            // The label and the active entry are refreshed only while TradeManage reports
            // openPanelIndex 13; research still advances when that check fails.
            if (MonoSingletonBase<TradeManage>.Instance.openPanelIndex == 13)
            {
                patentInfoText.text = MonoSingletonBase<TechTreeManage>.Instance.TryGetLabMachineRate();
                if(techingPatent!=null)
                {
                    techingPatent.SetShow();
                }
            }
        }
    }
    /// <summary>
    /// 设置研究进度
    /// </summary>
    /// <param name="workload"></param>
    public void SetTechAdd(float workload)
    {
        // With no active entry the workload is discarded.
        if (techingPatent != null)
        {
            techingPatent.AddTech(workload);
        }
    }
    /// <summary>
    /// 创造蓝图
    /// </summary>
    /// <param name="itemType"></param>
    public void CreatePatentItemType(ItemTypeEnum itemType)
    {
        for (int i = 0; i < PatentShowItemList.Count; i++)
        {
            // Only type-0 patents match by item type, and the loop stops at the first match, so
            // one blueprint is awarded even if several entries share the type. With no match,
            // nothing happens and no notice appears.
            if (PatentShowItemList[i].Patent.patentType == 0 && PatentShowItemList[i].Patent.patentItemType == itemType)
            {
                PatentShowItemList[i].AddBluePrint(1);
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("获得蓝图:"+ PatentShowItemList[i].Patent .patentShowName );
                break;
            }
        }
    }
    /// <summary>
    /// 设置特定专利蓝图
    /// </summary>
    /// <param name="patentName"></param>
    public void CreateSpecialPatentBluePrint(string patentName)
    {
        for (int i = 0; i < PatentShowItemList.Count; i++)
        {
            // Matches on the internal patentName, while the notice shows patentShowName.
            if (PatentShowItemList[i].Patent .patentName ==patentName)
            {
                PatentShowItemList[i].AddBluePrint(1);
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("获得蓝图:" + PatentShowItemList[i].Patent.patentShowName);
                break;
            }
        }
    }
    /// <summary>
    /// 设置研究中
    /// </summary>
    /// <param name="patentShowItem"></param>
    public void SetTechingPatent(PatentShowItem patentShowItem)
    {
        // TechTreeManage's SetUnTechGoing is called before any patent is marked.
        MonoSingletonBase<TechTreeManage>.Instance.SetUnTechGoing();
        for (int i = 0; i < PatentShowItemList.Count; i++)
        {
            // Every entry is visited, so the chosen one ends up as the only patent flagged
            // isTeching, and every entry redraws its status.
            if(PatentShowItemList[i]==patentShowItem)
            {
                PatentShowItemList[i].Patent.isTeching = true;
                techingPatent= PatentShowItemList[i];
                techingPatent.SetShow();
            }
            else
            {
                PatentShowItemList[i].Patent.isTeching = false;
                PatentShowItemList[i].SetShow();
            }
        }
    }
    /// <summary>
    /// 所有专利取消研究中
    /// </summary>
    public void SetUnTechGoing()
    {
        // Clears the flag, redraws, then drops the reference so SetTechAdd stops adding progress.
        if (techingPatent != null)
        {
            techingPatent.Patent.isTeching = false;
            techingPatent.SetShow();
            techingPatent = null;
        }
    }
    /// <summary>
    /// 获取物品售价加成
    /// </summary>
    /// <param name="itemType"></param>
    /// <returns></returns>
    public float GetItemPriceRate(ItemTypeEnum itemType)
    {
        for (int i = 0; i < PatentShowItemList.Count; i++)
        {
            // A patent still at level 0 is skipped, so the first unlocked type-0 match decides the
            // rate. When none exists the multiplier is 1, meaning no change.
            if (PatentShowItemList[i].Patent.patentType == 0 && PatentShowItemList[i].Patent.patentItemType == itemType&& PatentShowItemList[i].Patent.UnLockLevel>0)
            {
                return PatentShowItemList[i].GetItemPriceRate();
            }
        }
        return 1;
    }
    /// <summary>
    /// 获取特殊产值加成
    /// </summary>
    /// <param name="specialType"></param>
    /// <returns></returns>
    public float GetSpecialPatentRate(int specialType)
    {
        if(specialType==1)
        {
            for (int i = 0; i < PatentShowItemList.Count; i++)
            {
                // Special type 1 is tied to the patent named "13" and type 2 to "14"; any other
                // type, or a locked patent, yields 1.
                if (PatentShowItemList[i].Patent.patentName == "13"&& PatentShowItemList[i].Patent.UnLockLevel > 0)
                {
                    return PatentShowItemList[i].GetItemPriceRate();
                }
            }
        }
        else if(specialType==2)
        {
            for (int i = 0; i < PatentShowItemList.Count; i++)
            {
                if (PatentShowItemList[i].Patent.patentName == "14" && PatentShowItemList[i].Patent.UnLockLevel > 0)
                {
                    return PatentShowItemList[i].GetItemPriceRate();
                }
            }
        }
        return 1;
    }
    /// <summary>
    /// 重置专利信息
    /// </summary>
    /// <param name="patents"></param>
    public void ReSetPatent(List<Patent> patents)
    {
        if (PatentShowItemList != null && PatentShowItemList.Count > 0)
        {
            for (int i = 0; i < PatentShowItemList.Count; i++)
            {
                for (int j = 0; j < patents.Count; j++)
                {
                    // Entries are matched to loaded data by patentName, and the loaded Patent
                    // object replaces the entry's own. Entries with no match keep their current
                    // data.
                    if (PatentShowItemList[i].Patent.patentName == patents[j].patentName)
                    {
                        PatentShowItemList[i].Patent = patents[j];
                        PatentShowItemList[i].SetShow();
                        if(PatentShowItemList[i].Patent .isTeching)
                        {
                            // If several loaded patents are flagged isTeching, the last matching
                            // entry becomes the active one.
                            techingPatent = PatentShowItemList[i];
                        }
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 每月结算专利收益
    /// </summary>
    public void SettlePatentReturnMoney()
    {
        float returnMoney = 0;
        for (int i = 0; i < PatentShowItemList.Count; i++)
        {
            // Level-0 patents are excluded; their return would be zero anyway because it scales
            // with the level squared.
            if (PatentShowItemList[i].Patent.UnLockLevel>0)
            {
                returnMoney += PatentShowItemList[i].GetPatentMonthReturn();
            }
        }
        if(returnMoney>0)
        {
            // The deal's id is the formatted game date string, so two settlements at the same game
            // time share an id.
            Deal deal = new Deal();
            deal.DealDate =MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
            deal.DealId = deal.DealDate;
            deal.DealTotalPrice = returnMoney;
            deal.DealType = 2;
            deal.DealCompany = new Company();
            deal.DealCompany.CompanyName = "专利管理中心";
            deal.DealInfo = "专利月回报";
            bool result = MonoSingletonBase<PropertyManage>.Instance.TryCashIn(deal);
            // The notice appears only when PropertyManage accepts the cash-in.
            if (result)
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("投资每月所得" + returnMoney.ToString("F0") + "已计入账户");
            }
        }
    }
}
