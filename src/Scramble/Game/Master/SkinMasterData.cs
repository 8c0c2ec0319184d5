/*
 * Record types for server-supplied master and result data, all derived from AbstractData and
 * serializable by Unity through their public fields. SkinMasterData describes one skin and is
 * looked up through the ServerDataPool singleton by its id text, which is also its primary key. It
 * can also be built from a user card, using that card's master fields. SkipTreasureBoxData is
 * keyed by image_name and SkipTreasuresData by Index, and both accept any IsMatch search.
 */
using UnityEngine;

using System;

namespace Scramble.Game.Master {
	/// <summary>
	/// Skin masterderive
	/// </summary>
	[Serializable]
	public class SkinMasterData : AbstractData {
		[SerializeField] public int				id;						//ID
		[SerializeField] public int				card_id;				//Card ID（カードマスター側）
		[SerializeField] public int				priority;				//表示優先度（降順）
		[SerializeField] public int				unit_id;				//ユニットマスターID
		[SerializeField] public string			name;					//UI表示用スキン名
		[SerializeField] public string			unlock_condition;		//スキン解禁 条件文
		[SerializeField] public string			illustrator_name;		//イラストレーターの名前
		[SerializeField] public string			character_voice_name;	//声優の名前
		[SerializeField] public string			image_path;				//原画/元絵 file path
		[SerializeField] public string			thumbnail_image_path;	//Thumbnail画像 file path
		[SerializeField] public string			small_image_path;		//小さいバージョンのユニット画像 file path
		[SerializeField] public string			middle_image_path;		//中くらいのバージョンのユニット画像 file path
		[SerializeField] public string			middle_limitbreak_image_path;	//中くらいのバージョンのユニット画像 限界突破ステージ画像 file path
		[SerializeField] public string			large_image_path;		//大きいバージョンのユニット画像 file path
		[SerializeField] public string			large_limitbreak_image_path;	//大きいバージョンのユニット画像 限界突破ステージ画像 file path
		[SerializeField] public string			se_file_path;			//SE再生用ファイルパス
		[SerializeField] public string			released_at;			//Released_at
		[SerializeField] public bool			is_unowned_hide;		//Is_Unowned_Hide

		/// <summary>
		/// イニシャライザ
		/// </summary>
		public SkinMasterData() {}
		
		/// <summary>
		/// UserCardDataからの生成.
		/// </summary>
		/// <param name="data">User card data.</param>
		public SkinMasterData(UserCardData data) {
			// data must not be null, because its card master is read first. The card master
			// supplies no id, priority, name or unlock condition, so these get fixed values: 0, -1
			// and empty strings.
			CardMasterData cmd = data.GetCardMaster();
			id							= 0;
			this.card_id				= data.card_id;
			priority					= -1;
			unit_id						= cmd.GetUnitID();
			name						= String.Empty;
			unlock_condition			= String.Empty;
			illustrator_name			= cmd.illustrator_name;
			character_voice_name		= cmd.character_voice_name;
			image_path					= cmd.image_path;
			thumbnail_image_path		= cmd.thumbnail_image_path;
			small_image_path			= cmd.small_image_path;
			middle_image_path			= cmd.middle_image_path;
			middle_limitbreak_image_path	= cmd.middle_limitbreak_image_path;
			large_image_path			= cmd.large_image_path;
			large_limitbreak_image_path	= cmd.large_limitbreak_image_path;
			se_file_path				= cmd.se_file_path;
			released_at					= cmd.released_at;
			is_unowned_hide				= cmd.is_unowned_hide;
		}

		public DateTime ReleaseAtDate {
			get {
				// Parsed on every access with DateTime.Parse under the current culture. A null
				// released_at throws ArgumentNullException and an unparseable one throws
				// FormatException.
				return (DateTime.Parse(released_at));
			}
		}
		
		/// <summary>
		/// 主キー
		/// </summary>
		public override string PrimaryKey => (id.ToString());
		
		/// <summary>
		/// 検索用
		/// </summary>
		public override bool IsMatch( String searchObject, object obj ) {
			// Only the id key is supported; any other key returns false. obj is cast to String, so
			// a non-string argument throws InvalidCastException. Pass the id as text, for example
			// "12" to match the record whose id is 12.
			switch (searchObject) {
			case "id":
				return ((String)obj == PrimaryKey);
			};
			return (false);
		}
		
		/// <summary>
		/// マスターデータ取得.
		/// </summary>
		/// <param name="id">The identifier.</param>
		public static SkinMasterData GetMaster(int id) {
			Lib.Api.ServerDataPool sdp = Lib.Api.ServerDataPool.Instance;
			// Searches by the id's text form, the same string PrimaryKey yields. The as cast gives
			// null when the entry found is not a SkinMasterData.
			SkinMasterData data = sdp.GetList(Lib.Api.ServerDataPool.eDataType.SkinMasterData).Search(id.ToString()) as SkinMasterData;
			return (data);
		}

		/// <summary>
		/// マスターデータ取得.
		/// </summary>
		public static SkinMasterData[] GetMasterALL() {
			Lib.Api.ServerDataPool sdp = Lib.Api.ServerDataPool.Instance;
			SkinMasterData[] data = sdp.GetList(Lib.Api.ServerDataPool.eDataType.SkinMasterData).GetDataAll<SkinMasterData>();
			return (data);
		}
		
	}

	[Serializable]
	public class SkipTreasureBoxData : AbstractData {
		[SerializeField]	public string image_name;
		[SerializeField]	public string movie_name;

		/// <summary>
		/// イニシャライザ
		/// </summary>
		public SkipTreasureBoxData() {}

		
		/// <summary>
		/// 主キー
		/// </summary>
		public override string PrimaryKey {
			get { return image_name; }
		}
		
		/// <summary>
		/// 検索用
		/// </summary>
		public override bool IsMatch( String searchObject, object obj ) {
			// Returns true for any key and argument.
			return (true);
		}
	}

	[Serializable]
	public class SkipTreasuresData : AbstractData {
		#region 追加パラメータ
		[Serializable]
		public class CardOverLapResult {
			[SerializeField]	public int gold;
			[SerializeField]	public int soul;
		}
		#endregion

		[SerializeField]	public int type;
		[SerializeField]	public int master_id;
		[SerializeField]	public int quantity;
		[SerializeField]	public int parameter1;
		[SerializeField]	public int parameter2;
		[SerializeField]	public bool is_gift;
		[SerializeField]	public bool is_new;
		[SerializeField]	public bool is_reward_up;
		[SerializeField]	public string name;
		[SerializeField]	public CardOverLapResult		card_overlap_result;

		/// <summary>
		/// イニシャライザ
		/// </summary>
		public SkipTreasuresData() {}
		
		/// <summary>
		/// 主キー
		/// </summary>
		public override string PrimaryKey => Index.ToString();

		/// <summary>
		/// Unchecked cast of the raw int, so a type code with no matching eRewardType member still
		/// yields an enum value, which typeName then passes to RewardMasterData.TypeName.
		/// </summary>
		public RewardMasterData.eRewardType type_enum {
			get {
				return ((RewardMasterData.eRewardType)type);
			}
		}
		public string typeName {
			get { return (RewardMasterData.TypeName(type_enum)); }
		}

		/// <summary>
		/// 検索用
		/// </summary>
		public override bool IsMatch( String searchObject, object obj ) {
			// As in SkipTreasureBoxData, every key and argument matches.
			return (true);
		}
	}
}
