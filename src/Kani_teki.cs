/*
 * A patrolling enemy with its own health. It moves back and forth between APos and BPos, shows a
 * health bar once damaged, flashes on hits, and on death is flung by a random impulse, spun and
 * destroyed. FixedUpdate moves it toward currentTarget and schedules moveSwitch a second after it
 * arrives nearby. TakeDamage lowers health and schedules Die, and Die hands the body to physics
 * and starts SpinAfterDeath. Health at or below zero stops both the patrol and further damage.
 */
using UnityEngine;
using UnityEngine.UIElements;
using System.Collections;


public class Kani_teki : MonoBehaviour
{
    /// <summary>
    /// Start copies this into maxHealth, so the inspector value sets both.
    /// </summary>
    public float health = 50f;
    private SpriteRenderer rd;
    public float maxHealth;
    public Color originColor;
    public Vector3 originScale;
    public Transform ts;
    public GameObject HPbar;
    public float PartrolSpeed;
    public float StartWaitTime;
    public float WaitTime;
    public Transform movePos;
    public Transform APos;
    public Transform BPos;
    private Transform currentTarget;
    private bool nowIsGoToA = true;
    private Rigidbody2D rb2d;
    private Collider2D mainCollider2d;

    [Header("死亡飞行效果参数")]
    [Tooltip("最小向上冲击力")]
    public float minJumpForce = 5f;
    [Tooltip("最大向上冲击力")]
    public float maxJumpForce = 10f;
    [Tooltip("最小侧向冲击力")]
    public float minLateralForce = 3f;
    [Tooltip("最大侧向冲击力")]
    public float maxLateralForce = 7f;
    [Tooltip("飞出后多少秒销毁物体")]
    public float lifetimeAfterDeath = 4f;

    [Header("死亡旋转参数 (Transform)")]
    [Tooltip("死亡后每秒旋转的角度")]
    public float rotationSpeed = 360f;

    public void Start()
    {
        WaitTime = StartWaitTime;
        currentTarget = APos;
        maxHealth = health;
    }

    public void Awake()
    {
        // Awake runs before Start and reads HPbar here, so HPbar has to be assigned in the
        // inspector.
        rd = GetComponent<SpriteRenderer>();
        ts = GetComponent<Transform>();
        rb2d = GetComponent<Rigidbody2D>();
        mainCollider2d = GetComponent<Collider2D>();
        HPbar.gameObject.SetActive(false);
        originColor = rd.color;
        originScale = ts.localScale;
    }

    public void FixedUpdate()
    {
        // The bar appears once health differs from its starting value and is still positive.
        // TakeDamage hides it again on death.
        if (health != maxHealth && health > 0)
        {
            HPbar.gameObject.SetActive(true);
        }
        if (APos == null || BPos == null || health <= 0)
        {
            return;
        }
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so PartrolSpeed is in units per
        // second.
        transform.position = Vector2.MoveTowards(transform.position, currentTarget.position, PartrolSpeed * Time.deltaTime);
        // Only the x distance is checked, with a tolerance of 1 unit. The IsInvoking guard stops
        // repeat scheduling while the enemy lingers in range, so the target flips once, one second
        // later.
        if (Mathf.Abs(transform.position.x - currentTarget.position.x) <= 1f && !IsInvoking("moveSwitch"))
        {
            Invoke("moveSwitch", 1f);
        }
    }

    public void TakeDamage(float damageAmount, float bonus, float DieDelay)
    {
        if (health <= 0)
        {
            return;
        }
        // The bonus adds straight to the damage. For example, 10 damage with a bonus of 5 takes
        // health from 50 to 35.
        health -= (damageAmount + bonus);
        // Stopping all coroutines restarts the flash cleanly on rapid hits. It cannot cut
        // SpinAfterDeath, because a dead enemy returns early above.
        StopAllCoroutines();
        StartCoroutine(HitFlashCoroutine(0.1f));
        Debug.Log($"{gameObject.name} 受到了 {damageAmount}+{bonus} 点伤害，剩余血量: {health}");
        if (health <= 0)
        {
            HPbar.gameObject.SetActive(false);
            // Die runs after DieDelay seconds. Until then, health at or below zero already blocks
            // damage and patrol.
            Invoke("Die", DieDelay);
        }
    }

    private void Die()
    {
        Debug.Log($"{gameObject.name} 死亡了!");
        health = -1;
        if (rb2d != null)
        {
            rb2d.bodyType = RigidbodyType2D.Dynamic;
            rb2d.gravityScale = 1f;
            if (mainCollider2d != null)
            {
                mainCollider2d.enabled = false;
            }
            float jumpForce = Random.Range(minJumpForce, maxJumpForce);
            // The sideways sign is random: a magnitude of 4 with Random.value 0.3 gives -4, a push
            // to the left.
            float lateralForce = Random.Range(minLateralForce, maxLateralForce) * (Random.value > 0.5f ? 1 : -1);
            Vector2 forceToApply = new Vector2(lateralForce, jumpForce);
            rb2d.AddForce(forceToApply, ForceMode2D.Impulse);
        }
        StartCoroutine(SpinAfterDeath());
        // The delayed Destroy also ends the endless spin coroutine.
        Destroy(gameObject, lifetimeAfterDeath);
    }

    private IEnumerator SpinAfterDeath()
    {
        float rotationDirection = Random.value > 0.5f ? 1f : -1f;
        while (true)
        {
            transform.Rotate(Vector3.forward, rotationSpeed * rotationDirection * Time.deltaTime);
            yield return null;
        }
    }

    private IEnumerator HitFlashCoroutine(float time)
    {
        rd.color = Color.white;
        ts.localScale = originScale * 1.03f;
        yield return new WaitForSeconds(time);
        rd.color = originColor;
        ts.localScale = originScale;
    }

    /// <summary>
    /// Any target other than APos switches back to APos.
    /// </summary>
    private void moveSwitch()
    {
        if (currentTarget == APos)
        {
            currentTarget = BPos;
        }
        else
        {
            currentTarget = APos;
        }
    }
}
