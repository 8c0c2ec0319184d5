/*
 * Shows a popup listing replay entries. Open stores the close callback, points the back key and
 * close button at CloseAnime, fills only the first scroll view, activates the object and starts
 * OpenAnime. OpenAnime waits until the popup's open-animation callback sets isOpened, then enables
 * scrolling. CloseAnime clears isOpened, plays the close animation, then runs the stored callback
 * and deactivates the object.
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Common;
using Scramble.Game.Master;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Dialog_Replay : MonoBehaviour
{
    public bool isOpened { get; private set; }

    private enum ScrollList
    {
        Battle,
        Single,
    }

    [SerializeField]
    private Button m_closeButton;

    [SerializeField]
    private ReplayScrollView[] m_scrollView;

    [SerializeField]
    private ObjectBackEventOption m_backKey;

    [SerializeField]
    private PopupAnim m_popupAnime;

    private System.Action m_closeCallBack;

    public void Open(UserReplayData[] replayDataList, System.Action closeCallBack)
    {
        m_closeCallBack = closeCallBack;

        m_backKey.onTapBack.RemoveAllListeners();
        m_backKey.onTapBack.AddListener(CloseAnime);
        // The back key listeners are cleared first, and the close button's CloseAnime handler is
        // removed before being added again, so each Open leaves exactly one.
        m_closeButton.onClick.RemoveListener(CloseAnime);
        m_closeButton.onClick.AddListener(CloseAnime);

        m_scrollView[0].InitializeList(replayDataList);
        // Scrolling stays off during the open animation, and OpenAnime turns it back on once the
        // popup has finished opening.
        m_scrollView[0].scrollRect.enabled = false;

        gameObject.SetActive(true);

        StartCoroutine(OpenAnime());
    }

    IEnumerator OpenAnime()
    {
        isOpened = false;

        m_popupAnime.Open(() => isOpened = true);
        while (!isOpened) yield return null;

        m_scrollView[0].scrollRect.enabled = true;
    }

    void CloseAnime()
    {
        isOpened = false;

        m_popupAnime.Close(() =>
        {
            // A null callback is skipped, and the object is deactivated either way.
            if (m_closeCallBack != null)
                m_closeCallBack();

            gameObject.SetActive(false);
        });
    }
}
