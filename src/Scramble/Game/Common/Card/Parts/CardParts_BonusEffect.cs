/*
 * Shows a bonus highlight on a card only when the card's master id is in the int array stored
 * under "bonus_card_ids" in DeckSelectPlate.SceneArg; otherwise the whole object is turned off.
 * When shown, one of three frame images is picked by card type. While enabled, OnEnable and Update
 * drive a CanvasGroup's alpha from an animation curve, either restarting every duration or running
 * forward and then back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;
using Scramble.Game.SelectDeck;

namespace Scramble.Game.Common.Card.Parts
{
	/// <summary>
	/// ボーナスエフェクト.
	/// </summary>
	public class CardParts_BonusEffect : AbstractCardParts
	{
		[SerializeField]
		private Image[]		m_CardFrameImages;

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
		public override void Setup( CardMasterData cardMasterData )
		{
			// A null SceneArg or a missing key takes the else branch and hides the part. The
			// stored value is read as an int array.
			if( DeckSelectPlate.SceneArg != null &&
				DeckSelectPlate.SceneArg.TryGetValue("bonus_card_ids", out object value) &&
				(value as int[]).Contains(cardMasterData.id) )
			{
				base.Setup( cardMasterData );

				SetData(cardMasterData);

				// Active
				this.gameObject.SetActive( true );
			}
			else
			{
				// Deactive
				this.gameObject.SetActive( false );
			}
		}


		/// <summary>
		/// A user card is judged by its master data, so both overloads share the same visibility
		/// rule.
		/// </summary>
		public override void Setup( UserCardData userCardData )
		{
			this.Setup( userCardData.GetCardMaster() );
		}

		private void SetData( CardMasterData data )
		{
			// CardFrame
			this.SetCardFrame(data.card_type_enum);
		}

		private void SetCardFrame(CardMasterData.eCardType type)
		{
			// Every frame is hidden first, so at most one stays visible. Indexes 0, 1 and 2 are
			// servant, magic and artifact, and any other type leaves all frames hidden.
			foreach (var image in m_CardFrameImages)
			{
				image.gameObject.SetActive(false);
			}
			switch (type)
			{
				case CardMasterData.eCardType.SERVANT:
					m_CardFrameImages[0].gameObject.SetActive(true);
					break;
				case CardMasterData.eCardType.MAGIC:
					m_CardFrameImages[1].gameObject.SetActive(true);
					break;
				case CardMasterData.eCardType.ARTIFACT:
					m_CardFrameImages[2].gameObject.SetActive(true);
					break;
				default:
					break;
			}
		}

		#endregion public function

		#region private


		private void UpdateLoop()
		{
			// A missing CanvasGroup or a duration of zero or less skips the update, which also
			// keeps the division below from using zero.
			if( m_CanvasGroup == null ||
				m_Duration <= 0.0f )
			{
				return;
			}

			// Example: with m_Duration 2 and Time.time 5, 5 % 2 = 1, which normalises to 0.5, so
			// the curve is sampled halfway.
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

			// Example: with m_Duration 2 and Time.time 7, 7 % 4 = 3, which is past 2, so it
			// mirrors to 2 - 1 = 1 and normalises to 0.5. The curve input rises from 0 to 1 and
			// falls back over two durations.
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
