/*
 * Shows mana as a filled gauge and a whole-number label, with a max-state animation and sound.
 * StartManaSetup must run first. Until its coroutine finishes, UpdateMana only records the latest
 * mana value. The coroutine reads that value each frame and fills the gauge toward it over
 * m_manaSetUpTime seconds; live updates begin after that.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.InGame.View;
using Scramble.InGame.Controller;
using Scramble.Game.Sound;

namespace Scramble.InGame.View
{
	public class ManaGaugeView : MonoBehaviour
	{
		[SerializeField]
		private Text m_manaValue;

		[SerializeField]
		private Image m_manaGauge;

		[SerializeField]
		private Animator m_manaAnim;

		[SerializeField]
		private GameObject m_activeIcon;

		private float m_gaugeAmountVal = 0.0f;
		private int m_manaAmountVal = 0;
		private int m_currentManaValue = 0;

		private bool m_manaGaugeEffect = false;

        [SerializeField]
        private float m_manaSetUpTime = 0.5f;

        private bool m_manaSetUp = false;
        private float m_setUpCurrentManaValue = 0;

        /// <summary>
        /// Fill scale covering a range of ten mana: 5 mana fills half the gauge and 10 fills all of
        /// it.
        /// </summary>
        private float m_addition = 0.1f;

		public void StartManaSetup()
		{
            m_manaValue.text = m_currentManaValue.ToString();
			StartCoroutine( SetUpManaGauge() );
        }

		public void UpdateMana(Model.Mana mana)
		{
			m_gaugeAmountVal = mana.manaValue.FloatValue;

			if ( !m_manaSetUp ) 
			{
				return;
			}

			//マナがMAX状態であるか
			if ( mana.IsManaMax() ) 
			{
				SetManaGaugeMaxAnim(true);
			} 
			else 
			{
				SetManaGaugeMaxAnim(false);
			}

			UpdateView(m_gaugeAmountVal);
		}

		private void SetManaGaugeMaxAnim(bool flg)
		{
			// Acts only when the state changes, so the max sound plays once each time mana reaches
			// max rather than on every update.
			if( m_manaGaugeEffect == flg ) 
			{
				return;
			}

			m_manaGaugeEffect = flg;

			if ( m_manaAnim != null) 
			{
				m_manaAnim.SetBool ("gauge_max", flg);
			}

			if (flg) 
			{
				Utility.PlaySE(SoundNameList.SE.MANA_MAX, 0);
			}
		}

        public void EnableManaBoostIcon()
        {
			m_activeIcon.SetActive(true);
        }

		private void UpdateView(float manaValue)
		{
			//マナゲージUpdate用の変数を設定
			m_manaGauge.fillAmount = manaValue * m_addition;
			// The label is rewritten only when the integer part changes; for example, going from
			// 3.2 to 3.9 keeps "3".
			m_manaAmountVal = (int)manaValue;

				//前Updateと比較して差分があれば
			if ( m_manaAmountVal != m_currentManaValue )
				{
				//現在のマナをセットしてテキストに代入
				m_currentManaValue = m_manaAmountVal;
				m_manaValue.text = m_currentManaValue.ToString();
				}
		}

		private System.Collections.IEnumerator SetUpManaGauge()
		{
			// Guards the division below against a zero or negative setup time.
			if (m_manaSetUpTime <= 0)
			{
				m_manaSetUpTime = 0.01f;
			}

			while ( m_gaugeAmountVal > m_setUpCurrentManaValue ) 
			{
				float sec = Time.deltaTime;
				// Each frame adds the same fraction of the target. With a target of 6, a setup
				// time of 0.5 s and a 0.05 s frame, each step adds 0.6, taking about ten frames. A
				// target of 0 skips the loop entirely.
				float add = m_gaugeAmountVal * (sec/m_manaSetUpTime);

				m_setUpCurrentManaValue += add;
				UpdateView( m_setUpCurrentManaValue );
				yield return null;
            }

			// Snaps to the exact target, because the last step can overshoot it.
			m_setUpCurrentManaValue = m_gaugeAmountVal;
			UpdateView( m_setUpCurrentManaValue );

			m_manaSetUp = true;
        }
	}
}
