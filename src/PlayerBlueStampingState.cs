/*
 * Stamp fall: a downward impulse on entry, then the fall time is counted in the player's
 * StampTimer, which the stamp-down state reads for its damage.
 */
using UnityEngine;

public class PlayerBlueStampingState : PlayerState
{
    public PlayerBlueStampingState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        player.StampTimer = 0;
        player.rb.AddForce(Vector2.down * player.stampingForce, ForceMode2D.Impulse);
    }

    public override void Update()
    {
        base.Update();
        //记录下落时间，着地切换为StampDown
        player.StampTimer += Time.deltaTime;
        // Unlike the jump and spring states, there is no delay before this test, so entering while
        // on the ground ends the fall at once.
        if (player.groundChecker.IsGrounded)
        {
            stateMachine.ChangeState(player.StampDownState);
        }
    }
}
