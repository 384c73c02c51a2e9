/*
 * Purple hook: fires the hook on entry, then each frame copies the hook's pulling state into
 * isHookActive and returns to idle as soon as it is false; exit clears the flag.
 */
using UnityEngine;

public class PlayerPurpleWireState : PlayerState
{
    public PlayerPurpleWireState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        player.combat.hook.FireHook();
    }

    public override void Update()
    {
        base.Update();
        //钩锁飞行或拉拽中；没勾到或结束时切换为Idle
        player.isHookActive = player.combat.hook.getisPulling();
        if (!player.isHookActive)
        {
            stateMachine.ChangeState(player.idleState);
        }
    }

    public override void Exit()
    {
        player.isHookActive = false;
    }
}
