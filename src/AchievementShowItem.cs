/*
 * Shows one achievement row: it holds an Achievement and draws its name, description, fill and
 * progress text. It lets AchievementManage add to or overwrite the progress, redrawing after each
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementShowItem : MonoBehaviour
{

    public Text achievementNameText;
    public Text achievementDescText;
    public Image achievementImg;
    public Image achievementBgImg;
    public Text achievementBtnText;
    public Text achievementProgressText;

    [SerializeField]
    private Achievement achievement;

    public Achievement Achievement
    {
        get
        {
            return achievement;
        }

        set
        {
            achievement = value;
        }
    }
    // Use this for initialization
    void Start()
    {
        SetShow();
    }

    public void SetShow()
    {
        if (Achievement != null)
        {
            achievementNameText.text = Achievement.achievementShowName;
            achievementDescText.text = Achievement.achievementDesc;
            // A non-positive target skips the fill and the progress text so it is never divided
            // by; 250 of 1000 gives fill 0.25 and text "250/1000".
            if (Achievement.targetNum > 0)
            {
                achievementImg.fillAmount = Achievement.currNum / Achievement.targetNum;
                achievementProgressText.text = Achievement.currNum.ToString("F0") + "/" + Achievement.targetNum.ToString("F0");
            }
            achievementBtnText.text = Achievement.isComplete ? "已完成" : "未完成";
            achievementBgImg.color = Achievement.isComplete ? Color.white : Color.gray;
        }
    }

    public void AddCurrNum(float addNum)
    {
        if (Achievement != null)
        {
            Achievement.currNum += addNum;

            // Completion only ever turns on: neither this method nor SetCurrNum clears isComplete
            // when progress later drops.
            if (Achievement.currNum >= Achievement.targetNum)
            {
                Achievement.isComplete = true;
            }
            SetShow();
        }
    }

    /// <summary>
    /// Overwrites rather than adds; a null Achievement makes both update methods do nothing.
    /// </summary>
    public void SetCurrNum(float Num)
    {
        if (Achievement != null)
        {
            Achievement.currNum = Num;

            if (Achievement.currNum >= Achievement.targetNum)
            {
                Achievement.isComplete = true;
            }
            SetShow();
        }
    }
}
