/*
 * Plays the duplicate-card (limit break) sequence for a gacha result. Setup activates the view and
 * starts one coroutine that runs card sorting, limit-break gauge ticks, per-card limit-break
 * performances, soul gauge count-up and quantity badges in that order, then invokes the stored
 * callback. Each entry in datas is driven by the card view at the same index in m_cards, so
 * m_cards must hold at least as many views as there are entries. Entries flagged is_same are
 * duplicates of the unflagged entry with the same master_id: they slide onto that lead card, and
 * their exp and soul values are folded into it. Initialize stops every coroutine started on this
 * component, including the per-card soul count-ups, and resets each card view.
 */
using Norberex.BaseSystem;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Scramble.Game.Gacha.Performance
{
	public class GachaLimitBreak : MonoBehaviour
	{
		/// <summary>CanvasGroup</summary>
		[SerializeField]
		private CanvasGroup m_canvasGroup;

		/// <summary>カード情報</summary>
		[SerializeField]
		private GachaLimitBreakParts[] m_cards;

		/// <summary>座標</summary>
		[SerializeField]
		private GachaLimitBreakPosition m_pos;

		/// <summary>終わった時に呼ぶコールバック</summary>
		private Action m_callback;

		/// <summary>スキップしたかどうか</summary>
		private bool m_isSkip;

		/// <summary>透明度</summary>
		private float alpha
		{
			set
			{
				if (m_canvasGroup != null)
				{
					m_canvasGroup.alpha = value;
				}
			}
		}

		/// <summary>
		/// 限界突破演出の初期化
		/// </summary>
		public void Setup(GachaCardData[] datas, Action callback)
		{
			m_callback = callback;
			gameObject.SetActive(true);
			alpha = 1f;
			// Cleared before the coroutine starts, because LimitBreakFlow reads it on entry.
			m_isSkip = false;
			StartCoroutine(LimitBreakFlow(datas));
		}

		/// <summary>
		/// カードを奥から順に非表示
		/// </summary>
		public IEnumerator CardHide()
		{
			// Walks the views from last to first, 0.06 s apart. Duplicates (sameIndex != 0) are
			// skipped because they deactivate themselves once they merge into their lead card, so
			// only lead cards slide out.
			foreach (var card in m_cards.Reverse())
			{
				if (card.sameIndex != 0)
				{
					continue;
				}
				card.CardHide();
				yield return new WaitForSeconds(0.06f);
			}
		}

		/// <summary>
		/// 演出終了時に初期状態に戻す
		/// </summary>
		public void Initialize()
		{
			// Coroutines are stopped first so that a running flow does not keep driving cards
			// after they are reset below.
			StopAllCoroutines();
			alpha = 0f;
			gameObject.SetActive(false);
			foreach (var card in m_cards)
			{
				card.Setup();
			}
		}

		/// <summary>
		/// スキップ
		/// </summary>
		public void Skip()
		{
			SoundResource soulRes = SoundNameList.GetResource(SoundNameList.SE.GACHA_GET_SOUL);
			soulRes.isLoop = true;
			SoundSystem.instance.Stop(soulRes);
			m_isSkip = true;
		}

		/// <summary>
		/// 限界突破演出の流れ
		/// </summary>
		private IEnumerator LimitBreakFlow(GachaCardData[] datas)
		{
			// Checked once on entry. After that the steps run to completion and end by invoking
			// m_callback, so Setup must be given a non-null callback.
			if (m_isSkip)
			{
				yield break;
			}
			// カードの移動
			yield return SortCard(datas);
			yield return new WaitForSeconds(0.2f);
			// 限界突破ゲージのアニメ
			yield return LimitBreakGauge(datas);
			// 限界突破演出
			yield return LimitBreakPerformance(datas);
			// ソウルゲージのアニメ
			yield return SoulGauge(datas);
			// かぶったカード枚数のセット
			SetQuantity(datas);
			// 終了
			m_callback();
		}

		/// <summary>
		/// カードの移動
		/// </summary>
		private IEnumerator SortCard(GachaCardData[] datas)
		{
			// Every view, including any beyond datas.Length, has its tweens stopped and its anchor
			// shown through MoveCard before any endpoints are assigned.
			for (int i = 0; i < m_cards.Length; i++)
			{
				m_cards[i].cardTween.enabled = false;
				m_cards[i].newTween.enabled = false;
				m_cards[i].MoveCard();
			}
			// typeCount is the number of entries not flagged is_same, and it selects which layout
			// table GachaLimitBreakPosition reads from.
			int typeCount = m_pos.GetTypeCount(datas);
			for (int i = 0; i < datas.Length; i++)
			{
				m_cards[i].cardTween.From = m_pos.GetCardFromPos(i);
				m_cards[i].cardTween.To = m_pos.GetCardToPos(i, typeCount, datas);
				m_cards[i].cardTween.duration = 0.2f;
				m_cards[i].newTween.From = m_pos.GetNewFromPos(i);
				m_cards[i].newTween.To = m_pos.GetNewToPos(i, typeCount, datas);
				if (m_cards[i].effectTween != null)
				{
					m_cards[i].effectTween.From = m_pos.GetEffectFromPos(i);
					m_cards[i].effectTween.To = m_pos.GetEffectToPos(i, typeCount, datas);
				}
				// sameIndex is how many earlier entries share this master_id. nowSameIndex starts
				// as a copy of it and is counted down by LimitBreakGauge as the card slides.
				int sameIndex = m_pos.GetSameIndex(i, datas);
				m_cards[i].nowSameIndex = sameIndex;
				m_cards[i].sameIndex = sameIndex;
				// かぶったカード枚数分ゲージを動かす分
				m_cards[i].limitBreakCount = GetLimitBreakCount(i, datas);
			}
			// Tweens are re-enabled together, only after every endpoint has been written.
			foreach (var card in m_cards)
			{
				card.cardTween.enabled = true;
				card.newTween.enabled = true;
				if (card.effectTween != null)
				{
					card.effectTween.enabled = true;
				}
			}
			// 8種類のときは鳴らさない
			if (typeCount != 8)
			{
				SoundResource flickRes = SoundNameList.GetResource(SoundNameList.SE.FLICK);
				SoundSystem.instance.Play(flickRes);
			}
			yield return null;
		}

		/// <summary>
		/// 限界突破ゲージのアニメ
		/// </summary>
		private IEnumerator LimitBreakGauge(GachaCardData[] datas)
		{
			for (int i = 0; i < datas.Length; i++)
			{
				if (datas[i].is_same == true)
				{
					continue;
				}
				// A lead card's now_limit_exp is overwritten with that of its last duplicate, so
				// the gauge shows the exp after all duplicates are applied. This mutates the
				// caller's data: a lead with 10 and duplicates with 20 and 30 ends up with 30.
				var sameCard = GetSameData(datas, datas[i].master_id);
				if (sameCard != null && sameCard.Length > 0)
				{
					datas[i].now_limit_exp = sameCard[sameCard.Length - 1].now_limit_exp;
				}
				m_cards[i].SetupLimitBreakGauge(datas[i]);
			}
			yield return new WaitForSeconds(0.5f);
			// 新規の場合演出をスキップ
			for (int i = 0; i < datas.Length; i++)
			{
				// ForceMinus runs once on the gauge of each entry not flagged is_new, before the
				// tick loop.
				if (datas[i].is_new != true)
				{
					m_cards[i].ForceMinus();
				}
			}
			yield return new WaitForSeconds(0.1f);
			bool isEnd = false;
			// Each 0.1 s tick advances every view once. The loop stops after the tick in which no
			// view still has a nonzero nowSameIndex. Example: a lead and two duplicates (sameIndex
			// 0, 1, 2). Tick 1 gives 0, 0, 1 and moves the lead's limitBreakCount from 2 to 1.
			// Tick 2 gives 0, 0, 0 and moves it from 1 to 0, which ends the loop. A view at 1
			// reaches 0 inside its own call, so it does not extend the loop.
			while (isEnd != true)
			{
				isEnd = true;
				for (int i = 0; i < m_cards.Length; i++)
				{
					// ゲージを進める
					m_cards[i].LimitBreakGauge(m_pos);
					if (m_cards[i].nowSameIndex != 0)
					{
						isEnd = false;
					}
				}
				yield return new WaitForSeconds(0.1f);
			}

			// Gauge tween animations start only after every duplicate has merged.
			StartTweenAnim();
		}

		/// <summary>
		/// 限界突破演出
		/// </summary>
		private IEnumerator LimitBreakPerformance(GachaCardData[] datas)
		{
			bool isEndAction = false;
			for (int i = 0; i < datas.Length; i++)
			{
				if (datas[i].is_same == true)
				{
					continue;
				}
				var sameCard = GetSameData(datas, datas[i].master_id);
				if (sameCard != null && sameCard.Length > 0)
				{
					// This repeats the copy made in LimitBreakGauge. Duplicates are unchanged, so
					// the value stays the last duplicate's.
					datas[i].now_limit_exp = sameCard[sameCard.Length - 1].now_limit_exp;
				}
				isEndAction = false;
				m_cards[i].LimitBreakPerformance(datas[i], () => { isEndAction = true; });
				// Performances run one card at a time. This yields each frame until the card
				// invokes its callback, so the flow waits as long as that callback is pending.
				while (isEndAction != true)
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// ソウルゲージのアニメ
		/// </summary>
		private IEnumerator SoulGauge(GachaCardData[] datas)
		{
			// ソウルが増えていないなら実行する必要がない
			var isGetSoul = datas.Where(item => item.card_overlap_result.soul != 0).Count() > 0;
			if (isGetSoul == false)
			{
				yield break;
			}
			yield return new WaitForSeconds(0.3f);
			// ソウルフレーム表示！
			for (int i = 0; i < datas.Length; i++)
			{
				// Duplicates get zero soul, so their CountUpSoul returns at once.
				if (datas[i].is_same)
				{
					m_cards[i].SetActiveSoulFrame(0, false);
					continue;
				}
				int soulAmount = datas[i].card_overlap_result.soul;
				bool isLimitBreakMax = datas[i].card_overlap_result.is_limit_break_max;
				// 同じカードをチェック
				var sameDatas = GetSameData(datas, datas[i].master_id);
				if (sameDatas != null && sameDatas.Length > 0)
				{
					// The lead sums its own soul with every duplicate's and takes
					// is_limit_break_max from the last duplicate. Example: a lead with 0 and
					// duplicates with 10 and 20 shows 30.
					foreach (var item in sameDatas)
					{
						soulAmount += item.card_overlap_result.soul;
						isLimitBreakMax = item.card_overlap_result.is_limit_break_max;
					}
				}
				m_cards[i].SetActiveSoulFrame(soulAmount, isLimitBreakMax);
			}
			yield return new WaitForSeconds(0.5f);
			// ソウルゲージアップ！
			SoundResource res = SoundNameList.GetResource(SoundNameList.SE.GACHA_GET_SOUL);
			// Looping sound. It is stopped below once every count-up ends, or by Skip, which
			// builds the same resource.
			res.isLoop = true;
			SoundSystem.instance.Play(res);
			for (int i = 0; i < datas.Length; i++)
			{
				// Count-ups run in parallel and are started on this component, so Initialize's
				// StopAllCoroutines also ends them.
				StartCoroutine(m_cards[i].CountUpSoul());
			}
			yield return null;
			// Waits on each view in turn. Since all of them run in parallel, this finishes when
			// the slowest one does.
			foreach (var card in m_cards)
			{
				while (card.isSoulCountingUp)
				{
					yield return null;
				}
			}
			SoundSystem.instance.Stop(res);
		}

		/// <summary>
		/// かぶったカード数を表示
		/// </summary>
		private void SetQuantity(GachaCardData[] datas)
		{
			for (int i = 0; i < datas.Length; i++)
			{
				var quantity = 0;
				// Lead cards show 1 plus their duplicates, so a lead with two duplicates shows 3.
				// Duplicates get 0, which hides their badge.
				if (datas[i].is_same == false)
				{
					quantity = 1;
					var sameData = GetSameData(datas, datas[i].master_id);
					quantity += (sameData == null || sameData.Length == 0) ? 0 : sameData.Length;
				}
				m_cards[i].SetQuantity(quantity);
			}
		}

		/// <summary>
		/// 限界突破ゲージのアニメーション開始
		/// </summary>
		private void StartTweenAnim()
		{
			foreach (var parts in m_cards)
			{
				parts.StartTweenAnim();
			}
		}

		/// <summary>
		/// かぶったカード枚数を返す
		/// </summary>
		private int GetLimitBreakCount(int index, GachaCardData[] datas)
		{
			if (datas[index].is_same == true)
			{
				return 0;
			}
			int limitBreakCount = 0;
			var sameData = GetSameData(datas, datas[index].master_id);
			// GetSameData returns an array built from a list and never null, so no null check is
			// needed here.
			limitBreakCount += sameData.Length;
			return limitBreakCount;
		}

		/// <summary>
		/// 同じカードをかぶったカードを返す
		/// </summary>
		private GachaCardData[] GetSameData(GachaCardData[] datas, int cardMasterId)
		{
			var list = new System.Collections.Generic.List<GachaCardData>();
			foreach(var data in datas)
			{
				// Only entries flagged is_same match, so the lead entry itself is never included.
				if(data.is_same == true && data.master_id == cardMasterId)
				{
					list.Add(data);
				}
			}
			return list.ToArray();
		}
	}
}
