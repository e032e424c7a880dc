using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Filter button for one item type. Its label text is the filter key the panels read.
/// </summary>
public class ItemTypeButton : MonoBehaviour
{
    public Text itemTypeNameText;
    [SerializeField]
    private string itemName;

    public string ItemName { get => itemName; set => itemName = value; }

    protected void Start()
    {
        itemTypeNameText.text = ItemName;
    }
}
