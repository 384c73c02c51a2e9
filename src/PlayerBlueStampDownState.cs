/*
 * Landing blow of the blue stamp: it turns on the shared attack hitbox for the landing animation,
 * turns it off on exit, and returns to idle on the animation trigger.
 */
using UnityEngine;

public class PlayerBlueStampDownState : PlayerState
{
    public PlayerBlueStampDownState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        //下落越久伤害越高
        player.combat.normalAttackHitbox.SetupAttack(player.gameObject, player.combat.attackData, 1 + player.StampTimer);
        player.combat.normalAttackHitbox.gameObject.SetActive(true);
    }

    public override void Exit()
    {
        player.combat.normalAttackHitbox.gameObject.SetActive(false);
    }

    public override void AnimationTrigger()
    {
        stateMachine.ChangeState(player.idleState);
    }
}
