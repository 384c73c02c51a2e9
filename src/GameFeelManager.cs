/*
 * Runs short feedback effects as coroutines on one shared instance: it swaps a renderer to a flash
 * material, freezes time for a hit stop, and moves the camera across two points while player input
 * is locked. Hit stops share a counter, so overlapping stops restore time only once.
 */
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
        if (renderer.sharedMaterial == flashMaterial) yield break; // 正在闪白中（material 取到的是实例副本，要比共享材质）
        Material original = renderer.sharedMaterial;
        renderer.sharedMaterial = flashMaterial;
        // WaitForSeconds counts scaled time, so a flash started during a hit stop stays on until
        // time runs again.
        yield return new WaitForSeconds(flashDuration);
        if (renderer != null) renderer.sharedMaterial = original; // 期间可能已被销毁
    }

    private float scaleBeforeStop = 1f;
    private int stopsRunning = 0;

    // 顿帧：时间静止，按真实时间等待
    private IEnumerator HitStop(float seconds)
    {
        // Two overlapping stops that begin at a time scale of 0.5: the first saves 0.5 and the
        // counter goes to 1, then 2; when the shorter stop ends the counter drops to 1 and time
        // stays frozen, and when the longer one ends 0.5 comes back.
        if (stopsRunning++ == 0) scaleBeforeStop = Time.timeScale; // 重叠的几次顿帧记第一次之前的流速
        Time.timeScale = 0f;
        yield return new WaitForSecondsRealtime(seconds);
        // 最后一次顿帧结束才恢复之前的时间流速（如慢动作）；玩家已死则留着死亡画面的暂停
        if (--stopsRunning == 0 && !PlayerProcessManager.Instance.player.isDead) Time.timeScale = scaleBeforeStop;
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
