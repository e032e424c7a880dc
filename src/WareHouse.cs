/*
 * Gathers the CacheBox components found on the direct children of cacheBoxGrid, once on Awake. A
 * list already filled in the inspector is kept as it is.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WareHouse : MonoBehaviour
{
    public Transform cacheBoxGrid;
    public List<CacheBox> cacheBoxeList;


    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        // The scan happens only when the list is null or empty, so calling Init again does not add
        // duplicates.
        if (cacheBoxeList == null || cacheBoxeList.Count <= 0)
        {
            cacheBoxeList = new List<CacheBox>();
            // Iterating a Transform visits only its direct children; children without a CacheBox
            // are skipped.
            foreach (Transform boxTrans in cacheBoxGrid)
            {
                if (boxTrans.GetComponent<CacheBox>() != null)
                {
                    cacheBoxeList.Add(boxTrans.GetComponent<CacheBox>());
                }
            }
        }
    }
}
