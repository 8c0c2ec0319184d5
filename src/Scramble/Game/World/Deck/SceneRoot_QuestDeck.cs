/*
 * Deck-selection screen for a main story quest. The chosen world, area, chapter and quest numbers
 * are read straight from the scene argument dictionary. OnSetArg stores the quest and detail
 * master records, and OnInit finds the user's progress record and builds the header text and tip
 * into m_questData. GoToNext starts the quest on the server, builds the battle arguments, offers a
 * skip prompt for cleared quests, and chooses between the scenario scene and battle; the story is
 * offered only on normal difficulty.
 */
using Norberex.BaseSystem.Scene;
using Scramble;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Game.SelectDeck;
using Scramble.InGame.Util;
using Scramble.Lib.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Scramble.Game.World.Deck
{
public class SceneRoot_QuestDeck : AbstractSceneRootDeck
{
	public override AbstractSceneRootDeck.eDeckType questType
	{
		get
		{
			return AbstractSceneRootDeck.eDeckType.SingleQuest;
		}
	}

	/// <summary>
	/// Read from m_arg on each access; the getter throws if the key is missing, and unboxing needs
	/// the stored value to be an int.
	/// </summary>
	private int m_lastSelectWorldNo
	{
		get
		{
			return (int)this.m_arg["selectWorldNo"];
		}
	}

	private int m_lastSelectAreaNo
	{
		get
		{
			return (int)this.m_arg["selectAreaNo"];
		}
	}

	private int m_lastSelectChapterNo
	{
		get
		{
			return (int)this.m_arg["selectChapterNo"];
		}
	}

	private int m_lastSelectQuestNo
	{
		get
		{
			return (int)this.m_arg["selectQuestNo"];
		}
	}

	private QuestMasterData m_lastSelectQuestData;

	private QuestDetailMasterData m_lastSelectQuestDetailData;

	private UserQuestDetailData m_userQuestDetailData;

	protected override void OnSetArg(Dictionary<string, object> arg)
	{
		base.OnSetArg(arg);
		object obj = null;
		if (arg.TryGetValue("questData", out obj))
		{
			this.m_lastSelectQuestData = (QuestMasterData)obj;
		}
		if (arg.TryGetValue("questDetailData", out obj))
		{
			this.m_lastSelectQuestDetailData = (QuestDetailMasterData)obj;
		}
	}

	protected override void OnInit()
	{
		Menu_Header.Instance.SetActive(true, true);
		Menu_Footer.Instance.SetCurrentButton(Menu_Footer.eButton.MAX);
		// Finds the user's record by detail id; a null result means no record, which GoToNext
		// treats as not cleared.
		this.m_userQuestDetailData = (ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserQuestDetailData).Search("quest_detail_id", this.m_lastSelectQuestDetailData.id) as UserQuestDetailData);
		ChapterMasterData chapterMasterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ChapterMasterData).Search(this.m_lastSelectQuestData.chapter_id.ToString()) as ChapterMasterData;
		QuestDetailDataText.Value[] values = new QuestDetailDataText.Value[]
		{
			new QuestDetailDataText.Value(chapterMasterData.name),
			new QuestDetailDataText.Value(this.m_lastSelectQuestData.order_text),
			new QuestDetailDataText.Value(this.m_lastSelectQuestData.name)
		};
		int tipId = this.m_lastSelectQuestDetailData.tip_id;
		// A tip id of 0 is stored as -1, so tip_id 0 becomes -1 while tip_id 7 stays 7.
		tipId = ((tipId != 0) ? tipId : -1);
		// Story quests have no fixed lord.
		int fixedLordId = -1;
		this.m_questData = new AbstractSceneRootDeck.QuestData(values, fixedLordId, tipId);
		base.OnInit();
	}

	protected override void GoToBack()
	{
		// Adds storyQuest as the shortcut target to the existing arguments before returning to
		// World/Top.
		this.m_arg.Add("shortCutTarget", "storyQuest");
		SceneChanger.Instance.Change("World/Top", this.m_arg);
	}

	protected override IEnumerator GoToNext()
	{
		// The server start call, which sends the selected deck id, finishes before the battle data
		// is built.
		yield return Apis.Api_QuestStart(this.m_lastSelectQuestDetailData.id, this.m_selectDeck.deckId, 0);
		Dictionary<string, object> sceneArg = new Dictionary<string, object>(7);
		InGameRand.StartRandAuto();
		BattleUserData battleData = this.GetBattleData(this.m_lastSelectQuestData.id, this.m_lastSelectQuestDetailData.id);
		sceneArg.Add("battleUserData", battleData);
		sceneArg.Add("worldId", this.m_lastSelectWorldNo);
		sceneArg.Add("areaId", this.m_lastSelectAreaNo);
		sceneArg.Add("chapterId", this.m_lastSelectChapterNo);
		sceneArg.Add("btlMode", "storyQuest");
		ServerDataPool.Instance.AddData(battleData);
		// A status of 1 counts as not cleared, and so does a missing record.
		bool isClear = this.m_userQuestDetailData != null && this.m_userQuestDetailData.status != 1;
		// Only normal difficulty shows the story, so replays on other difficulties never ask
		// about skipping.
		bool isNormal = this.m_lastSelectQuestDetailData.difficulty_enum == QuestDetailMasterData.eDifficulty.Normal;
		bool isExistScenario = !string.IsNullOrEmpty(this.m_lastSelectQuestData.scenario_name_reference) || !string.IsNullOrEmpty(this.m_lastSelectQuestData.epilogue_name_reference);
		// A normal quest with only an epilogue name still gets dispScenario true and can show the
		// skip prompt, yet the routing check below sends it straight to battle because its
		// prologue name is empty.
		bool dispScenario = isExistScenario && isNormal;
		// The loop yields once a frame until the dialog callback runs; button index 0 keeps the
		// scenario and any other index skips it.
		if (isClear && dispScenario)
		{
			bool isClose = false;
			Menu_CommonDialog dlg = Menu_CommonDialog.CreateInstance.Setup_YesNo("シナリオをスキップしますか？", delegate(int no, AbstractDialog obj)
			{
				dispScenario = (no == 0);
				isClose = true;
			}, TextAnchor.MiddleCenter, string.Empty) as Menu_CommonDialog;
			dlg.SetTitle("スキップ確認");
			while (!isClose)
			{
				yield return null;
			}
			dlg.CloseSelf();
		}
		Menu_NowLoading.Instance.Setup_Connecting();
		sceneArg.Add("dispScenario", dispScenario);
		// Battle loads directly with before-quest tips. Otherwise the scenario scene loads with
		// InGame named as the scene that follows.
		if (!dispScenario || string.IsNullOrEmpty(this.m_lastSelectQuestData.scenario_name_reference))
		{
			SceneChanger.Instance.Change("InGame", sceneArg);
			Menu_NowLoading.Instance.Setup_Tips(TipsMasterData.TipsArea.BeforeQuest, TipsMasterData.TipsConditionType.MainQuest, this.m_lastSelectQuestDetailData.id);
		}
		else
		{
			sceneArg.Add("scene", "InGame");
			sceneArg.Add("filename", this.m_lastSelectQuestData.scenario_name_reference);
			SceneChanger.Instance.Change("ScenarioUtage", sceneArg);
			Menu_NowLoading.Instance.Setup_NowLoading();
		}
		yield break;
	}
}
}
