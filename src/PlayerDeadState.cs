/*
 * Death: stops the player, marks it dead, shows the death panel and freezes time. The isDead flag
 * keeps a hit stop that ends later from restarting time, and restart reloads the scene.
 */
using UnityEngine;

public class PlayerDeadState : PlayerState
{
    public PlayerDeadState(Player _player, PlayerStateMachine _stateMachine, string _animName) : base(_player, _stateMachine, _animName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        player.animator.CrossFade(player.nowWtColor + animName, 0.1f);
        player.rb.linearVelocity = Vector2.zero;
        player.isDead = true;
        //显示死亡画面并暂停游戏
        player.DeathScreenPanel.SetActive(true);
        Time.timeScale = 0;
    }

    public override void OnRestartPressed()
    {
        player.ReloadScene();
    }
}
