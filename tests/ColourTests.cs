/*
 * Tests each absorbable colour's skill in the sample level. Take unlocks and absorbs a colour, Put
 * places the player at an x, and input lines step frames. The asserts then read the player's state
 * name, the health of the colour-keyed enemies and the Tama bullets alive at that moment. The blue
 * enemy starts at 40, so one 8-point hammer or shot leaves 32.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ColourTests
{
    /// <summary>
    /// Each colour test starts from a freshly loaded level, then absorbs the colour.
    /// </summary>
    static void Take(SlimeColor c)
    {
        TestLevel.Load();
        TestLevel.Take(c);
    }

    /// <summary>
    /// Level.Enemies is keyed by colour, so Hp(Blue) reads the blue enemy's current health.
    /// </summary>
    static float Hp(SlimeColor c) => Level.Enemies[c].characterStats.currentHealth;
    /// <summary>
    /// Found afresh on each read, and it includes both the player's shots and the enemies' bullets.
    /// </summary>
    static Tama[] Bullets => Object.FindObjectsOfType<Tama>();

    [Fact]
    public void AbsorbUnlockedColourThenReturnToNone()
    {
        TestLevel.Load();
        Level.ProcessManager.UnlockColor(SlimeColor.Red);
        Level.Player.transform.position = Level.ColorSourceSpot(SlimeColor.Red);
        // The 0.02 s wait after Using is short enough to catch the colour change still running; it
        // has ended 0.5 s later.
        TestLevel.Do("wait 0.04", "Using", "wait 0.02");
        Assert.Equal("PlayerColorChangeState", TestLevel.State);
        Assert.Equal("Red", Level.Player.nowWtColor);
        Assert.Equal(15, Level.Player.stats.attackDamage);
        TestLevel.Do("wait 0.5");
        Assert.Equal("PlayerIdleState", TestLevel.State);
        Assert.Equal("Red", Level.Player.colorChangeState.BeforeColor);
        // Holding Red sets the skill cooldown to 2; returning the colour drops it to 0.5.
        Assert.Equal(2, Level.Player.SkillCD);

        TestLevel.Do("ReturnColor", "wait 0.5");
        // ReturnColor clears both the current colour and the remembered colour to empty strings.
        Assert.Equal("", Level.Player.nowWtColor);
        Assert.Equal("", Level.Player.colorChangeState.BeforeColor);
        Assert.Equal(0.5f, Level.Player.SkillCD);
    }

    [Fact]
    public void LockedColourIsRefused()
    {
        TestLevel.Load();
        Level.Player.transform.position = Level.ColorSourceSpot(SlimeColor.Purple);
        TestLevel.Do("wait 0.04", "Using", "wait 0.5");
        // A locked colour only logs a refusal; the player gains no colour and is idle afterwards.
        Assert.Contains("脚下的颜色 Purple 尚未被激活！", TestLevel.Log.ToString());
        Assert.Equal("", Level.Player.nowWtColor);
        Assert.Equal("PlayerIdleState", TestLevel.State);
    }

    [Fact]
    public void GreenShotHitsEnemyAndWaitsForCooldown()
    {
        Take(SlimeColor.Green);
        TestLevel.Put(3.5f);
        TestLevel.Do("Fire", "wait 0.1");
        Assert.Equal("PlayerGreeShootingState", TestLevel.State);
        var shot = Assert.Single(Bullets);
        Assert.True(shot.transform.position.x > Level.Player.combat.firepoint.position.x);
        // A second Fire 0.34 s after the first is still inside the cooldown: the state holds and
        // no second bullet appears.
        TestLevel.Do("wait 0.32", "Fire", "wait 0.02");
        Assert.Equal("PlayerGreeShootingState", TestLevel.State);
        Assert.Single(Bullets);
        TestLevel.Do("wait 1");
        // Within a second the shot is gone, having taken the blue enemy from 40 to 32.
        Assert.Empty(Bullets);
        Assert.Equal(32, Hp(SlimeColor.Blue));
    }

    [Fact]
    public void PurpleHookPullsToGrapplePointAndHurtsHookedEnemy()
    {
        Take(SlimeColor.Purple);
        TestLevel.Put(47.5f);
        // Move 1 1 and then 0 0 point the hook up-right before Fire. The line renderer shows only
        // while the wire state runs.
        TestLevel.Do("Move 1 1", "wait 0.02", "Move 0 0", "Fire", "wait 0.1");
        Assert.Equal("PlayerPurpleWireState", TestLevel.State);
        Assert.True(Level.Player.combat.hook.lineRenderer.enabled);
        TestLevel.Do("wait 0.6");
        Assert.Equal("PlayerIdleState", TestLevel.State);
        Assert.False(Level.Player.combat.hook.lineRenderer.enabled);
        // Within 0.7 s the pull has finished, the line is hidden, and the player is within 3 units
        // of the grapple point.
        Assert.True(Vector2.Distance(Level.Player.transform.position, Level.GrapplePoint.transform.position) < 3);

        TestLevel.Put(52f);
        // Hooking the purple enemy to the right takes it down to 40 and drags the player beyond x
        // = 55.
        TestLevel.Do("Move 1 0", "wait 0.02", "Move 0 0", "wait 0.3", "Fire", "wait 1");
        Assert.Equal(40, Hp(SlimeColor.Purple));
        Assert.True(Level.Player.transform.position.x > 55);

        TestLevel.Do("Move 0 1", "wait 0.02", "Move 0 0", "Fire", "wait 0.02"); // 上方什么都没有
        Assert.Equal("PlayerIdleState", TestLevel.State);
        // Three wire entries are logged in total, so the upward shot that missed still entered the
        // wire state once before falling back to idle.
        Assert.Equal(3, TestLevel.Log.ToString().Split("nowState = PlayerPurpleWireState").Length - 1);

        TestLevel.Put(86); // 拉向蟹时它没了：不被拉向原点
        TestLevel.Do("Move 1 0", "wait 0.02", "Move 0 0", "Fire", "wait 0.2");
        // The hook has latched after 0.2 s, and the crab is destroyed mid-pull.
        Assert.True(Level.Player.combat.hook.getisPulling());
        Object.Destroy(Level.Kani.gameObject);
        float x = Level.Player.transform.position.x;
        TestLevel.Do("wait 0.1");
        Assert.False(Level.Player.combat.hook.getisPulling());
        // Using >= allows the player to stay put or drift on right, but never to move back left.
        Assert.True(Level.Player.transform.position.x >= x);
    }

    [Fact]
    public void PurpleRopeThatCannotArriveBreaksAfterThreeSeconds()
    {
        Take(SlimeColor.Purple);
        Level.Player.transform.position = new Vector3(99.6f, 0.5f, 0); // 门前，钩中门后的 BOSS
        // Move 1 0.18 tilts the aim slightly upward. The rope cannot bring the player through the
        // door, so the wire state lasts about 3 s: it is still on at 2.9 s and idle by 3.3 s.
        TestLevel.Do("Move 1 0.18", "wait 0.02", "Move 0 0", "Fire", "wait 2.9");
        Assert.Equal("PlayerPurpleWireState", TestLevel.State);
        TestLevel.Do("wait 0.4");
        Assert.Equal("PlayerIdleState", TestLevel.State);
    }

    [Fact]
    public void BlueSpringsThenStampsDownOnEnemy()
    {
        Take(SlimeColor.Blue);
        // Turning left first, then standing at 86, puts the dummy under the stamp.
        TestLevel.Do("Move -1 0", "wait 0.02", "Move 0 0");
        TestLevel.Put(86f);
        var dummy = Level.Dummy.GetComponent<CharacterStats>();
        TestLevel.Do("wait 0.1", "Fire", "wait 0.3");
        Assert.Equal("PlayerBlueSpringState", TestLevel.State);
        Assert.True(Level.Player.transform.position.y > 3);
        TestLevel.Do("Fire", "wait 0.2");
        Assert.Equal("PlayerBlueBeforeStampingState", TestLevel.State);
        // Before the stamp the player hangs in the air: y does not change over 0.1 s.
        float y = Level.Player.transform.position.y;
        TestLevel.Do("wait 0.1");
        Assert.Equal(y, Level.Player.transform.position.y);
        TestLevel.Do("wait 0.2");
        Assert.Equal("PlayerBlueStampingState", TestLevel.State);
        TestLevel.Do("wait 0.2");
        Assert.Equal("PlayerBlueStampDownState", TestLevel.State);
        // The stamp deals 10 × (1 + StampTimer) to a dummy starting at 100; for example,
        // StampTimer 0.4 leaves 86. The check is to 3 decimals.
        Assert.Equal(100 - 10 * (1 + Level.Player.StampTimer), dummy.currentHealth, 3);
        TestLevel.Do("wait 0.5");
        Assert.Equal("PlayerIdleState", TestLevel.State);
    }

    [Fact]
    public void RedChargeReleasesImpactThenCoolsDown()
    {
        Take(SlimeColor.Red);
        TestLevel.Put(6.5f);
        // HoldingFire then Fire enters the pre-charge state. After 0.42 s more the player is
        // charging with the Charge1 effect, which becomes Charge2 after another 0.6 s.
        TestLevel.Do("HoldingFire", "Fire", "wait 0.02");
        Assert.Equal("PlayerRedBeforeChargingState", TestLevel.State);
        TestLevel.Do("wait 0.42");
        Assert.Equal("PlayerRedChargeState", TestLevel.State);
        var effect = Level.Player.feedback.chargeEffectRenderer;
        Assert.Equal("Charge1", effect.sprite.name);
        TestLevel.Do("wait 0.6");
        Assert.Equal("Charge2", effect.sprite.name);
        float charge = Level.Player.timer, x = Level.Player.transform.position.x;
        // HoldingFire 0 releases the charge. The player dashes over a unit forward, and the blue
        // enemy takes 10 × (1 + charge) − 2; with charge 1.0 that is 18, leaving 22.
        TestLevel.Do("HoldingFire 0", "wait 0.2");
        Assert.Equal("PlayerRedImpactState", TestLevel.State);
        Assert.True(Level.Player.transform.position.x > x + 1);
        Assert.Equal(40 - (10 * (1 + charge) - 2), Hp(SlimeColor.Blue), 3);
        TestLevel.Do("wait 0.3", "HoldingFire", "Fire", "wait 0.5"); // 冷却中：不蓄力
        Assert.Equal("PlayerIdleState", TestLevel.State);
    }

    [Fact]
    public void YellowPerfectParryHurtsAttackerThenCounterStrikes()
    {
        Take(SlimeColor.Yellow);
        TestLevel.Put(7.6f);
        // Fire opens the parry, and the blue enemy at 7.6 strikes inside the perfect window, so
        // the parry is perfect within 0.2 s.
        TestLevel.Do("Fire", "wait 0.02");
        Assert.Equal("PlayerParryState", TestLevel.State);
        TestLevel.Do("wait 0.18");
        Assert.Contains("Perfect Parry!", TestLevel.Log.ToString());
        Assert.Equal(10, Hp(SlimeColor.Blue)); // 10 × 3，无视防御
        Assert.Equal(100, Level.Player.stats.currentHealth);
        Assert.Equal("PlayerIdleState", TestLevel.State);
        // The Perfect! popup is a FloatingTextEffect whose TextMeshPro carries the text.
        Assert.Contains(Object.FindObjectsOfType<FloatingTextEffect>(), t => t.GetComponent<TMPro.TextMeshPro>().text == "Perfect!");

        // Two Fire presses 0.02 s apart start the counter, which takes the enemy from 10 to 2
        // while the player stays at 100.
        TestLevel.Do("Fire", "wait 0.02", "Fire", "wait 0.02");
        Assert.Equal("PlayerCounterState", TestLevel.State);
        Assert.Equal(2, Hp(SlimeColor.Blue));
        TestLevel.Do("wait 0.4");
        Assert.Equal("PlayerIdleState", TestLevel.State);
        Assert.Equal(100, Level.Player.stats.currentHealth);
    }

    [Fact]
    public void YellowParryShieldsAfterWindowAndReflectsBullet()
    {
        Take(SlimeColor.Yellow);
        TestLevel.Put(6.4f); // 敌人走进完美窗口：身体与攻击触发区不算攻击
        TestLevel.Do("Fire", "wait 0.22");
        // After 0.22 s the perfect window has closed, and no block has been logged even though the
        // enemy stood close.
        Assert.False(Level.Player.ParryState.isPerfectWindow);
        Assert.DoesNotContain("Normal Block", TestLevel.Log.ToString());
        TestLevel.Put(7.6f);
        TestLevel.Do("wait 0.12");
        // With the window closed, the enemy's attack meets the plain shield: the player loses
        // nothing and nothing is reflected onto the enemy.
        Assert.True(Level.Player.isParrying);
        Assert.Equal("EnemyAttackState", Level.Enemies[SlimeColor.Blue].stateMachine.currentState.GetType().Name);
        TestLevel.Do("wait 0.3");
        Assert.Equal(100, Level.Player.stats.currentHealth);
        Assert.Equal(40, Hp(SlimeColor.Blue));

        TestLevel.Put(41f);
        // Waits up to 4 s for a green enemy's bullet to pass x 43, then parries it. The reflected
        // bullet leaves the green enemy at 28.
        TestLevel.Until(() => Bullets.Any(b => b.transform.position.x < 43), 4);
        TestLevel.Do("Fire", "wait 1");
        Assert.Empty(Bullets);
        Assert.Equal(28, Hp(SlimeColor.Green));
        Assert.Equal(100, Level.Player.stats.currentHealth);

        // 完美窗口里碰到攻击层上既非攻击判定也非子弹的触发器（摆锤）：不算格挡，也不出错
        Object.FindObjectsOfType<AttackHitBoxMon>().Single().gameObject.layer = Level.AttackLayer;
        TestLevel.Do("wait 1");
        TestLevel.Put(-7.2f);
        TestLevel.Until(() => Time.time % 1 > 0.18f && Time.time % 1 < 0.22f, 1); // 摆锤每秒 0.3 时挥出
        TestLevel.Do("Fire", "wait 0.2");
        Assert.Contains("damage player", TestLevel.Log.ToString());
        Assert.DoesNotContain("[Error]", TestLevel.Log.ToString());
    }

    [Fact]
    public void ReflectedHomingShotStopsChasingTheParrier()
    {
        Take(SlimeColor.Yellow);
        Level.Player.stats.currentHealth = 1000;
        TestLevel.Put(112);
        // Standing at 112 draws the boss's homing shots; Fire is pressed once one is within 1.8
        // units.
        TestLevel.Until(() => Bullets.Any(b => Vector2.Distance(b.transform.position, Level.Player.transform.position) < 1.8f));
        TestLevel.Do("Fire", "wait 0.2");
        Assert.Contains("Perfect Parry!", TestLevel.Log.ToString());
        TestLevel.Do("wait 1.5"); // 弹回的子弹沿来路飞走，不再绕着弹反者转
        Assert.Contains(Bullets, b => b.transform.position.x > Level.Player.transform.position.x + 10);
    }
}
