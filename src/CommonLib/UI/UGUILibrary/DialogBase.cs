using UnityEngine;
using System.Collections;
using Scramble.Game.Common;

namespace CommonLib.UI.UGUILibrary
{
    /// <summary>
    /// Base of the pop-up dialogs made by DialogManager. The dialog opens with the PopupAnim
    /// animation on Start (or on Init when IsStartEnable is off), closes with OnClose, and after the
    /// close animation leaves the dialog count (once: a kept dialog opened again is not counted again),
    /// runs OnCloseCompleteCallback and is destroyed.
    /// </summary>
    public class DialogBase : PopupAnim
    {
        /// <summary>Background panel DialogManager puts behind the content.</summary>
        public CanvasGroup bgPanel { get; set; }

        /// <summary>Back-key listener DialogManager attaches to the dialog.</summary>
        public ObjectBackEventOption BackEventOptionBase { get; set; }

        /// <summary>DialogManager.ClearAllDialogs destroys the dialog on a scene change only when set.</summary>
        public bool levelloadclear = true;

        /// <summary>When cleared before Start, Start does not open the dialog; Init opens it instead.</summary>
        public bool IsStartEnable { get; set; } = true;

        /// <summary>Runs once, after the close animation has finished.</summary>
        public System.Action OnCloseCompleteCallback { get; set; }

        /// <summary>A closed dialog stays (inactive or hidden by its owner) instead of being destroyed.</summary>
        public bool isNotDestroyWhenCompleteClose { get; set; }

        private bool m_isClosing;
        private bool m_isRemoved;

        IEnumerator Start()
        {
            if (!IsStartEnable)
            {
                yield break;
            }
            yield return StartCoroutine(ResetStart(false));
        }

        /// <summary>
        /// Opens the dialog now; Start then leaves it alone.
        /// </summary>
        public void Init()
        {
            IsStartEnable = false;
            StartCoroutine(ResetStart(false));
        }

        /// <summary>
        /// Plays the open animation again on a dialog that was shown before.
        /// </summary>
        public void ExecuteOpenAnime()
        {
            StartCoroutine(ResetStart(true));
        }

        /// <summary>
        /// The opening sequence: OnStartReadyCR, the open animation, then OnShowFinished. With
        /// isReopen the dialog is first made active and its closed state cleared, for a dialog that is
        /// shown again (DialogManager runs this on its own object for the reused error dialog).
        /// </summary>
        public IEnumerator ResetStart(bool isReopen)
        {
            if (isReopen)
            {
                gameObject.SetActive(true);
            }
            m_isClosing = false;

            yield return StartCoroutine(OnStartReadyCR());
            yield return StartCoroutine(OpenAnimCR());

            OnShowFinished();
        }

        /// <summary>
        /// Runs before the open animation; subclasses build their content here.
        /// </summary>
        public virtual IEnumerator OnStartReadyCR()
        {
            yield break;
        }

        /// <summary>
        /// Called when the open animation has finished.
        /// </summary>
        protected virtual void OnShowFinished()
        {
        }

        /// <summary>
        /// Buttons act only while the dialog is open and not closing.
        /// </summary>
        public bool IsBtnValid()
        {
            return isOpening && !m_isClosing;
        }

        /// <summary>
        /// Closes the dialog with the close animation. A second call while closing does nothing, so
        /// the completion steps run once. OnCompleteCloseCallback, if set, still runs after them.
        /// </summary>
        public virtual void OnClose(GameObject button = null)
        {
            if (m_isClosing)
            {
                return;
            }
            m_isClosing = true;

            var onCompleteClose = OnCompleteCloseCallback;
            OnCompleteCloseCallback = () =>
            {
                OnCompleteCloseCallback = onCompleteClose;

                if (!m_isRemoved)
                {
                    m_isRemoved = true;
                    DialogManager.Instance.RemoveDialog(this);
                }

                if (OnCloseCompleteCallback != null)
                {
                    OnCloseCompleteCallback();
                }
                if (onCompleteClose != null)
                {
                    onCompleteClose();
                }
                if (!isNotDestroyWhenCompleteClose)
                {
                    Destroy(gameObject);
                }
            };

            StartCoroutine(CloseAnimCR());
        }
    }
}
