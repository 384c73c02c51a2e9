/*
 * Exercises each enemy type in the sample level: patrol, chase and attack sequences, guarding, the
 * dummy's log and reset, and the shared damage path. Tests position the player with Put and step
 * frames with Do or Until. They check the enemies' state machines, their health and the player's
 * health, and also the text the game writes to the log. Health figures follow base damage times
 * combo less the target's defense, for example 40 − (10 − 2) = 32.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Read afresh on each use, so it holds all output since Load.
    /// </summary>
    static string Log => TestLevel.Log.ToString();

    [Fact]
    public void BlueEnemyPatrolsChasesStrikesAndDies()
    {
        TestLevel.Load();
        Enemy blue = Level.Enemies[SlimeColor.Blue], died = null;
        // The handler sits on a static event, so the finally block removes it even when an assert
        // fails; otherwise it would outlive this test.
        Action<Enemy> onDied = e => died = e;
        Enemy.OnEnemyDied += onDied;
        try
        {
            TestLevel.Do("wait 0.02");
            Assert.IsType<EnemyIdleState>(blue.stateMachine.currentState);
            // After two idle seconds the blue enemy patrols; walking right for 0.6 s brings the
            // player within its chase range.
            TestLevel.Do("wait 2");
            Assert.IsType<EnemyPatrolState>(blue.stateMachine.currentState);
            TestLevel.Do("Move 1 0", "wait 0.6", "Move 0 0");
            Assert.IsType<EnemyChaseState>(blue.stateMachine.currentState);
            TestLevel.Do("wait 0.6");
            // One strike costs the player 10 of its 100.
            Assert.Equal(90, Level.Player.stats.currentHealth);
            // The health-bar canvas stays hidden until the enemy first takes damage.
            Assert.False(blue.HPbar.GetComponent<Canvas>().enabled);
            TestLevel.Do("Fire", "wait 0.4");
            Assert.True(blue.HPbar.GetComponent<Canvas>().enabled);
            // As the damage test below shows, the combo takes it from 40 to 32 and then to 14, and
            // the third swing kills it.
            TestLevel.Do("Fire", "wait 0.4", "Move 1 0", "wait 0.2", "Move 0 0", "Fire", "wait 0.4");
            Assert.Same(blue, died);
            // The kill unlocks Blue. The body is flung upward and tilted, then destroyed about 4 s
            // later.
            Assert.True(PlayerProcessManager.Instance.IsColorUnlocked(SlimeColor.Blue));
            Assert.True(blue.transform.position.y > 1 && blue.transform.eulerAngles.z != 0);
            TestLevel.Do("wait 4");
            Assert.True(blue == null);
        }
        finally { Enemy.OnEnemyDied -= onDied; }
    }

    [Fact]
    public void RedAndPurpleRunWindupAttackRecoveryPauseThenChase()
    {
        TestLevel.Load();
        var red = Level.Enemies[SlimeColor.Red];
        red.patrolPointA.position = red.transform.position + Vector3.right * 2; // 巡逻点 A 在右：开场转过去（美术朝左）
        TestLevel.Do("wait 0.02");
        // Facing right shows as a negative x scale.
        Assert.True(red.isFacingRight && red.transform.localScale.x < 0);
        foreach (var c in new[] { SlimeColor.Red, SlimeColor.Purple })
        {
            var e = Level.Enemies[c];
            float hp = Level.Player.stats.currentHealth;
            var seen = new System.Collections.Generic.List<string>();
            // 1.2 units left of each enemy is within its attack reach.
            TestLevel.Put(e.transform.position.x - 1.2f);
            // Records the state name every frame until recovery has been seen and the enemy is
            // chasing again.
            TestLevel.Until(() => { seen.Add(e.stateMachine.currentState.GetType().Name); return seen.Contains("EnemyAttackRecoveryState") && seen.Last() == "EnemyChaseState"; });
            // Distinct keeps first occurrences, so repeated frames don't matter but the order
            // does. From the first attack on, the order must be attack, recovery, an idle pause,
            // then chase.
            Assert.Equal(new[] { "EnemyAttackState", "EnemyAttackRecoveryState", "EnemyIdleState", "EnemyChaseState" }, seen.SkipWhile(s => s != "EnemyAttackState").Distinct());
            // A windup comes before the attack and is dropped by SkipWhile; only the purple enemy
            // has one.
            Assert.Equal(c == SlimeColor.Purple, seen.Contains("EnemyAttackWindupState"));
            Assert.True(Level.Player.stats.currentHealth < hp);
        }
    }

    [Fact]
    public void GreenEnemyChangesModeAndShootsThatModesBullets()
    {
        TestLevel.Load();
        var green = Level.Enemies[SlimeColor.Green];
        TestLevel.Put(42);
        // With the player at 42 the green enemy switches from mode 1 to mode 2 and logs the
        // change.
        TestLevel.Until(() => Log.Contains("Green1 -> Green2"));
        Assert.Equal(2, green.enemyData.ModeID);
        TestLevel.Until(() => Level.Player.stats.currentHealth < 100, 3);
        Assert.Contains("skill name is S2", Log);
        // The damage taken is a whole number of 8-point S2 bullets.
        Assert.Equal(0, (100 - Level.Player.stats.currentHealth) % 8);
    }

    [Fact]
    public void GreenBulletsKeepTheirCourseWhenTheEnemyTurns()
    {
        TestLevel.Load();
        var green = Level.Enemies[SlimeColor.Green];
        TestLevel.Put(42);
        TestLevel.Until(() => UnityEngine.Object.FindObjectsOfType<Tama>().Any(), 6);
        // Notes where the first bullet is, then moves the player to 48 to make the enemy turn
        // right. Any bullet already in flight must still be further left, so it kept its course.
        float x = UnityEngine.Object.FindObjectsOfType<Tama>()[0].transform.position.x;
        TestLevel.Put(48);
        TestLevel.Until(() => green.isFacingRight, 3);
        Assert.All(UnityEngine.Object.FindObjectsOfType<Tama>(), b => Assert.True(b.transform.position.x < x));
    }

    [Fact]
    public void YellowEnemyCountersAtOnceWhenHitWhileGuarding()
    {
        TestLevel.Load();
        var yellow = Level.Enemies[SlimeColor.Yellow];
        TestLevel.Put(67);
        TestLevel.Until(() => yellow.isGuarding);
        // Guarding raises defense to 0.8. A hammer hit makes the enemy strike back at once,
        // dropping defense to 0 and costing the player 15.
        Assert.Equal(0.8f, yellow.characterStats.defense);
        TestLevel.Put(yellow.transform.position.x - 1.2f);
        TestLevel.Do("Fire", "wait 0.1");
        Assert.IsType<EnemyAttackState>(yellow.stateMachine.currentState);
        Assert.Equal(85, Level.Player.stats.currentHealth);
        Assert.Equal(0, yellow.characterStats.defense);
    }

    [Fact]
    public void YellowGuardLapsesAfterTwoSecondsAndDoubleStrikesTwice()
    {
        TestLevel.Load();
        var yellow = Level.Enemies[SlimeColor.Yellow];
        TestLevel.Put(67);
        TestLevel.Until(() => yellow.isGuarding);
        TestLevel.Do("wait 2.02");
        // The guard lapses 2 s after it began, and defense returns to 0.
        Assert.False(yellow.isGuarding);
        Assert.Equal(0, yellow.characterStats.defense);
        TestLevel.Until(() => Log.Contains("受到了12点"));
        Assert.Equal(78, Level.Player.stats.currentHealth);
    }

    [Fact]
    public void KaniPatrolsTakesHookDamageAndDies()
    {
        TestLevel.Load();
        var kani = Level.Kani;
        TestLevel.Do("wait 1.5");
        // The crab walks left first, below 89.5 at 1.5 s, then back right past 90 after 3 s more.
        Assert.True(kani.transform.position.x < 89.5f);
        TestLevel.Do("wait 3");
        Assert.True(kani.transform.position.x > 90);
        TestLevel.Take(SlimeColor.Purple);
        TestLevel.Put(86);
        TestLevel.Do("Fire");
        TestLevel.Until(() => kani.health < 50, 1);
        // A hook hit drops the crab to 38, and it briefly grows wider than scale 1.
        Assert.Equal(38, kani.health);
        Assert.True(kani.transform.localScale.x > 1);
        TestLevel.Do("wait 0.1");
        Assert.True(kani.HPbar.activeSelf);
        // Keeps hooking from 4 units left of the crab, at most 8 more times, until its health is
        // gone.
        for (int i = 0; i < 8 && kani.health > 0; i++) { TestLevel.Do("wait 0.8"); TestLevel.Put(kani.transform.position.x - 4); TestLevel.Do("Fire"); }
        TestLevel.Do("wait 0.6");
        Assert.Contains("Kani_teki 死亡了!", Log);
        // Like the blue enemy, the body is flung up and tilted before being destroyed 4 s later.
        Assert.True(kani.transform.position.y > 0.5f && kani.transform.eulerAngles.z != 0);
        TestLevel.Do("wait 4");
        Assert.True(kani == null);
    }

    [Fact]
    public void DummyAttacksLogsHitsAndResets()
    {
        TestLevel.Load();
        TestLevel.Put(83.3f);
        // Seven swings 0.4 s apart from 83.3 reach the dummy. Its log text then holds five lines.
        for (int i = 0; i < 7; i++) TestLevel.Do("Fire", "wait 0.4");
        var ui = Level.Dummy.GetComponentsInChildren<TextMeshProUGUI>().ToDictionary(t => t.name);
        Assert.Contains("技能: Hammer", ui["lastHitInfoText"].text);
        Assert.Equal(5, ui["logText"].text.Split('\n').Length);
        Assert.Equal(95, Level.Player.stats.currentHealth);
        TestLevel.Do("wait 5");
        // The dummy punches back three times; at 5 each that makes 15 in all.
        Assert.Equal(3, Log.Split("沙包：已触发攻击动画").Length - 1);
        Assert.Equal(85, Level.Player.stats.currentHealth); // 每一拳都打中
        // After 5 s without hits, the dummy returns to full health and its texts return to their
        // default wording.
        Assert.Equal(100, Level.Dummy.GetComponent<CharacterStats>().currentHealth);
        Assert.Equal("等待攻击...", ui["lastHitInfoText"].text);
        Assert.Equal("伤害日志", ui["logText"].text);
    }

    [Fact]
    public void DamageHubTakesDefenseComboIndexKnockbackAndFlashes()
    {
        TestLevel.Load();
        var blue = Level.Enemies[SlimeColor.Blue];
        var look = blue.GetComponent<SpriteRenderer>();
        var original = look.sharedMaterial;
        TestLevel.Put(7.6f);
        TestLevel.Do("wait 0.1", "Fire");
        TestLevel.Until(() => blue.characterStats.currentHealth < 40, 0.3f);
        // The first hammer hit: 40 − (10 − 2) = 32. The flash material replaces the sprite's, and
        // knockback pushes the enemy right.
        Assert.Equal(32, blue.characterStats.currentHealth);
        Assert.Same(Level.FeelManager.flashMaterial, look.sharedMaterial);
        TestLevel.Do("wait 0.04");
        Assert.True(blue.rb2d.linearVelocity.x > 0);
        TestLevel.Do("wait 0.3");
        TestLevel.Put(blue.transform.position.x - 1.4f);
        TestLevel.Do("Fire");
        TestLevel.Until(() => blue.characterStats.currentHealth < 32, 0.3f);
        // The second combo hit: 32 − (20 − 2) = 14. The original material is back 0.2 s later.
        Assert.Equal(14, blue.characterStats.currentHealth);
        TestLevel.Do("wait 0.2");
        Assert.Same(original, look.sharedMaterial);
        // 闪白中再受一击：不把闪白材质当成原材质存下
        GameDamageManager.Instance.ProcessDamage(new DamageInfo(Level.Player.gameObject, blue.gameObject, 3, 0, "Hit"));
        TestLevel.Do("wait 0.04");
        // This hit lands 0.04 s into the first flash.
        GameDamageManager.Instance.ProcessDamage(new DamageInfo(Level.Player.gameObject, blue.gameObject, 3, 0, "Hit"));
        TestLevel.Do("wait 0.2");
        Assert.Same(original, look.sharedMaterial);
    }

    [Fact]
    public void HitboxesSpareTheirOwnSide()
    {
        TestLevel.Load();
        var red = Level.Enemies[SlimeColor.Red];
        // The red enemy stands beside the dummy and the player. Enemy-side hits land only on the
        // player, so both red and the dummy keep full health.
        red.transform.position = new Vector3(83.6f, 0.5f, 0);
        TestLevel.Put(83.3f);
        TestLevel.Do("wait 2");
        Assert.True(Level.Player.stats.currentHealth < 95);
        Assert.Equal(50, red.characterStats.currentHealth);
        Assert.Equal(100, Level.Dummy.GetComponent<CharacterStats>().currentHealth);
    }

    [Fact]
    public void PerfectParryStopsTimeBrieflyThenSlowMotionGoesOn()
    {
        TestLevel.Load();
        TestLevel.Take(SlimeColor.Yellow);
        var purple = Level.Enemies[SlimeColor.Purple];
        TestLevel.Put(57);
        TestLevel.Until(() => purple.stateMachine.currentState == purple.attackWindupState);
        // Fire comes 0.2 s into purple's windup, so the strike lands in the perfect window. That
        // freezes time at scale 0 for a moment, after which the 0.1 scale returns.
        TestLevel.Do("wait 0.2", "Fire", "key M");
        TestLevel.Until(() => Time.timeScale == 0, 3);
        TestLevel.Do("wait 0.06");
        Assert.Equal(0.1f, Time.timeScale); // 慢动作还在
        Assert.Equal(20, purple.characterStats.currentHealth);

        Level.FeelManager.TriggerHitStop(0.1f);
        TestLevel.Do("wait 0.06");
        Level.FeelManager.TriggerHitStop(0.1f); // 前一次结束时后一次还没完
        TestLevel.Do("wait 0.06");
        // When hit stops overlap, the second keeps time frozen past the end of the first;
        // afterwards the scale goes back to 0.1 rather than 1.
        Assert.Equal(0, Time.timeScale);
        TestLevel.Do("wait 0.06");
        Assert.Equal(0.1f, Time.timeScale);
        Level.FeelManager.TriggerHitStop(0.1f);
        Level.Player.stats.currentHealth = 0; // 顿帧中死去：死亡画面保持暂停
        TestLevel.Do("wait 0.2");
        Assert.Equal("PlayerDeadState", TestLevel.State);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void SwingRecordsItsHitAndSettlesItOncePerSwing()
    {
        TestLevel.Load();
        TestLevel.Put(-8); // 坑左边的摆锤里
        TestLevel.Do("wait 2");
        // Two seconds inside the swing give one hit per swing, 7 each, so 100 drops to 86.
        Assert.Equal(2, Log.Split("damage player").Length - 1);
        Assert.Equal(86, Level.Player.stats.currentHealth);
    }
}
