/*
 * Base class for player states. It holds the owning player, the state machine and an animation
 * name. It offers empty virtual hooks for enter, exit, frame and physics ticks, animation triggers
 * and input, so each state overrides only what it handles.
 */
using UnityEngine;

public class PlayerState
{
    //PlayerState是PlayerIdleState、RunState、JumpState的基类
    protected PlayerStateMachine stateMachine;//状态机
    protected Player player;//玩家支持，通过player进而触及rd,anim等
    protected string animName;//状态名称

    public PlayerState(Player _player , PlayerStateMachine _stateMachine , string _animName)
    {
        player = _player;
        stateMachine = _stateMachine;
        animName = _animName;
    }

    public virtual void Enter()//进入时执行
    {
        
    }

    public virtual void Update()//判断是否切换状态
    {

    }

    public virtual void FixedUpdate()//用于施加物理体Tick
    {

    }

    public virtual void Exit()//退出时执行
    {
    }

    public virtual void OnJumpPressed() //允许角色在不同状态下响应空格
    {

    }

    public virtual void OnFirePressed()
    {

    }

    public virtual void AnimationTrigger()
    {

    }

    public virtual void OnRestartPressed()
    {

    }
}
