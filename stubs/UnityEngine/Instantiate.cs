// Stand-in for Object.Instantiate: clones a whole tree of game objects with their components, as Unity does.
// What is copied follows Unity's serialization: the program's scripts keep their public and [SerializeField] fields;
// the engine's own components keep their state. Listeners added at run time, delegates and interface-typed fields are
// not copied. A reference to an object inside the cloned tree points at its clone; one outside keeps pointing there.
// Awake and OnEnable run once the whole clone is built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public partial class Object
    {
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject) return (T)Cloner.CopyAsset(original);
            var source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            Engine.Suspended++;
            try
            {
                clone = Cloner.Node(source, map);
                clone.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray()) Cloner.CopyFields(pair.Key, pair.Value, map);
                clone.transform.SetParent(parent, false);
            }
            finally
            {
                Engine.Suspended--;
            }
            Engine.Awaken(clone);
            return (T)map[original];
        }
    }

    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly Engine = typeof(Object).Assembly;

        internal static GameObject Node(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, (Transform)Activator.CreateInstance(source.transform.GetType(), true));
            clone.SetActiveQuietly(source.activeSelf);
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = clone.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledQuietly(b.enabled);
                map[c] = copy;
            }
            foreach (var child in source.transform.children.ToArray())
                Node(child.gameObject, map).transform.SetParent(clone.transform, false);
            return clone;
        }

        internal static Object CopyAsset(Object asset)
        {
            var copy = (Object)Activator.CreateInstance(asset.GetType(), true);
            CopyFields(asset, copy, new Dictionary<Object, Object>());
            copy.name = asset.name + "(Clone)";
            return copy;
        }

        internal static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject) return;
            for (var type = from.GetType(); type != typeof(Object) && type != typeof(Component) && type != typeof(Behaviour)
                 && type != typeof(MonoBehaviour) && type != typeof(EventSystems.UIBehaviour); type = type.BaseType)
            {
                foreach (var f in type.GetFields(Fields))
                {
                    if (!Copied(f)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static bool Copied(FieldInfo f)
        {
            var t = f.FieldType;
            if (f.IsInitOnly || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return false;
            if (f.DeclaringType == typeof(Transform)) return !f.Name.Contains("children") && !f.Name.Contains("parent");
            if (f.DeclaringType.Assembly == Engine) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized;
        }

        /// <summary>
        /// Any other reference is shared with the original here, such as a [Serializable] class
        /// instance or a Dictionary in a public field. Unity gives the clone its own copy of a
        /// serializable class, and leaves a type it cannot serialize at the clone's initial value.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array:
                    var copy = (Array)array.Clone();
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Remap(item, map));
                    return newList;
                default:
                    return value;
            }
        }
    }
}
