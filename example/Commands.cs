/*
 * Turns one line of text into an action on the scene and, for wait lines only, returns a one-line
 * status report built by Status; every other line returns null. Blank lines and lines whose first
 * word starts with # do nothing.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

// 一行指令：<Action> [x [y]]、wait <秒>、key <KeyCode>、click <物体名>；Program 与测试共用
public static class Commands
{
    /// <summary>
    /// Invariant culture keeps the decimal point a dot when numbers are parsed and when the report
    /// is printed, whatever the machine's locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static string Run(string line)
    {
        string[] p = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0 || p[0].StartsWith("#")) return null;
        if (p[0] == "wait")
        {
            Host.Run(p.Length > 1 ? float.Parse(p[1], Inv) : 0.02f);
            return Status();
        }
        if (p[0] == "key")
        {
            // Key names are matched without regard to case, and an unknown name throws from
            // Enum.Parse.
            Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), p[1], true));
            Host.Frame();
            return null;
        }
        if (p[0] == "click")
        {
            // 像事件系统那样：只点得到启用且可交互的按钮
            Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == p[1] && b.enabled && b.interactable);
            if (button != null) button.onClick.Invoke();
            Host.Frame();
            return null;
        }
        // Any other first word is an input action: with no argument it sends 1f, with one a float,
        // and with two or more a Vector2 of the first two, so "Move 1 0" sends OnMove carrying (1,
        // 0).
        object value = p.Length == 1 ? 1f : p.Length == 2 ? (object)float.Parse(p[1], Inv) : new Vector2(float.Parse(p[1], Inv), float.Parse(p[2], Inv));
        if (Level.Player != null) Level.Player.gameObject.SendMessage("On" + p[0], new InputValue(value));
        return null;
    }

    public static string Status()
    {
        var s = new StringBuilder(string.Format(Inv, "t={0:F2}", Time.time));
        Player pl = Level.Player;
        if (pl == null) s.Append(" player=none");
        else
        {
            string colour = string.IsNullOrEmpty(pl.nowWtColor) ? "none" : pl.nowWtColor;
            s.AppendFormat(Inv, " player=({0:F1},{1:F1}) {2} colour={3} hp={4:0.#}", pl.transform.position.x, pl.transform.position.y,
                pl.StateMachine?.currentState?.GetType().Name, colour, pl.stats.currentHealth);
        }
        // Only enemies that still exist and are active in the hierarchy appear, each as its name,
        // state class name and health.
        foreach (Enemy e in Level.AllEnemies.Where(e => e != null && e.gameObject.activeInHierarchy))
            s.AppendFormat(Inv, " | {0} {1} {2:0.#}", e.name, e.stateMachine?.currentState?.GetType().Name, e.characterStats.currentHealth);
        if (Level.Kani != null) s.AppendFormat(Inv, " | {0} {1:0.#}", Level.Kani.name, Level.Kani.health);
        if (Level.Dummy != null) s.AppendFormat(Inv, " | {0} {1:0.#}", Level.Dummy.name, Level.Dummy.GetComponent<CharacterStats>().currentHealth);
        return s.ToString();
    }
}
