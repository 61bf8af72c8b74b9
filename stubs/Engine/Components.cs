// Stand-in for UnityEngine (core): Component, Behaviour, MonoBehaviour (coroutines), Transform and
// RectTransform (parent, ordered children, sibling order, local/world position with scale and a
// z rotation, size), and the plain native components CanvasGroup, Canvas and AudioSource.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's component classes on top of an owning GameObject. Each component reaches
    /// its object, and that object's RectTransform, through owner. Child searches walk
    /// Transform.children depth first. Changes to enabled are passed to Lifecycle, and coroutines
    /// to Coroutines. World positions are built parent by parent from local position, scale and z
    /// rotation.
    /// </summary>
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner?.rectTransform;

        internal void Attach(GameObject go)
        {
            owner = go;
            name = go.name;
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        /// <summary>Depth-first search from this object, active objects first; if only an inactive
        /// object carries one, that one is returned (placeholders may sit in inactive popups).</summary>
        public T GetComponentInChildren<T>()
        {
            // Unity's parameterless GetComponentInChildren looks only at active objects and gives
            // null when only inactive ones carry the component; this stub falls back to an
            // inactive match.
            T[] active = GetComponentsInChildren<T>(false);
            if (active.Length > 0)
                return active[0];
            T[] all = GetComponentsInChildren<T>(true);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(owner.rectTransform, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            GameObject go = t.gameObject;
            if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
                return;
            foreach (Component c in go.components)
            {
                if (c is T x && !c.destroyed)
                    found.Add(x);
            }
            foreach (Transform child in t.children)
                Collect(child, includeInactive, found);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                if (this is MonoBehaviour mb)
                    Lifecycle.UpdateBehaviour(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enabledState;
        internal bool startQueued;
        internal bool beingDestroyed;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine);
        }

        /// <summary>Starts the parameterless IEnumerator method of that name (any access level).</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(methodName, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                    return Coroutines.Start(this, (IEnumerator)m.Invoke(this, null));
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
            return null;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Vector3 scale = new Vector3(1, 1, 1);
        internal Vector3 localEuler;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        public Vector3 localScale
        {
            get => scale;
            set => scale = value;
        }

        /// <summary>World rotation; only the z angle takes part in the position maths.</summary>
        public Vector3 eulerAngles
        {
            get => ReferenceEquals(parentTransform, null) ? localEuler : Vector3.Sum(localEuler, parentTransform.eulerAngles);
            set => localEuler = ReferenceEquals(parentTransform, null) ? value : Vector3.Diff(value, parentTransform.eulerAngles);
        }

        public Vector3 position => ReferenceEquals(parentTransform, null) ? localPos : parentTransform.TransformPointInternal(localPos);

        public Transform parent => parentTransform;

        internal Transform RootTransform => ReferenceEquals(parentTransform, null) ? this : parentTransform.RootTransform;

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
                throw new IndexOutOfRangeException("Transform child out of bounds");
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return ReferenceEquals(parentTransform, null) ? 0 : parentTransform.children.FindIndex(t => ReferenceEquals(t, this));
        }

        public void SetSiblingIndex(int index)
        {
            if (ReferenceEquals(parentTransform, null))
                return;
            List<Transform> list = parentTransform.children;
            list.RemoveAll(t => ReferenceEquals(t, this));
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parentTransform))
                return;
            for (Transform t = newParent; !ReferenceEquals(t, null); t = t.parentTransform)
            {
                if (ReferenceEquals(t, this))
                    throw new InvalidOperationException("A transform can't be parented to itself or its children.");
            }
            Vector3 world = position;
            Transform oldRoot = RootTransform;
            SetParentRaw(newParent);
            if (worldPositionStays)
                localPos = ReferenceEquals(newParent, null) ? world : newParent.InverseTransformPoint(world);
            if (ReferenceEquals(newParent, null))
                gameObject.keepOnLoad = oldRoot.gameObject.keepOnLoad;
            if (!ReferenceEquals(newParent, null) && newParent.gameObject.live && !gameObject.live)
                Lifecycle.MakeLive(gameObject);
            else
                Lifecycle.RefreshActivation(gameObject);
        }

        internal void SetParentRaw(Transform newParent)
        {
            if (!ReferenceEquals(parentTransform, null))
                parentTransform.children.RemoveAll(t => ReferenceEquals(t, this));
            parentTransform = newParent;
            if (!ReferenceEquals(newParent, null))
                newParent.children.Add(this);
        }

        /// <summary>
        /// The angles are added straight to the local Euler angles, whereas Unity composes the turn
        /// as a quaternion in local space; the two agree only for turns about z alone.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localEuler = Vector3.Sum(localEuler, new Vector3(xAngle, yAngle, zAngle));
        }

        public Vector3 InverseTransformPoint(Vector3 worldPoint)
        {
            Vector3 p = ReferenceEquals(parentTransform, null) ? worldPoint : parentTransform.InverseTransformPoint(worldPoint);
            p = Vector3.Diff(p, localPos);
            p = RotateZ(p, -localEuler.z);
            return new Vector3(Divide(p.x, scale.x), Divide(p.y, scale.y), Divide(p.z, scale.z));
        }

        internal Vector3 TransformPointInternal(Vector3 localPoint)
        {
            Vector3 p = new Vector3(localPoint.x * scale.x, localPoint.y * scale.y, localPoint.z * scale.z);
            p = Vector3.Sum(RotateZ(p, localEuler.z), localPos);
            return ReferenceEquals(parentTransform, null) ? p : parentTransform.TransformPointInternal(p);
        }

        private static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        private static Vector3 RotateZ(Vector3 v, float degrees)
        {
            if (degrees == 0)
                return v;
            double r = degrees * Math.PI / 180.0;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    /// <summary>Anchors are centred (no stretching), so rect size is sizeDelta and
    /// anchoredPosition is localPosition's x and y.</summary>
    public sealed class RectTransform : Transform
    {
        internal Vector2 size = new Vector2(100, 100);
        internal Vector2 pivotPoint = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 sizeDelta
        {
            get => size;
            set => size = value;
        }

        public Vector2 pivot
        {
            get => pivotPoint;
            set => pivotPoint = value;
        }

        public Rect rect => new Rect(-pivotPoint.x * size.x, -pivotPoint.y * size.y, size.x, size.y);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPos.x, localPos.y);
            set => localPos = new Vector3(value.x, value.y, localPos.z);
        }

        public Vector2 offsetMin
        {
            get => new Vector2(localPos.x - size.x * pivotPoint.x, localPos.y - size.y * pivotPoint.y);
            set
            {
                Vector2 current = offsetMin;
                float dx = value.x - current.x, dy = value.y - current.y;
                size = new Vector2(size.x - dx, size.y - dy);
                anchoredPosition = new Vector2(localPos.x + dx * (1 - pivotPoint.x), localPos.y + dy * (1 - pivotPoint.y));
            }
        }

        internal void CopyGeometry(RectTransform from)
        {
            localPos = from.localPos;
            scale = from.scale;
            localEuler = from.localEuler;
            size = from.size;
            pivotPoint = from.pivotPoint;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float alphaValue = 1f;

        public float alpha
        {
            get => alphaValue;
            set => alphaValue = Math.Max(0f, Math.Min(1f, value));
        }
    }

    public sealed class Canvas : Behaviour
    {
        /// <summary>Nothing is laid out, so there is nothing to bring up to date.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    /// <summary>Silent: keeps its settings, plays nothing.</summary>
    public sealed class AudioSource : Behaviour
    {
        private AudioClip clipValue;
        private bool loopValue;

        public AudioClip clip
        {
            get => clipValue;
            set => clipValue = value;
        }

        public bool loop
        {
            get => loopValue;
            set => loopValue = value;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
