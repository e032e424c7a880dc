/*
 * Serializable record that pairs a CacheBox with an integer type, a float amount and a 2D
 * position, each exposed as a plain get/set property over a Unity-serialized private field.
 */
using UnityEngine;

[System.Serializable]
public class CacheBoxManageItem
{
    [SerializeField]
    CacheBox cacheBox;
    public CacheBox CacheBox { get => cacheBox; set => cacheBox = value; }

    [SerializeField]
    int cacheBoxType;
    public int CacheBoxType { get => cacheBoxType; set => cacheBoxType = value; }

    [SerializeField]
    float appointNum;
    public float AppointNum { get => appointNum; set => appointNum = value; }

    [SerializeField]
    Vector2 cacheBoxPos;
    public Vector2 CacheBoxPos { get => cacheBoxPos; set => cacheBoxPos = value; }
}
