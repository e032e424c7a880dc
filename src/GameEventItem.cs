/*
 * Serializable data for one game event: its type, an effect multiplier, a duration and an item
 * type name.
 */
using UnityEngine;

/// <summary>
/// 游戏事件类
/// </summary>
[System.Serializable]
[SerializeField]
public class GameEventItem {

    /// <summary>
    /// 类型
    /// </summary>
    public GameEventManage.GameEventTypeEnum gameEventType;

    /// <summary>
    /// 事件效果 小于1为减益 大于1为增益 等于一为无效果
    /// </summary>
    private float gameEventRate = 1;

    /// <summary>
    /// 事件效果 小于1为减益 大于1为增益 等于一为无效果
    /// </summary>
    public float GameEventRate
    {
        get
        {
            return gameEventRate;
        }

        set
        {
            gameEventRate = value;
        }
    }

    /// <summary>
    /// Like the other private fields here it has no SerializeField, so Unity serializes only the
    /// public gameEventType field.
    /// </summary>
    private float durationTime;

    /// <summary>
    /// 持续时间
    /// </summary>
    public float DurationTime
    {
        get
        {
            return durationTime;
        }

        set
        {
            durationTime = value;
        }
    }

    private string itemTypeName;

    /// <summary>
    /// Forwards to ItemTypeName1, so both properties read and write the same itemTypeName field.
    /// </summary>
    public string ItemTypeName
    {
        get
        {
            return ItemTypeName1;
        }

        set
        {
            ItemTypeName1 = value;
        }
    }

    public string ItemTypeName1
    {
        get
        {
            return itemTypeName;
        }

        set
        {
            itemTypeName = value;
        }
    }
}
