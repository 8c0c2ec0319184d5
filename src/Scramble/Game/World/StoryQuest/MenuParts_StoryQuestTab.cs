/*
 * Builds and animates the list of story-quest nodes for one difficulty tab. Setup turns each
 * non-null detail record into a node cloned from the prefab, adds it to the scroll view and hides
 * it at alpha 0. OpenAnim later makes the nodes visible and starts their NewOpen animations one
 * after another. m_parts is the shared node list: ResetObj destroys the nodes and sets it to null,
 * which makes OpenAnim end at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Norberex.BaseSystem.AB;
using Scramble.Game.Common;
using Scramble.Lib.Api;
using Scramble.Lib.UGUI;
using Scramble.Game.Master;

namespace Scramble.Game.World.StoryQuest
{
	/// <summary>
	/// ストーリークエスト:タブ要素管理クラス.
	/// </summary>
	public class MenuParts_StoryQuestTab : MonoBehaviour
	{
		// スクロール
		[SerializeField] private UGUIScrollRect m_scroll;
		// プレハブ
		[SerializeField] private GameObject m_prefab;

		// ノード配列
		private List<MenuParts_QuestNode> m_parts;

		/// <summary>
		/// セットアップ処理.
		/// </summary>
		/// <param name="data"> マスターデータ配列.</param>
		/// <param name="detailIdCB"> クエストダイアログを開くコールバック.</param>
		public void Setup( QuestDetailMasterData[] datas, System.Action<int> detailIdCB )
		{
			// ノードセットアップ
			SetList(datas, detailIdCB);
		}

		/// <summary>
		/// アニメ再生処理.
		/// </summary>
		/// <param name="resultDetailId"> 前回プレイしたクエスト詳細ID.</param>
		public IEnumerator OpenAnim( int resultDetailId )
		{
			// ノードがなければ終了
			if( m_parts == null ) { yield break; }

			// 一旦スクロールを底辺に持って行く.
			m_scroll.verticalNormalizedPosition = 1f;

			// Every animator gets the trigger with speed 0 first, so all nodes appear frozen on
			// their start pose before any of them moves.
			for( int i = 0; i < m_parts.Count; i++ )
			{
				Animator animator = m_parts[i].animator;
				animator.SetTrigger("NewOpen");
				animator.speed = 0;

				m_parts[i].alpha = 1f;
			}

			// 0.2秒ずつ待機し、アニメ開始
			for( int i = 0; i < m_parts.Count; i++ )
			{
				// アニメ再生
				Animator animator = m_parts[i].animator;
				// Releasing one node per 0.2 s staggers the starts: with 5 nodes the last starts
				// 0.8 s after the first, and the coroutine ends 1.0 s after the first.
				animator.speed = 1;
				
				// 0.2秒ごとにアニメ再生時間ずらし
				yield return new WaitForSeconds(0.2f);
			}
		}

		public void NewOpenAnim(int questId)
		{
			// Only the first node whose questId matches is triggered; no match leaves every node
			// untouched.
			foreach (MenuParts_QuestNode parts in m_parts)
			{
				if (parts.questId == questId)
				{
					parts.animator.SetTrigger("NewOpen");
					break;
				}
			}
		}

		/// <summary>
		/// リセット処理.
		/// </summary>
		public void ResetObj()
		{
			if( m_parts != null )
			{
				for( int i = 0; i < m_parts.Count; i++ )
				{
					DestroyImmediate(m_parts[i].gameObject);
				}
			}
			m_parts = null;
		}

		/// <summary>
		/// リスト設定処理.
		/// </summary>
		/// <param name="data"> マスターデータ配列.</param>
		/// <param name="detailIdCB"> クエスト詳細を開くコールバック.</param>
		private void SetList( QuestDetailMasterData[] datas, System.Action<int> detailIdCB )
		{
			// 全部プレハブにしてsetupってやる
			m_parts = new List<MenuParts_QuestNode>();
			// The list is replaced, not cleared, so nodes from an earlier Setup stay in the scroll
			// view unless ResetObj ran first.
			for( int i = 0; i < datas.Length; i++ )
			{
				// nullが帰ってきたらスルー
				if( datas[i] == null ) { continue; }

				// 進行状況生成
				GameObject status = GameObject.Instantiate(m_prefab);
				// 要素取得
				MenuParts_QuestNode p = status.GetComponent<MenuParts_QuestNode>();

				// セットアップ
				p.Setup(MenuParts_QuestNode.QuestType.StoryQuest, datas[i].id, detailIdCB);

				// スクロールビューに要素を設定
				m_scroll.Add(status);

				// ノード追加
				m_parts.Add(p);
			}

			if( m_parts.Count == 0 ) {  return; }

			// ノードを最初は隠しておく.
			for( int i = 0; i < m_parts.Count; i++ )
			{
				// 非表示化
				m_parts[i].alpha = 0f;
			}
		}
	}
}
