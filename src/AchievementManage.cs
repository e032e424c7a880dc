/*
 * Tracks achievement progress from game events and pushes it into the achievement rows under one
 * grid. Start gathers the AchievementShowItem components found on the grid's direct children.
 * SetAchievementValue routes an event code and amount to the rows whose achievement type matches,
 * and each row updates its own Achievement and redraws. ReSetAchievement swaps in supplied
 * Achievement objects by name. Both calls do nothing until the row list has entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Serializable data for one achievement: currNum is progress toward targetNum, and isComplete is
/// set once progress reaches the target. targetNum defaults to 1, so a new entry completes once its
/// progress reaches 1.
/// </summary>
[Serializable]
public class Achievement
{
    public string achievementName;
    public string achievementShowName;

    public AchievementTypeEnum achievementType;

    public string achievementDesc;

    public float currNum;

    public float targetNum = 1;

    public bool isComplete;
}

public class AchievementManage : MonoSingletonBase<AchievementManage>
{

    /// <summary>
    /// Parent whose direct children are scanned in Start; only children carrying
    /// AchievementShowItem are collected, in sibling order.
    /// </summary>
    public Transform achievementGridTrans;

    private List<AchievementShowItem> achievementShowItemList = new List<AchievementShowItem>();

    public List<AchievementShowItem> AchievementShowItemList
    {
        get
        {
            return achievementShowItemList;
        }

        set
        {
            achievementShowItemList = value;
        }
    }
    // Use this for initialization
    void Start()
    {

        foreach (Transform trans in achievementGridTrans)
        {
            if (trans.GetComponent<AchievementShowItem>() != null)
            {
                AchievementShowItemList.Add(trans.GetComponent<AchievementShowItem>());
            }
        }
    }

    /// <summary>
    /// cashType selects the event: codes 1 and 2 each update three types, and codes 3 to 7 one type
    /// each. Cumulative types add cash. CurrCash is instead overwritten with the PropertyManage
    /// balance, and AllUnLockTech with cash itself. Other codes change nothing. Every row needs a
    /// non-null Achievement, because its type is read here before the row's own null check.
    /// </summary>
    public void SetAchievementValue(int cashType, float cash)
    {

        for (int i = 0; i < AchievementShowItemList.Count; i++)
        {
            if (cashType == 1 )
            {
                if (AchievementShowItemList[i].Achievement.achievementType == AchievementTypeEnum.MaxCash)
                {
                    AchievementShowItemList[i].AddCurrNum(cash);
                }
                else if (AchievementShowItemList[i].Achievement.achievementType == AchievementTypeEnum.CurrCash)
                {
                    AchievementShowItemList[i].SetCurrNum(MonoSingletonBase<PropertyManage>.Instance.Cash);
                }
                else if (AchievementShowItemList[i].Achievement.achievementType == AchievementTypeEnum.CashInDay)
                {
                    // A positive amount extends the day's total, while zero or a negative amount
                    // resets it: from 300, (1, 200) gives 500, then (1, 0) gives 0. The reset
                    // leaves isComplete as it was.
                    if (cash > 0)
                    {
                        AchievementShowItemList[i].AddCurrNum(cash);
                    }
                    else
                    {
                        AchievementShowItemList[i].SetCurrNum(0);
                    }
                }
            }
            else if (cashType == 2)
            {

                if (AchievementShowItemList[i].Achievement.achievementType == AchievementTypeEnum.AllCashOut)
                {
                    AchievementShowItemList[i].AddCurrNum(cash);
                }else if (AchievementShowItemList[i].Achievement.achievementType == AchievementTypeEnum.CurrCash)
                {
                    AchievementShowItemList[i].SetCurrNum(MonoSingletonBase<PropertyManage>.Instance.Cash);
                }
                else if (AchievementShowItemList[i].Achievement.achievementType == AchievementTypeEnum.CashOutDay)
                {
                    if (cash > 0)
                    {
                        AchievementShowItemList[i].AddCurrNum(cash);
                    }
                    else
                    {
                        AchievementShowItemList[i].SetCurrNum(0);
                    }
                }
            }
            else if (cashType == 3)
            {
                if (AchievementShowItemList[i].Achievement.achievementType == AchievementTypeEnum.FrameIn)
                {
                    AchievementShowItemList[i].AddCurrNum(cash);
                }
            }
            else if (cashType == 4)
            {
                if (AchievementShowItemList[i].Achievement.achievementType == AchievementTypeEnum.AllUnLockTech)
                {
                    AchievementShowItemList[i].SetCurrNum(cash);
                }
            }
            else if (cashType == 5)
            {
                if (AchievementShowItemList[i].Achievement.achievementType == AchievementTypeEnum.AllPeople)
                {
                    AchievementShowItemList[i].AddCurrNum(cash);
                }
            }
            else if (cashType == 6)
            {
                if (AchievementShowItemList[i].Achievement.achievementType == AchievementTypeEnum.TradeIn)
                {
                    AchievementShowItemList[i].AddCurrNum(cash);
                }
            }
            else if (cashType == 7)
            {
                if (AchievementShowItemList[i].Achievement.achievementType == AchievementTypeEnum.TradeOut)
                {
                    AchievementShowItemList[i].AddCurrNum(cash);
                }
            }
        }
    }

    /// <summary>
    /// Rows are matched to the given list by achievementName. The first match replaces the row's
    /// Achievement by reference, so later progress updates change the caller's objects too, and the
    /// row redraws. Rows with no match keep their data, and entries matching no row are ignored.
    /// </summary>
    public void ReSetAchievement(List<Achievement> achievements)
    {
        if (achievementShowItemList != null && achievementShowItemList.Count > 0)
        {
            for (int i = 0; i < achievementShowItemList.Count; i++)
            {
                for (int j = 0; j < achievements.Count; j++)
                {
                    if (this.achievementShowItemList[i].Achievement.achievementName == achievements[j].achievementName)
                    {
                        this.achievementShowItemList[i].Achievement = achievements[j];
                        this.achievementShowItemList[i].SetShow();
                        break;
                    }
                }
            }
        }
    }
}
