// Stand-in for Unity's player loop, with the host entries that run frames and press keys (UnityEngine.dll): see README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        // One frame: scene loads, Start, Update, coroutines, due Invokes, LateUpdate,
        // end-of-frame coroutines, then deferred Destroys.
        public static void RunFrame(float deltaTime)
        {
            Engine.frame++;
            Engine.inFrame = true;
            Time.deltaTime = deltaTime;
            // The step is used as given, with no cap like Unity's Time.maximumDeltaTime, so a
            // large deltaTime makes every WaitForSeconds and Invoke due by then resume in this one
            // frame.
            Time.now += deltaTime;
            Engine.keysDown.Clear();
            Engine.keysDown.UnionWith(Engine.keysPressed);
            Engine.keysPressed.Clear();
            try
            {
                SceneManagement.SceneManager.Process();
                // No FixedUpdate is sent and no physics step runs, unlike Unity's player loop.
                Engine.EachBehaviour(b => !b.started, b => { b.started = true; Engine.Send(b, "Start"); });
                Engine.EachBehaviour(b => b.started, b => Engine.Send(b, "Update"));
                Coroutine.StepAll(false);
                Engine.RunInvokes();
                Engine.EachBehaviour(b => b.started, b => Engine.Send(b, "LateUpdate"));
                Engine.endOfFrame = true;
                // Nothing is rendered, so end-of-frame coroutines resume right after LateUpdate;
                // in Unity they wait until the frame has been rendered.
                Coroutine.StepAll(true);
                while (Engine.pendingDestroy.Count > 0)
                {
                    var list = Engine.pendingDestroy.ToArray();
                    Engine.pendingDestroy.Clear();
                    foreach (var o in list) Engine.DestroyNow(o);
                }
            }
            finally
            {
                Engine.inFrame = Engine.endOfFrame = false;
                Engine.keysDown.Clear();
            }
        }

        public static void PressKey(KeyCode key) => Engine.keysPressed.Add(key);
    }

    internal static class Engine
    {
        internal sealed class Invocation { public MonoBehaviour owner; public string name; public double due; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        internal static int frame;
        internal static bool inFrame, endOfFrame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Messages are found by name in the type and its base types, private ones included.
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.ContainsGenericParameters && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        // Exceptions are logged and the frame goes on, as in Unity.
        internal static bool Send(object target, string name, object arg = null)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
            return true;
        }

        internal static void EachBehaviour(Func<Behaviour, bool> when, Action<Behaviour> action)
        {
            foreach (var g in objects.ToArray())
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && b.running && !b.destroyed && when(b)) action(b);
        }

        internal static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.due <= Time.now + 1e-6).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Remove(i) || i.owner.destroyed) continue;
                if (!Send(i.owner, i.name))
                    Console.WriteLine("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
            }
        }

        // Awake the first time the component is active in the hierarchy, then OnEnable if enabled.
        internal static void Enable(Component c)
        {
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c.destroyed || c.running || (c is Behaviour b && !b.enabledField) || !c.gameObject.activeInHierarchy) return;
            c.running = true;
            Send(c, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            if (!c.running) return;
            c.running = false;
            Send(c, "OnDisable");
        }

        // Called when g's activeInHierarchy changed; walks the children that follow it.
        internal static void SetActivity(GameObject g, bool on)
        {
            foreach (var c in g.components.ToArray())
            {
                if (on && g.activeInHierarchy) Enable(c);
                else if (!on) { Disable(c); Coroutine.StopAll(c); }
            }
            foreach (var child in g.transform.children.ToArray())
                if (child.gameObject.active) SetActivity(child.gameObject, on);
        }

        internal static void FillSerialized(Component c)
        {
            for (var t = c.GetType(); !Object.IsBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Object.Serialized(f) || f.GetValue(c) != null) continue;
                    var type = f.FieldType;
                    if (type.IsArray) f.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                    else if (Object.IsList(type) || Object.IsSerializableClass(type)) f.SetValue(c, Activator.CreateInstance(type, true));
                }
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.Dead(o)) return;
            if (o is GameObject g)
            {
                Kill(g);
                g.transform.parentT?.children.Remove(g.transform);
            }
            else if (o is Transform) Console.WriteLine("Destroying the Transform component is not permitted: destroy the GameObject.");
            else if (o is Component c)
            {
                Disable(c);
                Coroutine.StopAll(c);
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            foreach (var c in g.components.ToArray()) { Disable(c); Coroutine.StopAll(c); }
            foreach (var child in g.transform.children.ToArray()) Kill(child.gameObject);
            foreach (var c in g.components.ToArray())
            {
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
            }
            g.destroyed = true;
            objects.Remove(g);
        }
    }
}
