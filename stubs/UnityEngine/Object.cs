// Stand-in for the engine: the base object, assets made in code, copies and serialization defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int ids;
        readonly int id = ++ids, born = Engine.gen;
        string nm = "";
        internal bool killed;
        internal bool dead => killed || born != Engine.gen;

        public string name
        {
            get => this is Component c ? c.go?.nm : nm;
            set { if (this is Component c) c.go.nm = value; else nm = value; }
        }

        public override string ToString() => name;
        public override int GetHashCode() => id;
        public override bool Equals(object o) => Same(this, o as Object) && (o is Object || o == null);

        static bool Same(Object a, Object b)
        {
            if (a is null) return b is null || b.dead;
            if (b is null) return a.dead;
            return ReferenceEquals(a, b);
        }
        public static bool operator ==(Object a, Object b) => Same(a, b);
        public static bool operator !=(Object a, Object b) => !Same(a, b);
        public static implicit operator bool(Object o) => !Same(o, null);

        public static void Destroy(Object obj) { if (obj && !Engine.doomed.Contains(obj)) Engine.doomed.Add(obj); }
        public static void DestroyImmediate(Object obj) { if (obj) Engine.Kill(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.go;
            // Given a child, this marks its root instead, whereas Unity honours only root objects
            // and warns otherwise.
            if (g) g.transform.root.gameObject.kind = 1;
        }

        /// <summary>
        /// Only components are searched, so asking for GameObject finds nothing here, unlike Unity.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type) => Engine.Live().SelectMany(g => g.comps).Where(type.IsInstanceOfType).ToArray<Object>();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        // Copies the whole hierarchy; references inside it are pointed at the copy.
        public static T Instantiate<T>(T original) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.go;
            // Unity can also clone assets such as materials or ScriptableObjects; this stub throws
            // for anything that is neither a GameObject nor a Component.
            if (src is null) throw new ArgumentException("Instantiate: not a scene object");
            var map = new Dictionary<Object, Object>();
            Engine.building++;
            try
            {
                Copy(src, null, map).name = src.name + "(Clone)";
                foreach (var p in map)
                    if (p.Key is Component c && !(c is Transform))
                        for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                            foreach (var f in t.GetFields(Serial.Declared))
                                if (Serial.Saved(f, t.Assembly == typeof(Object).Assembly)) f.SetValue(p.Value, Map(f.GetValue(c), map));
            }
            finally { Engine.building--; }
            Engine.Flush();
            return (T)map[original];
        }

        static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            var d = new GameObject(s.name) { layer = s.layer, tag = s.tag, active = s.active };
            Transform st = s.transform, dt = d.transform;
            dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
            if (parent is object) { dt.par = parent; parent.kids.Add(dt); }
            map[s] = d; map[st] = dt;
            foreach (var c in s.comps.ToArray()) if (!(c is Transform)) map[c] = d.AddComponent(c.GetType());
            foreach (var k in st.kids) Copy(k.gameObject, dt, map);
            return d;
        }

        static object Map(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a && a.Rank == 1)
            {
                var b = (Array)a.Clone();
                for (int i = 0; i < b.Length; i++) b.SetValue(Map(b.GetValue(i), map), i);
                return b;
            }
            if (v is IList l && Serial.IsList(v.GetType()))
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) n.Add(Map(x, map));
                return n;
            }
            return v;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            Serial.Defaults(o);
            return o;
        }
    }

    // What the engine's serializer gives fields it saves: "" strings, empty arrays and lists, new plain classes.
    internal static class Serial
    {
        internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>
        /// Outside the engine assembly only public fields count, with no check for SerializeField,
        /// so private fields marked that way get no default and are not copied by Instantiate,
        /// unlike in Unity.
        /// </summary>
        internal static bool Saved(FieldInfo f, bool anyAccess) =>
            !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (anyAccess || f.IsPublic);

        internal static void Defaults(object o, int depth = 0)
        {
            for (var t = o.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (Saved(f, false) && f.GetValue(o) == null && New(f.FieldType, depth) is object v) f.SetValue(o, v);
        }

        static bool Plain(Type e) => !e.IsArray && !IsList(e);

        static object New(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return t.GetArrayRank() == 1 && Plain(t.GetElementType()) ? Array.CreateInstance(t.GetElementType(), 0) : null;
            if (IsList(t)) return Plain(t.GetGenericArguments()[0]) ? Activator.CreateInstance(t) : null;
            // Nesting stops after seven levels of plain classes here, where Unity's serializer
            // goes to a depth limit of 10.
            if (depth > 6 || !t.IsClass || t.IsAbstract || !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly
                || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)
                || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null) return null;
            var v = Activator.CreateInstance(t, true);
            Defaults(v, depth + 1);
            return v;
        }
    }
}
