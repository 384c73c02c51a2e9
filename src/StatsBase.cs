/*
 * Abstract health base: Awake sets health to the maximum, and subclasses must implement
 * TakeDamage; subclasses that override Awake should call the base.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class StatsBase : MonoBehaviour
{
    [Header("通用属性")]
    public float maxHealth = 100f;
    public float currentHealth;
    public float defense = 5f; 
    public abstract void TakeDamage(float finalDamage, DamageInfo info);

    protected virtual void Awake()
    {
        currentHealth = maxHealth;
    }


}
