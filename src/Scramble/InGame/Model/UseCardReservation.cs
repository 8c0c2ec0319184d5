/*
 * Holds card uses whose cost the player could not yet pay. UpdateReservation plays each held card
 * once the player's mana covers its cost. After a card is played, its preview units pass to
 * AutoDestroyManager together with a life time. previewUnits exposes both the held previews and
 * those passed on. Initialize hands the object pool to that manager, and Reset drops everything.
 */
using System.Collections.Generic;
using Scramble.InGame.Controller;
using Scramble.InGame.View;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Lib.Util;
using System.Linq;

namespace Scramble.InGame.Model {
	// カードをオーダーしたがコストが足りなかった場合にオーダーを予約するクラス
	public class UseCardReservation {
		/// <summary>
		/// Owns the previews of cards that have already been played, and destroys them by time.
		/// </summary>
		AutoDestroyManager m_autoDestroyManager = new AutoDestroyManager();
		private List<UseCardContainer> m_reservation = new List<UseCardContainer>();

		/// <summary>
		/// Previews of reservations still held come first, followed by the previews queued in
		/// AutoDestroyManager.
		/// </summary>
		public IEnumerable<IPreviewUnits> previewUnits { get { return m_reservation.Select( s => s.m_prevUnits ).Concat(m_autoDestroyManager.unitPreviewQueue); } }

		public void Initialize(ObjectPoolManager poolMan){
			m_autoDestroyManager.Initialize(poolMan);
		}

		/// <summary>
		/// The first held reservation whose deck index matches gets the life time. If none matches,
		/// the id is passed to AutoDestroyManager.
		/// </summary>
		public void SetPreviewLifeTime(int id, int lifeTimeMillisec){
			foreach( var v in m_reservation ) {
				if(v.m_card.deckIndex == id) {
					v.m_destroyLifeTime = lifeTimeMillisec;
					return;
				}
			}

			m_autoDestroyManager.SetContainerDestroyTime(id,lifeTimeMillisec);
		}

		public void Reservation(InGameController igc, Player player, Card useCard, F32Vector3 pos
				,IPreviewUnits prevUnits
			){
			Card card1 = player.deck.GetHandCard(0);
			Card card2 = player.deck.GetHandCard(1);
			Card card3 = player.deck.GetHandCard(2);
			Card card4 = player.deck.GetHandCard(3);

			var container = new UseCardContainer(useCard, pos,prevUnits);
			// The card is marked as reserved at the moment it is queued, not when it is later
			// played.
			useCard.Reserve(igc, player);
			m_reservation.Add(container);

			// A lord-spell card resets its recast time when it is reserved, not when it is played.
			if(useCard.IsLSCard()) {
				player.ResetLordSpellRecastTime();
			}
		}

		public void UpdateReservation(InGameController controller, Player player){
			List<UseCardContainer> reservationSucceeded = new List<UseCardContainer>();
			// Each held card is checked in reservation order against the player's current mana.
			foreach(var param in m_reservation) {
				var cost = param.m_card.GetCost();
				if(cost <= player.mana.manaValue) {
					var pos = param.m_spawnPos;
					param.m_card.Use(controller, player, pos);
					// The played card's previews move to AutoDestroyManager with their life time,
					// which is int.MaxValue unless SetPreviewLifeTime changed it.
					m_autoDestroyManager.AddContainor(param.m_card.deckIndex, param.m_prevUnits, pos, param.m_destroyLifeTime);
					var card = param.m_card;
					// Lord-spell cards are not added to the used-card record.
					if(!card.IsLSCard()) {
						player.AddUsedCard(card.GetID());
					}
					reservationSucceeded.Add(param);
				}
			}

			// Played entries are removed after the loop, because changing a List while a foreach
			// walks it throws.
			foreach(var s1 in reservationSucceeded){
				m_reservation.Remove(s1);
			}

			m_autoDestroyManager.UpdateDestroy(controller.time.boardTime);
		}

		/// <summary>
		/// Sum of the costs of all cards still held; with none held it returns a newly constructed
		/// FFloat32.
		/// </summary>
		public FFloat32 GetTotalCost() {
			FFloat32 result = new FFloat32();

			foreach(var param in m_reservation){
				result += param.m_card.GetCost();
			}

			return result;
		}

		public void Reset(){
			m_reservation.Clear();
			m_autoDestroyManager.AllDestroy();
		}

		public void UpdateView(InGameController igc){
			m_autoDestroyManager.UpdateView(igc);
		}

		/// <summary>
		/// One held card use with its spawn position and previews; the life time starts at
		/// int.MaxValue.
		/// </summary>
		private class UseCardContainer {
			public Card m_card;
			public F32Vector3 m_spawnPos;
			public IPreviewUnits m_prevUnits;
			public int m_destroyLifeTime;

			public UseCardContainer(Card useCard, F32Vector3 spawnPos, IPreviewUnits prevUnits){
				m_card = useCard;
				m_spawnPos = spawnPos;
				m_prevUnits = prevUnits;
				m_destroyLifeTime = int.MaxValue;
			}
		}
	}
}
