// Stand-in for Unity's UnityEngine.Transform and RectTransform: a real hierarchy with local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        #region State
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        #endregion

        #region Hierarchy
        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
        }

        public int childCount => m_Children.Count;

        /// <summary>
        /// An out-of-range index throws ArgumentOutOfRangeException from the List here, while Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int i_Index)
        {
            return m_Children[i_Index];
        }

        /// <summary>Moves under i_Parent (null: to the root), keeping the world pose when asked.</summary>
        public void SetParent(Transform i_Parent, bool i_WorldPositionStays = true)
        {
            if (ReferenceEquals(i_Parent, m_Parent))
            {
                return;
            }
            Vector3 position = this.position, scale = lossyScale;
            Quaternion rotation = this.rotation;
            bool wasActive = m_GameObject.activeInHierarchy;
            m_Parent?.m_Children.Remove(this);
            m_Parent = i_Parent;
            m_Parent?.m_Children.Add(this);
            if (i_WorldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
                Vector3 parentScale = m_Parent is null ? Vector3.one : m_Parent.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
            }
            if (wasActive != m_GameObject.activeInHierarchy)
            {
                m_GameObject.Propagate(!wasActive);
            }
        }
        #endregion

        #region Local
        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 localEulerAngles
        {
            get => m_LocalRotation.eulerAngles;
            set => m_LocalRotation = Quaternion.Euler(value);
        }
        #endregion

        #region World
        public Vector3 position
        {
            get => m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// This stub multiplies the local scales axis by axis and ignores rotation, while Unity
        /// derives lossyScale from the world matrix, so the two differ when a rotated child sits
        /// under a non-uniformly scaled parent.
        /// </summary>
        public Vector3 lossyScale => m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>A local point of this transform in world space (scale, rotate, move, up the parents).</summary>
        public Vector3 TransformPoint(Vector3 i_Point)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, i_Point);
            return m_Parent is null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 i_Point)
        {
            Vector3 p = m_Parent is null ? i_Point : m_Parent.InverseTransformPoint(i_Point);
            p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
        }

        private static float Div(float i_A, float i_B)
        {
            return i_B == 0 ? 0 : i_A / i_B;
        }
        #endregion

        #region Motion
        /// <summary>Moves along the transform's own axes.</summary>
        public void Translate(Vector3 i_Translation)
        {
            position += rotation * i_Translation;
        }

        public void Translate(float i_X, float i_Y, float i_Z)
        {
            Translate(new Vector3(i_X, i_Y, i_Z));
        }

        /// <summary>Turns about the transform's own axes, in degrees.</summary>
        public void Rotate(Vector3 i_Eulers)
        {
            m_LocalRotation = Quaternion.Normalize(m_LocalRotation * Quaternion.Euler(i_Eulers));
        }

        public void Rotate(float i_X, float i_Y, float i_Z)
        {
            Rotate(new Vector3(i_X, i_Y, i_Z));
        }
        #endregion
    }

    /// <summary>The anchored position is the local x and y (anchors at the parent's pivot).</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }
    }
}
