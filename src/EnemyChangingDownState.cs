/*
 * Changing-down state: plays its animation through a zero-length crossfade on entry. Its animation
 * name can be replaced at runtime.
 */
using UnityEngine;

public class EnemyChangingDownState : EnemyState
{
    public EnemyChangingDownState(Enemy _enemy, EnemyStateMachine _stateMachine, string _animName) : base(_enemy, _stateMachine, _animName)
    {

    }

    /// <summary>
    /// Called by SwapEnemyData so that the next Enter plays the new mode's animation.
    /// </summary>
    public void GetAnim(string new_animName)
    {
        animName = new_animName;
    }
    public override void Enter(object data = null)
    {
        base.Enter(data);
        enemy.animator.CrossFade(animName, 0f);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void Update()
    {
        base.Update();
    }
}
