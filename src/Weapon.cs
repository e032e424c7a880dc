/*
 * An automatic turret. Every frame it advances its fire timer, fires and turns toward its target.
 * About every two seconds it looks for a target if it has none and asks the task queue to refill
 * ammunition when its cache box runs low. Each shot uses one item from its own cache box and sends
 * a bullet along a linear DOTween path to a point jittered around the enemy. The bullet is
 * destroyed when its travel time ends.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Weapon : MonoBehaviour
{
    [SerializeField] private string weaponName = "速射机枪";
    public Sprite weaponSprite;
    public float marketValue = 30000f;
    public float bulletSpeedAddition = 2f;
    public float fireRate = 2;
    public float maxShootRange = 10.0f;
    public float minShootRange = 1.0f;
    public int continuousShootNum = 1;
    public float continuousShootInterval = 1;
    public float direcSpeed = 5;
    public float offsetRange = 1f;
    public float power = 5.0f;

    [SerializeField] private string bulletType = "普通弹药";

    private float direction;
    protected float fireTimer;
    [SerializeField] private CacheBox inCacheBox;
    public GameObject belongToRoomObj;

    private GameObject enemyObj;
    private float checkEnemyTimer;
    private float continuousShootTimer;
    private int currShootNum;


    public CacheBox InCacheBox
    {
        get => inCacheBox;
        set { inCacheBox = value; }
    }

    public string WeaponName
    {
        get => weaponName;
        set { weaponName = value; }
    }

    public string BulletType
    {
        get => bulletType;
        set { bulletType = value; }
    }

    // Start is called before the first frame update
    void Start()
    {
        direction = transform.rotation.z;
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        // fireTimer keeps growing across frames and is reset only when a full burst has been
        // fired.
        fireTimer += Time.deltaTime;
        Fire();
        AimEnemyTurn();
    }

    /// <summary>
    /// 根据范围获取敌人对象
    /// </summary>
    private void GetTargetEnemy()
    {
        // Candidates come tagged "Enemy" within maxShootRange. The first one that also passes the
        // minimum-range check becomes the target.
        List<GameObject> enemyList =
            MonoSingletonBase<MapCamera>.Instance.GetRangeItems(transform.position, maxShootRange,
                new List<string>() { "Enemy" });
        for (int i = 0; i < enemyList.Count; i++)
        {
            if (enemyList[i] != gameObject)
            {
                if (CheckEnemyInShootRange(enemyList[i]))
                {
                    enemyObj = enemyList[i];
                    return;
                }
            }
        }

        // If no candidate qualifies, the target is cleared.
        enemyObj = null;
    }


    protected void AimEnemyTurn()
    {
        if (enemyObj != null)
        {
            Vector3 enemyPos = enemyObj.transform.position;
            Vector3 shootPointPos = transform.position;

            //得到方向向量
            Vector3 aimDir = (enemyPos - shootPointPos).normalized;
            //求出旋转角度
            transform.rotation =
                Quaternion.FromToRotation(Vector3.right, aimDir);
        }
    }

    protected void Turn()
    {
        direction += Time.deltaTime * direcSpeed;
        transform.localEulerAngles = new Vector3(0, 0, -direction);
    }

    public void Fire()
    {
        checkEnemyTimer += Time.deltaTime;
        // Target search and ammo requests run only after more than 2 seconds have built up, not
        // every frame.
        if (checkEnemyTimer > 2)
        {
            checkEnemyTimer = 0;
            //获取射程范围的敌人
            if (MonoSingletonBase<WeaponManage>.Instance.IsHaveEnemy())
            {
                // An existing target is kept; a new search happens only when there is none.
                if (enemyObj == null)
                {
                    GetTargetEnemy();
                }
            }

            if (InCacheBox != null)
            {
                // A refill is requested below 80% of capacity; with the default capacity of 200,
                // that means fewer than 160 items.
                if (InCacheBox.CurrCacheItems.itemNum < InCacheBox.Accommodation * 4 / 5f)
                {
                    RoomItem roomItem = belongToRoomObj.GetComponent<RoomItem>();
                    // The request is reported against the owning room's RoomItem and uses that
                    // room's priority.
                    MonoSingletonBase<TaskQueueManage>.Instance.TryReportTask(roomItem, InCacheBox, 1, roomItem.TaskPriority);
                }
            }
        }

        if (enemyObj != null)
        {
            if (CheckEnemyInShootRange(enemyObj))
            {
                // The burst gate opens once 1/fireRate seconds have passed; fireRate 2 gives 0.5
                // s.
                if (fireTimer > 1.0f / fireRate)
                {
                    //射速
                    continuousShootTimer += Time.deltaTime;
                    // Within a burst, the shots are spaced by continuousShootInterval. Once
                    // continuousShootNum shots are counted, the next frame resets both the gate
                    // and the counter.
                    if (currShootNum < continuousShootNum)
                    {
                        if (continuousShootTimer > continuousShootInterval)
                        {
                            // The shot is counted before the ammo check, so an empty cache box
                            // still uses up a slot in the burst without spawning a bullet.
                            currShootNum++;
                            continuousShootTimer = 0;
                            if (InCacheBox != null)
                            {
                                if (InCacheBox.CurrCacheItems.itemNum > 0)
                                {
                                    InCacheBox.CurrCacheItems.itemNum -= 1;
                                    var fireObj = GameObject.Instantiate(
                                        MonoSingletonBase<WeaponManage>.Instance.bulletPrefab,
                                        transform.position,
                                        Quaternion.identity, MonoSingletonBase<WeaponManage>.Instance.bulletTrans);

                                    // The aim point is jittered by up to ±offsetRange on x and y.
                                    // The Vector2 conversion drops z.
                                    Vector2 endPoint = enemyObj.transform.position +
                                                       new Vector3(
                                                           UnityEngine.Random.Range(-offsetRange, offsetRange),
                                                           UnityEngine.Random.Range(-offsetRange, offsetRange));

                                    // The damage is appended to the bullet's name after a "|" with
                                    // one decimal, so a power of 5 gives "...|5.0".
                                    fireObj.name = fireObj.name + "|" + power.ToString("F1");
                                    // The travel time is distance divided by speed; a target 6
                                    // units away at speed 2 gives 3 seconds.
                                    var time = (endPoint - (Vector2)transform.position).magnitude /
                                               bulletSpeedAddition;


                                    fireObj.transform.DOMove(endPoint, time).SetEase(Ease.Linear);
                                    // The bullet is destroyed when its tween ends, at the aim
                                    // point.
                                    GameObject.Destroy(fireObj, time);
                                }
                            }
                        }
                    }
                    else
                    {
                        fireTimer = 0;
                        currShootNum = 0;
                    }
                }
            }
            else
            {
                // A target that leaves the range is dropped; the next 2-second check searches
                // again.
                enemyObj = null;
            }
        }
    }

    private void Init()
    {
        // When no room is assigned, the parent's RoomItem is used if the parent has one.
        if (belongToRoomObj == null)
        {
            if (transform.parent != null)
            {
                if (transform.parent.GetComponent<RoomItem>() != null)
                    belongToRoomObj = transform.parent.GetComponent<RoomItem>().gameObject;
            }
        }

        CheckCacheBox();
    }

    public void CheckCacheBox()
    {
        if (InCacheBox == null)
        {
            // The cache box is created as a child, with type 1, capacity 200, zero items and the
            // bullet type as its item name.
            GameObject cacheBoxObj =
                GameObject.Instantiate(MonoSingletonBase<GameManage>.Instance.cacheBoxPrefab, transform.position,
                    Quaternion.identity, transform);
            cacheBoxObj.GetComponent<CacheBox>().CurrCacheItems.itemName = BulletType;
            cacheBoxObj.GetComponent<CacheBox>().CacheBoxType = 1;
            cacheBoxObj.GetComponent<CacheBox>().CurrCacheItems.itemNum = 0;
            cacheBoxObj.GetComponent<CacheBox>().Accommodation = 200;
            InCacheBox = cacheBoxObj.GetComponent<CacheBox>();
        }
    }

    public bool CheckEnemyInShootRange(GameObject checkObj)
    {
        if (checkObj != null)
        {
            // Distance is measured in 2D, so any difference in z is ignored.
            float distance = ((Vector2)checkObj.transform.position - (Vector2)transform.position).magnitude;

            // Both range limits are inclusive.
            if (distance >= minShootRange && distance <= maxShootRange)
            {
                return true;
            }
        }

        return false;
    }

    public string TryGetInCacheStr()
    {
        if (InCacheBox != null)
        {
            // The text is the item name, an "x" and the count, for example "<name>x12"; with no
            // cache box it is an empty string.
            return InCacheBox.CurrCacheItems.itemName + "x" + InCacheBox.CurrCacheItems.itemNum;
        }

        return string.Empty;
    }
}
