/*
 * Death state. On entry it unlocks the enemy's color through PlayerProcessManager, halts combat
 * and its coroutines, and disables the main collider. It then launches the body with a random
 * impulse, starts the death spin, and schedules the GameObject for destruction.
 */
using UnityEngine;
public class EnemyDead : EnemyState
{
    public EnemyDead(Enemy _enemy, EnemyStateMachine _stateMachine, string _animName) : base(_enemy, _stateMachine, _animName)
    {

    }

    public override void Enter(object data = null)
    {
        base.Enter();
        PlayerProcessManager.Instance.UnlockColor(enemy.color);
        enemy.enemyCombat.StopCombat();
        enemy.enemyCombat.StopAllCoroutines();
        enemy.animator.Play(animName);

        Debug.Log(enemy.gameObject.name + " 进入死亡状态。");
        // With the main collider off, the body falls freely while gravity acts.
        enemy.mainCollider2d.enabled = false;

        // 物理弹飞机制
        enemy.rb2d.bodyType = RigidbodyType2D.Dynamic; // 确保是动态物理
        enemy.rb2d.gravityScale = 1f; // 确保重力生效

        // For example, with the defaults the jump is a value between 5 and 10. The lateral push is
        // a value between 3 and 7, with a random sign.
        float randomJumpForce = Random.Range(enemy.enemyData.minJumpForce, enemy.enemyData.maxJumpForce);
        float randomLateralForce = Random.Range(enemy.enemyData.minLateralForce, enemy.enemyData.maxLateralForce) * (Random.value > 0.5f ? 1 : -1);

        // An impulse changes velocity at once, so a push of (−4, 8) sends the body up and to the
        // left.
        enemy.rb2d.AddForce(new Vector2(randomLateralForce, randomJumpForce), ForceMode2D.Impulse);
        enemy.StartCoroutine(enemy.SpinAfterDeath());

        // Destroy is delayed by lifetimeAfterDeath seconds (4 by default), which also ends the
        // SpinAfterDeath coroutine.
        Object.Destroy(enemy.gameObject, enemy.enemyData.lifetimeAfterDeath);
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
