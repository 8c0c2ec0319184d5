/*
 * Describes one quest detail row as a serializable AbstractData: the linked quest, prerequisite,
 * difficulty, stamina cost, reward, timing and up to ten pairs of wave rate and enemy group.
 * GetMaster turns an int key into its decimal text and passes it to the Search of the pool's
 * QuestDetailMasterAllData list. IsMatch answers that list's scans for "id" and "quest_id", so the
 * value types it expects must agree with what QuestDetailMasterAllList passes in.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	// クエスト詳細マスタ
	[System.Serializable]
	public class QuestDetailMasterAllData : AbstractData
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
		[SerializeField] public int clear_ticket_limit;			// 掃討券使用上限

		/// <summary>
		/// Casts the raw difficulty int to the enum declared on QuestDetailMasterData; a value
		/// outside 1 to 3 becomes an unnamed enum value rather than an error.
		/// </summary>
		public QuestDetailMasterData.eDifficulty difficulty_enum
		{
			get { return (QuestDetailMasterData.eDifficulty)difficulty; }
		}

		public static QuestDetailMasterAllData GetMaster(int primaryKey)
		{
			QuestDetailMasterAllData retData = null;
			// If the registered list is another type, the `as` cast gives null and the Search call
			// below throws NullReferenceException.
			QuestDetailMasterAllList masterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.QuestDetailMasterAllData) as QuestDetailMasterAllList;
			retData = masterList.Search(primaryKey.ToString()) as QuestDetailMasterAllData;
			return retData;
		}

		// 本クラスがプライマリーキーとして使用する項目（通常ID、もしくは機能上変更できないユニークなコード）を返す
		public override string PrimaryKey { get { return id.ToString(); } }

		// 指定の検索オブジェクトがマスタの値と一致するかどうかを確認する（マスタ全検索をする際に使用されるメソッド）
		public override bool IsMatch(string searchObject, object obj)
		{
			bool retVal = false;
			switch(searchObject)
			{
				case "id":
					// The "id" case expects the value as a string and compares it with the
					// PrimaryKey text, so "42" matches id 42. The "quest_id" case expects a boxed
					// int, and a value of the other type throws InvalidCastException. Any other
					// option returns false.
					retVal = (string)obj == PrimaryKey;
					break;
				case "quest_id":
					retVal = (int)obj == quest_id;
					break;
			}
			return retVal;
		}
	}
}
