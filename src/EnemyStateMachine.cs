/*
 * Holds one current enemy state and switches states by calling Exit on the old one before Enter on
 * the new one.
 */
using UnityEngine;


public class EnemyStateMachine
{
    public EnemyState currentState { get; private set; }
    /// <summary>
    /// Enters the starting state without exiting any earlier state.
    /// </summary>
    public void Initialize(EnemyState startingState)
    {
        currentState = startingState;
        currentState.Enter();
    }
    /// <summary>
    /// 切换状态
    /// </summary>
    /// <param name="newState"></param>
    public void ChangeState(EnemyState newState)
    {

        // A null newState is accepted: the old state exits and the machine is left with no current
        // state, so Enter is skipped.
        currentState?.Exit();//如果不为null才退出
        currentState = newState;
        if (currentState != null)
        {
            Debug.Log("ENEMY_nowState = " + newState?.ToString());
            currentState.Enter();
        }

    }
    public void Enter() { }
    public void Exit() { }
    public void Update() { }
    public void FixedUpdate() { }
}
