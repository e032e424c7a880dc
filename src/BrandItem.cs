/*
 * Holds the state of one registered brand for an item. That state is its popularity and quality
 * scores, the rates BrandShowItem.SetBrandItemPriceRate derives from them, and the
 * auto-maintenance settings read by BrandShowItem.SetAddBrandDay and
 * BrandManage.AutoMaintainBrand. The Popularity and Quality setters clamp negative values to 0.
 * The raises computed in BrandManage close only part of the gap to 100.
 */
using UnityEngine;
[System.Serializable]
public class BrandItem
{

    private string item;
    private string brandName;

    private float popularity;
    private float popularityRate = 1;
    /// <summary>
    /// Starts at 50, the point where SetBrandItemPriceRate yields QualityRate 0 and therefore a
    /// BrandPriceRate of 1.
    /// </summary>
    private float quality = 50;

    private float qualityRate;
    /// <summary>
    /// Multiplier handed out by BrandManage.TryGetBradeItemPriceRate; a value of 1 leaves a price
    /// unchanged.
    /// </summary>
    private float brandPriceRate = 1;
    private bool isAutoMaintain;
    /// <summary>
    /// Dropdown indices for auto maintenance. A value of 0 means that kind of maintenance is
    /// skipped.
    /// </summary>
    private int maintainPopularityType;
    private int maintainQualityType;
    /// <summary>
    /// Days between automatic runs; the default of 1 means a run every day.
    /// </summary>
    private int autoMaintainInterval = 1;

    /// <summary>
    /// Days counted since the last automatic run. SetAddBrandDay resets it to 0 when it reaches
    /// AutoMaintainInterval.
    /// </summary>
    private int day;

    public BrandItem(string _item, string _brandName)
    {
        this.item = _item;
        this.brandName = _brandName;
    }

    public string Item
    {
        get
        {
            return item;
        }

        set
        {
            item = value;
        }
    }

    public string BrandName
    {
        get
        {
            return brandName;
        }

        set
        {
            brandName = value;
        }
    }

    public float Popularity
    {
        get
        {
            return popularity;
        }

        set
        {
            // Clamped at 0 because the daily decay in BrandManage subtracts without checking.
            if (value < 0)
            {
                popularity = 0;
            }
            else
            {
                popularity = value;
            }
        }
    }

    public float PopularityRate
    {
        get
        {
            return popularityRate;
        }

        set
        {
            popularityRate = value;
        }
    }

    public float Quality
    {
        get
        {
            return quality;
        }

        set
        {
            if (value<0)
            {
                quality = 0;
            }
            else
            {
                quality = value;
            }
        }
    }

    public float QualityRate
    {
        get
        {
            return qualityRate;
        }

        set
        {
            qualityRate = value;
        }
    }

    public float BrandPriceRate
    {
        get
        {
            return brandPriceRate;
        }

        set
        {
            brandPriceRate = value;
        }
    }

    public bool IsAutoMaintain
    {
        get
        {
            return isAutoMaintain;
        }

        set
        {
            isAutoMaintain = value;
        }
    }

    public int MaintainPopularityType
    {
        get
        {
            return maintainPopularityType;
        }

        set
        {
            maintainPopularityType = value;
        }
    }

    public int MaintainQualityType
    {
        get
        {
            return maintainQualityType;
        }

        set
        {
            maintainQualityType = value;
        }
    }

    public int AutoMaintainInterval
    {
        get
        {
            return autoMaintainInterval;
        }

        set
        {
            autoMaintainInterval = value;
        }
    }

    public int Day
    {
        get
        {
            return day;
        }

        set
        {
            day = value;
        }
    }
}
