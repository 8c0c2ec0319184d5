/*
 * Sets up global state before a battle and finishes on its first update, moving to
 * InGameStateLoad. It names the debug log after the Photon room or the battle mode, hides menus
 * and clears scene memory. It stores the online and tag-match flags, picks the device connection
 * type and enables quest abilities offline. Finally it maps the tap-to-summon option, creates the
 * controller members and lowers Photon logging to errors only.
 */
using UnityEngine;

using Scramble.InGame;

using Scramble.Game.Sound;

using Scramble.Lib.Photon;
using Scramble.InGame.Model;

namespace Scramble.InGame.Controller
{
	//============================================================
	// スタート
	//============================================================
	public class InGameStateInitialize : InGameStateBase
	{
		float m_waitingLimit;
		float m_sendReadyTimer;

		/// @brief コンストラクタ
		public InGameStateInitialize()
		{

		}

		public override void StateInitialize(InGameController igc)
		{
			// ルーム名をセットする
			if (PhotonNetwork.room != null)
			{
				InGameDebugLog.Initialize(PhotonNetwork.room.name);
			}
			else
			{
				InGameDebugLog.Initialize(igc.scene.GetBattleModeString());
			}

			// ヘッダ・フッタ非表示
			Menu_Header.Instance.SetActive(false, false);
			Menu_Footer.Instance.SetActive(false, TickerNameList.TickerArea.NONE, true);
			TapEffectManager.Invisible();

			igc.scene.CleanMemoryScene();

			// オンラインモード保存
			Utility.SetOnlineMode(igc.scene.IsBattleModeOnline());

			if (igc.IsEnableSyncBattle())
			{
				// デバイス（接続タイプ）設定
				Utility.SetupMyDeviceConnectionType();
			}
			else
			{
				Utility.SetupMyDeviceConnectionTypeSingle();
			}
			// Tag match is switched off here, so the tag-mode checks in later states read false
			// unless it is set again.
			Utility.SetTagMatchMode(false);

			// オンライン以外はクエスト・アビリティ有効
			if ( !Utility.IsOnlineBattleMode())
			{
				igc.isActiveQuestAbility = true;
			}

			// 召喚オプション設定
			if (OptionSettings.Data.m_tapToSummon)
			{
				igc.summonOption = SummonOption.DRAG_AND_TAP;
			}
			else
			{
				igc.summonOption = SummonOption.DRAG_ONLY;
			}

			igc.CreateMembers();

			// ログレベル
			PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;
            InGameDebug.Instance.boardGameSpeed = 1f;
        }

		public override void StateUpdate(InGameController igc)
		{
			m_stateFinish = true;
		}

		public override void StateTerminate(InGameController igc)
		{
			// 時間無制限を解除する
            InGameDebug.Instance.unlimitedTime = false;
		}

		public override InGameStateBase GetNextState(InGameController igc)
		{
			return new InGameStateLoad();
		}


	}
} // ns Scramble.InGame.Controller
