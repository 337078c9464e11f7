/*
 * Holds the settings for one message box as a fluent builder: each setter stores its value and
 * returns the same instance, so calls chain. Button sets are combinations of eMessageBoxButtons
 * flags that MessageBox tests with a bitwise AND. ActiveButtons chooses which buttons show, and
 * ClosingButtons chooses which ones close the box after running their callback. MessageBox calls
 * the four open and close callbacks at the start and end of its in and out animations.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LorvaTor
{
    public class MessageBoxConfig
    {
        #region Properties
        /// <summary>
        /// On by default; MessageBox enables the background Image with this value.
        /// </summary>
        public bool IsBgModalActive = true;
        public eMessageBoxButtons ActiveButtons;
        public eMessageBoxButtons ClosingButtons;
        /// <summary>
        /// Each button callback is added as a click listener on its button, ahead of any closing
        /// listeners.
        /// </summary>
        public UnityAction OkButtonCallBack, YesButtonCallBack, NoButtonCallBack, NextButtonCallBack;
        public UnityAction OnOpenStartCallback, OnOpenEndCallback, OnCloseStartCallback, OnCloseEndCallback;
        /// <summary>
        /// When turned off, the matching animation runs with zero duration.
        /// </summary>
        public bool IsAnimateIn = true;
        public bool IsAnimateOut = true;
        /// <summary>
        /// Uniform scale applied to all three axes of the opened box.
        /// </summary>
        public float Size = 1;
        /// <summary>
        /// The Vector3 literal converts to a Vector2, dropping z.
        /// </summary>
        public Vector2 LocalPosition = Vector3.zero;
        #endregion

        #region Constructors

        /// <summary>
        /// The defaults match MessageBox.Builder: only Ok shown, and all four buttons closing.
        /// </summary>
        public MessageBoxConfig(eMessageBoxButtons i_ActiveButtons = eMessageBoxButtons.Ok, eMessageBoxButtons i_ClosingButtons = eMessageBoxButtons.Ok | eMessageBoxButtons.Yes | eMessageBoxButtons.No | eMessageBoxButtons.Next)
        {
            ActiveButtons = i_ActiveButtons;
            ClosingButtons = i_ClosingButtons;
        }
        public MessageBoxConfig SetSize(float i_Size)
        {
            Size = i_Size;
            return this;
        }

        public MessageBoxConfig SetLocalPosition(float i_X, float i_Y)
        {
            LocalPosition = new Vector2(i_X, i_Y);
            return this;
        }

        public MessageBoxConfig SetIsAnimateIn(bool i_IsActive)
        {
            IsAnimateIn = i_IsActive;
            return this;
        }

        public MessageBoxConfig SetIsAnimateOut(bool i_IsActive)
        {
            IsAnimateOut = i_IsActive;
            return this;
        }

        public MessageBoxConfig ToggleBgModal()
        {
            // Goes through SetBgModalActive, so both paths write the same field.
            SetBgModalActive(!IsBgModalActive);
            return this;
        }

        public MessageBoxConfig SetBgModalActive(bool i_IsActive)
        {
            IsBgModalActive = i_IsActive;
            return this;
        }

        /// <summary>
        /// Combine flags to show several buttons, for example eMessageBoxButtons.Yes |
        /// eMessageBoxButtons.No shows both.
        /// </summary>
        public MessageBoxConfig SetActiveButtons(eMessageBoxButtons i_ActiveButtons)
        {
            ActiveButtons = i_ActiveButtons;
            return this;
        }

        /// <summary>
        /// A button left out of this set runs its callback but leaves the box open.
        /// </summary>
        public MessageBoxConfig SetClosingButtons(eMessageBoxButtons i_ClosingButtons)
        {
            ClosingButtons = i_ClosingButtons;
            return this;
        }

        public MessageBoxConfig SetOkButtonCallBack(UnityAction i_OkButtonCallBack)
        {
            OkButtonCallBack = i_OkButtonCallBack;
            return this;
        }

        public MessageBoxConfig SetYesButtonCallBack(UnityAction i_YesButtonCallBack)
        {
            YesButtonCallBack = i_YesButtonCallBack;
            return this;
        }

        public MessageBoxConfig SetNoButtonCallBack(UnityAction i_NoButtonCallBack)
        {
            NoButtonCallBack = i_NoButtonCallBack;
            return this;
        }

        public MessageBoxConfig SetNextButtonCallBack(UnityAction i_NextButtonCallBack)
        {
            NextButtonCallBack = i_NextButtonCallBack;
            return this;
        }

        public MessageBoxConfig SetOnOpenStartCallback(UnityAction i_OnOpenedCallback)
        {
            OnOpenStartCallback = i_OnOpenedCallback;
            return this;
        }
        public MessageBoxConfig SetOnOpenEndCallback(UnityAction i_OnOpenedCallback)
        {
            OnOpenEndCallback = i_OnOpenedCallback;
            return this;
        }
        public MessageBoxConfig SetOnCloseStartCallback(UnityAction i_OnClosedCallback)
        {
            OnCloseStartCallback = i_OnClosedCallback;
            return this;
        }

        public MessageBoxConfig SetOnCloseEndCallback(UnityAction i_OnClosedCallback)
        {
            OnCloseEndCallback = i_OnClosedCallback;
            return this;
        }
        #endregion

    }
}
