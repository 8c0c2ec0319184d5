/*
 * Drives the card-opening sequence of a gacha result. Setup pushes each card's display rarity into
 * the Animator, clears the previous effects and prepares each GachaCardParts in turn. CardSkip
 * then follows the Animator's layer 0 clips and lets the skip button speed up each card's open
 * clip. Skip stops this component's coroutines and marks the flow as skipped. Each time the skip
 * button's runtime listeners are rebuilt, the current callback is paired with the button's sound
 * effect.
 */
using System.Collections;
using System.Collections.Generic;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

namespace Scramble.Game.Gacha.Performance
{
	public class GachaCard : UnityEngine.MonoBehaviour
	{
		const string CARD_RARITY_TRIGGER = "card_0{0}_rarity";
		const string CARD_STAY_ANIM = "gacha_card_open_0{0}";

		[UnityEngine.SerializeField]
		UnityEngine.Animator		                m_animator;
		[UnityEngine.SerializeField]
		GachaCardParts[]			                m_cards;
		[UnityEngine.SerializeField]
		UnityEngine.UI.Button		                m_skipBtn;
		[UnityEngine.SerializeField]
		GachaSePlayer				                m_sePlayer;
		bool						                m_isSkip;
		[UnityEngine.SerializeField]
		public float		                        m_skipSpeed = 5.0f;
		[UnityEngine.SerializeField]
		public float                                m_changeSoulTime = 0.5f;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="datas">ガチャで取得したカードデータ.</param>
		public IEnumerator Setup(GachaCardData[] datas, bool isHide)
		{
			m_isSkip = false;
            
			SetAnimator(datas, isHide);
			DestroyEffect();
            
			// datas needs at least as many entries as m_cards, because each part reads datas[i].
			// The parts load one after another, and each waits for its card view.
			for(int i = 0; i < m_cards.Length; i++)
			{
				yield return m_cards[i].Setup(datas[i], isHide);
			}

			// Until CardSkip installs the speed-up, a click on the skip button only plays its
			// sound.
			SetSkipBtnCallback(()=>{});
		}

		public void DestroyEffect()
		{
			for(int i = 0; i < m_cards.Length; i++)
			{
				m_cards[i].DestroyEffect();
			}
		}

		void SetAnimator(GachaCardData[] datas, bool isHide)
		{
			ServerDataPool sPool = ServerDataPool.Instance;

			for(int i = 0; i < datas.Length; i++)
			{
				var id = datas[i].master_id;
				CardMasterData card = sPool.GetList(ServerDataPool.eDataType.CardMasterData).Search(id.ToString()) as CardMasterData;
				int rarity = GetRarity(card, isHide);
				// The parameter name puts the one-based index after a literal 0, so the first card
				// sets card_01_rarity.
				m_animator.SetInteger(string.Format(CARD_RARITY_TRIGGER, (i + 1)), rarity);
			}
		}

		int GetRarity(CardMasterData data, bool isHide)
		{
			// Master rarity is shifted down by one, so rarity 4 gives 3, which becomes 4 when the
			// result is hidden.
			int rarity = data.rarity - 1;

			if(rarity == 3 && isHide)
				rarity = 4;

		    return rarity;
		}

		/// <summary>
		/// スキップボタン処理
		/// </summary>
		public IEnumerator CardSkip()
		{
			UnityEngine.AnimatorClipInfo clipInfo = m_animator.GetCurrentAnimatorClipInfo(0)[0];
			m_animator.speed = 1.0f;
			while(!m_isSkip)
			{
				clipInfo = m_animator.GetCurrentAnimatorClipInfo(0)[0];
				if(clipInfo.clip.name.Contains("gacha_card_open"))
					break;
				yield return null;
			}
			m_skipBtn.gameObject.SetActive(true);
			m_animator.speed = 1.0f;
			m_sePlayer.isSkip = false;
			SetSkipBtnCallback(()=>
				{
					m_animator.speed = m_skipSpeed;
					m_sePlayer.isSkip = true;
				});
					
			// Each card's wait ends when the clip named for it stops playing or Skip is called.
			// Speed and the SE skip flag are then reset, so a skip press only speeds up the card
			// that is currently opening.
			for(int i = 0; i < m_cards.Length; i++)
			{
				while(clipInfo.clip.name.Contains(string.Format(CARD_STAY_ANIM, (i + 1))))
				{
					clipInfo = m_animator.GetCurrentAnimatorClipInfo(0)[0];
					if(m_isSkip)
					{
						break;
					}
					yield return null;
				}
				m_animator.speed = 1.0f;
				m_sePlayer.isSkip = false;
			}
		}

		public void Skip()
		{
			StopAllCoroutines();
			m_isSkip = true;
		}

		void SetSkipBtnCallback(System.Action callback)
		{
			m_skipBtn.onClick.RemoveAllListeners();
			m_skipBtn.onClick.AddListener(()=>
			{
				callback.Invoke();
			});
			SoundResource res = SoundNameList.GetResource(m_skipBtn.GetComponent<ButtonSetSe>().GetSE());
			m_skipBtn.onClick.AddListener(()=>
			{
				SoundSystem.instance.Play(res, null);
			});
		}
	}
}
