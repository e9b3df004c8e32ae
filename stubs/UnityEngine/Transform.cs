// Stand-in for Unity's Transform and RectTransform: a tree of local positions, z rotations and
// scales; world values are worked out through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        internal float localAngle;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        float angle
        {
            get { return localAngle + (parentTransform == null ? 0 : parentTransform.angle); }
            set { localAngle = value - (parentTransform == null ? 0 : parentTransform.angle); }
        }

        Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null) return localPosition;
                var p = Vector3.Scale(parentTransform.lossyScale, localPosition);
                return parentTransform.position + Quaternion.Rotate(parentTransform.angle, p);
            }
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                var p = Quaternion.Rotate(-parentTransform.angle, value - parentTransform.position);
                var s = parentTransform.lossyScale;
                localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            }
        }

        public Vector3 eulerAngles
        {
            // Only the z angle exists here, so x and y always read 0, unlike Unity's full 3D
            // rotation.
            get { return new Vector3(0, 0, ((angle % 360) + 360) % 360); }
            set { angle = value.z; }
        }

        public Quaternion rotation { get { return new Quaternion(angle); } set { angle = value.z; } }
        public Vector3 right { get { return Quaternion.Rotate(angle, Vector3.right); } }

        public void SetParent(Transform p)
        {
            var pos = position;
            var rot = angle;
            var scale = lossyScale;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            var s = p == null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(scale.x / s.x, scale.y / s.y, scale.z / s.z);
            position = pos;
            angle = rot;
        }

        /// <summary>
        /// Only a direct child with the exact name is matched. Unity's Find also follows a path
        /// such as "a/b".
        /// </summary>
        public Transform Find(string childName)
        {
            return children.Find(c => c.name == childName);
        }

        public void SetAsLastSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }

        public void SetAsFirstSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
