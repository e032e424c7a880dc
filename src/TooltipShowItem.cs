/*
 * Shows a tooltip on pointer down and hides the shared TooltipPanel on pointer up. The text comes
 * from a different manager, chosen by matching tooltipType against fixed strings. The tooltip is
 * placed at this object's position with offset 0.2.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 该脚本挂载到需要显示tooltip文字的物体上 
/// </summary>
public class TooltipShowItem : MonoBehaviour,IPointerDownHandler,IPointerUpHandler {
    /// <summary>
    /// Must match one of the strings checked in OnPointerDown exactly. Any other value leaves the
    /// text empty, and no tooltip is shown.
    /// </summary>
    public string tooltipType;
    public GameObject showObj;
    public void OnPointerDown(PointerEventData eventData)
    {
        string infoStr = string.Empty;
        if(tooltipType == "FactoryPeopleSpeed")
        {
            infoStr = MonoSingletonBase<FactoryInfoPanel>.Instance.TryGetPeoplepEmotionInfo();
        }
        else if(tooltipType == "FactoryPeoplePay")
        {
            infoStr = MonoSingletonBase<FactoryInfoPanel>.Instance.TryGetPeoplepEmotionInfo();
        }
        else if (tooltipType == "PeopleLevel")
        {
            infoStr = MonoSingletonBase<FactoryInfoPanel>.Instance.TryGetPeoplepLevelInfo();
        }
        else if(tooltipType == "BankLoanWaringImg")
        {
            infoStr = MonoSingletonBase<PropertyManage>.Instance.TryGetBankLoanWaringStr();
        }
        else if (tooltipType == "StoryModeTitle")
        {
            infoStr = MonoSingletonBase<StoryModeManage>.Instance.CurrStoryMode.TryGetStoryInfoStr();
        }
        else if (tooltipType == "PeopleEmotion")
        {
            infoStr = MonoSingletonBase<FactoryInfoPanel>.Instance.TryGetPeoplepEmotionInfo();
        }
        else if (tooltipType == "HowPlay")
        {
            infoStr = ConfigDict.App["HOW_TO_PLAY"];
        }
        else if (tooltipType == "GameEvent")
        {
            infoStr = MonoSingletonBase<GameEventManage>.Instance.TryGetGameEventInfo();
        }
        else if (tooltipType == "Pollution")
        {
            infoStr = MonoSingletonBase<ItemStatisticManage>.Instance.TryGetPollutionStr();
        }
        // An empty result, whether from an unknown type or from a source that returns an empty
        // string, shows nothing.
        if(infoStr != string.Empty)
        {
            // The three-argument overload sets no follow object, so the panel stays where it was
            // first placed.
            MonoSingletonBase<TooltipPanel>.Instance.ShowTooltip(infoStr,transform.position,0.2f);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Hides the panel whether or not this item was the one that showed it.
        MonoSingletonBase<TooltipPanel>.Instance.IsShowPanel = false;
    }
}
