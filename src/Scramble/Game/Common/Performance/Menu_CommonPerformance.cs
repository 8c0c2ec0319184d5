/*
 * Acts as the scene's single entry point for menu presentations: user level-up, first card, limit
 * break and first skin. The level-up call instantiates its prefab from singleassets at once. The
 * other calls start coroutines that first create a card-loading holder, wait until its card views
 * report loaded, and then instantiate the presentation prefab. That prefab is given the holder and
 * the close callback and is bound to this transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Scramble.Game.Master;
using Norberex.BaseSystem.AB;
using Scramble.Lib.Util;
using Scramble.Lib.Sound;

namespace Scramble.Game.Common.Performance
{
	/// <summary>
	/// 共通演出管理.
	/// </summary>
	public class Menu_CommonPerformance: MonoBehaviour
	{
		[SerializeField]
		private string m_userLevelUpPrefabName = null;
		[SerializeField]
		private string m_firstGetCardPrefabName = null;
		[SerializeField]
		private string m_limitBreakPrefabName = null;
		[SerializeField]
		private string m_notEnoughLimitBreakPrefabName = null;
		[SerializeField]
		private string m_waitCardLoadingPrefabName = null;
		[SerializeField]
		private string m_firstGetSkinPrefabName = null;

		private static Menu_CommonPerformance m_instance;
		public static Menu_CommonPerformance Instance{ get{ return m_instance; } }

		//初期化
		private void Awake()
		{
			// A second instance is reported through SingletonError and does not replace the
			// instance already registered.
			if(m_instance != null)
			{
				SingletonError.MultipleError(this, true);
				return;
			}
			m_instance = this;
		}

		private void OnDestroy()
		{
			// Only the registered instance clears the static reference, so destroying a rejected
			// duplicate leaves Instance intact.
			if(m_instance == this) m_instance = null;
		}

		//すべて閉じる
		public void AllClose()
		{
			// Destroy takes effect at the end of the frame, so the children still exist for the
			// rest of this frame.
			foreach(Transform item in transform)
			{
				Destroy(item.gameObject);
			}
		}

		//ユーザーレベルアップ演出
		public void Setup_UserLevelUp(int level, int prevLevel = 0, System.Action closeCB = null)
		{
			GameObject instanceTarget = AssetManager.Instance.GetAsset("singleassets/" + m_userLevelUpPrefabName, typeof(GameObject)) as GameObject;
			// GetAsset returns the prefab asset; Instantiate makes the copy that is set up and
			// then bound under this object.
			instanceTarget = (GameObject)Instantiate(instanceTarget);
			var parts = instanceTarget.GetComponent<Menu_UserLevelUp>();
			parts.Setup(level, prevLevel, closeCB);
			UGUIUtil.BindTransform(transform, instanceTarget.transform);
		}

		//初回取得演出
		public void Setup_FirstGetCard(int cardMasterId, System.Action closeCB = null)
		{
			StartCoroutine(Flow_FirstGetCard(cardMasterId, closeCB));
		}
		//流れ
		private IEnumerator Flow_FirstGetCard(int cardID, System.Action closeCB)
		{
			//待機
			MenuParts_WaitCardLoading waitCard = WaitCardLoading(cardID, 0);
			while(!waitCard.isLoaded) yield return null;

			// Runs only after both card views of the holder have loaded, so the presentation gets
			// ready views; the holder was made with prevLimitBreak 0.
			GameObject instanceTarget = AssetManager.Instance.GetAsset("singleassets/" + m_firstGetCardPrefabName, typeof(GameObject)) as GameObject;
			instanceTarget = (GameObject)Instantiate(instanceTarget);
			var parts = instanceTarget.GetComponent<Menu_FirstGetCard>();
			parts.Setup(cardID, waitCard, closeCB);
			UGUIUtil.BindTransform(transform, instanceTarget.transform);
		}


		public void Setup_LimitBreak(int cardMasterId, int getLimit, int getSoul, System.Action closeCB = null)
		{
			// Works out the before values from the current stored totals: with limit_exp 120 and
			// getLimit 20, nowLimit is 120 and prevLimit is 100. With no user card or material,
			// the gain itself is taken as the current total, so the previous value becomes 0.
			UserCardData user = UserCardData.GetWithCardId(cardMasterId);
			int nowLimit = (user == null)? getLimit : user.limit_exp;
			int prevLimit = nowLimit - getLimit;

			UserMaterialData mat = UserMaterialData.GetWithCardId(cardMasterId);
			int nowSoul = (mat == null)? getSoul : mat.quantity;
			int prevSoul = nowSoul - getSoul;

			Setup_LimitBreak(cardMasterId, nowLimit, prevLimit, nowSoul, prevSoul, closeCB);
		}

		//限界突破演出
		public void Setup_LimitBreak(int cardMasterId, int nowLimit, int prevLimit, int nowSoul, int prevSoul, System.Action closeCB = null)
		{
			StartCoroutine(Flow_LimitBreak(cardMasterId, nowLimit, prevLimit, nowSoul, prevSoul, closeCB));
		}
		private IEnumerator Flow_LimitBreak(int cardMasterId, int nowLimit, int prevLimit, int nowSoul, int prevSoul, System.Action closeCB = null)
		{
			//ここは共通変数に置いとく.
			CardMasterData master = CardMasterData.GetMaster(cardMasterId);
			// Totals are turned into limit-break counts by rarity; if the gain crossed no
			// threshold, for example if 100 and 120 give the same count, closeCB runs at once and
			// nothing is shown.
			int nowLimitBreak = CardLimitbreakTablesMasterData.GetLimitBreakCount(nowLimit, master.rarity_enum);
			int prevLimitBreak = CardLimitbreakTablesMasterData.GetLimitBreakCount(prevLimit, master.rarity_enum);
			if(nowLimitBreak == prevLimitBreak)
			{
				if(closeCB != null) closeCB();
				yield break;
			}

			//待機
			MenuParts_WaitCardLoading waitCard = WaitCardLoading(cardMasterId, prevLimitBreak);
			while(!waitCard.isLoaded) yield return null;

			//策稟説明
			TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.LIMIT_BREAK);
			while(TutorialTipsManager.Instance.isOpen) yield return null;

			// Reached only after the limit-break tip window has closed, so the presentation does
			// not open underneath it.
			GameObject instanceTarget = AssetManager.Instance.GetAsset("singleassets/" + m_limitBreakPrefabName, typeof(GameObject)) as GameObject;
			instanceTarget = (GameObject)Instantiate(instanceTarget);
			var parts = instanceTarget.GetComponent<Menu_LimitBreak>();
			parts.Setup(cardMasterId, nowLimitBreak, prevLimitBreak, waitCard, closeCB);
			UGUIUtil.BindTransform(transform, instanceTarget.transform);
		}

		/**
		 * スキン最初の一回ゲット.
		*/
		public void Setup_FirstGetSkin(int skinMasterId, System.Action closeCB = null)
		{
			StartCoroutine(Flow_FirstGetSkin(skinMasterId, closeCB));
		}
		private IEnumerator Flow_FirstGetSkin(int skinMasterId, System.Action closeCB)
		{
			//スキン. カードマスター.
			var skin = SkinMasterData.GetMaster(skinMasterId);
			// A missing skin, or one with id 0, ends the flow without calling closeCB.
			if(skin == null || skin.id == 0)
			{
				yield break;
			}
			var card = CardMasterData.GetMaster(skin.card_id);

			//待機
			MenuParts_WaitCardLoading waitCard = WaitCardLoading(card, skin);
			while(!waitCard.isLoaded) yield return null;

			GameObject instanceTarget = AssetManager.Instance.GetAsset("singleassets/" + m_firstGetSkinPrefabName, typeof(GameObject)) as GameObject;
			instanceTarget = (GameObject)Instantiate(instanceTarget);
			var parts = instanceTarget.GetComponent<Menu_FirstGetSkin>();
			parts.Setup(card, skin, waitCard, closeCB);
			UGUIUtil.BindTransform(transform, instanceTarget.transform);
		}

		// CardMasterData -> waitCardを生成して返す
		private MenuParts_WaitCardLoading WaitCardLoading(int cardMasterId, int prevLimitBreak)
		{
			UserCardData user = UserCardData.GetWithCardId(cardMasterId);

			GameObject instanceTarget = AssetManager.Instance.GetAsset("singleassets/" + m_waitCardLoadingPrefabName, typeof(GameObject)) as GameObject;
			instanceTarget = (GameObject)Instantiate(instanceTarget);
			MenuParts_WaitCardLoading waitCard = instanceTarget.GetComponent<MenuParts_WaitCardLoading>();
			// With a user card, the before view reflects prevLimitBreak; without one, both views
			// fall back to the master card with no skin and prevLimitBreak is ignored.
			if(user != null)
			{
				waitCard.Setup(user, prevLimitBreak);
			}
			else
			{    // userdataからでなくcard masterdataのカード情報を使う
				var cardMaster = CardMasterData.GetMaster(cardMasterId);
				waitCard.Setup(cardMaster, null);    // skinはとりあえずnull
			}
			UGUIUtil.BindTransform(transform, instanceTarget.transform);

			return waitCard;
		}

		// CardMasterData, SkinMasterDataからwaitCardを生成して返す
		private MenuParts_WaitCardLoading WaitCardLoading(CardMasterData cardMasterData, SkinMasterData skinMasterData)
		{
			// Unlike the overload above, this one never reads user data, so a skin can be shown
			// for any master card.
			GameObject instanceTarget = AssetManager.Instance.GetAsset("singleassets/" + m_waitCardLoadingPrefabName, typeof(GameObject)) as GameObject;
			instanceTarget = (GameObject)Instantiate(instanceTarget);
			MenuParts_WaitCardLoading waitCard = instanceTarget.GetComponent<MenuParts_WaitCardLoading>();
			waitCard.Setup(cardMasterData, skinMasterData);
			UGUIUtil.BindTransform(transform, instanceTarget.transform);

			return waitCard;
		}
	}
}
