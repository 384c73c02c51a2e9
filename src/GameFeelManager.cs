using System.Collections;
using UnityEngine;

public class GameFeelManager : MonoBehaviour
{
    public static GameFeelManager Instance { get; private set; }

    [Header("受击闪白")]
    public Material flashMaterial;
    public float flashDuration = 0.1f;

    void Awake()
    {
        Instance = this;
    }

    public void TriggerHitFlash(SpriteRenderer renderer)
    {
        StartCoroutine(HitFlash(renderer));
    }

    public void TriggerHitStop(float seconds)
    {
        StartCoroutine(HitStop(seconds));
    }

    public void StartLookAtSequence(ChasingCameraData first, ChasingCameraData second, float seconds)
    {
        StartCoroutine(LookAtSequence(first, second, seconds));
    }

    private IEnumerator HitFlash(SpriteRenderer renderer)
    {
        if (renderer.material == flashMaterial) yield break; // 正在闪白中
        Material original = renderer.material;
        renderer.material = flashMaterial;
        yield return new WaitForSeconds(flashDuration);
        if (renderer != null) renderer.material = original; // 期间可能已被销毁
    }

    private float scaleBeforeStop = 1f;

    // 顿帧：时间静止，按真实时间等待
    private IEnumerator HitStop(float seconds)
    {
        if (Time.timeScale > 0f) scaleBeforeStop = Time.timeScale; // 同时的几次顿帧记同一个流速
        Time.timeScale = 0f;
        yield return new WaitForSecondsRealtime(seconds);
        Time.timeScale = scaleBeforeStop; // 恢复之前的时间流速（如慢动作）
    }

    // 镜头依次看向两个点，结束后回到原位，期间锁定玩家输入
    private IEnumerator LookAtSequence(ChasingCameraData first, ChasingCameraData second, float seconds)
    {
        Transform cam = Camera.main.transform;
        Vector3 origin = cam.position;
        Player player = PlayerProcessManager.Instance.player;
        player.IsInputLocked = true;

        cam.position = new Vector3(first.transform.position.x, first.transform.position.y, origin.z);
        yield return new WaitForSeconds(seconds);
        cam.position = new Vector3(second.transform.position.x, second.transform.position.y, origin.z);
        yield return new WaitForSeconds(seconds);

        cam.position = origin;
        player.IsInputLocked = false;
    }
}
