/*
 * Counter attack, reached from the parry by pressing fire: it raises isCountering and enables the
 * attack hitbox for the length of the animation, and exit clears both before idle takes over.
 */
using UnityEngine;

public class PlayerCounterState : PlayerState
{
    public PlayerCounterState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        player.isCountering = true;
        // Unlike the other attacks, no multiplier is passed.
        player.combat.normalAttackHitbox.SetupAttack(player.gameObject, player.combat.attackData);
        player.combat.normalAttackHitbox.gameObject.SetActive(true);
    }

    public override void Exit()
    {
        player.isCountering = false;
        player.combat.normalAttackHitbox.gameObject.SetActive(false);
    }

    public override void AnimationTrigger()
    {
        stateMachine.ChangeState(player.idleState);
    }
}
