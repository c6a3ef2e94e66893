/*
 * Engine stand-in: the player loop that the host drives. Each frame: Awake for newly active
 * objects, Start, FixedUpdate, Update, then the coroutines that are due, in the order in which they
 * yielded; a scene load asked for during the frame happens at its end. Time is simulated: every
 * frame is one fixed step. A coroutine that yields another's Coroutine waits until that one ends.
 * An exception from a script is logged and the frame goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public Coroutine coroutine;
            public int readyFrame;
            public double readyTime;
        }

        private static List<Routine> waiting = new List<Routine>();

        /// <summary>
        /// Each script type's message methods, looked up once: every frame calls them.
        /// </summary>
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Runs one frame of the active scene.
        /// </summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (GameObject root in SceneManager.Roots())
                Awaken(root);
            List<MonoBehaviour> behaviours = ActiveBehaviours();
            foreach (MonoBehaviour behaviour in behaviours)
                if (Runs(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            foreach (MonoBehaviour behaviour in behaviours)
                if (Runs(behaviour) && behaviour.started)
                    Call(behaviour, "FixedUpdate");
            foreach (MonoBehaviour behaviour in behaviours)
                if (Runs(behaviour) && behaviour.started)
                    Call(behaviour, "Update");
            ResumeCoroutines();
            Input.EndFrame();
            SceneManager.FinishLoad();
        }

        /// <summary>
        /// Forgets every coroutine and scene: the state a fresh player starts with.
        /// </summary>
        public static void Reset()
        {
            waiting.Clear();
            SceneManager.Reset();
            Resources.Reset();
            Input.EndFrame();
            Time.time = 0f;
            Time.frameCount = 0;
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject root in SceneManager.Roots())
                found.AddRange(root.GetComponentsInChildren<MonoBehaviour>());
            return found;
        }

        /// <summary>
        /// Awake for each behaviour in an active hierarchy that has not had it, unless a scene is
        /// being built: its objects wake together once the builder has wired them.
        /// </summary>
        internal static void Awaken(GameObject go)
        {
            if (SceneManager.building || !go.activeInHierarchy)
                return;
            foreach (MonoBehaviour behaviour in go.GetComponentsInChildren<MonoBehaviour>())
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
        }

        internal static void Destroyed(Component component)
        {
            if (!component.destroyed)
                Unloaded(component);
            component.destroyed = true;
        }

        /// <summary>
        /// OnDestroy, for a behaviour that has had Awake, as its scene unloads or it is destroyed.
        /// </summary>
        internal static void Unloaded(Component component)
        {
            if (component is MonoBehaviour behaviour && behaviour.awoken)
                Call(behaviour, "OnDestroy");
        }

        private static void Call(MonoBehaviour behaviour, string message)
        {
            MethodInfo method;
            if (!messages.TryGetValue((behaviour.GetType(), message), out method))
            {
                for (Type type = behaviour.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(behaviour.GetType(), message)] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Coroutine coroutine = new Coroutine();
            Step(new Routine { owner = owner, body = body, coroutine = coroutine });
            return coroutine;
        }

        /// <summary>
        /// Runs a coroutine up to its next yield and queues it behind those already waiting.
        /// </summary>
        private static void Step(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext())
                {
                    routine.coroutine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return;
            }
            routine.readyFrame = Time.frameCount + 1;
            routine.readyTime = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds - 1e-4 : 0;
            waiting.Add(routine);
        }

        private static void ResumeCoroutines()
        {
            foreach (Routine routine in waiting.ToArray())
            {
                if (routine.readyFrame > Time.frameCount || routine.readyTime > Time.time || routine.body.Current is Coroutine inner && !inner.done)
                    continue;
                waiting.Remove(routine);
                if (!routine.owner.destroyed && routine.owner.gameObject.activeInHierarchy)
                    Step(routine);
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Time
    {
        public static float deltaTime { get { return 0.02f; } }
        public static double time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.name == rhs.name; }
        public static bool operator !=(Scene lhs, Scene rhs) { return !(lhs == rhs); }
        public override bool Equals(object other) { return other is Scene scene && scene == this; }
        public override int GetHashCode() { return name == null ? 0 : name.GetHashCode(); }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static List<GameObject> roots = new List<GameObject>();
        private static string activeName;
        private static string pendingName;
        internal static bool building;

        /// <summary>
        /// What the host hands in: the code that makes a scene's objects.
        /// </summary>
        public static void Register(string sceneName, Action builder)
        {
            builders[sceneName] = builder;
        }

        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' is not in the build.");
            pendingName = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeName };
        }

        public static Scene GetSceneByName(string sceneName)
        {
            return new Scene { name = sceneName == activeName ? sceneName : null };
        }

        internal static void FinishLoad()
        {
            if (pendingName == null)
                return;
            string sceneName = pendingName;
            pendingName = null;
            foreach (GameObject root in roots.ToArray())
                foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
                    PlayerLoop.Unloaded(behaviour);
            roots = new List<GameObject>();
            activeName = sceneName;
            building = true;
            try
            {
                builders[sceneName]();
            }
            finally
            {
                building = false;
            }
        }

        internal static void Reset()
        {
            roots = new List<GameObject>();
            activeName = pendingName = null;
        }

        internal static IEnumerable<GameObject> Roots() { return roots.ToArray(); }
        internal static bool IsRoot(GameObject go) { return roots.Contains(go); }
        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void Detach(GameObject go) { roots.Remove(go); }
    }
}
