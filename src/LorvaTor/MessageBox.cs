/*
 * Shows one modal message at a time on top of the menu screen base. Opening runs as a coroutine
 * that waits on m_IsAvailable, so overlapping requests queue until the current box closes. It then
 * fills the text, applies the config's background, size and position, wires the four buttons and
 * animates in. Each button runs its config callback and, if it is a closing button, closes the box
 * and clears its own listeners. Close animates out, deactivates the object, frees the box and
 * clears listeners, which lets the next queued message through.
 */
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LorvaTor
{
    public class MessageBox : MenuScreenBase
    {

        #region Properties

        [Header("References")]
        [NotNull]
        [ReadOnly]
        public Text MessageText;
        [NotNull]
        [ReadOnly]
        public Image Background;

        [Header("Callbacks")]
        [NotNull]
        [ReadOnly]
        public Button Ok;
        [NotNull]
        [ReadOnly]
        public Button Yes;
        [NotNull]
        [ReadOnly]
        public Button No;
        [NotNull]
        [ReadOnly]
        public Button Next;


        /// <summary>
        /// Cached set of the four buttons, built on first use from the current field values.
        /// </summary>
        private Button[] m_Buttons;

        [ShowInInspector]
        [ReadOnly]
        private MessageBoxConfig CurrentMessageBoxConfig;
        [ShowInInspector]
        [ReadOnly]
        private bool m_IsAvailable = true;

        [BoxGroup("Debug")]
        public float Size = 1;
        [BoxGroup("Debug")]
        public Vector2 Position = Vector2.zero;

        #endregion

        #region Unity Callbacks

        protected override int GetExecutionOrder()
        {
            return -2098;
        }
        #endregion

        #region Helpers

        private Button[] Buttons
        {
            get
            {
                // Rebuilt when the cache is missing or empty, then reused.
                if (m_Buttons == null || m_Buttons.Length == 0)
                {
                    m_Buttons = new Button[] { Ok, Yes, No, Next };
                }
                return m_Buttons;
            }
        }
        #endregion

        #region Methods

        protected override void SetRefs()
        {
            base.SetRefs();
            Background = CanvasGroup.GetComponent<Image>();
            // Lookups go by child name, so renaming these children in the hierarchy breaks the
            // references.
            MessageText = CanvasGroup.transform.FindDeepChild<Text>("Message Text");
            Ok = CanvasGroup.transform.FindDeepChild<Button>("Ok Button");
            Yes = CanvasGroup.transform.FindDeepChild<Button>("Yes Button");
            No = CanvasGroup.transform.FindDeepChild<Button>("No Button");
            Next = CanvasGroup.transform.FindDeepChild<Button>("Next Button");
        }

        #region Screen Animations
        public override void Open()
        {
            OnScreenOpenStart();
            CanvasGroup.gameObject.SetActive(true);
            // Turning animation off passes a zero duration rather than skipping the call, so
            // OnScreenOpenEnd is still handed over as the completion callback.
            AnimateCanvasGroupAlpha(1, CurrentMessageBoxConfig.IsAnimateIn ? GroupAnimationInDuration : 0, GroupEaseIn);
            AnimateScreenSize(OpenedSize, CurrentMessageBoxConfig.IsAnimateIn ? ScreenAnimationInDuration : 0, ScreenEaseIn, OnScreenOpenEnd);
        }

        protected override void OnScreenOpenStart()
        {
            base.OnScreenOpenStart();
            CurrentMessageBoxConfig.OnOpenStartCallback.InvokeSafe();
        }

        protected override void OnScreenOpenEnd()
        {
            base.OnScreenOpenEnd();
            CurrentMessageBoxConfig.OnOpenEndCallback.InvokeSafe();
        }

        public override void Close()
        {
            OnScreenCloseStart();
            // Interaction is cut before the fade so the buttons cannot be pressed again while
            // closing.
            CanvasGroup.interactable = false;
            AnimateCanvasGroupAlpha(0, CurrentMessageBoxConfig.IsAnimateOut ? GroupAnimationOutDuration : 0, GroupEaseOut);
            AnimateScreenSize(Vector3.zero, CurrentMessageBoxConfig.IsAnimateOut ? ScreenAnimationOutDuration : 0, ScreenEaseOut, OnScreenCloseEnd);
        }

        protected override void OnScreenCloseStart()
        {
            base.OnScreenCloseStart();
            CurrentMessageBoxConfig.OnCloseStartCallback.InvokeSafe();
        }

        protected override void OnScreenCloseEnd()
        {
            base.OnScreenCloseEnd();
            gameObject.SetActive(false);
            // Availability is restored and listeners cleared before the close-end callback, so
            // that callback can open the next message straight away.
            m_IsAvailable = true;
            clearAllListeners();
            CurrentMessageBoxConfig.OnCloseEndCallback.InvokeSafe();
        }
        #endregion


        public static MessageBoxConfig Builder()
        {
            // Default config: only Ok is visible, and any of the four buttons closes the box.
            return new MessageBoxConfig()
                .SetActiveButtons(eMessageBoxButtons.Ok)
                .SetClosingButtons(eMessageBoxButtons.Ok | eMessageBoxButtons.Yes | eMessageBoxButtons.No | eMessageBoxButtons.Next);
        }

        public void Open(string i_Message)
        {
            Open(i_Message, Builder());
        }
        public void Open(string i_Message, MessageBoxConfig i_MessageBoxConfig)
        {
            gameObject.SetActive(true);
            // The menu manager stays active, so a message waiting in the queue outlives this
            // object's deactivation on close.
            MenuManager.StartCoroutine(OpenCoroutine(i_Message, i_MessageBoxConfig));
        }

        public IEnumerator OpenCoroutine(string i_Message, MessageBoxConfig i_MessageBoxConfig)
        {
            if (!m_IsAvailable)
            {
                // WaitUntil rechecks each frame; a waiter that resumes sets the flag false at
                // once, so other waiters keep waiting for the next close.
                yield return new WaitUntil(() => m_IsAvailable);
            }
            m_IsAvailable = false;
            MessageText.text = i_Message;
            CurrentMessageBoxConfig = i_MessageBoxConfig;
            // Size and position are stored here before Open reads OpenedSize for its scale
            // animation.
            SetMessageBoxExtras(i_MessageBoxConfig);
            SetButtons(i_MessageBoxConfig);
            Open();
        }

        public void SetMessageBoxExtras(MessageBoxConfig i_MessageBoxConfig)
        {
            SetBgModalActive(i_MessageBoxConfig.IsBgModalActive);
            SetSize(i_MessageBoxConfig.Size);
            SetPosition(i_MessageBoxConfig.LocalPosition);
        }

        public void SetBgModalActive(bool i_Active)
        {
            Background.enabled = i_Active;
        }

        public void SetButtons(MessageBoxConfig i_MessageBoxConfig, string i_Message = "")
        {
            // The default empty message leaves the current text in place.
            if (i_Message != string.Empty)
            {
                MessageText.text = i_Message;
            }

            // Clearing first stops callbacks from a previous message from firing on this one.
            clearAllListeners();

            addListener(Ok, i_MessageBoxConfig.OkButtonCallBack, eMessageBoxButtons.Ok, i_MessageBoxConfig);
            addListener(Yes, i_MessageBoxConfig.YesButtonCallBack, eMessageBoxButtons.Yes, i_MessageBoxConfig);
            addListener(No, i_MessageBoxConfig.NoButtonCallBack, eMessageBoxButtons.No, i_MessageBoxConfig);
            addListener(Next, i_MessageBoxConfig.NextButtonCallBack, eMessageBoxButtons.Next, i_MessageBoxConfig);
        }

        private void addListener(Button i_Button, UnityAction i_ButtonCallback, eMessageBoxButtons i_ButtonType, MessageBoxConfig i_MessageBoxConfig)
        {
            // The config callback is added before any closing listeners, so it runs before Close.
            i_Button.AddListener(i_ButtonCallback);

            // Flag test on the enum: with ClosingButtons Ok | Yes, the No button gives (Ok | Yes)
            // & No = 0, so it runs its callback without closing.
            if ((i_MessageBoxConfig.ClosingButtons & i_ButtonType) == i_ButtonType)
            {
                i_Button.AddListener(() => Close());
                // This last listener removes every listener on the button, itself included, after
                // the close has started.
                i_Button.AddListener(() => i_Button.onClick.RemoveAllListeners());
            }

            // The same flag test on ActiveButtons hides the buttons that are not in the set.
            i_Button.gameObject.SetActive((i_MessageBoxConfig.ActiveButtons & i_ButtonType) == i_ButtonType);
        }

        private void clearAllListeners()
        {
            foreach (Button button in Buttons)
            {
                // Skips buttons that were never assigned.
                if (button != null)
                {
                    button.onClick.RemoveAllListeners();
                }
            }
        }

        /// <summary>
        /// Animate or Set the scale of the MessageBox.
        /// </summary>
        public void SetSize(float i_Size, bool i_Animate = false, bool i_SetWithoutAnimation = false)
        {
            // OpenedSize always changes; with both flags false nothing moves until the next Open
            // animates to it.
            OpenedSize = Vector3.one * i_Size;
            if (i_Animate)
            {
                // Locking availability and interaction during the resize makes a queued message
                // wait until OnSetSizeEnd.
                m_IsAvailable = CanvasGroup.interactable = false;
                AnimateScreenSize(OpenedSize, ScreenAnimationInDuration, ScreenEaseIn, OnSetSizeEnd);
            }
            else if (i_SetWithoutAnimation)
            {
                Screen.localScale = Vector3.one * i_Size;
            }
        }

        private void OnSetSizeEnd()
        {
            m_IsAvailable = CanvasGroup.interactable = true;
        }
        /// <summary>
        /// Set the LocalPosition of the MessageBox screen.
        /// </summary>
        /// <param name="i_LocalPosition"></param>
        public void SetPosition(Vector2 i_LocalPosition)
        {
            // The Vector2 converts to a Vector3 with z set to 0.
            Screen.transform.localPosition = i_LocalPosition;
        }

        #endregion

        #region Editor Methods

        [BoxGroup("Debug")]
        [Button]
        private void SetSize()
        {
            SetSize(Size, true);
        }

        [BoxGroup("Debug")]
        [Button]
        private void SetPosition()
        {
            SetPosition(Position);
        }

        [BoxGroup("Debug")]
        [Button]
        private void ResetSizeAndPosition()
        {
            // The final size and position come from the inspector Size and Position fields, which
            // the two calls below apply.
            OpenedSize = Vector3.one;
            Screen.transform.localPosition = Vector2.zero;
            SetPosition();
            SetSize();
        } 

        [BoxGroup("Debug")]
        [Button]
        public void ToggleBgModal()
        {
            // Flips the flag on the current config object itself, so it needs a config from an
            // earlier open.
            SetBgModalActive(CurrentMessageBoxConfig.ToggleBgModal().IsBgModalActive);
        }
        #endregion
    }
}
