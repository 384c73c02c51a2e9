// Stand-in for the Unity engine, so that the project's scripts run outside Unity:
// animation clips with their events, and plain renderers, cameras and render textures (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent e) => events.Add(e);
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

        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public void SetTrigger(string name) => Play(name);

        // 推进当前片段，到时的动画事件经 SendMessage 发给本物体
        internal void Advance(float dt)
        {
            if (current == null || !enabled) return;
            var clip = current;
            float from = clipTime;
            clipTime += dt;
            foreach (var e in clip.events.Where(e => e.time > from && e.time <= clipTime).ToList())
            {
                gameObject.SendMessage(e.functionName);
                if (current != clip) return;
            }
            if (clipTime >= clip.length) current = null;
        }
    }

    public class Sprite : Object { }
    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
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

    [Serializable]
    public class AnimationCurve
    {
        // 没有关键帧的曲线处处为 0
        public float Evaluate(float time) => 0f;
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
        public static void Blit(RenderTexture source, RenderTexture dest) => Array.Copy(source.pixels, dest.pixels, Math.Min(source.pixels.Length, dest.pixels.Length));
    }
}
