/*
 * Shows a card that has reached its level cap without enough limit break. Setup draws both gauges
 * at their previous values and binds the holder's after card view to the anchor. A flow then
 * animates the limit-break gauge and afterwards the soul gauge. Each stage waits for its gauge
 * object to become active and for its completion callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Scramble.Game.Common.Card;
using Scramble.Game.Master;
using Scramble.Lib.Util;

namespace Scramble.Game.Common.Performance
{
	/// <summary>
	/// レベルキャップに達しているが、限界突破がまだしきれていない場合の演出.
	/// </summary>
	public class Menu_NotEnoughLimitBreak: MonoBehaviour
	{
		[SerializeField]
		private Transform m_cardAnchor = null;
		[SerializeField]
		private MenuParts_LimitBreakGauge m_limitBreak = null;
		[SerializeField]
		private MenuParts_SoulGauge m_soul = null;
		[SerializeField]
		private YTweenCanvasGroupAlpha m_tween = null;
		[SerializeField]
		private MenuParts_ButtonSwitch m_closeBtn = null;

		[SerializeField]
		private ScrambleImage m_cardBgImage = null;
		[SerializeField]
		private Sprite m_servantBg = null;
		[SerializeField]
		private Sprite m_towerBg = null;
		[SerializeField]
		private Sprite m_magicBg = null;

		//セットアップ
		public void Setup(CardMasterData master, int nowLimit, int prevLimit, int nowSoul, int prevSoul, MenuParts_WaitCardLoading waitCard, System.Action closeCB)
		{
			m_closeBtn.SetOnListener(() => {
				DestroyImmediate(gameObject);
				DestroyImmediate(waitCard.gameObject);
				if(closeCB != null) closeCB();
			});

			//ゲージ長さだけ強制セット
			m_limitBreak.ForceSet(prevLimit, master);
			// Both gauges start from the before values, so the later animations count up from
			// where the player was.
			m_soul.ForceSet(prevSoul, master);
			SetCard(master, waitCard);

			StartCoroutine(Flow(master, nowLimit, prevLimit, nowSoul, prevSoul));
		}

		//演出フロー
		private IEnumerator Flow(CardMasterData master, int nowLimit, int prevLimit, int nowSoul, int prevSoul)
		{
			bool isEnd = false;

			//限界値超えトラップ
			int maxLimitCount = CardLimitbreakTablesMasterData.GetNextExp(nowLimit, master.rarity_enum);
			// GetNextExp gives the threshold for nowLimit; if nowLimit is already past it, the
			// fade tween and the limit-break gauge animation are skipped and only the soul gauge
			// plays.
			bool isLimitOver = maxLimitCount < nowLimit;

			m_tween.enabled = !isLimitOver;	//超えていた場合は再生しない

			//限界突破の値.
			if(!isLimitOver)
			{
				isEnd = false;
				while(!m_limitBreak.gameObject.GetActive()) yield return null;
				m_limitBreak.Setup(nowLimit, prevLimit, master.rarity_enum, () => {
					isEnd = true;
				});
				while(!isEnd) yield return null;
			}

			// isEnd is reset before each stage so the shared flag signals only the current gauge's
			// completion.
			isEnd = false;
			while(!m_soul.gameObject.GetActive()) yield return null;
			m_soul.Setup(nowSoul, prevSoul, master, () => {
				isEnd = true;
			});
			while(!isEnd) yield return null;
		}

		//カードのをセット
		private void SetCard(CardMasterData master, MenuParts_WaitCardLoading waitCard)
		{
			// Only the after card view is shown here; the before view is left on the holder.
			UGUIUtil.BindTransform(m_cardAnchor, waitCard.afterCardView.gameObject.transform);
		}
	}
}
