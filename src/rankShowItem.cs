/*
 * Shows one ranking row from the RankItem assigned before Start. The current user's row is tinted
 * pink, and a null item shows a placeholder.
 */
using UnityEngine;
using UnityEngine.UI;

public class rankShowItem : MonoBehaviour {
    public Image showItemImg;

    public Text numText;

    public Text userNameText;

    public Text moneyText;

    public Text dayText;

    [SerializeField]
    private RankItem rankItem;

    public RankItem RankItem
    {
        get
        {
            return rankItem;
        }

        set
        {
            rankItem = value;
        }
    }

    private void Start()
    {
        SetShow();
    }

    private void SetShow()
    {
        if (RankItem != null)
        {
            numText.text = RankItem.num.ToString();
            // Shortened with BaseTools.GetSplitStr using a length of 10 so that long names fit the
            // row.
            userNameText.text =BaseTools.GetSplitStr( RankItem.userName,10);
            moneyText.text = RankItem.money.ToString("F0") + "金钱";
            dayText.text =RankItem.day.ToString("F2")+"天";

            string userId= MonoSingletonBase<SqlControl>.Instance.GetUserAnalysisUserId();
            // The current user's row is found by comparing the locally stored user ID with the
            // row's userId.
            if (userId == RankItem.userId)
            {
                showItemImg.color = new Color(1, 0.8f, 0.8f);
            }
        }
        else
        {
            numText.text = string.Empty;
            userNameText.text = "虚位以待";
            moneyText.text = string.Empty;
            dayText.text = string.Empty;
        }
    }

}
