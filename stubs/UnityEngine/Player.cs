/*
 * Engine stand-in: input that the host sets for each frame, the log, preferences in memory, the
 * application, the camera (it draws nothing: no renderer is rebuilt) and the Android bridge classes,
 * which exist for the build only since the stand-in never reports Android.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxEditor = 16 }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        private static bool held;
        private static bool down;
        private static bool up;
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get; private set; } = new Touch[0];

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>
        /// The host's hand: mouse button 0 held or not at a screen point for the next frame.
        /// </summary>
        public static void SetMouse(bool pressed, Vector3 position)
        {
            down |= pressed && !held;
            up |= !pressed && held;
            held = pressed;
            mousePosition = position;
        }

        public static void SetTouches(params Touch[] current)
        {
            touches = current;
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        internal static void EndFrame()
        {
            down = up = false;
            keysDown.Clear();
            touches = new Touch[0];
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message);
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            return ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }
    }

    public static class Application
    {
        public static string companyName = "DefaultCompany";

        /// <summary>
        /// The stand-in plays the game as the editor does.
        /// </summary>
        public static bool isEditor { get { return true; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxEditor; } }

        public static string dataPath { get { return Path.GetDirectoryName(Path.GetFullPath(Resources.root)); } }

        /// <summary>
        /// No browser or store app is here: the address is printed.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public Matrix4x4 projectionMatrix;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get { return GameObject.Find("Main Camera")?.GetComponent<Camera>(); }
        }

        /// <summary>
        /// The canvas is screen-space: world units are already screen pixels.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }

        public void Render()
        {
        }

        public void ResetProjectionMatrix()
        {
            projectionMatrix = new Matrix4x4();
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new PlatformNotSupportedException("No Java VM: " + className);
        }

        public void Call(string methodName, params object[] args) { }
        public void CallStatic(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
