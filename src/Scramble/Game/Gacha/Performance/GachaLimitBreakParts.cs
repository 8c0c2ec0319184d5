/*
 * One card view in the duplicate-card sequence, driven step by step by GachaLimitBreak. The parent
 * sets three per-card counters: sameIndex (a fixed ordinal among entries sharing a master_id),
 * nowSameIndex (counted down as a duplicate slides toward its lead) and limitBreakCount
 * (duplicates the lead's gauge has yet to consume). LimitBreakGauge is called once per tick: lead
 * views consume gauge steps, while duplicate views slide one slidePos closer and deactivate on
 * arrival. The soul values stored by SetActiveSoulFrame decide whether CountUpSoul runs and
 * whether it uses the normal or the extra soul frame. isSoulCountingUp lets the parent wait for
 * the count-up to finish.
 */
using UnityEngine;
using System.Collections;
using Scramble.Game.Master;
using Scramble.Game.Common.Performance;
using Scramble.Game.Common;
using Scramble.Game.Sound;
using Norberex.BaseSystem.Sound;

namespace Scramble.Game.Gacha.Performance
{
	public class GachaLimitBreakParts : MonoBehaviour
	{
		/// <summary>anchor</summary>
		[SerializeField]
		Transform m_anchor = default;
		/// <summary>カードのパーツ</summary>
		[SerializeField]
		GachaCardParts m_cardParts = default;
		/// <summary>待機カード(常に動かさない)のアンカー</summary>
		[SerializeField]
		Transform m_waitCardAnchor = default;
		/// <summary>カードの座標を移動させるためのコンポーネント</summary>
		[SerializeField]
		YTweenPosition m_cardTween = default;
		/// <summary>NEWの座標を移動させるためのコンポーネント</summary>
		[SerializeField]
		YTweenPosition m_newTween = default;
		/// <summary>限界突破ゲージのオブジェクト</summary>
		[SerializeField]
		GameObject m_gaugeObj = default;
		/// <summary>限界突破ゲージ</summary>
		[SerializeField]
		MenuParts_LimitBreakGauge m_limitBreakGauge = default;
		/// <summary>ソウル変化演出</summary>
		[SerializeField]
		GameObject m_soulEffectObj = default;
		/// <summary>ソウルオブジェクト</summary>
		[SerializeField]
		GameObject m_soulObj = default;
		/// <summary>ソウルゲージ</summary>
		[SerializeField]
		GachaSoulGauge m_soulGauge = default;
		/// <summary>エクストラ演出</summary>
		[SerializeField]
		GameObject m_soulExtraEffectObj = default;
		/// <summary>ソウル(エクストラ)オブジェクト</summary>
		[SerializeField]
		GameObject m_soulExtraObj = default;
		/// <summary>ソウルゲージ(エクストラ)</summary>
		[SerializeField]
		GachaSoulGauge m_soulExtraGauge = default;
		/// <summary>キラキラゲージエフェクト(ゲージが減らされたときもあるので専用のもの)</summary>
		[SerializeField]
		GameObject m_flashObj = default;
		/// <summary>エフェクトのオブジェクト</summary>
		[SerializeField]
		GameObject m_effect = default;
		/// <summary>
		/// Not serialized. It is resolved lazily by effectTween from m_effect and cleared by Setup.
		/// </summary>
		private YTweenPosition m_effectTween = null;
		/// <summary>anchorのCanvasGroup</summary>
		[SerializeField]
		CanvasGroup m_anchorCanvasGroup = default;
		/// <summary>かぶったカードの数obj</summary>
		[SerializeField]
		GameObject m_quantityObj = default;
		/// <summary>かぶったカードの数text</summary>
		[SerializeField]
		UnityEngine.UI.Text m_quantityText = default;

		/// <summary>カードの座標を移動させるためのコンポーネント</summary>
		public YTweenPosition cardTween
		{
			get
			{
				return m_cardTween;
			}
		}
		/// <summary>NEWの座標を移動させるためのコンポーネント</summary>
		public YTweenPosition newTween
		{
			get
			{
				return m_newTween;
			}
		}
		/// <summary>エフェクトのオブジェクトのTweenPositionを取得(演出で使うもの限定)</summary>
		public YTweenPosition effectTween
		{
			get
			{
				if (m_effectTween != null)
				{
					return m_effectTween;
				}
				// The search covers m_effect itself and its active children, and caches the first
				// one carrying a YTweenPosition. When there is none, null is returned and the
				// search runs again on the next access.
				var trans = m_effect.GetComponentsInChildren<Transform>();
				foreach (var item in trans)
				{
					if (item.GetComponent<YTweenPosition>() != null)
					{
						m_effectTween = item.GetComponent<YTweenPosition>();
						break;
					}
				}
				return m_effectTween;
			}
		}
		/// <summary>ソウルがカウントアップ中かどうか</summary>
		private bool m_isSoulCountingUp;
		public bool isSoulCountingUp
		{
			get
			{
				return m_isSoulCountingUp;
			}
		}

		/// <summary>ソウルの枚数</summary>
		private int m_getSoulQuantity = 0;
		public int getSoulQuantity
		{
			get
			{
				return m_getSoulQuantity;
			}
			set
			{
				m_getSoulQuantity = value;
			}
		}

		/// <summary>限界突破が最大かどうか</summary>
		private bool m_isLimitBreakMax = false;
		public bool isLimitBreakMax
		{
			get
			{
				return m_isLimitBreakMax;
			}
			set
			{
				m_isLimitBreakMax = value;
			}
		}

		/// <summary>
		/// 同じカードの中で何番目か
		/// 中央からのエフェクトが決まる
		/// 0なら中央
		/// </summary>
		private int m_sameIndex;
		public int sameIndex
		{
			get
			{
				return m_sameIndex;
			}
			set
			{
				m_sameIndex = value;
			}
		}

		/// <summary>
		/// 残りのかぶったカードの個数
		/// これが0のカードが中央へ移動する
		/// </summary>
		private int m_nowSameIndex;
		public int nowSameIndex
		{
			get
			{
				return m_nowSameIndex;
			}
			set
			{
				m_nowSameIndex = value;
			}
		}
		
		/// <summary>
		/// かぶったカードの数
		/// 限界突破回数に加算される
		/// </summary>
		private int m_limitBreakCount;
		public int limitBreakCount
		{
			get
			{
				return m_limitBreakCount;
			}
			set
			{
				m_limitBreakCount = value;
			}
		}

		
		/// <summary>
		/// 初期化
		/// </summary>
		public void Setup()
		{
			// Resets visibility, tween state, the effect tween cache and the counting flag.
			// sameIndex, nowSameIndex, limitBreakCount and the soul values are not reset here.
			gameObject.SetActive(true);
			// 一通り非表示
			m_anchor.gameObject.SetActive(false);
			m_gaugeObj.SetActive(false);
			m_soulEffectObj.SetActive(false);
			m_soulObj.SetActive(false);
			m_soulExtraEffectObj.SetActive(false);
			m_soulExtraObj.SetActive(false);
			m_flashObj.SetActive(false);
			m_anchorCanvasGroup.alpha = 1f;
			// Tweenを無効に
			m_cardTween.enabled = false;
			m_newTween.enabled = false;
			m_effectTween = null;

			m_isSoulCountingUp = false;
			// 枚数非表示
			m_quantityObj.SetActive(false);
		}

		/// <summary>
		/// カードの移動
		/// </summary>
		public void MoveCard()
		{
			m_cardParts.MoveSameCard();
			m_anchor.gameObject.SetActive(true);
		}

		/// <summary>
		/// ゲージのセットアップ
		/// </summary>
		public void SetupLimitBreakGauge(GachaCardData data)
		{
			var master = CardMasterData.GetMaster(data.master_id);
			var nextExp = CardLimitbreakTablesMasterData.GetNextExp(data.now_limit_exp, master.rarity_enum);
			// prev_limit_exp, the exp before this draw, is compared with the next threshold
			// derived from now_limit_exp, which the parent has already set to the last duplicate's
			// value. When the threshold is reached, both the gauge and its container are hidden.
			bool isMax = nextExp <= data.prev_limit_exp;
			m_limitBreakGauge.gameObject.SetActive(isMax != true);
			m_gaugeObj.SetActive(isMax != true);
			m_limitBreakGauge.ForceSet(data.prev_limit_exp, data.cardMasterData, 0f);
		}

		/// <summary>
		/// ゲージをマイナス進める
		/// </summary>
		public void ForceMinus()
		{
			m_limitBreakGauge.ForceMinus();
		}

		/// <summary>
		/// ゲージのアニメーション
		/// </summary>
		public void LimitBreakGauge(GachaLimitBreakPosition pos)
		{
			// Lead view: each call consumes one remaining duplicate with one ForceMinus step and
			// shows the flash. The effect sound plays only when the se group reports nothing
			// playing.
			if (m_nowSameIndex == 0)
			{
				// 中心のカードなら突破演出を実行
				if (m_limitBreakCount != 0)
				{
					m_limitBreakGauge.ForceMinus();
					m_limitBreakCount--;
					m_flashObj.SetActive(true);
					if (SoundSystem.instance.GetGroupPlayingCount("se") == 0)
					{
						SoundResource gaugeRes = SoundNameList.GetResource(SoundNameList.SE.GACHA_LIMIT_BREAK_EFFECT);
						SoundSystem.instance.Play(gaugeRes);
					}
				}
			}
			else
			{
				// Duplicate view: moves one slidePos back toward its lead. GetCardToPos placed it
				// at slot + slidePos × sameIndex, so sameIndex calls bring it onto the lead's
				// slot. For example, sameIndex 2 goes from slot + 2·slide to slot + slide to slot.
				m_nowSameIndex--;
				// 中心に移動
				m_cardTween.enabled = false;
				m_cardTween.From = m_cardTween.To;
				m_cardTween.To = m_cardTween.From - pos.slidePos;
				m_cardTween.duration = 0.01f;
				m_cardTween.enabled = true;
				StartCoroutine(CardDeactive());
			}
		}

		private IEnumerator CardDeactive()
		{
			// Only a duplicate that has just arrived (nowSameIndex 0) is hidden. It first waits
			// the same 0.01 s as the slide tween, then deactivates its whole GameObject.
			if (m_sameIndex != 0 && m_nowSameIndex == 0)
			{
				yield return new WaitForSeconds(0.01f);
				gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// 限界突破演出
		/// </summary>
		public void LimitBreakPerformance(GachaCardData data, System.Action callback)
		{
			var master = CardMasterData.GetMaster(data.master_id);
			var nowLimitBreakCount = CardLimitbreakTablesMasterData.GetLimitBreakCount(data.now_limit_exp, master.rarity_enum);
			var beforeLimitBreakCount = CardLimitbreakTablesMasterData.GetLimitBreakCount(data.prev_limit_exp, master.rarity_enum);
			var nextExp = CardLimitbreakTablesMasterData.GetNextExp(data.now_limit_exp, master.rarity_enum);
			// Here isMax uses now_limit_exp, whereas SetupLimitBreakGauge compares prev_limit_exp.
			bool isMax = nextExp <= data.now_limit_exp;
			m_limitBreakGauge.gameObject.SetActive(isMax != true);
			// The shared performance plays only when the limit-break count at now_limit_exp
			// differs from the count at prev_limit_exp. Otherwise callback is invoked directly.
			// The parent waits on that callback.
			if (nowLimitBreakCount != beforeLimitBreakCount)
			{
				// ゲージのセットアップ
				Menu_CommonPerformance.Instance.Setup_LimitBreak(data.master_id, data.now_limit_exp, data.prev_limit_exp, 0, 0, () =>
				{
					m_gaugeObj.SetActive(true);
					m_limitBreakGauge.canvasGroup = 0f;
					m_limitBreakGauge.ForceSet(data.now_limit_exp, data.cardMasterData, -1f);
					callback();
				});
			}
			else
			{
				callback();
			}
		}

		/// <summary>
		/// ソウルフレーム表示
		/// </summary>
		public void SetActiveSoulFrame(int soul, bool isLimitBreakMax)
		{
			// The values are stored even when soul is 0, so CountUpSoul later sees zero and
			// returns at once. isLimitBreakMax chooses the extra frame and gauge over the normal
			// ones.
			m_getSoulQuantity = soul;
			m_isLimitBreakMax = isLimitBreakMax;
			if (soul == 0)
			{
				return;
			}
			var obj = isLimitBreakMax ? m_soulExtraObj : m_soulObj;
			var gauge = m_isLimitBreakMax ? m_soulExtraGauge : m_soulGauge;
			obj.SetActive(true);
			gauge.Setup();
		}

		/// <summary>
		/// SE出しながらソウルゲージのカウントアップ
		/// </summary>
		public IEnumerator CountUpSoul()
		{
			if (m_getSoulQuantity == 0)
			{
				yield break;
			}
			var effect = m_isLimitBreakMax ? m_soulExtraEffectObj : m_soulEffectObj;
			var gauge = m_isLimitBreakMax ? m_soulExtraGauge : m_soulGauge;
			// The flag brackets StartCount. It is set before the first yield, so it is already
			// true when the parent's StartCoroutine call returns.
			m_isSoulCountingUp = true;
			effect.SetActive(true);
			yield return gauge.StartCount(m_getSoulQuantity);
			effect.SetActive(false);
			m_isSoulCountingUp = false;
		}

		/// <summary>
		/// 限界突破ゲージアニメーションを開始する
		/// </summary>
		public void StartTweenAnim()
		{
			m_limitBreakGauge.tweenActive = true;
		}

		/// <summary>
		/// カードを非表示に
		/// </summary>
		public void CardHide()
		{
			// Slides the card 1000 units down from its current target over 0.23 s. The tween is
			// disabled while From and To are rewritten.
			m_cardTween.enabled = false;
			m_cardTween.duration = 0.23f;
			m_cardTween.From = m_cardTween.To;
			m_cardTween.To = m_cardTween.From - new Vector3(0f, 1000f, 0f);
			m_cardTween.enabled = true;
		}

		/// <summary>
		/// かぶったカードの数をセットする
		/// </summary>
		public void SetQuantity(int quantity)
		{
			// A quantity of 0 hides the badge, but the text is still written.
			m_quantityObj.SetActive(0 < quantity);
			m_quantityText.text = quantity.ToString();
		}
	}
}
