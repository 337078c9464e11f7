// Stand-in for DOTween's core (DG.Tweening): tweens, sequences, eases and the update loop on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these nine eases exist in this stub, while DOTween's Ease also has InSine, OutCubic,
    /// the Elastic and Bounce families and many more.
    /// </summary>
    public enum Ease { Linear, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InOutCubic, InBack, OutBack }

    /// <summary>
    /// DOTween's RotateMode also has WorldAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    #region Tween
    /// <summary>
    /// Tweens here cannot loop, pause or restart, and have no update callbacks. They play once from
    /// creation and are killed when they end, as with DOTween's default auto-kill.
    /// </summary>
    public abstract class Tween
    {
        internal object m_Id, m_Target;
        internal float m_Delay, m_Duration, m_Time;
        internal bool m_Unscaled, m_Relative, m_Done, m_Killed;
        internal Ease m_Ease = Ease.OutQuad;
        internal AnimationCurve m_Curve;
        internal TweenCallback m_OnComplete;

        // Slack for the frame times that add up just short of a duration (50 * 0.02f < 1).
        internal const float Eps = 1e-4f;

        // Moves to i_Time seconds after the tween began (delay included); true once it has ended.
        internal bool Goto(float i_Time)
        {
            if (m_Done)
            {
                return true;
            }
            if (i_Time + Eps < m_Delay)
            {
                return false;
            }
            float time = Math.Max(0, i_Time - m_Delay);
            bool end = time + Eps >= m_Duration;
            Render(end ? m_Duration : time, end);
            if (end && !m_Killed)
            {
                m_Done = true;
                m_OnComplete?.Invoke();
            }
            return end;
        }

        // Shows the state i_Time seconds into the interpolation.
        internal abstract void Render(float i_Time, bool i_End);

        internal bool Matches(object i_IdOrTarget)
        {
            return Equals(i_IdOrTarget, m_Id) || Equals(i_IdOrTarget, m_Target);
        }
    }
    #endregion

    #region Tweener
    public class Tweener : Tween
    {
        private Func<Tweener, Action<float>> m_Start;
        private Action<float> m_Apply;

        // i_Start reads the start values when the tween begins and gives the setter of an eased 0..1 progress.
        internal Tweener(object i_Target, float i_Duration, Func<Tweener, Action<float>> i_Start)
        {
            m_Target = i_Target;
            m_Duration = i_Duration;
            m_Start = i_Start;
            DOTween.Add(this);
        }

        internal override void Render(float i_Time, bool i_End)
        {
            m_Apply ??= m_Start(this);
            float p = i_End || m_Duration <= 0 ? 1 : i_Time / m_Duration;
            m_Apply(m_Curve != null ? m_Curve.Evaluate(p) : Evaluate(m_Ease, p));
        }

        private static float Evaluate(Ease i_Ease, float p)
        {
            const float c1 = 1.70158f, c3 = c1 + 1, pi = MathF.PI;
            if (p >= 1)
            {
                return 1;
            }
            float q = -2 * p + 2;
            return i_Ease switch
            {
                Ease.OutSine => MathF.Sin(p * pi / 2),
                Ease.InOutSine => -(MathF.Cos(pi * p) - 1) / 2,
                Ease.InQuad => p * p,
                Ease.OutQuad => 1 - (1 - p) * (1 - p),
                Ease.InOutQuad => p < 0.5f ? 2 * p * p : 1 - q * q / 2,
                Ease.InOutCubic => p < 0.5f ? 4 * p * p * p : 1 - q * q * q / 2,
                Ease.InBack => c3 * p * p * p - c1 * p * p,
                Ease.OutBack => 1 + c3 * (p - 1) * (p - 1) * (p - 1) + c1 * (p - 1) * (p - 1),
                _ => p,
            };
        }

        internal static float Lerp(float a, float b, float p)
        {
            return a + (b - a) * p;
        }
    }
    #endregion

    #region Sequence
    public class Sequence : Tween
    {
        private readonly List<(float Start, Tween Tween)> m_Items = new List<(float, Tween)>();
        private float m_LastStart;

        internal Sequence()
        {
            DOTween.Add(this);
        }

        public Sequence Append(Tween i_Tween)
        {
            m_LastStart = m_Duration;
            return Join(i_Tween);
        }

        // Starts i_Tween with the last appended one; a nested tween no longer runs on its own.
        public Sequence Join(Tween i_Tween)
        {
            DOTween.Remove(i_Tween);
            m_Items.Add((m_LastStart, i_Tween));
            m_Duration = Math.Max(m_Duration, m_LastStart + i_Tween.m_Delay + i_Tween.m_Duration);
            return this;
        }

        public Sequence AppendInterval(float i_Interval)
        {
            m_Duration += i_Interval;
            return this;
        }

        internal override void Render(float i_Time, bool i_End)
        {
            foreach ((float start, Tween tween) in m_Items)
            {
                if (m_Killed)
                {
                    return;
                }
                if (i_End || i_Time + Eps >= start)
                {
                    tween.Goto(i_End ? float.PositiveInfinity : i_Time - start);
                }
            }
        }
    }
    #endregion

    #region Settings
    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object i_Id) where T : Tween
        {
            t.m_Id = i_Id;
            return t;
        }

        public static T SetTarget<T>(this T t, object i_Target) where T : Tween
        {
            t.m_Target = i_Target;
            return t;
        }

        public static T SetEase<T>(this T t, Ease i_Ease) where T : Tween
        {
            t.m_Ease = i_Ease;
            t.m_Curve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve i_Curve) where T : Tween
        {
            t.m_Curve = i_Curve;
            return t;
        }

        public static T SetDelay<T>(this T t, float i_Delay) where T : Tween
        {
            t.m_Delay = i_Delay;
            return t;
        }

        public static T SetRelative<T>(this T t, bool i_IsRelative) where T : Tween
        {
            t.m_Relative = i_IsRelative;
            return t;
        }

        // true runs the tween on unscaled time, so it plays while timeScale is 0.
        public static T SetUpdate<T>(this T t, bool i_IsIndependentUpdate) where T : Tween
        {
            t.m_Unscaled = i_IsIndependentUpdate;
            return t;
        }

        // Replaces any earlier OnComplete.
        public static T OnComplete<T>(this T t, TweenCallback i_Action) where T : Tween
        {
            t.m_OnComplete = i_Action;
            return t;
        }
    }
    #endregion

    #region DOTween
    public static class DOTween
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static Updater s_Updater;

        // The hidden object whose Update advances every tween once a frame.
        private class Updater : MonoBehaviour
        {
            /// <summary>
            /// Only this Update loop advances tweens. DOTween can also run them in LateUpdate, in
            /// FixedUpdate or manually, through SetUpdate with an UpdateType.
            /// </summary>
            private void Update()
            {
                foreach (Tween tween in s_Tweens.ToArray())
                {
                    if (tween.m_Killed)
                    {
                        continue;
                    }
                    // A tween on a destroyed object, or one that throws, is killed (DOTween's safe mode).
                    if (tween.m_Target is UnityEngine.Object target && target == null)
                    {
                        End(tween);
                        continue;
                    }
                    try
                    {
                        if (tween.Goto(tween.m_Time += tween.m_Unscaled ? Time.unscaledDeltaTime : Time.deltaTime))
                        {
                            End(tween);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("tween error: " + e.Message);
                        End(tween);
                    }
                }
            }
        }

        // The tweens of a world that EngineHost.Reset destroyed (with the updater) are dropped.
        private static List<Tween> Tweens
        {
            get
            {
                if (s_Updater == null)
                {
                    s_Tweens.Clear();
                }
                return s_Tweens;
            }
        }

        internal static void Add(Tween i_Tween)
        {
            if (s_Updater == null)
            {
                // The first tween, or the first since EngineHost.Reset destroyed the updater.
                s_Tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                s_Updater = go.AddComponent<Updater>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            s_Tweens.Add(i_Tween);
        }

        internal static void Remove(Tween i_Tween)
        {
            s_Tweens.Remove(i_Tween);
        }

        private static void End(Tween i_Tween)
        {
            i_Tween.m_Killed = true;
            s_Tweens.Remove(i_Tween);
        }

        public static Tweener To(Func<float> i_Getter, Action<float> i_Setter, float i_EndValue, float i_Duration)
        {
            return new Tweener(null, i_Duration, t =>
            {
                float from = i_Getter();
                float to = t.m_Relative ? from + i_EndValue : i_EndValue;
                return p => i_Setter(Tweener.Lerp(from, to, p));
            });
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // Kills the tweens whose id or target is i_IdOrTarget.
        public static void Kill(object i_IdOrTarget)
        {
            Tweens.FindAll(t => t.Matches(i_IdOrTarget)).ForEach(End);
        }

        // Sends the matching tweens to their end, runs their OnComplete and kills them.
        public static void Complete(object i_IdOrTarget)
        {
            foreach (Tween tween in Tweens.FindAll(t => t.Matches(i_IdOrTarget)))
            {
                if (!tween.m_Killed)
                {
                    tween.Goto(float.PositiveInfinity);
                    End(tween);
                }
            }
        }

        /// <summary>
        /// DOTween's KillAll can complete the tweens first and returns how many it killed. This
        /// stub never completes them and returns nothing.
        /// </summary>
        public static void KillAll()
        {
            s_Tweens.ForEach(t => t.m_Killed = true);
            s_Tweens.Clear();
        }
    }

    public static class DOVirtual
    {
        // Calls i_Callback after i_Delay seconds of unscaled time (DOTween's default for delayed calls).
        public static Tween DelayedCall(float i_Delay, TweenCallback i_Callback)
        {
            return DOTween.Sequence().AppendInterval(i_Delay).OnComplete(i_Callback).SetUpdate(true);
        }
    }
    #endregion
}
