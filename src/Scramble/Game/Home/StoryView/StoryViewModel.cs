/*
 * Builds the flat list of story items the view browses. It holds a world root and cleared main and
 * event quests, each with scenario and epilogue entries. It also holds the chapters, event
 * clusters and areas that have at least one such child. Items are linked only through parentId and
 * hierarchy, and current selects which children GetList returns. New flags come from scenario
 * names stored locally by StoryViewStrageData, and a container is new when any of its children is.
 * Event clusters hang under a synthetic area whose id is dummyEventAreaId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scramble.Lib.Util;
using Scramble.Game.Master;
using UnityEngine.UI;
using Scramble.Game.LocalSetting;
using Scramble.Lib.Api;
using Scramble.Lib;

namespace Scramble.Game.Home.StoryView {
	/// <summary>
	/// ストーリービューのモデルつかいなさい
	/// </summary>
	public class StoryViewModel{

		/// <summary>
		/// The numeric values matter. GetParentData subtracts one to find the parent level, and the
		/// controller adds one to find the child level.
		/// </summary>
		public enum StoryHierarchy{
			World	= 0,
			Area	= 1,
			Chapter	= 2,
			Quest	= 3,
		}

		public struct Data{

			public enum Type{
				World		= 0,
				Area		= 1,
				Chapter		= 2,
				Quest		= 3,
				/// <summary>
				/// Event clusters share the Chapter level and event quests share the Quest level,
				/// so type separates them where their ids collide.
				/// </summary>
				EventCluster	= 4,
				EventQuest	= 5,
			}

			public int			id;
			public Type			type;
			public string		title;
			public int			parentId;
			public StoryHierarchy hierarchy;
			public string		scenarioName;
			public bool			isNew;

			public Data(WorldMasterData world){
				this.id				= world.id;
				this.type			= Type.World;
				this.parentId		= 0;
				this.title			= string.Empty;
				this.hierarchy		= StoryHierarchy.World;
				this.isNew			= false;
				this.scenarioName	= string.Empty;
			}

			public Data(AreaMasterData area, bool unChecked = false){
				this.id				= area.id;
				this.type			= Type.Area;
				this.parentId		= area.world_id;
				this.title			= string.Format ("第{0}部　{1}", area.order_text_disp, area.name);
				this.hierarchy		= StoryHierarchy.Area;
				this.isNew			= unChecked;
				this.scenarioName	= string.Empty;
			}
			public Data(ChapterMasterData chapter, bool unChecked = false){
				this.id				= chapter.id;
				this.type			= Type.Chapter;
				this.parentId		= chapter.area_id;
				this.title			= chapter.name;
				this.hierarchy		= StoryHierarchy.Chapter;
				this.isNew			= unChecked;
				this.scenarioName	= string.Empty;
			}
			public Data(QuestMasterData quest, bool unChecked = false, bool isEpilogue = false){
				this.id				= quest.id;
				this.type			= Type.Quest;
				this.parentId		= quest.chapter_id;
				this.hierarchy		= StoryHierarchy.Quest;
				this.isNew			= unChecked;
				if (isEpilogue) {
					this.scenarioName	= quest.epilogue_name_reference;
					this.title			= string.Format ("{0}　{1}　{2}", quest.order_text_disp, quest.name, "エピローグ");
				} else {
					this.scenarioName	= quest.scenario_name_reference;
					this.title			= string.Format ("{0}　{1}", quest.order_text_disp, quest.name);
				}
			}

			public Data(EventQuestClusterData quest, bool unChecked = false){
				this.id				= quest.id;
				this.type			= Type.EventCluster;
				// Event clusters have no area in master data. UpdateData adds a synthetic area
				// with this id when any cluster item is present.
				this.parentId		= StoryViewModel.dummyEventAreaId;
				this.title			= quest.name;
				this.hierarchy		= StoryHierarchy.Chapter;
				this.isNew			= unChecked;
				this.scenarioName	= string.Empty;
			}
			public Data(EventQuestMasterData quest, bool unChecked = false, bool isEpilogue = false){
				this.id				= quest.id;
				this.type			= Type.EventQuest;
				this.parentId		= quest.event_quest_cluster_id;
				this.hierarchy		= StoryHierarchy.Quest;
				this.isNew			= unChecked;
				if (isEpilogue) {
					this.scenarioName	= quest.epilogue_name;
					this.title			= string.Format ("{0}　{1}", quest.name, "エピローグ");
				} else {
					this.scenarioName	= quest.scenario_name;
					this.title			= quest.name;
				}
			}

		}

		/// <summary>
		/// Sorted by id after each UpdateData. Items on different levels may share an id, so
		/// lookups also match hierarchy or type.
		/// </summary>
		private List<Data>	datas;


		public int firstId { get; private set; }
		public int currentId{
			get { return current.id; }
		}
		public Data	current { get; private set; }

		public static readonly int dummyEventAreaId = 9999;

		public StoryViewModel(){
			datas	= new List<Data> ();
			UpdateData ();
		}

		/// <summary>
		/// Throws if no chapter-level item has the id. The id is the shortcut's, a quest's parent, so
		/// only chapters and event clusters are matched; one of each sharing the id gives the chapter.
		/// </summary>
		private Data GetData(int id){
			
			return datas
				.Where (item => item.id == id && item.hierarchy == StoryHierarchy.Chapter)
				.First ();
		}

		private Data GetParentData(Data child){
			// The parent level is one less, so a Quest item (3) looks among Chapter items (2). The
			// two type filters keep a quest from resolving to an event cluster with the same id,
			// and the reverse. First throws if no parent exists.
			var parentHierarchy = (StoryHierarchy)((int)child.hierarchy - 1);
			return datas
				.Where (item => item.id == child.parentId && item.hierarchy == parentHierarchy)
				.Where (item => child.type != Data.Type.Quest || item.type == Data.Type.Chapter)
				.Where (item => child.type != Data.Type.EventQuest || item.type == Data.Type.EventCluster)
				.First ();
		}

		/// <summary>
		/// Returns true once any user record for any of the quest's detail rows has a status other
		/// than 1. Null records are skipped, and no rows at all gives false.
		/// </summary>
		private bool GetIsClear(QuestMasterData data){
			
			var questDetails	= ServerDataPool.Instance.GetList(ServerDataPool.eDataType.QuestDetailMasterData).SearchAll ("quest_id", data.id) as QuestDetailMasterData[];

			foreach (var questDetail in questDetails) {
				var detaielDatas	= 	ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserQuestDetailData).SearchAll ("quest_detail_id", questDetail.id) as UserQuestDetailData[];

				foreach (var detaiel in detaielDatas) {
					if (detaiel == null) {
						continue;
					}
					if (detaiel.status != 1) {
						return true;
					}
				}
			}
			return false;
		}
		private bool GetIsClear(EventQuestMasterData data){
			// Same test for an event quest. Its details are found by matching
			// event_quest_detail_id, as a string, against the id column.
			var evQuestDetailDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.EventQuestDetailMasterData).SearchAll ("id", data.event_quest_detail_id.ToString ()) as EventQuestDetailMasterData[];

			foreach (var evQuestDetailData in evQuestDetailDatas) {
				var detaielDatas	= 	ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserEventQuestDetailData).SearchAll ("event_quest_id", evQuestDetailData.id) as UserEventQuestDetailData[];

				foreach (var detaiel in detaielDatas) {
					if (detaiel == null) {
						continue;
					}
					if (detaiel.status != 1) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A currentId of -1 lists every item of the level regardless of parent. Quests are listed
		/// only under a chapter and event quests only under an event cluster, which may share an id.
		/// </summary>
		public List<Data> GetList(StoryHierarchy hierarchy){
			return datas
				.Where (item => item.hierarchy == hierarchy)
				.Where (item => currentId == -1 ? true : item.parentId == currentId)
				.Where (item => item.type != Data.Type.Quest || current.type == Data.Type.Chapter)
				.Where (item => item.type != Data.Type.EventQuest || current.type == Data.Type.EventCluster)
				.ToList ();
		}

		public void BackCurrent(){

			// Stops at the world root, which has no parent. An empty list also leaves current
			// unchanged.
			if (datas.Count == 0) {
				return;
			}
			if (current.hierarchy == StoryHierarchy.World) {
				return;
			}

			current = GetParentData (current);
		}

		public void SetCurrent(Data data){
			current = data;
		}

		public void SetCurrent(int id){
			current	=  GetData (id);
		}

		/// <summary>
		/// 現在階層の情報を確認済みにする
		/// </summary>
		public void UpdateChecked(){
			// Uses the quest list under the current item, so a chapter or event cluster must be
			// current. The stored names only affect isNew after the next UpdateData.
			var viewDatas = GetList (StoryHierarchy.Quest);
			var names	= viewDatas
				.Select (item => item.scenarioName);

			StoryViewStrageData.AddCheckedScenarioNames (names.ToArray ());
		}

		/// <summary>
		/// ローカルディスクデータからリストを更新する
		/// </summary>
		public void UpdateData(){

			// キャッシュクリアしろやこら
			datas.Clear ();

			// Only the first world row is used. It becomes the root and also resets current, so
			// any selection is lost on reload.
			var world	= ServerDataPool.Instance.GetList(ServerDataPool.eDataType.WorldMasterData).GetAtIdx (0) as WorldMasterData;
			var areas	= ServerDataPool.Instance.GetList(ServerDataPool.eDataType.AreaMasterData).GetDataAll<AreaMasterData> ();
			var chapters	= ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ChapterMasterData).GetDataAll<ChapterMasterData> ();
			var quests	= ServerDataPool.Instance.GetList(ServerDataPool.eDataType.QuestMasterData).GetDataAll<QuestMasterData> ();
			var evClusters	= ServerDataPool.Instance.GetList(ServerDataPool.eDataType.EventQuestClusterData).GetDataAll<EventQuestClusterData> ();
			var evQuests	= ServerDataPool.Instance.GetList(ServerDataPool.eDataType.EventQuestMasterData).GetDataAll<EventQuestMasterData> ();
			var checkedNames = StoryViewStrageData.GetCheckedScenarioNames ();


			firstId = world.id;
			datas.Add (current = new Data (world));
			// Quests are added first because each container is only added once the level below has
			// a child for it. A cleared quest can give two items, a scenario and an epilogue, each
			// with its own new flag. Example: if only the scenario name is checked, the scenario
			// item is not new but the epilogue item is.
			foreach (var quest in quests) {
				if (GetIsClear (quest) == false) {
					continue;
				}
				if (quest.scenario_name_reference != string.Empty) {
					var isNew = checkedNames.Count (item => item == quest.scenario_name_reference) == 0;
					datas.Add (new Data (quest, unChecked: isNew));
				}
				if (quest.epilogue_name_reference != string.Empty) {
					var isNew = checkedNames.Count (item => item == quest.epilogue_name_reference) == 0;
					datas.Add (new Data (quest, unChecked: isNew, isEpilogue: true));
				}
			}
			foreach (var ev in evQuests) {
				if (GetIsClear (ev) == false) {
					continue;
				}
				if (ev.scenario_name != string.Empty) {
					var isNew = checkedNames.Count (item => item == ev.scenario_name) == 0;
					datas.Add (new Data (ev, isNew));
				}
				if (ev.epilogue_name != string.Empty) {
					var isNew = checkedNames.Count (item => item == ev.epilogue_name) == 0;
					datas.Add (new Data (ev, unChecked: isNew, isEpilogue: true));
				}
			}
			// A chapter is kept only when some quest item points at it, and it is new when any
			// such quest is new. The second check skips a chapter id already present at that
			// level.
			foreach (var chapter in chapters) {
				var quest = datas.Where (item => item.parentId == chapter.id && item.type == Data.Type.Quest);
				if (quest.Count () == 0) {
					continue;
				}
				if (datas.Count (item => item.id == chapter.id && item.hierarchy == StoryHierarchy.Chapter) > 0) {
					continue;
				}
				var unChecked = quest.Count (item => item.isNew) > 0;
				datas.Add (new Data (chapter, unChecked: unChecked));
			}
			// Built the same way as chapters, from event quest items.
			foreach (var evCluster in evClusters) {
				var quest = datas.Where (item => item.parentId == evCluster.id && item.type == Data.Type.EventQuest);
				if (quest.Count () == 0) {
					continue;
				}
				if (datas.Count (item => item.id == evCluster.id && item.type == Data.Type.EventCluster) > 0) {
					continue;
				}
				var unChecked = quest.Count (item => item.isNew) > 0;
				datas.Add (new Data (evCluster, unChecked: unChecked));
			}
			// Areas match chapter-level items by parentId. Event clusters point at
			// dummyEventAreaId, which is handled next.
			foreach (var area in areas) {
				var chapter = datas.Where (item => item.parentId == area.id && item.hierarchy == StoryHierarchy.Chapter);
				if (chapter.Count () == 0) {
					continue;
				}
				if (datas.Count (item => item.id == area.id && item.hierarchy == StoryHierarchy.Area) > 0) {
					continue;
				}
				var unChecked = chapter.Count (item => item.isNew) > 0;
				datas.Add (new Data (area, unChecked: unChecked));
			}
			// The synthetic event area appears only when some item uses its id, and it sits under
			// the world root. Its type is never set, so it keeps the enum default, World.
			if (datas.Count (item => item.parentId == dummyEventAreaId) > 0) {
				var d = new Data ();
				d.id = dummyEventAreaId;
				d.title = "イベント";
				d.hierarchy = StoryHierarchy.Area;
				d.parentId = firstId;
				d.isNew = datas.Count (item => item.parentId == dummyEventAreaId && item.isNew) > 0;
				datas.Add (d);
			}

			// This order becomes the button order in every list, since GetList keeps it. The event
			// area, at 9999, sorts after areas with smaller ids.
			datas	= datas
				.OrderBy (item => item.id)
				.ToList ();
		}

	}

	/// <summary>
	/// ストーリードリーンのローカルデータ
	/// </summary>
	public class StoryViewStrageData{
		/// <summary>
		/// Key under which the JSON form of this object is saved in local settings.
		/// </summary>
		public static readonly string key = "StoryView";

		public List<string>	checkedScenarioNames	= new List<string>();

		private static void SetStrageData(StoryViewStrageData data){
			var value	= UnityEngine.JsonUtility.ToJson (data);
			SettingOnStrage.instance.SetValue (key, value);
		}

		private static StoryViewStrageData GetStarageData(){
			var value	= SettingOnStrage.instance.GetValue (key);

			// When nothing has been saved yet, the result is an empty list.
			if(value == null || value == string.Empty){
				return new StoryViewStrageData ();
			}

			return UnityEngine.JsonUtility.FromJson<StoryViewStrageData> (value);
		}

		/// <summary>
			/// 現在までのシナリオデータに見たシナリオ名を追加する
		/// </summary>
		/// <param name="values">Values.</param>
		public static void AddCheckedScenarioNames(string[] values){
			var data	= GetStarageData ();
			foreach (var value in values) {
				// Duplicates are skipped, so repeated visits do not grow the stored list.
				if (data.checkedScenarioNames.Contains (value)) {
					continue;
				}
				data.checkedScenarioNames.Add (value);
			}
			SetStrageData (data);
		}


		/// <summary>
			/// 見たシナリオ名をすべて取得する
		/// </summary>
		/// <returns>The checked scenario names.</returns>
		public static List<string> GetCheckedScenarioNames(){
			// Each call reads and parses the stored JSON again, so changes to the returned list
			// are not saved.
			var data	= GetStarageData ();
			return data.checkedScenarioNames;
		}
	}

}
