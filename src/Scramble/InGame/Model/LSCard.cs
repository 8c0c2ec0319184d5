/*
 * A lord spell card: a Card built straight from a card record, with its own view and lord asset
 * ID. It does nothing when selected or reserved, and it plays the lord spell movie when used by
 * the player team.
 */
namespace Scramble.InGame.Model
{
	using Scramble.Game.Master;
	using Scramble.InGame.Controller;
	using Scramble.InGame.View;
	using Scramble.Stub.MasterAccessor;

	using PRIVAVO.Unity.FixedPoint;

	[Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.NullChecks, false)]
	public class LSCard : Card
	{
		private LSCardView m_usView;
		private string m_lordId;
		public LSCardView usView { get { return m_usView; } }
		public void InitializeLS(int cardId, int level, string lordId, int deckCardNum)
		{
			m_master = MasterDataAccessor.GetCardRecord(cardId);
			m_unitId = m_master.GetUnitID();
			m_level = level;
			m_rarity = CardMasterData.eRarity.NORMAL;
			m_unitCount = 1;
			// Takes the normal card count as its deckIndex, which is the position it gets when
			// appended after those cards.
			m_deckIndex = deckCardNum;
			m_lordId = lordId;
			SetupThumbnail();
		}


		public void InitializeView(LSCardView view)
		{
			m_usView = view;
			m_usView.card = this;

			m_usView.costText.text = m_master.GetCost().ToString();

			m_usView.SetUSIcon(m_lordId);

			m_isSpawnGround = false;
		}

		public override void SelectCard(FooterCardViewBase view)
		{
			// 選択した時はなにもしない
		}

		public override void Use(InGameController controller, Player player, F32Vector3 pos)
		{
			// The base use runs first, and the movie plays only for the player team side.
			base.Use(controller, player, pos);

			//自分の場合はムービーを再生
			if(player.teamSide == Board.Side.PLAYER_TEAM)
				controller.viewManager.PlayLordSpellMovie(player.teamSide, player);
		}

		public override void Reserve(InGameController igc, Player player)
		{
		}

		public override bool IsLSCard()
		{
			return true;
		}
	}
}
