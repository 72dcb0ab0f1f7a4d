// Plain stand-in of Unity's smaller parts: camera, screen, input, animator, audio, lights, renderers,
// assets, inspector attributes, immediate-mode GUI labels and PlayerPrefs. They hold state as Unity's
// do; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main =>
            Engine.SceneObjects.Where(g => Engine.Live(g) && g.tag == "MainCamera")
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float Focal => Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + p.x / p.z * Focal, Screen.height / 2f + p.y / p.z * Focal, p.z);
        }
        /// <summary>
        /// The ray starts at the camera position here, where Unity starts it on the near clipping
        /// plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(transform.position,
            transform.rotation * new Vector3(pos.x - Screen.width / 2f, pos.y - Screen.height / 2f, Focal));
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size stays at 1920 by 1080 unless the host assigns these fields, whereas Unity
        /// reports the real window size and keeps these read-only.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public enum KeyCode { None, Escape, Space, Return, Tab, Alpha1, Alpha2, Alpha3, A, D, E, F, Q, R, S, W, F1, F2, F3, Mouse0, Mouse1 }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly bool[] held = new bool[3], released = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonUp(int button) => released[button];
        /// <summary>
        /// An axis that was never set gives 0 here, unlike Unity, which throws for an axis name
        /// missing from the input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

        // Host side: what the player does with keyboard and mouse.
        public static void PressKey(KeyCode key) => down.Add(key);
        public static void SetMouseButton(int button, bool isDown)
        {
            released[button] |= held[button] && !isDown;
            held[button] = isDown;
        }
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        internal static void EndFrame()
        {
            down.Clear();
            Array.Clear(released);
        }
        internal static void Reset()
        {
            EndFrame();
            Array.Clear(held);
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length = 1;
        readonly List<AnimationEvent> added = new List<AnimationEvent>();
        public AnimationEvent[] events => added.ToArray();
        public void AddEvent(AnimationEvent evt) => added.Add(evt);
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        /// <summary>
        /// Matches only the full "Base Layer." path, whereas Unity's IsName also accepts the short
        /// state name.
        /// </summary>
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly HashSet<string> triggers = new HashSet<string>();
        AnimationClip playing;
        float clipTime;

        // Host side: the controller's states: this trigger plays this clip.
        public void AddClip(string trigger, AnimationClip clip) => clips[trigger] = clip;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { state = playing == null ? "" : "Base Layer." + playing.name };

        internal void Advance(float dt)
        {
            string next = triggers.FirstOrDefault(t => clips.ContainsKey(t) && clips[t] != playing);
            if (next != null)
            {
                triggers.Remove(next);
                playing = clips[next];
                clipTime = 0;
            }
            if (playing == null) return;
            float from = clipTime;
            clipTime += dt * speed;
            foreach (AnimationEvent e in playing.events)
                if (e.time > from && e.time <= clipTime) gameObject.SendMessage(e.functionName);
            if (clipTime >= playing.length) playing = null;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1, pitch = 1;
        float playedAt = float.NegativeInfinity;
        public void Play() => playedAt = Time.time;
        /// <summary>
        /// Reports playing for one second after Play whatever the clip, whereas Unity follows the
        /// clip's length and reports false when there is no clip.
        /// </summary>
        public bool isPlaying => Time.time - playedAt < 1;
    }

    public class Light : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play(bool withChildren = true) => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }

    public enum TextAnchor { UpperLeft, MiddleCenter }
    public enum TextClipping { Overflow, Clip }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public TextClipping clipping;
        public bool stretchHeight, stretchWidth;
        public int fontSize;
    }

    public static class GUI
    {
        // Host side: the labels OnGUI drew in the last frame.
        public static readonly List<string> Labels = new List<string>();
        public static void Label(Rect position, string text, GUIStyle style = null) => Labels.Add(text);
    }

    public static class Application
    {
        // The player's data folder is the working directory, where PlayerPrefs.txt also lives.
        public static string persistentDataPath => System.IO.Directory.GetCurrentDirectory();
    }

    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";
        internal static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs => prefs ??= System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Where(l => l.Contains('=')).ToDictionary(l => l.Split('=')[0], l => l.Substring(l.IndexOf('=') + 1))
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) =>
            Prefs.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        /// <summary>
        /// Writes the file on every SetInt, while Unity keeps changes in memory until Save or quit
        /// and stores them in a platform-specific place, not a text file.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Prefs[key] = value.ToString();
            Save();
        }
        public static void Save() => System.IO.File.WriteAllLines(File, Prefs.Select(p => p.Key + "=" + p.Value));
    }
}
