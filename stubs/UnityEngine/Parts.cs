// A stand-in for the Unity engine: values, audio, renderers, input, time, logging, events, UI
// text and scene loading, with only the members the scripts in src/ and the host (example/Play) call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black => new Color(0, 0, 0);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);

        public static Color Lerp(Color from, Color to, float t) =>
            new Color(Mathf.Lerp(from.r, to.r, t), Mathf.Lerp(from.g, to.g, t), Mathf.Lerp(from.b, to.b, t), Mathf.Lerp(from.a, to.a, t));

        public override string ToString() => $"({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 p, Vector3 q) => new Vector3(p.x + q.x, p.y + q.y, p.z + q.z);
        public static Vector3 operator -(Vector3 v) => new Vector3(-v.x, -v.y, -v.z);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Lerp(float from, float to, float t) => from + (to - from) * Clamp01(t);

        // Goes from 0 up to length and back down as t grows.
        public static float PingPong(float t, float length)
        {
            var phase = t - (float)Math.Floor(t / (2 * length)) * 2 * length;
            return length - Math.Abs(phase - length);
        }
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        public static int Range(int min, int max) => source.Next(min, max);
        /// <summary>
        /// The result never reaches max here, whereas Unity's float Range can return max itself.
        /// </summary>
        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { A, D }

    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
    }

    // Writes each line to standard output; a line that repeats the one before is counted instead,
    // as the engine's console collapses them, and the count is written by Flush.
    public static class Debug
    {
        static string last;
        static int repeats;

        public static void Log(object message)
        {
            var line = message?.ToString();
            if (line == last)
            {
                repeats++;
                return;
            }
            Flush();
            Console.WriteLine(last = line);
        }

        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));

        public static void Flush()
        {
            if (repeats > 0)
                Console.WriteLine($"  (repeated {repeats} more times)");
            last = null;
            repeats = 0;
        }
    }

    public static class Application
    {
        public static bool quitRequested;

        /// <summary>
        /// Only raises the flag that Program.cs checks before each command; Unity's Quit closes the
        /// player.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float time;
        public bool isPlaying;

        public void Play()
        {
            time = 0;
            isPlaying = true;
        }

        public void Stop()
        {
            time = 0;
            isPlaying = false;
        }

        // At the clip's end it stops and keeps its time there.
        internal void Advance(float seconds)
        {
            if (!isPlaying)
                return;
            time = Math.Min(time + seconds, clip.length);
            isPlaying = time < clip.length;
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public Color color = new Color(0.2f, 0.2f, 0.2f);
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        event Action listeners;

        public void AddListener(Action listener) => listeners += listener;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is swapped at the end of the frame, as in the engine.
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
