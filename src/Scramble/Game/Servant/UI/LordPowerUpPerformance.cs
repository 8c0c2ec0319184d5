/*
 * Plays the lord level-up presentation. It shows the lord's artwork and the before and after
 * levels, then lists the card parameters that change with the level-up in a pool of effect slots
 * driven by a PlayMaker FSM. Slots register through OnInstanceEffectParams, which keeps them
 * sorted by their parent's sibling order and mirrors them into the FSM array "params". The Setup
 * coroutine is meant to finish before Open sends NEXT to the FSM; Close hides the object and
 * raises onClose.
 */
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scramble.Game.Servant.UI
{
	public class LordPowerUpPerformance : MonoBehaviour
	{
		[SerializeField]
		private Image m_LordImage;

		[SerializeField]
		private PlayMakerFSM m_fsm;

		[SerializeField]
		private Text m_beforeLevel;

		[SerializeField]
		private Text m_afterLevel;

		private GameObject m_cachedGameObject;

		private Transform m_cachedTransform;

		/// <summary>
		/// Effect slots in display order. Setup fills them front to back and disables the rest.
		/// </summary>
		private List<PowerupEffectsParameters> m_effectsParams = new List<PowerupEffectsParameters>();

		public UnityEvent onClose = new UnityEvent();

		public PlayMakerFSM fsm
		{
			get
			{
				return this.m_fsm;
			}
		}

		public GameObject cachedGameObject
		{
			get
			{
				if (this.m_cachedGameObject == null)
				{
					this.m_cachedGameObject = base.gameObject;
				}
				return this.m_cachedGameObject;
			}
		}

		public Transform cachedTransform
		{
			get
			{
				if (this.m_cachedTransform == null)
				{
					this.m_cachedTransform = base.transform;
				}
				return this.m_cachedTransform;
			}
		}

		private void Awake()
		{
			this.m_cachedGameObject = base.gameObject;
			this.m_cachedTransform = base.transform;
		}

		private void Start()
		{
		}

		private void Update()
		{
		}

		public void Init()
		{
		}

		public IEnumerator Setup(int lordId, int nowLevel, int nextLevel)
		{
			// Yields a frame before and after loading the sprite, so the asset load and the
			// activation happen on separate frames.
			yield return null;
			LordMasterData loadMaster = LordMasterData.GetMaster(lordId);
			this.m_LordImage.sprite = (AssetManager.Instance.GetSingleAsset("enhance_load_" + loadMaster.model_asset, typeof(Sprite)) as Sprite);
			yield return null;
			this.cachedGameObject.SetActive(true);
			FadeManager.Instance.FadeIn(0.5f, null);
			this.m_beforeLevel.text = nowLevel.ToString();
			this.m_afterLevel.text = nextLevel.ToString();
			// The parameters come from the card linked to the lord's ultimate spell, matched
			// through its unit detail table id.
			CardMasterData cardData = CardMasterData.GetMaster(UltimateSpellMasterData.GetMaster(loadMaster.ultimate_spell_id).card_id);
			int detailId = cardData.unit_detail_table_id;
			UnitCardParameterData[] cardParamData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UnitCardParameterData).SearchAll("unit_detail_table_id", detailId) as UnitCardParameterData[];
			int count = 0;
			int paramCount = cardParamData.Length;
			int level = nowLevel;
			for (int i = 0; i < cardParamData.Length; i++)
			{
				UnitCardParameterData item = cardParamData[i];
				// Values are compared at nowLevel and nowLevel+1, scaled by 100 and floored, so
				// changes under 0.01 are ignored: 1.234 and 1.239 both become 123 and the row is
				// skipped.
				int nextValue = Mathf.FloorToInt(item.GetParameterFloat(level + 1, 25) * 100f);
				int nowValue = Mathf.FloorToInt(item.GetParameterFloat(level, 25) * 100f);
				if (nowValue != nextValue)
				{
					float diff = (float)(nextValue - nowValue) / 100f;
					// The slot receives the floored current value and the difference, both back in
					// the original scale. The loop stops once every slot is used.
					this.m_effectsParams[count].Setup(item.title, (float)nowValue / 100f, diff, item.is_float_calc);
					count++;
					if (this.m_effectsParams.Count <= count)
					{
						break;
					}
				}
			}
			// Slots left without a changed parameter are disabled, so earlier contents do not
			// remain visible.
			while (count < this.m_effectsParams.Count)
			{
				this.m_effectsParams[count].Disable();
				count++;
			}
		}

		public void Open()
		{
			this.m_fsm.SendEvent("NEXT");
		}

		public void Close()
		{
			base.gameObject.SetActive(false);
			this.onClose.Invoke();
		}

		public void PlaySE(string seKey)
		{
			// Stopping first makes a repeated key restart from the beginning instead of
			// overlapping.
			Norberex.BaseSystem.Sound.SoundResource resource = Scramble.Lib.Sound.SoundPool.instance.GetResource(seKey, "se", "singleassets");
			SoundSystem.instance.Stop(resource, true, 0f);
			SoundSystem.instance.Play(resource, null, 0f);
		}

		public void StopSE()
		{
			Norberex.BaseSystem.Sound.SoundResource resource = Scramble.Lib.Sound.SoundPool.instance.GetResource("SE_0058", "se", "singleassets");
			SoundSystem.instance.Stop(resource, true, 0f);
		}

		public void OnInstanceEffectParams(GameObject go)
		{
			PowerupEffectsParameters component = go.GetComponent<PowerupEffectsParameters>();
			component.Init(this.fsm);
			this.m_effectsParams.Add(component);
			// The list is re-sorted on every registration, so the order follows the hierarchy
			// rather than arrival order. The FSM array is then rewritten index by index.
			this.m_effectsParams = Enumerable.ToList<PowerupEffectsParameters>(Enumerable.OrderBy<PowerupEffectsParameters, int>(this.m_effectsParams, (PowerupEffectsParameters item) => item.cachedTransform.parent.GetSiblingIndex()));
			HutongGames.PlayMaker.FsmArray fsmArray = this.fsm.FsmVariables.GetFsmArray("params");
			for (int i = 0; i < this.m_effectsParams.Count; i++)
			{
				fsmArray.Set(i, this.m_effectsParams[i].cachedGameObject);
			}
		}
	}
}
