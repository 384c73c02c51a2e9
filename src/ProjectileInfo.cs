/*
 * Declares five slime colors and a Unity-serializable bundle of prefab, offset and rotation.
 */
using UnityEngine;

public enum SlimeColor {
    Blue,
    Green,
    Purple,
    Red,
    Yellow
}

[System.Serializable]
public struct ProjectileInfo {
    public GameObject prefab;
    public Vector2 offset;
    public float rotation;
}
