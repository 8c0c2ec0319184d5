/*
 * Holds event quest detail rows, each with up to ten wave slots stored as paired rate and id
 * fields, plus a list type that keeps the rows in a dictionary keyed by id string. GetMaster finds
 * a row by primary key through the pool's list. The list's Search and SearchAll dispatch on an
 * option name and, for "id" and "quest_id", scan the dictionary calling each row's IsMatch. Sort
 * copies the pairs, orders them by id and refills the dictionary in that order, and
 * GetQuestDetailData combines a quest_id search with a difficulty filter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Scramble.Lib.Api ;

namespace Scramble.Game.Master
{
	[Serializable]
	public class EventQuestDetailMasterData : AbstractData {
		[SerializeField]
		public int id;
		[SerializeField]
		public int quest_id;
		[SerializeField]
		public int previous_quest_detail_id;
		[SerializeField]
		public string help_sentence;
		[SerializeField]
		public int pickup_card_id;
		[SerializeField]
		public int boss_card_id;
		[SerializeField]
		public int difficulty;
		[SerializeField]
		public int consume_stamina;
		[SerializeField]
		public int quest_reward_id;
		[SerializeField]
		public int continuable;
		[SerializeField]
		public int game_time;
		[SerializeField]
		public int mana_twice_start_time;
		[SerializeField]
		public int enemy_level;
		/// <summary>
		/// The ten rate and id pairs are read by zero-based index through GetWaveRate and
		/// GetWaveID, where index 0 maps to slot 1.
		/// </summary>
		[SerializeField]
		public int wave_outbreak_rate1;
		[SerializeField]
		public int wave_id1;
		[SerializeField]
		public int wave_outbreak_rate2;
		[SerializeField]
		public int wave_id2;
		[SerializeField]
		public int wave_outbreak_rate3;
		[SerializeField]
		public int wave_id3;
		[SerializeField]
		public int wave_outbreak_rate4;
		[SerializeField]
		public int wave_id4;
		[SerializeField]
		public int wave_outbreak_rate5;
		[SerializeField]
		public int wave_id5;
		[SerializeField]
		public int wave_outbreak_rate6;
		[SerializeField]
		public int wave_id6;
		[SerializeField]
		public int wave_outbreak_rate7;
		[SerializeField]
		public int wave_id7;
		[SerializeField]
		public int wave_outbreak_rate8;
		[SerializeField]
		public int wave_id8;
		[SerializeField]
		public int wave_outbreak_rate9;
		[SerializeField]
		public int wave_id9;
		[SerializeField]
		public int wave_outbreak_rate10;
		[SerializeField]
		public int wave_id10;
		[SerializeField]
		public int bg_sound_set_id;
		[SerializeField]
		public int clear_ticket_limit;
		[SerializeField]
		public int recommend_card_rarity;
		[SerializeField]
		public int recommend_card_level;
		[SerializeField]
		public int tip_id;

		public override string PrimaryKey {
			get {
				return id.ToString();
			}
		}
		/// <summary>
		/// The "id" branch casts obj to string and "quest_id" casts it to int; passing the other
		/// type throws InvalidCastException.
		/// </summary>
		public override bool IsMatch( string searchObject , object obj ) {
			switch( searchObject ) {
			case "id":
				return (string)obj == PrimaryKey;
			case "quest_id":
				return ((int)obj) == this.quest_id ;
			default:
				return false ;
			}
		}

		public static EventQuestDetailMasterData GetMaster( int primaryKey ) {
			EventQuestDetailMasterData ret = null ;
			// The as cast yields null when the pool holds a list of some other type, and the
			// Search call that follows would then throw.
			var masterList = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.EventQuestDetailMasterData ) as EventQuestDetailMasterList;
			ret = masterList.Search( primaryKey.ToString( ) ) as EventQuestDetailMasterData ;
			return ret ;
		}

		/// <summary>
		/// Indexes 0 to 9 map to rate fields 1 to 10; any other index returns 0.
		/// </summary>
		public int GetWaveRate( int waveIndex ) {
			switch( waveIndex ) {
				case 0:
					return wave_outbreak_rate1 ;
				case 1:
					return wave_outbreak_rate2 ;
				case 2:
					return wave_outbreak_rate3 ;
				case 3:
					return wave_outbreak_rate4 ;
				case 4:
					return wave_outbreak_rate5 ;
				case 5:
					return wave_outbreak_rate6 ;
				case 6:
					return wave_outbreak_rate7 ;
				case 7:
					return wave_outbreak_rate8 ;
				case 8:
					return wave_outbreak_rate9 ;
				case 9:
					return wave_outbreak_rate10 ;
			}
			return 0 ;
		}
		/// <summary>
		/// Counts each slot with a positive id wherever it sits, so wave_id1 = 5 and wave_id3 = 7
		/// give 2, even though GetWaveID(1) returns 0.
		/// </summary>
		public int GetWaveCount() {
			int ret = 0;
			ret += this.wave_id1 > 0 ? 1 : 0 ;
			ret += this.wave_id2 > 0 ? 1 : 0 ;
			ret += this.wave_id3 > 0 ? 1 : 0 ;
			ret += this.wave_id4 > 0 ? 1 : 0 ;
			ret += this.wave_id5 > 0 ? 1 : 0 ;
			ret += this.wave_id6 > 0 ? 1 : 0 ;
			ret += this.wave_id7 > 0 ? 1 : 0 ;
			ret += this.wave_id8 > 0 ? 1 : 0 ;
			ret += this.wave_id9 > 0 ? 1 : 0 ;
			ret += this.wave_id10 > 0 ? 1 : 0 ;
			return ret ;
		}

		public int GetWaveID( int waveIndex ) {			
			switch( waveIndex ) {
				case 0:
					return wave_id1 ;
				case 1:
					return wave_id2 ;
				case 2:
					return wave_id3 ;
				case 3:
					return wave_id4 ;
				case 4:
					return wave_id5 ;
				case 5:
					return wave_id6 ;
				case 6:
					return wave_id7 ;
				case 7:
					return wave_id8 ;
				case 8:
					return wave_id9 ;
				case 9 :
					return wave_id10 ;
			}
			return 0 ;
		}
	}

	// クエスト詳細データのリスト
	public class EventQuestDetailMasterList : AbstractList {

		/// <summary>
		///  コンストラクタ：なんもしない
		/// </summary>
		public EventQuestDetailMasterList() {}

		/// <summary>
		/// ディクショナリにデータを登録する
		/// </summary> 
		/// @param datas
		public override void SetData( AbstractData[] datas ) {
			base.SetData( datas ) ;
		}

		/// <summary>
		/// 指定されたリストから、指定された項目で検索したものを返す
		/// </summary>
		/// <returns>The search.</returns>
		/// @param	searchOption	検索オプション[key,id,quest_id]
		/// @param	searchObject	検索オブジェクト
		/// @return 指定したもの
		public override AbstractData Search( string searchOption , object searchObject ) {

			// The placeholder instance is overwritten in every branch and is never returned.
			EventQuestDetailMasterData data = new EventQuestDetailMasterData( ) ;
			switch( searchOption ) {
			case "key":
				// Here searchObject must be a boxed int; a key absent from the dictionary makes
				// the indexer throw rather than return null.
				data = GetDataAtKey( (int)searchObject ) ;
				break ;
			case "id":
			case "quest_id":
				// Returns the first row in dictionary order whose IsMatch holds, or null.
				data = (EventQuestDetailMasterData)GetData( searchOption , searchObject ) ;
				break ;
			default :
				data = null;
				break;
			}

			return data ;
		}

		// 指定された項目で検索したクエスト詳細を全て取得
		public override AbstractData [] SearchAll( string searchOption , object searchObject ) {

			EventQuestDetailMasterData [] data ;
			switch( searchOption ) {
			case "id":
			case "quest_id":
				// Gives every matching row, an empty array when none match, and null for any
				// option other than id or quest_id.
				data = (EventQuestDetailMasterData[])GetDatas( searchOption , searchObject ) ;
				break ;
			default :
				data = null;
				break;
			}

			return data ;
		}

		/// <summary>
		/// 指定された順にソートをかける
		/// </summary>
		/// @param sortType		ソートの方向情報
		/// @param sortOption	ソートオプション
		public override void Sort( ServerDataPool.eSortType sortType , string sortOption ) {

			// Sorting works on this copy of the pairs; the dictionary is only rebuilt from it
			// afterward.
			List< KeyValuePair<string , AbstractData > > sortList = new List< KeyValuePair<string , AbstractData > >( dictionary ) ;
			switch( sortOption ) {

				case "id":
				// 降順
				if ( sortType == ServerDataPool.eSortType.DescendingOrder ) {
					sortList.Sort( IdDescCompare ) ;

				// 昇順
				} else {
					sortList.Sort( IdAsceCompare ) ;
				}
				break ;


			// デフォルトでは何もしない
			default:
				break ;
			}

			// ソートされたリストで更新する
			dictionary.Clear( ) ;
			// For any option other than id, the pairs go back in the order they were copied.
			foreach( KeyValuePair< string , AbstractData > pair in sortList ) {
				dictionary.Add( pair.Key , pair.Value ) ;
			}
		}

		/// <summary>
		/// Queries the pool's registered list rather than this instance, so it sees whatever list
		/// the pool holds. The first row with the given difficulty wins, and null means none
		/// matched.
		/// </summary>
		public EventQuestDetailMasterData GetQuestDetailData( int questId , int difficulty ) {
			var questDetails = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.EventQuestDetailMasterData ).SearchAll( "quest_id" , questId ) as EventQuestDetailMasterData[];
			foreach( var questDetail in questDetails ) {
				if (questDetail.difficulty == difficulty) {
					return questDetail;
				}
			}
			return null;
		}

		/// <summary>
		/// キーの文字列から、指定されたクエスト詳細を返す
		/// </summary>
		private EventQuestDetailMasterData GetDataAtKey( int key ) {
			// key becomes the same decimal string that PrimaryKey produces, so "key" and "id"
			// reach the same row by different routes.
			return (EventQuestDetailMasterData)dictionary[ key.ToString( ) ] ;
		}

		/// <summary>
		/// リストの中から指定されたものを返す
		/// </summary>
		/// @param	searchOption オプション
		/// @param	searchObject オブジェクト
		/// @return クエスト詳細データ
		private EventQuestDetailMasterData GetData( string searchOption , object searchObject ) {
			// If nothing matches, or the dictionary is empty, ret stays null.
			EventQuestDetailMasterData ret = null ;
			// The cast relies on every stored value being an EventQuestDetailMasterData; the break
			// keeps the first match.
			foreach( KeyValuePair< string , AbstractData > pair in dictionary ) {
				if ( ((EventQuestDetailMasterData)pair.Value).IsMatch( searchOption , searchObject ) ) {
					ret = (EventQuestDetailMasterData)pair.Value ;
					break ;
				}
			}

			return ret ;
		}

		/// <summary>
		/// リストの中から指定されたものを返す
		/// </summary>
		/// @param	searchOption	検索オプション
		/// @param	searchObject	検索オブジェクト
		/// @return にオブジェクトのリスト
		private EventQuestDetailMasterData [] GetDatas( string searchOption , object searchObject ) {
			// Starts empty and grows only on a match. Example: one match gives length 1, two
			// matches give length 2 with the last slot holding the second match; zero matches
			// return an empty array.
			EventQuestDetailMasterData [] arrayData = new EventQuestDetailMasterData[0] ;
			int loopCounter = 0 ;
			foreach( KeyValuePair< string , AbstractData > pair in dictionary ) {
				if ( ((EventQuestDetailMasterData)pair.Value).IsMatch( searchOption , searchObject ) ) {
					// Because loopCounter + 1 always exceeds the current length at a match, each
					// match grows the array by exactly one slot.
					if ( arrayData.Length <= loopCounter + 1 ) {
						Array.Resize( ref arrayData , loopCounter + 1 ) ;
					}
					arrayData[loopCounter] = (EventQuestDetailMasterData)pair.Value ;
					loopCounter++ ;
				}
			}
			return arrayData ;
		}

		/// <summary>
		/// クエスト詳細IDの降順
		/// </summary>
		/// @param	arg1	クエスト詳細情報(比較しない)
		/// @param	arg2	クエスト詳細情報(比較する)
		/// @return 比較値が大きいか
		private int IdDescCompare( KeyValuePair< string , AbstractData > arg1 , KeyValuePair< string , AbstractData > arg2 ) {
			// Subtracting ids: for ids 3 (arg1) and 7 (arg2) this gives 4, so 7 sorts before 3.
			return ((EventQuestDetailMasterData)arg2.Value).id - ((EventQuestDetailMasterData)arg1.Value).id ;
		}

		/// <summary>
		/// クエスト詳細IDの昇順
		/// </summary>
		/// @param	arg1	クエスト詳細情報(比較しない)
		/// @param	arg2	クエスト詳細情報(比較する)
		/// @return 比較値が小さい
		private int IdAsceCompare( KeyValuePair< string , AbstractData > arg1 , KeyValuePair< string , AbstractData > arg2 ) {
			// With the operands reversed, ids 3 and 7 give -4, so 3 sorts first.
			return ((EventQuestDetailMasterData)arg1.Value).id - ((EventQuestDetailMasterData)arg2.Value).id ;
		}
	}
}
