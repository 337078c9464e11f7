// Stand-in for Unity's physics: gravity, the layer matrix, OverlapSphere and the fixed step (motion, resting on boxes, contact messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    #region Types

    /// <summary>How AddForce and AddTorque apply their vector.</summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    /// <summary>World axes a Rigidbody may not move along or turn about.</summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    /// <summary>The other side of a solid contact, as OnCollisionEnter receives it.</summary>
    public class Collision
    {
        /// <summary>
        /// Carries only the other collider, its rigidbody, transform and object; Unity's Collision
        /// also reports contact points, relative velocity and impulse, which this stub does not
        /// have.
        /// </summary>
        internal Collision(Collider i_Other)
        {
            collider = i_Other;
            rigidbody = i_Other.attachedRigidbody;
        }

        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
        public GameObject gameObject => transform.gameObject;
    }

    #endregion

    public static class Physics
    {
        #region State

        private const float k_Touch = 0.001f;        // boxes this close count as touching
        private const float k_RestTolerance = 0.1f;  // how far below a face a box's centre may start and still rest on it

        private static readonly uint[] m_Ignore = new uint[32];
        private static Dictionary<long, Contact> m_Contacts = new Dictionary<long, Contact>();
        internal static readonly List<Collider> m_Colliders = new List<Collider>();
        internal static readonly List<Rigidbody> m_Bodies = new List<Rigidbody>();

        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        /// <summary>A collider as seen at one moment of the step.</summary>
        private sealed class Entry
        {
            public Collider C;
            public Rigidbody Body;
            public Vector3 Min, Max;
            public bool Live;
        }

        /// <summary>A pair of colliders that overlapped in the last step.</summary>
        private sealed class Contact
        {
            public Collider A, B;
            public bool Trigger;
        }

        #endregion

        #region API

        public static void IgnoreLayerCollision(int i_Layer1, int i_Layer2, bool i_Ignore = true)
        {
            if (i_Layer1 < 0 || i_Layer1 > 31 || i_Layer2 < 0 || i_Layer2 > 31)
            {
                return;
            }
            uint bit1 = 1u << i_Layer1, bit2 = 1u << i_Layer2;
            m_Ignore[i_Layer1] = i_Ignore ? m_Ignore[i_Layer1] | bit2 : m_Ignore[i_Layer1] & ~bit2;
            m_Ignore[i_Layer2] = i_Ignore ? m_Ignore[i_Layer2] | bit1 : m_Ignore[i_Layer2] & ~bit1;
        }

        public static bool GetIgnoreLayerCollision(int i_Layer1, int i_Layer2)
        {
            return i_Layer1 >= 0 && i_Layer1 < 32 && i_Layer2 >= 0 && i_Layer2 < 32 && (m_Ignore[i_Layer1] >> i_Layer2 & 1) != 0;
        }

        /// <summary>Every live collider (triggers too) whose world box meets the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 i_Position, float i_Radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in m_Colliders.ToArray())
            {
                if (!c.IsLive)
                {
                    continue;
                }
                // The test uses the collider's world axis-aligned box, so a rotated box reaches
                // the sphere wherever that larger box does, while Unity tests the collider's true
                // shape; no layer mask is taken either.
                c.GetWorldBox(out Vector3 min, out Vector3 max);
                float dx = MathF.Max(MathF.Max(min.x - i_Position.x, i_Position.x - max.x), 0);
                float dy = MathF.Max(MathF.Max(min.y - i_Position.y, i_Position.y - max.y), 0);
                float dz = MathF.Max(MathF.Max(min.z - i_Position.z, i_Position.z - max.z), 0);
                if (dx * dx + dy * dy + dz * dz <= i_Radius * i_Radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        #endregion

        #region Step

        /// <summary>Clears gravity, the layer matrix, the registries and the contacts (EngineHost.Reset).</summary>
        internal static void ResetState()
        {
            gravity = new Vector3(0, -9.81f, 0);
            Array.Clear(m_Ignore, 0, m_Ignore.Length);
            m_Colliders.Clear();
            m_Bodies.Clear();
            m_Contacts.Clear();
        }

        /// <summary>One fixed step: move the dynamic bodies, rest them on static boxes, then send contact messages.</summary>
        internal static void Simulate(float i_DeltaTime)
        {
            List<Entry> all = Snapshot();
            foreach (Rigidbody body in m_Bodies.ToArray())
            {
                if (body.IsDynamic)
                {
                    // The only response here is lifting a dynamic body up onto static solid boxes;
                    // unlike Unity, bodies pass through each other, and through static boxes from
                    // the sides or below.
                    MoveAndRest(body, i_DeltaTime, all);
                }
                body.ClearForces();
            }
            UpdateContacts(Snapshot());
        }

        private static List<Entry> Snapshot()
        {
            List<Entry> all = new List<Entry>();
            foreach (Collider c in m_Colliders.ToArray())
            {
                Entry e = new Entry { C = c, Live = c.IsLive };
                if (e.Live)
                {
                    e.Body = c.attachedRigidbody;
                    c.GetWorldBox(out e.Min, out e.Max);
                }
                all.Add(e);
            }
            return all;
        }

        /// <summary>Integrates the body, then lifts its solid boxes whose centre was above a static face onto it.</summary>
        private static void MoveAndRest(Rigidbody i_Body, float i_Dt, List<Entry> i_All)
        {
            List<Entry> own = i_All.FindAll(e => e.Live && e.Body == i_Body && !e.C.isTrigger);
            // Where each box's centre stood at the step's start.
            List<Vector3> start = own.ConvertAll(e => (e.Min + e.Max) * 0.5f);
            i_Body.Integrate(i_Dt);
            foreach (Entry e in own)
            {
                e.C.GetWorldBox(out e.Min, out e.Max);
            }
            foreach (Entry s in i_All)
            {
                if (!s.Live || s.Body != null || s.C.isTrigger)
                {
                    continue;
                }
                for (int i = 0; i < own.Count; i++)
                {
                    Entry e = own[i];
                    if (e.Min.x >= s.Max.x || e.Max.x <= s.Min.x || e.Min.z >= s.Max.z || e.Max.z <= s.Min.z
                        || start[i].y < s.C.TopAt(start[i].x, start[i].z, out Vector3 normal) - k_RestTolerance)
                    {
                        continue;
                    }
                    float lift = s.C.TopAt((e.Min.x + e.Max.x) * 0.5f, (e.Min.z + e.Max.z) * 0.5f, out normal) - e.Min.y;
                    if (lift > 0)
                    {
                        i_Body.RestOn(lift, normal);
                        foreach (Entry o in own)
                        {
                            o.Min.y += lift;
                            o.Max.y += lift;
                        }
                    }
                }
            }
        }

        #endregion

        #region Contacts

        /// <summary>Finds the overlapping pairs and sends enter, stay and exit messages for them.</summary>
        private static void UpdateContacts(List<Entry> i_All)
        {
            Dictionary<long, Contact> before = m_Contacts;
            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            for (int i = 0; i < i_All.Count; i++)
            {
                Entry a = i_All[i];
                if (!a.Live || a.Body == null)
                {
                    continue;
                }
                for (int j = 0; j < i_All.Count; j++)
                {
                    Entry b = i_All[j];
                    // A pair of two bodies is taken once, from the earlier one.
                    if (j == i || !b.Live || (b.Body != null && j < i) || a.Body == b.Body || !Touch(a, b)
                        || GetIgnoreLayerCollision(a.C.gameObject.layer, b.C.gameObject.layer))
                    {
                        continue;
                    }
                    // Pairs here come from the colliders' world axis-aligned boxes, so rotated
                    // colliders can meet where Unity, which tests their real shapes, would report
                    // no contact.
                    long key = Key(a.C, b.C);
                    now[key] = before.TryGetValue(key, out Contact c) ? c : new Contact { A = a.C, B = b.C, Trigger = a.C.isTrigger || b.C.isTrigger };
                }
            }
            m_Contacts = now;
            foreach (KeyValuePair<long, Contact> pair in new List<KeyValuePair<long, Contact>>(now))
            {
                Contact c = pair.Value;
                if (!IsValid(c))
                {
                    now.Remove(pair.Key);
                }
                else if (!before.ContainsKey(pair.Key))
                {
                    Send(c, c.Trigger ? "OnTriggerEnter" : "OnCollisionEnter");
                }
                else if (c.Trigger)
                {
                    // Solid pairs get only OnCollisionEnter; unlike Unity, this stub never sends
                    // OnCollisionStay or OnCollisionExit.
                    Send(c, "OnTriggerStay");
                }
            }
            // Pairs that moved apart; a disabled, inactive, destroyed or ignored pair ends silently.
            foreach (KeyValuePair<long, Contact> pair in before)
            {
                if (pair.Value.Trigger && !now.ContainsKey(pair.Key) && IsValid(pair.Value))
                {
                    Send(pair.Value, "OnTriggerExit");
                }
            }
        }

        private static bool Touch(Entry i_A, Entry i_B)
        {
            return i_A.Min.x <= i_B.Max.x + k_Touch && i_B.Min.x <= i_A.Max.x + k_Touch
                && i_A.Min.y <= i_B.Max.y + k_Touch && i_B.Min.y <= i_A.Max.y + k_Touch
                && i_A.Min.z <= i_B.Max.z + k_Touch && i_B.Min.z <= i_A.Max.z + k_Touch;
        }

        private static long Key(Collider i_A, Collider i_B)
        {
            return ((long)Math.Min(i_A.m_Id, i_B.m_Id) << 32) | (uint)Math.Max(i_A.m_Id, i_B.m_Id);
        }

        private static bool IsValid(Contact i_C)
        {
            if (!i_C.A.IsLive || !i_C.B.IsLive || GetIgnoreLayerCollision(i_C.A.gameObject.layer, i_C.B.gameObject.layer))
            {
                return false;
            }
            Rigidbody a = i_C.A.attachedRigidbody, b = i_C.B.attachedRigidbody;
            return (a != null || b != null) && a != b;
        }

        /// <summary>Each side hears of the other on its own object and on its rigidbody's object.</summary>
        private static void Send(Contact i_C, string i_Name)
        {
            SendSide(i_C.A, i_C.B, i_Name, i_C.Trigger);
            SendSide(i_C.B, i_C.A, i_Name, i_C.Trigger);
        }

        private static void SendSide(Collider i_Self, Collider i_Other, string i_Name, bool i_Trigger)
        {
            if (i_Self == null || i_Other == null)
            {
                return;
            }
            object arg = i_Trigger ? i_Other : new Collision(i_Other);
            GameObject self = i_Self.gameObject;
            Rigidbody body = i_Self.attachedRigidbody;
            self.SendMessage(i_Name, arg);
            if (body != null && body.gameObject != self)
            {
                body.gameObject.SendMessage(i_Name, arg);
            }
        }

        #endregion
    }
}
