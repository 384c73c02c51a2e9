/*
 * Red charge: while fire is held, the charge time in player.timer grows and picks the stage
 * sprite. Releasing fire moves to the impact state, which reads the same timer, and exit clears
 * the sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerRedChargeState : PlayerState
{
    private List<Sprite> chargeSprites;//各蓄力阶段的图片

    public PlayerRedChargeState(Player _player, PlayerStateMachine _stateMachine, string _animName, List<Sprite> _chargeSprites) : base(_player, _stateMachine, _animName)
    {
        chargeSprites = _chargeSprites;
    }

    public override void Enter()
    {
        base.Enter();
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        player.timer = 0;
    }

    public override void Update()
    {
        base.Update();
        if (player.isFirePressed)
        {
            //蓄力计时，每0.5秒进入下一阶段
            player.timer += Time.deltaTime;
            if (chargeSprites.Count > 0)
            {
                // Stages change every 0.5 s and stop at the last sprite: with three sprites, 0.7 s
                // shows the second and 1.2 s or more shows the third.
                int stage = Mathf.Min(chargeSprites.Count - 1, (int)(player.timer / 0.5f));
                player.feedback.chargeEffectRenderer.sprite = chargeSprites[stage];
            }
        }
        else
        {
            //松开攻击键则冲击
            stateMachine.ChangeState(player.ImpactState);
        }
    }

    public override void Exit()
    {
        player.feedback.chargeEffectRenderer.sprite = null;
    }
}
