/*
 * Shop panel controller that shows or hides the panel through its CanvasGroup and handles
 * purchases from ShopItem rows. Entries with ShopType 0 are matched by investment name to fame
 * exchanges, which spend one fame to raise the trade item limit or extend the mining license.
 * Other entries ask for confirmation, charge their price through PropertyManage.TryCashOut and
 * register the investment once paid. Each purchase reports its result through SystemNotice and
 * refreshes the fame or investment text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static GameTimeManage;

public class ShopManage : MonoSingletonBase<ShopManage>
{
    public GameObject shopPanel;
    public Text currFameText;
    public Text investmentInfoText;
    bool isShowPanel;
    int currBtnIndex;

    public GameObject[] tabBtns;
    /// <summary>
    /// Hides through CanvasGroup alpha, interactable and blocksRaycasts rather than deactivation,
    /// so the panel object stays active. Fame and investment text refresh on every show.
    /// </summary>
    public bool IsShowPanel
    {
        get
        {
            return isShowPanel;
        }
        set
        {
            isShowPanel = value;
            if (IsShowPanel == true)
            {
                shopPanel.GetComponent<CanvasGroup>().alpha = 1;
                shopPanel.GetComponent<CanvasGroup>().interactable = true;
                shopPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
                currFameText.text = "当前名望：" + MonoSingletonBase<PropertyManage>.Instance.Fame.ToString("F0");

                investmentInfoText.text = MonoSingletonBase<PropertyManage>.Instance.TryGetInvestmentStr();
            }
            else
            {
                shopPanel.GetComponent<CanvasGroup>().alpha = 0;
                shopPanel.GetComponent<CanvasGroup>().interactable = false;
                shopPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        IsShowPanel = false;
    }

    public void OnClickOpenPanel()
    {
        IsShowPanel = !IsShowPanel;
    }
    /// <summary>
    /// Moves the parent of the chosen tab button to the last sibling so it draws on top; an index
    /// outside tabBtns changes nothing.
    /// </summary>
    public void OnClickTab(int btnIndex)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        currBtnIndex = btnIndex;
        for (int i = 0; i < tabBtns.Length; i++)
        {
            if (i == btnIndex)
            {
                tabBtns[i].transform.parent.GetComponentInParent<RectTransform>().SetAsLastSibling();
            }
        }
    }
    /// <summary>
    /// Fame must be positive before the exchange is offered.
    /// </summary>
    public void BuyFame()
    {
        if (MonoSingletonBase<PropertyManage>.Instance.Fame > 0)
        {
            // The displayed limit is 4000 plus DealMaxNum. For example, DealMaxNum 95500 shows
            // 99500, one more purchase makes it 96000 (shown as 100000), and any further purchase
            // is refused.
            if (MonoSingletonBase<TradeDetailManage>.Instance.DealMaxNum < 96000)
            {
                MessageBox.Show("是否确认花费1名望兑换贸易单品最大数量+500？当前最大数量：" + (4000 + MonoSingletonBase<TradeDetailManage>.Instance.DealMaxNum).ToString("F0"), MessageBoxType.ConfirmCancel, () =>
                {
                    // Fame is deducted before the limit rises; the notice and fame label then show
                    // the new values.
                    MonoSingletonBase<PropertyManage>.Instance.TryFameOut(1);
                    MonoSingletonBase<TradeDetailManage>.Instance.DealMaxNum += 500;
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("兑换成功！贸易单品最大数量+500=" + (4000 + MonoSingletonBase<TradeDetailManage>.Instance.DealMaxNum).ToString("F0"));
                    currFameText.text = "当前名望：" + MonoSingletonBase<PropertyManage>.Instance.Fame.ToString("F0");
                }, () =>
                {

                });
            }
            else
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("贸易单品最大数量已达到最大值100000!");
            }
        }
        else
        {
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("名望值不足以支付此次兑换！请通过捐款等方式提升名望值后再尝试兑换！");
        }
    }
    public void BuyExploitationLicenseDay()
    {
        if (MonoSingletonBase<PropertyManage>.Instance.Fame > 0)
        {
            // The cap is checked before adding 60, so at 330 days a purchase still goes through
            // and gives 390.
            if (MonoSingletonBase<PropertyManage>.Instance.ExploitationLicenseDay < 360)
            {
                MessageBox.Show("是否确认花费1名望兑换采矿许可证使用期+60天？当前剩余天数：" + MonoSingletonBase<PropertyManage>.Instance.ExploitationLicenseDay.ToString("F0"), MessageBoxType.ConfirmCancel, () =>
                {
                    MonoSingletonBase<PropertyManage>.Instance.ExploitationLicenseDay += 60;
                    MonoSingletonBase<PropertyManage>.Instance.TryFameOut(1);
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("兑换成功！采矿许可证使用期+60天=" + MonoSingletonBase<PropertyManage>.Instance.ExploitationLicenseDay.ToString("F0"));
                    currFameText.text = "当前名望：" + MonoSingletonBase<PropertyManage>.Instance.Fame.ToString("F0");
                }, () =>
                {

                });
            }
            else
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("采矿许可证使用期到达上限");
            }
        }
        else
        {
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("名望值不足以支付此次兑换！请通过捐款等方式提升名望值后再尝试兑换！");
        }
    }
    /// <summary>
    /// A null entry is ignored. ShopType 0 entries dispatch on the exact investment name, and a
    /// type 0 entry with any other name does nothing.
    /// </summary>
    public void BuyShopItem(ShopItem _shopItem)
    {
        if (_shopItem != null)
        {
            if (_shopItem.ShopType == 0)
            {
                if (_shopItem.Investment.investmentName == "贸易数量上限+500")
                {
                    BuyFame();
                }
                else if (_shopItem.Investment.investmentName == "采矿许可证+60天")
                {
                    BuyExploitationLicenseDay();
                }
            }
            else
            {
                MessageBox.Show("是否确认花费" + _shopItem.ShopValue.ToString("F0") + "投资" + _shopItem.Investment.investmentName, MessageBoxType.ConfirmCancel, () =>
                {
                    // Records the purchase as an outgoing payment: a negative total price, type 2,
                    // and the game date string as both date and id.
                    Deal deal = new Deal();
                    deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                    deal.DealId = deal.DealDate;
                    deal.DealTotalPrice = -_shopItem.ShopValue;
                    deal.DealType = 2;
                    deal.DealCompany = new Company();
                    deal.DealCompany.CompanyName = "投资管理中心";
                    deal.DealInfo = "购入" + _shopItem.Investment.investmentName + "消费";
                    // TryCashOut reports whether the payment went through; the investment is added
                    // only when it returns true.
                    bool isPay = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                    if (isPay)
                    {
                        MonoSingletonBase<PropertyManage>.Instance.Investment(_shopItem.Investment);
                        investmentInfoText.text = MonoSingletonBase<PropertyManage>.Instance.TryGetInvestmentStr();
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("投资" + _shopItem.Investment.investmentName + "已购入");
                    }
                    else
                    {
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足，无法投资");
                    }
                }, () =>
                {

                });
            }
        }
    }
}
