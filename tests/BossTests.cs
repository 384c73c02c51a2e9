/*
 * Drives the sample level's boss through a full fight and through a reset in the middle of a
 * volley. Progress is judged by the boss's state, rigidbody and position, and by the phrases the
 * game writes to TestLevel.Log.
 */
using UnityEngine;
using Xunit;

public class BossTests
{
    [Fact]
    public void BossWaitsThenFliesShootsChasesChargesAndDies()
    {
        TestLevel.Load();
        var boss = Level.Boss;
        var start = boss.transform.position;
        TestLevel.Do("wait 1");
        // With the player still at the start, the boss is waiting one second in: it is kinematic
        // and has not moved.
        Assert.IsType<EnemyWaitState>(boss.stateMachine.currentState);
        Assert.True(boss.rb2d.isKinematic);
        Assert.Equal(start, boss.transform.position);

        Level.Player.stats.currentHealth = 1000; // 撑过几轮弹幕
        Level.Player.transform.position = new Vector3(112, 0.5f, 0);
        System.Func<string, bool> seen = s => TestLevel.Log.ToString().Contains(s);
        // Counts 20-point hits by splitting the log on that phrase, so n hits give n + 1 pieces.
        System.Func<int> charged = () => TestLevel.Log.ToString().Split("受到了20点伤害").Length - 1;
        // Steps one second at a time, at most 60 times, until both the chase and charge-end
        // messages are logged and at least two charges have landed.
        for (int i = 0; i < 60 && !(seen("准备追击玩家") && seen("冲撞结束") && charged() >= 2); i++) TestLevel.Do("wait 1");
        string log = TestLevel.Log.ToString();
        int wake = log.IndexOf("BOSS战斗循环开始"), charge = log.IndexOf("在下方角落，准备冲撞");
        Assert.True(wake > 0 && wake < charge && charge < log.IndexOf("冲撞结束"));
        Assert.True(log.IndexOf("已到达角落 Fly", wake) < log.IndexOf("在上方角落，准备追击玩家"));
        Assert.Contains("受到了10点伤害", log); // 追踪弹
        Assert.True(charged() >= 2); // 每次冲撞都能打中

        // 300 damage is enough to put the boss in EnemyDead; 4.1 s later it is destroyed, which
        // Unity-style == null reports.
        GameDamageManager.Instance.ProcessDamage(new DamageInfo(Level.Player.gameObject, boss.gameObject, 300, 0, "Hit"));
        Assert.IsType<EnemyDead>(boss.stateMachine.currentState);
        TestLevel.Do("wait 4.1");
        Assert.True(boss == null);
    }

    [Fact]
    public void ResetMidVolleyStopsTheVolley()
    {
        TestLevel.Load();
        var boss = Level.Boss;
        Level.Player.stats.currentHealth = 1000;
        TestLevel.Put(112);
        TestLevel.Until(() => Object.FindObjectsOfType<Tama>().Length > 0);
        var fired = Object.FindObjectsOfType<Tama>();
        TestLevel.Put(94.5f); // 离开探测范围，免得重置后又被唤醒
        boss.ResetEnemy(); // 玩家死亡时的重置
        TestLevel.Do("wait 1");
        Assert.IsType<EnemyWaitState>(boss.stateMachine.currentState);
        // Bullets fired before the reset may remain, but no new Tama appears after it.
        Assert.All(Object.FindObjectsOfType<Tama>(), b => Assert.Contains(b, fired));
    }
}
