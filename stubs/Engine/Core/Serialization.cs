// Stand-in for the engine's serializer: which fields it keeps (public or [SerializeField], not static,
// readonly or [NonSerialized]), JsonUtility over them, and the copy Instantiate makes of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        public static FieldInfo[] Of(Type type)
        {
            if (cache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType)));
            return cache[type] = list.ToArray();
        }

        public static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsGenericType) return typeof(UnityEventBase).IsAssignableFrom(t);
            // Any struct counts as serializable here, marked [Serializable] or not; Unity keeps
            // only its own built-in structs and those marked [Serializable].
            return t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : Write(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping, TypeInfoResolver = new System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver() });

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            var obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json)) return;
            Fill(objectToOverwrite, JsonNode.Parse(json) as JsonObject);
        }

        static JsonNode Write(object value, Type type)
        {
            // Engine objects and null values both become JSON null here, whereas Unity writes
            // object references as instance IDs and, keeping no nulls, writes a null string as
            // empty and a null nested class as a default instance.
            if (value == null || value is Object) return null;
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt64(value));
            if (type.IsPrimitive || value is string || value is decimal) return JsonValue.Create(value);
            if (value is IList list)
            {
                var arr = new JsonArray();
                var elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                foreach (var item in list) arr.Add(Write(item, elem));
                return arr;
            }
            var o = new JsonObject();
            foreach (var f in SerializedFields.Of(type))
                if (!typeof(Object).IsAssignableFrom(f.FieldType) && !typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
                    o[f.Name] = Write(f.GetValue(value), f.FieldType);
            return o;
        }

        static void Fill(object target, JsonObject json)
        {
            if (json == null) return;
            foreach (var f in SerializedFields.Of(target.GetType()))
                if (json.TryGetPropertyValue(f.Name, out var node) && node != null && !typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(target, Read(node, f.FieldType, f.GetValue(target)));
        }

        static object Read(JsonNode node, Type type, object existing = null)
        {
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<JsonElement>().ValueKind == JsonValueKind.String ? (object)Enum.Parse(type, node.GetValue<string>()) : node.GetValue<long>());
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal)) return node.Deserialize(type);
            if (node is JsonArray arr)
            {
                var elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = arr.Select(n => n == null ? null : Read(n, elem)).ToList();
                if (type.IsArray)
                {
                    var a = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var l = (IList)Activator.CreateInstance(type);
                foreach (var i in items) l.Add(i);
                return l;
            }
            var obj = existing ?? Activator.CreateInstance(type, true);
            Fill(obj, node as JsonObject);
            return obj;
        }
    }

    /// <summary>Instantiate: copies a hierarchy with its serialized fields, remapping references into the copy.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                CopyFields(original, copy, o => o);
                return copy;
            }
            var sourceRoot = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = EngineLoop.loading;
            EngineLoop.loading = true;
            var root = CopyTree(sourceRoot, map);
            root.name = sourceRoot.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, o => o != null && map.TryGetValue(o, out var m) ? m : o);
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            EngineLoop.loading = wasLoading;
            if (!wasLoading && !root.IsAsset) EngineLoop.ActiveChanged(root, root.activeInHierarchy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.SetActive(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            var t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            if (src.transform is RectTransform sr && t is RectTransform r)
            {
                r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax; r.pivot = sr.pivot; r.sizeDelta = sr.sizeDelta;
            }
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(t, false);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Func<Object, Object> remap)
        {
            foreach (var f in SerializedFields.Of(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, remap));
        }

        static object CopyValue(object value, Type type, Func<Object, Object> remap)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return remap(o);
                case string _: return value;
                case UnityEventBase e: return e.CloneWith(remap);
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), arr.GetType().GetElementType(), remap), i);
                    return arr;
                case IList list:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, type.GetGenericArguments()[0], remap));
                    return copy;
            }
            if (type.IsPrimitive || type.IsEnum || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            var obj = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, obj, remap);
            return obj;
        }
    }
}
