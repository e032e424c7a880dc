/*
 * Shows one patent in the UI and carries its research and blueprint state. Research advances
 * through AddTech; on reaching the target the level rises, the next target grows, and OnClickTech
 * immediately tries to restart research if enough blueprints are held. OnClickTech registers the
 * item with PatentManage and raises the blueprint requirement for the next level. Level also
 * drives the price multiplier and the squared-level monthly return.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PatentShowItem : MonoBehaviour
{
    public Text patentNameText;
    public Text patentDescText;
    public Text patentLevelText;
    public Text patentTechProgressText;
    public Text patentButtonStatusText;
    public Text bluePrintText;
    public Image patentProgressFillImg;
    public Image patentBgImg;
    public Patent Patent
    {
        get
        {
            return patent;
        }
        set
        {
            patent = value;
        }
    }
    private float timer;       // 计时器
    /// <summary>
    /// Serialized so the patent data can be assigned to the component in the editor; ReSetPatent
    /// may replace it at runtime.
    /// </summary>
    [SerializeField]
    Patent patent;
    private void Start()
    {
        SetShow();
    }
    /// <summary>
    /// 设置ui
    /// </summary>
    public void SetShow()
    {
        if (Patent != null)
        {
            patentNameText.text = Patent.patentShowName;
            string itemPriceRateStr = string .Empty ;
            // Type-0 patents describe a sell-price bonus, while the patents named "13" and "14"
            // get their own wording. Any other patent shows no bonus text.
            if(Patent .patentType==0)
            {
                itemPriceRateStr = "此类物品出货价格加成" + GetItemPriceRate().ToString("F2");
            }
            else if (Patent.patentName == "13")
            {
                itemPriceRateStr = "太阳能发电量加成" + GetItemPriceRate().ToString("F2");
            }
            else if (Patent.patentName == "14")
            {
                itemPriceRateStr = "自动拣货设备一次拣货重量加成" + GetItemPriceRate().ToString("F2");
            }
            patentDescText.text = Patent.patentDesc+"\n月回报:"+GetPatentMonthBaseReturn().ToString("F0")+ itemPriceRateStr+" 1级专利加成:"+Patent.patentItemPriceRate+"每升一级+"+ Patent.patentLevelItemPriceAddRate;
            // The progress label shows the level being worked toward, which is one above the level
            // reported by patentLevelText.
            patentTechProgressText.text = "专利等级" + (Patent.UnLockLevel + 1) + "进度：" + Patent.currTech.ToString("F0") + "/" + Patent.techTarget.ToString("F0");
            string patentButtonStatusString = string.Empty;
            // Priority: an active patent shows as in progress even if blueprints are short;
            // otherwise the missing count is shown, for example need 5 and have 2 gives 3.
            if(Patent.isTeching)
            {
                patentButtonStatusString += "研究中";
            }
            else if( Patent.bluePrint<Patent.needBluePrint)
            {
                patentButtonStatusString += "缺少蓝图：" +(Patent.needBluePrint-Patent.bluePrint)+ "个";
            }
            else
            {
                patentButtonStatusString += "研究";
            }
            patentButtonStatusText.text = patentButtonStatusString;

            bluePrintText.text = "蓝图"+ Patent.bluePrint.ToString("F0") + "/" + Patent.needBluePrint.ToString("F0");
            patentProgressFillImg.fillAmount = Patent.currTech / Patent.techTarget;
            patentLevelText.text = "专利等级"+Patent.UnLockLevel.ToString("F0") + "";
        }

    }
    /// <summary>
    /// 研究
    /// </summary>
    /// <param name="techNum"></param>
    public void AddTech(float techNum)
    {
        if (Patent != null)
        {
            if(Patent.isTeching)
            {
                Patent.currTech += techNum;
                if (Patent.currTech >= Patent.techTarget)
                {
                    // currTech is not reset, so targets are cumulative. With techBaseTarget 100
                    // and techTarget 100: level 1 makes the target 100+100+100·1 = 300, and level
                    // 2 adds 100+100·4, making 800.
                    Patent.UnLockLevel++;
                    Patent.techTarget += Patent.techBaseTarget + Patent.techBaseTarget * Patent.UnLockLevel* Patent.UnLockLevel;
                    // isTeching is cleared first so the OnClickTech check passes. If blueprints
                    // are short, the item stays PatentManage's active entry but stops gaining
                    // progress.
                    Patent.isTeching = false;
                    OnClickTech();
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("专利【" + Patent.patentShowName+"】研究完成！");
                }
                SetShow();
            }
        }
    }
    /// <summary>
    /// 增加蓝图
    /// </summary>
    /// <param name="bluePrintNum"></param>
    public void AddBluePrint(float bluePrintNum)
    {
        if (Patent != null)
        {
            Patent.bluePrint += bluePrintNum;
            SetShow();
        }
    }
    /// <summary>
    /// 开始研究专利
    /// </summary>
    public void OnClickTech()
    {
        if (Patent.isTeching == false)
        {
            if (Patent.bluePrint >= Patent.needBluePrint)
            {
                MonoSingletonBase<PatentManage>.Instance.SetTechingPatent(this);
                // Blueprints are checked but not subtracted; only the requirement rises, to
                // 1+(L+1)² for current level L. At level 0 it becomes 2, and at level 1 it becomes
                // 5.
                Patent.needBluePrint = 1 + (Patent.UnLockLevel + 1) * (Patent.UnLockLevel + 1);
                SetShow();
            }
            else
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("蓝图不足，请凑齐蓝图后再研究");
            }
        }
        else
        {
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("专利正在研究");
        }
    }

    /// <summary>
    /// 获取物品售价加成系数
    /// </summary>
    /// <returns></returns>
    public float GetItemPriceRate()
    {
        if(Patent !=null&&Patent.UnLockLevel>0)
        {
            // Level 1 returns the base rate, and each further level adds
            // patentLevelItemPriceAddRate. For example, base 1.1 with step 0.05 at level 3 gives
            // 1.1+2·0.05 = 1.2.
            return Patent.patentItemPriceRate+(Patent.UnLockLevel-1)*Patent.patentLevelItemPriceAddRate;
        }
        return 1;
    }
    /// <summary>
    /// 获取基准月份期望值
    /// </summary>
    /// <returns></returns>
    public float GetPatentMonthBaseReturn()
    {
        // Expected monthly income without randomness: monthReportMoney times the level squared, so
        // level 0 yields 0.
        return Patent.monthReportMoney * (Patent.UnLockLevel * Patent.UnLockLevel);
    }
    /// <summary>
    /// 获取专利本月回报
    /// </summary>
    /// <returns></returns>
    public float GetPatentMonthReturn()
    {
        // A factor between 1 and monthReportRate is drawn, then with about even odds it is applied
        // as a multiplier or as its reciprocal. For example, money 100 at level 2 is 400; a draw
        // of 1.2 gives 480 or about 333.
        float randRate = UnityEngine.Random.Range(1f, Patent.monthReportRate);
        return Patent.monthReportMoney * (Patent.UnLockLevel * Patent.UnLockLevel) * (UnityEngine.Random.Range(0f, 1f)>0.5f ? randRate : 1 / randRate);
    }
}
