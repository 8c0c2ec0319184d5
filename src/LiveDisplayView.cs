/*
 * Drives four cut-in movie players plus a text label and its animator. Each frame, Update
 * deactivates the game object of any player that is no longer playing, so a finished cut-in
 * disappears without an explicit call. ClearAllCutin stops all four players every time.
 * ClearWithoutFortCutin stops the four players and also halts the text animator's playback, but it
 * does nothing while m_currentCutinType is FORT_BROKEN.
 */
using UnityEngine.UI;
using UnityEngine;
using PRIVAVO;
using PRIVAVO.Unity;
using Scramble.Lib.CRIWrapper;
using Scramble.Lib.File;
using Scramble.Lib.Util;
using Scramble.Game.Sound;
using Scramble.Game;
using Scramble.InGame.Model;

public class LiveDisplayView : MonoBehaviour
{
    [SerializeField]
    private MovieAttacher m_cutinLive1;
    public MovieAttacher cutinLive1
    {
        get { return m_cutinLive1; }
    }

    [SerializeField]
    private MovieAttacher m_cutinLive2;
    public MovieAttacher cutinLive2
    {
        get { return m_cutinLive2; }
    }

    [SerializeField]
    private MovieAttacher m_cutinLive3;
    public MovieAttacher cutinLive3
    {
        get { return m_cutinLive3; }
    }

    [SerializeField]
    private MovieAttacher m_cutinLive4;
    public MovieAttacher cutinLive4
    {
        get { return m_cutinLive4; }
    }

    [SerializeField]
    private Text m_liveText;
    public Text liveText
    {
        get { return m_liveText; }
    }

    [SerializeField]
    private Animator m_liveTextAnimator;
    public Animator liveTextAnimator
    {
        get { return m_liveTextAnimator; }
    }

	/// <summary>
	/// Public field that other code writes. ClearWithoutFortCutin reads it to decide whether to
	/// clear. It starts as OTHER, so clearing happens until something sets FORT_BROKEN.
	/// </summary>
	public CutinRequest.CutinType m_currentCutinType = CutinRequest.CutinType.OTHER;

    private void Update()
	{
		if(!m_cutinLive1.playing)
		{
			m_cutinLive1.gameObject.SetActive (false);
		}

		if(!m_cutinLive2.playing)
		{
			m_cutinLive2.gameObject.SetActive (false);
		}

		if(!m_cutinLive3.playing)
		{
			m_cutinLive3.gameObject.SetActive (false);
		}

		if(!m_cutinLive4.playing)
		{
			m_cutinLive4.gameObject.SetActive (false);
		}
    }

	/// <summary>
	/// Only the first player is checked; the other three players do not affect the result.
	/// </summary>
	public bool IsPlayingLive()
	{
		if(m_cutinLive1.playing)
		{
			return true;
		}
		return false;
	}

    public void ClearAllCutin()
	{
		m_cutinLive1.StopMovie(true);
		m_cutinLive2.StopMovie(true);
		m_cutinLive3.StopMovie(true);
		m_cutinLive4.StopMovie(true);
	}

	public void ClearWithoutFortCutin()
	{
		//フォートの時はクリアしない
		if(m_currentCutinType != CutinRequest.CutinType.FORT_BROKEN)
		{
			m_cutinLive1.StopMovie(true);
			m_cutinLive2.StopMovie(true);
			m_cutinLive3.StopMovie(true);
			m_cutinLive4.StopMovie(true);
			m_liveTextAnimator.StopPlayback();
		}
	}
}
