/*
 * Describes one quest detail row and links it to the pool's QuestDetailMasterData and
 * QuestDetailMasterAllData lists; beyond the All variant's fields it adds recommended card rarity,
 * recommended level and a tip id. The instance GetMaster fetches the All row with the same id,
 * while GetWithId and the static GetMaster(int) fetch rows of this type by key text. The wave
 * helpers map a zero-based index onto the ten numbered wave_outbreak_rate and wave_id fields, so
 * callers can loop over waves instead of naming fields.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	// クエスト詳細マスタ
	[Serializable]
	public class QuestDetailMasterData : AbstractData
	{
		[SerializeField] public int id;                           // クエスト詳細ID
		[SerializeField] public int quest_id;                     // クエストID
		[SerializeField] public int previous_quest_detail_id;     // 前提クエスト詳細ID
		[SerializeField] public string help_sentence;                // ヘルプ文
		[SerializeField] public int pickup_card_id;               // ピックアップユニットグループID
		[SerializeField] public int boss_card_id;                 // ボスカードID
		[SerializeField] public int difficulty;                    // クエスト難易度
		[SerializeField] public int consume_stamina;              // 消費スタミナ
		[SerializeField] public int quest_reward_id;              // クエストリワードID
		[SerializeField] public int continuable;                  // 連続クリア可かどうか
		[SerializeField] public int game_time;                     // ゲーム演出時間
		[SerializeField] public int mana_twice_start_time;        // マナ2倍回復期間開始時間
		[SerializeField] public int enemy_level;                  // 敵レベル
		[SerializeField] public int wave_outbreak_rate1;         // ウェーブ発生確率1
		[SerializeField] public int wave_id1;                     // ウェーブエネミーグループID1
		[SerializeField] public int wave_outbreak_rate2;         // ウェーブ発生確率2
		[SerializeField] public int wave_id2;                     // ウェーブエネミーグループID2
		[SerializeField] public int wave_outbreak_rate3;         // ウェーブ発生確率3
		[SerializeField] public int wave_id3;                     // ウェーブエネミーグループID3
		[SerializeField] public int wave_outbreak_rate4;         // ウェーブ発生確率4
		[SerializeField] public int wave_id4;                     // ウェーブエネミーグループID4
		[SerializeField] public int wave_outbreak_rate5;         // ウェーブ発生確率5
		[SerializeField] public int wave_id5;                     // ウェーブエネミーグループID5
		[SerializeField] public int wave_outbreak_rate6;         // ウェーブ発生確率6
		[SerializeField] public int wave_id6;                     // ウェーブエネミーグループID6
		[SerializeField] public int wave_outbreak_rate7;         // ウェーブ発生確率7
		[SerializeField] public int wave_id7;                     // ウェーブエネミーグループID7
		[SerializeField] public int wave_outbreak_rate8;         // ウェーブ発生確率8
		[SerializeField] public int wave_id8;                     // ウェーブエネミーグループID8
		[SerializeField] public int wave_outbreak_rate9;         // ウェーブ発生確率9
		[SerializeField] public int wave_id9;                     // ウェーブエネミーグループID9
		[SerializeField] public int wave_outbreak_rate10;        // ウェーブ発生確率10
		[SerializeField] public int wave_id10;                    // ウェーブエネミーグループID10
		[SerializeField] public int bg_sound_set_id;              // 背景・サウンドセットID
		[SerializeField] public int clear_ticket_limit; // クエスト攻略券使用可能上限数
		[SerializeField] public int recommend_card_rarity;        // 推奨ユニットレアリティ
		[SerializeField] public int recommend_card_level;         // 推奨ユニットレベル
		[SerializeField] public int tip_id;                       // 攻略のヒントのID

		/// <summary>
		/// The values match the raw difficulty ints 1 to 3 stored in the difficulty field of both
		/// this class and the All variant.
		/// </summary>
		public enum eDifficulty
		{
			Normal = 1,
			Hard = 2,
			Extra = 3,
		}

		public eDifficulty difficulty_enum
		{
			get { return (eDifficulty)difficulty; }
		}

		// ---- ここから All クラスの情報

			// All マスタの情報を返します。非通信
			public QuestDetailMasterAllData GetMaster()
			{
				ServerDataPool serverDataPool = ServerDataPool.Instance;

				// Needs the All list to be loaded in the pool already. The `as` cast yields null
				// if the lookup returns nothing of the All type.
				QuestDetailMasterAllData master = serverDataPool.GetList(ServerDataPool.eDataType.QuestDetailMasterAllData).Search(this.id.ToString()) as QuestDetailMasterAllData;

				return master;
			}

			public static QuestDetailMasterData GetWithId(int id)
			{
				ServerDataPool serverDataPool = ServerDataPool.Instance;

				QuestDetailMasterData master = serverDataPool.GetList(ServerDataPool.eDataType.QuestDetailMasterData).Search(id.ToString()) as QuestDetailMasterData;

				return master;
			}

			// ----------

			// 本クラスがプライマリーキーとして使用する項目（通常ID、もしくは機能上変更できないユニークなコード）を返す
			public override string PrimaryKey { get { return id.ToString(); } }

			// 指定の検索オブジェクトがマスタの値と一致するかどうかを確認する（マスタ全検索をする際に使用されるメソッド）
			public override bool IsMatch(string searchObject, object obj)
			{
				bool retVal = false;
				switch(searchObject)
				{
					case "id":
						// Expects a string for "id" and a boxed int for "quest_id"; a value of the
						// wrong type throws InvalidCastException, and any other option never
						// matches.
						retVal = (string)obj == PrimaryKey;
						break;
					case "quest_id":
						retVal = (int)obj == quest_id;
						break;
				}
				return retVal;
			}

			/// <summary>
			/// Queries the same list with the same key text as GetWithId. It also casts the list to
			/// QuestDetailMasterList, so it needs that exact list type to be registered, or the
			/// Search call throws.
			/// </summary>
			public static QuestDetailMasterData GetMaster(int primaryKey)
			{
				QuestDetailMasterData retData = null;
				QuestDetailMasterList masterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.QuestDetailMasterData) as QuestDetailMasterList;
				retData = masterList.Search(primaryKey.ToString()) as QuestDetailMasterData;
				return retData;
			}

		public int GetWaveRate(int waveIndex)
		{
			// Index 0 reads wave_outbreak_rate1 and index 9 reads wave_outbreak_rate10; any other
			// index returns 0, the same value an unused slot holds.
			switch (waveIndex)
			{
				case 0:
					return wave_outbreak_rate1;
				case 1:
					return wave_outbreak_rate2;
				case 2:
					return wave_outbreak_rate3;
				case 3:
					return wave_outbreak_rate4;
				case 4:
					return wave_outbreak_rate5;
				case 5:
					return wave_outbreak_rate6;
				case 6:
					return wave_outbreak_rate7;
				case 7:
					return wave_outbreak_rate8;
				case 8:
					return wave_outbreak_rate9;
				case 9:
					return wave_outbreak_rate10;
				default:
					return 0;
			}
		}

		public int GetWaveCount()
		{
			// Counts the slots whose wave id is positive, wherever they sit. Ids 5, 0 and 8 in
			// slots 1 to 3, with the rest 0, give 2, so a count of 2 does not mean that slots 1
			// and 2 are the filled ones.
			int ret = 0;
			ret += wave_id1 > 0 ? 1 : 0;
			ret += wave_id2 > 0 ? 1 : 0;
			ret += wave_id3 > 0 ? 1 : 0;
			ret += wave_id4 > 0 ? 1 : 0;
			ret += wave_id5 > 0 ? 1 : 0;
			ret += wave_id6 > 0 ? 1 : 0;
			ret += wave_id7 > 0 ? 1 : 0;
			ret += wave_id8 > 0 ? 1 : 0;
			ret += wave_id9 > 0 ? 1 : 0;
			ret += wave_id10 > 0 ? 1 : 0;
			return ret;
		}

		public int GetWaveID(int waveIndex)
		{
			// Uses the same index mapping as GetWaveRate, so index i pairs wave_id(i+1) with
			// wave_outbreak_rate(i+1); an out-of-range index returns 0.
			switch (waveIndex)
			{
				case 0:
					return wave_id1;
				case 1:
					return wave_id2;
				case 2:
					return wave_id3;
				case 3:
					return wave_id4;
				case 4:
					return wave_id5;
				case 5:
					return wave_id6;
				case 6:
					return wave_id7;
				case 7:
					return wave_id8;
				case 8:
					return wave_id9;
				case 9:
					return wave_id10;
				default:
					return 0;
			}
		}
	}
}
