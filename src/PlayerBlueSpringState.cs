/*
 * Blue spring jump: an upward impulse with air drag. After it the player returns to idle on
 * landing or, on fire, moves to the pre-stamp hover.
 */
using UnityEngine;

public class PlayerBlueSpringState : PlayerState
{
    public PlayerBlueSpringState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    private float airTimer;//弹起后的时间，防止刚弹起就判定落地

    public override void Enter()
    {
        base.Enter();
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        player.rb.linearDamping = player.airLinearDrag;
        player.rb.AddForce(Vector2.up * player.springForce, ForceMode2D.Impulse);
        airTimer = 0f;
    }

    public override void Update()
    {
        base.Update();
        airTimer += Time.deltaTime;
        //着地且不再上升，切换为Idle
        if (airTimer > 0.1f && player.groundChecker.IsGrounded && player.rb.linearVelocity.y <= 0.01f)
        {
            stateMachine.ChangeState(player.idleState);
        }
    }

    public override void OnFirePressed()
    {
        stateMachine.ChangeState(player.beforeStampingState);
    }
}
