// Stand-in for UnityEngine.GameObject: a node of the scene with its components and active state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        /// <summary>The root of a loaded prefab: not in the scene, so nothing under it is active or gets messages.</summary>
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Transform()) { }

        /// <summary>With the given transform (a RectTransform for a UI node).</summary>
        internal GameObject(string name, Transform t)
        {
            this.name = name;
            t.Attach(this);
            components.Add(t);
            Engine.Roots.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, where Unity rejects a tag that is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active || isAsset) return false;
                var p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool before = activeInHierarchy;
            active = value;
            bool after = activeInHierarchy;
            if (before != after) Engine.ActivationChanged(this, after);
        }

        /// <summary>Sets the flag alone, while a tree is being built (no lifecycle messages).</summary>
        internal void SetActiveQuietly(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) =>
            components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        /// <summary>
        /// Activity is not checked here; Unity's form without includeInactive skips components on
        /// inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>
        /// A name with '/' is compared whole here, where Unity reads it as a path down the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.AllObjects().FirstOrDefault(go => go.activeInHierarchy && go.name == name);
    }
}
