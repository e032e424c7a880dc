/*
 * One row of the wealth ranking: a company name, its property, a bar scaled to the leader, and
 * buttons to buy the company, add investment or take a decision. The property setters write
 * straight to the row's texts, and SetShow redraws everything after ForbesManage has set
 * MaxProperty. Buying, adding investment and deciding set flags that ForbesManage reads and clears
 * in its monthly roll.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForbesShowItem : MonoBehaviour
{
    public Text companyText;
    public Text priceText;
    public Text addText;
    public Text decText;
    public GameObject addObj;
    public GameObject decObj;
    public Image fillImg;

    [SerializeField] private bool isMyself;//是否是自己
    [SerializeField] private string companyName;//公司
    [SerializeField] private float allProperty;//总资产

    /// <summary>
    /// Set while the player holds this company; its setter shows or hides the add-investment and
    /// decision buttons.
    /// </summary>
    private bool isPurchased= false;//控股控购

    private bool isDecisioned = false;//决策

    private bool isAddInvestment = false;//追加投资

    private float maxProperty;

    public string CompanyName { get => companyName; set
        {
            companyName = value;
            companyText.text = CompanyName;
        }
    }
    public float AllProperty { get => allProperty; set {
            allProperty = value;
            // The label reads IsPurchased, so whichever of the two setters runs last decides
            // whether the purchased tag shows.
            priceText.text = allProperty.ToString("F0") + (IsPurchased?" 已收购":string.Empty);
        } }
    public float MaxProperty { get => maxProperty; set {
            maxProperty = value;
        } }
    public bool IsPurchased { get => isPurchased; set
        {
            isPurchased = value;
            priceText.text = allProperty.ToString("F0") + (IsPurchased ? " 已收购" : string.Empty);
            addObj.SetActive(IsPurchased);
            decObj.SetActive(IsPurchased);
        }
    }
    public bool IsDecisioned { get => isDecisioned; set
        {
            isDecisioned = value;
            decText.text = IsDecisioned ? "已决策" : "决策";
        }
    }
    public bool IsAddInvestment { get => isAddInvestment; set
        {
            isAddInvestment = value;
            addText.text = IsAddInvestment ? "已追加" : "追加投资";
        }
    }

    public bool IsMyself { get => isMyself; set => isMyself = value; }

    void Start()
    {
        SetShow();
    }

    /// <summary>
    /// 设置展示
    /// </summary>
    public void SetShow()
    {
        this.companyText.text = CompanyName;
        this.priceText.text = allProperty.ToString("F0") + (IsPurchased ? " 已收购" : string.Empty);
        float min = 0;
        // Bar length is property over the leader's property, e.g. 5,000,000 of 20,000,000 gives
        // 0.25; the top row gets 1.
        this.fillImg.fillAmount = (allProperty - min) / (maxProperty - min);
        if (IsMyself)
        {
            fillImg.color = new Color(0, 0.5f, 1, 1);
        }
        else
        {
            fillImg.color = Color.green;
        }

        // Self-assignments re-run the setters to refresh the decision and investment labels and
        // the button visibility.
        IsDecisioned = IsDecisioned;
        IsAddInvestment = IsAddInvestment;
        IsPurchased = IsPurchased;
    }

    /// <summary>
    /// 购买公司。收购
    /// </summary>
    public void OnPurchaseCompany()
    {
        if (!IsPurchased && CompanyName != "我")
        {
            // Buying costs twice the property; the callback reads allProperty again on confirm, so
            // the charge uses the value at that moment.
            MessageBox.Show("是否确认花费" + (allProperty * 2).ToString("F0") + "控股"+ CompanyName, MessageBoxType.ConfirmCancel, () =>
            {
                Deal deal = new Deal();
                deal.DealDate = GameTimeManage.Instance.TryGetGameDateTimeStr();
                deal.DealId = deal.DealDate;
                deal.DealTotalPrice = -(allProperty * 2);
                deal.DealType = 2;//金融行为
                deal.DealCompany = new Company();
                deal.DealCompany.CompanyName = "投资管理中心";
                deal.DealInfo = "收购"+ CompanyName + "消费";
                bool result =PropertyManage.Instance.TryCashOut(deal);
                if (result)
                {
                    Investment investment = new Investment();
                    investment.investmentName = CompanyName;
                    investment.investmentNum = 1;
                    // The investment pays a base of 20% of the property at purchase, with a return
                    // factor from 1.1 to 1.5.
                    investment.monthBaseReturn = allProperty*0.2f;
                    investment.returnRange = Random.Range(1.1f, 1.5f);
                    PropertyManage.Instance.Investment(investment);
                    IsPurchased = true;
                    SystemNotice.Instance.ShowSystemNotice("收购" + CompanyName + "已购入");
                }
                else
                {//资金不足
                    SystemNotice.Instance.ShowSystemNotice("资金不足，无法收购");
                }
            }, () =>
            {
                //no
            });
        }
    }

    /// <summary>
    /// 追加投资
    /// </summary>
    public void OnAddInvestment()
    {
        // Allows at most one added investment per month, since ForbesManage clears the flag on day
        // "01".
        if (IsPurchased && CompanyName != "我" && !IsAddInvestment)
        {
            MessageBox.Show("是否确认花费" + (allProperty *0.2f).ToString("F0") + "追加投资20%"+ CompanyName, MessageBoxType.ConfirmCancel, () =>
            {
                Deal deal = new Deal();
                deal.DealDate = GameTimeManage.Instance.TryGetGameDateTimeStr();
                deal.DealId = deal.DealDate;
                deal.DealTotalPrice = -(allProperty * 0.2f);
                deal.DealType = 2;//金融行为
                deal.DealCompany = new Company();
                deal.DealCompany.CompanyName = "投资管理中心";
                deal.DealInfo = "追加投资" + CompanyName + "消费";
                bool result = PropertyManage.Instance.TryCashOut(deal);
                if (result)
                {
                    IsAddInvestment = true;
                    //影响公司
                    AllProperty += AllProperty * 0.2f;
                    SystemNotice.Instance.ShowSystemNotice("已经追加投资" + CompanyName);
                }
                else
                {//资金不足
                    SystemNotice.Instance.ShowSystemNotice("资金不足，无法追加投资");
                }
            }, () =>
            {
                //no
            });
        }
    }

    /// <summary>
    /// 股东决策
    /// </summary>
    public void OnDecision()
    {
        if (IsPurchased && CompanyName != "我" && !IsDecisioned)
        {
            string info = BaseTools.CreateRandomDecisionContent();
            // Both answers set IsDecisioned the same way, which adds 0.05 to 0.1 to the company's
            // next monthly factor.
            MessageBox.Show(info, MessageBoxType.YesNO, () =>
            {
                IsDecisioned = true;
                //影响公司
                SystemNotice.Instance.ShowSystemNotice("已经参与公司决策，决策影响发展，每个月1号公布公司财务");
            }, () =>
            {
                IsDecisioned = true;
                //影响公司
                SystemNotice.Instance.ShowSystemNotice("已经参与公司决策，决策影响发展，每个月1号公布公司财务");
            });
        }
    }
}
