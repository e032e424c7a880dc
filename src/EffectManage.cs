/*
 * Spawns effect prefabs by type. Each method takes the first template in GameManage.effectTempList
 * whose Effect component reports the requested EffectType, and instantiates it at the given
 * position with no rotation. Nothing is created when no template matches. The overloads differ
 * only in which transform becomes the parent.
 */
using UnityEngine;

/// <summary>
/// 特效管理
/// </summary>
public class EffectManage : MonoSingletonBase<EffectManage> {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// 创建特效
    /// </summary>
    /// <param name="effectTypeEnum"></param>
    /// <param name="createPos"></param>
    public void createEffect(Effect.EffectTypeEnum effectTypeEnum, Vector3 createPos)
    {
        // Every template checked must carry an Effect component, since the predicate reads it from
        // each entry.
        GameObject effectObj= MonoSingletonBase<GameManage>.Instance.effectTempList.Find(x=>x.gameObject.GetComponent<Effect>().EffectType == effectTypeEnum);
        if (effectObj!=null)
        {
            // Looks up the scene object named "Effects" on every call; if no such object exists,
            // reading .transform throws.
            Transform effectsTrans = GameObject.Find("Effects").transform;
            Instantiate(effectObj, createPos, Quaternion.identity, effectsTrans);
        }
    }

    /// <summary>
    /// 创建特效
    /// </summary>
    /// <param name="effectTypeEnum">特效类型</param>
    /// <param name="createPos">生成在坐标</param>
    /// <param name="Createtransform">特效父级</param>
    public void createEffect(Effect.EffectTypeEnum effectTypeEnum, Vector3 createPos, Transform Createtransform)
    {
        GameObject effectObj = MonoSingletonBase<GameManage>.Instance.effectTempList.Find(
            x => x.gameObject.GetComponent<Effect>().EffectType == effectTypeEnum);
        if (effectObj != null)
        {
            Instantiate(effectObj, createPos, Quaternion.identity, Createtransform);
        }
    }
    /// <summary>
    /// Same lookup and instantiation as the three-argument createEffect, under the given parent.
    /// </summary>
    public void createUIEffect(Effect.EffectTypeEnum effectTypeEnum, Vector3 createPos, Transform ParentTrans)
    {
        GameObject effectObj = MonoSingletonBase<GameManage>.Instance.effectTempList.Find(
            x => x.gameObject.GetComponent<Effect>().EffectType == effectTypeEnum);
        if (effectObj != null)
        {
            Instantiate(effectObj, createPos, Quaternion.identity, ParentTrans);
        }
    }
}
