using UnityEngine;

// 镜头注视点：摄像机会看向此物体的位置
public class ChasingCameraData : MonoBehaviour
{
}
