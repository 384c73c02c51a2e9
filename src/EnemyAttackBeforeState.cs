/*
 * Defines only empty Start and Update methods, so attaching it adds no behaviour.
 */
using UnityEngine;

public class EnemyAttackBeforeState : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
