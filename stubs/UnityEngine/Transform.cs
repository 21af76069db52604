// Stand-in for the Unity engine: the transform hierarchy with local and world placement.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        Self = 1
    }

    public class Transform : Component
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = new Vector3(1f, 1f, 1f);
        [System.NonSerialized] internal Transform parentTransform;
        [System.NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        internal void CopyPlacement(Transform other)
        {
            localPos = other.localPos;
            localRot = other.localRot;
            localScl = other.localScl;
        }

        /// <summary>Setting the parent keeps the world placement, as in Unity.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (parentTransform == value)
                    return;
                Vector3 worldPos = position;
                Quaternion worldRot = rotation;
                Vector3 worldScale = lossyScale;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPos;
                rotation = worldRot;
                Vector3 parentScale = value != null ? value.lossyScale : new Vector3(1f, 1f, 1f);
                localScl = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
        }

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        /// <summary>
        /// Internal here, though lossyScale is public in Unity; the scales are multiplied axis by
        /// axis and parent rotation is ignored.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScl;
                for (Transform t = parentTransform; t != null; t = t.parentTransform)
                    s = new Vector3(s.x * t.localScl.x, s.y * t.localScl.y, s.z * t.localScl.z);
                return s;
            }
        }

        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        public Quaternion localRotation
        {
            get => localRot;
            set => localRot = value;
        }

        public Vector3 localScale
        {
            get => localScl;
            set => localScl = value;
        }

        public Vector3 localEulerAngles
        {
            get => localRot.eulerAngles;
            set => localRot = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                    return localPos;
                Vector3 s = parentTransform.lossyScale;
                Vector3 scaled = new Vector3(localPos.x * s.x, localPos.y * s.y, localPos.z * s.z);
                return parentTransform.position + parentTransform.rotation.Rotate(scaled);
            }
            set
            {
                if (parentTransform == null)
                {
                    localPos = value;
                    return;
                }
                Vector3 s = parentTransform.lossyScale;
                Vector3 local = parentTransform.rotation.Inverse.Rotate(value - parentTransform.position);
                localPos = new Vector3(Divide(local.x, s.x), Divide(local.y, s.y), Divide(local.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : Quaternion.Multiply(parentTransform.rotation, localRot);
            set => localRot = parentTransform == null ? value : Quaternion.Multiply(parentTransform.rotation.Inverse, value);
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 right => rotation.Rotate(new Vector3(1f, 0f, 0f));

        public Vector3 up => rotation.Rotate(new Vector3(0f, 1f, 0f));

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            localRot = Quaternion.Multiply(localRot, Quaternion.Euler(eulers));
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn.Rotate(position - point);
            rotation = Quaternion.Multiply(turn, rotation);
        }

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + rotation.Rotate(translation);
        }
    }

    /// <summary>A UI transform: its rect is its size, centred on its position.</summary>
    public class RectTransform : Transform
    {
        internal Vector2 size = new Vector2(100f, 100f);

        public Vector2 sizeDelta
        {
            get => size;
            set => size = value;
        }

        public Rect rect => new Rect { w = size.x, h = size.y };

        /// <summary>
        /// Corners come from the size centred on the position, ignoring the pivot and anchors that
        /// Unity's RectTransform uses; the order bottom-left, top-left, top-right, bottom-right
        /// matches Unity.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Vector3 s = lossyScale;
            float hx = size.x * s.x * 0.5f, hy = size.y * s.y * 0.5f;
            Vector3 p = position;
            fourCornersArray[0] = p + rotation.Rotate(new Vector3(-hx, -hy, 0f));
            fourCornersArray[1] = p + rotation.Rotate(new Vector3(-hx, hy, 0f));
            fourCornersArray[2] = p + rotation.Rotate(new Vector3(hx, hy, 0f));
            fourCornersArray[3] = p + rotation.Rotate(new Vector3(hx, -hy, 0f));
        }
    }
}
