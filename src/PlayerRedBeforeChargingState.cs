using UnityEngine;

public class PlayerRedBeforeChargingState : PlayerState
{
    public PlayerRedBeforeChargingState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        //冷却中则直接回到Idle
        if (player.combat._charge_cd > 0)
        {
            stateMachine.ChangeState(player.idleState);
            return;
        }
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
    }

    public override void AnimationTrigger()
    {
        //仍按住攻击键则开始蓄力
        if (player.isFirePressed)
        {
            stateMachine.ChangeState(player.ChargeState);
        }
        else
        {
            stateMachine.ChangeState(player.idleState);
        }
    }
}
