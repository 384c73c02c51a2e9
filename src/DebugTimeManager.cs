/*
 * Debug hotkeys that set the global Time.timeScale: Z restores normal speed, M slows everything to
 * a tenth, and 0 freezes scaled time.
 */
using UnityEngine;

public class DebugTimeManager : MonoBehaviour
{
    void Update()
    {
        // 按下 'Z' 键恢复正常速度
        if (Input.GetKeyDown(KeyCode.Z))
        {
            Time.timeScale = 1f;
            Debug.Log("Time Scale: 1.0x (Normal)");
        }

        // 按下 'M' 键进入超慢动作
        if (Input.GetKeyDown(KeyCode.M))
        {
            Time.timeScale = 0.1f; // 设置为10%的速度
            Debug.Log("Time Scale: 0.1x (Super Slow Motion)");
        }

        // 按下 '0' 键完全暂停
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            // Update keeps running at a scale of zero and input is still read, so Z can resume
            // from this pause.
            Time.timeScale = 0f;
            Debug.Log("Time Scale: 0x (Paused)");
        }
    }
}
