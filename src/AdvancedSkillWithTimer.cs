/*
 * Runs one skill's cooldown. UseSkill starts the timer, locks the button and shows the mask and
 * countdown text. Update counts the timer down each frame and refreshes both, then unlocks and
 * hides them when it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro; // 必须引入TMPro命名空间来使用TextMeshPro

public class AdvancedSkillWithTimer : MonoBehaviour
{
    public Button skillButton;
    public Image cooldownMask;
    public TextMeshProUGUI cooldownText; // 这里改用TextMeshProUGUI

    public float cooldownDuration = 5f;

    private float cooldownTimer = 0f;

    void Update()
    {
        if (cooldownTimer > 0)
        {
            cooldownTimer -= Time.deltaTime;
            UpdateCooldownUI();

            if (cooldownTimer <= 0)
            {
                // The last frame's delta usually pushes the timer below zero, so it is snapped
                // back to exactly zero.
                cooldownTimer = 0;
                skillButton.interactable = true;
                cooldownMask.gameObject.SetActive(false);
                cooldownText.gameObject.SetActive(false);
                Debug.Log("技能冷却完毕！");
            }
        }
    }

    public void UseSkill()
    {
        if (cooldownTimer > 0)
        {
            Debug.Log("技能还在冷却中！");
            return;
        }

        Debug.Log("使用了技能！开始冷却...");

        cooldownTimer = cooldownDuration;
        skillButton.interactable = false;
        cooldownMask.gameObject.SetActive(true);
        cooldownText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Example: with a 5 second duration and 2.5 left, the text shows "2.5" and the mask fill is
    /// 0.5.
    /// </summary>
    private void UpdateCooldownUI()
    {
        // 使用.text属性来赋值，并保留一位小数
        cooldownText.text = cooldownTimer.ToString("F1");

        // 冷却遮罩是从满到空，所以是 当前时间 / 总时间
        cooldownMask.fillAmount = cooldownTimer / cooldownDuration;
    }
}
