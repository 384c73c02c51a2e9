/*
 * Yellow parry, entered from idle on fire. While the parry cooldown runs it refuses and returns to
 * idle; otherwise it raises isParrying, opens a 0.2 s perfect window and restarts the cooldown
 * from SkillCD.
 */
using UnityEngine;

public class PlayerParryState : PlayerState
{
    public bool isPerfectWindow;//精准格挡窗口
    private float windowTimer;

    public PlayerParryState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        //冷却中则直接回到Idle
        if (player.combat._parry_cd > 0)
        {
            // Base Enter has already run at this point, but the animation is skipped and the parry
            // flags stay false.
            stateMachine.ChangeState(player.idleState);
            return;
        }
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        player.isParrying = true;
        isPerfectWindow = true;
        windowTimer = 0f;
        player.combat._parry_cd = player.SkillCD;
    }

    public override void Update()
    {
        base.Update();
        //0.2秒后关闭精准窗口
        windowTimer += Time.deltaTime;
        if (windowTimer >= 0.2f)
        {
            isPerfectWindow = false;
        }
    }

    public override void Exit()
    {
        player.isParrying = false;
        isPerfectWindow = false;
    }

    public override void OnFirePressed()
    {
        // Fire during the parry turns it into a counter, and Exit then clears both parry flags.
        stateMachine.ChangeState(player.CounterState);
    }

    public override void AnimationTrigger()
    {
        stateMachine.ChangeState(player.idleState);
    }
}
