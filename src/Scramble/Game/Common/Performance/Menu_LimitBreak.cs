/*
 * Plays the limit-break presentation. Setup registers a close handler, moves the holder's before
 * and after card views onto this prefab's anchors and picks a flash sprite by card kind. It then
 * starts a flow that writes the before and after numbers, waits for the after-level object to
 * become active and plays the unit's limit-break voice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Master;
using Scramble.Game.Common.Card;
using Scramble.Lib.Sound;

namespace Scramble.Game.Common.Performance
{
	/// <summary>
	/// 限界突破演出.
	/// </summary>
	public class Menu_LimitBreak: MonoBehaviour
	{
		[SerializeField]
		private Transform m_beforeCardAnchor = null;
		[SerializeField]
		private Transform m_afterCardAnchor = null;
		[SerializeField]
		private Text m_beforeLevelText = null;
		[SerializeField]
		private Text m_afterLevelText = null;
		[SerializeField]
		private GameObject m_afterLevelObj = null;
		[SerializeField]
		private UnityEngine.Animation m_levelUpAnim = null;
		[SerializeField]
		private MenuParts_ButtonSwitch m_closeBtn = null;
		[SerializeField]
		private Image m_cardFlashImage = null;
		[SerializeField]
		private Sprite m_servantFlash = null;
		[SerializeField]
		private Sprite m_towerFlash = null;
		[SerializeField]
		private Sprite m_magicFlash = null;

		//セットアップ
		public void Setup(int cardMasterId, int nowLimit, int prevLimit, MenuParts_WaitCardLoading waitCard, System.Action closeCB)
		{
			// Closing destroys this presentation and the loading holder at once rather than at the
			// end of the frame, and only then runs closeCB.
			m_closeBtn.SetOnListener(() => {
				DestroyImmediate(gameObject);
				DestroyImmediate(waitCard.gameObject);
				if(closeCB != null) closeCB();
			});

			SetCard(cardMasterId, waitCard);
			StartCoroutine(Flow(cardMasterId, nowLimit, prevLimit));
		}

		//演出フロー
		private IEnumerator Flow(int cardMasterId, int nowLimit, int prevLimit)
		{
			UserCardData user = UserCardData.GetWithCardId(cardMasterId);
			CardMasterData master = CardMasterData.GetMaster(cardMasterId);
			UnitMasterData unitMaster = master.GetUnitMaster();

			// nowLimit and prevLimit are the limit-break counts from Flow_LimitBreak;
			// GetUpperLevel turns each into a level cap by rarity, and those caps are what the
			// texts show.
			int nowLevel = CardCompositeTablesMasterData.GetUpperLevel(nowLimit, master.rarity);
			int prevLevel = CardCompositeTablesMasterData.GetUpperLevel(prevLimit, master.rarity);

			//レベルテキストセットアップ
			yield return SetLimitBreakText(nowLevel, prevLevel);

			while(!m_afterLevelObj.GetActive()) yield return null;

			//ここで「限界突破  Lv32」と言った感じで音声を出す.
			string path = unitMaster.limit_break_voice;

			// The voice path comes from the card's unit master; the resource is fetched from the
			// voice pool and played with no callback.
			Norberex.BaseSystem.Sound.SoundResource res = SoundPool.instance.GetResource(path, "voice");
			Norberex.BaseSystem.Sound.SoundSystem.instance.Play(res, null);
		}

		//カードのをセット
		private void SetCard(int cardMasterId, MenuParts_WaitCardLoading waitCard)
		{
			CardMasterData data = CardMasterData.GetMaster(cardMasterId);
			// Artifact is checked before magic, so a card flagged as both gets the tower flash;
			// any other card gets the servant flash.
			if(data.isArtifact)
			{
				m_cardFlashImage.sprite = m_towerFlash;
			}
			else if(data.isMagic)
			{
				m_cardFlashImage.sprite = m_magicFlash;
			}
			else
			{
				m_cardFlashImage.sprite = m_servantFlash;
			}
			// Moving both views onto this prefab's anchors lets the before and after cards appear
			// inside the presentation layout.
			Scramble.Lib.Util.UGUIUtil.BindTransform(m_beforeCardAnchor, waitCard.cardView.gameObject.transform);
			Scramble.Lib.Util.UGUIUtil.BindTransform(m_afterCardAnchor, waitCard.afterCardView.gameObject.transform);
		}

		//限界突破テキストセットアップ
		private IEnumerator SetLimitBreakText(int nowLimitCount, int prevLimitCount)
		{
			m_beforeLevelText.text = prevLimitCount.ToString();
			m_afterLevelText.text = nowLimitCount.ToString();
			yield return null;
		}
	}
}
