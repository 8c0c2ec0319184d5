/*
 * Holds the single event page record in ServerDataPool, with its images, point and trophy ids,
 * time span and a list of content entries. GetData reads index 0 of the pool list, and IsMatch
 * accepts every search, so the record is reached by position rather than by key.
 */
using System ;
using UnityEngine ;
using Scramble.Lib.Api ;

namespace Scramble.Game.Master
{
	[Serializable]
	public class EventPageData : AbstractData {
		public enum eContentType {
			EventQuest = 1,
			EventBattle = 2,
			Coliseum = 3,
			GuildEvent = 4,
			EventGacha = 5,
		}
		[Serializable]
		public class ContentData {
			[SerializeField]
			public int event_page_type ;

			/// <summary>
			/// A plain cast, so a server value outside 1 to 5 yields an unnamed enum value rather
			/// than an error.
			/// </summary>
			public eContentType event_page_type_enum { get { return (eContentType)this.event_page_type ; } }
			[SerializeField]
			public int master_id ;
			[SerializeField]
			public string image_path ;
			[SerializeField]
			public long started_at ;
			[SerializeField]
			public long finished_at ;
			[SerializeField]
			public string webview_url ;
		}

		[SerializeField]
		public int id ;
		[SerializeField]
		public string name ;
		[SerializeField]
		public string description ;
		private string m_description_multiline ;
		/// <summary>
		/// Turns each literal backslash-n pair into a newline and caches the result on first read;
		/// later changes to description are not picked up, while a null description returns an
		/// empty string without caching anything.
		/// </summary>
		public string description_multiline
		{
			get{
				if (m_description_multiline==null) {
					if (this.description==null) {
						return string.Empty;
					}
					m_description_multiline = this.description.Replace("\\n", "\n") ;
				}
				return m_description_multiline ;
			}
		}
		[SerializeField]
		public string help ;
		[SerializeField]
		public string banner_image_path ;
		[SerializeField]
		public string background_image_path ;
		[SerializeField]
		public string trophy_header_image_path ;
		[SerializeField]
		public string appeal_image_path ;
		[SerializeField]
		public int event_point_item_id ;
		[SerializeField]
		public int shop_point_exchange_id ;
		[SerializeField]
		public int [] event_trophy_ids ;
		[SerializeField]
		public int [] event_point_trophy_ids ;
		[SerializeField]
		public string webview_url ;
		[SerializeField]
		public bool is_time_disp ;
		[SerializeField]
		public long started_at ;
		[SerializeField]
		public long finished_at ;
		[SerializeField]
		public ContentData [] event_page_contents ;

		public static EventPageData GetData( ) {
			ServerDataPool poolInstance = ServerDataPool.Instance ;
			EventPageData ret = poolInstance.GetList( ServerDataPool.eDataType.EventPageData ).GetAtIdx( 0 ) as EventPageData ;
			return ret ;
		}

						public override string PrimaryKey {
				get {
					return id.ToString();
				}
			}
			/// <summary>
			/// Returning true lets any search criterion match this record.
			/// </summary>
			public override bool IsMatch( string searchObject , object obj ) {
				return true ;
			}
	}
}
