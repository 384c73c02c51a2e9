/*
 * Hover before a blue stamp: velocity and gravity are zeroed on entry and gravity is restored on
 * exit. The state lasts until the animation's trigger moves on to the stamping fall.
 */
using UnityEngine;

public class PlayerBlueBeforeStampingState : PlayerState
{
    public PlayerBlueBeforeStampingState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        //悬停在空中
        player.rb.linearVelocity = Vector2.zero;
        player.rb.gravityScale = 0;
    }

    public override void Exit()
    {
        player.rb.gravityScale = player.originalGravityScale;
    }

    public override void AnimationTrigger()
    {
        stateMachine.ChangeState(player.stampingState);
    }
}
