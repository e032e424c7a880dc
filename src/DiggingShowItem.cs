/*
 * Shows one row of the digging list for a single RoomItem. The row holds room and digging names, a
 * running or paused label, remaining and total storage with a percentage, and a status image that
 * is white when running and gray when paused. Running means the room's TaskPriority is zero or
 * more. A click flips IsBeginRun, which writes the room's priority, and then redraws the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiggingShowItem : MonoBehaviour
{
    public Text diggingShowText;
    public Text diggingStatusText;
    public Image diggingStatusImg;
    public RoomItem roomItem;

    /// <summary>
    /// Follows the room's priority from Start, so the first click turns a paused room back on.
    /// </summary>
    private bool isBeginRun = true;
    /// <summary>
    /// Setting true writes TaskPriority 2 and setting false writes -1, but only for a digging room
    /// with a Digging. For any other room only the flag changes.
    /// </summary>
    public bool IsBeginRun
    {
        get { return isBeginRun; }
        set
        {
            isBeginRun = value;
            if (IsBeginRun)
            {
                if (roomItem != null && roomItem.RoomType == RoomTypeEnum.Digging && roomItem.Digging != null)
                    roomItem.TaskPriority = 2;
            }
            else
            {
                if (roomItem != null && roomItem.RoomType == RoomTypeEnum.Digging && roomItem.Digging != null)
                    roomItem.TaskPriority = -1;
            }
        }
    }

    private void Start()
    {
        // A missing room counts as running.
        isBeginRun = roomItem == null || roomItem.TaskPriority >= 0;
        SetShow();
    }

    public void SetShow()
    {
        // Without a digging room and its Digging, nothing is redrawn and the texts keep their
        // previous values.
        if (roomItem != null && roomItem.RoomType == RoomTypeEnum.Digging && roomItem.Digging != null)
        {
            diggingShowText.text = roomItem.RoomName + " " + roomItem.Digging.DiggingName;
            // Storage values are shown with no decimals and the percentage as remaining divided by
            // total times 100 with two decimals.
            diggingStatusText.text = (roomItem.TaskPriority >= 0 ? "正常开采" : "暂停开采") + "   " + roomItem.Digging.RemainStorage.ToString("F0") + "/" +
            roomItem.Digging.TotalStorage.ToString("F0") + "---" + ((roomItem.Digging.RemainStorage / roomItem.Digging.TotalStorage) * 100).ToString("F2") + "%";
            if (roomItem.TaskPriority >= 0)
            {
                diggingStatusImg.color = Color.white;
            }
            else
            {
                diggingStatusImg.color = Color.gray;
            }
        }
    }

    public void OnClickSetStatus()
    {
        IsBeginRun = !IsBeginRun;
        SetShow();
    }
}
