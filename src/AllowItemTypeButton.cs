using UnityEngine;
using UnityEngine.UI;

public class AllowItemTypeButton : MonoBehaviour
{
    public Text itemTypeNameText;
    public Toggle itemToggle;
    [SerializeField]
    private string itemName;

    public string ItemName { get => itemName; set => itemName = value; }

    private void Start()
    {

        itemTypeNameText.text = ItemName;
    }
    /// <summary>
    /// Passes its own Button so the manager can gray it and read its label as the filter key.
    /// </summary>
    public void OnClickButton()
    {
        MonoSingletonBase<SetCacheAllowManage>.Instance.OnClickFilter(GetComponent<Button>());
    }

}
