/*
 * Spawns enemy waves when the invasion story mode is active. Start subscribes to GameTimeManage's
 * day-change event. The day before each tenth day shows a warning box, and each tenth day creates
 * a wave around one random position taken from RoomManage. Enemies are parented under enemyTrans,
 * which GetAllEnemy reads back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 敌人管理
/// </summary>
public class EnemyManage : MonoSingletonBase<EnemyManage> {
    /// <summary>
    /// 敌人生成的预制体
    /// </summary>
    public GameObject enemyPrefab;

    /// <summary>
    /// 敌人的父轨迹
    /// </summary>
    public Transform enemyTrans;

    /// <summary>
    /// 开始
    /// </summary>
    private void Start()
    {
        MonoSingletonBase<GameTimeManage>.Instance.OnGameDayChange += Instance_OnGameDayChange;
    }

    private void Instance_OnGameDayChange(float day, string dayStr)
    {
        // Waves happen only when the current story mode's name matches this string.
        if (MonoSingletonBase<StoryModeManage>.Instance.CurrStoryMode.storyModeName == "异族入侵")
        {
            int intDay = (int)day;
            if ((intDay + 1) % 10 == 0)//每十天发消息通知
            {
                MessageBox.Show("注意明天将会有异族从四周随机位置入侵，请准备好防御！！建造炮台准备好充足的弹药", MessageBoxType.Confirm, delegate
                {

                }, delegate
                {

                });
            }
            if (intDay % 10 == 0)//每十天刷新怪兽
            {
                // Three enemies per ten days, capped at 120: day 20 gives 6 and day 400 gives 120.
                // Day 0 also passes the check, spawns none, but still shows the alert.
                int enemyCount = (intDay / 10) * 3;
                enemyCount = enemyCount > 120 ? 120 : enemyCount;

                Vector2 createPos = MonoSingletonBase<RoomManage>.Instance.TryGetUnCreateRangeRandomPos();
                
                // Integer division keeps the rate at 1 until the count reaches the cap of 120,
                // where it becomes 2.
                float maxHpRate = 1 + (enemyCount / 120);
                for (int x = 0; x < enemyCount; x++)
                {
                    // Each enemy lands within 10 units, on each axis, of the shared position.
                    CreateEnemy(createPos + new Vector2(Random.Range(-10.0f, 10.0f), Random.Range(-10.0f, 10.0f)), maxHpRate);
                }
                MessageBox.Show("有异族入侵！！\n注意：主动攻击员工时员工才会反击", MessageBoxType.Confirm, delegate
                {
                    // Confirming the message moves the camera to the wave's centre.
                    MonoSingletonBase<MapCamera>.Instance.ForceItem(createPos);
                }, delegate
                {

                });
            }
        }
    }

    [SerializeField]
    private float createEnemyInterval = 10f;

    private float createEnemyTimer = 0;

    void Update () {
	}

    /// <summary>
    /// 生成敌人 随机血量
    /// </summary>
    /// <param name="createPos">生成位置</param>
    /// <param name="hpRate">生成的敌人的最大血量倍率</param>
    public void CreateEnemy(Vector2 createPos,float hpRate)
    {
        Enemy enemy = Instantiate(enemyPrefab, createPos, Quaternion.identity, enemyTrans).GetComponent<Enemy>();
        // Setting Hp to the scaled maximum goes through the Enemy setter, which clamps to MaxHp
        // and hides the health bar.
        enemy.MaxHp = enemy.MaxHp * hpRate;
        enemy.Hp = enemy.MaxHp;
        MonoSingletonBase<EffectManage>.Instance.createEffect(Effect.EffectTypeEnum.Hit, createPos);
    }

    /// <summary>
    /// 生成敌人 指定血量
    /// </summary>
    /// <param name="createPos"></param>
    /// <param name="hp"></param>
    /// <param name="maxHp"></param>
    public void CreateEnemy(Vector2 createPos, float hp, float maxHp)
    {
        Enemy enemy = Instantiate(enemyPrefab, createPos, Quaternion.identity, enemyTrans).GetComponent<Enemy>();
        // MaxHp is set first so the Hp setter clamps against the new maximum; no spawn effect is
        // played here.
        enemy.MaxHp = maxHp;
        enemy.Hp = hp;
    }

    /// <summary>
    /// 获取所有敌人
    /// </summary>
    /// <returns></returns>
    public List<Enemy> GetAllEnemy()
    {
        List<Enemy> _enemyList = new List<Enemy>();
        // Only direct children of enemyTrans are collected; a child without an Enemy component
        // adds a null entry.
        foreach (Transform item in enemyTrans)
        {
            if (item!=null)
            {
                _enemyList.Add(item.GetComponent<Enemy>());
            }
        }
        return _enemyList;
    }
}
