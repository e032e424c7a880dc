/*
 * Runs the trademark panel as a singleton. Registering a brand costs 150000 through
 * PropertyManage.TryCashOut after a confirm dialog, and a paid registration adds a BrandShowItem
 * row under the grid. Rows are kept in brandItemList, with a parallel list of item names used for
 * lookups by other systems. Each game day every brand loses popularity and quality, has its rates
 * recomputed and may run auto maintenance. The selected row drives the info panel, GetPrice and
 * the manual publicity and quality actions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class BrandManage : MonoSingletonBase<BrandManage> {
    public GameObject brandShowItemPrefab;
    public Transform brandGridTrans;
    public Text brandItemInfoText;
    public Dropdown publicityDropdown;
    public Dropdown qualityDropdown;
    public InputField autoMaintainIntervalInput;
    public Toggle isAutoMaintainToggle;
    public Text autoInfoText;
    /// <summary>
    /// The brand currently selected in the panel. GetPrice and the manual actions act on it, so
    /// they need a selection. Calling SetBrandItemPriceRate on any row also makes that row the
    /// selection.
    /// </summary>
    BrandShowItem brandShowItem;
    List<BrandShowItem>  brandItemList=new List<BrandShowItem>();
    /// <summary>
    /// Item names kept in step with brandItemList on add and delete. The lookup methods use it as a
    /// quick membership check.
    /// </summary>
    List<string> brandItemStrList = new List<string>();

    public List<BrandShowItem> BrandItemList
    {
        get
        {
            return brandItemList;
        }

        set
        {
            brandItemList = value;
        }
    }
    void Start () {
        // Subscribes to the game clock so decay and auto maintenance run once per game day.
        MonoSingletonBase<GameTimeManage>.Instance.OnGameDayChange += Instance_OnGameDayChange;
	}
    private void Instance_OnGameDayChange(float day, string dayStr)
    {
        // Saved first because SetBrandItemPriceRate calls OnClickThis, which selects each row in
        // turn. Without restoring it, the last row would stay selected.
        BrandShowItem selected = brandShowItem;
        for (int i = 0; i < BrandItemList.Count; i++)
        {
            // Daily decay: popularity falls by 1.4 to 2.6 and quality by 1.6 to 2.4. BrandItem
            // clamps both at 0.
            BrandItemList[i].BrandItem.Popularity -= 2 * UnityEngine.Random.Range(0.7f, 1.3f);
            BrandItemList[i].BrandItem.Quality -= 2 * UnityEngine.Random.Range(0.8f, 1.2f);
            BrandItemList[i].SetBrandItemPriceRate();
            if (BrandItemList[i].BrandItem.IsAutoMaintain)
            {
                // SetBrandItemPriceRate has just made this row the selection, so the GetPrice call
                // and the selection reads inside AutoMaintainBrand refer to this same brand.
                BrandItemList[i].SetAddBrandDay(1);
            }
        }
        if (selected != null)
        {
            OnClickBrandShowItem(selected);
        }
    }
    void Update () {
		
	}
    /// <summary>
    /// Registers a brand for an item, allowing one brand per item. The return value only says the
    /// item was free. It is true as soon as the dialog opens, whether or not the player later
    /// confirms and pays.
    /// </summary>
    public bool CreateBrandShowItem(string brandName,string item)
    {
        if (BrandItemList.Count>0)
        {
            for (int i = 0; i < BrandItemList.Count; i++)
            {
                if (BrandItemList[i].BrandItem.Item == item)
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("已经此物品已经拥有商标");
                    return false;
                }
            } 
        }

        MessageBox.Show("是否花费15万注册商标" + brandName + item + "?", MessageBoxType.ConfirmCancel,
                 () =>
                 {
                     Deal deal = new Deal();

                     deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                     deal.DealId = deal.DealDate;
                     // Fixed registration fee of 150000, charged only after confirmation. If the
                     // charge fails, no row is created.
                     deal.DealTotalPrice = -150000f;
                     deal.DealType = 2;
                     deal.DealCompany = new Company();
                     deal.DealCompany.CompanyName = "商品管理中心";
                     bool isPay = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                     if (isPay)
                     {

                         BrandShowItem brandShowItem = Instantiate(brandShowItemPrefab, brandGridTrans).GetComponent<BrandShowItem>();
                         brandShowItem.BrandItem = new BrandItem(item, brandName);
                         BrandItemList.Add(brandShowItem);
                         // The name is recorded alongside the row so TryGetBradeItemPriceRate and
                         // TryGetBradeItemBradeName can find the new brand.
                         brandItemStrList.Add(brandShowItem.BrandItem.Item);
                         MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("商标品牌注册成功！请注意维护品牌质量和口碑!");
                     } else
                     {
                        
                         MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法注册商标");

                     }
                 }, () =>
                 {
                    
                 });
        return true;
    }
    /// <summary>
    /// 从本地文件加载
    /// </summary>
    public bool CreateBrandShowItem(List<BrandItem> brandItems)
    {
        // Rebuilds rows from saved records with no charge and no one-brand-per-item check. Stored
        // rates stay as they are until the next SetBrandItemPriceRate. Null or empty input adds
        // nothing and still returns true.
        if (brandItems != null && brandItems.Count > 0)
        {
            for (int i = 0; i < brandItems.Count; i++)
            {
                BrandShowItem brandShowItem = Instantiate(brandShowItemPrefab, brandGridTrans).GetComponent<BrandShowItem>();
                brandShowItem.BrandItem = brandItems[i];
                BrandItemList.Add(brandShowItem);
                brandItemStrList.Add(brandShowItem.BrandItem.Item);
            }
        }
        return true;
    }
    public void OnClickBrandShowItem(BrandShowItem _brandShowItem)
    {
        // The selection is stored even when it is null; the panel is only rewritten for a row that
        // has a BrandItem.
        brandShowItem = _brandShowItem;
        if (brandShowItem != null&&brandShowItem .BrandItem!= null)
        {
            string infoStr = string.Empty;
            infoStr += "名称：" + brandShowItem.BrandItem.BrandName + brandShowItem.BrandItem.Item + "\n";
            infoStr += "市场普及度：" + brandShowItem.BrandItem.Popularity.ToString("F1") + " 影响效果*" + brandShowItem.BrandItem.PopularityRate.ToString("F1") + "\n";
            infoStr += "质量" + brandShowItem.BrandItem.Quality.ToString("F1") + " 质量影响效果 " + brandShowItem.BrandItem.QualityRate.ToString("F1") + "\n";
            infoStr += "最终价格加成*" + brandShowItem.BrandItem.BrandPriceRate.ToString("F1");
            infoStr += "自动维护：" +(brandShowItem.BrandItem.IsAutoMaintain ? "已开启" : "未开启") ;
            brandItemInfoText.text= infoStr ;
            isAutoMaintainToggle.isOn= brandShowItem.BrandItem.IsAutoMaintain;
            publicityDropdown.value = brandShowItem.BrandItem.MaintainPopularityType;
            qualityDropdown.value = brandShowItem.BrandItem.MaintainQualityType;
            autoMaintainIntervalInput.text = brandShowItem.BrandItem.AutoMaintainInterval. ToString("F0");

            // Preview of one auto-maintenance run. Each enabled option, meaning a dropdown value
            // above 0, adds one GetPrice to the cost; with both enabled at 20000 each, it shows
            // 40000. The shown effects include random noise, so each refresh prints different
            // figures.
            string tempStr = string.Empty;
            float price = 0;
            if (publicityDropdown.value>0)
            {
                price += GetPrice();
                // Dropdown value v maps to table index v + 1. A value of 4 or more therefore falls
                // past the five entries and uses the base rate of 1.
                tempStr += "宣传效果:" + GetItemPublicityRate(brandShowItem.BrandItem.Item, publicityDropdown.value + 1).ToString("F2");
            }
            if (qualityDropdown .value>0)
            {
                price += GetPrice();
                tempStr += "质量效果:" + GetItemQualityRate(brandShowItem.BrandItem.Item, qualityDropdown.value + 1).ToString("F2");
            }
            tempStr += "每次维护总费用" + price.ToString("F0");
            autoInfoText.text = tempStr;


        }
    }
    public void OnClickDeleteBrandShowItem(BrandShowItem _brandShowItem)
    {
        // Finds the row by reference, then removes its name, its list entry and its GameObject
        // together so the two lists stay in step.
        MessageBox.Show("是否确认注销商标？", MessageBoxType.ConfirmCancel, () =>
        {
            //完成所要做的事情
            for (int i = 0; i < BrandItemList.Count; i++)
            {
                if (BrandItemList[i] == _brandShowItem)
                {
                    brandItemStrList.Remove(BrandItemList[i].BrandItem.Item);
                    BrandItemList.RemoveAt(i);
                    Destroy(_brandShowItem.gameObject);
                    break;
                }
            }
        }, () =>
        {
            //取消所要做的事情
        });
    }
    /// <summary>
    /// Unlike the dropdown path, typeIndex indexes the rate table directly here. Rate and price are
    /// both drawn before the dialog, so the confirmed boost uses the price shown and the rate drawn
    /// at that moment.
    /// </summary>
    public void OnClickBrandPublicity(int typeIndex)
    {
        if (brandShowItem != null)
        {
            float rate = GetItemPublicityRate(brandShowItem.BrandItem.Item, typeIndex);
            float itemPrice = GetPrice();
            MessageBox.Show("是否确定花费"+itemPrice.ToString("F1")+"使用此途径广告进行宣传？", MessageBoxType.ConfirmCancel, () =>
            {
                Deal deal = new Deal();
                deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                deal.DealId = deal.DealDate;
                deal.DealTotalPrice = -itemPrice;
                deal.DealType = 2;
                deal.DealCompany = new Company();
                deal.DealCompany.CompanyName = "文娱代缴费中心";
                bool isPay = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                if (isPay)
                {
                    // Closes a fifth of the gap to 100, scaled by the rate. Example: popularity 40
                    // with rate 1 gains 12 and reaches 52.
                    float popularityAdd = (100 - brandShowItem.BrandItem.Popularity) * 0.2f * rate;
                    brandShowItem.BrandItem.Popularity += popularityAdd;
                    // Refreshes the derived rates and the row, and reselects the row so the panel
                    // shows the new values.
                    brandShowItem.SetBrandItemPriceRate();
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("市场普及度提高了" + popularityAdd.ToString("F2") + "此宣传途径效果*" + rate.ToString("F2"));
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法进行宣传");

                }
            }, () =>
            {
                //取消所要做的事情
            });

        }
    }
    /// <summary>
    /// 自动维护
    /// </summary>
    public void AutoMaintainBrand(BrandShowItem _brandShowItem,int publicityType,int qualityType)
    {
        // Runs from BrandShowItem.SetAddBrandDay with no dialog. As in the preview, only an option
        // with a dropdown index above 0 takes effect, and each one adds GetPrice to a single deal.
        float publicityRate = publicityType > 0 ? GetItemPublicityRate(_brandShowItem.BrandItem.Item, publicityType + 1) : 0;
        float qualityRate = qualityType > 0 ? GetItemQualityRate(_brandShowItem.BrandItem.Item, qualityType + 1) : 0;
        float itemPrice = GetPrice() * ((publicityType > 0 ? 1 : 0) + (qualityType > 0 ? 1 : 0));
        Deal deal = new Deal();
        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
        deal.DealId = deal.DealDate;
        deal.DealTotalPrice = -itemPrice;
        deal.DealType = 2;
        deal.DealCompany = new Company();
        deal.DealCompany.CompanyName = "文娱代缴费中心";
        // With neither option enabled the cost is 0 and no deal is made. Both rates are then 0, so
        // the run adds nothing but still reports success.
        bool isPay = itemPrice == 0 || MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
        if (isPay)
        {
            // Same gap-closing raise as the manual actions. Example: popularity 60 with rate 0.8
            // gains 40 × 0.2 × 0.8 = 6.4.
            float popularityAdd = (100 - _brandShowItem.BrandItem.Popularity) * 0.2f * publicityRate;
            _brandShowItem.BrandItem.Popularity += popularityAdd;
            float qualityAdd = (100 - brandShowItem.BrandItem.Quality) * 0.2f * qualityRate;
            brandShowItem.BrandItem.Quality += qualityAdd;
            brandShowItem.SetBrandItemPriceRate();
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("自动维护商标完成！" + _brandShowItem.BrandItem.BrandName + " 市场普及度提高了" + popularityAdd.ToString("F2") + "质量提高了" + qualityAdd.ToString("F2"));

        }
        else
        {
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法进行自动维护宣传和质量控制");

        }
    }
    /// <summary>
    /// 对当前选中执行设定
    /// </summary>
    public void OnClickEnsureModify()
    {
        // Copies the panel controls into the selected brand. The day counter is left as it is, so
        // a new interval is compared against the counter's current value.
        if (brandShowItem != null && brandShowItem.BrandItem != null)
        {
            brandShowItem.BrandItem.IsAutoMaintain = isAutoMaintainToggle.isOn;
            brandShowItem.BrandItem.MaintainPopularityType = publicityDropdown.value;
            brandShowItem.BrandItem.MaintainQualityType = qualityDropdown.value;
            // An empty or non-numeric entry keeps the default interval of 1.
            brandShowItem.BrandItem.AutoMaintainInterval = BaseTools.GetIntConvert(autoMaintainIntervalInput.text, 1);
            // Updates the row's labels; the derived rates stay the same because only settings were
            // edited.
            brandShowItem.SetShow();
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice(brandShowItem.BrandItem.BrandName+"商标自动维护设置成功");

        }else
        {
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("请选中商标后设置！！");

        }
    }
    /// <summary>
    /// Cost of one publicity or quality action, scaled by tier from the selected item's current
    /// price. Examples: 0.05 gives 5000, 0.5 gives 5000, 5 gives 5000 and 25 gives 2500; 9.9 gives
    /// 9900 while 10 gives 1000. The starting value of 100000 is always replaced.
    /// </summary>
    public float GetPrice()
    {
        float price = MonoSingletonBase<ItemManage>.Instance.TryGetItemCurrPrice(brandShowItem.BrandItem.Item);
        float itemPrice = 100000;
        if (price < 0.1)
        {
            itemPrice = price * 100000;
        }
        else if (price < 1)
        {
            itemPrice = price * 10000;
        }
        else if (price < 10)
        {
            itemPrice = price * 1000;
        }
        else
        {
            itemPrice = price * 100;
        }
       return itemPrice;
    }
    /// <summary>
    /// Quality counterpart of OnClickBrandPublicity, with the same pricing, direct table indexing
    /// and gap-closing raise toward 100.
    /// </summary>
    public void OnClickBrandQuality(int typeIndex)
    {
        if (brandShowItem != null)
        {
            float rate = GetItemQualityRate(brandShowItem.BrandItem.Item, typeIndex);
            float itemPrice = GetPrice();
            MessageBox.Show("是否确定花费" + itemPrice.ToString("F1") + "使用此途径提高生产质量？", MessageBoxType.ConfirmCancel, () =>
            {
                Deal deal = new Deal();
                deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                deal.DealId = deal.DealDate;
                deal.DealTotalPrice = -itemPrice;
                deal.DealType = 2;
                deal.DealCompany = new Company();
                deal.DealCompany.CompanyName = "缴费中心";
                bool isPay = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                if (isPay)
                {
                    float qualityAdd = (100 - brandShowItem.BrandItem.Quality) * 0.2f * rate;
                    brandShowItem.BrandItem.Quality += qualityAdd;
                    brandShowItem.SetBrandItemPriceRate();
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("产品质量提高了" + qualityAdd.ToString("F2") + " 此途径效果*" + rate.ToString("F2"));
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法提高生产质量");

                }
            }, () =>
            {
                //取消所要做的事情
            });
        }
    }


    /// <summary>
    /// Looks up the item's type and picks that type's five-entry table. Types without a table use
    /// all 1s, and an index of 5 or more also yields 1. The result is scaled by a random factor
    /// from 0.8 to 1.2; for example, BoLi at index 2 gives 1.4 × 0.8 to 1.2, from 1.12 to 1.68.
    /// </summary>
    public float GetItemPublicityRate(string item,int typeIndex)
    {
        float publicityRate = 1f; 
        float[] rateArray = new float[5] { 1, 1, 1, 1, 1 };
        ItemTypeEnum itemType= MonoSingletonBase<ItemManage>.Instance.TryGetItem(item).ItemType;
        if (itemType == ItemTypeEnum.BoLi)
        {
            rateArray = new float[5] { 0.8f, 0.6f, 1.4f, 1.2f, 0.5f };
        }else if (itemType== ItemTypeEnum.DianQi)
        {
            rateArray = new float[5] { 0.9f, 1f, 1.1f, 0.5f, 1.6f };
        }else if (itemType== ItemTypeEnum.FangZhi)
        {
            rateArray = new float[5] { 1.3f, 0.9f, 0.6f, 0.8f, 1.4f };
        }else if (itemType==ItemTypeEnum.JataItem)
        {
            rateArray = new float[5] { 0.7f, 0.75f, 1.45f, 0.95f, 1 };
        }
        else if (itemType == ItemTypeEnum.JiuShui)
        {
            rateArray = new float[5] { 1.8f, 0.8f, 0.9f, 1.3f, 1.1f };
        }
        else if (itemType == ItemTypeEnum.MuLei)
        {
            rateArray = new float[5] { 1.2f, 0.75f, 0.9f, 1.65f, 1.2f };
        }
        else if (itemType == ItemTypeEnum.NengYuan)
        {
            rateArray = new float[5] { 0.8f, 0.2f, 1.1f, 0.9f, 0.8f };
        }
        else if (itemType == ItemTypeEnum.ShiPin)
        {
            rateArray = new float[5] { 1.2f, 0.95f, 0.8f, 1.1f, 1.8f };
        }
        else if (itemType == ItemTypeEnum.ShuiGuo)
        {
            rateArray = new float[5] { 1.1f, 0.5f, 0.9f, 1f, 1.3f };
        }
        else if (itemType == ItemTypeEnum.SuLiao)
        {
            rateArray = new float[5] { 0.7f, 0.3f, 2.2f, 1.2f, 1.1f };
        }
        else if (itemType == ItemTypeEnum.YunShu)
        {
            rateArray = new float[5] { 1.4f, 1.1f, 0.7f, 0.8f, 0.9f };
        }
        else if (itemType == ItemTypeEnum.Zhi)
        {
            rateArray = new float[5] { 0.9f, 0.5f, 1.9f, 1.1f, 1.3f };
        }
        else if (itemType == ItemTypeEnum.YunShi)
        {
            rateArray = new float[5] { 0.3f, 0.2f, 1.9f, 0.5f, 1.8f };
        }
        else if (itemType == ItemTypeEnum.JunGong)
        {
            rateArray = new float[5] { 0.3f, 0.2f, 1.7f, 0.5f, 2f };
        }
        if (rateArray.Length > typeIndex)
        {
            publicityRate = rateArray[typeIndex];
        }
        return publicityRate * Random.Range(0.8f, 1.2f);
    }
    /// <summary>
    /// Same lookup as GetItemPublicityRate with separate tables per type. Example: YunShu at index
    /// 0 gives 2.1 × 0.8 to 1.2, from 1.68 to 2.52.
    /// </summary>
    public float GetItemQualityRate(string item, int typeIndex)
    {
        float qualityRate = 1f;
         
        float[] rateArray = new float[5] { 1, 1, 1, 1, 1 }; 
        ItemTypeEnum itemType = MonoSingletonBase<ItemManage>.Instance.TryGetItem(item).ItemType;
        if (itemType == ItemTypeEnum.BoLi)
        {
            rateArray = new float[5] { 1.5f, 0.8f, 0.9f, 0.4f, 0.8f };
        }
        else if (itemType == ItemTypeEnum.DianQi)
        {
            rateArray = new float[5] { 0.8f, 1.3f, 1.5f, 0.5f, 1.2f };
        }
        else if (itemType == ItemTypeEnum.FangZhi)
        {
            rateArray = new float[5] { 1.1f, 0.7f, 1.1f, 0.7f, 1.3f };
        }
        else if (itemType == ItemTypeEnum.JataItem)
        {
            rateArray = new float[5] { 1.3f, 0.5f, 0.8f, 0.7f, 1f };
        }
        else if (itemType == ItemTypeEnum.JiuShui)
        {
            rateArray = new float[5] { 0.7f, 1.1f, 0.7f, 1.8f, 0.8f };
        }
        else if (itemType == ItemTypeEnum.MuLei)
        {
            rateArray = new float[5] { 1.2f, 0.6f, 0.85f, 0.65f, 1.2f };
        }
        else if (itemType == ItemTypeEnum.NengYuan)
        {
            rateArray = new float[5] { 1, 0.6f, 0.7f, 0.9f, 0.8f };
        }
        else if (itemType == ItemTypeEnum.ShiPin)
        {
            rateArray = new float[5] { 0.7f, 1.1f, 0.9f, 2.1f, 0.8f };
        }
        else if (itemType == ItemTypeEnum.ShuiGuo)
        {
            rateArray = new float[5] { 0.3f, 0.9f, 1.2f, 1.1f, 0.7f };
        }
        else if (itemType == ItemTypeEnum.SuLiao)
        {
            rateArray = new float[5] { 1.5f, 0.3f, 1.1f, 0.7f, 0.6f };
        }
        else if (itemType == ItemTypeEnum.YunShu)
        {
            rateArray = new float[5] { 2.1f, 0.7f, 1.3f, 0.2f, 1 };
        }
        else if (itemType == ItemTypeEnum.Zhi)
        {
            rateArray = new float[5] { 0.5f, 1.1f, 1.3f, 0.8f, 0.9f };
        }
        else if (itemType == ItemTypeEnum.YunShi)
        {
            rateArray = new float[5] { 1.2f, 1.1f, 1.6f, 0.5f, 1.1f };
        }
        else if (itemType == ItemTypeEnum.JunGong)
        {
            rateArray = new float[5] { 1.6f, 0.9f, 1.7f, 0.4f, 1.3f };
        }
        if (rateArray.Length > typeIndex)
        {
            qualityRate = rateArray[typeIndex];
        }
        return qualityRate * Random.Range(0.8f, 1.2f);
    }
    /// <summary>
    /// 尝试获取品牌物品的倍率
    /// </summary>
    public float TryGetBradeItemPriceRate(string item)
    {
        // Returns the first matching brand's BrandPriceRate. An item with no brand gets 1, so
        // multiplying by the result leaves its price unchanged.
        if(brandItemStrList.Contains(item))
        {
            for (int i = 0; i < BrandItemList.Count; i++)
            {
                if (BrandItemList [i].BrandItem.Item == item)
                {
                    return BrandItemList[i].BrandItem.BrandPriceRate ;
                }
            }
            return 1;
        }
        else
        {
            return 1;
        }
    }
    /// <summary>
    /// 尝试获取品牌物品的品牌名
    /// </summary>
    public string TryGetBradeItemBradeName(string item)
    {
        // Returns an empty string when the item has no brand, otherwise the first match's name.
        if (brandItemStrList.Contains(item))
        {
            for (int i = 0; i < BrandItemList.Count; i++)
            {
                if (BrandItemList[i].BrandItem.Item == item)
                {
                    return BrandItemList[i].BrandItem.BrandName;
                }
            }
            return string.Empty;
        }
        else
        {
            return string.Empty;
        }
    }
}
