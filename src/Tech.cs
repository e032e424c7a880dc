using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 科技，the data of one tech tree node. Done once TechTreeItem.CurrWorkload reaches Workload.
/// </summary>
[System.Serializable]
public class Tech
{
    [SerializeField] private string techName;
    public string TechName { get => techName; }
    [SerializeField] private string techDescribe;
    public string TechDescribe { get => techDescribe; }
    //研究总工作量
    [SerializeField] private float workload;
    public float Workload { get => workload; }
    //前置科技名
    [SerializeField] private List<string> preTechList = new List<string>();
    public List<string> PreTechList { get => preTechList; }
}
