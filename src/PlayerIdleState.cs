/*
 * Standing state and hub for the other states: each frame it first checks for a colour change and
 * then for horizontal input, and the move state reuses its jump and fire handlers.
 */
using UnityEngine;

public class PlayerIdleState : PlayerState
{
    public PlayerIdleState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        player.rb.linearDamping = player.groundLinearDrag;
    }

    public override void Update()
    {
        base.Update();
        //颜色槽的颜色变了，进入变身
        if (player.ColorSlot.nowColor.theColor != player.colorChangeState.BeforeColor)
        {
            stateMachine.ChangeState(player.colorChangeState);
        }
        //有横向输入时，按住跑步键则跑，否则走
        else if (player.moveInput.x != 0f)
        {
            if (player.isRunPressed)
            {
                stateMachine.ChangeState(player.runState);
            }
            else
            {
                stateMachine.ChangeState(player.moveState);
            }
        }
    }

    public override void OnJumpPressed()
    {
        if (player.groundChecker.IsGrounded)
        {
            stateMachine.ChangeState(player.jumpState);
        }
    }

    public override void OnFirePressed()
    {
        // Fire depends on the colour name: Red charges and Yellow parries. Anything else,
        // including an empty colour, does what the run state does on fire.
        if (player.ColorSlot.nowColor.theColor == "Red")
        {
            stateMachine.ChangeState(player.beforeChargingState);
        }
        else if (player.ColorSlot.nowColor.theColor == "Yellow")
        {
            stateMachine.ChangeState(player.ParryState);
        }
        else
        {
            player.runState.OnFirePressed();//其余颜色与跑步时相同
        }
    }
}
