/*
 * Displays one tech tree node and tracks its research progress. Setting CurrWorkload clamps the
 * value to the node's total. When the total is first reached, it sets IsUnLocked, whose setter
 * stops research on this node and in TechTreeManage and refreshes achievements and build options.
 * Every property setter ends in SetShow, so the labels, fill bar and highlight objects follow the
 * current state. Clicks are passed to TechTreeManage.SetClickItem.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One node of the tech tree. It unlocks itself once its workload is reached.
/// </summary>
public class TechTreeItem : MonoBehaviour
{
    public Text techNameText;
    public Text techStatusText;
    public Image progressFillImg;
    public GameObject chooseObj;
    public GameObject nextTechChoosedObj;

    [SerializeField]
    private Tech tech;
    private float currWorkload;
    private bool isUnLocked;
    private bool isGoing;
    private bool isChoose;
    private bool isNextTechChoosed;

    public Tech Tech
    {
        get { return tech; }
    }

    public float CurrWorkload
    {
        get { return currWorkload; }
        set
        {
            // Clamps progress to the total, e.g. Workload 500 and a value of 620 store 500; the
            // setter reads Tech, so tech must be assigned before any progress is set.
            currWorkload = Mathf.Min(value, Tech.Workload);
            if (currWorkload >= Tech.Workload && !IsUnLocked)
            {
                // The completion notice is shown only when this node was the one being researched;
                // a node that reaches its total while not going unlocks silently.
                if (IsGoing)
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("科技【" + Tech.TechName + "】研究完成！");
                }
                IsUnLocked = true;
            }
            SetShow();
        }
    }

    public bool IsUnLocked
    {
        get { return isUnLocked; }
        set
        {
            // True only on a false-to-true change, so setting true again does not repeat the side
            // effects below, and setting false only stores the flag.
            bool isNewUnLocked = value && !isUnLocked;
            isUnLocked = value;
            if (isNewUnLocked)
            {
                IsGoing = false;
                // The manager's going flag is cleared only when this node is the manager's current
                // research.
                if (MonoSingletonBase<TechTreeManage>.Instance.CurrGoingTech == this)
                {
                    MonoSingletonBase<TechTreeManage>.Instance.IsGoing = false;
                }
                MonoSingletonBase<TechTreeManage>.Instance.SetAchienementUnLock();
                MonoSingletonBase<BuildOptionManage>.Instance.ReSetAllOption();
            }
            SetShow();
        }
    }

    public bool IsGoing
    {
        get { return isGoing; }
        set { isGoing = value; SetShow(); }
    }

    public bool IsChoose
    {
        get { return isChoose; }
        set { isChoose = value; SetShow(); }
    }

    public bool IsNextTechChoosed
    {
        get { return isNextTechChoosed; }
        set { isNextTechChoosed = value; SetShow(); }
    }

    private void Start()
    {
        SetShow();
    }

    public void SetShow()
    {
        if (Tech != null)
        {
            techNameText.text = Tech.TechName;
            // The conditional binds first, so an unlocked node shows only "已解锁"; otherwise the
            // status is followed by rounded progress, e.g. "研究中 120/500".
            techStatusText.text = IsUnLocked ? "已解锁" : (IsGoing ? "研究中" : "未解锁") + " " + CurrWorkload.ToString("F0") + "/" + Tech.Workload.ToString("F0");
            // Fill is the completed fraction, e.g. 120 of 500 gives 0.24.
            progressFillImg.fillAmount = CurrWorkload / Tech.Workload;
            chooseObj.SetActive(IsChoose);
            nextTechChoosedObj.SetActive(IsNextTechChoosed);
        }
    }

    /// <summary>
    /// 前置科技信息
    /// </summary>
    public string TryGetPreTechStr()
    {
        if (Tech.PreTechList.Count == 0)
        {
            return "前置科技：无";
        }
        string str = "前置科技：";
        for (int i = 0; i < Tech.PreTechList.Count; i++)
        {
            // Each prerequisite name is looked up in TechTreeManage and appended with its lock
            // state and a trailing space.
            str += Tech.PreTechList[i] + (MonoSingletonBase<TechTreeManage>.Instance.IsTechUnlocked(Tech.PreTechList[i]) ? "(已解锁) " : "(未解锁) ");
        }
        return str;
    }

    public void OnClickItem()
    {
        MonoSingletonBase<TechTreeManage>.Instance.SetClickItem(this);
    }
}
