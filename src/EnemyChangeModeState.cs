/*
 * Mode-change state: entering snaps the animator to its animation with a zero-length crossfade and
 * then immediately replaces enemyData with a random other mode through Enemy.ChangeToRandomMode.
 * The other overrides only call the base class.
 */
using UnityEngine;

public class EnemyChangeModeState : EnemyState
{
    public EnemyChangeModeState(Enemy _enemy, EnemyStateMachine _stateMachine, string _animName) : base(_enemy, _stateMachine, _animName)
    {

    }

    public override void Enter(object data = null)
    {
        base.Enter(data);
        // Runs before the swap, so the animation name comes from the data that was active when the
        // state was built in Awake.
        enemy.animator.CrossFade(animName, 0f);
        enemy.ChangeToRandomMode();
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void OnAnimationFinished()
    {
        base.OnAnimationFinished();
    }

    public override void Update()
    {
        base.Update();
    }
}
