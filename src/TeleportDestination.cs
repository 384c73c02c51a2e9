/*
 * Marker component that gives a scene object an integer teleport destination id.
 */
using UnityEngine;

public class TeleportDestination : MonoBehaviour
{
    [Tooltip("这个目标点的唯一ID，需要和TeleportTile中的destinationId对应")]
    public int id;
}
