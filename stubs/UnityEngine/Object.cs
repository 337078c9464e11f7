// Stand-in for Unity's object model: UnityEngine.Object (fake null, Instantiate, Destroy), GameObject and Component.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        #region State
        private string m_Name = "";
        internal bool m_Destroyed;
        #endregion

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value;
        }

        #region Fake null
        // As Unity: a destroyed object equals null.
        public static bool operator ==(Object i_A, Object i_B)
        {
            bool aNull = i_A is null, bNull = i_B is null;
            if (aNull || bNull)
            {
                return (aNull || i_A.m_Destroyed) && (bNull || i_B.m_Destroyed);
            }
            return ReferenceEquals(i_A, i_B);
        }

        public static bool operator !=(Object i_A, Object i_B)
        {
            return !(i_A == i_B);
        }

        public static implicit operator bool(Object i_Object)
        {
            return i_Object != null;
        }
        #endregion

        #region Lifetime
        /// <summary>Removed at the end of the frame (OnDisable, OnDestroy first).</summary>
        public static void Destroy(Object i_Object)
        {
            if (i_Object != null)
            {
                EngineHost.QueueDestroy(i_Object);
            }
        }

        /// <summary>Keeps a root object across scene loads.</summary>
        public static void DontDestroyOnLoad(Object i_Object)
        {
            GameObject go = i_Object as GameObject ?? (i_Object as Component)?.gameObject;
            if (go != null)
            {
                // Any object is marked kept here, whether or not it is a root; Unity applies
                // DontDestroyOnLoad only to root GameObjects, or to components on them, and warns
                // otherwise.
                go.m_Kept = true;
            }
        }
        #endregion

        #region Instantiate
        public static T Instantiate<T>(T i_Original) where T : Object
        {
            return Instantiate(i_Original, null);
        }

        /// <summary>
        /// Clones the hierarchy of a GameObject (or of a component's object): new components through their
        /// constructors, then their serialized fields copied with references inside the hierarchy remapped.
        /// Awake and OnEnable come once the whole clone exists.
        /// </summary>
        public static T Instantiate<T>(T i_Original, Transform i_Parent) where T : Object
        {
            GameObject source = i_Original as GameObject ?? (i_Original as Component)?.gameObject;
            // Only GameObjects and Components can be cloned in this stub, so a ScriptableObject or
            // other Object throws here; Unity's Instantiate clones such objects too.
            if (source == null)
            {
                throw new ArgumentException("Instantiate needs a live GameObject or Component");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> pairs = new List<Component>();
            EngineHost.Build(() =>
            {
                GameObject root = Clone(source, map, pairs);
                root.name = source.name + "(Clone)";
                if (i_Parent == null)
                {
                    root.m_Transform.m_LocalPosition = source.m_Transform.position;
                    root.m_Transform.m_LocalRotation = source.m_Transform.rotation;
                }
                else
                {
                    root.m_Transform.SetParent(i_Parent, false);
                }
                for (int i = 0; i < pairs.Count; i += 2)
                {
                    CopyFields(pairs[i], pairs[i + 1], map, 0);
                    if (pairs[i] is Behaviour b)
                    {
                        ((Behaviour)pairs[i + 1]).m_Enabled = b.m_Enabled;
                    }
                }
                for (int i = 1; i < pairs.Count; i += 2)
                {
                    pairs[i].OnAdded();
                }
            });
            return (T)map[i_Original];
        }

        private static GameObject Clone(GameObject i_Source, Dictionary<Object, Object> i_Map, List<Component> i_Pairs)
        {
            Transform from = i_Source.m_Transform;
            GameObject go = new GameObject(i_Source.name, from is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.m_ActiveSelf = i_Source.m_ActiveSelf;
            go.tag = i_Source.tag;
            go.layer = i_Source.layer;
            Transform to = go.m_Transform;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            i_Map[i_Source] = go;
            i_Map[from] = to;
            for (int i = 1; i < i_Source.m_Components.Count; i++)
            {
                Component original = i_Source.m_Components[i];
                Component clone = (Component)Activator.CreateInstance(original.GetType(), true);
                go.Attach(clone, false);
                i_Map[original] = clone;
                i_Pairs.Add(original);
                i_Pairs.Add(clone);
            }
            foreach (Transform child in from.m_Children)
            {
                Transform copy = Clone(child.m_GameObject, i_Map, i_Pairs).m_Transform;
                copy.m_Parent = to;
                to.m_Children.Add(copy);
            }
            return go;
        }

        /// <summary>
        /// Copies what Unity serializes: public and [SerializeField] fields (every field of the stand-ins' own
        /// types), not readonly, [NonSerialized] or delegate fields, nor the engine's bookkeeping.
        /// </summary>
        private static void CopyFields(object i_From, object i_To, Dictionary<Object, Object> i_Map, int i_Depth)
        {
            for (Type t = i_From.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)
                        || !(stub || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    object value = CopyValue(f.GetValue(i_From), i_Map, i_Depth, out bool copied);
                    if (copied)
                    {
                        f.SetValue(i_To, value);
                    }
                }
            }
        }

        private static object CopyValue(object i_Value, Dictionary<Object, Object> i_Map, int i_Depth, out bool o_Copied)
        {
            o_Copied = true;
            Type t = i_Value?.GetType();
            if (i_Value == null || t.IsValueType || i_Value is string)
            {
                return i_Value;
            }
            if (i_Value is Object o)
            {
                return i_Map.TryGetValue(o, out Object clone) ? clone : o;
            }
            if (i_Value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item = CopyValue(array.GetValue(i), i_Map, i_Depth + 1, out bool ok);
                    copy.SetValue(ok ? item : array.GetValue(i), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object element in (IList)i_Value)
                {
                    object item = CopyValue(element, i_Map, i_Depth + 1, out bool ok);
                    copy.Add(ok ? item : element);
                }
                return copy;
            }
            // A [Serializable] class of the project's (or a stand-in's) is copied by value, as Unity does.
            if (i_Depth < 10 && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System") && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(i_Value, copy, i_Map, i_Depth + 1);
                return copy;
            }
            o_Copied = false;
            return null;
        }
        #endregion
    }

    public sealed class GameObject : Object
    {
        #region State
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_Kept;
        #endregion

        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>typeof(RectTransform) among the types gives the object a RectTransform.</summary>
        public GameObject(string i_Name, params Type[] i_Components)
        {
            name = i_Name;
            s_All.Add(this);
            m_Transform = Array.IndexOf(i_Components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            foreach (Type type in i_Components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        #region Properties
        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here; Unity expects a layer from 0 to 31 and logs an
        /// error when given one outside that range.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Destroyed && m_ActiveSelf && (m_Transform.m_Parent is null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);
        #endregion

        #region Activation
        public void SetActive(bool i_Value)
        {
            if (m_Destroyed || m_ActiveSelf == i_Value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = i_Value;
            if (was != activeInHierarchy)
            {
                Propagate(!was);
            }
        }

        /// <summary>Sends Awake/OnEnable or OnDisable down the hierarchy, stopping where a message undid it.</summary>
        internal void Propagate(bool i_On)
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (activeInHierarchy != i_On)
                {
                    return;
                }
                if (c is MonoBehaviour mb)
                {
                    if (i_On)
                    {
                        mb.Activate();
                    }
                    else
                    {
                        // As in Unity, an object that goes inactive stops its scripts' coroutines.
                        mb.Deactivate();
                        mb.StopAllCoroutines();
                    }
                }
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && activeInHierarchy == i_On)
                {
                    child.m_GameObject.Propagate(i_On);
                }
            }
        }
        #endregion

        #region Components
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type i_Type)
        {
            // On a destroyed object this stub returns null, whereas Unity throws a
            // MissingReferenceException when AddComponent is called on a destroyed GameObject.
            if (m_Destroyed)
            {
                return null;
            }
            Component c = (Component)Activator.CreateInstance(i_Type, true);
            Attach(c, true);
            return c;
        }

        internal void Attach(Component i_Component, bool i_Added)
        {
            i_Component.m_GameObject = this;
            if (i_Component.IsUI && !(m_Transform is RectTransform))
            {
                UseRect();
            }
            m_Components.Add(i_Component);
            if (i_Added)
            {
                i_Component.OnAdded();
            }
            if (i_Component is MonoBehaviour mb)
            {
                EngineHost.Added(mb);
            }
        }

        /// <summary>Swaps the Transform for a RectTransform in place, keeping its values and hierarchy.</summary>
        private void UseRect()
        {
            Transform old = m_Transform;
            RectTransform rect = new RectTransform
            {
                m_GameObject = this,
                m_LocalPosition = old.m_LocalPosition,
                m_LocalRotation = old.m_LocalRotation,
                m_LocalScale = old.m_LocalScale,
                m_Parent = old.m_Parent,
                m_Children = old.m_Children
            };
            if (!(old.m_Parent is null))
            {
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rect;
            }
            foreach (Transform child in rect.m_Children)
            {
                child.m_Parent = rect;
            }
            m_Components[0] = m_Transform = rect;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            return m_Components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
        }

        public T GetComponentInChildren<T>(bool i_IncludeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(i_IncludeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        /// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool i_IncludeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, found, i_IncludeInactive);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject i_Go, List<T> i_Found, bool i_IncludeInactive)
        {
            if (!i_IncludeInactive && !i_Go.activeInHierarchy)
            {
                return;
            }
            i_Found.AddRange(i_Go.GetComponents<T>());
            foreach (Transform child in i_Go.m_Transform.m_Children)
            {
                Collect(child.m_GameObject, i_Found, i_IncludeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            // The walk up the parents ignores whether each object is active; Unity's
            // GetComponentInParent without includeInactive finds components only on active
            // GameObjects.
            for (Transform t = m_Transform; !(t is null); t = t.m_Parent)
            {
                T[] found = t.m_GameObject.GetComponents<T>();
                if (found.Length > 0)
                {
                    return found[0];
                }
            }
            return default;
        }
        #endregion

        /// <summary>Calls the named method on every enabled MonoBehaviour of this object.</summary>
        public void SendMessage(string i_Name, object i_Arg = null)
        {
            foreach (Component c in m_Components.ToArray())
            {
                // Disabled scripts are skipped here, unlike Unity, whose SendMessage also reaches
                // disabled MonoBehaviours.
                if (c is MonoBehaviour mb && mb.m_Enabled && !mb.m_Destroyed)
                {
                    mb.Send(i_Name, i_Arg, true);
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        #region Properties
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.m_Transform;

        public override string name
        {
            get => m_GameObject.name;
            set => m_GameObject.name = value;
        }

        public string tag
        {
            get => m_GameObject.tag;
            set => m_GameObject.tag = value;
        }
        #endregion

        #region Lookups
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool i_IncludeInactive = false) => m_GameObject.GetComponentInChildren<T>(i_IncludeInactive);
        public T[] GetComponentsInChildren<T>(bool i_IncludeInactive = false) => m_GameObject.GetComponentsInChildren<T>(i_IncludeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        #endregion

        #region Hooks
        // Called when the component is added to its object (a clone's, once its fields are copied).
        internal virtual void OnAdded()
        {
        }

        // Called when the component is destroyed, or dropped by EngineHost.Reset.
        internal virtual void OnRemoved()
        {
        }

        // UI components need a RectTransform on their object.
        internal virtual bool IsUI => false;
        #endregion
    }
}
