// Stand-in for UnityEngine (core): GameObject, a node of the scene tree carrying components. Every
// GameObject's transform is a RectTransform. A GameObject is "live" once it is part of the running
// world (built as a scene object, instantiated, or added under a live object); prefab assets from
// Resources.Load are never live and get no messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal RectTransform rectTransform;
        internal bool activeSelfFlag = true;
        internal bool live;
        internal bool keepOnLoad;
        internal bool destroyQueued;
        internal bool dying;

        internal GameObject(string name)
        {
            this.name = name;
            rectTransform = new RectTransform();
            rectTransform.Attach(this);
            components.Add(rectTransform);
        }

        public Transform transform => rectTransform;

        public GameObject gameObject => this;

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = rectTransform; !ReferenceEquals(t, null); t = t.parentTransform)
                {
                    if (!t.gameObject.activeSelfFlag)
                        return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
                return;
            activeSelfFlag = value;
            Lifecycle.RefreshActivation(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                    return t;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            return rectTransform.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return rectTransform.GetComponentsInChildren<T>(includeInactive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponentInternal(typeof(T));
        }

        internal Component AddComponentInternal(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform))
                return rectTransform;
            Component c = (Component)Activator.CreateInstance(type, nonPublic: true);
            c.Attach(this);
            components.Add(c);
            if (live)
                Lifecycle.ComponentAdded(c);
            return c;
        }
    }
}
