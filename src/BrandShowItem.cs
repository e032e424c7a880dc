/*
 * One row in the brand grid, showing a BrandItem's scores and rates. SetBrandItemPriceRate derives
 * the rates from popularity and quality, redraws the row and makes it BrandManage's selection.
 * SetAddBrandDay is called once per game day by BrandManage; it counts days and triggers
 * AutoMaintainBrand at the set interval.
 */
using UnityEngine;
using UnityEngine.UI;
public class BrandShowItem : MonoBehaviour {
    public Text brandItemNameText;
    public Text popularityText;
    public Text publicityRateText;
    public Text brandQualityText;
    public Text brandQualityRateText;
    public Text brandItemPriceRateText;
    public Text isAutoMaintainText;
    private BrandItem brandItem;
    public BrandItem BrandItem
    {
        get
        {
            return brandItem;
        }

        set
        {
            brandItem = value;
        }
    }

    void Start () {
        SetShow();
	}
    public void SetShow()
    {
        if (BrandItem !=null)
        {
            brandItemNameText.text = BrandItem.BrandName + BrandItem.Item;
            popularityText.text = "市场普及度" + BrandItem.Popularity .ToString("F1");
            publicityRateText.text = "市场影响效果*"+BrandItem.PopularityRate.ToString("F1") ;
            brandQualityText.text = "质量"+BrandItem.Quality.ToString("F1") ;
            brandQualityRateText.text = "质量影响效果"+BrandItem.QualityRate.ToString("F1");
            brandItemPriceRateText.text = "价格加成*" + BrandItem.BrandPriceRate.ToString("F1");
            isAutoMaintainText.text = brandItem.IsAutoMaintain ? "已自动维护" : "未自动维护";
        }
    }
    public void SetAddBrandDay(int day)
    {
        if (BrandItem != null && BrandItem.IsAutoMaintain)
        {
            BrandItem.Day++;
            // An interval of 3 runs maintenance every third day; an interval of 1 or less runs it
            // daily.
            if (BrandItem.Day >= BrandItem.AutoMaintainInterval)
            {
                BrandItem.Day = 0;

                MonoSingletonBase<BrandManage>.Instance.AutoMaintainBrand(this,BrandItem.MaintainPopularityType,BrandItem.MaintainQualityType);
            }
        }

    }
    public void SetBrandItemPriceRate()
    {
        if (BrandItem != null)
        {
            // Example: popularity 60 gives PopularityRate 1.1, and quality 75 gives QualityRate
            // 0.5, so BrandPriceRate = 1 + 0.2 × 0.5 × 1.1 = 1.11. Quality below 50 makes
            // QualityRate negative and pushes the price rate below 1.
            BrandItem.PopularityRate =0.5f+ 0.6f * BrandItem.Popularity / 60;
            BrandItem.QualityRate = (BrandItem.Quality - 50) / 50;

            BrandItem.BrandPriceRate = 1 + (float)(0.2 * BrandItem.QualityRate* BrandItem.PopularityRate);
            SetShow();
            // Reselecting here keeps BrandManage's panel in step, but it also changes which brand
            // is selected.
            OnClickThis();
        }
    }
    public void OnClickThis()
    {
        MonoSingletonBase<BrandManage>.Instance.OnClickBrandShowItem(this);
    }
    public void OnClickDeleteBrand()
    {
        MonoSingletonBase<BrandManage>.Instance.OnClickDeleteBrandShowItem(this);
    }
}
