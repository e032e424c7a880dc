/*
 * Serializable data model of one trading company, holding its name, type, relation, operation and
 * reputation values, trade role and lists of purchased and supplied items. The description is
 * excluded from Json.NET serialization and the relation is clamped on assignment. The helper
 * methods turn the lists and role into display strings and fill a configured info template.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公司
/// </summary>
[Serializable]
public class Company
{
    [SerializeField]
    /// <summary>
    /// 公司名称
    /// </summary>
    private string companyName;
    /// <summary>
    /// 公司描述
    /// </summary>
    [SerializeField]
    [JsonIgnore]
    private string companyDescribe;
    /// <summary>
    /// 公司类型，生产，服务，矿
    /// </summary>
    [SerializeField]
    private string companyType;

    /// <summary>
    /// 公司关系值
    /// </summary>
    [SerializeField]
    private float companyRelation;
    /// <summary>
    /// 公司运营情况
    /// </summary>
    [SerializeField]
    private float companyOpeSituation;
    /// <summary>
    /// 公司信誉值
    /// </summary>
    [SerializeField]
    private float companyReputation;
    [SerializeField]
    /// <summary>
    /// 公司交易类型，1供货商，2采购商，3综合
    /// </summary>
    private int companyRelationType;

    /// <summary>
    /// 公司采购物品
    /// </summary>
    [SerializeField]
    private List<string> companyPurchase = new List<string>();
    /// <summary>
    /// 公司供给物品
    /// </summary>
    [SerializeField]
    private List<string> companySupply = new List<string>();

    public string CompanyName {
        get { return companyName; }
        set {
            companyName = value;
        }
    }
    /// <summary>
    /// JsonIgnore sits on both the field and the property, so the description is written by neither
    /// member.
    /// </summary>
    [JsonIgnore]
    public string CompanyDescribe {
        get { return companyDescribe; }
        set {
            companyDescribe = value;
        }
    }
    public string CompanyType {
        get { return companyType; }
        set {
            companyType = value;
        }
    }
    public List<string> CompanyPurchase {
        get { return companyPurchase; }
        set {
            companyPurchase = value;
        }
    }
    public List<string> CompanySupply {
        get { return companySupply; }
        set {
            companySupply = value;
        }
    }

    /// <summary>
    /// 关系 默然中立0,
    /// -100到100
    /// </summary>
    public float CompanyRelation {
        get { return companyRelation; }
        set {
            // Out-of-range values are clamped rather than rejected: 150 stores 100 and -250 stores
            // -100.
            if (value < -100)
            {
                companyRelation = -100;
            }
            else if (value > 100)
            {
                companyRelation = 100;
            }
            else {
                companyRelation = value;
            }
        }
    }
    public float CompanyOpeSituation {
        get { return companyOpeSituation; }
        set {
            companyOpeSituation = value;
        }
    }
    public float CompanyReputation {
        get { return companyReputation; }
        set {
            companyReputation = value;
        }
    }
    public int CompanyRelationType {
        get { return companyRelationType; }
        set {
            companyRelationType = value;
        }
    }
    /// <summary>
    /// 获取公司供给商品字符
    /// </summary>
    /// <returns></returns>
    public string TryGetCompanySupplyStr()
    {
        string companySupplyStr = string.Empty;
        // Each item is followed by one space, so a list of a and b gives "a b " with a trailing
        // space, and an empty list gives an empty string.
        for (int i = 0; i < CompanySupply.Count; i++)
        {
            companySupplyStr += CompanySupply[i] + " ";
        }
        return companySupplyStr;
    }
    /// <summary>
    /// 获取公司采购商品字符
    /// </summary>
    /// <returns></returns>
    public string TryGetCompanyPurchaseStr()
    {
        string companyPurchaseStr = string.Empty;
        for (int i = 0; i < CompanyPurchase.Count; i++)
        {
            companyPurchaseStr += CompanyPurchase[i] + " ";
        }
        return companyPurchaseStr;
    }
    public string TryGetCompanyRelationTypeStr()
    {
        // HighRelation and LowRelation map to the first two labels; any other value, including
        // ones outside the documented 1 to 3, falls to the combined label.
        if (CompanyRelationType == CompanyRelationTypeEnum.HighRelation)
        {
            return "供货商";
        }
        else if (CompanyRelationType == CompanyRelationTypeEnum.LowRelation)
        {
            return "采购商";

        }
        else
        {
            return "综合";
        }

    }

    public string TryGetCompanyInfo()
    {
        // The template comes from the COMPANY_INFO_SHOW entry of ConfigDict.App; BaseTools handles
        // its property placeholders first, then the relation type token is replaced with the label
        // computed here.
        string companyInfo = ConfigDict.App["COMPANY_INFO_SHOW"];
        companyInfo = BaseTools.TryReplaceTClassProperties(this, companyInfo);
        companyInfo = companyInfo.Replace("[CompanyRelationTypeStr]",TryGetCompanyRelationTypeStr());
        return companyInfo;
    }

}
