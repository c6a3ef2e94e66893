/*
 * Engine stand-in: Transform (parenting, positions and scale; no rotation) and RectTransform with
 * Unity's documented rect maths. A root RectTransform is laid out against the screen, so world
 * units are screen pixels.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        private Transform m_Parent;
        protected Vector3 m_LocalPosition;
        private Vector3 m_LocalScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public virtual Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        /// <summary>
        /// Position, lossyScale and the point conversions leave rotation out, which Unity also
        /// applies; here a parent only scales and offsets the points of its children.
        /// </summary>
        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale;
            Vector3 offset = point - position;
            return new Vector3(offset.x / scale.x, offset.y / scale.y, scale.z == 0f ? 0f : offset.z / scale.z);
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            if (m_Parent != null)
                m_Parent.children.Remove(this);
            else
                SceneManager.Detach(gameObject);
            m_Parent = parent;
            if (parent != null)
                parent.children.Add(this);
            else
                SceneManager.AddRoot(gameObject);
            if (worldPositionStays)
            {
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
                position = worldPosition;
            }
            if (gameObject.activeInHierarchy)
                PlayerLoop.Awaken(gameObject);
        }

        /// <summary>
        /// The direct child of that name, active or not.
        /// </summary>
        public Transform FindChild(string name)
        {
            foreach (Transform child in children)
                if (child.name == name)
                    return child;
            return null;
        }

        internal override Component CopyFor(GameObject owner)
        {
            Transform copy = (Transform)base.CopyFor(owner);
            copy.children = new List<Transform>();
            copy.m_Parent = null;
            return copy;
        }

        /// <summary>
        /// Hands this transform's place in the tree to the one that replaces it.
        /// </summary>
        internal void MoveTo(Transform replacement)
        {
            Vector3 worldPosition = position;
            replacement.m_Parent = m_Parent;
            replacement.m_LocalScale = m_LocalScale;
            replacement.children = children;
            children = new List<Transform>();
            foreach (Transform child in replacement.children)
                child.m_Parent = replacement;
            if (m_Parent != null)
                m_Parent.children[m_Parent.children.IndexOf(this)] = replacement;
            replacement.gameObject = gameObject;
            replacement.position = worldPosition;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 anchoredPosition;

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchoredPosition.x, anchoredPosition.y, m_LocalPosition.z); }
            set { anchoredPosition = value; m_LocalPosition.z = value.z; }
        }

        private Rect ParentRect()
        {
            if (parent is RectTransform rectParent)
                return rectParent.rect;
            return parent == null ? new Rect(0f, 0f, Screen.width, Screen.height) : new Rect();
        }

        /// <summary>
        /// The parent-space point that anchoredPosition is measured from: the anchors' rect,
        /// interpolated by the pivot.
        /// </summary>
        private Vector2 AnchorReference()
        {
            Rect parentRect = ParentRect();
            Vector2 anchor = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
            return parentRect.min + Vector2.Scale(parentRect.size, anchor);
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                return new Vector3(reference.x + anchoredPosition.x, reference.y + anchoredPosition.y, m_LocalPosition.z);
            }
            set
            {
                anchoredPosition = (Vector2)value - AnchorReference();
                m_LocalPosition.z = value.z;
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentRect().size, anchorMax - anchorMin) + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            sizeDelta[i] = size - ParentRect().size[i] * (anchorMax[i] - anchorMin[i]);
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int i = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool fromEnd = edge == Edge.Top || edge == Edge.Right;
            anchorMin[i] = anchorMax[i] = fromEnd ? 1f : 0f;
            sizeDelta[i] = size;
            anchoredPosition[i] = fromEnd ? -inset - size * (1f - pivot[i]) : inset + size * pivot[i];
        }
    }
}
