// Stand-in for the engine: game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true;
        internal int kind; // of a root: 0 in the loaded scene, 1 kept across loads, 2 prefab
        readonly Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every object here gets a RectTransform as its transform, while Unity gives a plain
            // GameObject a Transform and uses a RectTransform only for UI objects.
            tr = new RectTransform { go = this };
            comps.Add(tr);
            Engine.objects.Add(this);
        }

        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (tr.par is null || tr.par.go.activeInHierarchy);
        internal int Kind => tr.root.go.kind;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var g = new GameObject(type.ToString());
            // Unlike Unity, no MeshFilter or cube mesh is added; the primitive gets only a
            // MeshRenderer and a BoxCollider.
            g.AddComponent<MeshRenderer>();
            g.AddComponent<BoxCollider>();
            return g;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Serial.Defaults(c);
            Engine.Sync(c, true);
            Engine.Sync(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(this, includeInactive, l); return l.ToArray(); }
        static void Collect<T>(GameObject g, bool all, List<T> l)
        {
            if (!all && !g.activeInHierarchy) return;
            l.AddRange(g.comps.OfType<T>());
            foreach (var k in g.tr.kids) Collect(k.go, all, l);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, live, started;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled { get => on; set { if (on == value) return; on = value; Engine.Sync(this); } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
        // Stops only coroutines started by name, and none is started so.
        public void StopCoroutine(string methodName) { }
        public void StopAllCoroutines() => Engine.Stop(r => r.owner == this);

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Inv { m = this, n = methodName, t = Time.time + time });
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.m == this && i.n == methodName);
    }
}
