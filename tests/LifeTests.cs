/*
 * Covers the player's death and respawn in the sample level. An enemy hit flashes the player and
 * reduces health by defense. Death pauses time and locks input, and Restart replaces the player
 * while keeping unlocked colours and keys. A dead-zone death respawns the player at the last save
 * point passed.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class LifeTests
{
    [Fact]
    public void EnemyHitsFlashKillAndRestartKeepsProgress()
    {
        TestLevel.Load();
        Player p = Level.Player;
        Material original = p.rd.sharedMaterial;
        p.stats.defense = 3;
        p.transform.position = new Vector3(7.4f, 0.5f, 0);
        TestLevel.Until(() => p.stats.currentHealth != 100, 6);
        // Defense 3 is set before standing by the blue enemy, so its 10-point hit costs 7.
        Assert.Equal(100 - (10 - 3), p.stats.currentHealth);
        Assert.Same(p.OnHitFx, p.rd.sharedMaterial);
        TestLevel.Do("wait 0.2");
        // The hit swaps in OnHitFx, and the original material returns within 0.2 s.
        Assert.Same(original, p.rd.sharedMaterial);

        PlayerProcessManager.Instance.UnlockColor(SlimeColor.Blue);
        PlayerProcessManager.Instance.CollectKey(Level.KeyData);
        // At 5 health the next enemy hit is fatal.
        p.stats.currentHealth = 5;
        TestLevel.Until(() => p.isDead, 6);
        Assert.Equal("PlayerDeadState", TestLevel.State);
        Assert.True(Level.DeathScreen.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Vector3 at = p.transform.position;
        // Input during death is ignored: the state holds and the player does not move.
        TestLevel.Do("Move 1 0", "Jump", "Fire", "wait 0.5");
        Assert.Equal("PlayerDeadState", TestLevel.State);
        Assert.Equal(at, p.transform.position);

        TestLevel.Do("Restart", "wait 0.1");
        // Restart destroys the old player. The new one has time scale 1, full health, and the
        // colour and key collected before death.
        Assert.True(p == null);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("PlayerIdleState", TestLevel.State);
        Assert.Equal(100, Level.Player.stats.currentHealth);
        Assert.True(PlayerProcessManager.Instance.IsColorUnlocked(SlimeColor.Blue));
        Assert.True(PlayerProcessManager.Instance.HasKey(Level.KeyData));
        PlayerProcessManager.Instance.UnlockColor(SlimeColor.Red);
        // A colour unlocked after the restart appears in the new player's label.
        Assert.Contains(Level.Player.GetComponentsInChildren<TextMeshPro>(), t => t.text.Contains("Red"));
    }

    [Fact]
    public void DeadZoneDeathRespawnsAtLastSavePoint()
    {
        TestLevel.Load();
        Player p = Level.Player;
        p.transform.position = new Vector3(25, 0.5f, 0);
        TestLevel.Do("Move 1 0", "wait 0.4", "Move 0 0", "wait 0.5");
        Assert.Contains("SavePoint1", TestLevel.Log.ToString());
        // x = −5 lies in the dead zone.
        p.transform.position = new Vector3(-5, 0.5f, 0);
        TestLevel.Do("wait 0.5");
        Assert.Equal("PlayerDeadState", TestLevel.State);
        TestLevel.Do("Restart", "wait 0.1");
        Assert.Equal(Level.SavePoint.transform.position.x, Level.Player.transform.position.x, 1);
    }
}
