/*
 * Confirms raising a lord by one level. Setup gathers the lord's level, the next-level cost row,
 * the lord-specific and common material stock and the user's gold. It then fills the texts, sets
 * the power-up switch and opens the popup. Pressing power-up starts CoPowerUp, which calls the
 * server, fades out, reloads the header, runs LordPowerUpPerformance and closes the popup. The
 * close callback receives true after a power-up and false after a cancel.
 */
namespace Scramble.Game.Servant.UI
{
	using Norberex.BaseSystem.AB;
	using Scramble.Game.Common;
	using Scramble.Game.Master;
	using System;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	public class LordPowerUpPopup : PopupRoot
	{
		[SerializeField]
		protected GameObject m_RaycastBlockerObj;

		[SerializeField]
		protected MenuParts_ButtonSwitch m_PowerUpButton;

		[SerializeField]
		protected Button m_CancelButton;

		[SerializeField]
		private MenuParts_ServantParameterView m_ParameterView;

		[SerializeField]
		private Parts_ExchangeParameter m_GoldParameter;

		[SerializeField]
		private MenuParts_ItemIcon m_CommonItemIconPrefab;

		[SerializeField]
		private Text m_CommonItemHaveNum;

		[SerializeField]
		private Text m_CommonItemUseNum;

		[SerializeField]
		private Text m_CommonItemName;

		[SerializeField]
		private MenuParts_ItemIcon m_OnlyItemIconPrefab;

		[SerializeField]
		private Text m_OnlyItemHaveNum;

		[SerializeField]
		private Text m_OnlyItemUseNum;

		[SerializeField]
		private Text m_OnlyItemName;

		[SerializeField]
		private Text m_ItemCostNum;

		[SerializeField]
		private LordPowerUpPerformance m_LordPowerUpPerformance;

		[SerializeField]
		private Image m_LordBackGroundImage;

		/// <summary>
		/// Alert texts that Setup picks for the inactive switch.
		/// </summary>
		[SerializeField]
		private string m_EnoughGoldMessage = "ゴールドが足りません";

		[SerializeField]
		private string m_EnoughMaterialMessage = "素材が足りません";

		[SerializeField]
		private string m_EnoughLevelMaxMessage = "レベルがMAXに達しています";

		private Action<bool> m_CloseCallBack;

		/// <summary>
		/// True while CoPowerUp runs. It blocks a second start and stops cancel from closing the
		/// popup.
		/// </summary>
		private bool m_PlayPowerUp;

		public bool PlayPowerUp
		{
			get
			{
				return this.m_PlayPowerUp;
			}
		}

		public void Setup(int lordId, Action<bool> closeCallBack = null)
		{
			LordSetData userLoadData = UserLordsData.GetData().GetUserLoadData(lordId);
			LordMasterData lordMasterData = LordMasterData.GetMaster(lordId);
			CardMasterData master = CardMasterData.GetMaster(UltimateSpellMasterData.GetMaster(lordMasterData.ultimate_spell_id).card_id);
			UserLordMaterialsData dataWithLordID = UserLordMaterialsData.GetDataWithLordID(lordId);
			// A missing row for the next level means the lord is at its maximum. The current
			// level's row is used for display with gold and material costs set to zero, and the
			// switch stays inactive.
			LordPowerUpTableMasterData lordPowerUpTableMasterData = LordPowerUpTableMasterData.GetDataAtLevelAndLord(lordMasterData.id, userLoadData.level + 1);
			bool hasNextLevel = true;
			if (lordPowerUpTableMasterData == null)
			{
				lordPowerUpTableMasterData = LordPowerUpTableMasterData.GetDataAtLevelAndLord(lordMasterData.id, userLoadData.level);
				lordPowerUpTableMasterData.pay_gold = 0;
				lordPowerUpTableMasterData.need_memo = 0;
				hasNextLevel = false;
			}
			this.m_ParameterView.SetParameter(master, userLoadData.level, true);
			this.m_CommonItemIconPrefab.SetupIconLordPowerUp(10000, 0);
			this.m_CommonItemIconPrefab.QuantityRender = false;
			this.m_OnlyItemIconPrefab.SetupIconLordPowerUp(lordId, 0);
			this.m_OnlyItemIconPrefab.QuantityRender = false;
			this.m_CommonItemName.text = this.m_CommonItemIconPrefab.ItemName;
			this.m_OnlyItemName.text = this.m_OnlyItemIconPrefab.ItemName;
			int onlyHaveCount = (dataWithLordID != null) ? dataWithLordID.quantity : 0;
			int need_memo = lordPowerUpTableMasterData.need_memo;
			// The lord-specific material is spent first and common material covers the rest. With
			// a need of 10 and 4 specific held, 4 specific and 6 common are shown as used.
			int onlyUseCount = Mathf.Clamp(need_memo, 0, onlyHaveCount);
			UserLordMaterialsData commonMaterialData = UserLordMaterialsData.GetCommonMaterialData();
			int commonHaveCount = (commonMaterialData != null) ? commonMaterialData.quantity : 0;
			int commonUseCount = Mathf.Clamp(need_memo - onlyHaveCount, 0, need_memo);
			// "#,0" groups thousands; for example, 12345 shows as 12,345 under an invariant
			// culture.
			this.m_CommonItemHaveNum.text = commonHaveCount.ToString("#,0");
			this.m_CommonItemUseNum.text = commonUseCount.ToString("#,0");
			this.m_OnlyItemHaveNum.text = onlyHaveCount.ToString("#,0");
			this.m_OnlyItemUseNum.text = onlyUseCount.ToString("#,0");
			this.m_ItemCostNum.text = need_memo.ToString("#,0");
			UserData data = UserData.GetData();
			int pay_gold = lordPowerUpTableMasterData.pay_gold;
			this.m_GoldParameter.Setup(Parts_ExchangeParameter.UseItemType.Gold, data.gold, pay_gold, 0);
			// There is enough when both stocks together cover the need, however they split.
			bool hasEnoughMaterial = need_memo - (onlyHaveCount + commonHaveCount) <= 0;
			bool hasEnoughGold = pay_gold <= data.gold;
			this.m_PowerUpButton.IsActiveButton = (hasEnoughMaterial && hasEnoughGold && hasNextLevel);
			this.m_LordBackGroundImage.sprite = (AssetManager.Instance.GetSingleAsset("enhance_load_plate_" + lordMasterData.model_asset, typeof(Sprite)) as Sprite);
			this.m_CloseCallBack = closeCallBack;
			this.m_CancelButton.onClick.AddListener(delegate
			{
				this.OnPushCloseButton();
			});
			this.m_PowerUpButton.SetOnListener(delegate
			{
				// The lambda captures the level read at Setup time, so the request asks for that
				// level to the next one.
				this.OnPushPowerUpButton(lordId, userLoadData.level, userLoadData.level + 1);
			});
			string cannotMessage = string.Empty;
			// Only the first failing reason is reported, in the order gold, material, level cap.
			if (!hasEnoughGold)
			{
				cannotMessage = this.m_EnoughGoldMessage;
			}
			else if (!hasEnoughMaterial)
			{
				cannotMessage = this.m_EnoughMaterialMessage;
			}
			else if (!hasNextLevel)
			{
				cannotMessage = this.m_EnoughLevelMaxMessage;
			}
			this.m_PowerUpButton.SetOffListener(delegate
			{
				this.OnPushPowerUpOffButton(cannotMessage);
			});
			this.SetupTouchBlock(false);
			base.Open(false);
		}

		public void OnPushCloseButton()
		{
			// Input is blocked even while a power-up runs; the popup closes here only when no
			// power-up is running.
			this.SetupTouchBlock(true);
			if (!this.m_PlayPowerUp)
			{
				this.CloseWindow(false);
			}
		}

		public void OnPushPowerUpOffButton(string message)
		{
			AlertMessage.Instance.PlayAlert(message);
		}

		public void OnPushPowerUpButton(int lordId, int nowLevel, int nextLevel)
		{
			// The flag makes repeated presses start only one coroutine; CloseWindow clears it.
			if (!this.m_PlayPowerUp)
			{
				this.m_PlayPowerUp = true;
				this.SetupTouchBlock(true);
				base.StartCoroutine(this.CoPowerUp(lordId, nowLevel, nextLevel));
			}
		}

		private IEnumerator CoPowerUp(int lordId, int nowLevel, int nextLevel)
		{
			LordSetData loadData = UserLordsData.GetData().GetUserLoadData(lordId);
			// The remaining steps run only after the server call coroutine finishes.
			yield return Apis.Api_LordPowerUp(loadData.id, nowLevel, nextLevel);
			bool isFadeComplete = false;
			FadeManager.Instance.FadeOut(0.5f, delegate
			{
				isFadeComplete = true;
			});
			// Waits frame by frame until the fade-out callback sets the flag.
			while (!isFadeComplete)
			{
				yield return null;
			}
			Menu_Header.Instance.Reload(true);
			// The performance is prepared behind the fade, and its FSM is started before this
			// popup closes.
			yield return this.m_LordPowerUpPerformance.Setup(lordId, nowLevel, nextLevel);
			this.m_LordPowerUpPerformance.Open();
			this.CloseWindow(true);
			yield break;
		}

		private void CloseWindow(bool isAction = false)
		{
			// Earlier onClosed listeners are dropped, so the callback fires once with this close's
			// isAction.
			this.onClosed.RemoveAllListeners();
			this.onClosed.AddListener(delegate
			{
				if (this.m_CloseCallBack != null)
				{
					this.m_CloseCallBack.Invoke(isAction);
				}
			});
			this.m_PlayPowerUp = false;
			base.Close(false);
		}

		private void SetupTouchBlock(bool isBlock)
		{
			this.m_CancelButton.interactable = !isBlock;
			this.m_RaycastBlockerObj.SetActive(isBlock);
		}
	}
}
