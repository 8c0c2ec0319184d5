/*
 * Describes one tip: up to four TipsArea slots where it may appear, its translated text, a display
 * window, and a master condition that decides whether it applies. IsMatch on "display_target"
 * checks the area and whether the current time falls in the window. CheckSatisfy then looks
 * master_type up in ConditionDataTable and tests it against user quest and lord data. GetTipsIDs
 * walks consecutive ids from a root tip to gather a chain of tips.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class TipsMasterData : AbstractData
	{
		#region Member
		// ----------------------------------------
			
		/// <summary> チップスの表示場所</summary>
		public enum TipsArea
		{
			None                = 0,	// なし
			FirstDownload       = 1,	// 初回ダウンロード
			UpdateDownload      = 2,	// アップデートダウンロード
			Login               = 3,	// ログイン
			BeforeQuest         = 4,	// クエスト（ボスを見られない場合がある）
			QuestLose           = 5,	// クエスト負け（ボスに負け）
			BeforeBattle        = 6,	// バトル
			BattleLose          = 7,	// バトル負け（味方撤退）
			TutorialDownload    = 8,	// チュートリアル、ストーリー終了後のアセットダウンロード
			All                 = 99,
		}
		
		
		/// <summary>
		/// チップスの条件判定の種類。マスターに合わせた数値を使用
		/// 列挙子の値は dictionary と同じ値にしてある　※dictionaryに入れなくても作れるが、判定処理が煩雑になるので。
		/// </summary>
		public enum TipsConditionType
		{
			None              = 0,		// なし
			MainQuest         = 101,	// メインクエスト
			SubQuest          = 102,	// サブクエスト
			EventQuest        = 103,	// イベントクエスト
			MainQuestClear    = 201,	// メインクエストクリア（ストーリーのあとdetail_idで判定）
			SubQuestClear     = 202,	// サブクエストクリア
			EventQuestClear   = 203,	// イベントクエストクリア
			ReleaseLord       = 1001,	// 新戦力開放
		}
		
		/// <summary>
		/// 条件分岐用データ構造
		/// </summary>
		public class TipsConditionData
		{
			public TipsConditionType m_type;
			public bool m_isPrecedence;			// 優先度表示かどうか
			public bool m_isSubCondition;		// すでにされているか判定条件なのかどうか

			public TipsConditionData(TipsConditionType type, bool isPrecedence)
			{ m_type = type; m_isPrecedence = isPrecedence; }
		}
		
		/// <summary>
		/// Keyed by master_type values that equal the TipsConditionType numbers. Only the three
		/// quest types are marked as precedence, and CheckSatisfy compares that flag with its
		/// isPrecedence argument. A master_type missing from this table never satisfies.
		/// </summary>
		public static readonly Dictionary<int, TipsConditionData> ConditionDataTable
			= new Dictionary<int, TipsConditionData>
		{
			{0,   new TipsConditionData(TipsConditionType.None,false) },
			{101, new TipsConditionData(TipsConditionType.MainQuest,true) },
			{102, new TipsConditionData(TipsConditionType.SubQuest,true) },
			{103, new TipsConditionData(TipsConditionType.EventQuest,true) },
			{1001,new TipsConditionData(TipsConditionType.ReleaseLord,false) },
			{201, new TipsConditionData(TipsConditionType.MainQuestClear,false) },
			{202, new TipsConditionData(TipsConditionType.SubQuestClear,false) },
			{203, new TipsConditionData(TipsConditionType.EventQuestClear,false) },
		};


		// ----------------------------------------
		
		public int id;
		
		/// <summary>
		/// Raw TipsArea numbers. display_enum1 to display_enum4 cast them, and IsMatch accepts the
		/// tip when any of the four equals the requested area.
		/// </summary>
		public int display_id1;
		public int display_id2;
		public int display_id3;
		public int display_id4;
		
		#region 表示用（翻訳されている）
		public string title;
		public string description;
		public string image_url;
		#endregion

		// マスターからの条件判定用
		public int master_type;
		/// <summary>
		/// Up to four ids tested by CheckSatisfy. Their meaning depends on master_type: quest ids,
		/// ids checked for clearing, or lord ids. In the clear checks, a value of 0 never counts as
		/// cleared.
		/// </summary>
		public int master_id1;
		public int master_id2;
		public int master_id3;
		public int master_id4;

		/// <summary>
		/// Parsed with DateTime.Parse on first use by startedAtDateTime and finishedAtDateTime.
		/// </summary>
		public string started_at;
		public string finished_at;
		
		#endregion Member
		
		/// <summary>
		/// 元データの列挙体での表示タイプを返す
		/// </summary>
		public TipsArea display_enum1{ get{ return (TipsArea)display_id1; }}
		public TipsArea display_enum2{ get{ return (TipsArea)display_id2; }}
		public TipsArea display_enum3{ get{ return (TipsArea)display_id3; }}
		public TipsArea display_enum4{ get{ return (TipsArea)display_id4; }}
		

		/// <summary>
		/// Turns the two-character text backslash-n from the master into a real line break. A null
		/// description gives an empty string.
		/// </summary>
		public string description_multiline{
			get{
				if(description == null){ return string.Empty;}
				else { return description.Replace("\\n","\n"); }
			}
		}
		
		// チップスの有効期間判定用　※マスターの文字列では比較が面倒なので変換しておく(初回呼出し時にパースするだけなので負荷は多くない)
		private System.DateTime? started_at_date_time;
		private System.DateTime? finished_at_date_time;
		/// <summary>
		/// The ?? operator parses only while the cached value is null, so each string is parsed
		/// once. DateTime.Parse throws if the text is null or is not a date.
		/// </summary>
		public DateTime startedAtDateTime { get{ return started_at_date_time??(started_at_date_time=DateTime.Parse(started_at)).Value;} }
		public DateTime finishedAtDateTime{ get{ return finished_at_date_time??(finished_at_date_time=DateTime.Parse(finished_at)).Value;} }
		
		public override string PrimaryKey { 
			get { 
				return id.ToString(); 
			} 
		}
		
		/// <summary>
		/// For "id", obj can be of any type, since its ToString text is compared with the key.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj) {
			switch (searchObject) { 
				// ---------------------------------------------
			case "id":
				return (obj.ToString() == this.PrimaryKey);
				
				// ---------------------------------------------
			case "display_target": 
				// obj must box a TipsArea. Passing All matches any tip, but the time window below
				// still applies.
				if((TipsArea)obj == TipsArea.All || (TipsArea)obj == display_enum1 || (TipsArea)obj == display_enum2 || (TipsArea)obj == display_enum3 || (TipsArea)obj == display_enum4){
					// 表示期間のチェックもする
					var serverTimeDiff = DateTime.Now - DateTime.UtcNow;
					var iphoneTime = ServerSyncTimeUtil.ChangeDateTime(RealTimeManager.NowServerUtcTime) + serverTimeDiff;
					// The window is half-open: the tip shows from started_at up to, but not
					// including, finished_at.
					if(startedAtDateTime <= iphoneTime && iphoneTime < finishedAtDateTime){
						return true;	// 表示場所と表示期間の条件を満たした
					}
				}
				break;
			}
			return false;
		}

		/// <summary>
		/// 条件判定
		/// それぞれ調べていく方式。前もって条件は作っておく
		/// </summary>
		/// <param name="outerCondition">外側 条件情報</param>
		/// <param name="outerConditionId">外側 条件情報</param>
		/// <param name="isPrecedence">優先度処理</param>
		/// <returns></returns>
		public bool CheckSatisfy(TipsConditionType outerCondition, int outerConditionId, bool isPrecedence)
		{
			// Two gates come first: master_type must be in ConditionDataTable, and its precedence
			// flag must equal isPrecedence. As a result, a None tip passes only when isPrecedence
			// is false.
			TipsConditionData conditionItem = null;
			ConditionDataTable.TryGetValue(master_type, out conditionItem);
			if (conditionItem == null) 
			{
				return false;	// 条件が存在しない。テーブルにないと判定できない
			}
			
			// -------------------------------------
			// 優先度法の条件と違う
			if (conditionItem.m_isPrecedence != isPrecedence) 
			{
				return false;
			}
			
			// null means undecided and turns into false at the return, so only an explicit true
			// satisfies.
			bool? resultValue = null;
			switch ((TipsConditionType)master_type) 
			{
				// -------------------------------------
			case TipsConditionType.None:
				resultValue = true;
				break;
			
				// -------------------------------------
				// ストーリー非同期用
			case TipsConditionType.MainQuest:
			case TipsConditionType.SubQuest:
			case TipsConditionType.EventQuest:
				// Example: master_type 102 with outerCondition SubQuest and outerConditionId 5 is
				// true when any master_id equals 5. With outerCondition MainQuest it is false at
				// once.
				if (master_type == (int)outerCondition) 
				{
					// 値の条件が１つもない場合は、そのクエスト情報による全対象、条件入力により、現在の特定クエスト用になる。
					if( outerCondition == TipsConditionType.None // 条件指定なし
						|| master_id1 == outerConditionId || master_id2 == outerConditionId || master_id3 == outerConditionId || master_id4 == outerConditionId)
					{
						resultValue = true;
					}
					else {
						resultValue = null;
					}
				}
				else {
					// 条件の違い
					resultValue = false;
				}
				break;
				
				// -------------------------------------
			case TipsConditionType.MainQuestClear:
				// この系はマスターに入れた条件のいずれかを満たして何かを表示する場合を想定
				resultValue = IsClearedMainQuest(master_id1)
					|| IsClearedMainQuest(master_id2)
						|| IsClearedMainQuest(master_id3)
							|| IsClearedMainQuest(master_id4);
				break;
			// Like MainQuestClear, each clear type is true when any of the four ids passes its
			// check. The || operator stops at the first pass, so later ids are not looked up.
			case TipsConditionType.SubQuestClear:
				resultValue = IsClearedSubQuest(master_id1)
					|| IsClearedSubQuest(master_id2)
						|| IsClearedSubQuest(master_id3)
							|| IsClearedSubQuest(master_id4);
				break;
			case TipsConditionType.EventQuestClear:
				resultValue = IsClearedEventQuest(master_id1)
					|| IsClearedEventQuest(master_id2)
						|| IsClearedEventQuest(master_id3)
							|| IsClearedEventQuest(master_id4);
				break;
				
				// -------------------------------------
			case TipsConditionType.ReleaseLord:	// 新戦力開放
				// True when any owned lord's lord_id equals one of the four master ids. If none
				// matches, resultValue stays null and the method returns false.
				var userLordsData = UserLordsData.GetData();
				if(userLordsData == null){
					resultValue = false;
				}
				else{
					foreach(var lordData in userLordsData.user_lords){
						if(master_id1 == lordData.lord_id 
							|| master_id2 == lordData.lord_id
								|| master_id3 == lordData.lord_id
									|| master_id4 == lordData.lord_id)
						{
							resultValue = true;
						}
					}
				}
				break;
				
			default:
				resultValue = false;
				break;
			}
			
			return resultValue??false;
		}
		
		/// <summary>
		/// Any status other than 1 counts as cleared. The returned record must also carry the same
		/// quest_detail_id that was asked for.
		/// </summary>
		bool IsClearedMainQuest(int detailID)
		{
			// 0 ならクリアチェックしない
			if (detailID == 0) {
				return false;
			}
			
			var detail = UserQuestDetailData.GetWithDetailId(detailID);
			// 未クリア以外
			if (detail != null && detail.quest_detail_id == detailID && detail.status != 1) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Follows the same rule as IsClearedMainQuest, but looks up by sub-quest id and checks
		/// against event_quest_id.
		/// </summary>
		bool IsClearedSubQuest(int detailID)
		{
			// 0 ならクリアチェックしない
			if (detailID == 0) {
				return false;
			}
			
			var detail = UserSubQuestDetailData.GetWithQuestId(detailID);
			// 未クリア以外
			if (detail != null && detail.event_quest_id == detailID && detail.status != 1) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// Follows the same rule again, using the event quest records and their event_quest_id.
		/// </summary>
		bool IsClearedEventQuest(int detailID)
		{
			// 0 ならクリアチェックしない
			if (detailID == 0) {
				return false;
			}
			
			var detail = UserEventQuestDetailData.GetWithQuestId(detailID);
			// 未クリア以外
			if (detail != null && detail.event_quest_id == detailID && detail.status != 1) {
				return true;
			}
			return false;
		}
		

		/// <summary>
		/// Looks the tip up by its id text. The as cast gives null if the found record is not a
		/// TipsMasterData.
		/// </summary>
		public static TipsMasterData GetData(int id)
		{
			var serverList = Scramble.Lib.Api.ServerDataPool.Instance;
			TipsMasterData ret = serverList.GetList(Lib.Api.ServerDataPool.eDataType.TipsMasterData).Search(id.ToString()) as TipsMasterData;
			
			return ret;
		}
		
		/// <summary>
		/// Starts at rootId and keeps adding id+1 while such a tip exists, so any gap ends the
		/// chain. Example: tips 10, 11 and 12 with no 13 give [10, 11, 12] for rootId 10. A missing
		/// root gives null.
		/// </summary>
		public static int[] GetTipsIDs(int rootId)
		{
			var root = GetData(rootId);	// IDからマスター情報取得
			if(root == null){ return null; }
			
			var ret = new List<int>();
			ret.Add(root.id);
			var next = GetData(root.id + 1);
			while(next != null)
			{
				ret.Add(next.id);
				next = GetData(next.id + 1);
			}
			
			return ret.ToArray();
		}
	}
}
