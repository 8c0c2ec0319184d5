/*
 * Prepares one card slot of the gacha opening. The card view loads at a waiting anchor and moves
 * to its display anchor once loaded. Flash and glow prefabs, chosen by rarity, card type, the new
 * flag and the hidden flag, are then instantiated, parented to their anchors and activated. Every
 * instance is tracked in m_effectObjs until DestroyEffect removes it, so DestroyEffect must run
 * before Setup to create that list. MoveSameCard later rebinds the card view and the two
 * remembered effects to the limit-break anchors.
 */
using System.Collections;
using System.Collections.Generic;
using Scramble.Game.Common.Card;
using Scramble.Game.Master;
using Scramble.Lib.Util;
using Norberex.BaseSystem.AB;

namespace Scramble.Game.Gacha.Performance
{
	public class GachaCardParts : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField]
		CardView					    m_cardView;
		[UnityEngine.SerializeField]
		UnityEngine.Transform		    m_cardAnchor;
		[UnityEngine.SerializeField]
		UnityEngine.Transform		    m_cardWaitAnchor;
		[UnityEngine.SerializeField]
		UnityEngine.Transform	        m_cardLimitBreakAnchor;
		[UnityEngine.SerializeField]
		UnityEngine.Transform		    m_openFlashAnchor;
		[UnityEngine.SerializeField]
		UnityEngine.Transform		    m_rOpenFlashAnchor;
		[UnityEngine.SerializeField]
		UnityEngine.Transform		    m_sOpenFlashAnchor;
		[UnityEngine.SerializeField]
		UnityEngine.Transform		    m_uOpenFlashAnchor;
		[UnityEngine.SerializeField]
		UnityEngine.Transform		    m_beforeOpeningAnchor;
		[UnityEngine.SerializeField]
		UnityEngine.Transform		    m_afterOpeningAnchor;
		[UnityEngine.SerializeField]
		UnityEngine.Transform		    m_soulFlashAnchor;
		[UnityEngine.SerializeField]
		UnityEngine.Transform		    m_newAnchor;
	    [UnityEngine.SerializeField]
        UnityEngine.Transform           m_newLimitBreakAnchor;
	    [UnityEngine.SerializeField]
        UnityEngine.Transform           m_afterOpeningLimitBreakAnchor;
        
		/// <summary>
		/// Owns every effect instance GetAsset made for the current card; it is null until the
		/// first DestroyEffect.
		/// </summary>
		List<UnityEngine.GameObject>    m_effectObjs;
		/// <summary>
		/// The rarity glow instance, remembered so MoveSameCard can move it together with the card;
		/// it stays null when no glow was made.
		/// </summary>
		UnityEngine.GameObject          m_afterOpeningEffect;
	    UnityEngine.GameObject          m_newEffect;
        
		public bool isSoul
		{
			get; private set;
		}

		public bool isNew
		{
			get;
			private set;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public IEnumerator Setup(GachaCardData data, bool isHide)
		{
			isSoul = false;
			isNew = false;
			CardMasterData master = data.cardMasterData;

			yield return SetCard(master);
			SetEffect(master, data.is_new, isHide);
		    ActiveEffect();
		}

		public void DestroyEffect()
		{
		    //ガチャ演出用のカードを消す
		    if(m_effectObjs != null)
		    {
		        for(int i = 0; i < m_effectObjs.Count; i++)
		        {
		            // DestroyImmediate removes the old instances at once rather than at the end of
		            // the frame, before the list is replaced.
		            DestroyImmediate(m_effectObjs[i]);
		        }
		    }

		    m_effectObjs = new List<UnityEngine.GameObject>();
			m_afterOpeningEffect = null;
            m_newEffect = null;
		}

		/// <summary>
		/// カードシャッター用のカードを持ってくる
		/// </summary>
		public void MoveSameCard()
		{
			UGUIUtil.BindTransform(m_cardLimitBreakAnchor, m_cardView.transform);
            // The effect references are null after DestroyEffect or when their prefab was missing,
            // and in that case only the card view moves.
            if(m_newEffect)
            {
                UGUIUtil.BindTransform(m_newLimitBreakAnchor, m_newEffect.transform);
            }
            if(m_afterOpeningEffect)
            {
                UGUIUtil.BindTransform(m_afterOpeningLimitBreakAnchor, m_afterOpeningEffect.transform);
            }
		}

		/// <summary>
		/// カードを用意
		/// </summary>
		IEnumerator SetCard(CardMasterData data)
		{
			UGUIUtil.BindTransform(m_cardWaitAnchor, m_cardView.transform);

			m_cardView.Setup(data);

			// The card waits at the wait anchor while its view loads and moves to the display
			// anchor only once isLoaded is true. If it never loads, Setup never finishes.
			while(!m_cardView.isLoaded)
				yield return null;

			UGUIUtil.BindTransform(m_cardAnchor, m_cardView.transform);
		}

		void SetEffect(CardMasterData data, bool is_new, bool is_hide)
		{
			int rarity = data.rarity;
			CardMasterData.eCardType cardType = data.card_type_enum;

			// Every card gets the common flash and, when new, the new badge. Rarity then adds more
			// effects, and a rarity matching none of the three listed values adds nothing.
			CreateCommonEffect();
			CreateNewEffect(is_new);
			
			if(rarity == (int)CardMasterData.eRarity.RARE)
				CreateRareEffect(cardType);
			else if(rarity == (int)CardMasterData.eRarity.SUPERRARE)
				CreateSuperRareEffect(cardType);
			else if(rarity == (int)CardMasterData.eRarity.ULTIMATERARE)
				CreateLegendRareEffect(cardType, is_hide);
		}

		void CreateCommonEffect()
		{
			var obj = GetAsset("open_flash");

			if(obj == null)
				return;

			UGUIUtil.BindTransform(m_openFlashAnchor, obj.transform);
			m_effectObjs.Add(obj);
		}

        void CreateNewEffect(bool is_new)
        {
            if(!is_new)
                return;

            // The flag is set before the prefab is loaded, so isNew is true for a new card even if
            // its prefab is missing.
            isNew = true;

            var obj = GetAsset("new");

            if(obj == null)
                return;

            UGUIUtil.BindTransform(m_newAnchor, obj.transform);
            m_effectObjs.Add(obj);
            m_newEffect = obj;
        }

		void CreateSoulEffect(CardMasterData.eCardType type)
		{
			UnityEngine.GameObject obj;

			if(type == CardMasterData.eCardType.ARTIFACT)
				obj = GetAsset("soulflash_tw");
			else if(type == CardMasterData.eCardType.MAGIC)
				obj = GetAsset("soulflash_mg");
			else
				obj = GetAsset("soulflash_sv");

			if(obj == null)
				return;

			UGUIUtil.BindTransform(m_soulFlashAnchor, obj.transform);
			m_effectObjs.Add(obj);
		}

		void CreateRareEffect(CardMasterData.eCardType type)
		{
			var obj = GetAsset("r_openflash");

			if(obj != null)
			{
				UGUIUtil.BindTransform(m_rOpenFlashAnchor, obj.transform);
				m_effectObjs.Add(obj);
			}

			UnityEngine.GameObject growEffect = null;

			// The card type picks the glow prefab: ARTIFACT loads the _tw variant, MAGIC the _mg
			// one, and any other type the _sv one. The same choice repeats for each rarity.
			if(type == CardMasterData.eCardType.ARTIFACT)
				growEffect = GetAsset("card_grow_r_tw");
			else if(type == CardMasterData.eCardType.MAGIC)
				growEffect = GetAsset("card_grow_r_mg");
			else
				growEffect = GetAsset("card_grow_r_sv");

			if(growEffect == null)
				return;

			UGUIUtil.BindTransform(m_afterOpeningAnchor, growEffect.transform);
			m_effectObjs.Add(growEffect);
			m_afterOpeningEffect = growEffect;
		}

		void CreateSuperRareEffect(CardMasterData.eCardType type)
		{
			var obj = GetAsset("s_openflash");

			if(obj != null)
			{
				UGUIUtil.BindTransform(m_sOpenFlashAnchor, obj.transform);
				m_effectObjs.Add(obj);
			}

			// Super rare adds a flash at the before-opening anchor, on top of the open flash and
			// glow that rare also uses.
			var flashEffect = GetAsset("s_flash");

			if(flashEffect != null)
			{
				UGUIUtil.BindTransform(m_beforeOpeningAnchor, flashEffect.transform);
				m_effectObjs.Add(flashEffect);
			}

			UnityEngine.GameObject growEffect = null;

			if(type == CardMasterData.eCardType.ARTIFACT)
				growEffect = GetAsset("card_grow_s_tw");
			else if(type == CardMasterData.eCardType.MAGIC)
				growEffect = GetAsset("card_grow_s_mg");
			else
				growEffect = GetAsset("card_grow_s_sv");

			if(growEffect == null)
				return;

			UGUIUtil.BindTransform(m_afterOpeningAnchor, growEffect.transform);
			m_effectObjs.Add(growEffect);
			m_afterOpeningEffect = growEffect;
		}

		void CreateLegendRareEffect(CardMasterData.eCardType type, bool isHide)
		{
			var obj= GetAsset("u_openflash");

			if(obj != null)
			{
				UGUIUtil.BindTransform(m_uOpenFlashAnchor, obj.transform);
				m_effectObjs.Add(obj);
			}

			// A hidden result skips the pre-opening flash, so the ultimate rare shows it only when
			// it is not hidden.
			if(!isHide)
			{
				var flashEffect = GetAsset("u_flash");

				if(flashEffect != null)
				{
					UGUIUtil.BindTransform(m_beforeOpeningAnchor, flashEffect.transform);
					m_effectObjs.Add(flashEffect);
				}
			}

			UnityEngine.GameObject growEffect = null;

			if(type == CardMasterData.eCardType.ARTIFACT)
				growEffect = GetAsset("card_grow_u_tw");
			else if(type == CardMasterData.eCardType.MAGIC)
				growEffect = GetAsset("card_grow_u_mg");
			else
				growEffect = GetAsset("card_grow_u_sv");

			if(growEffect == null)
				return;

			UGUIUtil.BindTransform(m_afterOpeningAnchor, growEffect.transform);
			m_effectObjs.Add(growEffect);
			m_afterOpeningEffect = growEffect;
		}

	    void ActiveEffect()
	    {
	        // Activating each tracked instance makes it visible regardless of the active state
	        // saved in its prefab.
	        for(int i = 0; i < m_effectObjs.Count; i++)
	        {
	            m_effectObjs[i].SetActive(true);
	        }
	    }

		UnityEngine.GameObject GetAsset(string path)
		{
			var assetManager = AssetManager.Instance;
			// Each call loads the prefab under the singleassets/ path and instantiates a new copy,
			// so every effect is a separate object owned through m_effectObjs. A missing prefab
			// returns null, and callers skip it.
			var prefab = assetManager.GetAsset("singleassets/" + path, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;

			return prefab == null ? null : UnityEngine.Object.Instantiate(prefab);
		}
	}
}
