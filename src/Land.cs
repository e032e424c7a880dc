/*
 * A plot of land that starts locked and can be bought through a confirmation dialog. The locked
 * state controls the visibility of landObj: the object is shown while locked and hidden after the
 * purchase. The purchase follows the same Deal and TryCashOut flow as the other buyable items, and
 * the plot unlocks only when the cash-out succeeds.
 */
using UnityEngine;

public class Land : MonoBehaviour
{
    public GameObject landObj;
    [SerializeField] private string landId;
    private bool isShowPanel;

    public bool IsShowPanel
    {
        get => isShowPanel;
        set
        {
            isShowPanel = value;
            landObj.SetActive(IsShowPanel);
        }
    }

    public string LandId
    {
        get => landId;
        set { landId = value; }
    }

    /// <summary>
    /// It starts true, but Start does not call the setter, so landObj keeps its scene state until
    /// IsLocked is assigned.
    /// </summary>
    private bool isLocked = true;
    [SerializeField] private float buyLandPrice = 500000;

    public bool IsLocked
    {
        get => isLocked;
        set
        {
            isLocked = value;
            if (IsLocked)
            {
                IsShowPanel = true;
            }
            else
            {
                IsShowPanel = false;
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnClickUnLock()
    {
        // Clicking a plot that is already unlocked does nothing.
        if (IsLocked)
        {
            // F0 prints the price without decimals, for example 500000.
            MessageBox.Show("是否花费" + buyLandPrice.ToString("F0") + "解锁土地？", MessageBoxType.ConfirmCancel,
                () =>
                {
                    //从财产管理器尝试获取资金

                    Deal deal = new Deal();
                    deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                    deal.DealId = deal.DealDate;
                    deal.DealTotalPrice = -buyLandPrice;
                    deal.DealType = 2;
                    deal.DealCompany = new Company();
                    deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "地产公司";
                    var isCashOut = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                    if (isCashOut)
                    {
                        // Unlocking hides landObj through the IsLocked and IsShowPanel setters.
                        IsLocked = false;
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("土地购买成功！ ");
                    }
                    else
                    {
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法购买土地");
                    }
                }, () => { });
        }
    }
}
