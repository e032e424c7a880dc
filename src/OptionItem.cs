/*
 * Shows one buildable machine's name, icon, price and tech status, and on click runs the purchase:
 * a tech check, a confirm dialog, then a cash-out deal that must succeed before the build starts.
 * Machine must be set before Start runs, or ReSetShow must be called again once it is set, because
 * only ReSetShow fills the labels.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry in the machine panel. It shows a Machine and buys it for the chosen room when clicked.
/// </summary>
public class OptionItem : MonoBehaviour
{
    public Text optionName;
    public Text priceText;
    public Text needTechText;
    public Image optionIcon;
    private Machine machine;

    public Machine Machine
    {
        get => machine;
        set { machine = value; }
    }

    /// <summary>
    /// 所需科技已解锁
    /// </summary>
    public bool IsUsable
    {
        // Read on every access, so a tech unlocked after the labels were drawn is already honoured
        // by OnClick.
        get => MonoSingletonBase<TechTreeManage>.Instance.IsTechUnlocked(Machine.NeedTech);
    }

    void Start()
    {
        ReSetShow();
    }

    public void ReSetShow()
    {
        if (this.Machine != null)
        {
            optionName.text = Machine.ItemName;
            optionIcon.sprite = Machine.ItemSprite;
            // F0 rounds to a whole number, so a value of 1234.6 shows as 售价1235.
            priceText.text = "售价" + Machine.MarketValue.ToString("F0");
            needTechText.text = IsUsable ? "已解锁" : "需要科技:" + Machine.NeedTech;
        }
    }

    public void OnClick()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        if (!IsUsable)
        {
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("未解锁科技【" + Machine.NeedTech + "】不能建造" + Machine.ItemName + "！");
            return;
        }
        MessageBox.Show("是否使用" + Machine.MarketValue.ToString("F0") + "建造 " + Machine.ItemName, MessageBoxType.ConfirmCancel,
            () =>
            {
                Deal deal = new Deal();
                deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                deal.DealId = deal.DealDate;
                // The negative total marks money leaving the company. TryCashOut decides whether
                // cash covers it, and only a true result calls BuildOptionManage to start the
                // build.
                deal.DealTotalPrice = -Machine.MarketValue;
                deal.DealType = 2;
                deal.DealCompany = new Company();
                deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料有限公司";
                if (MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal))
                {
                    MonoSingletonBase<BuildOptionManage>.Instance.OnClickMachine(Machine.ItemName);
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法建设" + Machine.ItemName);
                }
            }, () => { });
    }
}
