/*
 * Holds the inspector-set data of an item or machine: name, description, sprite, type, weight,
 * trade mode and pricing values. Every field is private and serialized, and every property is
 * read-only except MarketValue.
 */
using UnityEngine;

/// <summary>
/// 物体基类：物品和机器的名称、类型、图片与市场价格。The values come from the prefab.
/// </summary>
public class BasePhyEntity : MonoBehaviour
{
    [SerializeField] private string itemName;
    public string ItemName { get => itemName; }
    [SerializeField] private string itemDescribe;
    public string ItemDescribe { get => itemDescribe; }
    [SerializeField] private Sprite itemSprite;
    public Sprite ItemSprite { get => itemSprite; }
    [SerializeField] private ItemTypeEnum itemType;
    public ItemTypeEnum ItemType { get => itemType; }
    //当前市场价
    [SerializeField] private float marketValue;
    /// <summary>
    /// MarketValue is the only settable property, so price changes land here while the base price,
    /// offset and change probability stay as the prefab set them.
    /// </summary>
    public float MarketValue { get => marketValue; set => marketValue = value; }
    //基础价格
    [SerializeField] private float marketBaseValue;
    public float MarketBaseValue { get => marketBaseValue; }
    //价格浮动倍数，价格在 基础价格/倍数 到 基础价格*倍数 之间
    [SerializeField] private float marketValueOffest;
    public float MarketValueOffest { get => marketValueOffest; }
    //每次市场变化时价格变动的概率
    [SerializeField] private float marketChangeProb;
    public float MarketChangeProb { get => marketChangeProb; }
    //单个重量kg
    [SerializeField] private float itemWeight;
    public float ItemWeight { get => itemWeight; }
    //0不交易 1只进货 2只出货
    [SerializeField] private int openToMarketType;
    public int OpenToMarketType { get => openToMarketType; }
}
