/*
 * Keeps a queue of reusable ItemMove objects parented under one Transform. The constructor
 * pre-creates count instances, and GetItemMove hands out a queued one or makes a new one when the
 * queue is empty. Recycle puts one back. Hiding is done by moving the object to (-5, -5) rather
 * than deactivating it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcePoolManage
{
    private GameObject itemMoveprefab; //选项prefab
    private Queue<ItemMove> itemMovePool;
    private Transform itemMovePatentTrans;

    //创建资源池
    public ResourcePoolManage(GameObject prefab, Transform parent, int count)
    {
        itemMoveprefab = prefab;
        itemMovePool = new Queue<ItemMove>(count);
        itemMovePatentTrans = parent;
        for (int i=0; i<count; i++)
        {
            GameObject itemMoveObj = GameObject.Instantiate(itemMoveprefab);
            itemMoveObj.transform.parent = itemMovePatentTrans;
            // Names are "itemMove0" plus the index, so index 12 becomes "itemMove012"; objects
            // created later by GetItemMove keep the prefab's clone name.
            itemMoveObj.name = "itemMove0" + i;
            SetItemActive(false, itemMoveObj);
            itemMovePool.Enqueue(itemMoveObj.GetComponent<ItemMove>());
        }
    }

    //从池中拿去对象
    public ItemMove GetItemMove()
    {
        ItemMove item = null;
        if (itemMovePool.Count > 0)
        {
            item = itemMovePool.Dequeue();
            // Every handed-out object starts at the parent's world position.
            item.transform.position = itemMovePatentTrans.position;
        }
        else
        {
            item = GameObject.Instantiate(itemMoveprefab).GetComponent<ItemMove>();
            item.transform.SetParent(itemMovePatentTrans);
            item.transform.position = itemMovePatentTrans.position;
        }
        return item;
    }

    //回收对象到池中
    public void Recycle(ItemMove itemMove)
    {
        SetItemActive(false, itemMove.gameObject);
        itemMovePool.Enqueue(itemMove);
    }

    /// <summary>
    /// 设置物品激活状态（隐藏时将物品移出父级区域）
    /// </summary>
    /// <param name="isActive"></param>
    /// <param name="obj"></param>
    public void SetItemActive(bool isActive, GameObject obj)
    {
        // Only hiding has an effect; passing true leaves the object where it is.
        if (!isActive)
        {
            obj.transform.position = new Vector2(-5, -5);
        }
    }
}
