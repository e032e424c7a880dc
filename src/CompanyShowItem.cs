/*
 * Summarizes one company on a card: its name, a type label chosen by relation type, and up to
 * three supplied and three purchased item names. Company must be set before Start, where the card
 * is filled once. Clicking plays a sound and asks TradeManage to show this company.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompanyShowItem : MonoBehaviour
{
    public Text companyText;

    public Text companyTypeText;

    public Text supplyText;

    public Text purchaseText;

    private Company _company;

    public Company Company
    {
        get
        {
            return _company;
        }
        set
        {
            _company = value;
        }
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        if (Company != null)
        {
            companyText.text = Company.CompanyName;
            // HighRelation gets one label and every other relation type gets the other.
            companyTypeText.text = (Company.CompanyRelationType == CompanyRelationTypeEnum.HighRelation) ? "供" : "采";
            string namesStr = "供应：";
            if (Company.CompanySupply.Count > 0)
            {
                // Items at indexes 0–2 are added with trailing spaces; a fourth item stops the
                // loop with "..", so five items list three names and "..", while exactly three add
                // no "..".
                for (int i = 0; i < Company.CompanySupply.Count; i++)
                {
                    if (i < 3)
                    {
                        namesStr = namesStr + Company.CompanySupply[i] + " ";
                        continue;
                    }
                    namesStr += "..";
                    break;
                }
            }
            supplyText.text = namesStr;
            namesStr = "采购：";
            if (Company.CompanyPurchase.Count > 0)
            {
                // Same three-name cap as the supply list.
                for (int j = 0; j < Company.CompanyPurchase.Count; j++)
                {
                    if (j < 3)
                    {
                        namesStr = namesStr + Company.CompanyPurchase[j] + " ";
                        continue;
                    }
                    namesStr += "..";
                    break;
                }
            }
            purchaseText.text = namesStr;
        }
    }

    public void OnClick()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        MonoSingletonBase<TradeManage>.Instance.ShowChooseCompany(Company);
    }
}
