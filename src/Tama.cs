/*
 * Projectile that either flies straight or homes on a target, and deals damage through
 * GameDamageManager when it hits the opposing side. InitializeHoming launches it along its current
 * facing and turns homing on after a short delay. GetInfo sets up a straight flight, and Reflect
 * hands the shot to a new attacker and reverses it. Walls and ground destroy it.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(Collider2D))]
public class Tama : MonoBehaviour
{
    private Rigidbody2D rb;
    private Transform target;
    private Vector2 initialFlyDirection; // 初始的飞行方向

    private AttackData attackData;
    private GameObject attacker;

    public float speed = 8f;
    public float turnSpeed = 360f;
    public float fadeTime;
    private float homingActivationDelay = 0.2f;

    private bool isHomingActive = false;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        rb.gravityScale = 0; // 宠物弹通常不受重力影响
        // Forced to be a trigger, so hits arrive in OnTriggerEnter2D without any physical
        // collision.
        GetComponent<Collider2D>().isTrigger = true;
    }

    public void InitializeHoming(Transform targetToChase, AttackData data, GameObject owner)
    {
        this.target = targetToChase;
        this.attackData = data;
        this.attacker = owner;

        this.initialFlyDirection = transform.right;

        StartCoroutine(ActivateHomingAfterDelay());
    }

    private IEnumerator ActivateHomingAfterDelay()
    {
        yield return new WaitForSeconds(homingActivationDelay);
        isHomingActive = true;
    }

    private void FixedUpdate()
    {
        // Without a target (a straight shot, a reflected shot or a destroyed target) it keeps
        // flying in the stored direction.
        if (target == null)
        {
            rb.linearVelocity = initialFlyDirection * speed;
            return;
        }

        Vector2 directionToTarget = (target.position - transform.position).normalized;

        float targetAngle = Mathf.Atan2(directionToTarget.y, directionToTarget.x) * Mathf.Rad2Deg;

        // Turns at most turnSpeed degrees per second; at 360 with a 0.02-second physics step, that
        // is 7.2 degrees per step.
        float currentAngle = Mathf.MoveTowardsAngle(transform.eulerAngles.z, targetAngle, turnSpeed * Time.fixedDeltaTime);
        
        transform.rotation = Quaternion.Euler(0, 0, currentAngle);


        // Before the delay ends the sprite already turns, but velocity stays on the launch
        // direction.
        if (isHomingActive)
        {
            rb.linearVelocity = transform.right * speed;
        }
        else
        {
            rb.linearVelocity = initialFlyDirection * speed; // 保持初始方向
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // 检查是否获取了必要信息
        if (attackData == null || attacker == null)
        {
            // A destroyed attacker also compares equal to null, so a shot whose owner is gone
            // vanishes on its first contact.
            Destroy(gameObject); // 如果没有必要信息，直接销毁
            return; // 立即退出，防止后续代码出错
        }

        // 检查友军伤害
        if (other.CompareTag("Player") && attacker.CompareTag("Player"))
        {
            return;
        }
        if (other.CompareTag("Enemy") && attacker.CompareTag("Enemy"))
        {
            return;
        }

        // 尝试处理伤害(过滤碰撞体)
        if (other.CompareTag("Enemy") && attacker.CompareTag("Player"))
        {
            // 确保目标确实拥有CharacterStats组件
            if (other.GetComponent<CharacterStats>() != null)
            {
                // Player shots damage only Enemy-tagged objects that have CharacterStats; hitting
                // one without it leaves the shot flying.
                DamageInfo info = new DamageInfo(attacker, other.gameObject, attackData);
                GameDamageManager.Instance.ProcessDamage(info);
                Destroy(gameObject); 
            }
        }
        else if (other.CompareTag("Player") && attacker.CompareTag("Enemy"))
        {
            if (other.GetComponent<PlayerStats>() != null)
            {
                DamageInfo info = new DamageInfo(attacker, other.gameObject, attackData);
                GameDamageManager.Instance.ProcessDamage(info);
                Destroy(gameObject);
            }
        }

        if (other.CompareTag("Wall") || other.CompareTag("Ground"))
        {
            Destroy(gameObject);
        }
    }

    public void GetInfo(GameObject _attacker, AttackData _attackData, Vector2 _flyingDirection)
    {
        this.attacker = _attacker;
        this.attackData = _attackData;
        this.initialFlyDirection = _flyingDirection.normalized; // 存储标准化的方向
        this.target = null;
    }

    public void Reflect(GameObject newAttacker)
    {
        // Ownership moves to the reflector, so the friendly-fire checks now treat the original
        // shooter as the opposing side.
        this.attacker = newAttacker;
        this.target = null; // 不再追踪原目标（弹反者）
        // 简单的反射是直接把方向取反
        this.initialFlyDirection = -this.initialFlyDirection; // 反转初始方向
        // Example: a speed of 8 becomes 9.6 after one reflect and keeps growing with repeated
        // reflects.
        this.speed *= 1.2f; // 弹反后速度变快
    }
}
