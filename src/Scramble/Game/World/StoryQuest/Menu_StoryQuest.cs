/*
 * Drives the story-quest screen for one chapter with three difficulty tabs. Setup collects the
 * chapter's quest details per difficulty from ServerDataPool, decides which buttons and name tags
 * show, fills each tab and starts NewOpen. NewOpen, behind the world mask, switches to the
 * difficulty last saved for this chapter and then shows a popup for each newly unlocked difficulty
 * of this chapter. OnClickTab keeps m_nowDifficulty, tab visibility, button states and the saved
 * choice in step, and plays the chosen tab's open animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;
using Scramble.Game.World.StoryQuest;
using Scramble.Game.World.Common;
using Scramble.Game.Common;
using Scramble.Lib.Api;
using Scramble.Lib.UGUI;
using Scramble.Game.Master;

namespace Scramble.Game.World.StoryQuest
{
	/// <summary>
	/// ストーリークエスト画面.
	/// </summary>
	public class Menu_StoryQuest : MonoBehaviour
	{
		// 通常ボタン
		[SerializeField] private MenuParts_ButtonSwitch m_normalBtn;
		// ハードボタン
		[SerializeField] private MenuParts_ButtonSwitch m_hardBtn;
		// エキストラボタン
		[SerializeField] private MenuParts_ButtonSwitch m_expertBtn;
		// 通常名前タグ
		[SerializeField] private GameObject[] m_normalObjs;
		// ハード名前タグ
		[SerializeField] private GameObject[] m_hardObjs;
		// エキストラ名前タグ
		[SerializeField] private GameObject[] m_expertObjs;
		// 通常情報
		[SerializeField] private MenuParts_StoryQuestTab m_normalTab;
		// ハード情報
		[SerializeField] private MenuParts_StoryQuestTab m_hardTab;
		// エキストラ情報
		[SerializeField] private MenuParts_StoryQuestTab m_expertTab;

		// 現在の難易度
		private int m_nowDifficulty;
		// 前にやっていた獲得クエスト(タブ変更と同時にアニメさせるために利用)
		private int m_resultDetailId;
		/// <summary>
		/// True only when this chapter has Extra details; while it is false, OnClickTab refuses the
		/// Extra tab and shows a popup instead.
		/// </summary>
		private bool m_isReleaseExpert = false;

		public int nowChapterId { get; private set; }

		/// <summary>
		/// チャプターセットアップ処理.
		/// </summary>
		/// <param name="chapterId"> チャプターID.</param>
		public void Setup( int chapterId, int resultDetailId, System.Action<int> detailIdCB )
		{
			nowChapterId = chapterId;
			m_resultDetailId = resultDetailId;

			// 該当クエストを検索
			ServerDataPool sPool = ServerDataPool.Instance;
			// Only the chapter's quests are found here; their details are looked up per quest
			// inside GetQuestDifficultyData.
			QuestMasterData[] datas = sPool.GetList(ServerDataPool.eDataType.QuestMasterData).SearchAll("chapter_id", chapterId) as QuestMasterData[];

			// 難易度ごとのデータを各変数に入れる
			QuestDetailMasterData[] normalDatas = GetQuestDifficultyData(datas, QuestDetailMasterData.eDifficulty.Normal);
			QuestDetailMasterData[] hardDatas = GetQuestDifficultyData(datas, QuestDetailMasterData.eDifficulty.Hard);
			QuestDetailMasterData[] extraDatas = GetQuestDifficultyData(datas, QuestDetailMasterData.eDifficulty.Extra);

			m_isReleaseExpert = extraDatas.Length != 0;

			// 難易度ボタン、難易度タグのオブジェクトを初期化
			SetDifficultyObjct(hardDatas, extraDatas);

			// ノードセットアップ
			m_normalTab.Setup(normalDatas, detailIdCB);
			m_hardTab.Setup(hardDatas, detailIdCB);
			m_expertTab.Setup(extraDatas, detailIdCB);

			// Reset before NewOpen calls OnClickTab one frame later; if the saved difficulty is
			// also 0, OnClickTab returns at its first check and no tab is switched or animated.
			m_nowDifficulty = 0;

			StartCoroutine(NewOpen());
		}

		/// <summary>
		/// Destroys the nodes of all three tabs; after this, each tab's OpenAnim ends at once until
		/// Setup runs again.
		/// </summary>
		public void ResetStoryQuest()
		{
			m_normalTab.ResetObj();
			m_hardTab.ResetObj();
			m_expertTab.ResetObj();
		}

		private void SetDifficultyObjct(QuestDetailMasterData[] hardData,QuestDetailMasterData[] expertData)
		{
			bool isHardActive = hardData.Length != 0;
			bool isExpertActive = expertData.Length != 0;
			// 全ハードステージ数を取得

			var hardQuestLength = AllHardQuestLength(nowChapterId);
			// クリア済みのハードステージ数を取得
			var clearHardQuestLength = ClearHardQuestLength(nowChapterId);
			// 差分がなければ extraを活性化
			var hardQuestClear = hardQuestLength == clearHardQuestLength;

			// ハードかエキストラがある場合のみノーマルボタンを表示
			m_normalBtn.gameObject.SetActive(isHardActive || isExpertActive);

			// ハードボタンタグ
			for( int i = 0; i < m_hardObjs.Length; i++ )
			{
				m_hardObjs[i].SetActive(isHardActive);
			}

			for( int i = 0; i < m_expertObjs.Length; i++ )
			{
				// Expert tags show when Extra data exist or when cleared Hard quests equal all
				// Hard quests: 4 of 4 gives true, 3 of 4 gives false, and 0 Hard quests with 0
				// cleared also gives true.
				m_expertObjs[i].SetActive(isExpertActive || hardQuestClear);
			}
		}

		/// <summary>
		/// Results follow the quest order from the chapter search, then the detail order within
		/// each quest; an empty quest array gives an empty result.
		/// </summary>
		private QuestDetailMasterData[] GetQuestDifficultyData(QuestMasterData[] datas, QuestDetailMasterData.eDifficulty difficulty)
		{
			List<QuestDetailMasterData> dataList = new List<QuestDetailMasterData>();

			ServerDataPool sPool = ServerDataPool.Instance;

			for( int i = 0; i < datas.Length; i++ )
			{
				QuestDetailMasterData[] details = sPool.GetList(ServerDataPool.eDataType.QuestDetailMasterData).SearchAll("quest_id", datas[i].id) as QuestDetailMasterData[];

				for( int j = 0; j < details.Length; j++ )
				{
					// 任意の難易度
					if( details[j].difficulty_enum == difficulty )
					{
						dataList.Add(details[j]);
					}
				}
			}

			return dataList.ToArray();
		}

		/// <summary>
		/// コルーチン・ストーリクエスト新規解放.
		/// </summary>
		private IEnumerator NewOpen()
		{
			// マスクON
			WorldMask.Instance.SetActive(true);

			yield return null;
			// The first yield puts the tab switch one frame after Setup returns, with the mask
			// already raised.
			int difficulty = WorldStrageData.GetLastSelectedStoryQuestDifficulty(nowChapterId);
			OnClickTab(difficulty);

			yield return null;

			// 段階開放して行く
			yield return NewOpenDifficultyFlow();

			// マスクOFF
			WorldMask.Instance.SetActive(false);
		}

		/// <summary>
		/// 新規解放難易度開放コルーチン.
		/// </summary>
		private IEnumerator NewOpenDifficultyFlow()
		{
			// 新規開放難易度データから情報を取得
			List<WorldStrageData.DifficulyData> strageData
				= WorldStrageData.GetNewOpenStoryQuestDifficulty();

			// With no pending unlocks the flow ends at once and skips the one-second wait.
			if( strageData == null
			   || strageData.Count == 0 )
			{
				yield break;
			}

			// After one second, each entry for this chapter is shown as a popup and removed from
			// storage, one at a time; entries for other chapters are skipped and stay stored.
			yield return new WaitForSeconds(1);

			// 要素回す
			for( int i = 0; i < strageData.Count; i++ )
			{
				// 取得要素がストーリーIDと、現在のチャプターIDが同じ場合
				if( strageData[i].id != nowChapterId) { continue; }

				// 難易度開放ポップアップセットアップ
				WorldPopup.Instance.Setup_StoryQuestDifficulty(strageData[i].id, (QuestDetailMasterData.eDifficulty)strageData[i].difficulty,null);
				// 開放難易度情報を削除
				WorldStrageData.RemoveNewOpenStoryQuestDifficulty(strageData[i].id, strageData[i].difficulty);

				// ポップアップが終わるまで待機
				while( WorldPopup.Instance.gameObject.GetActive() )
				{
					// The popup's active state is checked once per frame, so the next popup waits
					// until this one is gone.
					yield return null;
				}
			}
		}

		/// <summary>
		/// クリックタブ変更処理.
		/// </summary>
		/// <param name="difficulty"> 選択された難易度.</param>
		public void OnClickTab( int difficulty )
		{
			// Picking the tab already shown does nothing, so repeated clicks do not replay the
			// animation.
			if( m_nowDifficulty == difficulty ) { return; }

			// When extra is locked the current
			// tab and the saved selection stay unchanged.
			if( difficulty == (int)QuestDetailMasterData.eDifficulty.Extra && !m_isReleaseExpert)
			{
				WorldPopup.Instance.Setup_ExtraUpdate();
				return ;
			}

			// 難易度の保存
			m_nowDifficulty = difficulty;

			// マップ変更
			m_normalTab.gameObject.SetActive(difficulty == (int)QuestDetailMasterData.eDifficulty.Normal);
			m_hardTab.gameObject.SetActive(difficulty == (int)QuestDetailMasterData.eDifficulty.Hard);
			m_expertTab.gameObject.SetActive(difficulty == (int)QuestDetailMasterData.eDifficulty.Extra);

			// ボタン変更
			m_normalBtn.SwitchButton(!(difficulty == (int)QuestDetailMasterData.eDifficulty.Normal));
			// SwitchButton gets true for the two buttons that do not belong to the chosen tab.
			m_hardBtn.SwitchButton(!(difficulty == (int)QuestDetailMasterData.eDifficulty.Hard));
			m_expertBtn.SwitchButton(!(difficulty == (int)QuestDetailMasterData.eDifficulty.Extra));

			// ローカルに設定
			WorldStrageData.SetLastSelectedStoryQuestDifficulty( nowChapterId, difficulty);

			// 新規クエスト獲得した場合は、アニメーションを再生
			// ボタン連打対策
			// マスクON
			WorldMask.Instance.SetActive(true);
			// StartCoroutine runs OpenAnim up to its first yield before returning, so the mask is
			// lowered as soon as the first node has been released.
			switch( difficulty )
			{
				case (int)QuestDetailMasterData.eDifficulty.Normal:
					StartCoroutine(m_normalTab.OpenAnim(m_resultDetailId));
					break;
				case (int)QuestDetailMasterData.eDifficulty.Hard:
					StartCoroutine(m_hardTab.OpenAnim(m_resultDetailId));
					break;
				case (int)QuestDetailMasterData.eDifficulty.Extra:
					StartCoroutine(m_expertTab.OpenAnim(m_resultDetailId));
					break;
			}
			WorldMask.Instance.SetActive(false);

			// The last-played detail id goes only to the first tab opened after Setup.
			m_resultDetailId = 0;
		}
		/// <summary>
		/// Paired with ClearHardQuestLength for the all-Hard-cleared test in SetDifficultyObjct.
		/// </summary>
		private int AllHardQuestLength(int chapterId)
		{
			return ChapterMasterAllData.GetAllQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Hard, chapterId);
		}
		private int ClearHardQuestLength(int chapterId)
		{
			return UserQuestDetailData.GetChapterClearQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Hard, chapterId);
		}
	}
}
