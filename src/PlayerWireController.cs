/*
 * Grappling hook that works in two phases. FireHook raycasts along the fire point's right axis. On
 * a hit it stores either the enemy's transform or the hit point and starts a short hooking phase,
 * drawn as a wavy rope that grows toward the target. When Update runs the timer out, pulling
 * begins: FixedUpdate drives the body's velocity toward the target, and LateUpdate draws a
 * straight rope and checks whether it is blocked. StopPull clears all state, and reaching an enemy
 * triggers a hook attack.
 */
using UnityEngine;
public class PlayerWireController : MonoBehaviour
{
    private Player player;
    private Rigidbody2D rb;
    private void Awake()
    {
        player = GetComponentInParent<Player>();
        rb = GetComponentInParent<Rigidbody2D>();
        lineRenderer.enabled = false;
        lineRenderer.positionCount = ropeResolution;
    }

    [Header("绳索波浪效果参数")]
    public float waveAmplitudeMax = 0.3f; // 绳索摆动的最大幅度（世界单位）
    public float waveFrequency = 5f;       // 绳索波浪的频率（Sin函数的步长）
    public float waveScrollSpeed = 10f;    // 绳索波浪滚动的速度

    [Header("钩锁参数")]
    public float maxDistance = 20f;
    public float pullSpeed = 20f;
    public float arrivalThreshold = 2f;

    [Header("绳索视觉参数")]
    [Range(10, 40)] // 建议波浪效果至少需要10个点来显示平滑
    public int ropeResolution = 25;
    public float hookTravelTime = 0.15f;

    [Header("组件引用")]
    public Transform firePoint;
    public LineRenderer lineRenderer;
    public AnimationCurve waveShapeCurve;

    public LayerMask grappleLayer;

    private bool isHooking = false;
    private bool isPulling = false;
    /// <summary>
    /// Vector2.zero marks that no static latch point is set; the rope and pull code both test
    /// against it.
    /// </summary>
    private Vector2 latchPoint;
    private Transform hookedTargetTransform;
    private Collider2D hookedCollider;
    private float hookTimer;

    /// <summary>
    /// _end counts the seconds spent pulling (added in UpdateRopeVisuals), and _start stays 0, so
    /// their difference is the pull time.
    /// </summary>
    private float _start = 0;
    private float _end = 0;

    void Update()
    {
        if (isHooking)
        {
            hookTimer -= Time.deltaTime;
            if (hookTimer <= 0f)
            {
                isHooking = false;
                isPulling = true;
            }
        }
    }

    void LateUpdate()
    {
        if (isHooking || isPulling)
        {
            UpdateRopeVisuals();
            if (isPulling)
            {
                CheckRopeBreakage();
            }
        }
    }

    void FixedUpdate()
    {
        if (isPulling)
        {
            HandlePulling();
        }
    }

    public void FireHook()
    {
        // Firing does nothing while a hook is already out in either phase.
        if (isHooking || isPulling)
        {
            return;
        }
        Vector2 fireDirection = firePoint.right;
        RaycastHit2D hit = Physics2D.Raycast(firePoint.position, fireDirection, maxDistance, grappleLayer);

        if (hit.collider != null)
        {
            isHooking = true;
            hookTimer = hookTravelTime;
            _start = 0;
            _end = 0;
            lineRenderer.enabled = true;

            hookedCollider = hit.collider;

            latchPoint = Vector2.zero;
            hookedTargetTransform = null;

            // Enemies are followed by their transform, so the rope and the pull track them as they
            // move; anything else latches to the fixed hit point.
            if (hit.collider.CompareTag("Enemy"))
            {
                hookedTargetTransform = hit.transform;
            }
            else
            {
                latchPoint = hit.point;
            }
        }
    }

    private void CheckRopeBreakage()
    {
        Vector2 start = firePoint.position;
        Vector2 end;
        if (hookedTargetTransform != null)
        {
            end = hookedTargetTransform.position;
        }
        else
        {
            end = latchPoint;
        }
        // The linecast returns the first collider on grappleLayer between the fire point and the
        // target; a collider other than the hooked one breaks the rope.
        RaycastHit2D blockHit = Physics2D.Linecast(start, end, grappleLayer);
        if (blockHit.collider != null)
        {
            if (blockHit.collider != hookedCollider)
            {
                Debug.Log("绳索路径被【不同】的物体 " + blockHit.collider.name + " 阻挡，钩锁断裂！");
                StopPull();
                return;
            }

            if (blockHit.collider == hookedCollider && !hookedCollider.CompareTag("Enemy"))
            {
                float distToBlock = Vector2.Distance(start, blockHit.point);
                float distToTarget = Vector2.Distance(start, end);

                // For a static hook, a hit more than 0.02 units short of the latch point means
                // another part of the same collider is in the way.
                if (distToBlock < distToTarget - 0.02f)
                {
                    Debug.Log("绳索路径被【同一个】物体 " + blockHit.collider.name + " 的凸起部分阻挡，钩锁断裂！");
                    StopPull();
                    return;
                }
            }

            // After three seconds of pulling the rope also breaks, but this runs only when the
            // linecast hit something and no earlier break applied.
            if (_end - _start >= 3)
            {
                StopPull();
            }
        }
    }

    private void UpdateRopeVisuals()
    {
        Vector2 start = firePoint.position;
        Vector2 end;

        if (hookedTargetTransform != null)
        {
            end = hookedTargetTransform.position;
        }
        else if (latchPoint != Vector2.zero)
        {
            end = latchPoint;
        }
        else
        {
            return;
        }

        if (isPulling)
        {
            // While pulling, the rope is a straight line with two points; hooking sets it back to
            // ropeResolution points.
            lineRenderer.positionCount = 2;
            lineRenderer.SetPosition(0, start);
            lineRenderer.SetPosition(1, end);

            _end += Time.deltaTime;
        }
        else if (isHooking)
        {
            lineRenderer.positionCount = ropeResolution;

            // Update has already ended hooking once the timer reaches zero, so here progress runs
            // from 0 toward 1. Example: with hookTravelTime 0.15 and 0.05 left, the tip is two
            // thirds of the way.
            float travelProgress = 1 - (hookTimer / hookTravelTime);
            Vector2 currentEnd = Vector2.Lerp(start, end, travelProgress);
            DrawWavedRope(start, currentEnd);
        }
    }

    private void DrawWavedRope(Vector2 start, Vector2 end)
    {
        Vector2 direction = (end - start).normalized;
        Vector2 normal = Vector2.Perpendicular(direction).normalized;

        for (int i = 0; i < ropeResolution; i++)
        {
            float t = (float)i / (ropeResolution - 1);
            Vector2 pointOnLine = Vector2.Lerp(start, end, t);

            float curveMask = waveShapeCurve.Evaluate(t);

            // waveFrequency sets how many full sine waves fit along the rope, and the Time.time
            // term scrolls them along it.
            float sinOffset = Mathf.Sin(t * waveFrequency * 2 * Mathf.PI + Time.time * waveScrollSpeed);
 
            // waveShapeCurve scales the amplitude at each point, and the offset is applied along
            // the normal to the rope.
            float finalDisplacement = waveAmplitudeMax * curveMask * sinOffset;

            Vector2 finalPoint = pointOnLine + normal * finalDisplacement;
            lineRenderer.SetPosition(i, finalPoint);
        }
    }

    private void HandlePulling()
    {
        Vector2 targetPosition;

        // A destroyed enemy compares equal to null under Unity's equality, and with no latch point
        // left the pull stops.
        if (hookedTargetTransform != null)
        {
            targetPosition = hookedTargetTransform.position;
        }
        else if (latchPoint != Vector2.zero)
        {
            targetPosition = latchPoint;
        }
        else
        {
            StopPull(); // 钩住的敌人已被销毁
            return;
        }

        // Inside arrivalThreshold a static hook just stops, while an enemy hook hands off to
        // OnPlayerCollision, which attacks and then stops.
        if (Vector2.Distance(player.transform.position, targetPosition) < arrivalThreshold)
        {
            if (hookedTargetTransform != null)
            {
                OnPlayerCollision(hookedTargetTransform.gameObject);
            }
            else
            {
                StopPull();
            }
            return;
        }
        Vector2 direction = (targetPosition - (Vector2)player.transform.position).normalized;
        // Velocity is overwritten every physics step, so other forces have no lasting effect while
        // pulling.
        rb.linearVelocity = direction * pullSpeed;
    }

    public void StopPull()
    {
        if (!isHooking && !isPulling) return;

        isHooking = false;
        isPulling = false;
        hookedTargetTransform = null;
        hookedCollider = null;
        latchPoint = Vector2.zero;
        lineRenderer.enabled = false;
        rb.linearVelocity = Vector2.zero;
    }

    public void OnPlayerCollision(GameObject collidedObject)
    {
        // Only the enemy that is currently hooked counts; other collisions are ignored.
        if (isPulling && hookedTargetTransform != null)
        {
            GameObject targetGameObject = hookedTargetTransform.gameObject;
            if (collidedObject == targetGameObject)
            {
                player.combat.HookAttack(collidedObject);
                StopPull();
            }
        }
    }

    public bool getisPulling()
    {
        // Returns true in either phase, not only while pulling.
        return isPulling || isHooking;
    }

}
