/*
 * Marks cards tied to a lord. A card whose master lord_id is 0 hides this part. Any other card
 * shows it with a type-specific frame and a lord sprite loaded by name from the asset manager.
 * Both Setup overloads apply the same rule, the user-card one through its master data. SetColor
 * tints the lord image and the label together. While enabled, OnEnable and Update fade a
 * CanvasGroup's alpha along an animation curve in either a repeating or a back-and-forth cycle.
 */
namespace Scramble.Game.Common.Card.Parts
{
    using UnityEngine;
    using UnityEngine.UI;

    using Scramble.Game;
    using Scramble.Game.Master;
    using Scramble.Lib.Util;
    using Scramble.Lib.Api;

    /// <summary>
    /// 指名確率上昇のカード.
    /// </summary>
    public class CardParts_DesignatedLord : AbstractCardParts
    {
		#region member
		[SerializeField]
		private Image[]		m_CardFrameImages;

		[SerializeField]
		private Image		m_LordImage;
		[SerializeField]
		private Text		m_DesignatedText;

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
		/// The lord_id check comes before the base Setup, so a hidden part returns without
		/// receiving the card data.
		/// </summary>
		public override void Setup( CardMasterData cardMasterData )
		{
				// lord_idが0なら非Active
				if( cardMasterData.lord_id == 0 )
				{
					base.gameObject.SetActive( false );
					return;
				}

			// Looks up the active deck entry by deck_no in the pooled server list, which is read
			// as a UserMyDeckList.
			var list = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserMyDeckData ) as UserMyDeckList;
			var userMyDeckData = list.Search( "deck_no", list.GetActiveDeckId() ) as UserMyDeckData;
			base.Setup( cardMasterData );

			SetData(cardMasterData);

			// Active
			this.gameObject.SetActive( true );
		}

		/// <summary>
		/// Same flow as the master-data overload, with GetCardMaster supplying lord_id and the
		/// frame data.
		/// </summary>
		public override void Setup( UserCardData userCardData )
		{
				// lord_idが0なら非Active
				if( userCardData.GetCardMaster().lord_id == 0 )
				{
					base.gameObject.SetActive( false );
					return;
				}

			var list = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserMyDeckData ) as UserMyDeckList;
			var userMyDeckData = list.Search( "deck_no", list.GetActiveDeckId() ) as UserMyDeckData;
			base.Setup( userCardData );

			SetData(userCardData.GetCardMaster());

			// Active
			this.gameObject.SetActive( true );
		}
		private void SetData( CardMasterData data )
		{
			// CardFrame
			this.SetCardFrame(data.card_type_enum);
			// LordImage
			this.SetLordImage(data.lord_id);
		}

		private void SetCardFrame(CardMasterData.eCardType type)
		{
			// Every frame is hidden before the one for the type is shown, so a part reused for a
			// different type keeps only one frame. Indexes 0, 1 and 2 belong to servant, magic and
			// artifact.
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

		private void SetLordImage(int lord_id)
		{
			// The sprite name is "lord_designated_" followed by the lord's model_asset; for
			// example, a model_asset of abc asks for lord_designated_abc. If no sprite comes back,
			// the previous sprite is kept.
			var masterData = LordMasterData.GetMaster(lord_id);

			var sprite = Norberex.BaseSystem.AB.AssetManager.Instance.GetSingleAsset("lord_designated_"+masterData.model_asset, typeof(Sprite)) as Sprite;

			if (sprite != null)
			{
				m_LordImage.sprite = sprite;
			}
		}

		/// <summary>
		/// Applies one colour to both the lord image and the text so they tint together.
		/// </summary>
		public void SetColor(Color col)
		{
			m_LordImage.color = col;
			m_DesignatedText.color = col;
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

			// Example: with a duration of 1 and Time.time 3.25, time becomes 0.25, so the curve is
			// sampled a quarter of the way in and alpha repeats every duration.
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

			// The second half of a window of twice the duration is mirrored. With a duration of 1
			// and Time.time 1.75, the value reflects to 0.25, so alpha retraces the curve
			// backwards.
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
