/*
 * Asset describing one key: an identifier, a UI icon, a color that tints that icon, and a
 * description.
 */
using UnityEngine;

// 这是一个自定义的“钥匙数据”类型
// [CreateAssetMenu] 让你可以在Project窗口里右键创建它
[CreateAssetMenu(fileName = "NewKeyData", menuName = "Inventory/Key Data")]
public class KeyData : ScriptableObject
{
    [Tooltip("钥匙的唯一ID，用于程序识别")]
    public string keyId;

    [Tooltip("钥匙在UI中显示的图标（请使用白色图片）")]
    public Sprite keyIcon;

    [Tooltip("钥匙的描述信息")]
    [TextArea]
    public string description;

    [Tooltip("钥匙在UI中显示的颜色")]
    public Color keyColor = Color.white;
}
