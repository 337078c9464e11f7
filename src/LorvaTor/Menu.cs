using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LorvaTor
{
    /// <summary>
    /// A screen that registers with the MenuManager under its object's name, starts closed, and
    /// fades its CanvasGroup and scales its "Screen" panel in and out on unscaled time.
    /// </summary>
    public class MenuScreenBase : LateBehaviour
    {
        #region References
        public CanvasGroup CanvasGroup;
        public Transform Screen;
        #endregion

        #region Animation
        public Vector3 OpenedSize = Vector3.one;
        public float GroupAnimationInDuration = 0.2f;
        public float ScreenAnimationInDuration = 0.3f;
        public float GroupAnimationOutDuration = 0.2f;
        public float ScreenAnimationOutDuration = 0.2f;
        public Ease GroupEaseIn = Ease.OutQuad;
        public Ease ScreenEaseIn = Ease.OutBack;
        public Ease GroupEaseOut = Ease.OutQuad;
        public Ease ScreenEaseOut = Ease.InOutQuad;
        #endregion

        /// <summary>
        /// True from the start of opening until the start of closing.
        /// </summary>
        public bool IsOpened { get; private set; }

        #region Set Up
        protected virtual void SetRefs()
        {
            // The first CanvasGroup on this object or below, inactive ones included.
            CanvasGroup = GetComponentInChildren<CanvasGroup>(true);
            Screen = transform.FindDeepChild<Transform>("Screen");
        }

        protected override void Init()
        {
            SetRefs();
            MenuManager.Register(this);

            Button closeButton = transform.FindDeepChild<Button>("Close Button");
            if (closeButton != null)
            {
                closeButton.onClick.AddListener(Close);
            }

            // Closed at once, without animation.
            CanvasGroup.alpha = 0;
            CanvasGroup.interactable = false;
            Screen.localScale = Vector3.zero;
            CanvasGroup.gameObject.SetActive(false);
        }
        #endregion

        #region Open and Close
        public virtual void Open()
        {
            OnScreenOpenStart();
            CanvasGroup.gameObject.SetActive(true);
            AnimateCanvasGroupAlpha(1, GroupAnimationInDuration, GroupEaseIn);
            AnimateScreenSize(OpenedSize, ScreenAnimationInDuration, ScreenEaseIn, OnScreenOpenEnd);
        }

        public virtual void Close()
        {
            OnScreenCloseStart();
            AnimateCanvasGroupAlpha(0, GroupAnimationOutDuration, GroupEaseOut);
            AnimateScreenSize(Vector3.zero, ScreenAnimationOutDuration, ScreenEaseOut, OnScreenCloseEnd);
        }

        protected virtual void OnScreenOpenStart()
        {
            IsOpened = true;
            CanvasGroup.interactable = true;
        }

        protected virtual void OnScreenOpenEnd()
        {
        }

        protected virtual void OnScreenCloseStart()
        {
            IsOpened = false;
            CanvasGroup.interactable = false;
        }

        protected virtual void OnScreenCloseEnd()
        {
            CanvasGroup.gameObject.SetActive(false);
        }
        #endregion

        #region Animations
        /// <summary>
        /// Replaces a running fade; a zero duration sets the alpha at once.
        /// </summary>
        protected void AnimateCanvasGroupAlpha(float i_Alpha, float i_Duration, Ease i_Ease)
        {
            DOTween.Kill(CanvasGroup);
            if (i_Duration <= 0)
            {
                CanvasGroup.alpha = i_Alpha;
                return;
            }
            DOTween.To(() => CanvasGroup.alpha, x => CanvasGroup.alpha = x, i_Alpha, i_Duration)
                .SetEase(i_Ease).SetUpdate(true).SetTarget(CanvasGroup);
        }

        /// <summary>
        /// Replaces a running scale; a zero duration sets the scale and completes at once.
        /// </summary>
        protected void AnimateScreenSize(Vector3 i_Size, float i_Duration, Ease i_Ease, TweenCallback i_OnComplete = null)
        {
            DOTween.Kill(Screen);
            if (i_Duration <= 0)
            {
                Screen.localScale = i_Size;
                i_OnComplete?.Invoke();
                return;
            }
            Screen.DOScale(i_Size, i_Duration).SetEase(i_Ease).SetUpdate(true).OnComplete(i_OnComplete);
        }
        #endregion
    }
}
