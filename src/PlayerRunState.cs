/*
 * Run state of the player state machine. It plays the run animation with the color prefix, pushes
 * the body sideways harder than the base move force, and hands off to idle, move, jump or an
 * action state, depending on input and the current slot color.
 */
using UnityEngine;

public class PlayerRunState : PlayerState
{
    public PlayerRunState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        // The animation state name is the current color prefix joined to animName, cross-faded
        // over 0.1 seconds.
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        player.rb.linearDamping = player.groundLinearDrag;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        //当横向速度小于跑动最大速度时持续给角色施加跑动的力
        if (Mathf.Abs(player.rb.linearVelocity.x) < player.maxRunSpeed)
        {
            // Force is added only while speed is below maxRunSpeed, so thrust stops at the cap.
            // Example: moveInput.x of 1 and moveForce of 10 give 15 units of force per physics
            // step.
            player.rb.AddForce(new Vector2(player.moveInput.x * player.moveForce*1.5f, 0));
        }
    }

    public override void Update()
    {
        base.Update();
        //当移动产生瞬时速度的方向索引为0，切换为Idle
        if (player.moveInput.x == 0f)
        {
            stateMachine.ChangeState(player.idleState);
        }
        else if (!player.isRunPressed)
        {
            // Still moving but no longer holding run: the player drops to the move state instead
            // of idle.
            stateMachine.ChangeState(player.moveState);
        }
    }

    public override void OnJumpPressed()//重写基类的OnJumpPressed
    {
        if (player.groundChecker.IsGrounded)
        {
            stateMachine.ChangeState(player.jumpState);
        }
    }

    public override void OnFirePressed()
    {
        if(player.ColorSlot.nowColor.theColor == "Green")
        {
            stateMachine.ChangeState(player.ShootingState);
        }
        if(player.ColorSlot.nowColor.theColor == "Purple")
        {
            stateMachine.ChangeState(player.WireState);
        }
        if(player.ColorSlot.nowColor.theColor == "") 
        {
            if (player.comboWindowTimer == 0)//没在连击窗口裡就归零连击
            {
                if (player.comboCounter >= 3)
                {
                    player.ResetCombo();
                }
                stateMachine.ChangeState(player.atkState);
            }
            else
            {
                player.ResetCombo();   
                stateMachine.ChangeState(player.atkState);
            }
        }
        if(player.ColorSlot.nowColor.theColor == "Blue")
        {
            stateMachine.ChangeState(player.springState);   
        }
        

    }
    
}
