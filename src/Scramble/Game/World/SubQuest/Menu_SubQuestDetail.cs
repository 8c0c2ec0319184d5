/*
 * Shows the detail popup for one sub-quest cluster: its name, the unlock conditions of its fixed
 * lord, and the all-clear rewards per difficulty. Awake registers the single instance and hides
 * it, so Setup can later be called through Instance to refill the popup, show it and run the open
 * animation. Reward objects are clones of m_reward held in m_rewardList, and they are destroyed on
 * the next Setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;
using Scramble.Lib.UGUI;
using Scramble.Game.Common;

namespace Scramble.Game.World.SubQuest
{
	/// <summary>
	/// サブクエスト詳細画面.
	/// </summary>
	public class Menu_SubQuestDetail : MonoBehaviour
	{
		// 閉じるボタン
		[SerializeField] private MenuParts_ButtonSwitch m_closeBtn;

		// クラスター名
		[SerializeField] private Text m_titleText;

		// 順次解放要素
		[SerializeField] private MenuParts_SubQuestDetailRelease m_release;

		// ノーマル解禁ライン
		[SerializeField] private GameObject m_normalLineObj;
		// ハード解禁ライン
		[SerializeField] private GameObject m_hardLineObj;
		// エクストラ解禁ライン
		[SerializeField] private GameObject m_extraLineObj;

		// クエスト全クリア要素
		[SerializeField] private MenuParts_SubQuestDetailReward m_reward;
		// ノーマル報酬アンカー
		[SerializeField] private Transform m_normalRewardAnchor;
		// ハード報酬アンカー
		[SerializeField] private Transform m_hardRewardAnchor;
		// エクストラ報酬アンカー
		[SerializeField] private Transform m_extraRewardAnchor;

		// ポップアップアニメーション制御
		[SerializeField] private CommonLib.UI.UGUILibrary.PopupAnim m_popupAnim;
		// 報酬スクロール
		[SerializeField] private UGUIScrollRect m_scroll;

		// 報酬配列
		private List<GameObject> m_rewardList;

		// シングルトンインスタンス
		private static Menu_SubQuestDetail m_instance;
		/// <summary>
		/// Null until Awake has run on the scene object.
		/// </summary>
		public static Menu_SubQuestDetail Instance { get { return m_instance; } }

		/// <summary>
		/// 起動処理.
		/// </summary>
		private void Awake()
		{
			m_instance = this;
			// Hidden from the start; Setup activates it again.
			gameObject.SetActive(false);

			// リスナー設定
			m_closeBtn.SetOnListener( () =>
			{
				// Closing goes through the popup animation with no callback.
				m_popupAnim.Close(null);
			});

			// 報酬スクロールリセット
			m_scroll.verticalNormalizedPosition = 1f;
		}

		/// <summary>
		/// セットアップ処理.
		/// </summary>
		/// <param name="clusterID">クラスターID.</param>
		public void Setup( int clusterID )
		{
			SubQuestClusterData cluster = SubQuestClusterData.GetWithId(clusterID);
			// クラスター名設定
			m_titleText.text = cluster.name;

			// 順次開放要素設定
			m_release.Setup(cluster.fixed_lord_id);

			// 報酬設定
			SetReward(cluster);

			// Activation comes before StartCoroutine, since Unity does not start coroutines on an
			// inactive object.
			gameObject.SetActive(true);
			StartCoroutine(OpenPopup());
		}

		/// <summary>
		/// 報酬設定処理.
		/// </summary>
		private void SetReward( SubQuestClusterData data )
		{
			// aとbとcの報酬の有無を取得
			bool normalFlag = data.comp_reward.normal.Length != 0 ? data.comp_reward.normal[0] != 0:false;
			// A difficulty counts only if its array is non-empty and its first id is non-zero:
			// normal = {0, 12} gives false, and id 12 is not shown.
			bool hardFlag = data.comp_reward.hard.Length != 0 ? data.comp_reward.hard[0] != 0:false;
			bool extraFlag = data.comp_reward.extra.Length != 0 ? data.comp_reward.extra[0] != 0:false;

			// 解禁ラインを設定
			m_normalLineObj.SetActive(normalFlag);
			m_hardLineObj.SetActive(hardFlag);
			m_extraLineObj.SetActive(extraFlag);

			// 報酬設定
			if( m_rewardList != null )
			{
				// 生成したオブジェクトを削除
				foreach(GameObject reward in m_rewardList)
				{
					DestroyImmediate(reward);
				}
			}
			// リストを新規化
			m_rewardList = new List<GameObject>();

			// aとbとcの報酬を生成
			if( normalFlag )
			{
				CreateRewardParts(m_normalRewardAnchor, data.comp_reward.normal);
			}

			if( hardFlag )
			{
				CreateRewardParts(m_hardRewardAnchor, data.comp_reward.hard);
			}

			if( extraFlag )
			{
				CreateRewardParts(m_extraRewardAnchor, data.comp_reward.extra);
			}
		}

		/// <summary>
		/// 報酬生成設定処理.
		/// </summary>
		private void CreateRewardParts( Transform anchor, int[] rewardId )
		{
			// The title number comes from the array position, so zeros leave gaps: {5, 0, 7} gives
			// titles 1 and 3.
			for( int i = 0; i < rewardId.Length; i++ )
			{
				// 0は処理しない
				if( rewardId[i] == 0 )
				{
					continue;
				}

				// 報酬要素生成
				GameObject reward = GameObject.Instantiate(m_reward.gameObject);
				// 要素取得
				MenuParts_SubQuestDetailReward rewardParts = reward.GetComponent<MenuParts_SubQuestDetailReward>();
				// 報酬設定
				rewardParts.Setup(i, rewardId[i]);

				// アンカーに親子付け
				Scramble.Lib.Util.UGUIUtil.BindTransform(anchor, reward.transform);

				// 配列に追加
				m_rewardList.Add(reward);
			}
		}

		private IEnumerator OpenPopup()
		{
			// 報酬スクロールリセット
			m_scroll.verticalNormalizedPosition = 1f;

			bool isOpen = false;
			// ポップアップ表示開始
			m_popupAnim.Open(() =>
			{
				// Set by the callback passed to Open, which ends the wait loop below.
				isOpen = true;
			});

			while( !isOpen )
			{
				// もう一度リセットしなければリセットが反映されない
				m_scroll.verticalNormalizedPosition = 1f;
				yield return null;
			}
		}
	}

}
