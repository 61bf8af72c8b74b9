// Stand-in for UnityEngine (core): UnityEngine.Object with Unity's "fake null" (a destroyed object
// compares equal to null and converts to false), Instantiate, Destroy, DontDestroyOnLoad and the
// FindObjectOfType lookups; also the SerializeField attribute.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        private static int nextInstanceId = 1;

        internal readonly int instanceId = Interlocked.Increment(ref nextInstanceId);
        internal string name = "";
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return destroyed;
            Object o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>Clones the GameObject subtree of original (a GameObject or a component) and returns the clone matching original.</summary>
        public static Object Instantiate(Object original)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            return Prefabs.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
                return;
            Lifecycle.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (ReferenceEquals(go, null))
                return;
            go.transform.RootTransform.gameObject.keepOnLoad = true;
        }

        /// <summary>The first live, active component of type T (for tests looking at the screen).</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>All live, active objects of type T (components or GameObjects).</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Lifecycle.LiveObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T g)
                    found.Add(g);
                foreach (Component c in go.components)
                {
                    if (c is T t && !c.destroyed)
                        found.Add(t);
                }
            }
            return found.ToArray();
        }
    }
}
