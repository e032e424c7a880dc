/*
 * Shows one cache box slot with an icon, item name and count, redrawn only when the name or count
 * actually changes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 缓存箱材料显示
/// </summary>
public class MachineCacheBoxShow : MonoBehaviour
{
    public Text itemNameText;
    public Text itemNumText;
    public Image itemIcon;

    private float appointNum;
    private float changeItemNum;
    private string changeItemName=string.Empty;

    public string ChangeItemName
    {
        get { return changeItemName; }
        set
        {
            // The redraw runs before the field is stored, so SetCacheBoxShow works from the value
            // passed in.
            if(value!= ChangeItemName)
            {
                SetCacheBoxShow(value);
            }
            changeItemName = value;
        }
    }

    public float ChangeItemNum
    {
        get { return changeItemNum; }
        set
        {
            // Count changes are shown only while a name is set, so an empty slot keeps its
            // placeholder.
            if (value != ChangeItemNum && ChangeItemName != string.Empty)
            {
                itemNameText.text = ChangeItemName;
                itemNumText.text = "x" + value.ToString("F0");
            }
            changeItemNum = value;
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// 设置缓存箱显示
    /// </summary>
    /// <param name="itemName"></param>
    void SetCacheBoxShow(string itemName)
    {
        // An empty name shows the placeholder "空", clears the count and hides the icon with zero
        // alpha; a missing sprite also hides the icon but keeps name and count.
        if (itemName!= string.Empty)
        {
            Sprite itemSprite = ItemManage.Instance.TryGetItemSprite(itemName);
            if(itemSprite!=null)
            {
                this.itemIcon.sprite = itemSprite;
                this.itemIcon.color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                this.itemIcon.color = new Color(1f, 1f, 1f, 0f);
            }
            itemNameText.text = itemName;
            itemNumText.text = "x" + ChangeItemNum.ToString("F0");
        }
        else
        {
            itemNameText.text = "空";
            this.itemNumText.text = string.Empty;
            this.itemIcon.color = new Color(1f, 1f, 1f, 0f);
        }
    }
}
