/*
 * Manages three cut-in movie slots (top, center and bottom), each a MovieAttacher. Every frame,
 * Update checks each slot's playing flag and, once it reads false, stops the slot with
 * StopMovie(false) and deactivates its GameObject, so a finished slot hides itself. The other
 * members give callers three ways to end cut-ins: stop only, stop and hide, or stop and hide
 * unless the current type is FORT_BROKEN. This class never changes m_currentCutinType after its
 * initial value, so whoever plays a cut-in must set it for ClearWithoutFortCutin to act correctly.
 */
using Scramble.Lib.CRIWrapper;
using Scramble.InGame.Model;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// カットインの表示
/// </summary>
public class CutinDisplayView : MonoBehaviour
{
    [SerializeField]
    private MovieAttacher m_cutinTop;

    [SerializeField]
    private MovieAttacher m_cutinCenter;

    [SerializeField]
    private MovieAttacher m_cutinBottom;

    //再生中のカットインのタイプ
    public CutinRequest.CutinType m_currentCutinType = CutinRequest.CutinType.OTHER;

    /// <summary>
    /// 上に表示するカットイン
    /// </summary>
    public MovieAttacher cutinTop { get { return m_cutinTop; } }

    /// <summary>
    /// 中央に表示するカットイン
    /// </summary>
    public MovieAttacher cutinScreen { get { return m_cutinCenter; } }

    /// <summary>
    /// 下に表示するカットイン
    /// </summary>
    public MovieAttacher cutinBottom { get { return m_cutinBottom; } }

    /// <summary>
    /// カットインをすべて止める
    /// </summary>
    public void StopAll()
    {
        // Stops the movies but leaves the slots active, so they stay visible until Update sees
        // playing read false on a later frame.
        m_cutinTop.StopMovie();
        m_cutinCenter.StopMovie();
        m_cutinBottom.StopMovie();
    }


    /// <summary>
    /// Runs every frame for all three slots, including slots that are already hidden, so
    /// StopMovie(false) and SetActive(false) are repeated while a slot stays idle.
    /// </summary>
    private void Update()
    {
        //TOPの終了判定
        if (m_cutinTop.playing == false)
        {
            m_cutinTop.StopMovie(false);
            m_cutinTop.gameObject.SetActive(false);
        }

        //Centerの終了判定
        if (m_cutinCenter.playing == false)
        {
            m_cutinCenter.StopMovie(false);
            m_cutinCenter.gameObject.SetActive(false);
        }

        //Bottomの終了判定
        if (m_cutinBottom.playing == false)
        {
            m_cutinBottom.StopMovie(false);
            m_cutinBottom.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// テキストカットインが再生中か
    /// </summary>
    public bool IsPlayingTop()
    {
        return m_cutinTop.playing;
    }


    /// <summary>
    /// ムービーカットインが再生中か
    /// </summary>
    public bool IsPlayingCenter()
    {
        return m_cutinCenter.playing;
    }

    /// <summary>
    /// スキルカットインが再生中か
    /// </summary>
    public bool IsPlayingBottom()
    {
        return m_cutinBottom.playing;
    }

    /// <summary>
    /// 全てのカットインを強制終了
    /// </summary>
    public void ClearAllCutin()
    {
        // The movies are stopped before the objects are hidden.
        m_cutinTop.StopMovie();
        m_cutinCenter.StopMovie();
        m_cutinBottom.StopMovie();

        // Hiding here takes effect at once, without waiting for the next Update to notice that
        // playing is false.
        m_cutinTop.gameObject.SetActive(false);
        m_cutinCenter.gameObject.SetActive(false);
        m_cutinBottom.gameObject.SetActive(false);
    }

    /// <summary>
    /// 全てのカットインを強制終了（フォートカットインだけ残す）
    /// </summary>
    public void ClearWithoutFortCutin()
    {
        //フォートの時はクリアしない
        if (m_currentCutinType == CutinRequest.CutinType.FORT_BROKEN)
        {
            // Returning here leaves all three slots running and visible, not only the fort one,
            // whenever the recorded type is FORT_BROKEN.
            return;
        }
        m_cutinTop.StopMovie();
        m_cutinCenter.StopMovie();
        m_cutinBottom.StopMovie();
        m_cutinTop.gameObject.SetActive(false);
        m_cutinCenter.gameObject.SetActive(false);
        m_cutinBottom.gameObject.SetActive(false);
    }
}
