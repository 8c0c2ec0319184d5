/*
 * Shows a sequence of text lines in a character message window and advances one line per tap.
 * OnEnter opens the first text and resets the counters, and the window's callback sets a tap flag.
 * OnUpdate shows the next line on a tap once a short minimum display time has passed, then closes
 * the window after the last line and fires the finish event.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;
using Scramble.InGame;
using Scramble.InGame.Controller;
namespace HutongGames.PlayMaker.Actions
{
    // キャラ付きテキスト表示
	[ActionCategory("Scramble")]
	[Tooltip("[インゲーム専用]キャラ付きテキスト表示")]
	public class Act_IngameMessage : FsmStateAction
	{
		[Tooltip("待ち時間終了時に発生させたいイベント")]
		public FsmEvent m_finishEvent;

		[Tooltip("表示するキャラクター名")]
		public string m_characterName;

        [Tooltip("画像指定。詳細はまだ")]
		public string m_characterImage;

		[Tooltip("表示位置")]
        public MessagePosition      m_messagePostion = MessagePosition.up;

		[Tooltip("表示テキスト")]
        [UIHint(UIHint.TextArea)]
		public string[] m_characterTexts;

		/// <summary>
		/// Minimum seconds each line stays up before a tap can advance it.
		/// </summary>
		private readonly float		DispTimeMin = 0.1f;
		/// <summary>
		/// Grows only until it reaches DispTimeMin and is reset to 0 each time a new line opens.
		/// </summary>
		private float				m_timeCounter;

        private MessageManager      m_messageManager;
        /// <summary>
        /// Index of the next text to show; it starts at 1 because OnEnter already opened index 0.
        /// </summary>
        private int                 m_textCounter;
        /// <summary>
        /// Set by the OnTap callback and cleared at the end of every OnUpdate, so a tap is only
        /// handled in the frame after it arrives.
        /// </summary>
        private bool                m_tap;

		public override void Reset()
		{
			m_finishEvent = null;
			m_characterName = null;
			m_characterImage = null;
			m_messagePostion = MessagePosition.up;
		}

        /// <summary>
        /// The information name opens the info-style window. Any other name opens a character
        /// window, with side 1 for one specific literal name and side 0 for all other names.
        /// </summary>
        void OpenMessage(string text)
        {
            if (m_characterName == "インフォメーション")
            {
                m_messageManager.OpenInfoMessage(m_characterName, text, m_messagePostion, OnTap);
            }
            else
            {
                int side = 0;
                if(m_characterName == "トレイシー")
                {
                    side = 1;
                }
                m_messageManager.OpenCharacterMessage(m_characterName, text, side, m_messagePostion, OnTap);
            }
        }

		public override void OnEnter ()
		{
			// An empty or missing text list skips the window and fires the finish event right
			// away.
			if(m_characterTexts == null || m_characterTexts.Length <= 0)
			{
				Fsm.Event(m_finishEvent);
				Finish();
				return;
			}

            m_messageManager = IngameCustomActionUtil.GetMessageManager(Owner);
            if (m_messageManager == null)
            {
                Fsm.Event(m_finishEvent);
                Finish();
                return;
            }

            OpenMessage(m_characterTexts[0]);
            m_timeCounter   = 0f;
            m_textCounter   = 1;
            m_tap           = false;
        }

        void OnTap()
        {
            m_tap = true;
        }

		public override void OnUpdate ()
		{
            // A tap before DispTimeMin has elapsed is discarded by the reset at the end of this
            // method. This guards against a double tap skipping a line.
            if( m_timeCounter >= DispTimeMin )
            {
                if ( m_tap )
                {
                    // With three texts, the taps show index 1 and then index 2, and a third tap
                    // reaches the else branch, closes the window and finishes; a decide sound
                    // plays on each of those taps.
                    if (m_textCounter < m_characterTexts.Length)
                    {
                        OpenMessage(m_characterTexts[m_textCounter]);
                        Norberex.BaseSystem.Sound.SoundSystem.instance.Play(Scramble.Game.Sound.SoundNameList.GetResource(Scramble.Game.Sound.SoundNameList.SE.DECIDE), null, 0f);
                        ++m_textCounter;
                        m_timeCounter = 0f;
                    }
                    else
                    {
                        m_messageManager.CloseMessage();
                        Norberex.BaseSystem.Sound.SoundSystem.instance.Play(Scramble.Game.Sound.SoundNameList.GetResource(Scramble.Game.Sound.SoundNameList.SE.DECIDE), null, 0f);
                        Fsm.Event(m_finishEvent);
                        Finish();
                    }
                }
            }
            else
            {
                m_timeCounter += Time.deltaTime;
            }

            // Clears the flag every frame so that only taps arriving after this update count.
            m_tap = false;
		}
	}
}
