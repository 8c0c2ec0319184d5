/*
 * Shows how many power-up materials the user holds for a card against the amount the next level
 * needs. Setup takes the first PowerupMaterial entry for the card id and, for a user card, the
 * next level table's need_medal, and stores the held quantity as both current and initial.
 * OnPowerUpUserCount and OnPowerUpUserMax then change the current quantity and redraw the fill,
 * the text and the readiness flag. While enabled, a separate gauge CanvasGroup's alpha follows an
 * animation curve.
 */
namespace Scramble.Game.Common.Card.Parts
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Linq;

    using Scramble.Game;
    using Scramble.Game.Master;
    using Scramble.Lib.Util;
    using Scramble.Lib.Api;

    /// <summary>
    /// パワーアップゲージのカード.
    /// </summary>
    public class PowerUpGauge : AbstractCardParts
    {
		#region member
		[SerializeField]
		private Image		m_gauge;
		[SerializeField]
		private CanvasGroup		m_fillGauge;
		[SerializeField]
		private CanvasGroup		m_gaugeCanvasGroup;
		[SerializeField]
		private CanvasGroup		m_canvasGroup;
		[SerializeField]
		private Text		m_gaugeText;
		private bool	m_enablePowerUp;
		/// <summary>
		/// Stays -1 until the user-card Setup sets it. While it is -1 the update methods change
		/// only the text, as quantity over 0. A value of 0 means max level.
		/// </summary>
		private int		m_powerUpMax = -1;
		private int		m_quantity;
		/// <summary>
		/// The quantity at Setup time. OnPowerUpUserMax builds from it rather than from the current
		/// count, so repeated calls do not add up.
		/// </summary>
		private int		m_quantityInit;
		
		private bool	m_enableAlphaAnimation;
		#endregion member

		#region プロパティ.

		public float alpha
		{
			set { m_canvasGroup.alpha = value; }
			get { return m_canvasGroup.alpha; }
		}

		/// <summary>
		/// True only when a known, non-zero requirement is met by the current quantity.
		/// </summary>
		public bool enablePowerUp { get { return m_enablePowerUp; } }

		#endregion プロパティ.

		#region アニメ関連
		public enum LoopType
		{
			Loop,
			PingPong,
		}

		[SerializeField]
		protected AnimationCurve		m_AlpaAnimationCurve;

		[SerializeField]
		protected LoopType				m_LoopType;
		[SerializeField]
		protected float					m_Duration			= 1.0f;
		#endregion

		private void OnEnable()
		{
			switch( m_LoopType )
			{
				case LoopType.Loop:
					this.UpdateLoop();
					break;
				case LoopType.PingPong:
					this.UpdatePingPong();
					break;
			}
		}

		protected virtual void Update()
		{
			switch( m_LoopType )
			{
				case LoopType.Loop:
					this.UpdateLoop();
					break;
				case LoopType.PingPong:
					this.UpdatePingPong();
					break;
			}
		}


		#region public function
		public override void Setup( CardMasterData cardData )
        {
			base.Setup( cardData );

			var list            = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserMaterialData );
			var userMaterialArr = list.GetDataAll<UserMaterialData>();
			var userMaterialData  = userMaterialArr.FirstOrDefault( item => item.card_id == cardData.id && item.type == UserMaterialData.eType.PowerupMaterial );
			if (userMaterialData == null)
			{
				// With no material entry the text shows 0/0. In both cases a master-only card
				// shows an empty fill and no full overlay.
				m_gaugeText.text = string.Format("0/0" );
			}
			else
			{
				m_quantityInit = m_quantity = userMaterialData.quantity;
				m_gaugeText.text = string.Format("{0:#,0}/0",  userMaterialData.quantity );
			}

			m_gauge.fillAmount = 0f;
			m_fillGauge.alpha = 0;
		}

		public override void Setup( UserCardData userCardData )
		{
            base.Setup( userCardData );
			m_enablePowerUp = false;

			var list              = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserMaterialData );
			var userMaterialArr   = list.GetDataAll<UserMaterialData>();
			var userMaterialData  = userMaterialArr.FirstOrDefault( item => item.card_id == userCardData.card_id && item.type == UserMaterialData.eType.PowerupMaterial );
			var compositeList     = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.CardCompositeTablesMasterData ) as CardCompositeTablesMasterDataList;
			var tableDataNext     = compositeList.GetNextLevelTable(userCardData);

			var quantity = userMaterialData == null ? 0 : userMaterialData.quantity;
			m_quantityInit = m_quantity = quantity;

			var need_medal = tableDataNext == null ? 0 : tableDataNext.need_medal;
			m_powerUpMax = need_medal;
			
			// A need_medal of 0, which also results when no next level table exists, is shown as
			// max level: a full fill, MAX text, and the readiness flag left false.
			if( need_medal == 0 )
			{
				m_powerUpMax = 0;

				m_gauge.fillAmount = 1.0f;
				m_gaugeText.text = string.Format("{0:#,0}/MAX",  quantity );
				m_fillGauge.alpha = 0;
			}
			else
			{
				//2022/1/31 永続パワーアップゲージがマイナスになることがあるため修正
				m_gauge.fillAmount = Mathf.Clamp01(quantity / (float)need_medal);
				m_gaugeText.text = string.Format("{0:#,0}/{1:#,0}",  quantity ,  need_medal);

				// A full gauge hides the fill image and shows the m_fillGauge overlay in its
				// place.
				m_gauge.enabled = m_gauge.fillAmount == 1.0f ? false : true;
				m_fillGauge.alpha = m_gauge.fillAmount == 1.0f ? 1 : 0;
				m_enablePowerUp = need_medal <= quantity;
			}
        }

		public void OnPowerUpUserCount(bool isPlus)
        {

			// With no known requirement only the text changes; for example, 3 held and a plus
			// gives "4/0".
			if(m_powerUpMax==-1)
            {
				if (isPlus)
				{
					m_quantity++;
				}
				else { m_quantity--; }

				m_gaugeText.text = string.Format("{0:#,0}/0", m_quantity);
				return;
			}

            if (isPlus)
            {
				m_quantity++;
			}else if(!isPlus)
            {
				m_quantity--;
			}

			// Example: with 10 needed, a quantity of 9 gives 0.9. One more plus gives 1.0, which
			// switches to the full overlay and sets m_enablePowerUp.
			m_gauge.fillAmount = Mathf.Clamp01(m_quantity / (float)m_powerUpMax);
			m_gaugeText.text = string.Format("{0:#,0}/{1:#,0}", m_quantity, m_powerUpMax);

			m_gauge.enabled = m_gauge.fillAmount == 1.0f ? false : true;
			m_fillGauge.alpha = m_gauge.fillAmount == 1.0f ? 1 : 0;
			m_enablePowerUp = m_powerUpMax <= m_quantity;
		}

		public void OnPowerUpUserMax(bool isMax, int parameterMax)
		{
			if (isMax)
			{
				// Sets rather than adds. isMax gives the initial amount plus parameterMax, and
				// otherwise the initial amount plus 1; for example, 4 held and a parameterMax of 6
				// gives 10 on every call.
				m_quantity = m_quantityInit + parameterMax;
			}
			else
			{
				m_quantity = m_quantityInit + 1;
			}

			if(m_powerUpMax==-1)
            {
				m_gaugeText.text = string.Format("{0:#,0}/0", m_quantity);
				return;
			}


			m_gauge.fillAmount = Mathf.Clamp01(m_quantity / (float)m_powerUpMax);
			m_gaugeText.text = string.Format("{0:#,0}/{1:#,0}", m_quantity, m_powerUpMax);

			m_gauge.enabled = m_gauge.fillAmount == 1.0f ? false : true;
			m_fillGauge.alpha = m_gauge.fillAmount == 1.0f ? 1 : 0;
			m_enablePowerUp = m_powerUpMax <= m_quantity;
		}


		#endregion public function

		#region private


		private void UpdateLoop()
		{
			if( m_gaugeCanvasGroup == null ||
				m_Duration <= 0.0f )
			{
				return;
			}

			// Same curve sampling as the other card parts, but here it drives m_gaugeCanvasGroup
			// and leaves m_canvasGroup to the alpha property.
			float	time		= Time.time % m_Duration;
					time		/= m_Duration;

			m_gaugeCanvasGroup.alpha	= m_AlpaAnimationCurve.Evaluate( time );
		}

		private void UpdatePingPong()
		{
			if( m_gaugeCanvasGroup == null ||
				m_Duration <= 0.0f )
			{
				return;
			}

			// Example: with a duration of 1 and Time.time 1.6, 1.6 % 2 = 1.6, which mirrors to
			// 0.4, so the alpha retraces the curve on the way back.
			float	time		= Time.time % (m_Duration * 2.0f);
			if( time > m_Duration )
			{
				time		= m_Duration - (time - m_Duration );
			}
					time		/= m_Duration;

			m_gaugeCanvasGroup.alpha	= m_AlpaAnimationCurve.Evaluate( time );
		}
		#endregion private
	}
}
