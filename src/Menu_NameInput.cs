/*
 * Drives name entry inside a dialog. DialogNameInput.Open initialises the dialog and opens
 * Menu_NameInput, whose return callback closes the dialog before calling the caller's callback.
 * Menu_NameInput wires four popup helpers in Awake: input, confirmation, forbidden-word warning
 * and length error. A name from the input popup is checked to be 1 to 11 characters and shown for
 * confirmation; confirming sends the rename request and branches on flags that Apis sets. In
 * tutorial mode each popup's Open clears the dialog's back-tap listeners and adds one that steps
 * back from that popup.
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using System;
using System.Collections;
using UnityEngine;

using UnityEngine.UI;

public class DialogNameInput : DialogBase
{
    [SerializeField]
    private Menu_NameInput m_NameInput;

    private Action m_CloseCB;

    /// <summary>
    /// The popups read this when they open to decide whether to replace the dialog's back-tap
    /// listeners.
    /// </summary>
    public bool isTutorialMode
    {
        get;
        set;
    }

    /// <summary>
    /// Init runs before the callback is stored and the input opens.
    /// </summary>
    public void Open(Action closeCB)
    {
        Init();
        m_CloseCB = closeCB;
        m_NameInput.Open(new Action(InputClose));
    }

    /// <summary>
    /// The dialog closes itself first, then the caller's callback runs.
    /// </summary>
    private void InputClose()
    {
        OnClose(null);
        if (m_CloseCB != null)
        {
            m_CloseCB();
        }
    }
}

public class Menu_NameInput : MonoBehaviour
{
    [SerializeField]
    private DefaultPopup m_defaultPopup;

    [SerializeField]
    private CheckPopup m_checkPopup;

    [SerializeField]
    private DisableWordPopup m_disableWordPopup;

    [SerializeField]
    private WordCountPopup m_wordCountPopup;
    
    /// <summary>
    /// Invoked only on the success branch of Rename.
    /// </summary>
    private Action m_onReturnCB;
    /// <summary>
    /// Found with GetComponent in Awake, so a DialogNameInput must sit on the same GameObject;
    /// every popup keeps a reference to it.
    /// </summary>
    private DialogNameInput m_dialog;

    private string m_name = string.Empty;

    /// <summary>
    /// Starts Setup as a coroutine, so the input popup opens one frame later.
    /// </summary>
    public void Open(Action onReturnCB)
    {
        StartCoroutine(Setup(onReturnCB));
    }

    public IEnumerator Setup(Action onReturnCB)
    {
        yield return null;
        m_onReturnCB = onReturnCB;
        m_name = string.Empty;
        m_defaultPopup.Open();
    }

    /// <summary>
    /// The popups need m_dialog when they are set up, so it is fetched first. The input popup gets
    /// no back action. Confirmation retry and back return to the input popup, and the
    /// forbidden-word popup's button and back both go to OnCloseDisableWord.
    /// </summary>
    private void Awake()
    {
        m_dialog = GetComponent<DialogNameInput>();
        m_defaultPopup.Setup(OnNameCheck, OnCancel, m_dialog,null);
        m_checkPopup.Setup(OnReturn, OnClickPopupButton, m_dialog,OnClickPopupButton);
        m_disableWordPopup.Setup(OnCloseDisableWord, m_dialog, OnCloseDisableWord);
        m_wordCountPopup.Setup(OnClickPopupButton, m_dialog, OnClickPopupButton);
    }

    /// <summary>
    /// Example: an empty name opens the Shortage popup, a 12-character name the Over popup, and
    /// "abcd" the confirmation popup. The name is kept in m_name for Rename.
    /// </summary>
    private void OnNameCheck(string rename)
    {
        m_name = rename;
        // 文字数チェック
        if (m_name.Length == 0)
        {
            m_wordCountPopup.Open(WordCountPopup.eWordType.Shortage);
            return;
        }
        if (m_name.Length > 11)
        {
            m_wordCountPopup.Open(WordCountPopup.eWordType.Over);
            return;
        }
        m_checkPopup.Open(m_name);
    }

    private void OnClickPopupButton()
    {
        m_defaultPopup.Open();
    }

    private void OnReturn()
    {
        StartCoroutine(Rename());
    }

    /// <summary>
    /// In tutorial mode back from the reopened confirmation closes it and returns to input.
    /// CheckPopup.Open below then clears and re-adds the back-tap listener itself.
    /// </summary>
    private void OnCloseDisableWord()
    {
        if (m_dialog.isTutorialMode)
        {
            m_dialog.BackEventOptionBase.onTapBack.RemoveAllListeners();
            m_dialog.BackEventOptionBase.onTapBack.AddListener(() =>
            {
                m_checkPopup.Close();
                OnClickPopupButton();
            });
        }
        // Returns to the confirmation popup with the same m_name after the warning is closed.
        m_checkPopup.Open(m_name);
    }

    /// <summary>
    /// Cancel still goes through Rename: it resubmits the user's current stored name, and the
    /// dialog closes only if that request succeeds.
    /// </summary>
    private void OnCancel()
    {
        m_name = UserData.GetData().name;
        OnReturn();
    }

    /// <summary>
    /// Shows the connecting overlay around Api_Rename, then reads the Apis flags: forbidden word,
    /// other rename error, or success.
    /// </summary>
    private IEnumerator Rename()
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_Rename(m_name);
        Menu_NowLoading.Instance.Deactive(false);
        // 禁止ワードに引っかかっていたら警告表示
        if (Apis.m_isDisableWord)
        {
            // ネームを更新したのでLoginしておく
            Menu_NowLoading.Instance.Setup_Connecting();
            yield return Apis.Api_LoginFlow(() => { });
            Menu_NowLoading.Instance.Deactive(false);
            // After the re-login the confirmation popup is replaced by the warning. Its button
            // reopens confirmation through OnCloseDisableWord.
            m_checkPopup.Close();
            m_disableWordPopup.Open();
        }
        // それ以外のエラー
        else if (Apis.m_isRenameError)
        {
            // The error dialog's callback only sets isClose; the loop polls it once per frame,
            // then this code closes the dialog itself.
            bool isClose = false;
            string errorCode = "E30000";
            string errorMessage = "サーバとの通信に失敗しました。\n通信環境の良いところで通信を行ってください。";
            string text = Menu_ErrorDialog.GetErrorDialogText(errorMessage, errorCode);
            var dlg = Menu_ErrorDialog.CreateInstance.Setup_Return(text, obj =>
            {
                isClose = true;
            }, TextAnchor.MiddleCenter, string.Empty) as Menu_ErrorDialog;
            while (!isClose)
            {
                yield return null;
            }
            dlg.CloseSelf();
            m_checkPopup.Close();
            // m_name is cleared, and the reopened input popup fills its field again from the
            // stored user name.
            m_name = string.Empty;
            m_defaultPopup.Open();
        }
        else
        {
            // 名前変更成功
            Menu_Header.Instance.Reload(true);
            // The header is reloaded first so it shows the new name; through DialogNameInput this
            // callback then closes the dialog.
            m_onReturnCB();
        }
    }

    [Serializable]
    private class DefaultPopup
    {
        [SerializeField]
        private GameObject m_popupObj;

        [SerializeField]
        private Button m_decisionButton;

        [SerializeField]
        private Button m_cancelButton;

        [SerializeField]
        private InputField m_nameText;

        // タッチイベント用
        private DialogNameInput m_dialog;

        // Tutorial時のタッチバック
        private Action m_onBack;

        /// <summary>
        /// Called once from Awake; listeners are added on every call. Rich text is off so typed
        /// markup stays literal, and the 11-character limit matches OnNameCheck. Both buttons run
        /// their callback before closing the popup.
        /// </summary>
        public void Setup(Action<string> onNameText, Action onCancelCB, DialogNameInput dialog, Action onBack)
        {
            m_nameText.text = string.Empty;
            m_nameText.textComponent.supportRichText = false;
            m_nameText.characterLimit = 11;
            m_decisionButton.onClick.AddListener(() =>
            {
                onNameText(m_nameText.text);
                Close();
            });
            m_cancelButton.onClick.AddListener(() =>
            {
                onCancelCB();
                Close();
            });

            m_dialog = dialog;
            m_onBack = onBack;
        }

        /// <summary>
        /// Prefills the field with the user's current name each time it opens. In tutorial mode
        /// back only clears the field and leaves the popup open.
        /// </summary>
        public void Open()
        {
            var user = UserData.GetData();
            m_nameText.textComponent.supportRichText = false;
            m_nameText.text = user.name;
            m_popupObj.SetActive(true);

            if (m_dialog.isTutorialMode)
            {
                m_dialog.BackEventOptionBase.onTapBack.RemoveAllListeners();
                m_dialog.BackEventOptionBase.onTapBack.AddListener(() =>
                {
                    m_nameText.text = string.Empty;
                });
            }
        }

        public void Close()
        {
            m_popupObj.SetActive(false);
        }
    }

    [Serializable]
    private class CheckPopup
    {
        [SerializeField]
        private GameObject m_popupObj;

        [SerializeField]
        private Button m_decisionButton;

        [SerializeField]
        private Button m_retrialButton;

        [SerializeField]
        private Text m_nameText;

        // タッチイベント用
        private DialogNameInput m_dialog;

        // Tutorial時のタッチバック
        private Action m_onBack;

        /// <summary>
        /// The decision button does not close this popup; Rename closes it on both error branches.
        /// Retry runs its callback, which reopens input, then closes this popup.
        /// </summary>
        public void Setup(Action onReturnCB, Action onClickButton, DialogNameInput dialog, Action onBack)
        {
            m_decisionButton.onClick.AddListener(() =>
            {
                onReturnCB();
            });
            m_retrialButton.onClick.AddListener(() =>
            {
                onClickButton();
                Close();
            });

            m_dialog = dialog;
            m_onBack = onBack;
        }

        /// <summary>
        /// In tutorial mode back closes this popup and then runs the back action passed to Setup,
        /// if any.
        /// </summary>
        public void Open(string name)
        {
            m_nameText.text = name;
            m_popupObj.SetActive(true);

            if (m_dialog.isTutorialMode)
            {
                m_dialog.BackEventOptionBase.onTapBack.RemoveAllListeners();
                m_dialog.BackEventOptionBase.onTapBack.AddListener(() =>
                {
                    Close();
                    if (m_onBack != null)
                    {
                        m_onBack();
                    }
                });
            }
        }

        public void Close()
        {
            m_popupObj.SetActive(false);
        }
    }

    [Serializable]
    private class DisableWordPopup
    {
        [SerializeField]
        private GameObject m_popupObj;

        [SerializeField]
        private Button m_closeButton;

        // タッチイベント用
        private DialogNameInput m_dialog;

        // Tutorial時のタッチバック
        private Action m_onBack;

        /// <summary>
        /// Closing runs the callback before hiding this popup, the same order as the back action in
        /// tutorial mode.
        /// </summary>
        public void Setup(Action onClickButton, DialogNameInput dialog, Action onBack)
        {
            m_closeButton.onClick.AddListener(() =>
            {
                onClickButton();
                Close();
            });

            m_dialog = dialog;
            m_onBack = onBack;
        }

        public void Open()
        {
            m_popupObj.SetActive(true);

            if (m_dialog.isTutorialMode)
            {
                m_dialog.BackEventOptionBase.onTapBack.RemoveAllListeners();
                m_dialog.BackEventOptionBase.onTapBack.AddListener(() =>
                {
                    Close();
                    if (m_onBack != null)
                    {
                        m_onBack();
                    }
                });
            }
        }

        public void Close()
        {
            m_popupObj.SetActive(false);
        }
    }

    [Serializable]
    private class WordCountPopup
    {
        /// <summary>
        /// Over is used for names longer than 11 characters, Shortage for empty names.
        /// </summary>
        public enum eWordType
        {
            Over,
            Shortage
        }

        [SerializeField]
        private GameObject m_popupObj;

        [SerializeField]
        private Button m_closeButton;

        [SerializeField]
        private Text m_cautionText;

        // タッチイベント用
        private DialogNameInput m_dialog;

        // Tutorial時のタッチバック
        private Action m_onBack;

        // 文字列定数
        private const string OVER_TEXT = "文字数がオーバーしています。";
        /// <summary>
        /// Both messages are fixed; Open picks one by eWordType.
        /// </summary>
        private const string SHORTATE_TEXT = "名前が入力されていません。";

        public void Setup(Action onClickButton, DialogNameInput dialog, Action onBack)
        {
            m_closeButton.onClick.AddListener(() =>
            {
                onClickButton();
                Close();
            });

            m_dialog = dialog;
            m_onBack = onBack;
        }

        /// <summary>
        /// An unlisted type leaves the previous caution text in place. In tutorial mode back closes
        /// this popup and then runs the back action, which reopens the input popup.
        /// </summary>
        public void Open(eWordType type)
        {
            switch (type)
            {
                case eWordType.Over:
                    m_cautionText.text = OVER_TEXT;
                    break;
                case eWordType.Shortage:
                    m_cautionText.text = SHORTATE_TEXT;
                    break;
                default:
                    break;
            }
            m_popupObj.SetActive(true);

            if (m_dialog.isTutorialMode)
            {
                m_dialog.BackEventOptionBase.onTapBack.RemoveAllListeners();
                m_dialog.BackEventOptionBase.onTapBack.AddListener(() =>
                {
                    Close();
                    if (m_onBack != null)
                    {
                        m_onBack();
                    }
                });
            }
        }

        public void Close()
        {
            m_popupObj.SetActive(false);
        }
    }
}
