/*
 * Walking: pushes the player sideways on each physics step, falls back to idle when input stops,
 * switches to running while run is held, and borrows idle's jump and fire handlers.
 */
using UnityEngine;

public class PlayerMoveState : PlayerState
{
    public PlayerMoveState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        player.rb.linearDamping = player.groundLinearDrag;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        //横向速度小于走路最大速度时持续施加移动的力
        if (Mathf.Abs(player.rb.linearVelocity.x) < player.maxMoveSpeed)
        {
            player.rb.AddForce(new Vector2(player.moveInput.x * player.moveForce, 0));
        }
    }

    public override void Update()
    {
        base.Update();
        //没有横向输入，切换为Idle
        if (player.moveInput.x == 0f)
        {
            stateMachine.ChangeState(player.idleState);
        }
        else if (player.isRunPressed)
        {
            stateMachine.ChangeState(player.runState);
        }
    }

    /// <summary>
    /// Only idle's handlers are shared, not its colour-change test, so a new colour waits until the
    /// player stops walking.
    /// </summary>
    public override void OnJumpPressed()
    {
        player.idleState.OnJumpPressed();
    }

    public override void OnFirePressed()
    {
        player.idleState.OnFirePressed();
    }
}
