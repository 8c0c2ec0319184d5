/*
 * Builds card-sorting rules from up to three prioritized keys and turns them into an
 * IComparer<UserCardData>. Callers add, overwrite or remove SortOrder entries in a fixed-size slot
 * array, which has one slot in single mode. The slot index sets precedence, not the priority
 * value. GetComparer snapshots the current slots into compare delegates and falls back to card_id
 * ascending when every slot is empty. It always appends card_id ascending as a final tie-breaker.
 * Holes left by RemoveOrder stay in place until TrimOrder or a resize packs them.
 */
using System.Collections.Generic;


using Scramble.Game.Master;

namespace Scramble.Game.Api.Data.Sorting {
	/// <summary>
	/// カードデータのソートに利用するための仕組み
	/// 並び順について複数の基準を将来設定できるようにしておく
	/// </summary>
	public class UserCardDataSortOption
	{
		/// <summary>
		/// Keys a card can be sorted by. EnumLength has no label and no compare function, so a
		/// SortOrder that uses it is skipped by the comparer.
		/// </summary>
		public enum SortParam
		{
			GetDatetime,
			Rarity,
			Cost,
			Level,
			Hp,
			Attack,
			Break,
			MemberNums,
			AttackSpeed,
			FirstAttackSpeed,
			MoveSpeed,
			AppearWaitTime,
			SellPrice,
			MixExperience,
			MasterId,
			EnumLength
		}
		/// <summary>
		/// One sort key with its direction. After SetData the same instance can be held by two
		/// options, so a priority rewritten through one shows in the other.
		/// </summary>
		public class SortOrder
		{
			public SortParam sortParam;
			public bool isAscent;	// trueなら昇順、falseなら降順
			/// <summary>
			/// AddOrder and RefleshOrderList rewrite this to slot index + 1, and
			/// UserCardDataComparer never reads it.
			/// </summary>
			public int priority;	// 小さいほど高優先度だが、判定は登録順とするのでこれはあくまで指標の扱い

			public SortOrder( SortParam p, bool isAscent, int priority )
			{
				this.sortParam = p;
				this.isAscent = isAscent;
				this.priority = priority;
			}

			/// <summary>
			/// Display label for the key; empty for EnumLength.
			/// </summary>
			public string typeString
			{
				get
				{
					switch( this.sortParam )
					{
						case SortParam.GetDatetime:			return "取得";
						case SortParam.Rarity:				return "レアリティ";
						case SortParam.Cost:				return "コスト";
						case SortParam.Level:				return "レベル";
						case SortParam.Hp:					return "HP";
						case SortParam.Attack:				return "攻撃力";
						case SortParam.Break:				return "破壊力";
						case SortParam.MemberNums:			return "出撃数";
						case SortParam.AttackSpeed:			return "攻撃速度";
						case SortParam.FirstAttackSpeed:	return "初回攻撃速度";
						case SortParam.MoveSpeed:			return "移動速度";
						case SortParam.AppearWaitTime:		return "出撃待機時間";
						case SortParam.SellPrice:			return "売却価格";
						case SortParam.MixExperience:		return "合成経験値";
						case SortParam.MasterId:			return "ID";
					}

					return string.Empty;
				}
			}
		}

        public const int MAX_ORDERS = 3;
        /// <summary>
        /// Current slot count, kept equal to m_sortOrderList.Length by the constructor,
        /// RefleshOrderList, ClearOrder and SetData.
        /// </summary>
        int m_maxOrders = MAX_ORDERS;
		/// <summary>
		/// Used by GetComparer only when every slot is empty; it is shared by all instances and
		/// only read.
		/// </summary>
		static readonly SortOrder[]	DEFAULT_ORDER = new SortOrder[]	// カードIDの昇順
			{
				new SortOrder(SortParam.MasterId, true, 0 ),
			};

		/// <summary>
		/// With the default single slot holding Level, AddOrder(Cost) is ignored, while
		/// AddOrder(Level, false) replaces the entry and flips its direction.
		/// </summary>
		public UserCardDataSortOption( bool isSingle = true )
		{
			this.m_maxOrders = isSingle ? 1 : MAX_ORDERS;
			this.m_sortOrderList = new SortOrder[this.m_maxOrders];
		}

		/// <summary>
		/// Slot array whose index is the precedence; null marks an empty slot.
		/// </summary>
		public SortOrder[] m_sortOrderList { get; private set; }

		public int maxOrders
        {
			get { return this.m_maxOrders; }
			// Setting resizes the slots through RefleshOrderList rather than just storing the
			// number.
			set { RefleshOrderList( value ); }
		}
		/// <summary>
		/// When growing, every slot is copied, nulls included, so holes keep their positions.
		/// Otherwise only filled slots are copied, packed to the front. Example: [A, null, B]
		/// resized to 1 gives [A]; trimmed at size 3 it gives [A, B, null] with priorities 1 and 2;
		/// [A] grown to 3 gives [A, null, null].
		/// </summary>
		private void RefleshOrderList( int newSize )
		{
			SortOrder[] newSortOrder = new SortOrder[newSize];
			int index = 0;

			// 1bit以上ソートする場合は整列させる
			bool isDoClens = this.m_maxOrders < newSize;

			for ( int i = 0; i < this.m_sortOrderList.Length; ++i )
			{
				var order = this.m_sortOrderList[i];
				if ( isDoClens || order != null )
				{
					if ( order != null )
					{
						order.priority = index + 1;
					}

					newSortOrder[index] = this.m_sortOrderList[i];

					index++;
					// When shrinking, copying stops once the new array is full and any further
					// filled slots are dropped.
					if ( newSortOrder.Length <= index )
					{
						break;
					}
				}
			}

			this.m_maxOrders = newSize;
			this.m_sortOrderList = newSortOrder;
		}

		/// <summary>
		/// Builds a new map on each read. Dictionary.Add would throw on a repeated key, which
		/// AddOrder avoids by overwriting the slot that already holds that key.
		/// </summary>
		public Dictionary<SortParam, SortOrder> orderDictionary
		{
			get
			{
				var dic = new Dictionary<SortParam, SortOrder>();

				for ( int i = 0; i < this.m_sortOrderList.Length; ++i )
				{
					var order = this.m_sortOrderList[i];
					if ( order != null )
					{
						dic.Add( order.sortParam, order );
					}
				}

				return dic;
			}
		}

		/// <summary>
		/// Highest-precedence filled slot, skipping holes; null when all slots are empty.
		/// </summary>
		public SortOrder firstOrder
        {
			get
			{
				for ( int i = 0; i < this.m_sortOrderList.Length; ++i )
				{
					if ( this.m_sortOrderList[i] != null )
					{
						return this.m_sortOrderList[i];
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Packs filled slots to the front at the current size and renumbers their priorities.
		/// </summary>
		public UserCardDataSortOption TrimOrder()
		{
			RefleshOrderList( this.m_maxOrders );
			return this;
		}
		/// <summary>
		/// Swaps in an empty array of the same size and leaves the SortOrder objects untouched, so
		/// an option sharing them through SetData keeps its entries.
		/// </summary>
		public UserCardDataSortOption ClearOrder()
		{
			this.m_sortOrderList = new SortOrder[this.m_maxOrders];
			return this;
		}

		/// <summary>
		/// True when no slot is filled, including a zero-length array.
		/// </summary>
		private bool isDefaultOrder
		{
			get
			{
				for ( int i = 0; i < this.m_sortOrderList.Length; ++i )
				{
					if ( this.m_sortOrderList[i] != null )
					{
						return false;
					}
				}
				return true;
			}
		}

		public UserCardDataSortOption AddOrder( SortParam p, bool isAscent = true )
		{
			// Priority 0 is a placeholder that the overload below replaces.
			return AddOrder( new SortOrder( p, isAscent, 0 ) );
		}
		/// <summary>
		/// A slot already holding the same key is replaced in place, keeping its precedence but
		/// taking the new direction. Otherwise the order goes into the first empty slot. When other
		/// keys fill every slot, the call does nothing. The passed object's priority is
		/// overwritten.
		/// </summary>
		public UserCardDataSortOption AddOrder( SortOrder order )
		{
			for ( int i = 0; i < this.m_sortOrderList.Length; ++i )
			{
				if ( this.m_sortOrderList[i] == null ) continue;
				if ( this.m_sortOrderList[i].sortParam == order.sortParam )
				{
					// 同じパラメータで既に存在してたら上書き
					order.priority = i + 1;
					this.m_sortOrderList[i] = order;
					return this;
				}
			}

			// 同じパラメーターではないので、プライオリティ先頭の空きを探す
			for ( int i = 0; i < this.m_sortOrderList.Length; ++i )
			{
				if ( this.m_sortOrderList[i] == null )
				{
					// 空いてるプライオリティが見付かったので登録
					order.priority = i + 1;
					this.m_sortOrderList[i] = order;
					return this;
				}
			}

			// 足りないので無視
			return this;
		}

		/// <summary>
		/// Predicts whether AddOrder would store the key, without changing anything; isAscent has
		/// no effect on the answer.
		/// </summary>
		public bool CheckOrderSwitch( SortParam p, bool isAscent = true )
		{
			SortOrder order = new SortOrder( p, isAscent, 0 );
			for ( int i = 0; i < this.m_sortOrderList.Length; ++i )
			{
				if ( this.m_sortOrderList[i] == null ) continue;

				if ( this.m_sortOrderList[i].sortParam == order.sortParam )
				{
					// 同じパラメータで既に存在してたら上書きしていいか
					return true;
				}
			}

			// 同じパラメーターではないので、プライオリティ先頭の空きを探す
			for ( int i = 0; i < this.m_sortOrderList.Length; ++i )
			{
				if ( this.m_sortOrderList[i] == null )
				{
					// 空いてるプライオリティがあるので登録できる
					return true;
				}
			}

			// 足りないので無視
			return false;
		}

		/// <summary>
		/// Clears only the first matching slot and leaves a hole, so later keys keep their
		/// precedence; an absent key changes nothing.
		/// </summary>
		public UserCardDataSortOption RemoveOrder( SortParam p )
		{
			for ( int i = 0; i < this.m_sortOrderList.Length; ++i )
			{
				if ( this.m_sortOrderList[i] == null ) continue;
				if ( p == this.m_sortOrderList[i].sortParam )
				{
					// 消去する
					this.m_sortOrderList[i] = null;
					break;
				}
			}
			return this;
		}

		/// <summary>
		/// The comparer reads keys and directions when it is built, so later changes to this option
		/// do not affect a comparer already returned.
		/// </summary>
		public IComparer<UserCardData> GetComparer()
        {
			SortOrder[] newList = this.isDefaultOrder ? DEFAULT_ORDER : this.m_sortOrderList;
			return new UserCardDataComparer( newList );
		}

		/// <summary>
		/// Copies the slot count and the SortOrder references rather than new objects, so both
		/// options share entries afterwards.
		/// </summary>
		public UserCardDataSortOption SetData( UserCardDataSortOption src )
		{
			this.m_maxOrders = src.m_maxOrders;
			this.m_sortOrderList = new SortOrder[this.m_maxOrders];
			for ( int i = 0; i < this.m_sortOrderList.Length; ++i )
			{
				this.m_sortOrderList[i] = src.m_sortOrderList[i];
			}
			return this;
		}

		/// <summary>
		/// IComparer基底クラスを利用
		/// </summary>
		private class UserCardDataComparer : IComparer<UserCardData>
        {
			/// <summary>
			/// One entry per slot plus a trailing card_id ascending entry; null entries mirror
			/// empty slots.
			/// </summary>
			CompareMethod[] m_list = null;

			public UserCardDataComparer( SortOrder[] list )
			{
				this.m_list = new CompareMethod[list.Length + 1];

				for ( int i = 0; i < list.Length; ++i )
				{
					if ( list[i] == null )
                    {
						this.m_list[i] = null;
					}
					else
					{
						this.m_list[i] = new CompareMethod( GetFunction( list[i].sortParam ), list[i].isAscent );
					}
				}

				// 一番最後に基礎パラメーターを足しておく
				this.m_list[list.Length] = new CompareMethod( GetFunction( SortParam.MasterId ), true );   // カードID
			}

			/// <summary>
			/// Walks entries in slot order and returns the first nonzero result, negated for
			/// descending keys. Example: with Rarity descending, rarities 5 and 3 give 1, flipped
			/// to -1, so the rarity 5 card sorts first. Equal rarities fall through to card_id, and
			/// 0 comes back only when card_id also matches.
			/// </summary>
			public int Compare( UserCardData x, UserCardData y )
			{
				for ( int i = 0; i < this.m_list.Length; ++i )
				{
					if ( this.m_list[i] == null )
					{
						continue;
					}

					// Null when GetFunction finds no match, as for EnumLength.
					if ( this.m_list[i].func == null )
					{
						continue;
					}

					var ret = this.m_list[i].func( x, y );
					if ( ret != 0 )
					{
						if ( !this.m_list[i].isAscent )
						{
							ret *= -1;
						}
						return ret;
					}
				}
				return 0;
			}

			private delegate int CompareFunction( UserCardData x, UserCardData y );

			class CompareMethod
			{
				public CompareMethod( CompareFunction func, bool isAscent )
				{
					this.func = func;
					this.isAscent = isAscent;
				}

				public CompareFunction func = null;
				public bool isAscent = true;
			}

			static CompareFunction GetFunction( SortParam p )
			{
				switch ( p )
				{
					case SortParam.GetDatetime:
						return Compare_GetDateTime;

					case SortParam.Rarity:
						return Compare_Rarity;

					case SortParam.Cost:
						return Compare_Cost;

					case SortParam.Level:
						return Compare_Level;
                  
					case SortParam.Hp:
						return Compare_Hp;
                    
					case SortParam.Attack:
						return Compare_Attack;
                    
					case SortParam.Break:
						return Compare_Break;
                    
					case SortParam.MemberNums:
						return Compare_MemberNums;

					case SortParam.AttackSpeed:
						return Compare_AttackSpeed;

					case SortParam.FirstAttackSpeed:
						return Compare_FirstAttackSpeed;

					case SortParam.MoveSpeed:
						return Compare_MoveSpeed;

					case SortParam.AppearWaitTime:
						return Compare_AppearWaitTime;

					case SortParam.SellPrice:
						return Compare_SellPrice;

					case SortParam.MixExperience:
						return Compare_MixExperience;

					case SortParam.MasterId:
						return Compare_MasterId;
				}

				return null;
			}


			/// <summary>
			/// Orders by the user card's id, not by any time field.
			/// </summary>
			static int Compare_GetDateTime( UserCardData x, UserCardData y )
			{
				return CompareValue( x.id, y.id );
			}

			static int Compare_Rarity( UserCardData x, UserCardData y )
			{
				// Master-based keys fetch the card master for both cards on every comparison.
				return CompareValue( x.GetCardMaster().rarity, y.GetCardMaster().rarity );
			}

			static int Compare_Cost( UserCardData x, UserCardData y )
			{
				return CompareValue( x.GetCardMaster().cost, y.GetCardMaster().cost );
			}

			static int Compare_Level( UserCardData x, UserCardData y )
			{
				return CompareValue( x.level, y.level );
			}
	
			static int Compare_Hp( UserCardData x, UserCardData y )
			{
				return CompareValue( x.hp, y.hp );
			}
	
			static int Compare_Attack( UserCardData x, UserCardData y )
			{
				return CompareValue( x.attack, y.attack );
			}

			static int Compare_Break( UserCardData x, UserCardData y )
			{
				return CompareValue( x.destructive, y.destructive );
			}
	
			static int Compare_MemberNums( UserCardData x, UserCardData y )
			{
				return CompareValue( x.GetCardMaster().sortie_count, y.GetCardMaster().sortie_count );
			}

			static int Compare_AttackSpeed( UserCardData x, UserCardData y )
			{
				// Speed keys read the unit master behind each card master.
				return CompareValue( x.GetCardMaster().GetUnitMaster().attack_motion_time, y.GetCardMaster().GetUnitMaster().attack_motion_time );
			}

			static int Compare_FirstAttackSpeed( UserCardData x, UserCardData y )
			{
				return CompareValue( x.GetCardMaster().GetUnitMaster().pre_attack_time, y.GetCardMaster().GetUnitMaster().pre_attack_time );
			}

			static int Compare_MoveSpeed( UserCardData x, UserCardData y )
			{
				return CompareValue( x.GetCardMaster().GetUnitMaster().move_speed, y.GetCardMaster().GetUnitMaster().move_speed );
			}

			static int Compare_AppearWaitTime( UserCardData x, UserCardData y )
			{
				return CompareValue( x.GetCardMaster().standby_time, y.GetCardMaster().standby_time );
			}

			static int Compare_SellPrice( UserCardData x, UserCardData y )
			{
				return CompareValue( x.GetCardMaster().sell_price, y.GetCardMaster().sell_price );
			}
			static int Compare_MixExperience( UserCardData x, UserCardData y )
			{
				return CompareValue( x.GetCardMaster().composite_exp, y.GetCardMaster().composite_exp );
			}

			static int Compare_MasterId( UserCardData x, UserCardData y )
			{
				return CompareValue( x.card_id, y.card_id );
			}



			static int CompareValue( int x, int y )
			{
				if ( x < y ) return -1;   // xがyより小さい場合
				if ( y < x ) return 1; // xがyより大きい場合
				return 0;                            // xとyが等しい場合
			}

			static int CompareValue( long x, long y )
			{
				if ( x < y ) return -1;   // xがyより小さい場合
				if ( y < x ) return 1; // xがyより大きい場合
				return 0;                            // xとyが等しい場合
			}

			/// <summary>
			/// Both tests fail when either value is NaN, so such a value ties with anything.
			/// </summary>
			static int CompareValue( float x, float y )
			{
				if ( x < y ) return -1;   // xがyより小さい場合
				if ( y < x ) return 1; // xがyより大きい場合
				return 0;                            // xとyが等しい場合
			}

		}

	}
}
