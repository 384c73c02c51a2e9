/*
 * Jump: an upward impulse with air drag, horizontal control while in the air, one optional double
 * jump, a blue stamp on fire, and a return to idle on landing.
 */
using UnityEngine;

public class PlayerJumpState : PlayerState
{
    public PlayerJumpState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    /// <summary>
    /// Reset on every entry, so each jump from the ground allows one more jump in the air.
    /// </summary>
    private bool canDoubleJump;//本次滞空是否还能二段跳
    private float airTimer;//起跳后的时间，防止刚起跳就判定落地

    public override void Enter()
    {
        base.Enter();
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        player.rb.linearDamping = player.airLinearDrag;
        player.rb.AddForce(Vector2.up * player.jumpForce, ForceMode2D.Impulse);
        canDoubleJump = true;
        airTimer = 0f;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        //空中控制
        if (Mathf.Abs(player.rb.linearVelocity.x) < player.maxMoveSpeed)
        {
            player.rb.AddForce(new Vector2(player.moveInput.x * player.moveForce, 0));
        }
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

    public override void OnJumpPressed()
    {
        //二段跳
        if (player.doubleJumpUnlocked && canDoubleJump)
        {
            canDoubleJump = false;
            // Zeroing the vertical speed first makes the double jump reach the same height whether
            // the player is rising or falling.
            player.rb.linearVelocity = new Vector2(player.rb.linearVelocity.x, 0);
            player.rb.AddForce(Vector2.up * player.jumpForce, ForceMode2D.Impulse);
        }
    }

    public override void OnFirePressed()
    {
        if (player.ColorSlot.nowColor.theColor == "Blue")
        {
            stateMachine.ChangeState(player.beforeStampingState);
        }
    }
}
