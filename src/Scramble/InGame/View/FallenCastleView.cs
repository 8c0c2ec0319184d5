/*
 * Plays a finish-move presentation for a unit id. PlayMovie builds a UnitRecord at NORMAL rarity
 * and level 1, shows the unit name, starts the finish movie resolved through CutinPath and
 * ResourceFile, shows the flavor text, and fires the animator's "Play" trigger. Hide fires "Out"
 * only after PlayMovie has run at least once. m_visible is never cleared in this class, so every
 * later Hide also fires "Out".
 */
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.Model;
using Scramble.Lib.CRIWrapper;
using Scramble.Lib.File;
using Scramble.Stub.MasterAccessor;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.InGame.View
{
    /// <summary>
    /// 使用したフォートスキルに応じた演出を作る
    /// </summary>
    public class FallenCastleView : MonoBehaviour
    {
        [SerializeField] private Animator m_animator = null;
        [SerializeField] private Text m_text = null;
        [SerializeField] private MovieAttacher m_movie = null;
        [SerializeField] private Text m_name = null;
        [SerializeField] private GameObject m_messageWindow;
        [SerializeField] private GameObject m_blackBack;

        private bool m_visible = false;

        /// <summary>
        /// 必殺技発動時に、フォートクラッシュ演出を再生する
        /// </summary>
        /// <param name="unitId">unit_masterのID</param>
        public void PlayMovie(int unitId)
        {
            gameObject.SetActive(true);

            // Rarity and level are fixed. Only the name, the movie name and the flavor text are
            // read from the record.
            UnitRecord unitRecord = UnitRecord.Create(unitId, CardMasterData.eRarity.NORMAL, 1);

            // 名前
            m_name.text = unitRecord.GetName();

            // 必殺技のムービー
            string path = CutinPath.GetFinishMoviePath(unitRecord.GetFinishMovieName());
            string resPath = ResourceFile.GetFilePath(path);
            m_movie.gameObject.SetActive(true);
            m_movie.PlayMovie(resPath, true);

            m_text.text = unitRecord.GetFinishFlavorText();
            // With empty or null text, the message window and black backdrop are hidden. Nothing
            // here turns them back on when a later call has text.
            if (m_text.text == null || m_text.text.Length == 0)
            {
                // 台詞がない場合はメッセージウィンドウを非表示にする
                m_messageWindow.SetActive(false);
                m_blackBack.SetActive(false);
            }

            // 演出開始
            m_animator.SetTrigger("Play");

            // Lets Hide fire "Out" only after a presentation has started.
            m_visible = true;
        }

        public void Hide()
        {
            // 必殺技発動した時だけ閉じる
            if (m_visible)
            {
                m_animator.SetTrigger("Out");
            }
        }
    }
}
