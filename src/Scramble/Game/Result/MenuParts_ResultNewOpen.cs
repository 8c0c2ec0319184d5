/*
 * Finds content that the finished result newly unlocked and shows it in popups. Check must run
 * first: it resets both id lists, collects new sub-quest clusters from world storage, and for
 * battle results also collects gachas whose open rank equals a changed max arena rank. Setup then
 * calls the end callback at once when both lists are empty; otherwise it runs OpenPopupFlow, which
 * shows each lord panel, one combined sub-quest popup, and one popup per gacha, polling active
 * flags until each one is dismissed. Only the last popup fades out on close, and the gacha button
 * fades out and opens the Gacha scene.
 */
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Scene;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.World.Common;
using Scramble.Lib.Api;
using Scramble.Lib.Device;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Result
{
	public class MenuParts_ResultNewOpen : MonoBehaviour
	{
		// 召喚士情報
		[SerializeField, Multiline(2)]
		private string m_subQuestLordStr		= "【ロード】{0}と\n【サブクエスト】{1}\n\n";
		[SerializeField, Multiline(2)]
		private string m_subQuestLordBottomStr	= "がアンロックされました！";
		// ガチャ情報
		[SerializeField, Multiline(2)]
		private string m_gachaStr				= "新たに{0}が\nアンロックされました！";

		[SerializeField]
		private PopupAnim				m_popupAnim;

		[SerializeField]
		private MenuParts_ResultLordRelease m_lordRelease;

		[SerializeField]
		private MenuParts_ButtonSwitch	m_closeBtn;
		[SerializeField]
		private MenuParts_ButtonSwitch	m_questBtn;
		[SerializeField]
		private MenuParts_ButtonSwitch	m_gachaBtn;
		[SerializeField]
		private Text						m_text;

		/// <summary>
		/// Check fills these lists and OpenPopupFlow reads them. Check replaces both with fresh
		/// lists on every call.
		/// </summary>
		private List<int>				m_newOpenSubQuestList			= new List<int>();
		private List<int>				m_newOpenGachaList				= new List<int>();

		/// <summary>
		/// Set just before each gacha popup opens, so GotoGacha passes the id of the popup whose
		/// button was pressed.
		/// </summary>
		private int						m_nowOpenGachaId				= 0;

		/// <summary>
		/// A null list counts the same as an empty one.
		/// </summary>
		public bool existNewOpen
		{
			get { 
				bool existSubQuest = m_newOpenSubQuestList != null && m_newOpenSubQuestList.Count != 0;
				bool existGacha = m_newOpenGachaList != null && m_newOpenGachaList.Count != 0;
				return existSubQuest || existGacha;
			  }
		}
		
		public void Setup(Action endCallback)
		{
			// When nothing is new, the callback runs synchronously inside Setup and no coroutine
			// starts.
			if (!existNewOpen)
			{
				endCallback();
				return;
			}

			StartCoroutine(OpenPopupFlow(endCallback));
		}

		//--------　新規オープンチェック・表示前データ取得  --------
		public IEnumerator Check(SceneRoot_Result.eResultType resultType)
		{
			//ここで初期化をしないと起動直後の長押しでlist参照時にNullException可能性がある
			m_newOpenSubQuestList			= new List<int>();
			m_newOpenGachaList				= new List<int>();

			// ご褒美ストレージにサブクエストクラスタが毎回追加されるわけじゃないのでここでチェックして
			// listに追加しておく
			// ※シングルプレイした後にオンラインモードに行くとリストが入ったままになってしまうので初期化する
			yield return CheckNewOpenSubQuest();

			// Gacha unlocks are checked only for these two types, because that check reads the
			// battle start and finish data.
			if (resultType == SceneRoot_Result.eResultType.Battle
				|| resultType == SceneRoot_Result.eResultType.EventBattle)
			{
				yield return CheckNewOpenGacha();
			}
		}

		//--------　ポップアップ表示処理  --------

		private IEnumerator OpenPopupFlow(Action endCallback)
		{
			bool existSubQuest	= m_newOpenSubQuestList != null && m_newOpenSubQuestList.Count != 0;
			bool existGacha		= m_newOpenGachaList != null && m_newOpenGachaList.Count != 0;

			
			if (existSubQuest)
			{
				string str = string.Empty;
				for (int i = 0; i < m_newOpenSubQuestList.Count; i++)
				{
					SubQuestClusterData subQuestData = SubQuestClusterData.GetWithId(m_newOpenSubQuestList[i]);
					LordMasterData lordData = LordMasterData.GetMaster(subQuestData.fixed_lord_id);

					str += string.Format(m_subQuestLordStr, lordData.name, subQuestData.name);
					// The loop waits until the panel's close button hides it, so the lord panels
					// appear one at a time before the combined text popup.
					m_lordRelease.Setup(lordData.id);
					while (m_lordRelease.gameObject.GetActive())
					{
						yield return null;
					}
				}

				str += m_subQuestLordBottomStr;
				m_text.text = str;

				// The popup fades on close only when no gacha popup follows it.
				SetupPopup(!existGacha);
				while (m_popupAnim.gameObject.GetActive()) { yield return null; }
			}

			if (existGacha)
			{
				for (int i = 0; i < m_newOpenGachaList.Count; i++)
				{
					m_nowOpenGachaId	= m_newOpenGachaList[i];
					GachaMasterData data = GachaMasterData.GetWithId(m_nowOpenGachaId);

					string str	= string.Format(m_gachaStr, data.name);
					m_text.text	= str;

					// For example, with three gachas the popups for i = 0 and 1 close directly,
					// and the one for i = 2 fades out.
					SetupPopup(i == m_newOpenGachaList.Count-1);

					// This comes after SetupPopup because SetupPopup hides the gacha button.
					m_gachaBtn.gameObject.SetActive(true);

					while (m_popupAnim.gameObject.GetActive()) { yield return null; }
				}
			}

			endCallback();
		}
		private IEnumerator CheckNewOpenSubQuest()
		{
			List<WorldStrageData.NewOpenData> strageData = WorldStrageData.GetNewOpenSubQuestCluster();
			// With no stored clusters, the lord-data request below is skipped too.
			if (strageData == null || strageData.Count == 0) { yield break; }

			ServerDataPool sPool = ServerDataPool.Instance;

			for (int i = 0; i < strageData.Count; i++)
			{
				// ご褒美ストレージから取得された時点で取得されているものとして扱い切る
				if (strageData[i].dispPopup || strageData[i].dispAnim)
				{
					continue;
				}

				// Both lookups search the pool by id converted to a string.
				SubQuestClusterData subQuestClusterData = sPool.GetList(ServerDataPool.eDataType.SubQuestClusterData).Search(strageData[i].id.ToString()) as SubQuestClusterData;
				LordMasterData masterData = sPool.GetList(ServerDataPool.eDataType.LordMasterData).Search(subQuestClusterData.fixed_lord_id.ToString()) as LordMasterData;

				// マスターがなければ打ち切り
				if (masterData == null)
				{
					// Stopping here leaves this entry and all later ones in storage and out of the
					// list, but the lord data is still requested below.
					break;
				}

				m_newOpenSubQuestList.Add(strageData[i].id);
				WorldStrageData.RemoveNewOpenSubQuestCluster(strageData[i].id, true, false);	// ワールドストレージから削除

				Menu_Footer.Instance.SetBadge(Menu_Footer.eButton.Shop, true);	//フッター商店バッジ表示
				// The saved badge data is loaded before the flag is set and saved, so the flag is
				// written onto the current stored state.
				DeviceManager.LoadShopBadgeData();												//商店バッジ情報ロード処理
				DeviceManager.shopBadgeData.m_isLordRelease = true;								//ロード新規解放バッジをON
				DeviceManager.SaveShopBadgeData();												//バッジ情報保存
			}

			// Requested once after the loop, even when every entry was skipped.
			yield return Apis.Api_GetUserLordData(true);
		}
		private IEnumerator CheckNewOpenGacha()
		{
			ServerDataPool sPool = ServerDataPool.Instance;
			BattleStartData startData = sPool.GetList(ServerDataPool.eDataType.BattleStartData).GetAtIdx(0) as BattleStartData;
			BattleFinishData finishData = sPool.GetList(ServerDataPool.eDataType.BattleFinishData).GetAtIdx(0) as BattleFinishData;
			int prevMaxRank = startData.max_arena_rank;
			int nowMaxRank = finishData.max_arena_rank;

			// When the max rank is unchanged, the gacha master is not fetched again and no gacha
			// is added.
			if (prevMaxRank == nowMaxRank) { yield break; }


			// ガチャマスター情報再取得
			yield return Apis.Api_GachaMasterData();

			GachaMasterData[] gachaDatas = sPool.GetList(ServerDataPool.eDataType.GachaData).GetDataAll<GachaMasterData>();

			foreach (GachaMasterData data in gachaDatas)
			{
				// Only exact matches count. For example, a rise from rank 4 to rank 6 picks the
				// rank-6 gachas but not the rank-5 ones.
				if (data.open_battle_rank == nowMaxRank)
				{
					m_newOpenGachaList.Add(data.id);
					Menu_Footer.Instance.SetBadge(Menu_Footer.eButton.Gacha, true);
				}
				// Yields one frame for every gacha entry, whether it matches or not.
				yield return null;
			}
		}


		//--------　内部処理  --------

		private void SetupPopup(bool isFade)
		{
			m_popupAnim.Open(null);

			m_closeBtn.gameObject.SetActive(true);
			m_questBtn.gameObject.SetActive(false);
			m_gachaBtn.gameObject.SetActive(false);

			// The delegate captures this popup's isFade value.
			m_closeBtn.SetOnListener(delegate ()
			{
				Close(isFade);
			});
		}
		private void Close(bool isFade)
		{
			if (isFade)
			{
				// All three buttons are disabled, so no further press can start during the
				// fade-out.
				SetEnableBtn(false);

				// The popup closes only when the fade-out finishes, so the wait loops in
				// OpenPopupFlow resume after the fade.
				FadeManager.Instance.FadeOut(-1.0f, delegate ()
				{
					m_popupAnim.Close(null);
				}
			);

			}
			else {
				m_popupAnim.Close(null);
			}
		}

		private void SetEnableBtn(bool isEnable)
		{
			m_closeBtn.GetButton().enabled = isEnable;
			m_questBtn.GetButton().enabled = isEnable;
			m_gachaBtn.GetButton().enabled = isEnable;
		}


		//--------　起動  --------

		void Awake()
		{
			// Wired once. Pressing the button disables input, fades out, and then changes scene.
			m_gachaBtn.SetOnListener(delegate ()
			{
				SetEnableBtn(false);

                FadeManager.Instance.FadeOut(-1.0f, GotoGacha);
			}
		);
		}

        private void GotoGacha()
		{
			// The id goes to the Gacha scene under the key "openGachaId".
			SceneChanger.Instance.Change("Gacha", new Dictionary<string, object> {
				{ "openGachaId", m_nowOpenGachaId}
			});
		}
	}
}
