/*
 * Plays one hit of the basic attack combo. Entering picks a clip from the current color, the
 * animation name and the next combo step, counts the hit, starts the attack and shows the hitbox.
 * The animation event returns the player to idle, and Exit hides the hitbox.
 */
using UnityEngine;

public class PlayerBasicAttackState : PlayerState
{
    public PlayerBasicAttackState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        // Example: with comboCounter 0 and animName Attack, the clip is the color name followed by
        // Attack1; the increment below makes the next entry use Attack2.
        string targetAnim = player.nowWtColor + animName + (player.comboCounter + 1);
        // animName来自于基类（PlayerState）


        //プレイヤーのアニメーター変更
        player.animator.CrossFade(targetAnim, 0);

        player.IncrementCombo();
        player.combat.PerformNormalAttack();

        player.combat.normalAttackHitbox.gameObject.SetActive(true);
        // A zero window leaves the combo timer inactive, so this call starts no reset countdown.
        player.StartComboWindow(0f);
    }

    public override void Exit()
    {
        player.combat.normalAttackHitbox.gameObject.SetActive(false);
    }

    public override void Update()
    {
        player.combat.PerformNormalAttack();
    }

    public override void AnimationTrigger()
    {
        stateMachine.ChangeState(player.idleState);
    }

    public override void FixedUpdate()
    {
    }
}
