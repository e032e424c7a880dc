/*
 * Plays a particle effect on start and destroys the object after destoryTime seconds when that is
 * positive. It also stops emission after StopTime seconds if that comes before the destruction.
 * EffectManage picks prefabs by EffectType.
 */
using UnityEngine;
using System.Collections;

public class Effect : MonoBehaviour {

    public enum EffectTypeEnum
    {
        /// <summary>
        /// 撞击
        /// </summary>
        Hit,
        /// <summary>
        /// 出血
        /// </summary>
        Bleed,
        /// <summary>
        /// 喷射
        /// </summary>
        TraceWithBleed,

        Shoot
    }

    [SerializeField]
    private EffectTypeEnum effectType;
    public EffectTypeEnum EffectType
    {
        get
        {
            return effectType;
        }

        set
        {
            effectType = value;
        }
    }

    [SerializeField]
    private float destoryTime = 2;

    /// <summary>
    /// 粒子暂停时间
    /// </summary>
    [SerializeField]
    private float stopTime = 10;

    public float StopTime
    {
        get
        {
            return stopTime;
        }

        set
        {
            stopTime = value;
        }
    }

    void Start () {
        gameObject.GetComponent<ParticleSystem>().Play();
        if (destoryTime > 0)
        {
            Destroy(gameObject, destoryTime);
        }
        // With the defaults (stop 10, destroy 2) no stop coroutine runs, since the object is
        // destroyed first.
        if (StopTime < destoryTime)
        {
            StartCoroutine(SetPlay());
        }
    }

    private IEnumerator SetPlay()
    {
        yield return new WaitForSeconds(StopTime);
        gameObject.GetComponent<ParticleSystem>().Stop();
        yield return null;
    }

	// Update is called once per frame
	void Update () {
	}
}
