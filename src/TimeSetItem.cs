/*
 * A tappable cell for one time slot in a work schedule. It shows its index and is coloured blue
 * for work time and gray otherwise. Taps are forwarded to the owning SetPeopleWorkItem, which
 * decides what changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeSetItem : MonoBehaviour
{
    public Image timeImg;
    public Text timeText;

    [SerializeField]
    private int timeIndex;

    private SetPeopleWorkItem setPeopleWorkItem;
    /// <summary>
    /// Defaults to work time, and Start applies the matching colour.
    /// </summary>
    private bool isWorkTime = true;

    #region GetSet

    public bool IsWorkTime
    {
        get
        {
            return isWorkTime;
        }

        set
        {
            isWorkTime = value;
            if(IsWorkTime)
            {
                timeImg.color = new Color(0, 0.7f, 1, 1);
            }
            else
            {
                timeImg.color = Color.gray;
            }
        }
    }

    public int TimeIndex
    {
        get
        {
            return timeIndex;
        }

        set
        {
            timeIndex = value;
        }
    }

    public SetPeopleWorkItem SetPeopleWorkItem
    {
        get
        {
            return setPeopleWorkItem;
        }

        set
        {
            setPeopleWorkItem = value;
        }
    }
    #endregion

    public void OnTouchThis()
    {
        // Taps are ignored until an owner has been assigned.
        if(SetPeopleWorkItem != null)
        {
            setPeopleWorkItem.OnSetPeopleTime(this);
        }
    }

    private void Start()
    {
        timeText.text = timeIndex.ToString();
        // Assigning the property to itself runs the setter, which applies the colour for the
        // initial value.
        IsWorkTime = IsWorkTime;
    }
}
