/*
 * Holds one deck card's master record, level, skin, derived unit id and thumbnail, and computes
 * the stats shown for it. InitializeCard loads the record, builds two identical stat tables from
 * the unit record, resolves the unit id from the skin, applies always-on status abilities and
 * loads the thumbnail. Other code can later push or pull modifiers through AddParam and
 * RemoveParam. Modifiers collect in one additive and one multiplicative CardParamCalc, and every
 * change rebuilds the view stats as (base + additive) × multiplicative. During play the card
 * checks mana against reserved costs, spends mana and sends the use order over photonCommand or
 * through the controller.
 */
using System.Collections.Generic;

using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;

using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.InGame.View;
using Scramble.Stub.MasterAccessor;

using Unity.IL2CPP.CompilerServices;
using UnityEngine;


namespace Scramble.InGame.Model
{
	[Il2CppSetOption(Option.NullChecks, false)]
	public class  Card
	{
		/// <summary>
		/// Bound in SelectCard through an as-cast, so it stays null when the footer view isn't a
		/// CardView; Reserve deletes it only when set.
		/// </summary>
		private CardView m_cardView = null;

		/// <summary>
		/// Stats taken straight from the unit record and not changed after InitializeCard, so
		/// CalcParam can rebuild from them at any time.
		/// </summary>
		private CardParamBase m_baseParam = null;

		/// <summary>
		/// A separate object from m_baseParam with the same starting values; CalcParam overwrites
		/// it in place on every modifier change.
		/// </summary>
		private CardParamBase m_viewParam = null;

		/// <summary>
		/// Running sum of additive modifiers, starting at zero in each slot.
		/// </summary>
		private CardParamCalc m_calcParamAdd = new CardParamCalc(UnitAbilityMasterData.AbilityType.STATUS_UP_ADD);

		/// <summary>
		/// Running product of multiplicative modifiers; its constructor starts each slot at 1, so
		/// an empty product leaves stats unchanged.
		/// </summary>
		private CardParamCalc m_calcParamMultiple = new CardParamCalc(UnitAbilityMasterData.AbilityType.STATUS_UP_MULTIPLE);
		
		protected Sprite m_thumbnail;

		public CardParamBase viewParam
		{
			get { return m_viewParam; }
		}
		
		public Sprite thumbnail
		{
			get { return m_thumbnail; }
		}
		
		public int GetID()
		{
			return this.m_master.GetID();
		}

		protected CardRecord m_master;
		
		public CardRecord master
		{
			get { return m_master; }
		}
		
		/// <summary>
		/// デッキ画面で使われていた番号
		/// </summary>
		protected int m_deckIndex;
		
		public int deckIndex
		{
			get { return m_deckIndex; }
			set { m_deckIndex = value; }
		}

		protected int m_unitId;
		
		public int unitId
		{
			get { return m_unitId; }
		}

		protected int m_skinId;
		
		public int skinId
		{
			get { return m_skinId; }
		}

		protected int m_level;
		
		public int level
		{
			get { return m_level; }
		}

		protected int m_single_ability_level;
		
		public int single_ability_level
		{
			get { return m_single_ability_level; }
		}

		protected CardMasterData.eRarity m_rarity;
		
		public CardMasterData.eRarity rarity
		{
			get { return m_rarity; }
		}

		protected int m_unitCount;
		
		public int unitCount
		{
			get { return m_unitCount; }
		}

		protected bool m_isSpawnGround = true;
		
		public bool isSpawnGround
		{
			get { return m_isSpawnGround; }
		}

		protected int m_handIndex;
		
		public int handIndex
		{
			get { return m_handIndex; }
			set { m_handIndex = value; }
		}

		private bool m_enableUse = true;

		public void Enable()
		{
			m_enableUse = true;
		}

		public void Disable()
		{
			m_enableUse = false;
		}

		public bool IsEnable()
		{
			return m_enableUse;
		}


		
		public int GetCost()
		{
			return this.m_master.GetCost();
		}

		/// <summary>
		/// Forwards the user's saved card id, level, ability level and skin to the main overload.
		/// </summary>
		public void InitializeCard(UserCardData userCardData)
		{
			InitializeCard(userCardData.card_id, userCardData.level, userCardData.single_ability_level, userCardData.skin_id);
		}
		public void InitializeCard(int cardId, int cardLevel, int single_ability_level, int skin_id)
		{
			
			m_master = MasterDataAccessor.GetCardRecord(cardId);

			// The deck index is reset to 0 here, so callers that need the deck position must set
			// deckIndex after this call.
			m_deckIndex = 0;
			m_skinId = skin_id;

			m_level = cardLevel;
			
			m_single_ability_level = single_ability_level;
			
			m_rarity = m_master.GetRarity();
			m_unitCount = m_master.GetSortiCount();

			var urec = m_master.GetUnitRecord();


			m_baseParam = new CardParamBase(
				new PRIVAVO.Unity.FixedPoint.FFloat32(cardLevel),
				new PRIVAVO.Unity.FixedPoint.FFloat32(urec.GetHp()),
				new PRIVAVO.Unity.FixedPoint.FFloat32(urec.GetAttackPower()),
				new PRIVAVO.Unity.FixedPoint.FFloat32(urec.GetBreakPower()),
				new PRIVAVO.Unity.FixedPoint.FFloat32(urec.GetAttackInterVal())
			);

			m_viewParam = new CardParamBase(
				new PRIVAVO.Unity.FixedPoint.FFloat32(cardLevel),
				new PRIVAVO.Unity.FixedPoint.FFloat32(urec.GetHp()),
				new PRIVAVO.Unity.FixedPoint.FFloat32(urec.GetAttackPower()),
				new PRIVAVO.Unity.FixedPoint.FFloat32(urec.GetBreakPower()),
				new PRIVAVO.Unity.FixedPoint.FFloat32(urec.GetAttackInterVal())
			);
			
			// SetupUnitID must run first, because StatusUpByUnitAbility looks up the unit record
			// by m_unitId together with rarity and level.
			SetupUnitID();
			StatusUpByUnitAbility();
			SetupThumbnail();
		}


		/// <summary>
		/// Skin id 0 means no skin, and the unit id comes from the card record; any other value
		/// takes the unit id from the skin master.
		/// </summary>
		protected void SetupUnitID()
		{
			if( m_skinId == 0 ){
				m_unitId = m_master.GetUnitID();
			}else{
				var skin = SkinMasterData.GetMaster( m_skinId );
				m_unitId = skin.unit_id;
			}
		}

		/// <summary>
		/// Builds the sprite path under singleassets/. With no skin it is thumb_ plus the card id,
		/// so card 1001 gives singleassets/thumb_1001. With a skin it uses the skin's thumbnail
		/// path.
		/// </summary>
		protected void SetupThumbnail()
		{
			string sp = "singleassets/";
			string path =  string.Empty;
			if( m_skinId == 0 ){
				path = sp + "thumb_" + m_master.GetID();
			}else{
				var skin = SkinMasterData.GetMaster( m_skinId );
				path = sp + skin.thumbnail_image_path;
			}
			m_thumbnail = Norberex.BaseSystem.AB.AssetManager.Instance.GetAssetSprite( path );
		}

		/// <summary>
		/// Turns each of the unit's status-up abilities into a one-slot modifier and feeds it
		/// through AddParam. Parameter 0 picks the target stat and parameter 1 gives the amount.
		/// </summary>
		private void StatusUpByUnitAbility()
		{
			UnitRecord u = MasterDataAccessor.GetUnitRecord(m_unitId, m_rarity, m_level);
		
			List<AbilityRecord> abilities = u.GetAbilities();
			foreach (AbilityRecord ability in abilities)
			{
				var type = ability.GetAbilityType();
				var timming = ability.GetRequirementKind();
				var target = (UnitAbilityMasterData.StatusUpTarget)(int)ability.GetParameter(0);
				var param = ability.GetParameterFx(1);

				// Only abilities with ALWAYS or NONE timing count as permanent card stats; every
				// other timing is skipped here.
				if (timming != UnitAbilityMasterData.AbilityTimming.ALWAYS
				    && timming != UnitAbilityMasterData.AbilityTimming.NONE)
					continue;

				if (type == UnitAbilityMasterData.AbilityType.STATUS_UP_ADD ||
				    type == UnitAbilityMasterData.AbilityType.STATUS_UP_MULTIPLE)
				{
					// A fresh calc is all zeros for additive and all ones for multiplicative, so
					// only the targeted slot changes anything when it is combined.
					var paramCalc = new CardParamCalc(type);
					
					// Multiplicative amounts are stored as percentages, so 150 becomes 1.5.
					if (type == UnitAbilityMasterData.AbilityType.STATUS_UP_MULTIPLE)
						param = param / 100;

					switch (target)
					{
						case UnitAbilityMasterData.StatusUpTarget.MAX_HP:
							paramCalc.m_statusTable[(int)CardParamBase.ParamStatus.HP] = (FFloat32)param;
							break;
						case UnitAbilityMasterData.StatusUpTarget.ATTACK_POWER:
							paramCalc.m_statusTable[(int)CardParamBase.ParamStatus.ATTACK] = (FFloat32)param;
							break;
						case UnitAbilityMasterData.StatusUpTarget.BREAK_POWER:
							paramCalc.m_statusTable[(int)CardParamBase.ParamStatus.BREAK] = (FFloat32)param;
							break;
						case UnitAbilityMasterData.StatusUpTarget.ATTACK_SPEED:
							paramCalc.m_statusTable[(int)CardParamBase.ParamStatus.SPAWN_SPEED] = (FFloat32)param;
							break;
						// An unlisted target leaves the calc neutral. It is still added, which
						// changes nothing.
						default:
							break;
					}

					// The calc is passed as a plain table; AddParam uses the ability type to pick
					// the accumulator.
					AddParam((CardParamBase)paramCalc, type);
				}
			}
		}
		/// <summary>
		/// Folds a modifier into the matching accumulator and rebuilds the view stats. Any other
		/// ability type changes nothing but still triggers a rebuild.
		/// </summary>
		public void AddParam(CardParamBase param, UnitAbilityMasterData.AbilityType op)
		{
			if (op == UnitAbilityMasterData.AbilityType.STATUS_UP_ADD)
			{
				m_calcParamAdd.Add(param);
			}
			else if (op == UnitAbilityMasterData.AbilityType.STATUS_UP_MULTIPLE)
			{
				m_calcParamMultiple.Add(param);
			}
			else
			{
			}

			CalcParam();
		}
		/// <summary>
		/// Routes by calc type. ADD and SUB both go to the additive accumulator, and MULT and DIV
		/// both go to the multiplicative one, whose own operators stay fixed as ADD and MULT.
		/// </summary>
		public void AddParam(CardParamBase param, CardParamCalc.CalcType op)
		{
			switch (op)
			{
				case CardParamCalc.CalcType.ADD:
					m_calcParamAdd.Add(param);
					break;
				case CardParamCalc.CalcType.SUB:
					m_calcParamAdd.Add(param);
					break;
				case CardParamCalc.CalcType.MULT:
					m_calcParamMultiple.Add(param);
					break;
				case CardParamCalc.CalcType.DIV:
					m_calcParamMultiple.Add(param);
					break;
				default:
					break;
			}

			CalcParam();
		}

		/// <summary>
		/// Undoes AddParam. The additive accumulator subtracts the table and the multiplicative one
		/// divides by it, so the same table that was added must be passed.
		/// </summary>
		public void RemoveParam(CardParamBase param, UnitAbilityMasterData.AbilityType op)
		{
			if (op == UnitAbilityMasterData.AbilityType.STATUS_UP_ADD)
			{
				m_calcParamAdd.Remove(param);
			}
			else if (op == UnitAbilityMasterData.AbilityType.STATUS_UP_MULTIPLE)
			{
				m_calcParamMultiple.Remove(param);
			}
			else
			{
			}

			CalcParam();
		}

		/// <summary>
		/// Calc-type counterpart of the removal above, routing the four types the same way AddParam
		/// does.
		/// </summary>
		public void RemoveParam(CardParamBase param, CardParamCalc.CalcType op)
		{
			switch (op)
			{
				case CardParamCalc.CalcType.ADD:
					m_calcParamAdd.Remove(param);
					break;
				case CardParamCalc.CalcType.SUB:
					m_calcParamAdd.Remove(param);
					break;
				case CardParamCalc.CalcType.MULT:
					m_calcParamMultiple.Remove(param);
					break;
				case CardParamCalc.CalcType.DIV:
					m_calcParamMultiple.Remove(param);
					break;
				default:
					break;
			}

			CalcParam();
		}

		/// <summary>
		/// Copies the base values into the existing view table, then applies the additive modifiers
		/// before the multiplicative ones. Example: attack 100 with +20 and 150% gives (100+20)×1.5
		/// = 180. LEVEL goes through the same path and stays unchanged by neutral slots.
		/// </summary>
		private void CalcParam()
		{
			for (int i = 0; i < (int)CardParamBase.ParamStatus.LENGTH; ++i)
			{
				m_viewParam.m_statusTable[i] = m_baseParam.m_statusTable[i];
			}
			m_viewParam = m_calcParamAdd.Calc(m_viewParam);
			m_viewParam = m_calcParamMultiple.Calc(m_viewParam);
		}

		/// <summary>
		/// Ground spawn is false for flying units and for any type other than general or tower.
		/// Because &amp;&amp; binds tighter than ||, a flying tower still spawns off the ground.
		/// </summary>
		public virtual void SelectCard(FooterCardViewBase view)
		{
			if(m_master.GetUnitRecord().GetUnitType() != UnitMasterData.UnitType.UNIT_GENERAL
				&& m_master.GetUnitRecord().GetUnitType() != UnitMasterData.UnitType.TOWER
				|| m_master.GetUnitRecord().IsMoveSky())
			{
				m_isSpawnGround = false;
			}
			else
			{
				m_isSpawnGround = true;
			}

			m_cardView = view as CardView;
		}

		/// <summary>
		/// The card is usable when the mana left after already reserved cards covers the cost minus
		/// the debug slack. Example: mana 5, reserved 2, cost 4, slack 1 gives 3 &gt;= 3, so the
		/// result is NONE.
		/// </summary>
		public CardCannotUseMessageView.Source CheckUse(InGameController controller)
		{
			Player player = controller.board.GetMyPlayer();
			var rest = player.mana.manaValue;
			rest -= player.useCardReservation.GetTotalCost();

			if (rest >= m_master.GetCost() - InGameDebug.Instance.reserVationableDiff )
			{
				return CardCannotUseMessageView.Source.NONE;
			}
			
			return CardCannotUseMessageView.Source.MANA_SHOTTAGE;
		}

		/// <summary>
		/// Spends the cost at once, then sends the order keyed by deck index, not hand index.
		/// Synced battles send it through photonCommand. Otherwise it goes through the controller
		/// with the connection type, the raw x and z values and the command time.
		/// </summary>
		public virtual void Use(InGameController controller, Player player, F32Vector3 pos)
		{
			player.mana.UseMana(new FFloat32(m_master.GetCost()));

			if( controller.IsEnableSyncBattle() ){
				controller.photonCommand.PhotonRequestUseCard(m_deckIndex, pos);
			}else{
				controller.SendUseCardOrder((int)player.connectionType, m_deckIndex, pos.x.GetValue(), pos.z.GetValue(), controller.time.GetUserCommandProcTime());
			}
		}
		
		/// <summary>
		/// Tells the deck to process this hand slot, then returns the card's view to the pool if
		/// one was bound in SelectCard.
		/// </summary>
		public virtual void Reserve(InGameController igc, Player player)
		{
			player.deck.UseCardProcedure(m_handIndex);
			
			if (m_cardView)
			{
				m_cardView.DeleteCard(igc.viewManager.objectPool);
			}
		}

		/// <summary>
		/// Base cards return false; subclasses may override.
		/// </summary>
		public virtual bool IsLSCard()
		{
			return false;
		}
	}

	[Il2CppSetOption(Option.NullChecks, false)]
	public class CardParamBase
	{
		/// <summary>
		/// Slot order of every status table; LENGTH is the slot count and the loop bound
		/// everywhere.
		/// </summary>
		public enum ParamStatus
		{
			LEVEL = 0,
			HP,
			ATTACK,
			BREAK,
			SPAWN_SPEED,
			LENGTH,
		}
		
        public FFloat32[] m_statusTable = new FFloat32[(int)ParamStatus.LENGTH];
		
        public CardParamBase(FFloat32 lv, FFloat32 hp, FFloat32 atk, FFloat32 brk, FFloat32 spawn_speed)
        {
            m_statusTable[(int)ParamStatus.LEVEL] = lv;
            m_statusTable[(int)ParamStatus.HP] = hp;
            m_statusTable[(int)ParamStatus.ATTACK] = atk;
            m_statusTable[(int)ParamStatus.BREAK] = brk;
            m_statusTable[(int)ParamStatus.SPAWN_SPEED] = spawn_speed;

        }

		/// <summary>
		/// All-zero table; CardParamCalc relies on this for its additive starting state.
		/// </summary>
		public CardParamBase ()
		{
            m_statusTable[(int)ParamStatus.LEVEL] = default(FFloat32);
            m_statusTable[(int)ParamStatus.HP] = default(FFloat32);
            m_statusTable[(int)ParamStatus.ATTACK] = default(FFloat32);
            m_statusTable[(int)ParamStatus.BREAK] = default(FFloat32);
            m_statusTable[(int)ParamStatus.SPAWN_SPEED] = default(FFloat32);
		}

	}

	/// <summary>
	/// A stat table that also acts as an accumulator with one fixed operator. Add folds a table in,
	/// Remove reverses it, and Calc applies the accumulated result to another table.
	/// </summary>
	public class CardParamCalc : CardParamBase
    {
        private CalcType m_calcOperator;

		public enum CalcType
		{
			ADD = 0,
			SUB,
			MULT,
			DIV,
		}

		/// <summary>
		/// Ability types other than the two status-ups leave the operator at its default value,
		/// ADD.
		/// </summary>
		public CardParamCalc (UnitAbilityMasterData.AbilityType op)
		{
			switch (op)
			{
				case UnitAbilityMasterData.AbilityType.STATUS_UP_ADD:
					m_calcOperator = CalcType.ADD;
					break;
				case UnitAbilityMasterData.AbilityType.STATUS_UP_MULTIPLE:
					m_calcOperator = CalcType.MULT;
					break;
				default:
					break;
			}

			Initialize();
		}
		
        private void Initialize()
        {
            // Multiplicative operators start each slot, including LEVEL, at an integer value of 1,
            // so a fresh accumulator is neutral.
            if (m_calcOperator == CalcType.MULT || m_calcOperator == CalcType.DIV)
            {
                for (int i = 0; i < (int)ParamStatus.LENGTH; ++i)
                {
	                m_statusTable[i].IntValue = 1;
                }
            }
        }

		public void Add(CardParamBase param)
		{
			switch (m_calcOperator)
			{
				case CalcType.ADD:
					for (int i = 0; i < (int) ParamStatus.LENGTH; ++i)
					{
						m_statusTable[i] += param.m_statusTable[i];	
					}
					break;
				case CalcType.SUB:
					for (int i = 0; i < (int) ParamStatus.LENGTH; ++i)
					{
						m_statusTable[i] -= param.m_statusTable[i];	
					}
					break;
				case CalcType.MULT:
					for (int i = 0; i < (int) ParamStatus.LENGTH; ++i)
					{
						m_statusTable[i] *= param.m_statusTable[i];
					}
					break;
				case CalcType.DIV:
					for (int i = 0; i < (int) ParamStatus.LENGTH; ++i)
					{
						m_statusTable[i] /= param.m_statusTable[i];
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Inverse of Add for the same operator.
		/// </summary>
		public void Remove(CardParamBase param)
		{
			switch (m_calcOperator)
			{
				case CalcType.ADD:
					for (int i = 0; i < (int) ParamStatus.LENGTH; ++i)
					{
						m_statusTable[i] -= param.m_statusTable[i];	
					}
					break;
				case CalcType.SUB:
					for (int i = 0; i < (int) ParamStatus.LENGTH; ++i)
					{
						m_statusTable[i] += param.m_statusTable[i];	
					}
					break;
				case CalcType.MULT:
					for (int i = 0; i < (int) ParamStatus.LENGTH; ++i)
					{
						m_statusTable[i] /= param.m_statusTable[i];
					}
					break;
				case CalcType.DIV:
					for (int i = 0; i < (int) ParamStatus.LENGTH; ++i)
					{
						m_statusTable[i] *= param.m_statusTable[i];
					}
					break;
				default:
					break;
			}
		}

        /// <summary>
        /// Writes the result into the passed table and returns that same object, so callers that
        /// assign the result keep the same instance.
        /// </summary>
        public CardParamBase Calc(CardParamBase param)
        {
	        FFloat32 calc = new FFloat32();
			switch (m_calcOperator)
			{
				case CalcType.ADD:
					for (int i = 0; i < (int) ParamStatus.LENGTH; ++i)
					{
						param.m_statusTable[i] = param.m_statusTable[i] + m_statusTable[i];	
					}
					break;
				case CalcType.SUB:
					for (int i = 0; i < (int) ParamStatus.LENGTH; ++i)
					{
						param.m_statusTable[i] = param.m_statusTable[i] - m_statusTable[i];	
					}
					break;
				case CalcType.MULT:
					for (int i = 0; i < (int) ParamStatus.LENGTH; ++i)
					{
						calc = param.m_statusTable[i] * m_statusTable[i];
						param.m_statusTable[i] = calc;
					}
					break;
				case CalcType.DIV:
					for (int i = 0; i < (int) ParamStatus.LENGTH; ++i)
					{
						calc = param.m_statusTable[i] / m_statusTable[i];
						param.m_statusTable[i] = calc;
					}
					break;
				default:
					break;
			}

			return param;
        }
	}
}
