/*
 * Plays a tutorial movie at a screen position, at either its own size or a given size, then
 * finishes at once or after playback ends. OnEnter configures and starts the shared
 * TutorialMovieView. When waiting is requested, OnUpdate polls IsPlaying until playback stops.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;
using Scramble.InGame;
using Scramble.InGame.Controller;
using Scramble.InGame.View;
namespace HutongGames.PlayMaker.Actions
{
    // ムービー再生
    [ActionCategory("Scramble")]
	[Tooltip("[インゲーム専用]ムービー再生")]
	public class Act_PlayMovie : FsmStateAction
    {
        [Tooltip("再生座標の中心")]
        [RequiredField]
        public FsmVector2 m_pos;

		[Tooltip("再生するムービーのパス")]
        [RequiredField]
		public FsmString m_moviePath;

        /// <summary>
        /// When checked, m_size is ignored and the movie is shown at the movie data's own size.
        /// </summary>
        [Tooltip("チェックを入れるとムービーデータのサイズで表示する")]
        [RequiredField]
        public FsmBool m_playOriginalSize;

        [Tooltip("表示サイズ")]
        [RequiredField]
        public FsmVector2 m_size;

        [Tooltip("チェックを入れると再生終了を待つ")]
        public FsmBool m_wait;

        [Tooltip("再生終了時に発生させたいイベント")]
		public FsmEvent m_finishEvent;

        /// <summary>
        /// Looked up in OnEnter and reused by OnUpdate to poll playback.
        /// </summary>
        private TutorialMovieView m_movie = null;

        public override void Reset()
		{
			m_moviePath = null;
            m_pos = Vector2.zero;
            m_playOriginalSize = true;
            m_size = new Vector2(320,320);
            m_wait = false;
			m_finishEvent = null;
		}

		public override void OnEnter ()
		{
            m_movie = IngameCustomActionUtil.GetMovieView();
            if (m_movie != null)
            {
                m_movie.SetPos(m_pos.Value);
                // A custom size is applied only when original size is off, and always before Play
                // is called.
                if (!m_playOriginalSize.Value)
                {
                    m_movie.SetSize(m_size.Value);
                }
                m_movie.Play(m_moviePath.Value, m_playOriginalSize.Value);
            }

            // With no movie view or waiting unchecked, the finish event fires immediately while
            // the movie keeps playing on its own.
            if (m_movie == null || !m_wait.Value)
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
        }


		public override void OnUpdate ()
		{
            // Only reached with a movie view present, because the null case already finished in
            // OnEnter.
            if (!m_movie.IsPlaying())
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
		}
	}
}
