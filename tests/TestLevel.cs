/*
 * Load points Console at a fresh Log, clears the host, and registers and loads the sample scene.
 * Do, Put, Until and Take then drive frames and the player, and State names the player's current
 * state. Tests run one at a time because all of this is static.
 */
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

    public static void Put(float x) => Level.Player.transform.position = new Vector3(x, 0.5f, 0);

    // 跑帧直到条件成立（最多 max 秒）
    public static void Until(Func<bool> done, float max = 10)
    {
        // done is checked before each 0.02 s step, so about max / 0.02 frames run at most. The
        // final Assert fails the test if the condition never held.
        for (float t = 0; t < max && !done(); t += 0.02f) Do("wait 0.02");
        Assert.True(done());
    }

    // 解锁颜色，站上颜色源按 Using 吸收，等变身结束
    public static void Take(SlimeColor c)
    {
        PlayerProcessManager.Instance.UnlockColor(c);
        Level.Player.transform.position = Level.ColorSourceSpot(c);
        Do("wait 0.1", "Using", "wait 0.6");
    }
}
