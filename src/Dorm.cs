using UnityEngine;

/// <summary>
/// 宿舍
/// </summary>
public class Dorm : MonoBehaviour {
    private int peopleNum;

    /// <summary>
    /// 人数
    /// </summary>
    public int PeopleNum
    {
        get
        {
            return peopleNum;
        }

        // The count is not checked against PeopleMax here.
        set
        {
            peopleNum = value;
        }
    }

    /// <summary>
    /// 最大人数
    /// </summary>
    [SerializeField]
    private int peopleMax = 5;

    /// <summary>
    /// 最大人数
    /// </summary>
    public int PeopleMax
    {
        get
        {
            return peopleMax;
        }

        set
        {
            peopleMax = value;
        }
    }

    /// <summary>
    /// 床的位置列表
    /// </summary>
    public Transform[] bedTrans;

    /// <summary>
    /// 尝试获取宿舍位置
    /// </summary>
    /// <returns></returns>
    public Vector2 TryGetDormPos()
    {
        // Random.Range with ints excludes the upper bound, so every bed index can be chosen. With
        // no beds, the dorm's own position is used.
        if (bedTrans.Length > 0)
        {
            return bedTrans[Random.Range(0, bedTrans.Length)].position;
        }
        return transform.position;
    }

}
