/*
 * Talk popup that changes its text, with or without the "trgNext" animation, and plays a character
 * movie once its file has downloaded.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Scramble.Game.Common;
using Scramble.Lib.CRIWrapper;
using Scramble.Lib.File;

public class TallkPopup : MonoBehaviour
{
    [Header("Animation設定")]
    [SerializeField]
    private Animator m_Animator;

    [Space]
    [SerializeField]
    private Text m_Text;
    [SerializeField]
    private MovieAttacher m_CharacterMovie;

    private void Awake()
    {
        // Falls back to an Animator on the same GameObject when none is assigned.
        if (m_Animator == null && GetComponent<Animator>() != null) m_Animator = GetComponent<Animator>();
    }

    public void SetText(string text)
    {
        PlayNextAnim();
        // The text is swapped 0.25 seconds after the trigger is set, not at once.
        StartCoroutine(DelayTextSet(0.25f, text));
    }

    public void SetTextNoAnim(string text)
    {
        m_Text.text = text;
    }

    private void PlayNextAnim()
    {
        if (m_Animator != null) m_Animator.SetTrigger("trgNext");
    }
    private IEnumerator DelayTextSet(float delayTime, string text)
    {
        yield return new WaitForSeconds(delayTime);
        m_Text.text = text;
    }

    public void PlayCharacterMovie(string moviePath)
    {
        m_CharacterMovie.quarity.draw = 1;
        m_CharacterMovie.quarity.skip = 0;

        StartCoroutine(CoPlayServantMovie(moviePath));
    }
    private IEnumerator CoPlayServantMovie(string moviePath)
    {
        // A null or empty path plays nothing. Otherwise the file is queued and the download
        // started, then checked once per frame until DownloadManager reports it, and the movie
        // plays from its local path. The wait ends only then, or when the coroutine stops with the
        // object.
        if (string.IsNullOrEmpty(moviePath)) yield break;

        DownloadManager.instance.AddRequest(moviePath, false);
        DownloadManager.instance.StartDownload();

        var isLoaded = false;
        while (!isLoaded)
        {
            if (DownloadManager.instance.IsDownloaded(moviePath))
            {
                isLoaded = true;
                m_CharacterMovie.PlayMovie(ResourceFile.GetFilePath(moviePath), true, null);

                break;
            }                
            yield return null;
        }
    }
}
