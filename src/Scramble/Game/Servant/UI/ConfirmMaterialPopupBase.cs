/*
 * Drives a popup where the player picks a target level for a card and sees the cost of raising it
 * from its current level: gold, plus either soul material or ether, and the experience gained.
 * Setup reads the card, the user's stock and the master cost tables, fills the parameter parts,
 * decides whether the execute switch is active, and opens the popup. Each level button changes
 * m_TargetLevel and calls Setup again, so every figure stays in step with the target. Subclasses
 * supply the material type used to find the card's soul record. Executing locks input and
 * broadcasts an FSM event.
 */
namespace Scramble.Game.Servant.UI
{
	using Scramble.Game.Common;
	using Scramble.Game.Master;
	using System;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.UI;

	public abstract class ConfirmMaterialPopupBase : PopupRoot
	{
		[SerializeField]
		protected GameObject m_RaycastBlockerObj;

		[SerializeField]
		protected Text m_GetExpText;

		[SerializeField]
		protected MenuParts_ButtonSwitch m_executeButton;

		[SerializeField]
		protected Button m_CancelButton;

		[SerializeField]
		private Parts_ExchangeParameter m_GoldParameter;

		[SerializeField]
		private Parts_ExchangeParameter m_MaterialParameter;

		[SerializeField]
		protected Text m_TargetLevelText;

		[SerializeField]
		protected Button m_PlusLevelButton;

		[SerializeField]
		protected Button m_MinusLevelButton;

		[SerializeField]
		protected Button m_MaxLevelButton;

		[SerializeField]
		protected Button m_MinLevelButton;

		public PlayMakerFSM m_PowerupFsm;

		protected UserCardData m_nowUserCardData;

		/// <summary>
		/// m_MinLevel and m_MaxLevel bound the level buttons. m_MinLevel is one above the card's
		/// level, except when the card is already at its limit; then both equal the limit.
		/// </summary>
		protected int m_MinLevel;

		protected int m_MaxLevel;

		protected int m_TargetLevel;

		/// <summary>
		/// Kept so that the level buttons re-run Setup in the same soul or ether mode.
		/// </summary>
		protected bool m_isSoulMode;

		/// <summary>
		/// Text shown when the inactive execute switch is pressed. It is written by
		/// CheckCanPowerUp.
		/// </summary>
		private string m_CannotMessage;

		/// <summary>
		/// Set by CheckCanPowerUp when an ether power-up is allowed but lifts the card above the
		/// player's level, so execution asks for confirmation first.
		/// </summary>
		private bool m_EtherCaution;

		public int needMaterialCount { get; private set; }

		public int needGoldCount { get; private set; }

		public int GetExp { get; private set; }

		/// <summary>
		/// Combined with the card id, this selects which UserMaterialData record Setup reads as the
		/// soul stock. A card with no matching record counts as holding zero.
		/// </summary>
		public abstract UserMaterialData.eType materialType { get; }

		public abstract int GetNeedGold(UserCardData card);

		public abstract int GetNeedSoul(UserCardData card);

		public abstract int GetNeedEther(UserCardData card);

		protected override void Start()
		{
			base.Start();
			this.m_CancelButton.onClick.AddListener(delegate
			{
				this.OnPushActionButton();
			});
			// The execute switch has separate listeners for its active and inactive states; the
			// inactive one explains why execution is blocked.
			this.m_executeButton.SetOnListener(delegate
			{
				this.OnPushExecuteOnButton();
			});
			this.m_executeButton.SetOffListener(delegate
			{
				this.OnPushExecuteOffButton();
			});
			this.m_PlusLevelButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnPushPlusLevelButton));
			this.m_MinusLevelButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnPushMinusLevelButton));
			this.m_MaxLevelButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnPushMaxLevelButton));
			this.m_MinLevelButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnPushMinLevelButton));
		}

		public void OnPushExecuteOnButton()
		{
			if (this.m_EtherCaution)
			{
				// The lock length comes from constant master data in seconds, and 10 seconds are
				// added before converting. Only whole days are shown: 172800 seconds gives 172810,
				// which is 2 days, and any constant under 86390 shows 0.
				int lockSeconds = ConstantMasterData.GetInt("next_ether_powerup_second");
				lockSeconds += 10;
				DateTime now = Scramble.Lib.Util.UnixTime.DateTimeNow;
				now = now.AddSeconds(lockSeconds);
				TimeSpan timeSpan = now - Scramble.Lib.Util.UnixTime.DateTimeNow;
				int days = timeSpan.Days;
				// Confirming runs the same steps as the path without caution. Declining does
				// nothing and leaves input unlocked.
				ScrambleDialogUtil.ShowCommonDialog_Confirm("プレイヤーレベル制限", "このレベルアップ操作を実行すると<color=#FFE400>" + days + "日後</color>まで、\nエーテルでのプレイヤーレベルを超える\n使い魔のレベルアップは行えなくなります。\n\nよろしいですか。", "はい", delegate(GameObject obj)
				{
					this.OnPushActionButton();
					PlayMakerFSM.BroadcastEvent("ENOUGH");
				}, "いいえ", null, 400f);
			}
			else
			{
				this.OnPushActionButton();
				// Input is locked first, and then every PlayMaker FSM receives ENOUGH.
				PlayMakerFSM.BroadcastEvent("ENOUGH");
			}
		}

		public void OnPushActionButton()
		{
			this.m_CancelButton.interactable = false;
			this.m_RaycastBlockerObj.SetActive(true);
		}

		public void OnPushExecuteOffButton()
		{
			AlertMessage.Instance.PlayAlert(this.m_CannotMessage);
		}

		public void OnPushPlusLevelButton()
		{
			// Steps up by one and clamps to m_MaxLevel, then rebuilds the whole popup for the new
			// target, measured from the card's current level.
			this.m_TargetLevel++;
			if (this.m_TargetLevel > this.m_MaxLevel)
			{
				this.m_TargetLevel = this.m_MaxLevel;
			}
			this.Setup(this.m_nowUserCardData, this.m_nowUserCardData.level, this.m_TargetLevel, this.m_isSoulMode);
			this.CheckLevelControllButton(this.m_TargetLevel);
		}

		public void OnPushMinusLevelButton()
		{
			// Steps down by one and clamps to m_MinLevel, then rebuilds the popup the same way as
			// the plus button.
			this.m_TargetLevel--;
			if (this.m_TargetLevel < this.m_MinLevel)
			{
				this.m_TargetLevel = this.m_MinLevel;
			}
			this.Setup(this.m_nowUserCardData, this.m_nowUserCardData.level, this.m_TargetLevel, this.m_isSoulMode);
			this.CheckLevelControllButton(this.m_TargetLevel);
		}

		public void OnPushMaxLevelButton()
		{
			// Searches upward from the minimum. Each step re-runs Setup, which re-checks
			// affordability, and the loop stops when execution turns inactive or plus is disabled.
			// Example: with min 11, max 20 and funds up to 14, it climbs to 15, execute turns off,
			// and it steps back to 14. If even the minimum is unaffordable, the step back clamps
			// to the minimum.
			this.OnPushMinLevelButton();
			while (this.m_executeButton.IsActiveButton && this.m_PlusLevelButton.IsInteractable())
			{
				this.OnPushPlusLevelButton();
			}
			if (!this.m_executeButton.IsActiveButton)
			{
				this.OnPushMinusLevelButton();
			}
		}

		public void OnPushMinLevelButton()
		{
			this.m_TargetLevel = this.m_MinLevel;
			this.Setup(this.m_nowUserCardData, this.m_nowUserCardData.level, this.m_TargetLevel, this.m_isSoulMode);
			this.CheckLevelControllButton(this.m_TargetLevel);
		}

		/// <summary>
		/// Plus is disabled at or above m_MaxLevel and minus at or below m_MinLevel; when the two
		/// bounds are equal, both buttons are disabled.
		/// </summary>
		private void CheckLevelControllButton(int targetLevel)
		{
			this.m_PlusLevelButton.interactable = true;
			this.m_MinusLevelButton.interactable = true;
			if (targetLevel >= this.m_MaxLevel)
			{
				this.m_PlusLevelButton.interactable = false;
			}
			if (this.m_MinLevel >= targetLevel)
			{
				this.m_MinusLevelButton.interactable = false;
			}
		}

		/// <summary>
		/// Returns the soul or ether shortfall, needMaterialCount minus the amount held: a positive
		/// value means material is missing, zero or negative means there is enough. Every call also
		/// reopens the popup and unlocks input.
		/// </summary>
		public virtual int Setup(UserCardData card, int nowLevel, int targetLevel, bool isUseSoul)
		{
			this.m_nowUserCardData = card;
			this.m_isSoulMode = isUseSoul;
			UserMaterialData[] dataAll = Scramble.Lib.Api.ServerDataPool.Instance.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.UserMaterialData).GetDataAll<UserMaterialData>();
			// Takes the first record for this card with the subclass's material type; if none
			// exists, a zero-quantity placeholder is used.
			UserMaterialData userMaterialData = Enumerable.FirstOrDefault<UserMaterialData>(dataAll, (UserMaterialData item) => item.card_id == card.card_id && item.type == this.materialType);
			if (userMaterialData == null)
			{
				userMaterialData = new UserMaterialData();
				userMaterialData.card_id = card.card_id;
				userMaterialData.quantity = 0;
				userMaterialData.material_type = UserMaterialData.GetMaterialType(this.materialType);
			}
			this.m_MaxLevel = card.NowUpperLimitLevel;
			this.m_MinLevel = card.level + 1;
			// A card already at its limit has no higher level, so the range collapses and the
			// target is forced to the limit. When nowLevel is the card's level, every cost sum
			// then becomes zero.
			if (card.level >= this.m_MaxLevel)
			{
				this.m_MinLevel = this.m_MaxLevel;
				targetLevel = this.m_MaxLevel;
			}
			UserData data = UserData.GetData();
			int currentMaterialCount;
			if (isUseSoul)
			{
				// Soul mode counts the card's own material stock; ether mode counts the user's
				// shared ether.
				currentMaterialCount = ((userMaterialData != null) ? userMaterialData.quantity : 0);
				this.needMaterialCount = this.GetNeedMaterialCalc(nowLevel, targetLevel, (int)card.rarity);
				this.m_MaterialParameter.Setup(Parts_ExchangeParameter.UseItemType.Soul, currentMaterialCount, this.needMaterialCount, card.card_id);
			}
			else
			{
				currentMaterialCount = data.ether;
				this.needMaterialCount = this.GetNeedEtherCalc(nowLevel, targetLevel, (int)card.rarity);
				this.m_MaterialParameter.Setup(Parts_ExchangeParameter.UseItemType.Ether, currentMaterialCount, this.needMaterialCount, 0);
			}
			this.needGoldCount = this.GetNeedGoldCalc(nowLevel, targetLevel, (int)card.rarity);
			this.m_GoldParameter.Setup(Parts_ExchangeParameter.UseItemType.Gold, data.gold, this.needGoldCount, 0);
			this.GetExp = this.GetExpGetCalc(nowLevel, targetLevel, (int)card.rarity);
			this.m_GetExpText.text = this.GetExp.ToString();
			// Must run after needMaterialCount and needGoldCount are set, because it compares them
			// with the current stock.
			this.CheckCanPowerUp(nowLevel, targetLevel, currentMaterialCount, isUseSoul);
			this.m_TargetLevel = targetLevel;
			this.m_TargetLevelText.text = targetLevel.ToString();
			this.CheckLevelControllButton(this.m_TargetLevel);
			this.m_CancelButton.interactable = true;
			this.m_RaycastBlockerObj.SetActive(false);
			base.Open(false);
			return this.needMaterialCount - currentMaterialCount;
		}

		public virtual int Setup(UserCardData card, bool isUseSoul)
		{
			int targetLevel = card.level + 1;
			if (card.level >= card.NowUpperLimitLevel)
			{
				targetLevel = card.level;
			}
			return this.Setup(card, card.level, targetLevel, isUseSoul);
		}

		/// <summary>
		/// Sums the per-level table rows from nowLevel+1 through targetLevel at the card's rarity.
		/// From level 10 to 12, rows 11 and 12 are added; a target at or below nowLevel gives 0.
		/// The three methods below use the same loop over other columns.
		/// </summary>
		protected int GetNeedGoldCalc(int nowLevel, int targetLevel, int rarity)
		{
			int total = 0;
			for (int i = nowLevel + 1; i <= targetLevel; i++)
			{
				total += CardCompositeTablesMasterData.GetData(i, rarity).pay_gold;
			}
			return total;
		}

		protected int GetNeedMaterialCalc(int nowLevel, int targetLevel, int rarity)
		{
			int total = 0;
			for (int i = nowLevel + 1; i <= targetLevel; i++)
			{
				total += CardCompositeTablesMasterData.GetData(i, rarity).need_medal;
			}
			return total;
		}

		protected int GetNeedEtherCalc(int nowLevel, int targetLevel, int rarity)
		{
			int total = 0;
			for (int i = nowLevel + 1; i <= targetLevel; i++)
			{
				total += CardCompositeTablesMasterData.GetData(i, rarity).need_ether;
			}
			return total;
		}

		protected int GetExpGetCalc(int nowLevel, int targetLevel, int rarity)
		{
			int total = 0;
			for (int i = nowLevel + 1; i <= targetLevel; i++)
			{
				total += CardCompositeTablesMasterData.GetData(i, rarity).gain_exp;
			}
			return total;
		}

		/// <summary>
		/// Sets the execute switch and the alert message. The message ranks the upper limit first,
		/// then material, then gold. In ether mode with everything affordable, a target above the
		/// player's level is allowed only while ether power-up is open and the target is at most
		/// one above the player's level or one above the card's level. That case raises the caution
		/// flag; any other such target is blocked.
		/// </summary>
		protected void CheckCanPowerUp(int nowLevel, int targetLevel, int currentMaterialCount, bool isSoul)
		{
			UserData data = UserData.GetData();
			bool hasEnoughMaterial = this.needMaterialCount <= currentMaterialCount;
			bool hasEnoughGold = this.needGoldCount <= data.gold;
			bool isBelowUpperLimit = !this.m_nowUserCardData.IsUpperLimitLevel;
			this.m_executeButton.IsActiveButton = (hasEnoughMaterial && hasEnoughGold && isBelowUpperLimit);
			this.m_EtherCaution = false;
			if (!isBelowUpperLimit)
			{
				this.m_CannotMessage = "レベル上限です";
			}
			else if (!hasEnoughMaterial || !hasEnoughGold)
			{
				if (!hasEnoughMaterial)
				{
					this.m_CannotMessage = "素材が足りません";
				}
				else
				{
					if (!hasEnoughGold)
					{
						this.m_CannotMessage = "ゴールドが足りません";
					}
				}
			}
			else if (!isSoul)
			{
				// Example with player level 30: card 29 to 31 passes through 30+1>=31 and raises
				// the caution; card 29 to 33 is blocked; card 32 to 33 passes through 32+1>=33.
				int level = data.level;
				if (data.isEtherPowerUpOK)
				{
					if (level < targetLevel)
					{
						if (level + 1 >= targetLevel || nowLevel + 1 >= targetLevel)
						{
							this.m_EtherCaution = true;
						}
						else
						{
							this.m_CannotMessage = "エーテル強化制限につき強化できません。";
							this.m_executeButton.IsActiveButton = false;
						}
					}
				}
				else
				{
					if (level < targetLevel)
					{
						// Appends when ether power-up becomes available again, as read from the
						// user data.
						this.m_CannotMessage = "エーテル強化可能まで" + data.NextEtherPowerUpTime;
						this.m_executeButton.IsActiveButton = false;
					}
				}
			}
		}
	}
}
