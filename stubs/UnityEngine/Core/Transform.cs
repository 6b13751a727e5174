// Stands in for the Unity engine: the transform tree and the rectangle transforms of the UI.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1,
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        protected internal Transform()
        {
        }

        public Transform parent
        {
            get { return this.m_Parent; }
            set { this.SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }

                return t;
            }
        }

        public int childCount => this.m_Children.Count;

        public Vector3 localPosition
        {
            get { return this.GetLocalPosition(); }
            set { this.SetLocalPosition(value); }
        }

        public Quaternion localRotation
        {
            get { return this.m_LocalRotation; }
            set { this.m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return this.m_LocalScale; }
            set { this.m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return this.m_LocalRotation.eulerAngles; }
            set { this.m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return this.m_Parent == null ? this.localPosition : this.m_Parent.TransformPoint(this.localPosition); }
            set { this.localPosition = this.m_Parent == null ? value : this.m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return this.m_Parent == null ? this.m_LocalRotation : this.m_Parent.rotation * this.m_LocalRotation; }
            set { this.m_LocalRotation = this.m_Parent == null ? value : Quaternion.Inverse(this.m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return this.rotation.eulerAngles; }
            set { this.rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale => this.m_Parent == null ? this.m_LocalScale : Vector3.Scale(this.m_Parent.lossyScale, this.m_LocalScale);

        internal virtual Vector3 GetLocalPosition() => this.m_LocalPosition;

        internal virtual void SetLocalPosition(Vector3 value)
        {
            this.m_LocalPosition = value;
        }

        public Vector3 TransformPoint(Vector3 position) => this.position + this.rotation * Vector3.Scale(this.lossyScale, position);

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 s = this.lossyScale;
            Vector3 p = Quaternion.Inverse(this.rotation) * (position - this.position);
            return new Vector3(s.x == 0f ? 0f : p.x / s.x, s.y == 0f ? 0f : p.y / s.y, s.z == 0f ? 0f : p.z / s.z);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            this.position += relativeTo == Space.World ? translation : this.rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            this.m_LocalRotation = this.m_LocalRotation * Quaternion.Euler(eulers);
        }

        public void SetParent(Transform parent) => this.SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (this.m_Parent == parent)
            {
                return;
            }

            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make a transform a child of itself.");
                    return;
                }
            }

            Vector3 worldPosition = this.position;
            Quaternion worldRotation = this.rotation;
            Vector3 worldScale = this.lossyScale;
            bool wasActive = this.m_GameObject.activeInHierarchy;

            if (this.m_Parent != null)
            {
                this.m_Parent.m_Children.Remove(this);
            }
            else
            {
                EngineLoop.RemoveRoot(this.m_GameObject);
            }

            this.m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
            }
            else if (!this.m_GameObject.m_IsAsset)
            {
                EngineLoop.AddRoot(this.m_GameObject);
            }

            if (worldPositionStays)
            {
                this.rotation = worldRotation;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                this.m_LocalScale = new Vector3(
                    parentScale.x == 0f ? worldScale.x : worldScale.x / parentScale.x,
                    parentScale.y == 0f ? worldScale.y : worldScale.y / parentScale.y,
                    parentScale.z == 0f ? worldScale.z : worldScale.z / parentScale.z);
                this.position = worldPosition;
            }

            Engine.ActiveChanged(this.m_GameObject, wasActive);
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= this.m_Children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }

            return this.m_Children[index];
        }

        /// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }

                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.m_GameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }

                if (next == null)
                {
                    return null;
                }

                current = next;
            }

            return current;
        }

        public int GetSiblingIndex() => this.m_Parent != null ? this.m_Parent.m_Children.IndexOf(this) : EngineLoop.SceneRoots.IndexOf(this.m_GameObject);

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place in this stub, unlike Unity, which reorders root
            // objects within the scene hierarchy.
            if (this.m_Parent == null)
            {
                return;
            }

            List<Transform> siblings = this.m_Parent.m_Children;
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public void SetAsFirstSibling() => this.SetSiblingIndex(0);

        public void SetAsLastSibling() => this.SetSiblingIndex(int.MaxValue);

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < this.m_Children.Count; i++)
            {
                yield return this.m_Children[i];
            }
        }

        internal virtual void CopyFrom(Transform other)
        {
            this.m_LocalPosition = other.m_LocalPosition;
            this.m_LocalRotation = other.m_LocalRotation;
            this.m_LocalScale = other.m_LocalScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchoredPosition = Vector2.zero;
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1,
        }

        public Vector2 anchorMin { get { return this.m_AnchorMin; } set { this.m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return this.m_AnchorMax; } set { this.m_AnchorMax = value; } }
        public Vector2 anchoredPosition { get { return this.m_AnchoredPosition; } set { this.m_AnchoredPosition = value; } }
        public Vector2 sizeDelta { get { return this.m_SizeDelta; } set { this.m_SizeDelta = value; } }
        public Vector2 pivot { get { return this.m_Pivot; } set { this.m_Pivot = value; } }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(this.m_AnchoredPosition.x, this.m_AnchoredPosition.y, this.m_LocalPosition.z); }
            set
            {
                this.m_AnchoredPosition = value;
                this.m_LocalPosition.z = value.z;
            }
        }

        public Vector2 offsetMin
        {
            get { return this.m_AnchoredPosition - Vector2.Scale(this.m_SizeDelta, this.m_Pivot); }
            set
            {
                Vector2 offset = value - this.offsetMin;
                this.m_SizeDelta -= offset;
                this.m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - this.m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return this.m_AnchoredPosition + Vector2.Scale(this.m_SizeDelta, Vector2.one - this.m_Pivot); }
            set
            {
                Vector2 offset = value - this.offsetMax;
                this.m_SizeDelta += offset;
                this.m_AnchoredPosition += Vector2.Scale(offset, this.m_Pivot);
            }
        }

        /// <summary>The rectangle in local space: the size follows the anchors inside the parent (the screen for a root).</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = this.m_SizeDelta + Vector2.Scale(this.ParentSize, this.m_AnchorMax - this.m_AnchorMin);
                return new Rect(-this.m_Pivot.x * size.x, -this.m_Pivot.y * size.y, size.x, size.y);
            }
        }

        private Rect ParentRect => this.m_Parent is RectTransform p ? p.rect : new Rect(0f, 0f, Screen.width, Screen.height);

        private Vector2 ParentSize => this.ParentRect.size;

        private Vector2 AnchorReference
        {
            get
            {
                Rect parentRect = this.ParentRect;
                return parentRect.min + Vector2.Scale(parentRect.size, this.m_AnchorMin + Vector2.Scale(this.m_AnchorMax - this.m_AnchorMin, this.m_Pivot));
            }
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 p = this.AnchorReference + this.m_AnchoredPosition;
            return new Vector3(p.x, p.y, this.m_LocalPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            this.m_AnchoredPosition = (Vector2)value - this.AnchorReference;
            this.m_LocalPosition.z = value.z;
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 sizeDelta = this.m_SizeDelta;
            sizeDelta[i] = size - this.ParentSize[i] * (this.m_AnchorMax[i] - this.m_AnchorMin[i]);
            this.m_SizeDelta = sizeDelta;
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = this.rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            this.GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = this.TransformPoint(fourCornersArray[i]);
            }
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r)
            {
                this.m_AnchorMin = r.m_AnchorMin;
                this.m_AnchorMax = r.m_AnchorMax;
                this.m_AnchoredPosition = r.m_AnchoredPosition;
                this.m_SizeDelta = r.m_SizeDelta;
                this.m_Pivot = r.m_Pivot;
            }
            else
            {
                this.m_AnchoredPosition = other.m_LocalPosition;
            }
        }
    }
}
