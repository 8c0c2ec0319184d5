/*
 * Shows a new-acquisition mark only for user cards flagged isNewAdding and hides it for all
 * others. The master-data Setup does nothing, so visibility stays as it was when only master data
 * is given. While enabled, a CanvasGroup's alpha follows an animation curve, either repeating
 * every duration or going forward and then back over two durations. SetColor tints the icon.
 */
namespace Scramble.Game.Common.Card.Parts
{
	using UnityEngine;
	using UnityEngine.UI;
	using Scramble.Game.Master;
	using Scramble.Game.SelectDeck;

	/// <summary>
	/// 新規入手演出.
	/// </summary>
	public class CardParts_NewMark : AbstractCardParts
	{
		#region member
		[SerializeField]
		private			Image		m_IconImage;
		#endregion member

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

		[SerializeField]
		protected CanvasGroup			m_CanvasGroup;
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
		/// <summary>
		/// Neither calls the base Setup nor changes visibility.
		/// </summary>
		public override void Setup( CardMasterData cardMasterData )
		{
		}

		public override void Setup( UserCardData userCardData )
		{
			base.Setup( userCardData );

			// The flag alone decides visibility on every call, so a reused part is hidden again
			// when the next card is not new.
			if(userCardData.isNewAdding)
			{
				base.gameObject.SetActive( true );
			}
			else
			{
				base.gameObject.SetActive( false );
			}						
		}
		public void SetColor(Color col)
		{
			m_IconImage.color = col;
		}

		#endregion public function

		#region private


		private void UpdateLoop()
		{
			if( m_CanvasGroup == null ||
				m_Duration <= 0.0f )
			{
				return;
			}

			// Example: with a duration of 0.5 and Time.time 1.2, 1.2 % 0.5 = 0.2, which normalises
			// to 0.4.
			float	time		= Time.time % m_Duration;
					time		/= m_Duration;

			m_CanvasGroup.alpha	= m_AlpaAnimationCurve.Evaluate( time );
		}

		private void UpdatePingPong()
		{
			if( m_CanvasGroup == null ||
				m_Duration <= 0.0f )
			{
				return;
			}

			// Example: with a duration of 0.5 and Time.time 0.8, 0.8 % 1 = 0.8, which is past 0.5,
			// so it mirrors to 0.2 and normalises to 0.4.
			float	time		= Time.time % (m_Duration * 2.0f);
			if( time > m_Duration )
			{
				time		= m_Duration - (time - m_Duration );
			}
					time		/= m_Duration;

			m_CanvasGroup.alpha	= m_AlpaAnimationCurve.Evaluate( time );
		}
		#endregion private
	}
}
