/*
 * Shows one randomly generated candidate person on the same two-state cycle as the trade offer
 * entry. State 0 displays the person while WaitForReportTime counts down; at expiry the entry is
 * destroyed when IsOnceTimes is set, or else moves to state 1. State 1 drops the person and waits
 * WaitForNextPeopleTime before Init asks TradeManage for another. In state 0 SetShow runs every
 * frame, and the countdown label is written about twice a second only when panel 3 may refresh.
 * Clicking passes the entry to TradeManage, and OnClickReceive jumps to the waiting state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AppointPeopleItem : MonoBehaviour
{
    public Text peopleNameText;

    public Text peopleTypeText;

    public Text countDownText;

    public Image clothesImg;

    public Image hatImg;

    public GameObject specialFlagObj;

    [SerializeField]
    private float waitForReportTime = 200f;

    [SerializeField]
    private float waitForNextPeopleTime = 500f;

    private PeopleClass peopleClass;

    /// <summary>
    /// When true, expiry in state 0 destroys the entry instead of cycling it; this class only reads
    /// the flag.
    /// </summary>
    private bool isOnceTimes;

    /// <summary>
    /// 0 means a person is shown and counting down, 1 means empty and waiting for the next one.
    /// </summary>
    private int currState;

    private float timer;

    private string countDownShowStr;

    private float countDownTimer;

    public PeopleClass PeopleClass
    {
        get
        {
            return peopleClass;
        }
        set
        {
            peopleClass = value;
        }
    }

    public float WaitForReportTime
    {
        get
        {
            return waitForReportTime;
        }
        set
        {
            waitForReportTime = value;
        }
    }

    public bool IsOnceTimes
    {
        get
        {
            return isOnceTimes;
        }
        set
        {
            isOnceTimes = value;
        }
    }

    /// <summary>
    /// Every assignment refreshes the display, and entering state 1 also clears the person.
    /// </summary>
    public int CurrState
    {
        get
        {
            return currState;
        }
        set
        {
            currState = value;
            if (CurrState == 1)
            {
                ClearAll();
            }
            SetShow();
        }
    }

    public float WaitForNextPeopleTime
    {
        get
        {
            return waitForNextPeopleTime;
        }
        set
        {
            waitForNextPeopleTime = value;
        }
    }

    private void Start()
    {
        Init();
    }

    private void Update()
    {
        if (CurrState == 0)
        {
            timer += Time.deltaTime;
            countDownShowStr = "等待确认:" + (WaitForReportTime - timer).ToString("F0");
            // Refreshing every frame keeps the labels, clothes colour, flag and hat colour matched
            // to PeopleClass.
            SetShow();
            if (timer >= WaitForReportTime)
            {
                if (IsOnceTimes)
                {
                    Destroy(gameObject);
                }
                else
                {
                    CurrState = 1;
                    // Zeroing after the state change starts the waiting countdown from full.
                    timer = 0f;
                }
            }
        }
        else if (CurrState == 1)
        {
            timer += Time.deltaTime;
            countDownShowStr = "等待接收简历:" + (WaitForNextPeopleTime - timer).ToString("F0");
            if (timer >= WaitForNextPeopleTime)
            {
                CurrState = 0;
                timer = 0f;
                // If TryCreateRandomPeople returns null, the labels blanked in state 1 stay blank
                // while state 0 counts down again.
                Init();
            }
        }
        // Throttles label writes to one per half second, and only when panel 3 may refresh.
        countDownTimer += Time.deltaTime;
        if (countDownTimer > 0.5f)
        {
            countDownTimer = 0f;
            if (MonoSingletonBase<TradeManage>.Instance.isAllowRefreshPanel(3))
            {
                countDownText.text = countDownShowStr;
            }
        }
    }

    private IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            if (MonoSingletonBase<TradeManage>.Instance.isAllowRefreshPanel(3))
            {
                countDownText.text = countDownShowStr;
            }
            yield return GameManage.waitFor05Seconds;
        }
    }

    private void ClearAll()
    {
        if (PeopleClass != null)
        {
            PeopleClass = null;
        }
    }

    private void Init()
    {
        PeopleClass = MonoSingletonBase<TradeManage>.Instance.TryCreateRandomPeople();
        if (PeopleClass != null)
        {
            SetShow();
        }
    }

    private void SetShow()
    {
        if (CurrState == 0)
        {
            if (PeopleClass != null)
            {
                peopleNameText.text = PeopleClass.PersonName;
                peopleTypeText.text = PeopleClass.GetStaffTypeStr();
                clothesImg.color = PeopleClass.ClothesColor;
                // The special flag appears only for carrying weight strictly above 100.
                if (PeopleClass.CarryingWeight > 100f)
                {
                    specialFlagObj.SetActive(true);
                }
                else
                {
                    specialFlagObj.SetActive(false);
                }
                SetHat();
            }
        }
        else
        {
            peopleNameText.text = string.Empty;
            peopleTypeText.text = string.Empty;
            // Only the texts and flag are cleared here; the clothes and hat images keep their last
            // colours.
            specialFlagObj.SetActive(false);
        }
    }

    /// <summary>
    /// Tints the hat by staff type: Hamal orange-yellow, Normal white, Researchers light blue, and
    /// any other type keeps the previous colour. It reads PeopleClass without a null check, and
    /// SetShow only calls it after checking.
    /// </summary>
    public void SetHat()
    {
        if (PeopleClass.StaffType == StaffTypeEnum.Hamal)
        {
            hatImg.color = new Color(1f, 0.7f, 0f, 1f);
        }
        else if (PeopleClass.StaffType == StaffTypeEnum.Normal)
        {
            hatImg.color = Color.white;
        }
        else if (PeopleClass.StaffType == StaffTypeEnum.Researchers)
        {
            hatImg.color = new Color(0.4f, 0.6f, 1f, 1f);
        }
    }

    public void OnClick()
    {
        MonoSingletonBase<TradeManage>.Instance.OnClickAppointPeopleItem(this);
    }

    /// <summary>
    /// Moving to state 1 discards the current person and restarts the wait.
    /// </summary>
    public void OnClickReceive()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        CurrState = 1;
        timer = 0f;
    }
}
