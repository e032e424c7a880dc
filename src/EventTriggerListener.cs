/*
 * Routes pointer clicks on a GameObject to a single onClick delegate. Get reuses an existing
 * listener or adds one, so repeated calls don't stack components. With no handler set, a click
 * does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 事件监听，挂在物体上把点击转给onClick
/// </summary>
public class EventTriggerListener : EventTrigger
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
