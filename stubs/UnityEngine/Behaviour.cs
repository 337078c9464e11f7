// Stand-in for Unity's scripting layer: Behaviour, MonoBehaviour (messages, coroutines), ScriptableObject, yield instructions and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        /// <summary>Toggling sends OnEnable / OnDisable to a script on an active object.</summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    OnEnabledChanged();
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject.activeInHierarchy;

        internal virtual void OnEnabledChanged()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        #region State
        private const BindingFlags k_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), (MethodInfo Zero, MethodInfo One)> s_Methods = new Dictionary<(Type, string), (MethodInfo, MethodInfo)>();

        internal bool m_Awake, m_On, m_Started, m_Pending;
        #endregion

        #region Lifecycle
        // Awake once when the object is first active, then OnEnable if enabled.
        internal void Activate()
        {
            if (m_Pending || m_Destroyed || !m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (!m_Awake)
            {
                m_Awake = true;
                Send("Awake");
            }
            if (m_Enabled && !m_On && !m_Destroyed && m_GameObject.activeInHierarchy)
            {
                m_On = true;
                Send("OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (m_On)
            {
                m_On = false;
                Send("OnDisable");
            }
        }

        internal override void OnEnabledChanged()
        {
            if (m_Enabled)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }
        #endregion

        #region Messages
        /// <summary>
        /// Calls the most-derived method of that name (any access level) taking no parameter, or, when an
        /// argument is given, one parameter that accepts it. Exceptions are logged, as Unity does.
        /// </summary>
        internal void Send(string i_Name, object i_Arg = null, bool i_HasArg = false)
        {
            (MethodInfo zero, MethodInfo one) = Find(GetType(), i_Name);
            bool useOne = i_HasArg && one != null && (i_Arg == null || one.GetParameters()[0].ParameterType.IsInstanceOfType(i_Arg));
            MethodInfo method = useOne ? one : zero;
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, useOne ? new[] { i_Arg } : null, null);
                // Any message that returns an IEnumerator becomes a coroutine in this stub, while
                // Unity accepts that only for Start and certain event messages and reports an
                // error for Awake, Update and the like.
                if (result is IEnumerator routine)
                {
                    StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static (MethodInfo Zero, MethodInfo One) Find(Type i_Type, string i_Name)
        {
            if (s_Methods.TryGetValue((i_Type, i_Name), out (MethodInfo Zero, MethodInfo One) found))
            {
                return found;
            }
            for (Type t = i_Type; found.Zero == null && found.One == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(k_Flags))
                {
                    if (m.Name == i_Name && !m.ContainsGenericParameters)
                    {
                        int count = m.GetParameters().Length;
                        if (count == 0)
                        {
                            found.Zero ??= m;
                        }
                        else if (count == 1)
                        {
                            found.One ??= m;
                        }
                    }
                }
            }
            return s_Methods[(i_Type, i_Name)] = found;
        }
        #endregion

        #region Coroutines
        /// <summary>Runs the routine to its first yield now, then on each frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator i_Routine)
        {
            // This stub starts the routine without checking its owner, whereas Unity refuses to
            // start a coroutine when the owner's GameObject is inactive and logs an error.
            Coroutine coroutine = new Coroutine(this, i_Routine);
            EngineHost.s_Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineHost.s_Coroutines)
            {
                if (c.m_Owner == this)
                {
                    c.m_Done = true;
                }
            }
        }
        #endregion
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Only the constructor runs in this stub; Unity's CreateInstance also sends Awake and
            // OnEnable to the new ScriptableObject.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    #region Yield instructions
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal bool m_Done;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Wait;
        private double m_Until;
        private int m_Frame;

        internal Coroutine(MonoBehaviour i_Owner, IEnumerator i_Routine)
        {
            m_Owner = i_Owner;
            m_Stack.Push(i_Routine);
        }

        /// <summary>Null and WaitForSeconds resume on a later frame; the other waits as soon as they are met.</summary>
        internal bool Waiting()
        {
            switch (m_Wait)
            {
                case CustomYieldInstruction custom: return custom.keepWaiting;
                case AsyncOperation operation: return !operation.isDone;
                case Coroutine other: return !other.m_Done;
                case WaitForSeconds _: return Time.frameCount == m_Frame || Time.s_Time < m_Until - 1e-6;
                default: return Time.frameCount == m_Frame;
            }
        }

        /// <summary>Advances to the next yield that must wait; a yielded IEnumerator runs nested.</summary>
        internal void Step()
        {
            try
            {
                while (!m_Done)
                {
                    IEnumerator top = m_Stack.Peek();
                    if (!top.MoveNext())
                    {
                        m_Stack.Pop();
                        m_Done = m_Stack.Count == 0;
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        m_Stack.Push(nested);
                        continue;
                    }
                    m_Wait = top.Current;
                    m_Frame = Time.frameCount;
                    m_Until = Time.s_Time + (m_Wait is WaitForSeconds w ? w.m_Seconds : 0);
                    if (Waiting())
                    {
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                m_Done = true;
                Debug.LogException(e);
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float i_Seconds)
        {
            m_Seconds = i_Seconds;
        }
    }

    /// <summary>
    /// Unity's CustomYieldInstruction implements IEnumerator and is polled through MoveNext; this
    /// one is no IEnumerator, so Coroutine.Waiting reads keepWaiting itself, with the same effect
    /// of resuming as soon as it turns false.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> i_Predicate)
        {
            m_Predicate = i_Predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool m_Done;

        public bool isDone => m_Done;
    }
    #endregion

    #region Attributes
    public sealed class SerializeField : Attribute
    {
    }

    // Inspector hints; they carry no behaviour here.
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string i_Header)
        {
        }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string i_Tooltip)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float i_Min, float i_Max)
        {
        }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }
    #endregion
}
