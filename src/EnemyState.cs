/*
 * Base class for enemy states. It holds the owning enemy, its state machine and an animation name,
 * and offers empty virtual hooks for subclasses to override.
 */
using UnityEngine;

public class EnemyState
{
    protected EnemyStateMachine stateMachine;
    protected Enemy enemy;
    protected string animName;

    public EnemyState(Enemy _enemy, EnemyStateMachine _stateMachine, string _animName)
    {
        enemy = _enemy;
        stateMachine = _stateMachine;
        animName = _animName;
    }

    /// <summary>
    /// EnemyStateMachine calls Enter with no argument, so data is null there.
    /// </summary>
    public virtual void Enter(object data = null) { }
    public virtual void Update() { }
    public virtual void FixedUpdate() { }
    public virtual void Exit() { }
    /// <summary>
    /// 供动画事件回调 专用于一次性动作结束
    /// </summary>
    public virtual void OnAnimationFinished() { }
}
