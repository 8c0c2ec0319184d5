/*
 * Sets up the deck-selection screen for either an event quest or a sub quest, choosing between
 * them by whether the battle mode string equals "eventQuest". OnSetArg copies the quest master
 * records and the battle mode out of the scene arguments. OnInit then uses them to build the
 * header text, tip id and fixed-lord id stored in m_questData. GoToNext reads m_questData and the
 * selected deck to start the quest on the server, optionally asks whether to skip the story of a
 * cleared quest, and then moves to event matching, the scenario scene or straight into battle.
 */
using Norberex.BaseSystem.Scene;
using Scramble;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Game.SelectDeck;
using Scramble.InGame.Util;
using Scramble.Lib.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Scramble.Game.World.Deck
{
public class SceneRoot_EventQuestDeck : AbstractSceneRootDeck
{
	public override AbstractSceneRootDeck.eDeckType questType
	{
		get
		{
			return AbstractSceneRootDeck.eDeckType.SingleQuest;
		}
	}

	/// <summary>
	/// Battle mode taken from the incoming arguments; IsEventQuest decides event versus sub quest
	/// from it, and it is passed back on return and forward into battle.
	/// </summary>
	private string m_btlMode;

	private SubQuestMasterData m_subQuestData;

	private SubQuestDetailMasterData m_subQuestDetailData;

	private EventQuestMasterData m_eventQuestData;

	private EventQuestDetailMasterData m_eventQuestDetailData;

	/// <summary>
	/// Every key is optional: a missing key leaves its field untouched, while a present value of
	/// the wrong type makes the cast throw.
	/// </summary>
	protected override void OnSetArg(Dictionary<string, object> arg)
	{
		base.OnSetArg(arg);
		object obj = null;
		if (arg.TryGetValue("subQuestData", out obj))
		{
			this.m_subQuestData = (SubQuestMasterData)obj;
		}
		if (arg.TryGetValue("subQuestDetailData", out obj))
		{
			this.m_subQuestDetailData = (SubQuestDetailMasterData)obj;
		}
		if (arg.TryGetValue("eventQuestData", out obj))
		{
			this.m_eventQuestData = (EventQuestMasterData)obj;
		}
		if (arg.TryGetValue("eventQuestDetailData", out obj))
		{
			this.m_eventQuestDetailData = (EventQuestDetailMasterData)obj;
		}
		if (arg.TryGetValue("btlMode", out obj))
		{
			this.m_btlMode = (string)obj;
		}
	}

	protected override void OnInit()
	{
		Menu_Header.Instance.SetActive(true, true);
		Menu_Footer.Instance.SetCurrentButton(Menu_Footer.eButton.MAX);
		if (this.IsEventQuest())
		{
			// The cluster is looked up by its id as a string key; its name becomes the second
			// header line.
			EventQuestClusterData eventQuestClusterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.EventQuestClusterData).Search(this.m_eventQuestData.event_quest_cluster_id.ToString()) as EventQuestClusterData;
			QuestDetailDataText.Value[] values = new QuestDetailDataText.Value[]
			{
				new QuestDetailDataText.Value("イベントクエスト"),
				new QuestDetailDataText.Value(eventQuestClusterData.name),
				new QuestDetailDataText.Value(this.m_eventQuestData.name)
			};
			int tipId = this.m_eventQuestDetailData.tip_id;
			// A tip id of 0 is stored as -1, so tip_id 0 becomes -1 while tip_id 12 stays 12.
			tipId = ((tipId != 0) ? tipId : -1);
			// Event quests store no fixed lord; the lord check in GoToNext only runs for sub
			// quests.
			int fixedLordId = -1;
			this.m_questData = new AbstractSceneRootDeck.QuestData(values, fixedLordId, tipId);
		}
		else
		{
			SubQuestClusterData subQuestClusterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.SubQuestClusterData).Search(this.m_subQuestData.event_quest_cluster_id.ToString()) as SubQuestClusterData;
			QuestDetailDataText.Value[] values = new QuestDetailDataText.Value[]
			{
				new QuestDetailDataText.Value("サブクエスト"),
				new QuestDetailDataText.Value(subQuestClusterData.name),
				new QuestDetailDataText.Value(this.m_subQuestData.name)
			};
			int tipId = this.m_subQuestDetailData.tip_id;
			tipId = ((tipId != 0) ? tipId : -1);
			// Sub quests take the fixed lord from their cluster, and GoToNext compares it with the
			// lord of the selected deck.
			this.m_questData = new AbstractSceneRootDeck.QuestData(values, subQuestClusterData.fixed_lord_id, tipId);
		}
		base.OnInit();
	}

	protected override void GoToBack()
	{
		// Writes the battle mode under shortCutTarget in the reused argument dictionary before
		// changing to World/Top.
		this.m_arg["shortCutTarget"] = this.m_btlMode;
		SceneChanger.Instance.Change("World/Top", this.m_arg);
	}

	protected override IEnumerator GoToNext()
	{
		int deckIndex = this.m_selectDeck.deckId;
		// A fixed lord of -1 places no restriction on the deck. Otherwise the deck's lord must
		// match, so fixedLordId 5 with deck lord 3 shows the caution dialog, whose button leads to
		// OnClickDeck, and nothing is started.
		if (!this.IsEventQuest() && this.m_questData.fixedLordId != -1 && this.m_questData.fixedLordId != this.m_selectDeck.lordId)
		{
			string message = string.Format("本クエストは{0}専用です。\n出撃デッキのロードに{0}を選択してください。", this.m_selectDeck.fixedLordName);
			ScrambleDialogUtil.ShowCautionDialog("CAUTION", message, "出撃編成へ", "戻る", new Action(this.OnClickDeck));
		}
		else
		{
			BattleUserData battleData = null;
			string scenario_name = string.Empty;
			bool isClear = false;
			bool isExistScenario = false;
			// Random generation is started before the server start call and before the battle data
			// is built.
			InGameRand.StartRandAuto();
			if (this.IsEventQuest())
			{
				yield return Apis.Api_EventQuestStart(this.m_eventQuestData.id, deckIndex, 0, 0);
				battleData = this.GetBattleData(this.m_eventQuestData.id, this.m_eventQuestDetailData.id);
				scenario_name = this.m_eventQuestData.scenario_name;
				UserEventQuestDetailData userEventData = UserEventQuestDetailData.GetWithQuestId(this.m_eventQuestData.id);
				EventQuestMasterData masterEventData = EventQuestMasterData.GetWithId(this.m_eventQuestData.id);
				// The quest counts as cleared only when a user record exists and its status is not
				// 1; a missing record counts as not cleared.
				isClear = (userEventData != null && userEventData.status != 1);
				// A scenario exists if the master record has either a prologue or an epilogue
				// name.
				isExistScenario = (!string.IsNullOrEmpty(masterEventData.scenario_name) || !string.IsNullOrEmpty(masterEventData.epilogue_name));
			}
			else
			{
				yield return Apis.Api_SubQuestStart(this.m_subQuestData.id, deckIndex, 0, 0);
				battleData = this.GetBattleData(this.m_subQuestData.id, this.m_subQuestDetailData.id);
				scenario_name = this.m_subQuestData.scenario_name;
				UserSubQuestDetailData userSubData = UserSubQuestDetailData.GetWithQuestId(this.m_subQuestData.id);
				SubQuestMasterData masterSubData = SubQuestMasterData.GetWithId(this.m_subQuestData.id);
				isClear = (userSubData != null && userSubData.status != 1);
				isExistScenario = (!string.IsNullOrEmpty(masterSubData.scenario_name) || !string.IsNullOrEmpty(masterSubData.epilogue_name));
			}
			Dictionary<string, object> sceneArg = new Dictionary<string, object>(2);
			sceneArg.Add("battleUserData", battleData);
			sceneArg.Add("btlMode", this.m_btlMode);
			sceneArg.Add("deck", this.m_selectDeck.deckId);
			bool dispScenario = isExistScenario;
			// The prompt appears only for cleared quests that have a scenario. The coroutine
			// yields each frame until the callback sets isClose; button index 0 keeps the scenario
			// and any other index skips it.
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
			if (this.IsEventQuest())
			{
				EventQuestStartData data = EventQuestStartData.GetData();
				// Matching event quests go to the matching scene with their own argument set and
				// end the coroutine here, before the battle data is added to the pool.
				if (data.is_matching)
				{
					Dictionary<string, object> arg = new Dictionary<string, object>(4);
					arg.Add("dispScenario", dispScenario);
					arg.Add("eventQuestId", this.m_eventQuestData.id);
					arg.Add("battleUserData", battleData);
					arg.Add("deck", this.m_selectDeck.deckId);
					SceneChanger.Instance.Change("World/EventMatching", arg);
					yield break;
				}
			}
			sceneArg.Add("dispScenario", dispScenario);
			ServerDataPool.Instance.AddData(battleData);
			// Battle starts directly when the scenario is skipped or no prologue name exists, for
			// example a quest with only an epilogue. Otherwise the scenario scene loads with
			// InGame named as the scene that follows.
			if (!dispScenario || string.IsNullOrEmpty(scenario_name))
			{
				SceneChanger.Instance.Change("InGame", sceneArg);
				if (this.IsEventQuest())
				{
					Menu_NowLoading.Instance.Setup_Tips(TipsMasterData.TipsArea.BeforeQuest, TipsMasterData.TipsConditionType.EventQuest, this.m_eventQuestDetailData.id);
				}
				else
				{
					Menu_NowLoading.Instance.Setup_Tips(TipsMasterData.TipsArea.BeforeQuest, TipsMasterData.TipsConditionType.SubQuest, this.m_subQuestDetailData.id);
				}
			}
			else
			{
				sceneArg.Add("scene", "InGame");
				sceneArg.Add("filename", scenario_name);
				SceneChanger.Instance.Change("ScenarioUtage", sceneArg);
				Menu_NowLoading.Instance.Setup_NowLoading();
			}
		}
		yield break;
	}

	private bool IsEventQuest()
	{
		// Plain string comparison, so any other value, including null, is treated as a sub quest.
		return this.m_btlMode == "eventQuest";
	}

}
}
