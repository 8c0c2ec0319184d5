//------------------------------------------------------------------------
// ワールドマスターデータの新規追加のチェック
//------------------------------------------------------------------------
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.World.Common
{
	public class WorldNewOpen : MonoBehaviour
	{
		//--------------------------------------------------------------
		// 初期化開始
		//--------------------------------------------------------------
		public static IEnumerator GetData()
		{
			// ストーリークエストデータを更新して解放できたものをチェック
			yield return CheckNewQuestData();
		}

		//--------------------------------------------------------------
		// ストーリークエストデータを更新して解放できたものをチェック
		//--------------------------------------------------------------
		private static IEnumerator CheckNewQuestData()
		{
			//--------------------------------------------------------------
			// 更新前データを保存
			//--------------------------------------------------------------
			var sPool = ServerDataPool.Instance;

			// The "before" snapshot must be taken before Api_GetQuest runs, since the fetch
			// replaces the pooled lists and the diff below depends on the old contents.
			WorldMasterData[] oldWorldDatas = sPool.GetList(ServerDataPool.eDataType.WorldMasterData).GetDataAll<WorldMasterData>();
			AreaMasterData[] oldAreaDatas = sPool.GetList(ServerDataPool.eDataType.AreaMasterData).GetDataAll<AreaMasterData>();
			ChapterMasterData[] oldChaperDatas = sPool.GetList(ServerDataPool.eDataType.ChapterMasterData).GetDataAll<ChapterMasterData>();
			QuestMasterData[] oldStoryQuestDatas = sPool.GetList(ServerDataPool.eDataType.QuestMasterData).GetDataAll<QuestMasterData>();
			QuestDetailMasterData[] oldStoryQuestDetailDatas = sPool.GetList(ServerDataPool.eDataType.QuestDetailMasterData).GetDataAll<QuestDetailMasterData>();
			SubQuestClusterData[] oldSubQuestClusterDatas = sPool.GetList(ServerDataPool.eDataType.SubQuestClusterData).GetDataAll<SubQuestClusterData>();
			SubQuestMasterData[] oldSubQuestDatas = sPool.GetList(ServerDataPool.eDataType.SubQuestMasterData).GetDataAll<SubQuestMasterData>();

			//--------------------------------------------------------------
			// クエストデータの取得
			//--------------------------------------------------------------
			yield return Apis.Api_GetQuest();

			//--------------------------------------------------------------
			// 更新後のデータを取得
			//--------------------------------------------------------------
			WorldMasterData[] newWorldDatas = sPool.GetList(ServerDataPool.eDataType.WorldMasterData).GetDataAll<WorldMasterData>();
			AreaMasterData[] newAreaDatas = sPool.GetList(ServerDataPool.eDataType.AreaMasterData).GetDataAll<AreaMasterData>();
			ChapterMasterData[] newChaperDatas = sPool.GetList(ServerDataPool.eDataType.ChapterMasterData).GetDataAll<ChapterMasterData>();
			QuestMasterData[] newStoryQuestDatas = sPool.GetList(ServerDataPool.eDataType.QuestMasterData).GetDataAll<QuestMasterData>();
			QuestDetailMasterData[] newStoryQuestDetailDatas = sPool.GetList(ServerDataPool.eDataType.QuestDetailMasterData).GetDataAll<QuestDetailMasterData>();
			SubQuestClusterData[] newSubQuestClusterDatas = sPool.GetList(ServerDataPool.eDataType.SubQuestClusterData).GetDataAll<SubQuestClusterData>();
			SubQuestMasterData[] newSubQuestDatas = sPool.GetList(ServerDataPool.eDataType.SubQuestMasterData).GetDataAll<SubQuestMasterData>();

			//--------------------------------------------------------------
			// ワールド情報
			//--------------------------------------------------------------
			SetWorldStrageData(oldWorldDatas, newWorldDatas);

			//--------------------------------------------------------------
			// エリア情報
			//--------------------------------------------------------------
			SetAreaStrageData(oldAreaDatas, newAreaDatas);

			//--------------------------------------------------------------
			// チャプター情報
			//--------------------------------------------------------------
			SetChapterStrageData(oldChaperDatas, newChaperDatas);

			//--------------------------------------------------------------
			// ストーリークエスト
			//--------------------------------------------------------------
			SetStoryQuestStrageData(oldStoryQuestDatas, newStoryQuestDatas);

			//--------------------------------------------------------------
			// ストーリークエスト難易度データ
			//--------------------------------------------------------------
			SetStoryQuestDiffcultyStrageData(oldStoryQuestDetailDatas, newStoryQuestDetailDatas);

			//--------------------------------------------------------------
			// サブクエストクラスター情報
			//--------------------------------------------------------------
			SetSubQuestClusterStrageData(oldSubQuestClusterDatas, newSubQuestClusterDatas);

			//--------------------------------------------------------------
			// サブクエスト
			//--------------------------------------------------------------
			SetSubQuestDiffcultyStrageData(oldSubQuestDatas, newSubQuestDatas);
		}



		/// <summary>
		/// Refreshes via the same quest API but only diffs sub-quest clusters and sub-quests;
		/// world, area, chapter and story changes from this fetch are not recorded.
		/// </summary>
		public static IEnumerator GetOnlySubQuestData()
		{
			// サブクエストデータを更新して解放できたものをチェック
			yield return CheckOnlyNewSubQuestData();
		}

		private static IEnumerator CheckOnlyNewSubQuestData()
		{
			//--------------------------------------------------------------
			// 更新前データを保存
			//--------------------------------------------------------------
			var sPool = ServerDataPool.Instance;
			// Must be read before the fetch below for the same reason as in CheckNewQuestData.
			SubQuestClusterData[] oldSubQuestClusterDatas = sPool.GetList(ServerDataPool.eDataType.SubQuestClusterData).GetDataAll<SubQuestClusterData>();
			SubQuestMasterData[] oldSubQuestDatas = sPool.GetList(ServerDataPool.eDataType.SubQuestMasterData).GetDataAll<SubQuestMasterData>();

			//--------------------------------------------------------------
			// クエストデータの取得
			//--------------------------------------------------------------
			yield return Apis.Api_GetQuest();

			//--------------------------------------------------------------
			// 更新後のデータを取得
			//--------------------------------------------------------------
			SubQuestClusterData[] newSubQuestClusterDatas = sPool.GetList(ServerDataPool.eDataType.SubQuestClusterData).GetDataAll<SubQuestClusterData>();
			SubQuestMasterData[] newSubQuestDatas = sPool.GetList(ServerDataPool.eDataType.SubQuestMasterData).GetDataAll<SubQuestMasterData>();

			//--------------------------------------------------------------
			// サブクエストクラスター情報
			//--------------------------------------------------------------
			SetSubQuestClusterStrageData(oldSubQuestClusterDatas, newSubQuestClusterDatas);

			//--------------------------------------------------------------
			// サブクエスト
			//--------------------------------------------------------------
			SetSubQuestDiffcultyStrageData(oldSubQuestDatas, newSubQuestDatas);
		}







		//--------------------------------------------------------------
		// ワールド情報
		//--------------------------------------------------------------
		private static void SetWorldStrageData(WorldMasterData[] oldWorldDatas, WorldMasterData[] newWorldDatas)
		{
			// Except yields ids present after the fetch but not before, de-duplicated; ids removed
			// by the fetch are ignored. ToArray never returns null, so only the length check
			// matters.
			int[] newOpenIDs = newWorldDatas.Select(item => item.id).Except(oldWorldDatas.Select(item => item.id)).ToArray();
			if(newOpenIDs == null || newOpenIDs.Length == 0){
				return;
			}
			WorldStrageData.SetNewOpenWorld(newOpenIDs);
		}



		//--------------------------------------------------------------
		// エリア情報
		//--------------------------------------------------------------
		private static void SetAreaStrageData(AreaMasterData[] oldAreaDatas, AreaMasterData[] newAreaDatas)
		{
			int[] newOpenIDs = newAreaDatas.Select(item => item.id).Except(oldAreaDatas.Select(item => item.id)).ToArray();
			if(newOpenIDs == null || newOpenIDs.Length == 0){
				return;
			}
			WorldStrageData.SetNewOpenArea(newOpenIDs);
		}



		//--------------------------------------------------------------
		// チャプター情報
		//--------------------------------------------------------------
		private static void SetChapterStrageData(ChapterMasterData[] oldChapterDatas, ChapterMasterData[] newChapterDatas)
		{
			int[] newOpenIDs = newChapterDatas.Select(item => item.id).Except(oldChapterDatas.Select(item => item.id)).ToArray();
			if(newOpenIDs == null || newOpenIDs.Length == 0){
				return;
			}
			// Chapters are recorded one id at a time, unlike worlds, areas and quests, which are
			// passed as a whole array.
			for (var i = 0; i < newOpenIDs.Length; i++ ) {
				WorldStrageData.SetNewOpenChapter(newOpenIDs[i]);
			}
		}



		//--------------------------------------------------------------
		// ストーリークエスト
		//--------------------------------------------------------------
		private static void SetStoryQuestStrageData(QuestMasterData[] oldStoryQuestDatas, QuestMasterData[] newStoryQuestDatas)
		{
			int[] newOpenIDs = newStoryQuestDatas.Select(item => item.id).Except(oldStoryQuestDatas.Select(item => item.id)).ToArray();
			if(newOpenIDs == null || newOpenIDs.Length == 0){
				return;
			}
			WorldStrageData.SetNewOpenStoryQuest(newOpenIDs);
		}



		//--------------------------------------------------------------
		// ストーリークエスト難易度データ
		//--------------------------------------------------------------
		private static void SetStoryQuestDiffcultyStrageData(QuestDetailMasterData[] oldStoryQuestDetailDatas, QuestDetailMasterData[] newStoryQuestDetailDatas)
		{
			// These are ids of new difficulty rows (QuestDetailMasterData), not quest ids; a
			// single new quest may contribute several rows.
			int[] newOpenIDs = newStoryQuestDetailDatas.Select(item => item.id).Except(oldStoryQuestDetailDatas.Select(item => item.id)).ToArray();
			if(newOpenIDs == null || newOpenIDs.Length == 0){
				return;
			}
			var gameDb = ServerDataPool.Instance;
			// チャプターごとにまとめてオープンを行う
			for (var i = 0; i < newOpenIDs.Length; i++ ) {
				// Search takes the id as a string and looks in the already refreshed pool, so
				// every id from the diff is expected to be found.
				QuestDetailMasterData newDetailData = gameDb.GetList(ServerDataPool.eDataType.QuestDetailMasterData).Search(newOpenIDs[i].ToString()) as QuestDetailMasterData;
				// ノーマルなら適当
				if(newDetailData.difficulty_enum == QuestDetailMasterData.eDifficulty.Normal){
					continue;
				}

				// ここに来ているってことはハードかエキスパートなので問答無用で保存する。
				// そのハードクエストが保存済みかのチェック
				QuestMasterData questData = gameDb.GetList(ServerDataPool.eDataType.QuestMasterData).Search(newDetailData.quest_id.ToString()) as QuestMasterData;
				// The whole chapter is checked, so a difficulty counts as new only when no quest
				// in the chapter had it before the fetch. Example: if quest 10 in a chapter
				// already had Hard and quest 11 gains Hard, nothing is recorded.
				QuestMasterData[] stroyQuestDatas = gameDb.GetList(ServerDataPool.eDataType.QuestMasterData).SearchAll("chapter_id", questData.chapter_id) as QuestMasterData[];
				bool isOpened = false;
				// クエスト単位で難易度データの保存済みをチェックし、その難易度データがあるか
				foreach (var item in stroyQuestDatas) {
					// Matching is done against the old snapshot only, so Hard rows added to
					// several quests of the same chapter in one fetch are each recorded for the
					// same chapter and difficulty.
					var items = oldStoryQuestDetailDatas.Where(oldDetail => oldDetail.quest_id == item.id).ToArray().Where(oldDetail => oldDetail.difficulty == newDetailData.difficulty);
					if(items != null && items.Count() != 0){
						isOpened = true;
						break;
					}
				}
				if(!isOpened){
					WorldStrageData.SetNewOpenStoryQuestDifficulty(questData.chapter_id, newDetailData.difficulty);
				}
			}
		}



		//--------------------------------------------------------------
		// サブクエストクラスター情報
		//--------------------------------------------------------------
		private static void SetSubQuestClusterStrageData(SubQuestClusterData[] oldSubQuestClusterDatas, SubQuestClusterData[] newSubQuestClusterDatas)
		{
			// Clusters are found by a change in is_open on ids present in both snapshots, not by
			// new ids; a cluster that first appears in this fetch is not recorded here. Any change
			// in the flag counts, whichever direction.
			List<int> newOpenIDsList = new List<int>();
			foreach (var newItem in newSubQuestClusterDatas) {
				foreach (var oldItem in oldSubQuestClusterDatas) {
					if(newItem.id == oldItem.id && newItem.is_open != oldItem.is_open){
						newOpenIDsList.Add(newItem.id);
					}
				}
			}

			if(newOpenIDsList == null || newOpenIDsList.Count == 0){
				return;
			}

			foreach (var id in newOpenIDsList) {
				WorldStrageData.SetNewOpenSubQuestCluster(id);
			}
		}



		//--------------------------------------------------------------
		// サブクエスト難易度データ
		//--------------------------------------------------------------
		private static void SetSubQuestDiffcultyStrageData(SubQuestMasterData[] oldSubQuestDatas, SubQuestMasterData[] newSubQuestDatas)
		{
			int[] newOpenIDs = newSubQuestDatas.Select(item => item.id).Except(oldSubQuestDatas.Select(item => item.id)).ToArray();
			if(newOpenIDs == null || newOpenIDs.Length == 0){
				return;
			}
			var gameDb = ServerDataPool.Instance;
			// チャプターごとにまとめてオープンを行う
			for (var i = 0; i < newOpenIDs.Length; i++ ) {
				// Here the diff covers sub-quest ids directly, and each sub-quest row carries its
				// own difficulty.
				SubQuestMasterData newDetailData = gameDb.GetList(ServerDataPool.eDataType.SubQuestMasterData).Search(newOpenIDs[i].ToString()) as SubQuestMasterData;
				// ノーマルなら適当
				if(newDetailData.difficulty_enum == SubQuestMasterData.eDifficulty.Normal){
					continue;
				}

				// ここに来ているってことはハードかエキスパートなので問答無用で保存する。
				// チャプターないにクエストが一つもない場合は難易度が追加されたと保存する
				SubQuestMasterData[] subQuestList = gameDb.GetList(ServerDataPool.eDataType.SubQuestMasterData).SearchAll("event_quest_cluster_id", newDetailData.event_quest_cluster_id) as SubQuestMasterData[];

				// サブクエストの難易度が追加されているか
				bool isOpened = false;
				// Unlike the story check, this compares against the refreshed list, excluding only
				// the row itself. Two new Hard sub-quests in one cluster therefore see each other,
				// and neither is recorded.
				foreach (var item in subQuestList) {
					if(item.difficulty == newDetailData.difficulty && item.id != newDetailData.id){
						isOpened = true;
						break;
					}
				}
				if(!isOpened){
					WorldStrageData.SetNewOpenSubQuestDifficulty(newDetailData.event_quest_cluster_id, newDetailData.difficulty);
				}
			}
		}
	}
}
