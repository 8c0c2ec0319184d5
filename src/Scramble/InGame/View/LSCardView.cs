/*
 * Footer card view for a slot with a recast timer; it reports itself as US and not as a card.
 * UpdateMask takes the current mana and recast rate and drives a small state machine. A rising
 * recast rate starts the looping recast movie and blocks dragging. Once fewer than two seconds
 * remain, the finish movie plays once. When the rate reaches zero, the finish voice and sound play
 * once and the mana mask goes back to showing cost progress. Dragging resumes only when the finish
 * movie's callback, DisableMovie, runs.
 */
using UnityEngine;
using UnityEngine.UI;
using PRIVAVO.Unity;
using Norberex.BaseSystem.AB;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Util;
using Scramble.Lib.File;
using Scramble.Lib.CRIWrapper;
using PRIVAVO.Unity.FixedPoint;
using CommonLib.UI.UGUILibrary;

namespace Scramble.InGame.View
{
    public class LSCardView : FooterCardViewBase
    {
        [SerializeField]
        private Image m_manaMask;
        [SerializeField]
        private MovieAttacher m_recastMovie;
        [SerializeField]
        private Text m_recastTimeText;
        [SerializeField]
        private Image m_selectFrame;
		[SerializeField]
		private Text m_costText;
		[SerializeField]
		private Image m_USIcon;
		[SerializeField]
		private Image m_usBG;

        /// <summary>
        /// Cleared when a recast begins. Only DisableMovie sets it again, at the end of the finish
        /// movie.
        /// </summary>
        private bool m_canDrag = true;
        private bool m_forceCantDrag = false;
        private float m_lastRecastRate = 0;
        private int m_lastSec = 0;
        /// <summary>
        /// Armed when a recast begins, so the finish voice and sound play exactly once when the
        /// rate drops to zero.
        /// </summary>
        private bool m_canPlayRecastFinishSound = false;

        /// <summary>
        /// Stops DoRecastFinish from restarting the finish movie every frame while the remaining
        /// seconds stay at or below two. PlayRecastStart resets it.
        /// </summary>
        private bool m_recastFinish = false;

		public Text costText
		{
			get
			{ 
				return m_costText;
			}
			set
			{
				m_costText = value;
			}
		}

		public override bool IsCard()
		{
			return false;
		}

		public override bool IsUS() 
		{
			return true;
		}

		public Image usBG
		{
			get
			{
				return m_usBG;
			}
		}

		public void SetUSIcon(string lordId)
        {
			int spriteId = this.card.master.GetID();
			// The sprite name comes from the card master id; for example, id 12 gives
			// "singleassets/card_12_s".
			string spriteName = "singleassets/card_" + spriteId + "_s";

			m_USIcon.sprite = AssetManager.Instance.GetAssetSprite(spriteName); 
        }

        public override void Select()
        {
            base.Select();
            m_selectFrame.gameObject.SetActive( true );
        }

        public override void Deselect()
        {
            base.Deselect();
            m_selectFrame.gameObject.SetActive( false );
        }

        /*! @brief カードがドラッグ可能かどうか返す
    	 *  @param[in] igc : インゲームコントローラー
    	 */
        public override bool CanDrag( InGameController igc )
        {
            // The player's recast counter and the forced flag can each block dragging on their
            // own. Only when both allow it does the recast-driven m_canDrag decide.
            Player player = igc.board.GetMyPlayer();
            if (player.usRecastCount > 0)
            {
                return false;
            }

            if (m_forceCantDrag)
            {
                return false;
            }

            return m_canDrag;
        }

		public void UpdateMask(float manaValue, float recastRate, Player player)
        {
            // sec is the whole number of seconds left plus one. With usRecastTime 10000 and
            // recastRate 0.45, lastSec is 10 and sec is (int)4.5 + 1 = 5.
            float lastSec = player.usRecastTime/1000;
            int sec = (int)(lastSec * recastRate)+1;


            // A rate above the previous call's value counts as a recast start or restart. A rate
            // that keeps falling does not retrigger the loop movie.
            if (recastRate > 0)
            {                
                //リキャストの入りと再開時
                if(m_lastRecastRate < recastRate)
                {
                    PlayRecastStart();
                    m_canDrag = false;
                    m_canPlayRecastFinishSound = true;
                }
                
                m_recastTimeText.text = sec.ToString();

                // The mask stays full for the whole recast, whatever the mana.
                m_manaMask.fillAmount = 1;
                
                DoRecastFinish( sec, player );
            }
            else
            {
                // A zero rate means no recast is running. The finish sound plays only if a recast
                // armed it, and the countdown text is hidden.
                DoPlayRecastFinishSound( player );

                m_recastTimeText.gameObject.SetActive( false );

                if (m_forceCantDrag)
                {
                    m_manaMask.fillAmount = 1;
                }
                else
                {
                    //通常時
		            int cost = m_card.GetCost();
		        	float mask = 1.0f - manaValue / cost;
		        	if( mask < 0.0f )
		        	{
		        		mask = 0.0f;
		        	}

		        	// The fill shows the fraction of the cost still missing: cost 4 with 3 mana
		        	// gives 0.25. Unity clamps fillAmount to 0..1, so mana at or above the cost
		        	// leaves the mask empty.
		        	m_manaMask.fillAmount = 1 - manaValue / cost;
                }
            }

            // Stored so the next call can detect a rising rate.
            m_lastRecastRate = recastRate;
            m_lastSec = sec;
        }

        private void DoRecastFinish( int sec, Player player )
        {
            // Because sec carries the +1, sec of 2 or less means fewer than two seconds remain.
            // The m_recastFinish flag limits this to one trigger per recast.
            if (sec <= 2 && !m_recastFinish)
            {
                PlayRecastFinish();
            }
        }

        void DoPlayRecastFinishSound( Player player )
        {
            if (m_canPlayRecastFinishSound)
            {
                player.PlayRecastFinishVoice();                
                Utility.PlaySE(SoundNameList.SE.LORD_SPELL_RECAST, 0);

                m_canPlayRecastFinishSound = false;
            }
        }

        void PlayRecastStart()
        {
            string moviePath = "Ingame/production/lordspell_recast_loop.usm";
            m_recastMovie.gameObject.SetActive(true);
            // Any current playback is stopped before the loop starts, so a restart replaces
            // whatever was playing.
            m_recastMovie.StopMovie(false);
            m_recastMovie.PlayMovie(ResourceFile.GetFilePath(moviePath), true);
            m_recastTimeText.gameObject.SetActive(true);

            m_recastFinish = false;
        }

        void PlayRecastFinish()
        {
            string moviePath = "Ingame/production/lordspell_recast.usm";
            m_recastMovie.gameObject.SetActive(true);
            // DisableMovie is the completion callback. It hides the player and is the only place
            // that sets m_canDrag back to true.
            m_recastMovie.PlayMovieSub(ResourceFile.GetFilePath(moviePath), false, DisableMovie);

            m_recastFinish = true;
        }

        void DisableMovie()
        {
            m_recastMovie.gameObject.SetActive(false);
            m_canDrag = true;
        }

        public void SetForceCantDrag(bool sw)
        {
            m_forceCantDrag = sw;
        }
    }
}
