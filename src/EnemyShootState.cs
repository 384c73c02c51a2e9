/*
 * A state that, on entry, cross-fades the enemy's animator to its stored animation name with zero
 * fade time. Its other overrides only call the base class.
 */
using UnityEngine;

public class EnemyShootState : EnemyState
{
    public EnemyShootState(Enemy _enemy, EnemyStateMachine _stateMachine, string _animName) : base(_enemy, _stateMachine, _animName) { }
    /// <summary>
    /// Overwrites the name that Enter uses, so the change takes effect on the next entry.
    /// </summary>
    public void GetAnim(string _animName)
    {
        animName = _animName;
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
