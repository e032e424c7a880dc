/*
 * Shows one item row in the cache-allow panel with its name, sprite and owned count, and holds the
 * toggle that the panel reads as allowed or not. Item must be set before Start, which draws the
 * row once, and clicking the row flips the toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetCacheAllowShowItem : MonoBehaviour
{
    public Text itemNameText;
    public Image itemSprite;
    public Text haveNumText;
    public Toggle chooseToggle;

    Item item;

    public Item Item { get => item; set => item = value; }

    void Start()
    {
        SetShow();
    }

    void SetShow()
    {
        if (Item != null)
        {
            itemNameText.text = this.Item.ItemName;
            itemSprite.sprite = this.Item.ItemSprite;
            ShowHaveNum();
        }
    }
    public void OnClickItem()
    {
        chooseToggle.isOn = !chooseToggle.isOn;
    }

    public void ShowHaveNum()
    {
        if (Item != null)
        {
            float amount = MonoSingletonBase<ItemStatisticManage>.Instance.TryGetItemNum(Item.ItemName);
            // F0 shows no decimals, so 12.6 is shown as 13.
            haveNumText.text = "拥有:" +amount.ToString("F0");
        }
    }

    public void OnToggleChange()
    {
    }

}
