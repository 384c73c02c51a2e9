/*
 * Stands in for the engine loop: it builds and loads the test level, then feeds standard input
 * line by line to Commands.Run until input ends and prints each report.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// 扮演 Unity：载入测试关卡，逐行执行标准输入的指令
public static class Program
{
    public static void Main()
    {
        Host.RegisterScene(Level.SceneName, Level.Build);
        SceneManager.LoadScene(Level.SceneName);
        Host.Frame(); // 输入在第一帧之后才到
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string status = Commands.Run(line);
            if (status != null) Console.WriteLine(status);
        }
    }
}
