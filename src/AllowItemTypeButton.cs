/*
 * Filter button that passes its own Button to the cache-allow panel's OnClickFilter.
 */
using UnityEngine;
using UnityEngine.UI;

public class AllowItemTypeButton : ItemTypeButton
{
    public Toggle itemToggle;
    public void OnClickButton()
    {
        MonoSingletonBase<SetCacheAllowManage>.Instance.OnClickFilter(GetComponent<Button>());
    }

}
