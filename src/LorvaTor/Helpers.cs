using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Restarts the level; MediatorSDK and MediatorProject are the two ways.
/// </summary>
public interface IMediator
{
    void RestartLevel();
}

namespace LorvaTor
{
    #region Utilities
    /// <summary>
    /// The framework's logger; the game's files only name it in a using alias.
    /// </summary>
    public static class Logger
    {
    }

    public static class Utils
    {
        public static int GetEnumLength(Type i_EnumType)
        {
            return Enum.GetValues(i_EnumType).Length;
        }

        /// <summary>
        /// Opens a game's store page; this is the Android build, so the Android id is used.
        /// </summary>
        public static void OpenUrlStore(string i_AndroidId, string i_iOSId)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + i_AndroidId);
        }
    }
    #endregion

    #region Extensions
    public static class Extensions
    {
        /// <summary>
        /// The first object named i_Name below i_Parent (breadth-first), as a GameObject, Transform
        /// or component; null when missing.
        /// </summary>
        public static T FindDeepChild<T>(this Transform i_Parent, string i_Name)
        {
            Transform child = i_Parent.FindDeepChild(i_Name);
            if (child == null)
            {
                return default;
            }
            if (child is T childTransform)
            {
                return childTransform;
            }
            if (child.gameObject is T childObject)
            {
                return childObject;
            }
            return child.GetComponent<T>();
        }

        public static Transform FindDeepChild(this Transform i_Parent, string i_Name)
        {
            Queue<Transform> queue = new Queue<Transform>();
            queue.Enqueue(i_Parent);
            while (queue.Count > 0)
            {
                Transform current = queue.Dequeue();
                for (int i = 0; i < current.childCount; i++)
                {
                    Transform child = current.GetChild(i);
                    if (child.name == i_Name)
                    {
                        return child;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        public static void InvokeSafe(this Action i_Action)
        {
            i_Action?.Invoke();
        }

        public static void InvokeSafe(this UnityAction i_Action)
        {
            i_Action?.Invoke();
        }

        /// <summary>
        /// Adds an onClick listener; a null one is skipped.
        /// </summary>
        public static void AddListener(this Button i_Button, UnityAction i_Action)
        {
            if (i_Action != null)
            {
                i_Button.onClick.AddListener(i_Action);
            }
        }

        public static bool Contains<T>(this T[] i_Array, T i_Item)
        {
            return i_Array != null && Array.IndexOf(i_Array, i_Item) >= 0;
        }

        public static T GetRandomItem<T>(this T[] i_Array)
        {
            return i_Array != null && i_Array.Length > 0 ? i_Array[UnityEngine.Random.Range(0, i_Array.Length)] : default;
        }
    }
    #endregion

    #region Components
    /// <summary>
    /// A Button that also reports pointer down and up, while interactable (its CanvasGroups included).
    /// </summary>
    public class ExtendedButton : Button, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent onDown = new UnityEvent();
        public UnityEvent onUp = new UnityEvent();

        public override void OnPointerDown(PointerEventData i_EventData)
        {
            base.OnPointerDown(i_EventData);
            if (IsInteractable())
            {
                onDown.Invoke();
            }
        }

        public override void OnPointerUp(PointerEventData i_EventData)
        {
            base.OnPointerUp(i_EventData);
            if (IsInteractable())
            {
                onUp.Invoke();
            }
        }
    }

    /// <summary>
    /// A short scale bump and back, used to draw the eye to a counter.
    /// </summary>
    public class Scaler : MonoBehaviour
    {
        public float ScaleMultiplier = 1.2f;
        public float Duration = 0.2f;

        private Vector3 m_OriginalScale;

        private void Awake()
        {
            m_OriginalScale = transform.localScale;
        }

        public void StartAnimation()
        {
            // A running bump is dropped and starts again from the original scale.
            DOTween.Kill(this);
            transform.localScale = m_OriginalScale;
            DOTween.Sequence()
                .Append(transform.DOScale(m_OriginalScale * ScaleMultiplier, Duration * 0.5f))
                .Append(transform.DOScale(m_OriginalScale, Duration * 0.5f))
                .SetTarget(this);
        }
    }
    #endregion
}
