/*
 * Drives a generic notification dialog. InitializeWithParameters copies the view parameters, fills
 * the title and text, and shows either a Yes/No button pair or an OK/close pair depending on the
 * view type. Show and Hide toggle the animator's "show" flag, or the GameObject itself when there
 * is no animation. Every button handler hides the view and then reports to onCloseHandler; the
 * Yes, No and OK paths first pass a result to the stored callback, while close and background taps
 * skip it.
 */
using Assets.Scripts.UI.Common;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class NotificationViewHandler : MonoBehaviour
    {
        [SerializeField] protected Text titleLabel;
        [SerializeField] protected Text textLabel;

        [SerializeField] protected GameObject yesButtonObject;
        [SerializeField] protected GameObject noButtonObject;
        [SerializeField] protected GameObject okButtonObject;
        [SerializeField] protected GameObject closeButtonObject;

        protected NotificationViewCallback callback;
        protected NotificationViewType viewType;
        protected bool animated;
        protected bool closeByTapBackground;
        protected static readonly int ANIMATOR_SHOW = Animator.StringToHash("show");
        protected Animator animator;

        public OnNotificationHandlerClose onCloseHandler;

        [UsedImplicitly]
        private void Awake()
        {
            // Awake runs only once the object is first active, so for a view that has never been
            // active the animator is still null and Show falls back to SetActive.
            animator = GetComponent<Animator>();
        }

        public void InitializeWithParameters(NotificationViewParams viewParameters)
        {
            viewType = viewParameters.type;
            callback = viewParameters.callback;
            animated = viewParameters.animated;
            closeByTapBackground = viewParameters.closeByTapBackground;

            if (titleLabel != null)
            {
                // Only a null title falls back to the per-type default; an empty string is kept as
                // it is.
                titleLabel.text = viewParameters.title ?? DefaultTitleFromViewType(viewType);
            }

            textLabel.text = viewParameters.text;

            bool isYesNoView = (viewParameters.type == NotificationViewType.YesNoActionView);

            okButtonObject.SetActiveSafe(!isYesNoView);
            yesButtonObject.SetActiveSafe(isYesNoView);
            noButtonObject.SetActiveSafe(isYesNoView);
            closeButtonObject.SetActiveSafe(!isYesNoView);

            // Custom OK text is written only when the OK button is shown, that is for views other
            // than Yes/No; the label's UILocalizedText, if present, is disabled before the text is
            // set.
            if (okButtonObject && okButtonObject.activeSelf &&
                !string.IsNullOrEmpty(viewParameters.okButtonText))
            {
                Text text = okButtonObject.GetComponentInChildren<Text>();
                if (text != null)
                {
                    var localizationComponent = text.GetComponent<UILocalizedText>();
                    if (localizationComponent != null) localizationComponent.enabled = false;
                    text.text = viewParameters.okButtonText;
                }
            }
        }

        public void Show()
        {
            // With animation the GameObject's active state is left unchanged here; only the
            // animator flag changes.
            if (animated && animator != null)
                animator.SetBool(ANIMATOR_SHOW, true);
            else
            {
                gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            if (animated && animator != null)
                animator.SetBool(ANIMATOR_SHOW, false);
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void OnButtonYesPressed()
        {
            CloseWithResult(true);
        }

        public void OnButtonNoPressed()
        {
            CloseWithResult(false);
        }

        public void OnButtonOkPressed()
        {
            CloseWithResult(true);
        }

        public void OnButtonClosePressed()
        {
            Close();
        }

        public void OnBackgroundTapped()
        {
            if (closeByTapBackground)
            {
                Close();
            }
        }

        private string DefaultTitleFromViewType(NotificationViewType type)
        {
            switch (type)
            {
                case NotificationViewType.ErrorNotificationView:
                    return Localization.Get("notification_error_view_default_title");
                case NotificationViewType.InfoNotificationView:
                    return Localization.Get("notification_info_view_default_title");
                case NotificationViewType.WarningNotificationView:
                    return Localization.Get("notification_warning_view_default_title");
                case NotificationViewType.YesNoActionView:
                    return Localization.Get("action_view_default_title");
            }
            
            // View types without a case get an empty title.
            return string.Empty;
        }

        private void CloseWithResult(bool closeResult)
        {
            // Order is hide, then the result callback, then onCloseHandler; OK reports true, the
            // same as Yes.
            Hide();

            if (callback != null)
                callback(closeResult);

            if (onCloseHandler != null)
                onCloseHandler(this);
        }

        private void Close()
        {
            Hide();
            if (onCloseHandler != null)
                onCloseHandler(this);
        }
    }
}
