/*
 * Shows the arena rank before and after the battle for the up or down icon of the result screen.
 * Setup rebuilds the previous point total from the user's current arena points minus the points
 * just awarded. It looks up the rank row for both totals and fills the before and after icons and
 * names. It then instantiates an effect prefab for the new rank.
 */
namespace Scramble.Game.Result {
    using UnityEngine;
    using Norberex.BaseSystem.Sound;
	using Norberex.BaseSystem.AB;
	using UnityEngine.Events;
	using UnityEngine.UI;
	using Scramble.Lib.Api;
	using Scramble.Lib.Util;
	using Scramble.Game.Master;

	///----------------------------------------------------------
	/// @brief	闘技場ランクアイコン
	///----------------------------------------------------------
	public class MenuParts_ResultBattleRankIcon : MonoBehaviour 
	{
		// ==================================================================================================================================
		// 公開メソッド
		// ==================================================================================================================================

		/// ---------------------------------------------------------
		/// セットアップ
		/// ---------------------------------------------------------
		public void Setup()
		{
			// point is the change awarded by the battle. A negative current total is clamped to 0
			// before subtracting, and so is the rebuilt previous total. For example, current 500
			// with a gain of 80 gives 420 before; current 300 with a point of -50 gives 350;
			// current 30 with a gain of 80 clamps the previous total to 0.
			int point = GetPoint();
			int currentPoint = NowPoint();
			
			if(currentPoint < 0){
				currentPoint = 0;
			}

			int oldPoint = currentPoint - point;
			if(oldPoint < 0){
				oldPoint = 0;
			}

			var assetManager = AssetManager.Instance;

			var oldRankData = GetRankData( oldPoint );
			m_beforeIcon.Setup( oldRankData.rank, false );
			m_beforeNameText.text = oldRankData.name;

			var currentRankData = GetRankData( currentPoint );
			m_afterIcon.Setup( currentRankData.rank, false );
			m_afterNameText.text = currentRankData.name;

			// エフェクト
			string imagePath = GetArenaIconEffectPath(currentRankData.image_name);
			// The effect is looked up under "singleassets/" plus the path; if no asset is found,
			// the icons stay set up without an effect.
			var iconEffect = (GameObject)assetManager.GetAsset( "singleassets/" + imagePath, typeof( GameObject) );
			if(iconEffect != null)
			{
				var resultIconEffect = GameObject.Instantiate(iconEffect) as GameObject;
				resultIconEffect.SetActive(true);
				UGUIUtil.BindTransform( m_effectAnchor, resultIconEffect.transform );
			}
		}

		// ==================================================================================================================================
		// privateメソッド
		// ==================================================================================================================================
		/// ---------------------------------------------------------
		/// ポイント
		/// ---------------------------------------------------------
		private int GetPoint()
		{
			var rewardBasicData = RewardBasicData.GetData();
			return rewardBasicData.arena_point;
		}


		private int NowPoint()
		{
			var userData = UserData.GetData();
			return userData.arena_point;
		}


		/// ---------------------------------------------------------
		/// ランク情報取得
		/// ---------------------------------------------------------
		private ArenaRankData GetRankData( int point )
		{
			var serverDataPool = ServerDataPool.Instance;
			var defaultRankList = (ArenaRankDataList)serverDataPool.GetList( ServerDataPool.eDataType.ArenaRankData );

			// When no rank row matches the points, the row for 0 points is used instead.
			var data = defaultRankList.GetWithPoint(point);
			if(data == null){
				return defaultRankList.GetWithPoint(0);
			}

			return data;
		}


		private string GetArenaIconEffectPath(string imageName)
		{
			// The image name is appended directly to "arena_effect" with no separator.
			return "arena_effect" + imageName;
		}

		// ==================================================================================================================================
		// インスペクタ
		// ==================================================================================================================================
		[SerializeField] ArenaIcon m_beforeIcon;
		[SerializeField] Text m_beforeNameText;
		[SerializeField] ArenaIcon m_afterIcon;
		[SerializeField] Text m_afterNameText;
		[SerializeField] Transform m_effectAnchor;
	}
}
