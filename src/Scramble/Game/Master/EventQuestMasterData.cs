using System ;
using UnityEngine ;
using System.Collections.Generic ;
using Scramble.Lib.Api ;

namespace Scramble.Game.Master
{
	[Serializable]
	public class EventQuestMasterData : AbstractData {
		[SerializeField]
		public int id;
		[SerializeField]
		public int event_quest_cluster_id;
		[SerializeField]
		public int event_id;
		[SerializeField]
		public int previous_event_quest_id;
		[SerializeField]
		public int event_quest_detail_id;
		[SerializeField]
		public string order_text;
		[SerializeField]
		public string name;
		[SerializeField]
		public int display_index;
		[SerializeField]
		public string image_url;
		[SerializeField]
		public int wday;
		[SerializeField]
		public int user_group;
		[SerializeField]
		public string opened_time;
		[SerializeField]
		public string closed_time;
		[SerializeField]
		public int opened_at;
		[SerializeField]
		public int closed_at;
		[SerializeField]
		public string scenario_name;
		[SerializeField]
		public string epilogue_name;
		[SerializeField]
		public int deck_rule_type;
		[SerializeField]
		public int user_level_type;
		[SerializeField]
		public int user_level;
		[SerializeField]
		public int static_deck_group_id;
		[SerializeField]
		public StaticDeckData[] static_decks;

		/// <summary>
		/// 指定されたクエストを取得
		/// </summary>
		/// @param	id クエストID
		/// @return	指定したクエスト
		public static EventQuestMasterData GetWithId( int id ) {
			ServerDataPool poolInstance = ServerDataPool.Instance ;
			EventQuestMasterData ret = poolInstance.GetList( ServerDataPool.eDataType.EventQuestMasterData ).Search( id.ToString( ) ) as EventQuestMasterData ;

			return ret ;
		}

		public override string PrimaryKey {
			get {
				return id.ToString();
			}
		}
		public override bool IsMatch( string searchObject , object obj ) {
			switch( searchObject ) {
			case "id":
				return (string)obj == PrimaryKey;
			case "event_quest_cluster_id":
				return ((int)obj) == this.event_quest_cluster_id ;
			default:
				return false ;
			}
		}
	}

	// クエストデータのリスト
	public class EventQuestMasterList : AbstractList {

		/// <summary>
		///  コンストラクタ：なんもしない
		/// </summary>
		public EventQuestMasterList() {}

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
		/// @param	searchOption	検索オプション[key,id,event_quest_cluster_id]
		/// @param	searchObject	検索オブジェクト
		/// @return 指定したもの
		public override AbstractData Search( string searchOption , object searchObject ) {

			// Search by "id" expects a string, since IsMatch compares it with PrimaryKey;
			// event_quest_cluster_id expects a boxed int.
			EventQuestMasterData data = new EventQuestMasterData( ) ;
			switch( searchOption ) {
			case "key":
				data = GetDataAtKey( (int)searchObject ) ;
				break ;
			case "id":
			case "event_quest_cluster_id":
				data = (EventQuestMasterData)GetData( searchOption , searchObject ) ;
				break ;
			default :
				data = null;
				break;
			}

			return data ;
		}

		// 指定された項目で検索したクエストを全て取得
		public override AbstractData [] SearchAll( string searchOption , object searchObject ) {

			EventQuestMasterData [] data ;
			switch( searchOption ) {
			case "id":
			case "event_quest_cluster_id":
				data = (EventQuestMasterData[])GetDatas( searchOption , searchObject ) ;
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

			// The sort is applied to this local copy, and the dictionary is rebuilt in that order.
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
			foreach( KeyValuePair< string , AbstractData > pair in sortList ) {
				dictionary.Add( pair.Key , pair.Value ) ;
			}
		}

		/// <summary>
		/// キーの文字列から、指定されたクエストを返す
		/// </summary>
		private EventQuestMasterData GetDataAtKey( int key ) {
			return (EventQuestMasterData)dictionary[ key.ToString( ) ] ;
		}

		/// <summary>
		/// リストの中から指定されたものを返す
		/// </summary>
		/// @param	searchOption オプション
		/// @param	searchObject オブジェクト
		/// @return クエストデータ
		private EventQuestMasterData GetData( string searchOption , object searchObject ) {
			// If nothing matches, null is returned.
			EventQuestMasterData ret = null ;
			foreach( KeyValuePair< string , AbstractData > pair in dictionary ) {
				EventQuestMasterData item = (EventQuestMasterData)pair.Value ;
				if ( item.IsMatch( searchOption , searchObject ) ) {
					ret = item ;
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
		private EventQuestMasterData [] GetDatas( string searchOption , object searchObject ) {
			// The array is resized only when it is already full. The result has no extra trailing
			// null, and is empty when none match.
			EventQuestMasterData [] arrayData = new EventQuestMasterData[0] ;
			int loopCounter = 0 ;
			foreach( KeyValuePair< string , AbstractData > pair in dictionary ) {
				if ( ((EventQuestMasterData)pair.Value).IsMatch( searchOption , searchObject ) ) {
					if ( arrayData.Length <= loopCounter + 1 ) {
						Array.Resize( ref arrayData , loopCounter + 1 ) ;
					}
					arrayData[loopCounter] = (EventQuestMasterData)pair.Value ;
					loopCounter++ ;
				}
			}
			return arrayData ;
		}

		/// <summary>
		/// クエストIDの降順
		/// </summary>
		/// @param	arg1	クエスト情報(比較しない)
		/// @param	arg2	クエスト情報(比較する)
		/// @return 比較値が大きいか
		private int IdDescCompare( KeyValuePair< string , AbstractData > arg1 , KeyValuePair< string , AbstractData > arg2 ) {
			// Descending order: the second argument's id minus the first's.
			return ((EventQuestMasterData)arg2.Value).id - ((EventQuestMasterData)arg1.Value).id ;
		}

		/// <summary>
		/// クエストIDの昇順
		/// </summary>
		/// @param	arg1	クエスト情報(比較しない)
		/// @param	arg2	クエスト情報(比較する)
		/// @return 比較値が小さい
		private int IdAsceCompare( KeyValuePair< string , AbstractData > arg1 , KeyValuePair< string , AbstractData > arg2 ) {
			return ((EventQuestMasterData)arg1.Value).id - ((EventQuestMasterData)arg2.Value).id ;
		}
	}
}
