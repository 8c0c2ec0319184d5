/*
 * Scene root of the versus screen. OnSetArg keeps the scene arguments, then OnInit reads the
 * battle mode, static deck and AI flag from them, sets up UIVersus and hides the loading screen.
 * When UIVersus raises onComplete, ChangeScene copies the battle arguments into a new dictionary,
 * clears and possibly records guild event battle info, stops the BGM and switches to the "InGame"
 * scene.
 */
using Norberex.BaseSystem;
using Norberex.BaseSystem.Scene;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.SaveData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Battle.VS
{
	public class SceneRoot_VS : AbstractSceneRoot
	{
		[SerializeField]
		private UIVersus m_uiVersus;
		private Dictionary<string, object> m_arg;

		// ----------------------
		// 初期化

		/// <summary>派生クラスの初期化処理から呼び出したい処理を記述します。</summary>
		protected override void OnInit()
		{
			m_uiVersus.onComplete.AddListener(ChangeScene);

			object btlMode = null;
			string battleMode = string.Empty;
			// A missing "btlMode" leaves an empty mode, which hides the versus-only plate parts.
			if (m_arg.TryGetValue("btlMode", out btlMode))
			{
				battleMode = (string)btlMode;
			}

			object staticDeck = null;
			StaticDeckData staticDeckData = null;
			if (m_arg.TryGetValue("staticDeck", out staticDeck))
			{
				staticDeckData = staticDeck as StaticDeckData;
			}

			object isAIBattle;
			if (m_arg.TryGetValue("isAIBattle", out isAIBattle))
			{
				// isAI must be set before Setup, which passes it to the enemy plate.
				m_uiVersus.isAI = (bool)isAIBattle;
			}

			m_uiVersus.Setup(battleMode, staticDeckData);

			Menu_NowLoading.Instance.Deactive(true);
		}

		/// <summary>シーン終了時演出まで完了した時に呼び出したい処理を記述します。</summary>
		/// <returns></returns>
		protected override IEnumerator OnTerm()
		{
			yield break;
		}

		/// <summary>
		/// ScreenManager から Init の前に呼び出される。
		/// </summary>
		protected override void OnSetArg(Dictionary<string, object> arg)
		{
			m_arg = arg;
		}

		public void ChangeScene()
		{
			// Only the listed keys are carried into the battle scene; a missing key is simply left
			// out.
			Dictionary<string, object> arg = new Dictionary<string, object>();
			if (m_arg != null)
			{
				object btlMode;
				if (m_arg.TryGetValue("btlMode", out btlMode))
				{
					arg.Add("btlMode", btlMode);
				}
				object battleId;
				if (m_arg.TryGetValue("battleId", out battleId))
				{
					arg.Add("battleId", battleId);
				}

				object mimicBattleID;
				if (m_arg.TryGetValue("mimicBattleID", out mimicBattleID))
				{
					arg.Add("mimicBattleID", mimicBattleID);
				}
				
				if(m_arg.TryGetValue("isAIBattle", out object isAIBattle))
				{
					arg.Add("isAIBattle", isAIBattle);
				}
				if(m_arg.TryGetValue("battleUserData", out object battleUserData))
				{
					arg.Add("battleUserData", battleUserData);
				}

				// Cleared on every transition, so stored guild event info only describes the
				// battle about to start.
				UserSaveDataUtil.userTempSaveData.guild.ClearPlayerBattleInfo_GuildEvent();
				if (m_arg.TryGetValue("battleType", out object battleType)) {
					arg.Add("battleType", battleType);
					if ((string)battleType == "guildEvent") {
						// Needs "battleId" in the arguments, since battleId is parsed here; the
						// time stamp is the server-synced UTC time.
						UserSaveDataUtil.userTempSaveData.guild.SavePlayedBattleInfo_FromGuildEvent(int.Parse(battleId.ToString()), (long)ServerSyncTimeUtil.GetNowUtcTime_Server());
					}
				}
			}
			Norberex.BaseSystem.Sound.SoundSystem.instance.StopGroup("bgm", true, 2f);
			SceneChanger.Instance.Change("InGame", arg);

			// Pre-battle loading tips are set after the scene change is requested.
			Menu_NowLoading.Instance.Setup_Tips(global::Scramble.Game.Master.TipsMasterData.TipsArea.BeforeBattle, TipsMasterData.TipsConditionType.None, 0);
		}
	}
}
