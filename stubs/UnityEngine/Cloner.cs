// Stand-in for the Unity engine's Object.Instantiate: copies a GameObject hierarchy with its components'
// serialized field values, re-pointing references that lie inside the copy. Written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Action<Transform> place = null)
        {
            if (original is GameObject || original is Component)
            {
                GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var actives = new List<(GameObject, bool)>();
                GameObject copy = CopyTree(source, map, actives);
                copy.name = source.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
                place?.Invoke(copy.transform);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(pair.Key is Transform)) CopyFields(from, pair.Value, from.GetType(), map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Behaviour from) { Behaviour to = (Behaviour)pair.Value; to.enabledSelf = from.enabled; Host.Register(to); }
                foreach ((GameObject go, bool active) in actives) if (go != copy) go.SetActive(active);
                copy.SetActive(source.activeSelf);
                return (Object)map[original];
            }
            // Any other Object is copied member by member, with only top-level array fields copied
            // anew, so a List or class-typed field stays shared with the original; Unity's
            // Instantiate copies all serialized data of such an object.
            Object clone = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            clone.name = original.name + "(Clone)";
            foreach (FieldInfo field in Fields(original.GetType()))
                if (field.GetValue(original) is Array array) field.SetValue(clone, array.Clone());
            return clone;
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<(GameObject, bool)> actives)
        {
            GameObject copy = new GameObject(source.name);
            copy.SetActive(false);
            actives.Add((copy, source.activeSelf));
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            if (source.transform is RectTransform) copy.AddComponent<RectTransform>();
            CopyFields(source.transform, copy.transform, source.transform.GetType(), map);
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component added = (Component)Activator.CreateInstance(component.GetType(), true);
                added.gameObject = copy;
                copy.components.Add(added);
                map[component] = added;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map, actives).transform.SetParent(copy.transform, false);
            return copy;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            // Any [Serializable] type passes, so a Dictionary field is copied too, though Unity's
            // serializer does not copy Dictionary fields.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t));
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(type))
                if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                // A null stays null here; Unity's serializer gives a null field of a plain
                // [Serializable] class a new instance in the copy.
                case null: return null;
                case string _: return value;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case Array array:
                    Array newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Namespace == "UnityEngine")) return value;
            object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            CopyFields(value, copy, type, map);
            return copy;
        }
    }
}
