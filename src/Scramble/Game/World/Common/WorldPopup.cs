using System;

using UnityEngine;
using UnityEngine.UI;

using CommonLib.UI.UGUILibrary;
using Scramble.Game.Common;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.World.Common
{
	public class WorldPopup : MonoBehaviour
	{
		//----------------------------------------------------------
		// UGUI参照
		//----------------------------------------------------------
		[SerializeField] private PopupAnim m_popupAnim;
		/// <summary>
		/// Its listener is set again on every Setup call; it closes the popup and then runs any
		/// callback that was given.
		/// </summary>
		[SerializeField] private MenuParts_ButtonSwitch m_closeBtn;
		[SerializeField] private Text m_text;

		//----------------------------------------------------------
		// パラメータ
		//----------------------------------------------------------
		[SerializeField, Multiline(3)] private string m_worldStr = "新たなワールドが追加されました。\n\n「{0}」";
		/// <summary>
		/// These templates are serialized, so values set in the inspector take the place of the
		/// defaults written here.
		/// </summary>
		[SerializeField, Multiline(3)] private string m_areaStr = "新たなエリアが追加されました。\n\n「{0}」";
		[SerializeField, Multiline(3)] private string m_chapterStr = "このエリアに新章が追加されました。\n\n{0}「{1}」";
		[SerializeField, Multiline(3)] private string m_questStr = "この章に新たなクエストが追加されました。\n\n{0}「{1}」";
		[SerializeField, Multiline(3)] private string m_difficultyStr = "難易度{0}がアンロックされました。";
		[SerializeField] private string m_hardStr = "ハード";

		[SerializeField] private string m_extra = "エクストラ";

		[SerializeField, Multiline(3)] private string m_expertUpdateStr = "難易度エクストラは、\n今後のアップデートで追加予定です。";
		[SerializeField, Multiline(3)] private string m_questUpdateStr = "{0}以降のシナリオは、\n今後のアップデートで追加予定です。";

		//----------------------------------------------------------
		// ワールド開放更新待ち
		//----------------------------------------------------------
		public enum eUpdateWait
		{
			/// <summary>
			/// Selects which master table Setup_QuestUpdate reads the name from.
			/// </summary>
			World = 0,
			Area,
			Chapter,
			Quest,
		}

		//----------------------------
		// PopupManagerでつかうよん
		//----------------------------
		private static WorldPopup m_instance;
		/// <summary>
		/// Null until an instance has run Awake, and null again after that instance is destroyed.
		/// </summary>
		public static WorldPopup Instance
		{ 
			get
			{
				return m_instance; 
			}
		} 

		//-------------------------------------------------------------
		// ポップアップ展開
		//-------------------------------------------------------------
		// 自由入力版
		public void Setup(string text, Action closeCB = null)
		{
			m_popupAnim.Open();
			m_text.text = text;
			if (closeCB == null)
			{
				m_closeBtn.SetOnListener(() => m_popupAnim.Close());
			}
			else
			{
				// The popup is closed before the caller's callback runs.
				m_closeBtn.SetOnListener(() =>
				{
					m_popupAnim.Close();
					closeCB();
				});
			}
		}


		//---------------------------
		// ワールド情報段
		//---------------------------
		public void Setup_World(int worldId, Action closeCB= null)
		{
			var gameDB = ServerDataPool.Instance;
			// Search takes the id as a string, and the returned row is cast to the matching master
			// type.
			var worldData = gameDB.GetList(ServerDataPool.eDataType.WorldMasterData).Search(worldId.ToString()) as WorldMasterData;
			string text = string.Format(m_worldStr, worldData.name);

			Setup(text, closeCB);
		}

		//---------------------------
		// エリア情報
		//---------------------------
		public void Setup_Area(int areaId, Action closeCB= null)
		{
			var gameDB = ServerDataPool.Instance;
			var areaData = gameDB.GetList(ServerDataPool.eDataType.AreaMasterData).Search(areaId.ToString()) as AreaMasterData;
			string text = string.Format(m_areaStr, areaData.name);

			Setup(text, closeCB);
		}

		//---------------------------
		// チャプター情報
		//---------------------------
		public void Setup_Chapter(int chapterId, Action closeCB= null)
		{
			var gameDB = ServerDataPool.Instance;
			var chapterData = gameDB.GetList(ServerDataPool.eDataType.ChapterMasterData).Search(chapterId.ToString()) as ChapterMasterData;
			// m_chapterStr takes the chapter's order text in {0} and its name in {1}.
			string text = string.Format(m_chapterStr, chapterData.order_text_disp, chapterData.name);

			Setup(text, closeCB);
		}




		//---------------------------
		// クエスト情報
		//---------------------------
		public void Setup_StoryQuest(int questId, Action closeCB= null)
		{
			var gameDB = ServerDataPool.Instance;
			var questData = gameDB.GetList(ServerDataPool.eDataType.QuestMasterData).Search(questId.ToString()) as QuestMasterData;
			// m_questStr likewise takes the quest's order text in {0} and its name in {1}.
			string text = string.Format(m_questStr, questData.order_text_disp, questData.name);

			Setup(text, closeCB);
		}
		public void Setup_StoryQuestDifficulty(int chapterId, QuestDetailMasterData.eDifficulty difficulty, Action closeCB= null)
		{
			var gameDB = ServerDataPool.Instance;
			var chapterData = gameDB.GetList(ServerDataPool.eDataType.ChapterMasterData).Search(chapterId.ToString()) as ChapterMasterData;
			string text = string.Empty;

			if(difficulty == QuestDetailMasterData.eDifficulty.Hard){
				// The difficulty label fills {0}; the chapter name is passed second for {1}.
				text = string.Format(m_difficultyStr, m_hardStr, chapterData.name);
			}
			else if(difficulty == QuestDetailMasterData.eDifficulty.Extra){
				text = string.Format(m_difficultyStr, m_extra, chapterData.name);
			}
			else{
				// Any other difficulty, such as Normal, shows no popup, and the callback is never
				// invoked.
				return;
			}

			Setup(text, closeCB);
		}
		public void Setup_SubQuestDifficulty(int clusterId, SubQuestMasterData.eDifficulty difficulty, Action closeCB= null)
		{
			// Sub-quest clusters take the place of chapters here; the cluster name fills {1}.
			var chapterData = SubQuestClusterData.GetWithId(clusterId);
			string text = string.Empty;

			if(difficulty == SubQuestMasterData.eDifficulty.Hard){
				text = string.Format(m_difficultyStr, m_hardStr, chapterData.name);
			}
			else if(difficulty == SubQuestMasterData.eDifficulty.Extra){
				text = string.Format(m_difficultyStr, m_extra, chapterData.name);
			}
			else{
				// As with story quests, only Hard and Extra produce a message.
				return;
			}

			Setup(text, closeCB);
		}



		//---------------------
		// 更新待ちポップアップ
		//---------------------
		public void Setup_ExtraUpdate()
		{
			// No callback is passed, so closing only hides the popup.
			Setup(m_expertUpdateStr);
		}

		public void Setup_QuestUpdate(int id, eUpdateWait updateWait)
		{
			string name = string.Empty;
			// An unmatched value leaves name empty, so the template is formatted with an empty
			// string.
			switch(updateWait){
			case eUpdateWait.World:
				var worldData = WorldMasterData.GetWithId(id);
				name = worldData.name;
				break;
			case eUpdateWait.Area:
				var areaData = AreaMasterData.GetWithId(id);
				name = areaData.name;
				break;
			case eUpdateWait.Chapter:
				var chaperData = ChapterMasterData.GetWithId(id);
				name = chaperData.name;
				break;
			case eUpdateWait.Quest:
				var questData = QuestMasterData.GetWithId(id);
				name = questData.name;
				break;
			}

			string text = string.Format(m_questUpdateStr, name);

			Setup(text);
		}
		//-------------------------------------------------------------------

		private void Awake() 
		{
			// A second copy reports through SingletonError and leaves the first instance
			// registered.
			if(m_instance!=null){
				SingletonError.MultipleError(this, true);
				return;
			}
			m_instance=this;
			// The instance is registered before the object is deactivated, so Instance is
			// available even while the popup object is inactive.
			this.gameObject.SetActive (false);
		}

		private void OnDestroy() 
		{
			// This check keeps a destroyed duplicate from clearing the registered instance.
			if(m_instance==this) m_instance=null;
		}
	}
}
