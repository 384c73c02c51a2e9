/*
 * Checks the player's movement in the sample level: walking, running, turning, jumps and crouch
 * jumps, the double jump that only Blue allows, and the hammer combo. Peak tracks the highest y
 * over a sequence of commands and requires the player to land idle. Run speed and damage are
 * checked against the player's fields and the blue enemy's health.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MovementTests
{
    [Fact]
    public void MoveRightForASecondWalksRight()
    {
        TestLevel.Load();
        float start = Level.Player.transform.position.x;
        TestLevel.Do("Move 1 0", "wait 1");
        Assert.Equal("PlayerMoveState", TestLevel.State);
        Assert.True(Level.Player.transform.position.x > start + 3);
    }

    [Fact]
    public void RunHeldGoesFasterThenStopsAndTurnsLeft()
    {
        TestLevel.Load();
        Player p = Level.Player;
        p.transform.position = new Vector3(14, 0.5f, 0);
        TestLevel.Do("Run", "Move 1 0", "wait 0.3");
        float x = p.transform.position.x;
        TestLevel.Do("wait 0.5");
        Assert.Equal("PlayerRunState", TestLevel.State);
        // The first 0.3 s of run-up are left out, so acceleration does not lower the measured
        // speed.
        Assert.InRange((p.transform.position.x - x) / 0.5f, p.maxMoveSpeed + 2, p.maxRunSpeed + 1);
        TestLevel.Do("Run 0", "wait 0.1");
        Assert.Equal("PlayerMoveState", TestLevel.State);
        TestLevel.Do("Move 0 0", "wait 0.1");
        Assert.Equal("PlayerIdleState", TestLevel.State);
        TestLevel.Do("Move -1 0", "wait 0.1");
        Assert.False(p.isFacingRight);
    }

    // 跳起后逐帧记录最高点，最后应落回 Idle
    static float Peak(params string[] lines)
    {
        // Starts below any height the player reaches, so the first frame's y replaces it.
        float top = -9;
        // The given lines, then 100 steps of 0.02 s, give two seconds for the jump to land.
        foreach (var l in lines.Concat(Enumerable.Repeat("wait 0.02", 100)))
        {
            TestLevel.Do(l);
            top = Mathf.Max(top, Level.Player.transform.position.y);
        }
        Assert.Equal("PlayerIdleState", TestLevel.State);
        return top;
    }

    [Fact]
    public void JumpLandsDoubleJumpOnlyWithBlueCrouchJumpsLower()
    {
        TestLevel.Load();
        float single = Peak("wait 0.1", "Jump");
        Assert.True(single > 2.5f);
        Assert.Equal(single, Peak("Jump", "wait 0.3", "Jump"), 1); // 无色：空中再跳无效
        // Crouching before the jump lowers the peak by more than 1.
        TestLevel.Do("Crouch", "wait 0.1");
        Assert.True(Peak("Jump") < single - 1);
        TestLevel.Do("Crouch 0");

        PlayerProcessManager.Instance.UnlockColor(SlimeColor.Blue);
        Level.Player.transform.position = Level.ColorSourceSpot(SlimeColor.Blue);
        TestLevel.Do("wait 0.1", "Using", "wait 0.6");
        Assert.Equal("Blue", Level.Player.nowWtColor);
        // With Blue, the jump made in the air raises the peak by more than 1.
        Assert.True(Peak("Jump", "wait 0.3", "Jump") > single + 1);
    }

    [Fact]
    public void HammerComboDamagesEnemyStepByStep()
    {
        TestLevel.Load();
        Player p = Level.Player;
        CharacterStats enemy = Level.Enemies[SlimeColor.Blue].characterStats;
        p.transform.position = new Vector3(7.5f, 0.5f, 0);
        TestLevel.Do("wait 0.1", "Fire", "wait 0.1");
        Assert.Equal("PlayerBasicAttackState", TestLevel.State);
        // The combo count rises with each Fire even after 0.3 s idle between swings. Damage is 10
        // × combo less defense 2, so 8 then 18.
        Assert.Equal(1, p.comboCounter);
        Assert.Equal(40 - (10 * 1 - 2), enemy.currentHealth);
        TestLevel.Do("wait 0.3");
        Assert.Equal("PlayerIdleState", TestLevel.State);
        TestLevel.Do("Fire", "wait 0.1");
        Assert.Equal(2, p.comboCounter);
        Assert.Equal(32 - (10 * 2 - 2), enemy.currentHealth);
        TestLevel.Do("wait 0.3");
        Assert.Equal("PlayerIdleState", TestLevel.State);
    }
}
