/*
 * Stores one wtColor and answers queries about it; with none set, the name is an empty string and
 * double jump is false.
 */
using UnityEngine;

public class ColorSlot : MonoBehaviour
{

    [Header("当前颜色状态（只存在一个）")]
    [SerializeField]
    public wtColor nowColor;

    // 提供一个公开方法获取当前颜色
    public wtColor GetColor()
    {
        return nowColor;
    }

    // 提供一个公开方法获取当前颜色名称
    public string GetColorName()
    {
        return nowColor != null ? nowColor.theColor : "";
    }

    // ✅ 判断该颜色是否支持二段跳
    public bool GetDoubleJump()
    {
        return nowColor != null && nowColor.doubleJump;
    }

    // 可扩展：公开设置颜色函数
    public void SetColor(wtColor newColor)
    {
        nowColor = newColor;
    }
}
