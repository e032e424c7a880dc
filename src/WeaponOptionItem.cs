/*
 * One entry in the weapon panel. In Start it copies the assigned Weapon's name, icon, price and
 * combat stats into its text fields. A click confirms the purchase and charges the market value
 * through PropertyManage.TryCashOut. On success, the weapon's name goes to WeaponManage, which
 * fits the weapon in the waiting room.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponOptionItem : MonoBehaviour
{
    public Text optionName;
    public Text priceText;
    public Text powerText;
    public Text shootIntervalText;
    public Text continuousShootNumText;
    public Text continuousShootIntervalText;
    public Text shootRangeText;
    public Text bulletTypeText;
    public Text offsetText;


    public Image optionIcon;
    public Image bgImg;
    private Weapon weapon;

    private bool isUsable = true;

    /// <summary>
    /// Set by WeaponManage right after the item is created and before Start runs, so ReSetShow
    /// finds a weapon.
    /// </summary>
    public Weapon Weapon
    {
        get => weapon;
        set { weapon = value; }
    }


    public bool IsUsable
    {
        get => isUsable;
        set { isUsable = value; }
    }

    // Start is called before the first frame update
    void Start()
    {
        ReSetShow();
    }

    public void ReSetShow()
    {
        // Without a weapon, every field keeps its prefab text.
        if (this.Weapon != null)
        {
            optionName.text = this.Weapon.WeaponName;
            optionIcon.sprite = this.Weapon.weaponSprite;
            priceText.text = "售价" + Weapon.marketValue.ToString("F0");
            powerText.text = "伤害:" + Weapon.power.ToString("F0");


            // The interval is shown as the reciprocal of fireRate, so a rate of 2 shows "0.50".
            shootIntervalText.text = "发射间隔:" + (1.0f / Weapon.fireRate).ToString("F2");

            continuousShootNumText.text = "连发数量:" + Weapon.continuousShootNum.ToString("F0");


            continuousShootIntervalText.text = "连发间隔" + Weapon.continuousShootInterval.ToString("F2");

            // The range is shown as min-max with one decimal, for example "1.0-10.0".
            shootRangeText.text = "射击范围:" + Weapon.minShootRange.ToString("F1") + "-" +
                                  Weapon.maxShootRange.ToString("F1");

            bulletTypeText.text = "子弹类型:" + Weapon.BulletType;

            offsetText.text = "精度偏移" + Weapon.offsetRange.ToString("F2");
        }
    }


    public void OnClick()
    {
        // The click sound plays before the confirmation dialog opens.
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        MessageBox.Show("是否使用" + Weapon.marketValue.ToString("F0") + "建造 " + Weapon.WeaponName, MessageBoxType.ConfirmCancel,
            () =>
            {
                //从财产管理器尝试获取资金
                Deal deal = new Deal();
                deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                deal.DealId = deal.DealDate;
                // The weapon's market value is charged as a negative deal amount.
                deal.DealTotalPrice = -Weapon.marketValue;
                deal.DealType = 2;
                deal.DealCompany = new Company();
                deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "枪械有限公司";
                var isCashOut = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                if (isCashOut)
                {
                    // Only a successful cash-out passes the name on; WeaponManage then applies it
                    // to the stored room and hides the panel.
                    MonoSingletonBase<WeaponManage>.Instance.OnClickWeaponOptionItem(Weapon.WeaponName);
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法建设" + Weapon.WeaponName);
                }
            }, () => { });
    }
}
