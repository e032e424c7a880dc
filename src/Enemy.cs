/*
 * Drives one enemy with a coroutine loop started in Start. Each pass seeks a target through
 * MapCamera, tweens toward it with DOTween and attacks if close, or wanders when nothing is in
 * range, then waits one second. A found target is kept across passes until it is destroyed. Hp is
 * where all damage lands: bullets hitting the trigger subtract from it and EnemyManage sets it at
 * spawn. Its setter updates the health bar or destroys the enemy.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// 血量条
    /// </summary>
    public SpriteRenderer hpFillImg;

    /// <summary>
    /// 移动速度
    /// </summary>
    [SerializeField]
    private float moveSpeed = 1;

    /// <summary>
    /// 移动速度
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            return moveSpeed;
        }

        set
        {
            moveSpeed = value;
        }
    }

    /// <summary>
    /// 搜索范围
    /// </summary>
    [SerializeField]
    private float radius = 3;

    /// <summary>
    /// 搜索范围
    /// </summary>
    public float Radius
    {
        get
        {
            return radius;
        }

        set
        {
            radius = value;
        }
    }

    /// <summary>
    /// 攻击力
    /// </summary>
    private float power = 5;

    /// <summary>
    /// 攻击力
    /// </summary>
    public float Power
    {
        get
        {
            return power;
        }

        set
        {
            power = value;
        }
    }

    /// <summary>
    /// 血量
    /// </summary>
    private float hp = 100;

    /// <summary>
    /// 血量
    /// </summary>
    public float Hp
    {
        get
        {
            return hp;
        }

        set
        {
            // At zero or below, the enemy plays a Hit effect and is destroyed; at or above MaxHp,
            // the value is clamped and the bar hidden; otherwise the bar shows and is scaled to hp
            // / MaxHp, so 40 of 100 gives 0.4.
            if (value <= 0)
            {
                hp = 0;
                MonoSingletonBase<EffectManage>.Instance.createEffect(Effect.EffectTypeEnum.Hit, transform.position);
                Destroy(this.gameObject);
            }
            else if (value >= MaxHp)
            {
                hp = MaxHp;
                hpFillImg.gameObject.SetActive(false);
            }
            else
            {
                hp = value;
                hpFillImg.gameObject.SetActive(true);
                SetImgFill(hpFillImg, hp / MaxHp);
            }
        }
    }

    /// <summary>
    /// 最大血量
    /// </summary>
    private float maxHp = 100;

    /// <summary>
    /// 最大血量
    /// </summary>
    public float MaxHp
    {
        get
        {
            return maxHp;
        }

        set
        {
            maxHp = value;
        }
    }

    void Start ()
    {
        // Self-assignment runs the setter so the bar's visibility matches the starting health.
        Hp = Hp;
        StartCoroutine(Living());
    }

    void Update ()
    {

    }

    /// <summary>
    /// 设置image中Filled方法的显示范围大小
    /// </summary>
    /// <param name="spriteRenderer">设置的Image</param>
    /// <param name="fillAmount">设置为最大范围(Image长度)的倍数</param>
    private void SetImgFill(SpriteRenderer spriteRenderer, float fillAmount)
    {
        if (spriteRenderer != null)
        {
            // Only the x scale changes, to the given fraction; y and z are kept.
            spriteRenderer.transform.localScale = new Vector3(fillAmount, spriteRenderer.transform.localScale.y, spriteRenderer.transform.localScale.z);
        }
    }

    /// <summary>
    /// 是否有目标
    /// </summary>
    private bool isHaveTarget;

    /// <summary>
    /// 目标物体
    /// </summary>
    private GameObject targetObj;

    /// <summary>
    /// 生存回路 
    /// </summary>
    /// <returns></returns>
    private IEnumerator Living()
    {
        while (true)
        {
            Vector2 targetPos;
            // A new search runs only once the previous target is destroyed, so the enemy keeps
            // chasing the same object.
            if (targetObj == null)
            {
                targetPos = GetTargetPos();
            }
            else
            {
                targetPos = targetObj.transform.position;
            }
            if (targetObj != null)
            {
                // Aims at a random point within one unit of the target on each axis.
                targetPos += new Vector2(Random.Range(-1f, 1.0f), Random.Range(-1.0f, 1.0f));
                yield return Move(targetPos);
                // The target may be destroyed during the move, so it is checked again before the
                // 1.5-unit range test.
                if (targetObj!=null)
                {
                    if ((targetObj.transform.position - transform.position).magnitude < 1.5f)
                    {
                        Attack(targetObj);
                    }
                }
            }
            else
            {
                // With no target, the enemy wanders to a random point up to 10 units away on each
                // axis.
                targetPos = transform.position + new Vector3(Random.Range(-10.0f, 10.0f), Random.Range(-10.0f, 10.0f));
                yield return Move(targetPos);
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// 攻击
    /// </summary>
    private void Attack(GameObject _targetObj)
    {
        if (_targetObj != null)
        {
            // The tag decides the damage path: a RoomItem loses Power from its Hp directly, while
            // People receive the amount and the attacker through SetHp; other tags are ignored.
            if (_targetObj.tag == "RoomItem")
            {
                _targetObj.GetComponent<RoomItem>().Hp -= Power;
                MonoSingletonBase<EffectManage>.Instance.createEffect(Effect.EffectTypeEnum.TraceWithBleed, transform.position);
            }
            else if (_targetObj.tag == "People")
            {
                _targetObj.GetComponent<People>().SetHp(-Power, this.gameObject);
                MonoSingletonBase<EffectManage>.Instance.createEffect(Effect.EffectTypeEnum.TraceWithBleed, transform.position);
            }
        }
    }

    /// <summary>
    /// 获取要攻击或靠近的坐标
    /// </summary>
    /// <returns></returns>
    private Vector2 GetTargetPos()
    {
        isHaveTarget = false;
        // Takes the first RoomItem- or People-tagged object in range other than itself. With none,
        // it returns its own position and leaves targetObj unchanged.
        List<GameObject> itemList = MonoSingletonBase<MapCamera>.Instance.GetRangeItems(transform.position, Radius, new List<string> { "RoomItem", "People" });
        for (int x = 0; x < itemList.Count; x++)
        {
            if (itemList[x] != this.gameObject)
            {
                isHaveTarget = true;
                targetObj = itemList[x];
                return itemList[x].transform.position;
            }
        }

        return transform.position;
    }

    /// <summary>
    /// 追踪目标
    /// </summary>
    /// <returns></returns>
    private IEnumerator Trake()
    {
        yield return null;
    }

    /// <summary>
    /// 移动到指定位置
    /// </summary>
    /// <param name="targetPos">目标</param>
    private IEnumerator Move(Vector3 targetPos)
    {
        // Duration is distance over MoveSpeed on the XY plane, so speed stays constant: 6 units at
        // speed 1 takes 6 seconds.
        float distance = ((Vector2)transform.position - (Vector2)targetPos).magnitude;
        Tweener tweener = transform.DOMove(targetPos, distance / MoveSpeed).SetEase(Ease.Linear);
        // Polls the tween every GameManage.waitFor01Seconds until it stops, so the caller resumes
        // only after arrival.
        while (tweener != null && tweener.IsPlaying())
        {
            yield return GameManage.waitFor01Seconds;
        }
        yield return null;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("Bullet"))
        {
            // Damage defaults to 5 and is replaced by the number after the first '|' in the
            // bullet's name, so "Bullet|12" deals 12; if that part is present but can't be parsed,
            // float.TryParse sets it to 0.
            float thisDamage = 5;

            string[] nameParts = collision.gameObject.name.Split('|');
            if (nameParts.Length >= 2)
            {
                float.TryParse(nameParts[1], out thisDamage);
            }
            Hp-=thisDamage;
            Destroy(collision.gameObject);
            MonoSingletonBase<EffectManage>.Instance.createEffect(Effect.EffectTypeEnum.Shoot, transform.position);
        }
    }

}
