/*
 * Green shot: the animation always plays, but a bullet is spawned only when the shot cooldown has
 * run out, and then the cooldown restarts from SkillCD. The trigger returns to idle.
 */
using UnityEngine;

public class PlayerGreeShootingState : PlayerState
{
    public PlayerGreeShootingState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        //冷却结束时从发射点发射子弹
        if (player.combat._shoot_cd <= 0)
        {
            GameObject bullet = Object.Instantiate(player.combat.bulletPrefab, player.combat.firepoint.position, player.combat.firepoint.rotation);
            // The bullet is given its owner, the attack data and the firepoint's right vector as
            // its direction.
            bullet.GetComponent<Tama>().GetInfo(player.gameObject, player.combat.attackData, player.combat.firepoint.right);
            player.combat._shoot_cd = player.SkillCD;
        }
    }

    public override void AnimationTrigger()
    {
        stateMachine.ChangeState(player.idleState);
    }
}
