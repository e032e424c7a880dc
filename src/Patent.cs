/*
 * Serializable data record for one patent: names and description, blueprint and research progress,
 * unlock level, item-price multipliers and monthly report figures, with defaults on most numeric
 * fields.
 */
using System;

[Serializable]
public class Patent
{
	public string patentName;

	public string patentShowName;

	public string patentDesc;

	public float needBluePrint = 1f;

	public float bluePrint;

	public float techBaseTarget = 1f;

	public float techTarget = 1f;

	public float currTech;

	public int UnLockLevel;

	public bool isTeching;

	public float patentItemPriceRate = 1.1f;

	public float patentLevelItemPriceAddRate = 0.05f;

	public int patentType;

	public ItemTypeEnum patentItemType;

	public float monthReportMoney = 100000f;

	public float monthReportRate = 1.2f;
}
