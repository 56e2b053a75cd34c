// Stand-in for the engine: assets loaded from the stand-in's JSON data files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class AssetData
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string relativePath) where T : Object => (T)Load(typeof(T), relativePath);

        internal static void ClearCache() => cache.Clear();

        static Object Load(Type type, string relativePath)
        {
            string path = Path.GetFullPath(Path.Combine(Host.AssetsPath, relativePath));
            if (cache.TryGetValue(path, out var cached) && cached) return cached;
            using var doc = JsonDocument.Parse(File.ReadAllText(path));
            var asset = ScriptableObject.CreateInstance(type);
            asset.name = Path.GetFileNameWithoutExtension(path);
            cache[path] = asset;
            Fill(asset, doc.RootElement);
            return asset;
        }

        internal static void Fill(object target, JsonElement data, List<Object> made = null) =>
            Fill(target, data, (target as Object)?.name, made);

        static void Fill(object target, JsonElement data, string owner, List<Object> made)
        {
            if (data.ValueKind != JsonValueKind.Object) return;
            foreach (var p in data.EnumerateObject())
            {
                var f = target.GetType().GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
                if (f != null && !f.IsInitOnly) f.SetValue(target, Value(f.FieldType, p.Value, f.GetValue(target), owner, made));
            }
        }

        static float F(JsonElement a, int i, float otherwise = 0f) => i < a.GetArrayLength() ? a[i].GetSingle() : otherwise;

        static object Value(Type t, JsonElement v, object current, string owner, List<Object> made)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
            if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t);
            if (t == typeof(Vector3)) return new Vector3(F(v, 0), F(v, 1), F(v, 2));
            if (t == typeof(Color)) return new Color(F(v, 0), F(v, 1), F(v, 2), F(v, 3, 1f));
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return string.IsNullOrEmpty(v.GetString()) ? null : Load(t, v.GetString());
            Object o = null;
            if (t == typeof(Sprite)) o = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            else if (t == typeof(Material)) o = new Material();
            else if (t == typeof(GameObject))
            {
                var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
                go.transform.localScale = new Vector3(F(v, 0), F(v, 1), F(v, 2));
                Host.MakePrefab(go);
                o = go;
            }
            if (o is object)
            {
                o.name = t == typeof(GameObject) ? owner : v.GetString();
                made?.Add(o);
                return o;
            }
            if (t.IsArray || Serial.IsList(t))
            {
                var e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (var x in v.EnumerateArray()) items.Add(Value(e, x, null, owner, made));
                if (!t.IsArray) { var list = (IList)Activator.CreateInstance(t); foreach (var x in items) list.Add(x); return list; }
                var array = Array.CreateInstance(e, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            if (current == null)
            {
                current = Activator.CreateInstance(t, true);
                Serial.Defaults(current);
            }
            Fill(current, v, owner, made);
            return current;
        }
    }
}
