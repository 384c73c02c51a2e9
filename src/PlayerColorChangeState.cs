/*
 * Idle enters this state whenever the slot's colour differs from BeforeColor; recording the colour
 * at the animation trigger is what stops idle from entering it again.
 */
using UnityEngine;

public class PlayerColorChangeState : PlayerState
{
    public string BeforeColor;//变身前的颜色

    public PlayerColorChangeState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
    }

    public override void AnimationTrigger()
    {
        //变身动画结束：记录新颜色，更新技能冷却
        BeforeColor = player.ColorSlot.nowColor.theColor;
        player.SkillCD = player.ColorSlot.nowColor.CD;
        stateMachine.ChangeState(player.idleState);
    }
}
