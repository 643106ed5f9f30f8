// Stand-in for UnityEngine.Object: names, Unity-null after Destroy, DontDestroyOnLoad.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public override int GetHashCode() => base.GetHashCode();
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override string ToString() => name ?? GetType().Name;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>As in Unity, the object goes at the end of the current frame.</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        /// <summary>
        /// Does nothing here; Unity keeps the target's root object alive when a new scene is
        /// loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.Roots.ToArray())
                if (go.activeSelf) found.AddRange(go.GetComponentsInChildren<T>(false));
            return found.ToArray();
        }
    }
}
