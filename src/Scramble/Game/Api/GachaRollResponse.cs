/*
 * Applies a gacha roll result to the client-side ServerDataPool. Execute replaces user data,
 * tickets, monthly pass, effect, extra and soul overflow entries outright. It then writes the new
 * remaining counts into the cached gacha master and marks each rolled card with index, repeat and
 * limit-exp values for the result animation. Finally it merges the returned cards and materials
 * into the cached lists by card_id. Every data type it touches is written by a Clear followed by
 * AddData, so the pool ends up holding the new set.
 */
namespace Scramble.Game.Api
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using System.Linq;

	using Scramble.Lib;
	using Scramble.Lib.Api;
	using Scramble.Lib.Util;
    using Scramble.Game.Master;


	[Serializable]
	public class GachaRollResponse : AbstractApiResponse
	{
		[SerializeField]
		public UserData user;
		[SerializeField]
		public UserCardData[] user_cards;
		[SerializeField]
		public UserMaterialData[] user_materials;
		[SerializeField]
		public GachaRollData[] gacha_results;
		[SerializeField]
		public GachaTicketData[] gacha_tickets;
        [SerializeField]
        public GachaMonthlyPassData[] monthly_pass;
		[SerializeField]
		public GachaEffectData effect;
		[SerializeField]
		public TreasureBoxData[] extra;
		[SerializeField]
		public SoulOverflowData over_flow;
		/// <summary>
		/// These counts and next_daily_limit_reset_at are copied by SetGachaMasterData onto the
		/// detail that was rolled.
		/// </summary>
		[SerializeField]
		public int remaining_count;
		[SerializeField]
		public int daily_remaining_count;
		[SerializeField]
		public ulong next_daily_limit_reset_at;	/* 日替わりクジの制限回数が次にリセットされる時間 */

		/// <summary>
		/// GachaData is not cleared here, because SetGachaMasterData only patches the list already
		/// in the pool. SetGachaRollData runs before SetUserCardData, so GetPrevLimitExp still
		/// reads the cards as they were before this roll.
		/// </summary>
		public override void Execute()
		{
			ServerDataPool sd = ServerDataPool.Instance;
			sd.Clear(ServerDataPool.eDataType.UserData);
			sd.Clear(ServerDataPool.eDataType.GachaTicketData);
			sd.Clear(ServerDataPool.eDataType.GachaMonthlyPassData);
			sd.Clear(ServerDataPool.eDataType.GachaEffectData);
			sd.Clear(ServerDataPool.eDataType.GachaExtraData);
			sd.Clear(ServerDataPool.eDataType.SoulOverflowData);

			sd.AddData(ServerDataPool.eDataType.UserData, user);
			sd.AddData(ServerDataPool.eDataType.GachaTicketData, gacha_tickets);
			sd.AddData(ServerDataPool.eDataType.GachaMonthlyPassData, monthly_pass);
			sd.AddData(ServerDataPool.eDataType.GachaEffectData, effect);
			sd.AddData(ServerDataPool.eDataType.GachaExtraData, extra);
			sd.AddData(ServerDataPool.eDataType.SoulOverflowData, over_flow);

			// ガシャのマスターデータに対して現在の残り回数を即反映させる
			SetGachaMasterData();

			// ガシャ結果(アニメ演出用)データ
			SetGachaRollData(gacha_results);

			// カードデータ
			SetUserCardData(user_cards);

			SetUserMaterialData(user_materials);
		}

		/// <summary>
		/// Takes the gacha and detail ids from the static Menu_Gacha values, so those must still
		/// name the gacha that was rolled. The master is removed from a copy of the pooled list and
		/// appended again after its details are updated. The pool's GachaData is then replaced by
		/// that list.
		/// </summary>
		private void SetGachaMasterData()
		{
			var gachaId = Scramble.Game.Gacha.Menu_Gacha.GachaId;
			var gachaDetailId = Scramble.Game.Gacha.Menu_Gacha.GachaDetailId;

			var pool = ServerDataPool.Instance;
			GachaMasterData[] masters = pool.GetList(ServerDataPool.eDataType.GachaData).GetDataAll<GachaMasterData>();

            var list = new List<GachaMasterData>( );
            list.AddRange( masters );

			GachaMasterData gachaMaster = GachaMasterData.GetWithId( gachaId );

			// With no master for the id, GachaData in the pool is left as it was.
			if (gachaMaster == null)
			{
				return;
			}
            
			list.Remove( gachaMaster );

			// Every detail whose id equals the selected detail id gets the response's counts and
			// reset time; the other details keep their values.
			for(int i = 0; i < gachaMaster.card_gacha_details.Length; i++)
			{
				if( gachaMaster.card_gacha_details[i].id != gachaDetailId )
				{
					continue;
				}

				gachaMaster.card_gacha_details[i].remaining_count = this.remaining_count;
				gachaMaster.card_gacha_details[i].daily_remaining_count = this.daily_remaining_count;
				gachaMaster.card_gacha_details[i].next_daily_limit_reset_at = this.next_daily_limit_reset_at;
			}

            list.Add( gachaMaster );
            
            pool.Clear( ServerDataPool.eDataType.GachaData );
			pool.AddData( ServerDataPool.eDataType.GachaData, list.ToArray() );
		}

		/// <summary>
		/// Merges the returned cards into the cached list using card_id as the key. A returned card
		/// replaces the first cached entry with the same card_id, or is added if there is none.
		/// Either way it goes to the end of the list: cached ids [5, 7] with returned [7, 9] give
		/// [5, 7 (new), 9]. user_cards must not be null, since the foreach would throw.
		/// </summary>
		private void SetUserCardData(UserCardData[] user_cards)
		{
			UserCardData[] list = UserCardData.GetDataAll();

            var cardList = new List<UserCardData>( );
            cardList.AddRange( list );
                        
			foreach ( UserCardData newData in user_cards)
			{
				UserCardData[] duplicates = cardList.Where(delegate(UserCardData item)
				{
					return item.card_id==newData.card_id;
				}).ToArray();
                
				if(duplicates==null || duplicates.Length == 0)
                {
					cardList.Add( newData );
				}
				else
				{
                    cardList.Remove( duplicates[0] );
                    cardList.Add( newData );
				}
			}

			ServerDataPool p = ServerDataPool.Instance;
			p.Clear(ServerDataPool.eDataType.UserCardData);
			p.AddData(ServerDataPool.eDataType.UserCardData, cardList.ToArray());
		}

		/// <summary>
		/// Uses the same merge by card_id as SetUserCardData, applied to materials; user_materials
		/// must not be null.
		/// </summary>
		private void SetUserMaterialData(UserMaterialData[] user_materials)
		{
			UserMaterialData[] list = UserMaterialData.GetDataAll();

			var materialList = new List<UserMaterialData>( );
			materialList.AddRange( list );
				
			foreach ( UserMaterialData newData in user_materials)
			{
				UserMaterialData[] duplicates = materialList.Where(delegate(UserMaterialData item)
				{
					return item.card_id==newData.card_id;
				}).ToArray();
				
				if(duplicates==null || duplicates.Length == 0)
				{
					materialList.Add( newData );
				}
				else
				{
					materialList.Remove( duplicates[0] );
					materialList.Add( newData );
				}
			}

			ServerDataPool p = ServerDataPool.Instance;
			p.Clear(ServerDataPool.eDataType.UserMaterialData);
			p.AddData(ServerDataPool.eDataType.UserMaterialData, materialList.ToArray());
		}

		/// <summary>
		/// Cards in each roll get a 0-based index in their original order. Cards flagged is_new are
		/// kept as they are. For any other card, is_same is true when an earlier card in the same
		/// roll, new or not, has the same master_id. Its limit exp then counts up by one per
		/// occurrence. Example: owned card 12 has limit_exp 3 and appears twice, not new. The first
		/// gets prev 3, now 4, is_same false. The second gets prev 4, now 5, is_same true.
		/// </summary>
		private void SetGachaRollData(GachaRollData[] gacha_results)
		{
            var mastarCardLimitExpDic = new Dictionary<int, int>();
            var isNewCardDic = new Dictionary<int, int>();

			var list = new List<GachaRollData>();
			foreach (GachaRollData gachaRollData in gacha_results)
			{
				var rolledCards = new List<GachaCardData>();

				int defaultIndex = 0;

				foreach ( GachaCardData gacha in gachaRollData.result)
				{
					gacha.index = defaultIndex;
					defaultIndex++;

					if (gacha.is_new)
					{
						rolledCards.Add(gacha);

						continue;
					}

					bool duplication = false;

					foreach (GachaCardData rolledCard in rolledCards)
					{
						if (rolledCard.master_id != gacha.master_id)
						{
							continue;
						}
						duplication = true;
						break;
					}

					gacha.is_same = duplication;

                    var preLimitExp = GetPrevLimitExp(gacha.master_id);

					// This dictionary lives across all rolls in the response, so a master_id
					// already seen continues from its last now_limit_exp instead of the cached
					// value.
					if ( mastarCardLimitExpDic.ContainsKey(gacha.master_id ) )
					{
						preLimitExp = mastarCardLimitExpDic[gacha.master_id];
						mastarCardLimitExpDic.Remove( gacha.master_id );
					}

					var nowLimitExp = preLimitExp + 1;
					
					mastarCardLimitExpDic.Add( gacha.master_id, nowLimitExp );

					gacha.prev_limit_exp = preLimitExp;
					gacha.now_limit_exp = nowLimitExp;

					rolledCards.Add(gacha);
				}
				
				// Each card is appended to rolledCards exactly once, so result keeps all cards in
				// their original order.
				gachaRollData.result = rolledCards.ToArray();

				list.Add(gachaRollData);
			}

			ServerDataPool p = ServerDataPool.Instance;
			p.Clear(ServerDataPool.eDataType.GachaRollData);
			p.AddData(ServerDataPool.eDataType.GachaRollData, list.ToArray());
		}

		/// <summary>
		/// Returns the cached card's limit_exp for the master id. It returns 0 when there is no
		/// cached card or its card_id is 0, as for a card the user does not own yet.
		/// </summary>
		private int GetPrevLimitExp(int masterId)
		{
            var data = UserCardData.GetWithCardId( masterId );

			if( data == null || data.card_id == 0 )
			{
				return 0;
			}

			return data.limit_exp;
		}
	}
}
