/*
 * Sets up one sub-quest cluster banner. It loads the banner sprite, wires a banner button that
 * reports the cluster id through the given callback, a detail button that opens the cluster in the
 * Menu_SubQuestDetail singleton, and an alert button that shows the unlock condition of the
 * cluster's fixed lord. The detail and alert buttons appear only while the cluster is not open.
 * The alert text is looked up on the first press and cached for later presses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Norberex.BaseSystem.AB;
using Scramble.Game.Common;
using Scramble.Game.Master;

namespace Scramble.Game.World.SubQuest
{
	/// <summary>
	/// サブクエスト:要素管理クラス.
	/// </summary>
	public class MenuParts_SubQuest : MonoBehaviour
	{
		[SerializeField] private ScrambleImage m_bannerImage;
	   	[SerializeField] private ScrambleImage m_bannerBlackImage;
		// バナーボタン
		[SerializeField] private Button m_bannerBtn;
		// アラートボタン
		[SerializeField] private MenuParts_ButtonSwitch m_alertBtn;
		// 詳細ボタン
		[SerializeField] private MenuParts_ButtonSwitch m_detailBtn;

		// アニメ再生用アニメーター
		[SerializeField] private Animator m_animator;

		// アラートメッセージ
		[SerializeField] private AlertMessage m_alertMessage;

		// クラスターID
		private int m_clusterId = 0;

		// アラートで表示するメッセージキャッシュ
		private string m_alertStrCache = string.Empty;


		/// <summary>
		///  アラートボタンのactive切り替え.
		/// </summary>
		public bool alertBtnActive
		{
			set
			{
				m_alertBtn.gameObject.SetActive(value);
			}
		}

		/// <summary>
		///  詳細ボタンのactive切り替え.
		/// </summary>
		public bool detailBtnActive
		{
			set
			{
				m_detailBtn.gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// anim用アニメーター取得処理.
		/// </summary>
		public Animator animator { get { return m_animator; } }

		/// <summary>
		/// アラートメッセージの表示.
		/// </summary>
		public bool alertActive { set { m_alertMessage.SetActive(value); } }

		/// <summary>
		/// クラスターID取得.
		/// </summary>
		public int clusterId { get { return m_clusterId; } }

		/// <summary>
		/// セットアップ処理.
		/// </summary>
		/// <param name="data"> マスターデータ.</param>
		/// <param name="selectIdCB"> 詳細ノードを開く.</param>
		public void Setup( SubQuestClusterData data, System.Action<int> selectIdCB )
		{
			// 自身のクラスターIDを保持しておく.
			m_clusterId = data.id;
			// The sprite comes from the asset path "singleassets/" plus the cluster's
			// banner_image_url, and the same object goes to both banner images.
			AssetManager manager = AssetManager.Instance;

			// テクスチャを取得してセットアップ
			UnityEngine.Object res = manager.GetAsset("singleassets/" + data.banner_image_url, typeof(Sprite));
			m_bannerImage.SetSprite(res as Sprite );
			m_bannerBlackImage.SetSprite(res as Sprite);

			// リスナー登録
			m_bannerBtn.onClick.AddListener(() =>
			{ 
				// The lambda captures data, so the callback reports this cluster's id at click
				// time.
				selectIdCB(data.id);
			});

			m_detailBtn.SetOnListener(() =>
			{
				Menu_SubQuestDetail.Instance.Setup(data.id);
			});

			m_alertBtn.SetOnListener(SetupAlertMessage);

			// An open cluster hides both buttons; a closed one shows them.
			detailBtnActive = !(data.is_open);
			alertBtnActive = !(data.is_open);
		}

		// アラートメッセージの設定.
		private void SetupAlertMessage()
		{
			// キャッシュが空だった場合、キャッシュ設定
			if( m_alertStrCache == string.Empty )
			{
				// クラスターから武将データを取得
				SubQuestClusterData cluster = SubQuestClusterData.GetWithId(m_clusterId);
				LordMasterData lord = LordMasterData.GetMaster(cluster.fixed_lord_id);
				// Without a lord nothing is cached or played, so the next press repeats the
				// lookup.
				if( lord == null )
				{
					return;
				}
				// アラートメッセージ取得
				m_alertStrCache = lord.unlock_condition;
			}

			// アラートメッセージ再生
			m_alertMessage.PlayAlert(m_alertStrCache);
		}

		// クエストIDからクエスト名を取得する処理.
		private string GetQuestStr( int questDetailId )
		{
			string str = "なし";
			// なし判定
			if( questDetailId != 0 )
			{
				// クエスト詳細取得
				QuestDetailMasterAllData detail = QuestDetailMasterAllData.GetMaster(questDetailId);
				// クエスト取得
				QuestMasterAllData quest = QuestMasterAllData.GetMaster(detail.quest_id);
				// Without a detail id the text is the fixed none text; otherwise the quest's
				// order_text and name are joined between the fixed prefix and suffix.
				str = "メインシナリオ " + quest.order_text + " " + quest.name + " クリア";
			}
			return str;
		}
	}
}
