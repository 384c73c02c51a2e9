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
}
