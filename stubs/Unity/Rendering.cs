// Stand-in for the Unity engine, so that the project's scripts run outside Unity:
// animation clips with their events and on/off curves, and plain renderers, cameras and render textures (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public float floatParameter;
    }

    public enum WrapMode { Default, Loop }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        internal readonly List<(string path, Type type, string property, AnimationCurve curve)> curves = new List<(string, Type, string, AnimationCurve)>();
        public void AddEvent(AnimationEvent e) => events.Add(e);
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) => curves.Add((relativePath, type, propertyName, curve));
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        internal AnimationClip current;
        float clipTime;

        public void Play(string stateName)
        {
            current = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == stateName);
            clipTime = 0;
        }

        /// <summary>
        /// The transition duration is ignored and the state starts at once, where Unity blends into
        /// it over that time.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        /// <summary>
        /// Here a trigger plays the clip of that name directly; in Unity it only sets an animator
        /// parameter that transitions may react to.
        /// </summary>
        public void SetTrigger(string name) => Play(name);

        // 启用时进入默认状态：控制器的第一个片段
        void OnEnable() => Play(runtimeAnimatorController?.animationClips.FirstOrDefault()?.name);

        // 推进当前片段：按曲线设启用，到时的动画事件经 SendMessage 发给本物体；循环片段到头重来
        internal void Advance(float dt)
        {
            if (current == null || !enabled) return;
            var clip = current;
            float from = clipTime;
            clipTime += dt;
            Sample(clip, Math.Min(clipTime, clip.length));
            foreach (var e in clip.events.Where(e => e.time > from && e.time <= clipTime).ToList())
            {
                gameObject.SendMessage(e.functionName, e.floatParameter);
                if (current != clip) return;
            }
            if (clipTime < clip.length) return;
            if (clip.wrapMode == WrapMode.Loop) clipTime -= clip.length;
            else current = null;
        }

        // m_IsActive 设路径所指物体的启用，m_Enabled 设其上该类型组件的启用
        void Sample(AnimationClip clip, float time)
        {
            foreach (var (path, type, property, curve) in clip.curves)
            {
                Transform target = path.Split('/', StringSplitOptions.RemoveEmptyEntries)
                    .Aggregate(transform, (t, name) => t?.children.FirstOrDefault(c => c.name == name));
                if (target == null) continue;
                bool on = curve.Evaluate(time) != 0;
                if (property == "m_IsActive") target.gameObject.SetActive(on);
                else if (property == "m_Enabled" && target.gameObject.components.FirstOrDefault(type.IsInstanceOfType) is Behaviour b) b.enabled = on;
            }
        }
    }

    public class Sprite : Object { }
    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared = new Material();
        bool instanced;
        public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }

        // 如 Unity：读 material 时先把共享材质复制成本渲染器自己的实例，之后读到的都是这个实例
        public Material material
        {
            get
            {
                if (!instanced && shared != null) { shared = new Material { name = shared.name + " (Instance)" }; instanced = true; }
                return shared;
            }
            set => sharedMaterial = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[0];
        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public struct Keyframe
    {
        internal readonly float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly Keyframe[] keys = new Keyframe[0];
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        // 不插值：每个关键帧的值保持到下一个（如 Unity 里开关属性的曲线）；没有关键帧的曲线处处为 0
        public float Evaluate(float time) => keys.Length == 0 ? 0f : keys.LastOrDefault(k => k.time <= time, keys[0]).value;
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public Color backgroundColor = Color.black;
        public static Camera main => World.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public void Render() => targetTexture?.Fill(backgroundColor);
    }

    public enum RenderTextureFormat { ARGB32 }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        public int width { get; }
        public int height { get; }
        public RenderTextureFormat format { get; }
        internal readonly Color[] pixels;

        /// <summary>
        /// depth is ignored in this stub, where Unity would create a depth buffer of that many
        /// bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color[width * height];
        }

        internal void Fill(Color c) => Array.Fill(pixels, c);
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            if (clearColor) RenderTexture.active?.Fill(backgroundColor);
        }
    }

    public static class Graphics
    {
        // 经材质叠加：替身不跑着色器，按项目里这样用的材质（BlendOp Max）逐通道取较亮者
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
        {
            for (int i = 0; i < Math.Min(source.pixels.Length, dest.pixels.Length); i++)
            {
                Color s = source.pixels[i], d = dest.pixels[i];
                dest.pixels[i] = new Color(Math.Max(s.r, d.r), Math.Max(s.g, d.g), Math.Max(s.b, d.b), Math.Max(s.a, d.a));
            }
        }
    }
}
