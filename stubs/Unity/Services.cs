// Stand-in for the Unity engine, so that the project's scripts run outside Unity:
// UnityEvent, scene loading and the input system's InputValue.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        // 与场景里连好的调用一样，目标已销毁的监听者不再调用
        public void Invoke() { foreach (var l in listeners.ToArray()) if (!(l.Target is Object o) || o != null) l(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => new Scene { name = World.sceneName };
        // 在一帧之中调用时，于帧末加载
        public static void LoadScene(string sceneName) => World.LoadScene(sceneName);
    }
}

namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        readonly object value;
        public InputValue(object value) { this.value = value; }
        /// <summary>
        /// In this stub a stored value of another type gives default, while Unity's InputValue.Get
        /// throws when the requested type does not match the control's.
        /// </summary>
        public T Get<T>() => value is T t ? t : default;
        public bool isPressed => value is float f ? f >= 0.5f : value is bool b && b;
    }
}
