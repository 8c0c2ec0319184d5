/*
 * Builds the sub-quest node list for one tab and plays its staggered open animation. Setup
 * destroys the nodes of any earlier call, clones one node per record, adds each to the scroll view
 * and hides it at alpha 0. OpenAnim then resets the scroll, shows all nodes frozen on the NewOpen
 * animation and releases them 0.2 s apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Norberex.BaseSystem.AB;
using Scramble.Game.Common;
using Scramble.Lib.Api;
using Scramble.Lib.UGUI;
using Scramble.Game.Master;

namespace Scramble.Game.World.SubQuest
{
	/// <summary>
    /// サブクエスト:タブ要素管理クラス.
    /// </summary>
	public class MenuParts_SubQuestTab : MonoBehaviour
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
		/// <param name="selectIdCB"> クエスト詳細を開くコールバック.</param>
		public void Setup( SubQuestMasterData[] datas, System.Action<int> selectIdCB )
		{
			// ノードセットアップ
			SetList(datas, selectIdCB);
		}

		/// <summary>
		/// アニメ再生処理.
		/// </summary>
		public IEnumerator OpenAnim()
		{
			// ノードがなければ終了
			if( m_parts == null ) { yield break; }

			// 一旦スクロールを底辺に持って行く.
			// コンテンツサイズが未定の状態でこれをやるとリセットさせられない。
			// 1フレーム待ってから、スクロールをリセットする
			yield return null;
			m_scroll.verticalNormalizedPosition = 1f;

			for( int i = 0; i < m_parts.Count; i++ )
			{
				Animator animator = m_parts[i].animator;
				animator.SetTrigger("NewOpen");
				animator.speed = 0;

				m_parts[i].alpha = 1f;
			}

			// One frame passes with every node visible and frozen before the first one is
			// released.
			yield return null;

			// n秒ずつ待機し、クエスト進行状況のアニメ開始
			for( int i = 0; i < m_parts.Count; i++ )
			{
				// クエスト進行状況アニメ再生
				Animator animator = m_parts[i].animator;
				animator.speed = 1;
				
				// 0.2秒ごとにアニメ再生時間ずらし
				yield return new WaitForSeconds(0.2f);
			}
		}

		/// <summary>
		/// リスト設定処理.
		/// </summary>
		/// <param name="data"> マスターデータ配列.</param>
		/// <param name="selectIdCB"> クエスト詳細を開くコールバック.</param>
		private void SetList( SubQuestMasterData[] datas, System.Action<int> selectIdCB )
		{
			// 以前の要素削除
			if( m_parts != null )
			{
				// Removing the old nodes here lets Setup be called again without leaving earlier
				// nodes in the scroll view.
				for( int i = 0; i < m_parts.Count; i++ )
				{
					DestroyImmediate(m_parts[i].gameObject);
				}
			}

			// 全部プレハブにしてsetupってやる
			m_parts = new List<MenuParts_QuestNode>();
			// Every record becomes a node in array order, and each node receives the same callback
			// unchanged.
			for( int i = 0; i < datas.Length; i++ )
			{
				// 進行状況生成
				GameObject obj = GameObject.Instantiate(m_prefab);
				// 要素取得
				MenuParts_QuestNode p = obj.GetComponent<MenuParts_QuestNode>();

				// セットアップ
				// 詳細ボタンのコールバックを渡す
				p.Setup(MenuParts_QuestNode.QuestType.SubQuest, datas[i].id, selectIdCB);

				// スクロールビューに要素を設定
				m_scroll.Add(obj);

				// ノード追加
				m_parts.Add(p);
			}

			// An empty array leaves an empty, non-null list, so OpenAnim still runs but loops over
			// nothing.
			if( m_parts.Count == 0 ) { return; }

			// ノードを最初は隠しておく.
			for( int i = 0; i < m_parts.Count; i++ )
			{
				// 非表示化
				m_parts[i].alpha = 0f;
			}
		}
	}
}
