// Stand-in for UnityEngine's audio, particles, animation, input, Resources and small utilities (state holders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        float m_playStart = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// Nothing is heard: a clip "plays" for its length in game time (placeholder clips have length 0).
        public bool isPlaying => m_playStart >= 0 && clip != null && (loop || Time.time - m_playStart < clip.length);
        public void Play() => m_playStart = Time.time;
        public void Stop() => m_playStart = -1;
    }

    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem m_ps;
            public bool loop { get => m_ps.m_loop; set => m_ps.m_loop = value; }
            public float duration { get => m_ps.m_duration; set => m_ps.m_duration = value; }
        }
        internal bool m_loop;
        internal float m_duration = 1f;
        public MainModule main => new MainModule { m_ps = this };
        public bool isPlaying { get; private set; }
        public void Play() => Play(true);
        /// <summary>
        /// withChildren is ignored and no child systems are touched, unlike Unity, which plays
        /// child particle systems when it is true.
        /// </summary>
        public void Play(bool withChildren) => isPlaying = true;
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        public bool IsName(string name) => m_name == name;
    }

    public sealed class Animator : Behaviour
    {
        string m_state = "";
        /// <summary>
        /// Unlike Unity, the layer and normalizedTime are ignored and no transition runs;
        /// GetCurrentAnimatorStateInfo reports the last name passed here for any layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => m_state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_name = m_state };
    }

    public enum KeyCode { Tab = 9, Return = 13, Escape = 27, KeypadEnter = 271, F1 = 282 }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    /// Input driven by the start: PressKey(key) makes GetKeyDown(key) true during the next frame that runs.
    public static class Input
    {
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static int s_frame = -1;
        public static Vector3 mousePosition { get; set; }
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool anyKeyDown => Current.Count > 0;
        public static bool GetKeyDown(KeyCode key) => Current.Contains(key);
        public static void PressKey(KeyCode key)
        {
            if (Time.frameCount >= s_frame) s_down.Clear();
            s_down.Add(key);
            s_frame = Time.frameCount + 1;
        }
        static HashSet<KeyCode> Current
        {
            get { if (Time.frameCount > s_frame) s_down.Clear(); return s_down; }
        }
    }

    public static class Resources
    {
        /// No Resources folder ships with the client: art types come back as blank placeholders, others as null.
        public static T Load<T>(string path) where T : Object => (T)AssetBundle.Placeholder(typeof(T), System.IO.Path.GetFileName(path));
        public static void UnloadAsset(Object asset) { }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera is ignored, the screen point is used as a world point, and true is always
        /// returned, whereas Unity projects through cam and can return false.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = (Vector2)rect.InverseTransformPoint(screenPoint);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var p);
            return rect.rect.Contains(p);
        }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
