/*
 * Shows one market item as a tile with its name, sprite and owned count, and forwards clicks to
 * TradeManage. Start fills the tile once; ShowHaveNum is public so the count can be refreshed
 * after holdings change.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarketShowItem : MonoBehaviour
{
    public Text itemNameText;

    public Image itemSprite;

    public Text haveNumText;

    private Item item;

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

    private void Update()
    {
    }

    private void SetShow()
    {
        if (Item != null)
        {
            itemNameText.text = Item.ItemName;
            itemSprite.sprite = Item.ItemSprite;
            ShowHaveNum();
        }
    }

    public void OnClickItem()
    {
        if (Item != null)
        {
            MonoSingletonBase<TradeManage>.Instance.OnClickItemShow(Item);
        }
    }

    public void ShowHaveNum()
    {
        if (Item != null)
        {
            // The owned amount comes from ItemStatisticManage by item name and is shown rounded to
            // a whole number.
            float num = MonoSingletonBase<ItemStatisticManage>.Instance.TryGetItemNum(Item.ItemName);
            haveNumText.text = "拥有:" + num.ToString("F0");
        }
    }
}
