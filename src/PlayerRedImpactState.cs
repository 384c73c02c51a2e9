/*
 * Red impact: a sideways impulse in the facing direction plus the attack hitbox for the length of
 * the animation. The charge cooldown starts here, not when charging began.
 */
using UnityEngine;

public class PlayerRedImpactState : PlayerState
{
    public PlayerRedImpactState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        //向面朝方向冲刺
        player.rb.AddForce(new Vector2(player.isFacingRight ? player.ImpactForce : -player.ImpactForce, 0), ForceMode2D.Impulse);
        //蓄力越久伤害越高
        player.combat.normalAttackHitbox.SetupAttack(player.gameObject, player.combat.attackData, 1 + player.timer);
        player.combat.normalAttackHitbox.gameObject.SetActive(true);
        player.combat._charge_cd = player.SkillCD;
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
