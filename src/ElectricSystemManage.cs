/*
 * Turns the factory's hourly power balance into a running monthly bill or subsidy. Start
 * subscribes to GameTimeManage's time and day events. Each time-change calls TryGetHourElectric,
 * which adds the priced net power of that hour to AccumulatedCosts. On the day-change whose day
 * string is "04", the total is settled through PropertyManage as a Deal with the grid company, a
 * notice is shown and the total is reset.
 */
using UnityEngine;

public class ElectricSystemManage : MonoSingletonBase<ElectricSystemManage> {

    [SerializeField]
    private float electricCharge = 1.2f;

    public float ElectricCharge
    {
        get
        {
            return electricCharge;
        }

        set
        {
            electricCharge = value;
        }
    }

    /// <summary>
    /// A negative value means power consumed that must be paid; a positive one means surplus
    /// generation to be paid out.
    /// </summary>
    private float accumulatedCosts;

    public float AccumulatedCosts
    {
        get
        {
            return accumulatedCosts;
        }

        set
        {
            accumulatedCosts = value;
        }
    }

    [SerializeField]
    private float electricChargeSubsidy = 3.4f;

    public float ElectricChargeSubsidy
    {
        get
        {
            return electricChargeSubsidy;
        }

        set
        {
            electricChargeSubsidy = value;
        }
    }

    private float allHourUsePower;
    private float allHourGeneratedEnergy;

    public float AllHourUsePower
    {
        get
        {
            return allHourUsePower;
        }

        set
        {
            allHourUsePower = value;
        }
    }

    public float AllHourGeneratedEnergy
    {
        get
        {
            return allHourGeneratedEnergy;
        }

        set
        {
            allHourGeneratedEnergy = value;
        }
    }

    void Start () {
        MonoSingletonBase<GameTimeManage>.Instance.OnGameTimeChange += Instance_OnGameTimeChange;
        MonoSingletonBase<GameTimeManage>.Instance.OnGameDayChange += Instance_OnGameDayChange;
    }

    private void Instance_OnGameDayChange(float day, string dayStr)
    {
        // Settlement happens only on the day-change whose string is "04"; on other days costs keep
        // accumulating.
        if (dayStr == "04")
        {
            if (AccumulatedCosts<0)
            {
                Deal deal = new Deal();
                deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                deal.DealId = deal.DealDate;
                deal.DealTotalPrice = AccumulatedCosts;
                deal.DealType = Deal.DealOrderTypeEnum.Pay;
                Company company = new Company();
                company.CompanyName = "区域电网集团";
                deal.DealCompany = company;
                deal.DealInfo = "整月工厂用电总费用";
                // TryCashOut receives the negative total as the deal price.
                bool tryCashOutRs = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                if (tryCashOutRs)
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("月电费已交齐！");
                    AccumulatedCosts = 0;
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足，无法支付电费！");
                    // Subtracting the negative total raises BackPay by the unpaid amount, so -50
                    // adds 50; the running total is cleared whether or not the payment succeeded.
                    MonoSingletonBase<PropertyManage>.Instance.BackPay -= AccumulatedCosts;
                    AccumulatedCosts = 0;
                }
            }
            else
            {
                // Both zero and positive totals take this branch.
                Deal deal = new Deal();
                deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                deal.DealId = deal.DealDate;
                deal.DealTotalPrice = AccumulatedCosts;
                deal.DealType = Deal.DealOrderTypeEnum.Pay;
                Company company = new Company();
                company.CompanyName = "区域电网集团";
                deal.DealCompany = company;
                deal.DealInfo = "整月工厂剩余发电量补贴";
                bool tryCashInRs = MonoSingletonBase<PropertyManage>.Instance.TryCashIn(deal);
                if (tryCashInRs)
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("月电费补贴已存入账户！");
                    // If TryCashIn fails, the subsidy stays in AccumulatedCosts and carries into
                    // the next month.
                    AccumulatedCosts = 0;
                }
            }
        }
    }

    private void Instance_OnGameTimeChange(int gameTime)
    {
        TryGetHourElectric();
    }

    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// 尝试获取小时用电量
    /// </summary>
    /// <returns></returns>
    public void TryGetHourElectric()
    {
        // Both FactoryInfoPanel readings are divided by 1000 before pricing.
        AllHourUsePower = MonoSingletonBase<FactoryInfoPanel>.Instance.TryGetHourElectric() / 1000.0f;
        AllHourGeneratedEnergy = MonoSingletonBase<FactoryInfoPanel>.Instance.
            TryGetHourGeneratedEnergy(MonoSingletonBase<GameTimeManage>.Instance.GameTimeInt) / 1000.0f;
        
        // A deficit is priced at ElectricCharge and a surplus at ElectricChargeSubsidy. Generating
        // 2000 and using 5000 gives -3 × 1.2 = -3.6, while a surplus of 1 gives +3.4; an exact
        // balance adds nothing.
        float overElectric = AllHourGeneratedEnergy - AllHourUsePower;
        if (overElectric<0)
        {
            AccumulatedCosts += overElectric * ElectricCharge;
        }
        else if (overElectric > 0)
        {
            AccumulatedCosts += overElectric * ElectricChargeSubsidy;
        }
    }

}
