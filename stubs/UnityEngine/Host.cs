// Stand-in for Unity's player loop: the frame on simulated time, coroutines, deferred destroys and scene loading
// from the host's scene table, plus Time and Input, which the host (example/) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        // What each scene holds: the host fills it; loading a scene runs its builder.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static bool hasQuit { get; internal set; }

        public static IEnumerable<GameObject> roots
        {
            get { return objects.Where(g => g.transform.parent == null).ToList(); }
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            return objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList();
        }

        internal static void AddToScene(GameObject root)
        {
            var all = root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            foreach (var go in all)
                go.inScene = true;
            objects.AddRange(all);
            if (root.activeInHierarchy)
                Lifecycle.Refresh(root);
        }

        public static void LoadScene(string name)
        {
            foreach (var root in roots.Where(r => !r.keptOnLoad))
                DestroyNow(root);
            scenes[name]();
        }

        internal static AsyncOperation RequestLoad(string name)
        {
            var op = new AsyncOperation();
            pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !pendingDestroys.Contains(obj))
                pendingDestroys.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            var go = obj as GameObject;
            if (go == null)
            {
                var comp = (Component)obj;
                var mb = comp as MonoBehaviour;
                if (mb != null && mb.awoken)
                {
                    Lifecycle.SetEnabled(mb, false);
                    StopCoroutines(mb);
                    Lifecycle.Call(mb, "OnDestroy");
                }
                comp.owner.components.Remove(comp);
                comp.destroyed = true;
                return;
            }
            go.SetActive(false);
            var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            foreach (var mb in all.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(m => m.awoken))
            {
                StopCoroutines(mb);
                Lifecycle.Call(mb, "OnDestroy");
            }
            go.transform.SetParent(null, false);
            foreach (var g in all)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in coroutines.Where(c => c.owner == mb))
                c.done = true;
        }

        static void ForEachBehaviour(Action<MonoBehaviour> action)
        {
            foreach (var mb in ActiveObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                    action(mb);
        }

        // One frame: Start, physics, Update, coroutines, tweens, LateUpdate, then destroys and scene loads.
        public static void Step(float deltaTime)
        {
            Time.time += deltaTime;
            Time.frameCount++;

            ForEachBehaviour(mb =>
            {
                if (mb.started)
                    return;
                mb.started = true;
                var routine = Lifecycle.Call(mb, "Start") as IEnumerator;
                if (routine != null)
                    mb.StartCoroutine(routine);
            });
            Physics.Simulate(deltaTime);
            ForEachBehaviour(mb =>
            {
                if (mb.started)
                    Lifecycle.Call(mb, "Update");
            });
            foreach (var c in coroutines.ToList())
                if (!c.done && c.Ready())
                    c.Advance();
            coroutines.RemoveAll(c => c.done);
            DG.Tweening.DOTween.Step(deltaTime);
            ForEachBehaviour(mb =>
            {
                if (mb.started)
                    Lifecycle.Call(mb, "LateUpdate");
            });

            while (pendingDestroys.Count > 0)
            {
                var obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
            foreach (var load in pendingLoads.ToList())
            {
                pendingLoads.Remove(load);
                LoadScene(load.Key);
                load.Value.progress = 1f;
                load.Value.isDone = true;
            }
            Input.EndFrame();
        }
    }

    public class YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    // A running routine; a yielded IEnumerator runs nested inside it, as Unity does.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitFor;
        float waitStart;
        int waitFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            this.owner = owner;
            this.root = root;
            stack.Push(root);
        }

        internal bool Ready()
        {
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                done = true;
                return false;
            }
            if (waitFrame == Time.frameCount)
                return false;
            var seconds = waitFor as WaitForSeconds;
            if (seconds != null)
                return Time.time - waitStart >= seconds.seconds - 1e-4f;
            var other = waitFor as Coroutine;
            if (other != null)
                return other.done;
            var operation = waitFor as AsyncOperation;
            if (operation != null)
                return operation.isDone;
            var custom = waitFor as CustomYieldInstruction;
            if (custom != null)
                return !custom.keepWaiting;
            return true;
        }

        internal void Advance()
        {
            while (stack.Count > 0 && !done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[Error] coroutine of " + owner.GetType().Name + ": " + e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                var nested = top.Current as IEnumerator;
                if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = top.Current;
                waitStart = Time.time;
                waitFrame = Time.frameCount;
                return;
            }
            done = true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27,
        Menu = 319,
    }

    // The device's input for the current frame, set by the host.
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly Vector3 restingAcceleration = new Vector3(0f, 0f, -1f);

        public static Vector3 acceleration { get; private set; } = restingAcceleration;

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void Shake(Vector3 strongAcceleration)
        {
            acceleration = strongAcceleration;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            acceleration = restingAcceleration;
        }
    }
}
