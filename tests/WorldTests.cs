/*
 * Drives a loaded level through scripted movement and use actions and checks world interactions:
 * teleport tiles, colour-matched tile clearing, the key, door and boss-wake sequence, and the
 * rollback after the player's death. Tests place the player by position or with TestLevel.Put, run
 * commands through TestLevel.Do, poll with TestLevel.Until, and assert on tilemaps, camera, boss
 * state and log text. Speech bubbles are read through the Bubbles helper.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Joins the text of every TextMeshPro in the scene, so a Contains check finds a bubble without
    /// knowing which object shows it.
    /// </summary>
    static string Bubbles() => string.Join("|", Object.FindObjectsOfType<TextMeshPro>().Select(t => t.text));

    [Fact]
    public void UsingOnTeleportTileMovesToItsDestination()
    {
        TestLevel.Load();
        // Stands inside the teleport tile's cell before using it.
        Level.Player.transform.position = new Vector3(23.5f, 0.5f, 0);
        TestLevel.Do("wait 0.1", "Using", "wait 0.1");
        Assert.Equal(Level.TeleportTarget.transform.position, Level.Player.transform.position);
        Assert.Contains("已传送到目标点 1", TestLevel.Log.ToString());
    }

    [Fact]
    public void UsingInM3ZoneClearsOnlyNearTilesOfPlayersColour()
    {
        TestLevel.Load();
        Level.ProcessManager.UnlockColor(SlimeColor.Blue);
        Level.Player.transform.position = Level.ColorSourceSpot(SlimeColor.Blue);
        TestLevel.Do("wait 0.1", "Using", "Using 0", "wait 0.6");
        Level.Player.transform.position = new Vector3(80.4f, 0.5f, 0);
        // From x 80.4, using and then moving left clears the blue tile at 79, one cell away,
        // leaving room to step in.
        TestLevel.Do("wait 0.1", "Using", "Move -1 0", "wait 0.4");
        Assert.Null(Level.Match3.GetTile(new Vector3Int(79, 0, 0)));    // 蓝，近
        Assert.NotNull(Level.Match3.GetTile(new Vector3Int(78, 1, 0))); // 蓝，半径外
        Assert.NotNull(Level.Match3.GetTile(new Vector3Int(79, 1, 0))); // 绿
        Assert.InRange(Level.Player.transform.position.x, 79.2f, 79.6f); // 走进空出的格子
    }

    [Fact]
    public void KeyOpensDoorWakesEnemiesLooksAtThemAndDoorGoesWhenTheyDie()
    {
        TestLevel.Load();
        Level.Player.transform.position = new Vector3(99.3f, 0.5f, 0);
        TestLevel.Do("wait 0.1", "Using", "Using 0", "wait 0.1");
        // Without the key, using the door only shows a bubble and the door tile stays.
        Assert.Contains("I need a key", Bubbles());
        Assert.NotNull(Level.DoorTiles.GetTile(new Vector3Int(100, 0, 0)));

        Level.Player.transform.position = new Vector3(94.5f, 0.5f, 0);
        // Walking right from 94.5 for 0.6 s passes over the key, which is then destroyed and shown
        // in the key UI.
        TestLevel.Do("wait 0.1", "Move 1 0", "wait 0.6", "Move 0 0", "wait 0.4");
        Assert.True(Level.Key == null);
        Assert.Contains(Level.KeyUI.GetComponentsInChildren<Image>(), i => i.sprite == Level.KeyData.keyIcon);
        Assert.Contains("yellow<color=black> Key", Bubbles());

        TestLevel.Do("Using", "wait 0.5");
        Assert.Null(Level.DoorTiles.GetTile(new Vector3Int(100, 3, 0)));
        Assert.True(Level.DoorEnemy.gameObject.activeSelf);
        // The boss has left its wait state, so opening the door also starts it.
        Assert.NotEqual("EnemyWaitState", Level.Boss.stateMachine.currentState.GetType().Name);
        // The camera pans to 106, then to 118 two seconds later, then returns to (0, 3, -10) after
        // two more, with input locked until the pan ends.
        Assert.Equal(106, Level.MainCamera.transform.position.x);
        Assert.True(Level.Player.IsInputLocked);
        TestLevel.Do("wait 2");
        Assert.Equal(118, Level.MainCamera.transform.position.x);
        TestLevel.Do("wait 2");
        Assert.Equal(new Vector3(0, 3, -10), Level.MainCamera.transform.position);
        Assert.False(Level.Player.IsInputLocked);

        // 999 damage kills the door enemy outright, and its death removes the door object.
        Level.DoorEnemy.characterStats.TakeDamage(999, new DamageInfo(Level.Player.gameObject, Level.DoorEnemy.gameObject, 999, 0, "Test"));
        TestLevel.Do("wait 0.1");
        Assert.False(Level.Door.gameObject.activeSelf);
    }

    [Fact]
    public void PlayersDeathPutsClearedTilesBackAndResetsTheStartedBoss()
    {
        TestLevel.Load();
        var map = Level.Match3;
        var boss = Level.Boss;
        var start = boss.transform.position;
        var green = map.GetTile(new Vector3Int(78, 0, 0));
        TestLevel.Put(112);
        // Waits for the boss fight loop to begin, so the reset below applies to a boss that has
        // started.
        TestLevel.Until(() => TestLevel.Log.ToString().Contains("BOSS战斗循环开始"));
        boss.characterStats.currentHealth = 50;
        // Clears green tiles around (79, 1) and disables the collider: state that the player's
        // death must undo.
        map.GetComponent<TileInteractionManager>().DestroyTilesInRadius(new Vector3(79, 1, 0), 2, "Green");
        map.GetComponent<TilemapCollider2D>().enabled = false;
        Assert.Null(map.GetTile(new Vector3Int(78, 0, 0)));

        Level.Player.stats.currentHealth = 5; // 走到蓝色敌人面前被打死
        TestLevel.Put(7.6f);
        TestLevel.Until(() => Level.Player.isDead);
        Assert.Same(green, map.GetTile(new Vector3Int(78, 0, 0)));
        // Counts filled cells within the map bounds: four tiles after the restore.
        Assert.Equal(4, map.cellBounds.allPositionsWithin.Count(map.HasTile));
        Assert.True(map.GetComponent<TilemapCollider2D>().enabled);
        TestLevel.Do("wait 1");
        // One second after the death the boss is waiting again at its start with 200 health,
        // although it was set to 50 earlier.
        Assert.IsType<EnemyWaitState>(boss.stateMachine.currentState);
        Assert.Equal(start, boss.transform.position);
        Assert.Equal(200, boss.characterStats.currentHealth);
    }
}
