/*
 * Holds the active player state and swaps it, calling Exit on the old state before Enter on the
 * new one.
 */
using UnityEngine;

public class PlayerStateMachine
{
    public PlayerState currentState { get; private set; }
    //状态机支持的是currentState

    public void Initialize(PlayerState startingState)//状态机初始化
    {
        currentState = startingState;
        currentState.Enter();
    }

    public void ChangeState(PlayerState newState)
    {
        // Initialize must run first, or currentState is null here.
        currentState.Exit();//当前状态退出
        currentState = newState;//修改当前状态
        Debug.Log("nowState = " + newState);
        currentState.Enter();//使新的当前状态进入生效
    }
}
