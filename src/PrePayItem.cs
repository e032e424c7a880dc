/*
 * A UI row for choosing how many units of one deal item to include in a trade. Assigning DealItem
 * redraws the row, but only once Item is also set. Quantity changes from the step buttons or the
 * input field all go through CurrNum. CurrNum clamps the value, writes it back into the input
 * field, and asks TradeDetailManage to recompute the chosen items.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrePayItem : MonoBehaviour {
    public Image itemImg;
    public Text itemNameText;
    public Text itemMaxNumText;//最大可售出数量
    public Text itemPriceText;//单价
    public InputField itemNumInput;
    public Text itemCurrNumText;//玩家该物品拥有数量

    private DealItem dealItem;
    private Item item;
    private int currNum;

    #region Get Set
    /// <summary>
    /// The setter clamps to the range 0 to DealItem.Num, or only at 0 while DealItem is null. For
    /// example, with Num 30, setting 45 stores 30 and setting -5 stores 0. Every assignment
    /// rewrites the input text and calls SetAllChooseItem, even when the value does not change.
    /// </summary>
    public int CurrNum
    {
        get
        {
            return currNum;
        }
        set
        {
            if (value < 0)
            {
                currNum = 0;
            }
            else if (DealItem != null && value > DealItem.Num)
            {
                currNum = DealItem.Num;
            }
            else
            {
                currNum = value;
            }
            itemNumInput.text = CurrNum.ToString();
            MonoSingletonBase<TradeDetailManage>.Instance.SetAllChooseItem();
        }
    }

    public DealItem DealItem
    {
        get
        {
            return dealItem;
        }

        set
        {
            dealItem = value;
            // Redraws immediately, but SetShow returns without drawing while Item is still null,
            // so Item has to be set first for this redraw to show anything.
            SetShow();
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
    #endregion
    private void Start()
    {
        SetShow();
    }

    public void SetShow()
    {
        if (DealItem != null && Item != null)
        {
            itemImg.sprite = item.ItemSprite;
            itemNameText.text = item.ItemName;
            itemMaxNumText.text = DealItem.Num.ToString();
            itemPriceText.text = DealItem.DealPrice.ToString("F2");
            itemNumInput.text = CurrNum.ToString();
        }
    }

    /// <summary>
    /// num is read by band. Values from -149 to 149 are a step added to the current count. Values
    /// above 4000 jump to the maximum, and values below -4000 jump to zero. Values from 150 to
    /// 4000, of either sign, do nothing. Example: CurrNum 10 and num -20 give -10, which the setter
    /// clamps to 0.
    /// </summary>
    public void OnClickSetNum(int num)
    {
        if (DealItem != null)
        {
            if (num > -150 && num < 150)
            {
                CurrNum += num;
            }
            else if (num > 4000)
            {
                CurrNum = DealItem.Num;
            }
            else if (num < -4000)
            {
                CurrNum = 0;
            }
        }
    }

    public void OnClickInputNum()
    {
        if (itemNumInput.text != string.Empty)
        {
            // Empty text is skipped. A lone minus counts as 0 and a number past the int range as the
            // most, which the setter then clamps.
            CurrNum = BaseTools.GetIntConvert(itemNumInput.text, itemNumInput.text.StartsWith("-") ? 0 : int.MaxValue);
        }
    }

    public void TrySetCurrNum()
    {
        if (Item != null)
        {
            // Shows how many of this item the player owns, looked up by item name and formatted
            // with no decimals.
            itemCurrNumText.text = "拥有:" + MonoSingletonBase<ItemStatisticManage>.Instance.TryGetItemNum(Item.ItemName).ToString("F0");
        }
    }

}
