using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// 每个测试从空世界载入示例关卡，用与示例相同的指令驱动
static class TestLevel
{
    public static StringWriter Log;

    public static void Load()
    {
        Log = new StringWriter();
        Console.SetOut(Log);
        Host.Clear();
        Host.RegisterScene(Level.SceneName, Level.Build);
        SceneManager.LoadScene(Level.SceneName);
    }

    public static void Do(params string[] lines)
    {
        foreach (var line in lines) Commands.Run(line);
    }

    public static string State => Level.Player.StateMachine.currentState.GetType().Name;
}
