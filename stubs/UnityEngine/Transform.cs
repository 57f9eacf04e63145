// Stand-in for Unity's Transform and RectTransform (UnityEngine.dll): see README.md.
using System.Collections.Generic;

namespace UnityEngine
{
    // Positions only: a child's position is its parent's position plus its localPosition (no rotation or scale).
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get { var p = localPosition; for (var t = parentT; t != null; t = t.parentT) p = Add(p, t.localPosition, 1); return p; }
            set => localPosition = parentT == null ? value : Add(value, parentT.position, -1);
        }

        static Vector3 Add(Vector3 a, Vector3 b, float k) => new Vector3(a.x + k * b.x, a.y + k * b.y, a.z + k * b.z);

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public void SetAsLastSibling()
        {
            // A root transform keeps its place here, unlike Unity, which moves it to the end of
            // its scene's root objects.
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var g = gameObject;
            bool was = g.activeInHierarchy;
            var world = position;
            if (parentT != null)
            {
                if (parent == null) g.sceneData = g.scene;
                parentT.children.Remove(this);
            }
            parentT = parent;
            parent?.children.Add(this);
            if (worldPositionStays) position = world;
            if (g.activeInHierarchy != was) Engine.SetActivity(g, !was);
        }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            rotation = other.rotation;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        // Anchors sit at the parent's centre, so the anchored position is the local position.
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r) { sizeDelta = r.sizeDelta; pivot = r.pivot; }
        }
    }
}
