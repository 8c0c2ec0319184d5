/*
 * Drives the area selection map of one world. Setup restores the saved map offset, instantiates
 * the world's map asset and creates one MenuParts_AreaSelect icon per area; ResetAreaSelect
 * destroys them. ZoomIn and ZoomOut are coroutines that scale the map between 1.0 and 1.2 while
 * moving it toward or away from the chosen icon, and they save and reload the offset per world in
 * WorldStrageData. NewOpen replays pending unlocks from that storage: story difficulty popups
 * first, then newly opened areas. A WorldMask is switched on for the length of each coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scramble.Game.World.AreaSelect
{
	using Api = Scramble.Lib.Api;

	/// <summary>
	/// エリア選択画面のメニュー
	/// </summary>
	public class Menu_AreaSelect : MonoBehaviour
	{
		/// <summary>
		/// Map offset in anchoredPosition units. OnScrollValueChanged and SetupPosition write it,
		/// and ZoomIn saves it.
		/// </summary>
		private Vector2 m_scrollValue;
		private GameObject m_mapObj;
		/// <summary>
		/// Icons in area master order; RoadAnim and SetActiveIconParts find their parts through
		/// this list.
		/// </summary>
		private List<GameObject> m_iconObj;

		#region SerializeField

		[SerializeField]
		private GameObject			m_zoomObj		= null;
		[SerializeField]
		private Transform			m_mapAnchor		= null;
		[SerializeField]
		private Transform			m_iconAnchor	= null;

		#endregion

		#region Private Function

		/// <summary>
		/// ワールド情報
		/// </summary>
		public int nowWorldId { get; private set; }

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Setup(int worldId, System.Action<int> areaIdCB)
		{
			// Setup must run before the coroutines, because ZoomOut, RoadAnim and NewOpenFlow read
			// nowWorldId and m_iconObj as filled here.
			nowWorldId = worldId;

			//初期化
			m_mapObj	= null;
			m_iconObj = new List<GameObject>();

			//サーバーデータを所得
			var sPool = Api.ServerDataPool.Instance;
			var worldData	= sPool.GetList(Api.ServerDataPool.eDataType.WorldMasterData).Search(worldId.ToString()) as Master.WorldMasterData;
			var menuData	= sPool.GetList(Api.ServerDataPool.eDataType.AreaMasterData).SearchAll("world_id", worldId) as Master.AreaMasterData[];

			//表示位置を設定
			SetupPosition(worldId);

			//マップを設定
			SetupMap(worldData);

			//アイコンを設定
			SetupIcon(menuData, areaIdCB);
		}

		/// <summary>
		/// リストを消す
		/// </summary>
		public void ResetAreaSelect()
		{
			// -1 marks that no world is loaded.
			nowWorldId = -1;

			//アイコンを消す
			if (m_mapObj != null)
			{
				DestroyImmediate(m_mapObj);
			}
			if (m_iconObj == null) return;
			for (int i = 0; i < m_iconObj.Count; i++)
			{
				DestroyImmediate(m_iconObj[i]);
			}
		}

		/// <summary>
		/// ズームイン処理
		/// </summary>
		public IEnumerator ZoomIn(int worldId, int selectAreaId)
		{
			Common.WorldMask.Instance.SetActive(true);

			var sPool = Api.ServerDataPool.Instance;

			//アイコンのポジション
			Vector2 iconPos = Master.AreaMasterData.GetPos(selectAreaId);

			//現在のスクロールの場所をローカルに保存(戻ってきたとき使用する)
			Vector2 scrollPos = m_scrollValue;
			// Saved before zooming so that ZoomOut and the next Setup return the map to this same
			// spot.
			Common.WorldStrageData.SetLastWorldScrollValue(worldId, scrollPos.x, scrollPos.y);

			// t rises by 0.1 per frame. Mathf.Lerp clamps t, so the final pass, once t reaches 1,
			// lands exactly on scale 1.2 and the target position before the loop breaks.
			float t = 0.0f;
			while (true)
			{
				float scale = Mathf.Lerp(1.0f, 1.2f, t);
				m_zoomObj.GetComponent<RectTransform>().localScale = new Vector3(scale, scale, scale);

				// The map is scaled by 1.2, so the icon position is scaled too and negated to
				// bring the icon to the anchor origin; an icon at (300, -100) moves the map to
				// (-360, 120).
				float posX = Mathf.Lerp(scrollPos.x, (-iconPos.x * 1.2f), t);
				float posY = Mathf.Lerp(scrollPos.y, (-iconPos.y * 1.2f), t);
				m_zoomObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(posX, posY, 0);

				if (1.0f <= t)break;

				t += 0.1f;

				yield return null;
			}

			Common.WorldMask.Instance.SetActive(false);
		}

		/// <summary>
		/// ズームアウト処理
		/// </summary>
		public IEnumerator ZoomOut(int worldId, int selectAreaId)
		{
			Common.WorldMask.Instance.SetActive(true);
			// Refreshes the highlight and campaign buttons on every icon before the map zooms back
			// out.
			SetActiveIconParts(selectAreaId);

			var sPool = Api.ServerDataPool.Instance;

			//アイコンのポジション
			Vector2 iconPos = Master.AreaMasterData.GetPos(selectAreaId);

			//現在のスクロールの場所をローカルから取得する（リセット用）
			Vector2 scrollPos = Common.WorldStrageData.GetLastWorldScrollValue(worldId);

			//一回も行ってない場合は最初のエリアを起点にする
			if (scrollPos.x == -5000.0f && scrollPos.y == -5000.0f)
			{
				// A saved value of (-5000, -5000) is treated as nothing saved for this world, so
				// the map returns to the position of area 0 instead.
				Vector2 firstAreaIconPos = Master.AreaMasterData.GetPos(0);
				scrollPos.x = -firstAreaIconPos.x;
				scrollPos.y = -firstAreaIconPos.y;
			}

			float t = 0.0f;
			while (true)
			{
				float scale = Mathf.Lerp(1.2f, 1.0f, t);
				m_zoomObj.GetComponent<RectTransform>().localScale = new Vector3(scale, scale, scale);

				// This reverses ZoomIn, going from the icon-centred view at scale 1.2 back to the
				// saved offset at scale 1.0.
				float posX = Mathf.Lerp((-iconPos.x * 1.2f), scrollPos.x, t);
				float posY = Mathf.Lerp((-iconPos.y * 1.2f), scrollPos.y, t);
				m_zoomObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(posX, posY, 0);

				if (1.0f <= t) break;

				t += 0.1f;

				yield return null;
			}

			Common.WorldMask.Instance.SetActive(false);
		}

		/// <summary>
		/// 新規で開放されるストーリークエストや、エリアの処理を行う
		/// </summary>
		public IEnumerator NewOpen()
		{
			Common.WorldMask.Instance.SetActive(true);
			// Difficulty popups play before area unlocks, and each flow waits until every one of
			// its popups is closed.
			yield return NewOpenDifficultyFlow();
			yield return NewOpenFlow();
			Common.WorldMask.Instance.SetActive(false);
		}
		// 新規解放のストーリ難易度
		private IEnumerator NewOpenDifficultyFlow()
		{
			var strageData = Common.WorldStrageData.GetNewOpenStoryQuestDifficulty();
			if (strageData == null || strageData.Count == 0)
			{
				yield break;
			}
			// One second passes before the first popup.
			yield return new WaitForSeconds(1.0f);
			for (int i = 0; i < strageData.Count; i++)
			{
				Common.WorldPopup.Instance.Setup_StoryQuestDifficulty(strageData[i].id, (Master.QuestDetailMasterData.eDifficulty)strageData[i].difficulty, null);
				// The entry is removed from storage as soon as its popup opens, not when the
				// player closes it.
				Common.WorldStrageData.RemoveNewOpenStoryQuestDifficulty(strageData[i].id, strageData[i].difficulty);
				// The popup is treated as closed once its GameObject becomes inactive.
				while (Common.WorldPopup.Instance.gameObject.GetActive())
				{
					yield return null;
				}
			}
		}
		public IEnumerator NewOpenFlow()
		{
			// 新規解放のエリア
			int[] newOpenIds = GetNewOpenIds(nowWorldId);
			// The flow ends both for null (nothing stored) and for an empty array (nothing stored
			// for this world).
			if (newOpenIds == null || newOpenIds.Length == 0){
				yield break;
			}

			//新規取得したクエストがあれば再生
			foreach (int id in newOpenIds)
			{
				//ロードアニメーション
				yield return RoadAnim(id);

				//解放時のSE
				Norberex.BaseSystem.Sound.SoundSystem.instance.Play(Sound.SoundNameList.GetResource(Sound.SoundNameList.SE.QUEST_CHAPTER_RELEASE), null, 0f);

				//少し待つ
				yield return new WaitForSeconds(1.0f);

				//ポップアップ表示
				Common.WorldPopup.Instance.Setup_Area(id, null);

				//解放済みのクエストを削除する
				Common.WorldStrageData.RemoveNewOpenArea(id);

				//ポップアップが閉じるまで待つ
				while (Common.WorldPopup.Instance.gameObject.GetActive())
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// 新規開放されるエリアIDを取得
		/// </summary>
		public int[] GetNewOpenIds(int worldID)
		{
			// 新規取得しているエリアidを取得
			int[] newOpenIds = Common.WorldStrageData.GetNewOpenArea();
			// Returns null when storage is empty. Otherwise the returned array may still be empty.
			if (newOpenIds == null || newOpenIds.Length == 0)
			{
				return null;
			}

			// 新規取得しているエリアが何か
			var areaIds = new List<int>();
			var sPool = Api.ServerDataPool.Instance;
			var bArea = sPool.GetList(Api.ServerDataPool.eDataType.AreaMasterData).SearchAll("world_id", worldID) as Master.AreaMasterData[];
			// The result follows the world's area order, not storage order, and a duplicated
			// stored id stays duplicated. For example, stored [5, 3, 5] with areas in master order
			// 3, 5 gives [3, 5, 5].
			foreach (var areaData in bArea)
			{
				var completeIds = newOpenIds.Where(item => item == areaData.id).ToArray();
				if (completeIds == null || completeIds.Length == 0)
				{
					continue;
				}
				areaIds.AddRange(completeIds);
			}
			return areaIds.ToArray();
		}

		/// <summary>
		/// ロードアニメーションを再生
		/// </summary>
		private IEnumerator RoadAnim(int id)
		{
			// Snaps the map to the matching icon with no animation and saves that offset so a
			// later ZoomOut returns there. It then waits one frame and reactivates the icon that
			// MenuParts_AreaSelect.Hide switched off.
			for (int i = 0; i < m_iconObj.Count; i++)
			{
				MenuParts_AreaSelect parts = m_iconObj[i].GetComponent<MenuParts_AreaSelect>();

				//IDがあってるなら
				if (id == parts.areaId)
				{
					Vector2 iconPos = Master.AreaMasterData.GetPos(id);

					//回り込み処理を無くすため(ズームが効かないがこれで許して)現在のスクロールの場所をローカルに保存
					Common.WorldStrageData.SetLastWorldScrollValue(nowWorldId, -iconPos.x, -iconPos.y);
					m_zoomObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(-iconPos.x, -iconPos.y, 0);

					//復帰まで待つ
					yield return null;

					//道を表示する
					parts.SetRoad();
				}
			}
		}

		#endregion

		#region Draw Area Function

		/// <summary>
		/// ワールド分のでパーツを非表示にするかどうか
		/// </summary>
		private void SetActiveIconParts(int selectAreaId)
		{
			// Returns at once if Setup has never filled the list.
			if (m_iconObj == null) return;
			for (int i = 0; i < m_iconObj.Count; i++)
			{
				MenuParts_AreaSelect parts = m_iconObj[i].GetComponent<MenuParts_AreaSelect>();
				parts.SetActiveParts(selectAreaId);
			}
		}

		/// <summary>
		/// スクロールビューposition
		/// </summary>
		public void OnScrollValueChanged(Vector2 scrollValue)
		{
			// Maps the normalized scroll value 0..1 to a map offset of 250..-250, so 0.5 gives 0
			// and 0.25 gives 125.
			m_scrollValue.x = Mathf.Lerp(250.0f, -250.0f, scrollValue.x);
			m_scrollValue.y = Mathf.Lerp(250.0f, -250.0f, scrollValue.y);
		}

		#endregion

		#region Setup Function

		/// <summary>
		/// 現在地を決める
		/// </summary>
		private void SetupPosition(int worldId)
		{
			// The saved offset is applied to the map and copied into m_scrollValue. If the player
			// never scrolls, ZoomIn saves the same value back.
			Vector2 firstAreaIconPos = Master.AreaMasterData.GetPos(0);

			//エリア選択から戻ってきたときスクロールが戻らないため、ローカルに保存しておく処理
			Vector2 localPosition = Common.WorldStrageData.GetLastWorldScrollValue(worldId);
			//一回も行ってない場合は最初のエリアを起点にする
			if (localPosition.x == -5000.0f && localPosition.y == -5000.0f)
			{
				localPosition.x = -firstAreaIconPos.x;
				localPosition.y = -firstAreaIconPos.y;
			}
			m_zoomObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(localPosition.x, localPosition.y, 0);
			m_scrollValue.x = localPosition.x;
			m_scrollValue.y = localPosition.y;
		}

		/// <summary>
		/// マップを作る
		/// </summary>
		private void SetupMap(Master.WorldMasterData data)
		{
			var aManager    = Norberex.BaseSystem.AB.AssetManager.Instance;
			// The map prefab is looked up by a name built from the world id; if the asset is not
			// found, Instantiate throws.
			var mapObj      = aManager.GetAsset("singleassets/world_map_" + data.id, typeof(GameObject)) as GameObject;
			m_mapObj = Instantiate(mapObj);
			Scramble.Lib.Util.UGUIUtil.BindTransform(m_mapAnchor, m_mapObj.transform);
		}

		/// <summary>
		/// アイコンを作る
		/// </summary>
		private void SetupIcon(Master.AreaMasterData[] datas, System.Action<int> areaIdCB)
		{
			var aManager    = Norberex.BaseSystem.AB.AssetManager.Instance;
			for (int i = 0; i < datas.Length; i++)
			{
				// Null entries get no icon.
				if (datas[i] == null) continue;
				GameObject iconObj = aManager.GetAsset("singleassets/area_icon_" + datas[i].id, typeof(GameObject)) as GameObject;
				var go = Instantiate(iconObj);
				Scramble.Lib.Util.UGUIUtil.BindTransform(m_iconAnchor, go.transform);
				var menu = go.GetComponent<MenuParts_AreaSelect>();
				
				// The display number passed on is the 1-based array position.
				bool isNext = IsNext(i, datas.Length, datas[i].id);
				menu.Setup(datas[i], i + 1, isNext, areaIdCB);

				m_iconObj.Add(go);
			}
		}

		/// <summary>
		/// NEXTを表示するかどうか
		/// </summary>
		private bool IsNext(int index, int dataLength, int areaId)
		{
			// True only for the last area when it is not also the first and its Normal quests are
			// not all cleared. For example, with 3 areas where index 2 has 5 Normal quests and 3
			// cleared, NEXT is shown.
			bool first	= (index == 0);
			bool last	= (index == dataLength - 1);
			bool isAllClear = IsAllClear(areaId);
			
			return (!first && last && !isAllClear);
		}

		private bool IsAllClear(int areaId)
		{
			int all = AllNormalQuestLength(areaId);
			int clear = ClearNormalQuestLength(areaId);
			
			// Only the counts are compared, so an area with zero Normal quests counts as all
			// clear.
			return (all == clear);
		}

		/// <summary>
		/// 選択されたエリア内の全クエスト数を返す(ノーマル)
		/// </summary>
		private int AllNormalQuestLength(int areaId)
		{
			return Master.AreaMasterAllData.GetAllQuestLengthWithDifficulty(Master.QuestDetailMasterData.eDifficulty.Normal, areaId);
		}

		/// <summary>
		/// 選択されたエリア内のクリアしてるクエスト数を返す(ノーマル)
		/// </summary>
		private int ClearNormalQuestLength(int areaId)
		{
			return Master.UserQuestDetailData.GetAreaClearQuestLengthWithDifficulty(Master.QuestDetailMasterData.eDifficulty.Normal, areaId);
		}

		#endregion
	}
}
