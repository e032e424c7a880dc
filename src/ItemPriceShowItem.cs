/*
 * Shows one point of an item's price history: the day to two decimals, the price, and a bar
 * placing the price between the item's lowest and highest market price. Both PriceChange and Item
 * must be set before Start, or nothing is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPriceShowItem : MonoBehaviour
{
    public Text dayText;

    public Text priceText;

    public Image fillImg;

    private ItemPriceChange.PriceChange priceChange;

    private Item item;

    public ItemPriceChange.PriceChange PriceChange
    {
        get
        {
            return priceChange;
        }
        set
        {
            priceChange = value;
        }
    }

    public Item Item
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

    private void Start()
    {
        SetShow();
    }

    private void SetShow()
    {
        if (PriceChange != null && Item != null)
        {
            dayText.text = PriceChange.day.ToString("F2") + "天";
            priceText.text = PriceChange.price.ToString("F2");
            // The range runs from base / offset to base × offset; with base 100 and offset 2 it is
            // 50..200, so a price of 125 fills (125 - 50) / 150 = 0.5.
            float maxPrice = item.MarketBaseValue * item.MarketValueOffest;
            float minPrice = item.MarketBaseValue / item.MarketValueOffest;
            fillImg.fillAmount = (PriceChange.price - minPrice) / (maxPrice - minPrice);
        }
    }
}
