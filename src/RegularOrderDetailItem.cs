/*
 * One editable row of a regular order: an item with a quantity limited to MaxNum and a start and
 * end price band. The CurrNum and price setters report each change to TradeManage, so the input
 * handlers only need to parse and clamp. Item has to be set before Start, or SetShow leaves the
 * row blank.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegularOrderDetailItem : MonoBehaviour
{
    public Text itemNameText;
    public Text itemMaxNumText;
    public Text itemPriceText;

    public InputField itemNumInput;
    public InputField startPriceInput;
    public InputField endPriceInput;

    private string item;
    private int currNum;
    private int maxNum = 0;

    private float price=0;
    private float startEffectPrice = 0;
    private float endEffectPrice = 10000;

    /// <summary>
    /// Clamps the value to 0..MaxNum, writes the clamped value back into the input field, and then
    /// reports it to TradeManage. For example, with MaxNum 100, 90 + 50 is stored as 100.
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
            else if (value > MaxNum)
            {
                currNum = MaxNum;
            }
            else
            {
                currNum = value;
            }
            itemNumInput.text = CurrNum.ToString();

            MonoSingletonBase<TradeManage>.Instance.OnSetRegularOrderItemNum(Item, CurrNum);
        }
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

    public int MaxNum
    {
        get
        {
            return maxNum;
        }

        set
        {
            maxNum = value;
        }
    }

    public float Price
    {
        get
        {
            return price;
        }

        set
        {
            price = value;
        }
    }

    /// <summary>
    /// The bool passed to TradeManage is true for the start of the band and false for the end.
    /// </summary>
    public float StartEffectPrice
    {
        get
        {
            return startEffectPrice;
        }

        set
        {
            startEffectPrice = value;
            MonoSingletonBase<TradeManage>.Instance.OnSetRegularOrderItemEffectPrice(Item, true, StartEffectPrice);
        }
    }

    public float EndEffectPrice
    {
        get
        {
            return endEffectPrice;
        }

        set
        {
            endEffectPrice = value;


            MonoSingletonBase<TradeManage>.Instance.OnSetRegularOrderItemEffectPrice(Item, false, EndEffectPrice);

        }
    }

    private void Start()
    {
        SetShow();
    }

    public void SetShow()
    {
        if (Item != null)
        {
            itemNameText.text = item;

            itemMaxNumText.text = MaxNum.ToString("F0");

            itemPriceText.text = Price.ToString("F2");

            itemNumInput.text = CurrNum.ToString();

            startPriceInput.text = StartEffectPrice.ToString("F1");
            endPriceInput.text = EndEffectPrice.ToString("F1");

            itemNumInput.text = CurrNum.ToString();
            itemNumInput.text = CurrNum.ToString();
        }

    }

    //预购数量
    public void OnClickSetNum(int num)
    {
        if (num > -150 && num < 150)
        {
            CurrNum += num;
        }
        else if (num >= 1000000)
        {
            CurrNum = MaxNum;
        }
        else if (num < -4000)
        {
            CurrNum = 0;
        }
    }

    //手动输入
    public void OnClickInputNum()
    {
        // An empty field is ignored. Any other text is parsed and then goes through the CurrNum
        // clamp, which also rewrites the field.
        if (itemNumInput.text != string.Empty)
        {
            CurrNum = BaseTools.GetIntConvert(itemNumInput.text,0);
        }
    }

    //设置价格档位
    public void OnCheckPriceInput(InputField inputField)
    {
        float effectPrice = 0;
        if (inputField.text != string.Empty)
        {
          effectPrice = BaseTools.GetFloatConvert(inputField.text, 0);
            if (effectPrice < 0)
            {
                inputField.text = "0";
                effectPrice = 0;
            }
            else if (effectPrice > 10000)
            {
                inputField.text = "10000";
                effectPrice = 10000;
            }
        }
        else
        {
            inputField.text = "0";
            effectPrice = 0;
        }

        if (inputField == startPriceInput)
        {
            StartEffectPrice = effectPrice;
        }
        else
        {
            EndEffectPrice = effectPrice;
        }
            
    }





}
