/*
 * Shop entry that shows an Investment's name, price and return figures, and sends purchase clicks
 * to ShopManage.BuyShopItem, where ShopType 0 means a fame exchange and any other type a cash
 * investment.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    public Text shopItemNameText;
    public Text shopValueText;
    public Text shopInfoText;
    [SerializeField]
    Investment investment;
    [SerializeField]
    float shopValue;
    [SerializeField]
    string shopInfo;
    [SerializeField]
    int shopType;
    public float ShopValue
    {
        get
        {
            return shopValue;
        }
        set
        {
            shopValue = value;
        }
    }
    public string ShopInfo
    {
        get
        {
            return shopInfo;
        }
        set
        {
            shopInfo = value;
        }
    }
    public int ShopType
    {
        get { return shopType; }
        set { shopType = value; }
    }
    public Investment Investment
    {
        get
        {
            return investment;
        }
        set
        {
            investment = value;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        SetShow();
    }
    /// <summary>
    /// Investment must be assigned before Start, because its name, monthly base return, return
    /// range (two decimals) and fame return are read here.
    /// </summary>
    void SetShow()
    {
        this.shopItemNameText.text = this.Investment.investmentName;
        this.shopValueText.text = this.ShopValue.ToString("F0");
        shopInfoText.text = this.ShopInfo + "月回报:" + this.Investment.monthBaseReturn.ToString("F0") + "波动幅度：" + this.Investment.returnRange.ToString("F2") + "名望回报:" + this.Investment.returnFame.ToString("F0");
    }
    public void OnClickBuyShopItem()
    {
        MonoSingletonBase<ShopManage>.Instance.BuyShopItem(this);
    }
}
