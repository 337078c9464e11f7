// Stand-in for Unity's physics components: Rigidbody, Collider, BoxCollider and PhysicMaterial.
using System;

namespace UnityEngine
{
    /// <summary>A named surface material; carries no behaviour here.</summary>
    public class PhysicMaterial : Object
    {
        public PhysicMaterial()
        {
        }

        public PhysicMaterial(string i_Name)
        {
            name = i_Name;
        }
    }

    /// <summary>A body moved by Physics.Simulate unless it is kinematic.</summary>
    public class Rigidbody : Component
    {
        #region Fields

        private const float k_MaxAngularVelocity = 7f;  // Unity's default maxAngularVelocity

        private bool m_IsKinematic;
        private Vector3 m_Acceleration, m_VelocityChange, m_AngularAcceleration, m_AngularVelocityChange;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float mass { get; set; } = 1;
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }

        /// <summary>Making a body kinematic stops it, so it starts from rest when it is released.</summary>
        public bool isKinematic
        {
            get => m_IsKinematic;
            set
            {
                m_IsKinematic = value;
                if (value)
                {
                    velocity = Vector3.zero;
                    angularVelocity = Vector3.zero;
                }
            }
        }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        internal bool IsDynamic => !m_IsKinematic && this != null && gameObject.activeInHierarchy;

        #endregion

        #region API

        public void MovePosition(Vector3 i_Position)
        {
            position = i_Position;
        }

        public void MoveRotation(Quaternion i_Rotation)
        {
            rotation = i_Rotation;
        }

        public void AddForce(Vector3 i_Force, ForceMode i_Mode = ForceMode.Force)
        {
            Accumulate(ref m_Acceleration, ref m_VelocityChange, i_Force, i_Mode);
        }

        /// <summary>Torque in world axes; the inertia is taken as the mass about every axis.</summary>
        public void AddTorque(Vector3 i_Torque, ForceMode i_Mode = ForceMode.Force)
        {
            Accumulate(ref m_AngularAcceleration, ref m_AngularVelocityChange, i_Torque, i_Mode);
        }

        /// <summary>Pushes away from the point (moved down by the upwards modifier), fading to nothing at the radius.</summary>
        public void AddExplosionForce(float i_Force, Vector3 i_Position, float i_Radius, float i_UpwardsModifier = 0, ForceMode i_Mode = ForceMode.Force)
        {
            Vector3 away = position - i_Position;
            float distance = away.magnitude;
            if (i_Radius > 0 && distance > i_Radius)
            {
                return;
            }
            away += Vector3.up * i_UpwardsModifier;
            Vector3 direction = away.sqrMagnitude > 0 ? away.normalized : Vector3.up;
            AddForce(direction * (i_Force * (i_Radius > 0 ? 1 - distance / i_Radius : 1)), i_Mode);
        }

        #endregion

        #region Step

        private void Accumulate(ref Vector3 i_Acceleration, ref Vector3 i_Change, Vector3 i_Value, ForceMode i_Mode)
        {
            switch (i_Mode)
            {
                case ForceMode.Force: i_Acceleration += i_Value / mass; break;
                case ForceMode.Acceleration: i_Acceleration += i_Value; break;
                case ForceMode.Impulse: i_Change += i_Value / mass; break;
                default: i_Change += i_Value; break;
            }
        }

        internal void ClearForces()
        {
            m_Acceleration = m_VelocityChange = m_AngularAcceleration = m_AngularVelocityChange = Vector3.zero;
        }

        /// <summary>Forces and gravity into velocity, drags, the spin limit, constraints, then position and rotation.</summary>
        internal void Integrate(float i_Dt)
        {
            Vector3 v = velocity + (m_Acceleration + (useGravity ? Physics.gravity : Vector3.zero)) * i_Dt + m_VelocityChange;
            Vector3 w = angularVelocity + m_AngularAcceleration * i_Dt + m_AngularVelocityChange;
            v *= MathF.Max(0, 1 - drag * i_Dt);
            w *= MathF.Max(0, 1 - angularDrag * i_Dt);
            if (w.magnitude > k_MaxAngularVelocity)
            {
                w = w.normalized * k_MaxAngularVelocity;
            }
            velocity = v = Freeze(v, RigidbodyConstraints.FreezePositionX);
            angularVelocity = w = Freeze(w, RigidbodyConstraints.FreezeRotationX);
            transform.position += v * i_Dt;
            float angle = w.magnitude * i_Dt;
            if (angle > 0)
            {
                Vector3 axis = w.normalized * MathF.Sin(angle * 0.5f);
                transform.rotation = new Quaternion(axis.x, axis.y, axis.z, MathF.Cos(angle * 0.5f)) * transform.rotation;
            }
        }

        /// <summary>Zeroes the components whose flag is set; i_X is the X flag, Y and Z are the next bits.</summary>
        private Vector3 Freeze(Vector3 i_Value, RigidbodyConstraints i_X)
        {
            int x = (int)i_X, c = (int)constraints;
            return new Vector3((c & x) != 0 ? 0 : i_Value.x, (c & x << 1) != 0 ? 0 : i_Value.y, (c & x << 2) != 0 ? 0 : i_Value.z);
        }

        /// <summary>Lifts the body onto a face; a flat face takes out the velocity into it, a slope turns it along, keeping the speed.</summary>
        internal void RestOn(float i_Lift, Vector3 i_Normal)
        {
            transform.position += new Vector3(0, i_Lift, 0);
            Vector3 v = velocity;
            float into = Vector3.Dot(v, i_Normal);
            if (into < 0)
            {
                Vector3 along = v - i_Normal * into;
                velocity = i_Normal.y > 0.9999f || along.sqrMagnitude < 1e-8f ? along : along.normalized * v.magnitude;
            }
        }

        internal override void OnAdded()
        {
            Physics.m_Bodies.Add(this);
        }

        internal override void OnRemoved()
        {
            Physics.m_Bodies.Remove(this);
        }

        #endregion
    }

    /// <summary>A shape for contacts; only BoxCollider is used.</summary>
    public class Collider : Component
    {
        #region Fields

        private static int m_NextId;
        internal int m_Id;

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual Vector3 BoxCenter => Vector3.zero;
        internal virtual Vector3 BoxSize => Vector3.zero;
        internal bool IsLive => this != null && enabled && gameObject.activeInHierarchy;

        #endregion

        #region Geometry

        /// <summary>The axis-aligned world box around the 8 corners.</summary>
        internal void GetWorldBox(out Vector3 o_Min, out Vector3 o_Max)
        {
            o_Min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            o_Max = -o_Min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = Corner(i & 1, i >> 1 & 1, i >> 2 & 1);
                o_Min = new Vector3(MathF.Min(o_Min.x, p.x), MathF.Min(o_Min.y, p.y), MathF.Min(o_Min.z, p.z));
                o_Max = new Vector3(MathF.Max(o_Max.x, p.x), MathF.Max(o_Max.y, p.y), MathF.Max(o_Max.z, p.z));
            }
        }

        /// <summary>Height of the top face at (x, z) clamped into the face, and its normal; a box on its side counts as flat at its top.</summary>
        internal float TopAt(float i_X, float i_Z, out Vector3 o_Normal)
        {
            o_Normal = transform.rotation * Vector3.up;
            if (o_Normal.y < 0.5f)
            {
                o_Normal = Vector3.up;
                GetWorldBox(out _, out Vector3 max);
                return max.y;
            }
            float minX = float.MaxValue, maxX = float.MinValue, minZ = float.MaxValue, maxZ = float.MinValue;
            Vector3 p = Vector3.zero;
            for (int i = 0; i < 4; i++)
            {
                p = Corner(i & 1, 1, i >> 1);
                minX = MathF.Min(minX, p.x);
                maxX = MathF.Max(maxX, p.x);
                minZ = MathF.Min(minZ, p.z);
                maxZ = MathF.Max(maxZ, p.z);
            }
            float x = Math.Clamp(i_X, minX, maxX), z = Math.Clamp(i_Z, minZ, maxZ);
            return p.y - (o_Normal.x * (x - p.x) + o_Normal.z * (z - p.z)) / o_Normal.y;
        }

        /// <summary>A world corner of the box; each argument picks the low (0) or high (1) side of an axis.</summary>
        private Vector3 Corner(int i_X, int i_Y, int i_Z)
        {
            Vector3 c = BoxCenter, h = BoxSize * 0.5f;
            return transform.TransformPoint(new Vector3(c.x + (i_X * 2 - 1) * h.x, c.y + (i_Y * 2 - 1) * h.y, c.z + (i_Z * 2 - 1) * h.z));
        }

        #endregion

        #region Registry

        internal override void OnAdded()
        {
            m_Id = ++m_NextId;
            Physics.m_Colliders.Add(this);
        }

        internal override void OnRemoved()
        {
            Physics.m_Colliders.Remove(this);
        }

        #endregion
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);

        internal override Vector3 BoxCenter => center;
        internal override Vector3 BoxSize => size;
    }
}
