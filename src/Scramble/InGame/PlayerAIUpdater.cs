/*
 * Drives a computer-controlled player by deciding, at intervals, whether to play a card and where
 * to put it. Create sets the think interval, play chance and spare-mana penalty, and for every
 * difficulty except the two weakest it raises the player's mana boost. On each tick of a frame
 * timer, a random roll gates Think. Think picks the lord spell or a random hand card, checks the
 * cost, gets a position from SpawnPosCalcrator in CheckUseCard, and passes the card to the
 * player's use-card reservation in UseCard. Counters that persist between ticks decide when lord
 * spells come and when placement is forced.
 */
using UnityEngine;
using Scramble.InGame.Util;
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Model;
using Scramble.Stub.MasterAccessor;
using Scramble.Game.Master;
using Scramble.InGame.Controller;

namespace Scramble.InGame
{
	/// <summary>
	/// プレイヤーAI用のアップデーター
	/// </summary>
	/// <remarks>
	/// 難易度ごとに行動が変化する
	/// </remarks>
	public class PlayerAIUpdater
	{
		/// <summary>
		/// Tuning set by Create: seconds between think ticks, and the threshold a 0 to 100 roll
		/// must stay below for a tick to try a card.
		/// </summary>
		float m_thinkTimerLimit = 1.0f;
		int m_cardUseRatio = 100;
		/// <summary>
		/// Only tested against zero in this class; it stays zero when Create gets a non-positive
		/// id, and zero turns lord spells off.
		/// </summary>
		int m_lsCardId;

		// ペナ用のマナ値
		float m_penaMana = 0.0f;
		float m_thinkTimer = 0.0f;

		/// <summary>
		/// Counts lord spells played, all cards played, and attempts since the last successful
		/// play; only the last counter is ever reset.
		/// </summary>
		int m_lsUseCount = 0;
		int m_cardUseCount = 0;
		int m_cancelCount = 0;

		Scramble.Game.Master.AIDifficulty m_difficulty;

		public PlayerAIUpdater()
		{
		}

		/// <summary>
		/// Any difficulty other than VERY_WEAK, WEAK and NORMAL falls to the last branch, which
		/// sets a 1.25 boost instead of NORMAL's 1.10. Example: VERY_WEAK thinks only once more
		/// than 3 seconds have built up, acts when the roll is below 55, and needs 3 mana to spare
		/// beyond a card's cost.
		/// </summary>
		public static PlayerAIUpdater Create(Player player, AIDifficulty difficulty, int lsCardId)
		{
			PlayerAIUpdater ret = new PlayerAIUpdater();
			ret.m_difficulty = difficulty;

			//difficultyによって、ユニットを出すサイクルを決定する
			if (difficulty == Scramble.Game.Master.AIDifficulty.VERY_WEAK)
			{
				ret.m_penaMana = 3.0f;
				ret.m_cardUseRatio = 55;
				ret.m_thinkTimerLimit = 3.0f;
			}
			else if (difficulty == Scramble.Game.Master.AIDifficulty.WEAK)
			{
				ret.m_penaMana = 1.0f;
				ret.m_cardUseRatio = 55;
				ret.m_thinkTimerLimit = 2.0f;
			}
			else if (difficulty == Scramble.Game.Master.AIDifficulty.NORMAL)
			{
				ret.m_penaMana = 0.0f;
				ret.m_cardUseRatio = 65;
				ret.m_thinkTimerLimit = 1.7f;
				//ここでマナ回復ブースト値をあげる
				player.mana.SetExtraManaBoostRatio(new FFloat32(1.10f));
			}
			else
			{
				ret.m_penaMana = 0.0f;
				ret.m_cardUseRatio = 65;
				ret.m_thinkTimerLimit = 1.7f;
				//ここでマナ回復ブースト値をあげる
				player.mana.SetExtraManaBoostRatio(new FFloat32(1.25f));
			}

			if (lsCardId > 0)
			{
				ret.m_lsCardId = lsCardId;
			}

			return ret;
		}

		public void Update(Scramble.InGame.Model.Player player, InGameController igc)
		{
			//AIが動かない設定になっているならさよなら
			if (InGameDebug.Instance.disableWave)
			{
				return;
			}

			// The timer adds frame time and restarts from zero on a tick, so any overshoot past
			// the limit is dropped.
			m_thinkTimer += Time.deltaTime;
			if (m_thinkTimer > m_thinkTimerLimit)
			{
				m_thinkTimer = 0.0f;

				int useRatio = InGameRand.RangeInt(0, 100);
				//ある確率でんカードを使う
				if (useRatio < m_cardUseRatio)
				{
					//何を使うか考える
					Think(player, igc);
				}

			}
		}

		void Think(Player player, InGameController igc)
		{
			//今の対戦で、LSが解放されていてLSが生存されているときは
			if (this.CanUseLS(player))
			{
				LordSpellThink(player, igc);
			}
			else
			{
				NormalThink(player, igc);
			}
		}

		/// <summary>
		/// Lord spell turns come once more than 4 cards have been played and the count is a
		/// multiple of 3 (6, 9, 12 ...), at most twice, and only while the player has at least one
		/// SERVANT unit. While the count sits on such a value, every think goes to the lord spell
		/// and no normal card is tried.
		/// </summary>
		private bool CanUseLS(Player player)
		{
			if (m_lsCardId == 0)
			{
				return false;
			}

			//LSは２回しか出さない
			if (m_lsUseCount >= 2)
			{
				return false;
			}

			if (player.unitPool.GetUnitCount(Scramble.Game.Master.UnitMasterData.UnitType.SERVANT) == 0)
			{
				return false;
			}

			//　カードを４枚使用していて、３枚ごとにLSを出現
			if (m_cardUseCount > 4 && m_cardUseCount % 3 == 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Makes up to four attempts per tick and stops at the first card that is reserved.
		/// m_cancelCount rises on every attempt and carries over between ticks, so from the fourth
		/// failed attempt on, every attempt is forced until a play resets the count.
		/// </summary>
		void NormalThink(Player player, InGameController igc)
		{
			Deck deck = player.deck;

			//手札の枚数分だけ試行する
			for (int i = 0; i < 4; i++)
			{
				m_cancelCount++;

				//キャンセルカウントが一定以上になったら制限なしで出現位置を探す
				Card card = SearchNormalCard(deck);
				//カードが使用できるなら
				if (CanUseCard(card, player))
				{
					F32Vector3 targetPos = new F32Vector3();
					if (CheckUseCard(card, igc, player, ref targetPos, m_cancelCount >= 4))
					{
						m_cancelCount = 0;
						UseCard(card, igc, player, targetPos);
						break;
					}

				}
			}
		}

		/// <summary>
		/// Makes one attempt without forced placement; if the lord spell can't be afforded or has
		/// no spot, nothing is played this tick.
		/// </summary>
		void LordSpellThink(Player player, InGameController igc)
		{
			LSCard card = player.deck.lordSpellCard;

			// 使用オッケーだったら使う
			F32Vector3 targetPos = new F32Vector3();
			if (CanUseCard(card, player) && CheckUseCard(card, igc, player, ref targetPos, false))
			{
				UseCard(card, igc, player, targetPos);
			}
		}



		/// <summary>
		/// Chooses a placement rule by card type and lets SpawnPosCalcrator fill targetPos, then
		/// returns whether a spot was found. The unit record for this query is built at level 1
		/// with no rarity.
		/// </summary>
		bool CheckUseCard(Card card, InGameController igc, Player player, ref F32Vector3 targetPos, bool forceUse)
		{
			bool ret = false;
			UnitRecord unit = UnitRecord.Create(card.unitId, CardMasterData.eRarity.NONE, 1);
			if (card.master.IsMagicCard() || card.master.IsLordSpellCard())
			{
				if (unit.GetTargetTeam() == UnitMasterData.AttackTargetTeam.ENEMY)
				{
					EnemiesMasterData.AppearPos posType = EnemiesMasterData.AppearPos.SORTIE_COUNTER_LIMITED;
					if (card.master.IsSpawnAreaUnlimited())
					{
						posType = EnemiesMasterData.AppearPos.SORTIE_COUNTER_UNLIMITED;
					}

					ret = SpawnPosCalcrator.CalcUnitSpawnPos(card.master, unit, igc, posType, player.connectionType, ref targetPos);
					// サーバント除去魔法の場合はUnit衝突判定を考慮して数値を調整
					if (ret)
					{
						targetPos.z += FFloat32.kHalf;
					}
				}
				else
				{
					if (unit.GetTargetTeam() == UnitMasterData.AttackTargetTeam.FRIEND)
					{
						ret = SpawnPosCalcrator.CalcUnitSpawnPos(card.master, unit, igc, EnemiesMasterData.AppearPos.FRIEND_SERVANT, player.connectionType, ref targetPos);
					}
					else
					{
						ret = SpawnPosCalcrator.CalcUnitSpawnPos(card.master, unit, igc, EnemiesMasterData.AppearPos.RANDOM_TOP, player.connectionType, ref targetPos);
					}
				}
			}
			else if (card.master.IsTowerCard())
			{
				//出現位置を探すとき、味方のタワーならば真ん中に置きたい、という戦略があるので、真ん中に置いている
				//味方だからと言って上にあると、AIが下にひたすら置いてしまう（１ターンで罠で破壊される）
				//敵だといつまでも視界に入ってこないので、真ん中を攻めればいい
				if (unit.GetTargetTeam() == UnitMasterData.AttackTargetTeam.ENEMY)
				{
					ret = SpawnPosCalcrator.CalcUnitSpawnPos(card.master, unit, igc, EnemiesMasterData.AppearPos.CENTER_MIDDLE, player.connectionType, ref targetPos);
				}
				else
				{
					ret = SpawnPosCalcrator.CalcUnitSpawnPos(card.master, unit, igc, EnemiesMasterData.AppearPos.RANDOM_TOP, player.connectionType, ref targetPos);
				}
			}
			else if (card.master.IsServantCard())
			{
				//川を飛び越えてこない場合は、普通に出す
				if (!this.CanUseCounter(unit))
				{
					ret = SpawnPosCalcrator.CalcUnitSpawnPos(card.master, unit, igc, EnemiesMasterData.AppearPos.RANDOM_TOP, player.connectionType, ref targetPos);
				}
				else
				{
					if (card.master.IsSortiUnitCard())
					{
						ret = SpawnPosCalcrator.CalcUnitSpawnPos(card.master, unit, igc, EnemiesMasterData.AppearPos.SINGLE_COUNTER_LIMITED, player.connectionType, ref targetPos);
					}
					else
					{
						ret = SpawnPosCalcrator.CalcUnitSpawnPos(card.master, unit, igc, EnemiesMasterData.AppearPos.MULTIATTACK_UNIT_COUNTER_LIMITED, player.connectionType, ref targetPos);
					}
				}

				//カウンター制限が有効な場合
				if (forceUse)
				{
					//時間がたったら、制限なしに出す代わりに下の方に出す
					if (!ret)
					{
						// Forced placement applies to servants only: first ALL_COUNTER_LIMITED,
						// then RANDOM for sortie units or RANDOM_TOP for the rest.
						ret = SpawnPosCalcrator.CalcUnitSpawnPos(card.master, unit, igc, EnemiesMasterData.AppearPos.ALL_COUNTER_LIMITED, player.connectionType, ref targetPos);
					}

					if (!ret)
					{
						if (card.master.IsSortiUnitCard())
						{
							ret = SpawnPosCalcrator.CalcUnitSpawnPos(card.master, unit, igc, EnemiesMasterData.AppearPos.RANDOM, player.connectionType, ref targetPos);
						}
						else
						{
							ret = SpawnPosCalcrator.CalcUnitSpawnPos(card.master, unit, igc, EnemiesMasterData.AppearPos.RANDOM_TOP, player.connectionType, ref targetPos);
						}
					}
				}

				// The z clamp to at least one runs whether or not a spot was found.
				if (targetPos.z < FFloat32.kOne)
				{
					targetPos.z = FFloat32.kOne;
				}

			}
			else
			{
				ret = SpawnPosCalcrator.CalcUnitSpawnPos(card.master, unit, igc, EnemiesMasterData.AppearPos.RANDOM_TOP, player.connectionType, ref targetPos);
			}

			return ret;

		}

		/// <summary>
		/// Units that jump or swim the river skip the counter rules and are placed with RANDOM_TOP
		/// instead.
		/// </summary>
		bool CanUseCounter(UnitRecord unitRecord)
		{
			if (unitRecord.IsJumpRiver())
			{
				return false;
			}
			else if (unitRecord.IsSwimRiver())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Counts the play, and any lord spell, before handing the card to the player's reservation
		/// with a level-1 preview at targetPos.
		/// </summary>
		void UseCard(Card card, InGameController igc, Player player, F32Vector3 targetPos)
		{
			m_cardUseCount++;
			if (card.IsLSCard())
			{
				m_lsUseCount++;
			}

			UnitRecord unit = UnitRecord.Create(card.unitId, CardMasterData.eRarity.NONE, 1);
			//UseCard呼び出し前には、もうSpawnPosCalcratorで有効な位置か判定ずみのはず
			PreviewUnitsInfo previewInfo = new PreviewUnitsInfo(unit, targetPos);

			player.useCardReservation.Reservation(igc, player, card, targetPos, previewInfo);
		}


		//カードを探す
		Card SearchNormalCard(Deck deck)
		{
			//１回づつランダム判定をして、ヒットしたカードを返す
			for (int i = 0; i < 4; i++)
			{
				// Each hand slot in turn gets a one-in-three chance, because Random.Range with int
				// bounds excludes 3. Slot 0 is taken one time in three, and null comes back with
				// chance (2/3)^4, about 0.198.
				int value = UnityEngine.Random.Range(0, 3);
				if (value == 0)
				{
					Card card = deck.GetHandCard(i);
					return card;
				}
			}

			return null;
		}

		//カードを探す
		Card SearchMagicCard(Deck deck)
		{
			// Returns the first of the four hand cards whose type is MAGIC, or null if none is.
			for (int i = 0; i < 4; i++)
			{
				Card card = deck.GetHandCard(i);
				if (card.master.GetCardType() == CardMasterData.eCardType.MAGIC)
				{
					return card;
				}
			}

			return null;
		}

		bool CanUseCard(Card card, Player player)
		{
			//null = 使えない
			if (card == null)
			{
				return false;
			}

			//現在のマナが消費できなければ使えない
			float value = player.mana.manaValue.FloatValue;
			// Example: a card costing 4 with m_penaMana at 1 is refused until the player has at
			// least 5 mana.
			if (card.GetCost() + m_penaMana > value)
			{
				return false;
			}

			return true;
		}

	}
}
