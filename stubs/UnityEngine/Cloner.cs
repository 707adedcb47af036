// Stand-in for Unity's Instantiate: a deep copy of an object tree whose serialized fields are
// copied by Unity's rules, with references to objects inside the tree pointing to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is GameObject g ? g : ((Component)original).m_GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            clone.m_Name = source.m_Name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.children.Add(t);
                if (worldPositionStays) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
            }
            else
            {
                t.m_LocalPosition = source.transform.position;
                t.m_LocalRotation = source.transform.rotation;
                Engine.AddRoot(clone);
            }
            foreach (var o in map.Values) if (o is Component c) Engine.Register(c);
            if (clone.activeInHierarchy) Engine.Activate(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.m_Name, src.transform is RectTransform, true);
            go.isAsset = false;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in src.transform.children)
            {
                var cc = CloneTree(ch.m_GameObject, map);
                cc.transform.m_Parent = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType(), true))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, 0));
        }

        /// <summary>
        /// The fields that Unity serializes: public or [SerializeField], not static, readonly or
        /// [NonSerialized]; for the engine's own components, all of their state.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type, bool components)
        {
            var result = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (components && (t == typeof(Component) || t == typeof(Object))) break;
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Skipped here even under [field: SerializeField], which makes Unity serialize
                    // an auto-property's backing field.
                    if (f.Name.Contains("k__BackingField") && !engine) continue;
                    if (engine && components) { if (!f.IsDefined(typeof(SerializeField), false) && !f.IsPublic) continue; }
                    else if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    result.Add(f);
                }
            }
            return result;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
            if (t.IsGenericType || t.IsAbstract || t.IsInterface) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && t != typeof(decimal);
        }
        static bool IsSerializableElement(Type e)
        {
            return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e);
        }

        internal static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            // A null stays null here; outside [SerializeReference], Unity's serializer gives a
            // null array, list or [Serializable]-class field a new empty or default value in the
            // clone.
            if (v == null) return null;
            if (v is Object o) return map != null && map.TryGetValue(o, out var mapped) ? mapped : o;
            Type vt = v.GetType();
            // Structs are copied whole here, so their unserialized fields come along and object
            // references or lists inside them are not redirected to the clone's objects or copied;
            // Unity copies a struct's serialized fields one by one.
            if (vt.IsValueType || v is string) return v;
            if (depth > 10) return null;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), vt.GetElementType(), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(vt);
                Type et = vt.GetGenericArguments()[0];
                foreach (var item in list) copy.Add(CopyValue(item, et, map, depth + 1));
                return copy;
            }
            if (!IsSerializableType(vt)) return null;
            // Copies by the value's runtime type; without [SerializeReference], Unity serializes a
            // plain class by the field's declared type, so a derived instance comes back as the
            // base type.
            object n = New(vt);
            foreach (var f in SerializedFields(vt, false)) f.SetValue(n, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
            return n;
        }

        internal static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
