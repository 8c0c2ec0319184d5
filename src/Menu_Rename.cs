/*
 * Runs the rename submenu opened from the home menu. Setup activates the object and shows only the
 * input popup; Awake wires the input, success, forbidden-word and length-error popups. A name of 1
 * to 11 characters is sent directly to Rename, with no confirmation step, and the result picks a
 * warning, an error dialog that leads back to input, or the success popup. Cancel, the background
 * button and the success popup all end in OnReturn, which starts Close.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Menu_Rename : Menu_HomeMenu_Child
{
    [SerializeField]
    private DefaultPopup m_defaultPopup;

    [SerializeField]
    private ChangeSuccessPopup m_changeSuccessPopup;

    [SerializeField]
    private DisableWordPopup m_disableWordPopup;

    [SerializeField]
    private WordCountPopup m_wordCountPopup;

    private string m_newName = string.Empty;

    /// <summary>
    /// There is no yield here, so the popup reset runs as soon as Setup is called, before the
    /// caller iterates the returned base enumerator.
    /// </summary>
    public override IEnumerator Setup()
    {
        m_newName = string.Empty;
        this.gameObject.SetActive(true);
        m_defaultPopup.Open();
        m_changeSuccessPopup.Close();
        m_disableWordPopup.Close();
        m_wordCountPopup.Close();
        return base.Setup();
    }

    /// <summary>
    /// Only sets the ticker through the base class.
    /// </summary>
    public override IEnumerator Open()
    {
        return base.Open();
    }

    /// <summary>
    /// The base resets the ticker to the home area before the object is deactivated.
    /// </summary>
    public override IEnumerator Close()
    {
        yield return base.Close();

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// False once Close has run, so a caller polling IsActive sees the menu as closed.
    /// </summary>
    public override bool IsActive()
    {
        return this.gameObject.GetActive();
    }

    /// <summary>
    /// Both length and forbidden-word errors return to the input popup, while cancel and success
    /// close the whole menu.
    /// </summary>
    private void Awake()
    {
        m_defaultPopup.Setup(OnRenameCheck, OnReturn);
        m_changeSuccessPopup.Setup(OnReturn);
        m_disableWordPopup.Setup(OnClickNgPopupButton);
        m_wordCountPopup.Setup(OnClickNgPopupButton);
    }

    /// <summary>
    /// Example: "" opens Shortage, 12 characters open Over, and 5 characters go straight to Rename.
    /// </summary>
    private void OnRenameCheck(string rename)
    {
        m_newName = rename;
        // 文字数チェック
        if (m_newName.Length == 0)
        {
            m_wordCountPopup.Open(WordCountPopup.eWordType.Shortage);
            return;
        }
        if (m_newName.Length > 11)
        {
            m_wordCountPopup.Open(WordCountPopup.eWordType.Over);
            return;
        }
        StartCoroutine(Rename());
    }

    private void OnClickNgPopupButton()
    {
        m_defaultPopup.Open();
    }

    private void OnReturn()
    {
        StartCoroutine(Close());
    }

    /// <summary>
    /// Unlike the name input, no loading overlay surrounds Api_Rename; the overlay appears only
    /// around the re-login after a forbidden word.
    /// </summary>
    private IEnumerator Rename()
    {
        yield return Apis.Api_Rename(m_newName);
        // 禁止ワードに引っかかっていたら警告表示
        if (Apis.m_isDisableWord)
        {
            // ネームを更新したのでLoginしておく
            Menu_NowLoading.Instance.Setup_Connecting();
            yield return Apis.Api_LoginFlow(() => { });
            Menu_NowLoading.Instance.Deactive(true);
            m_disableWordPopup.Open();
        }
        // それ以外のエラー
        else if (Apis.m_isRenameError)
        {
            // The polling loop waits until the error dialog's callback sets isClose, then closes
            // the dialog here.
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
            // The cleared name and the reopened input popup, whose Open empties the field, send
            // the user back to typing.
            m_newName = string.Empty;
            m_defaultPopup.Open();
        }
        else
        {
            // リネーム成功
            m_changeSuccessPopup.Open();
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
        private InputField m_renameText;

        // 背景ボタン
        [SerializeField]
        private Button m_backRaycasterButton;

        /// <summary>
        /// Cancel and the optional background button close the popup before returning. The decision
        /// button passes the text first and then closes.
        /// </summary>
        public void Setup(Action<string> onRenameText, Action onReturnCB)
        {
            m_renameText.text = string.Empty;
            m_renameText.textComponent.supportRichText = false;
            m_renameText.characterLimit = 11;
            m_decisionButton.onClick.AddListener(() =>
            {
                onRenameText(m_renameText.text);
                Close();
            });
            m_cancelButton.onClick.AddListener(() =>
            {
                Close();
                onReturnCB();
            });
            if (m_backRaycasterButton != null)
            {
                m_backRaycasterButton.onClick.AddListener(() =>
                {
                    Close();
                    onReturnCB();
                });
            }
        }

        /// <summary>
        /// The field is emptied on every open, so no earlier input carries over.
        /// </summary>
        public void Open()
        {
            m_renameText.text = string.Empty;
            m_popupObj.SetActive(true);
        }

        public void Close()
        {
            m_popupObj.SetActive(false);
        }
    }

    [Serializable]
    private class ChangeSuccessPopup
    {
        [SerializeField]
        private GameObject m_popupObj;

        [SerializeField]
        private Button m_decisionButton;

        /// <summary>
        /// Hides itself, then returns, which closes the whole rename menu.
        /// </summary>
        public void Setup(Action onReturnCB)
        {
            m_decisionButton.onClick.AddListener(() =>
            {
                Close();
                onReturnCB();
            });
        }

        public void Open()
        {
            m_popupObj.SetActive(true);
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

        /// <summary>
        /// The callback reopens the input popup before this warning hides itself.
        /// </summary>
        public void Setup(Action onClickButton)
        {
            m_closeButton.onClick.AddListener(() =>
            {
                onClickButton();
                Close();
            });
        }

        public void Open()
        {
            m_popupObj.SetActive(true);
        }

        public void Close()
        {
            m_popupObj.SetActive(false);
        }
    }

    [Serializable]
    private class WordCountPopup
    {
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

        // 文字列定数
        private const string OVER_TEXT = "文字数がオーバーしています。";
        private const string SHORTATE_TEXT = "名前が入力されていません。";

        public void Setup(Action onClickButton)
        {
            m_closeButton.onClick.AddListener(() =>
            {
                onClickButton();
                Close();
            });
        }

        /// <summary>
        /// An unlisted type keeps the previous caution text. There is no tutorial back handling in
        /// this menu.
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
        }

        public void Close()
        {
            m_popupObj.SetActive(false);
        }
    }
}
