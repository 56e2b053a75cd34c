// Stand-in for the engine: the object registry, messages, coroutines, invokes and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static int gen, building, frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Inv> invokes = new List<Inv>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pending;
        internal static Scene scene;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        static double last = -1 / 60.0;

        internal class Inv { internal MonoBehaviour m; internal string n; internal float t; }

        // Active objects of the loaded scenes (not prefabs), in creation order.
        internal static GameObject[] Live() => objects.Where(g => !g.dead && g.Kind != 2 && g.activeInHierarchy).ToArray();
        static Component[] Comps() => objects.SelectMany(g => g.comps).ToArray();

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogError((e is TargetInvocationException t ? t.InnerException : e).ToString()); }
        }

        // Messages are found by name whatever their access, on the type or its bases.
        internal static object Call(object o, string n)
        {
            var t = o.GetType();
            if (!methods.TryGetValue((t, n), out var m))
            {
                for (var b = t; b != null && m == null; b = b.BaseType)
                    m = b.GetMethods(Serial.Declared).FirstOrDefault(x => x.Name == n && x.GetParameters().Length == 0 && !x.IsGenericMethodDefinition);
                methods[(t, n)] = m;
            }
            object r = null;
            if (m != null) Safe(() => r = m.Invoke(o, null));
            return r;
        }

        // Brings one component's messages in line with its object's state.
        internal static void Sync(Component c, bool awakeOnly = false)
        {
            var g = c.go;
            if (building > 0 || c.dead || g.Kind == 2) return;
            bool act = g.activeInHierarchy;
            if (act && !c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c.dead) return;
                act = g.activeInHierarchy;
            }
            if (awakeOnly) return;
            bool on = act && (!(c is Behaviour b) || b.enabled);
            if (on != c.live) { c.live = on; Call(c, on ? "OnEnable" : "OnDisable"); }
            if (!act) Stop(r => r.owner == c);
        }

        static void Node(GameObject g)
        {
            var cs = g.comps.ToArray();
            foreach (var c in cs) Sync(c, true);
            foreach (var c in cs) Sync(c);
        }
        internal static void Refresh(GameObject g)
        {
            if (building > 0 || g.dead) return;
            Node(g);
            foreach (var k in g.transform.kids.ToArray()) Refresh(k.go);
        }
        internal static void Flush()
        {
            if (building == 0) foreach (var g in objects.ToArray()) if (!g.dead) Node(g);
        }

        internal static void Kill(Object o)
        {
            if (o.dead) return;
            if (o is GameObject g)
            {
                var all = new List<GameObject>();
                Tree(g, all);
                foreach (var x in all) foreach (var c in x.comps.ToArray()) Off(c);
                foreach (var x in all) foreach (var c in x.comps.ToArray()) if (c.awoken) Call(c, "OnDestroy");
                g.transform.par?.kids.Remove(g.transform);
                foreach (var x in all) { x.killed = true; objects.Remove(x); foreach (var c in x.comps) c.killed = true; }
            }
            else if (o is Component c)
            {
                // Destroying a Transform does nothing here, with no message. Unity also keeps it
                // but logs an error.
                if (c is Transform) return;
                Off(c);
                if (c.awoken) Call(c, "OnDestroy");
                c.killed = true;
                c.go.comps.Remove(c);
            }
            else o.killed = true;
        }
        static void Tree(GameObject g, List<GameObject> all) { all.Add(g); foreach (var k in g.transform.kids) Tree(k.go, all); }
        static void Off(Component c) { if (c.live && !c.dead) { c.live = false; Call(c, "OnDisable"); } }

        internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator e)
        {
            if (m.dead || !m.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + m.name + "' is inactive!");
                return null;
            }
            var r = new Coroutine { owner = m, frame = frame };
            r.stack.Push(e);
            routines.Add(r);
            Advance(r);
            return r;
        }
        internal static void Stop(Predicate<Coroutine> p) { foreach (var r in routines) if (p(r)) r.done = true; }

        static void Advance(Coroutine r)
        {
            while (!r.done)
            {
                var e = r.stack.Peek();
                bool more = false, ok = false;
                Safe(() => { more = e.MoveNext(); ok = true; });
                if (!ok) { r.done = true; return; }
                if (!more) { r.stack.Pop(); r.done = r.stack.Count == 0; continue; }
                object y = e.Current;
                if (y is IEnumerator n && !(y is CustomYieldInstruction)) { r.stack.Push(n); continue; }
                r.wait = y;
                if (y is WaitForSeconds w) r.until = Time.time + w.seconds;
                return;
            }
        }
        static bool Ready(Coroutine r) => r.wait switch
        {
            WaitForSeconds _ => Time.time >= r.until,
            CustomYieldInstruction c => !c.keepWaiting,
            AsyncOperation a => a.isDone,
            Coroutine k => k.done,
            _ => true
        };

        // Input is handled after the frame's Start calls, as the engine's event system runs in Update.
        internal static void Starts()
        {
            foreach (var c in Comps()) if (c.live && !c.dead && !c.started) { c.started = true; Call(c, "Start"); }
        }

        internal static void Step()
        {
            double el = clock.Elapsed.TotalSeconds - last;
            if (el < 1 / 60.0) Thread.Sleep(TimeSpan.FromSeconds(1 / 60.0 - el));
            double now = clock.Elapsed.TotalSeconds;
            Time.deltaTime = (float)(now - last);
            Time.time += Time.deltaTime;
            last = now;
            frame++;
            Starts();
            foreach (var c in Comps()) if (c.live && !c.dead && c.started) Call(c, "Update");
            foreach (var r in routines.ToArray())
            {
                if (r.done) continue;
                if (r.owner.dead || !r.owner.go.activeInHierarchy) r.done = true;
                else if (r.frame != frame && Ready(r)) Advance(r);
            }
            routines.RemoveAll(r => r.done);
            foreach (var i in invokes.Where(i => i.t <= Time.time).OrderBy(i => i.t).ToArray())
                if (invokes.Remove(i) && !i.m.dead) Call(i.m, i.n);
            while (doomed.Count > 0) { var o = doomed[0]; doomed.RemoveAt(0); Kill(o); }
            if (pending != null) Load();
        }

        static void Load()
        {
            string n = pending;
            pending = null;
            foreach (var g in objects.ToArray()) if (!g.dead && g.transform.par is null && g.kind == 0) Kill(g);
            if (scene.name != null) SceneManager.Unloaded(scene);
            scene = new Scene(n);
            building++;
            try { builders[n](); }
            finally { building--; }
            Flush();
            SceneManager.Loaded(scene);
        }

        internal static void Reset()
        {
            foreach (var c in Comps()) Off(c);
            gen++;
            objects.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear();
            pending = null; scene = default; building = 0;
            SceneManager.Clear();
            Time.time = Time.deltaTime = 0;
            Input.touches = new Touch[0];
            last = clock.Elapsed.TotalSeconds - 1 / 60.0;
        }
    }
}
