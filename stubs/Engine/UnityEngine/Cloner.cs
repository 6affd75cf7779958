// Stand-in for the Unity engine: Instantiate's copy of a GameObject tree. Fields are copied as Unity
// serialises them (public and [SerializeField] ones); references into the copied tree are re-pointed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static GameObject CloneTree(GameObject source, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var wasBuilding = World.building;
            World.building = true;
            GameObject root;
            try
            {
                root = MakeObjects(source, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component src) CopyFields(src, pair.Value, src.GetType(), map);
                }
                root.name = source.name + "(Clone)";
                var srcT = source.transform;
                var t = root.transform;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                    if (worldStays)
                    {
                        t.position = srcT.position;
                        t.rotation = srcT.rotation;
                    }
                }
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
            }
            finally
            {
                World.building = wasBuilding;
            }
            if (!World.building && root.activeInHierarchy) World.Activate(root);
            return root;
        }

        private static GameObject MakeObjects(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform);
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActiveSilently(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AddComponentNoLifecycle(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var cgo = MakeObjects(child.gameObject, map);
                cgo.transform.m_Parent = go.transform;
                go.transform.children.Add(cgo.transform);
            }
            return go;
        }

        public static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f)) yield return f;
                }
            }
        }

        private static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            foreach (var f in Fields(type))
            {
                if (f.Name == "m_Name" && src is Component) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null field stays null in the clone. Unity's serializer does not keep null for
            // [Serializable] custom classes, arrays or lists, so after Instantiate such a field
            // holds a new default instance or an empty collection.
            if (value == null) return null;
            var type = value.GetType();
            if (value is Object uo)
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is Delegate d) return Repoint(d, map);
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (var i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (value is Events.UnityEventBase ue) return ue.CloneWith(d2 => (Delegate)Repoint(d2, map));
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType)
            {
                object copy;
                try { copy = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { copy = RuntimeHelpers_GetUninitialized(type); }
                CopyFields(value, copy, type, map);
                return copy;
            }
            // Values of types that Unity does not serialize, such as dictionaries or classes
            // without [Serializable], come back as the same instance. The clone then shares them
            // with the original, whereas Unity leaves them at the values the clone's own field
            // initializers give.
            return value;
        }

        private static object RuntimeHelpers_GetUninitialized(Type t) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }

        private static object Repoint(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
            {
                object target;
                var p = part.Target != null && map.TryGetValue(part.Target, out target)
                    ? Delegate.CreateDelegate(part.GetType(), target, part.Method)
                    : part;
                result = Delegate.Combine(result, p);
            }
            return result;
        }

        /// <summary>Instantiate of an asset that is not a GameObject (a material, a sprite): a field copy.</summary>
        public static object CloneAsset(Object original)
        {
            var copy = Activator.CreateInstance(original.GetType(), true);
            for (var t = original.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.DeclaringType == typeof(Object)) continue;
                    // This is a shallow copy of every writable field, serialized or not. Lists,
                    // arrays and nested objects are shared with the original, where Unity's
                    // Instantiate of an asset gives the copy its own serialized collections.
                    if (!f.IsInitOnly) f.SetValue(copy, f.GetValue(original));
                }
            }
            return copy;
        }
    }
}
