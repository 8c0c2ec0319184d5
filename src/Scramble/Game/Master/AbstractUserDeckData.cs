/*
 * Models a user's deck and the list of decks. A deck is keyed by deck_no, carries its lord and
 * holds Cards, order slots pointing at user card IDs. GetCardList resolves those IDs against the
 * pooled UserCardList into an array indexed by order - 1 and caches it. UpdateDeckInCard and
 * UpdateCardData drop that cache. The validity checks read each card's master through the resolved
 * list. AbstractUserDeckList adds deck_no searches and sorting, lookups of which decks hold a
 * card, in-place card swaps, and an active-deck number kept only in memory.
 */
namespace Scramble.Game.Master
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using System.Linq;
	using Scramble.Lib;
	using Scramble.Lib.Api;
	
	/// <summary>マスターデータ：ユーザーパーティーテーブル専用データ</summary>
	[System.Serializable]
	public class AbstractUserDeckData : AbstractData
	{
		/// <summary>ユーザーに紐付くデッキ番号</summary>
		[SerializeField] public int deck_no;
		
		/// <summary>デッキのデータ親ID</summary>
		[SerializeField] public int static_deck_id;
		
		/// <summary>デッキのデータロードID</summary>
		[SerializeField] public int lord_id;
		
		/// <summary>デッキのロードのレベル</summary>
		[SerializeField] public int lord_level;
		
		/// <summary>ユーザーＩＤ</summary>
		[SerializeField] public int user_id;
		
		/// <summary>ユーザーに紐付く選択中デッキ番号</summary>
		[SerializeField] public int active_deck_no;
		
		/// <summary>デッキカードの作成プログラムに必要な独自プロパティ</summary>
		protected UserCardData[] deckCardProperties;


		/// <summary>コンストラクタ</summary>
		public AbstractUserDeckData()
		{
		}


		/// <summary>プライマリーキー（デッキ番号）</summary>
		public override string PrimaryKey
		{
			// SetDeckUserCard builds its lookup key from a deck number, which only works because
			// the key is deck_no as a string.
			get { return deck_no.ToString(); }
		}

		/// <summary>デッキ番号（-1してます）</summary>
		public int deck_index
		{
			// deck_no counts from 1. deck_no 1 gives 0, which GetUserDeckAll uses as an array
			// slot.
			get { return deck_no - 1; }
		}

		/// <summary>表示用カード情報</summary>
		virtual public UserDeckUserCardData[] Cards { get; set; }
		
		/// <summary>デッキが正常であるかどうか</summary>
		public bool IsDeckFine
		{
			get
			{
				// GetCardList may return its cached array, so a stale cache affects this check
				// until it is cleared.
				UserCardData[] cards = GetCardList();
				
				foreach(UserCardData data in cards) {
					CardMasterData mData = data.GetCardMaster();
					// A card whose master lord_id is 0 fits any lord. With deck lord 3, a card for
					// lord 3 passes, a card for lord 0 passes, and a card for lord 5 fails.
					if(mData.lord_id != 0 && mData.lord_id != lord_id) {
						return false;
					}
				}
				
				return true;
			}
		}
		
		/// <summary>エラー文言を出力</summary>
		public string DeckErrorText
		{
			get
			{
				string text = string.Empty;
				UserCardData[] cards = GetCardList();
				
				bool hasOtherLordCard = false;
				foreach(UserCardData data in cards) {
					CardMasterData mData = data.GetCardMaster();
					// The loop does not stop at the first hit. Any number of off-lord cards still
					// produce the message once.
					if(mData.lord_id != 0 && mData.lord_id != lord_id) {
						hasOtherLordCard = true;
					}
				}
				
				if(hasOtherLordCard)
					text += "他ロード専用カードが入っています";
				
				return text;
			}
		}
		
		/// <summary>シングル使用禁止カードのが入っている</summary>
		public bool IsInSinbleBanCard
		{
			get
			{
				UserCardData[] cards = GetCardList();
				
				foreach(UserCardData data in cards) {
					CardMasterData mData = data.GetCardMaster();
					// This returns true as soon as any one card is flagged. An empty deck returns
					// false.
					if(mData.is_single_ban) {
						return true;
					}
				}
				
				return false;
			}
		}
		
		/// <summary>対人使用禁止カードのが入っている</summary>
		public bool IsInBattleBanCard
		{
			get
			{
				UserCardData[] cards = GetCardList();
				
				foreach(UserCardData data in cards) {
					CardMasterData mData = data.GetCardMaster();
					// This uses the same pattern as the single-ban check but reads is_battle_ban.
					if(mData.is_battle_ban) {
						return true;
					}
				}
				
				return false;
			}
		}
		
		/// <summary>ユーザーカードＩＤがいるかどうか調べます</summary>
		public virtual bool IsInDeck(int userCardId)
		{
			// This scans Cards directly, so it does not depend on the GetCardList cache.
			foreach(UserDeckUserCardData deckData in Cards) {
				if(deckData.user_card_id == userCardId) {
					return true;
				}
			}

			return false;
		}

		/// <summary>オーダー番号に存在するユーザーカードIＤに、更新を実施します</summary>
		virtual public void UpdateDeckInCard(int order, int userCardId)
		{
			// Only the first slot whose order matches is changed. With no matching order nothing
			// changes.
			for(int i = Cards.Length, index = 0; index < i; index++) {
				if(Cards[index].order == order) {
					Cards[index].user_card_id = userCardId;
					break;
				}
			}
			// The cache is dropped even when no slot changed, so the next GetCardList rebuilds
			// from Cards.
			deckCardProperties = null;
		}

		/// <summary>検索の条件に一致するかを調べる</summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool ret = false;
			switch(searchObject) { 
			case "deck_no":
				// obj must be a boxed int for both keys. Any other key returns false.
				ret = ((int)obj == deck_no)? true : false;
				break;
			case "user_id":
				ret = ((int)obj == user_id)? true : false;
				break;
			default:
				break;
			}
			return ret;
		}

		/// <summary>デッキに入っているカード情報を返却します</summary>
		virtual public UserCardData[] GetCardList()
		{
			// After the first call the same array instance comes back until the cache is cleared.
			if(deckCardProperties != null)
				return deckCardProperties;

			UserCardData[] ret = new UserCardData[Cards.Length];

			ServerDataPool serverData = ServerDataPool.Instance;
			UserCardList userCardList = serverData.GetList(ServerDataPool.eDataType.UserCardData) as UserCardList;

			for(int index = 0; index<Cards.Length; ++index) {
				UserDeckUserCardData card = Cards[index];
				AbstractData data = userCardList.Search(card.user_card_id.ToString());
				// order is 1-based and must lie in 1..Cards.Length. An order-2 card lands in
				// ret[1]. An ID not found in the pool leaves that slot null.
				ret[card.order-1] = data as UserCardData;
			}
			deckCardProperties = ret;
			return ret;
		}

		/// <summary>大会ルール用にレベルを固定したカード情報を返却します </summary>
		virtual public UserCardData[] GetTournamentRuleCardList()
		{
			UserCardData[] ret = new UserCardData[Cards.Length];

			ServerDataPool serverData = ServerDataPool.Instance;
			UserCardList userCardList = serverData.GetList(ServerDataPool.eDataType.UserCardData) as UserCardList;
			// The four battle_fixed_rareN_card_level constants must be present with integer
			// values. Otherwise the lookups below fail.
			ConstantMasterData[] constantMasterDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).GetDataAll<ConstantMasterData>();

			ConstantMasterData nomalData = constantMasterDatas.FirstOrDefault(item => item.key == "battle_fixed_rare1_card_level");
			ConstantMasterData rareData = constantMasterDatas.FirstOrDefault(item => item.key == "battle_fixed_rare2_card_level");
			ConstantMasterData superRareData = constantMasterDatas.FirstOrDefault(item => item.key == "battle_fixed_rare3_card_level");
			ConstantMasterData ultimateRareData = constantMasterDatas.FirstOrDefault(item => item.key == "battle_fixed_rare4_card_level");

			Dictionary<CardMasterData.eRarity, int> cardLevel = new Dictionary<CardMasterData.eRarity, int>();
			cardLevel.Add(CardMasterData.eRarity.NORMAL,int.Parse(nomalData.value));
			cardLevel.Add(CardMasterData.eRarity.RARE,int.Parse(rareData.value));
			cardLevel.Add(CardMasterData.eRarity.SUPERRARE,int.Parse(superRareData.value));
			cardLevel.Add(CardMasterData.eRarity.ULTIMATERARE,int.Parse(ultimateRareData.value));

			for(int index = 0; index<Cards.Length; ++index) {
				UserDeckUserCardData card = Cards[index];
				UserCardData userCardData = userCardList.Search(card.user_card_id.ToString()) as UserCardData; //Searchでユーザーカードデータを検索
				UserCardData tournamentCardData = new UserCardData();//レベルを上書きしたいのでマスタの情報を渡す
				tournamentCardData.card_id = userCardData.card_id;
				// The result uses the user card's rarity but the level from the constants. For
				// example, with a RARE card and battle_fixed_rare2_card_level "40", the copy gets
				// level 40.
				tournamentCardData.level = cardLevel[userCardData.rarity];
				// Fresh copies are returned and nothing is cached, so the deck's real cards are
				// untouched.
				ret[card.order-1] = tournamentCardData;
			}
			return ret;
		}
		

		/// <summary>パーティーに入っているカード情報を再取得します</summary>
		public void UpdateCardData()
		{
			// Clearing before calling forces GetCardList to re-resolve every card from the current
			// pool.
			deckCardProperties = null;
			GetCardList();
		}
	}


	/// <summary>マスターデータ：ユーザーパーティテーブル専用リスト</summary>
	public class AbstractUserDeckList : AbstractList
	{
		// 作成時の数（20個）に合わせておく
		List<int> m_usedDeckIdRetBuffer;

		/// <summary>
		/// m_usedDeckIdRetBuffer stays null until GetUsedDeckId first runs.
		/// </summary>
		public AbstractUserDeckList()
		{
		}


		/// <summary>登録数</summary>
		public int        Length { get { return dictionary != null ? dictionary.Count : 0; } }


		/// <summary>データを上書き登録</summary>
		public override void SetData(AbstractData[] datas)
		{
			// Overriding only to call base leaves behaviour identical to AbstractList.SetData.
			base.SetData(datas);
		}


		/// <summary>検索処理</summary>
		public override AbstractData Search(string searchOption, object searchObject)
		{
			// Every branch overwrites this initial object, so callers get a found deck or null.
			AbstractUserDeckData ret = new AbstractUserDeckData();
			switch(searchOption) { 
			case "key":
				// searchObject must be an int. The dictionary indexer throws when no deck has that
				// number.
				ret = GetUserDeckDataAtKey((int)searchObject);
				break;
			case "deck_no":
				ret = GetUserDeckData(searchOption, searchObject);
				break;
			default:
				ret = null;
				break;
			}
			return ret;
		}


		/// <summary>検索処理(複数一致で返す)</summary>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			AbstractUserDeckData[] ret;
			switch(searchOption) { 
			case "deck_no":
			case "user_id":
				// Both options go through IsMatch, which casts searchObject to int.
				ret = GetUserDeckDatas(searchOption, searchObject);
				break;
			default:
				ret = null;
				break;
			}
			return ret;
		}


		/// <summary>実データ部分のソート(キー情報を再作成しないので、Clientで表示用となる）</summary>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
			//　Listにデータを抽出
			List<KeyValuePair<string, AbstractData>> list = new List<KeyValuePair<string, AbstractData>>(dictionary);
			
			// 並べ替え実施（keyが同じの場合は、Dictionaryが追加した順に並び、Listはそれを踏襲するので心配ない）
			switch(sortOption) {
			// Only deck_no reorders the list. Any other option rebuilds the dictionary in its
			// current order.
			case "deck_no":
				if (sortType == ServerDataPool.eSortType.DescendingOrder) {	// 降順
					list.Sort(IdDescCompare);
				} else { // 昇順（Assceで足りた）
					list.Sort(IdAsceCompare);
				}
				break;
			default:
				break;
			}
			// ソートされたリストで更新する
			dictionary.Clear();
			// Re-adding pairs in sorted order is how the new order reaches enumeration-based
			// readers such as GetAtIdx and First.
			foreach(KeyValuePair< string, AbstractData > it in list) {
				dictionary.Add(it.Key, it.Value);
			}
		}
				
		/// <summary>ユーザー所持カード一覧を取得</summary>
		public UserCardData[] GetUserCardAll()
		{
			ServerDataPool serverData = ServerDataPool.Instance;
			UserCardList userCardList = serverData.GetList(ServerDataPool.eDataType.UserCardData) as UserCardList;
			// This reads the pooled UserCardList, not this deck list.
			UserCardData[] ret = userCardList.GetDataAll<UserCardData>();
			return ret;
		}
		
		/// <summary>リーダーカードを返却する</summary>
		public UserCardData GetDeckReaderCard(int deckNo)
		{
			// GetDeck returns null for an unknown deckNo, so deckNo must name an existing deck.
			UserCardData[] card = GetDeck(deckNo).GetCardList();
			foreach(UserCardData data in card) {
				// The first card with is_supporter set is returned. A deck with none gives null.
				if(data.is_supporter == true) {
					return data;
				}
			}
			return null;
		}

		/// <summary>指定したデッキ情報を取得します。</summary>
		virtual public AbstractUserDeckData GetDeck(int deckNo)
		{
			foreach (KeyValuePair< string, AbstractData > it in dictionary) {
				// This is a linear scan through IsMatch rather than a key lookup, so the int
				// deckNo is compared with each deck's deck_no.
				if(it.Value.IsMatch("deck_no", deckNo)) {
					return it.Value as AbstractUserDeckData;
				}
			}
			return null;
		}

		/// <summary>現在所有しているデッキ情報を返却します。</summary>
		virtual public AbstractUserDeckData[] GetUserDeckAll()
		{
			AbstractUserDeckData[] ret = new AbstractUserDeckData[dictionary.Count];
			
			foreach(AbstractData data in dictionary.Values) {
				AbstractUserDeckData deckData = data as AbstractUserDeckData;
				// Decks must be numbered 1..Count without gaps. Decks 1, 2 and 4 in a list of
				// three would index slot 3 of a length-3 array.
				ret[deckData.deck_index] = deckData;
			}
			
			return ret;
		}

		/// <summary>現在のリストから、既に使用しているデッキ番号を返却します</summary>
		public List<int> GetUsedDeckId(int userCardId)
		{
			if( m_usedDeckIdRetBuffer == null ) {
				// Capacity 20 is reserved on the first call and the list is reused afterwards.
				m_usedDeckIdRetBuffer = new List<int>(20);
			}
			// The same List instance is returned by every call, so a caller's earlier result is
			// emptied by the next call.
			m_usedDeckIdRetBuffer.Clear();
			foreach(AbstractData data in dictionary.Values) {
				AbstractUserDeckData deckData = data as AbstractUserDeckData;
				if(deckData.IsInDeck(userCardId) == false) {
					continue;
				}
				m_usedDeckIdRetBuffer.Add(deckData.deck_no);				
			}
			return m_usedDeckIdRetBuffer; 
		}

		/// <summary>デッキの指定番号にカードを変更します</summary>
		public void SetDeckUserCard(int userCardId, int deckId, int order)
		{
			AbstractData ret = null;
			
			// The deck is found by its key, deckId as a string. An unknown deck makes the call do
			// nothing.
			if(dictionary.TryGetValue(deckId.ToString(), out ret) == false) {
				return;
			}
			AbstractUserDeckData deckData = ret as AbstractUserDeckData;
			deckData.UpdateDeckInCard(order, userCardId);

		}

		/// <summary>最後に使用していた、デッキ番号を返却する。0 はデッキ無効なので注意！</summary>
		public int GetActiveDeckId()
		{
			// The value starts at 0 and changes only through SetActiveDeckId. It is not read from
			// active_deck_no.
			return m_activeDeckId;
		}


		/// <summary>最後に使用していたデッキ番号を更新する。</summary>
		public void SetActiveDeckId(int deckId)
		{
			m_activeDeckId = deckId;
		}


		/// <summary>
		/// This is held only in memory and is not part of the serialized deck data.
		/// </summary>
		private int m_activeDeckId;


		// ------------ private ------------
		/// <summary>キー指定のデータを返却する</summary>
		private AbstractUserDeckData GetUserDeckDataAtKey(int key)
		{
			// The key must exist. Otherwise the indexer throws KeyNotFoundException.
			AbstractUserDeckData ret = (AbstractUserDeckData)dictionary[key.ToString()];
			return ret;
		}
		
		/// <summary>条件に一致するデータを返却する</summary>
		private AbstractUserDeckData GetUserDeckData(string searchOption, object searchObject)
		{
			// With no match, or with an empty list, null comes back.
			AbstractUserDeckData ret = null;
			foreach(KeyValuePair< string, AbstractData > it in dictionary) {
				AbstractUserDeckData data = (AbstractUserDeckData)it.Value;
				if(data.IsMatch(searchOption, searchObject)) {
					ret = data;
					break;
				}
			}
			return ret;
		}


		/// <summary>条件に一致するデータをすべて返却する</summary>
		private AbstractUserDeckData[] GetUserDeckDatas(string searchOption, object searchObject)
		{
			// The array starts empty, so when nothing matches an empty array is returned.
			AbstractUserDeckData[] ret = new AbstractUserDeckData[0];
			// addPoint counts matches so far and is the next free slot.
			int addPoint = 0;
			foreach(KeyValuePair< string, AbstractData > it in dictionary) {
				if(((AbstractUserDeckData)it.Value).IsMatch(searchOption, searchObject)) {
					// The array grows by one per match, so three matches give a length-3 array
					// with no spare slots.
					if(ret.Length <= (addPoint + 1) ) {
						System.Array.Resize(ref ret, addPoint + 1);
					}
					ret[addPoint] = (AbstractUserDeckData)it.Value;
					addPoint++;
				}
			}
			return ret;
		}


		/// <summary>降順に並べかえる</summary>
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2 )
		{ 
			// The difference of deck numbers orders higher numbers first. For decks 3 and 5 this
			// returns 2, so deck 5 sorts ahead.
			return  ((AbstractUserDeckData)arg2.Value).deck_no - ((AbstractUserDeckData)arg1.Value).deck_no;
		}


		/// <summary>昇順に並べかえる</summary>
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2 )
		{ 
			// For decks 3 and 5 this returns -2, so deck 3 sorts first.
			return  ((AbstractUserDeckData)arg1.Value).deck_no - ((AbstractUserDeckData)arg2.Value).deck_no;
		}
	}
}
