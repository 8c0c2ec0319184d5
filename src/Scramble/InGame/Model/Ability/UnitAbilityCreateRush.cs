/*
 * Spawns a burst of units at random free spots within the owner's attack range, with the burst
 * repeating on a timer. Each SolveAbility call advances two countdowns by
 * TimeManager.RESOLUTION_MSEC. m_abilityTimeCount is scaled by the owner's attack-speed buff and
 * starts a burst when it drops below zero. m_createTimeCount then spaces that burst's
 * m_createNumber spawns m_createInterval apart. For each spawn, up to LOT_MAX tries pick an area
 * and a 45-degree fan from the Disperser. Each try builds a line toward the area's edge, clips it
 * to the lane limits, cuts out the stretches blocked by units in range, and takes a random point
 * on what is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.InGame.Util;
using Scramble.InGame.Collision;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;

using F32 = PRIVAVO.Unity.FixedPoint.FFloat32;
using F32V2 = PRIVAVO.Unity.FixedPoint.F32Vector2;

namespace Scramble.InGame.Model.Ability
{
	/// <summary>
	/// ユニット召喚アビリティ （使用間隔を計測し、間隔が来た場合発動）
	/// </summary>
	public class UnitAbilityCreateRush : UnitAbilityBase
	{
		/// <summary>
		/// 抽選試行回数
		/// </summary>
		const int LOT_MAX = 10;

		/// <summary>
		/// 扇型分割角度
		/// </summary>
		const int FAN_DIV_ANGLE = 45;

		/// <summary>
		/// 使用間隔
		/// </summary>
		int m_abilityInterval;

		/// <summary>
		/// 召喚ユニットID
		/// </summary>
		int m_unitId;
		
		/// <summary>
		/// 行動待ち時間
		/// </summary>
		int m_unitWaitTime;
		
		/// <summary>
		/// 召喚数
		/// </summary>
		int m_createNumber;
		
		/// <summary>
		/// 召喚ユニットレベル
		/// </summary>
		int m_level;
		
		/// <summary>
		/// 再召喚の間隔
		/// </summary>
		int m_createInterval;

		/// <summary>
		/// 使用間隔計測用のタイマー
		/// </summary>
		F32 m_abilityTimeCount;

		/// <summary>
		/// 召喚間隔計測用のタイマー
		/// </summary>
		F32 m_createTimeCount;

		/// <summary>
		/// 召喚した数
		/// </summary>
		int m_createNumCount;

		/// <summary>
		/// 召喚間隔モードを起動しているか?
		/// </summary>
		bool m_isCreateMode;
		
		/// <summary>
		/// 生成までの遅延.
		/// </summary>
		int m_spawnDelay;

		// 周辺に展開する陣取りデータ
		Disperser m_disperser;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="abilityRecord">アビリティデータ</param>
		/// <param name="owner">所有者</param>
		public UnitAbilityCreateRush(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
			// アビリティ設定
			this.m_unitId = abilityRecord.GetParameterFx(0).IntValue;
			// Parameters are read in this order: 0 unit id, 1 spawns per burst, 2 wait time, 3
			// ability interval, 4 interval between spawns.
			this.m_createNumber = abilityRecord.GetParameterFx(1).IntValue;
			this.m_unitWaitTime = abilityRecord.GetParameterFx(2).IntValue;
			this.m_abilityInterval = abilityRecord.GetParameterFx(3).IntValue;
			this.m_createInterval = abilityRecord.GetParameterFx(4).IntValue;
			// The spawned level is the record's level plus parameter 5.
			this.m_level = abilityRecord.GetLevel();
			this.m_level += abilityRecord.GetParameterFx(5).IntValue;
			// Parameter 6 is the spawn delay.
			this.m_spawnDelay = abilityRecord.GetParameterFx(6).IntValue;

			// The ability timer starts at the spawn delay, so the first burst waits for it to
			// count down. Spawn requests below use the current time without adding this delay.
			this.m_abilityTimeCount.IntValue = this.m_spawnDelay;

			m_isCreateMode = false;

			// The Disperser is sized by the number of attack range entries, because its areaIndex
			// is later passed as an index into those entries.
			int areaSize = owner.unitAttack.attackRange.GetAttackRangeList().Count;
			m_disperser = new Disperser(areaSize);
		}

		/// <summary>
		/// 召喚ユニットのレベルプロパティ
		/// </summary>
		public int level
		{
			get { return this.m_level; }
			set { this.m_level = value; }
		}
		
		/// <summary>
		/// アビリティの効果処理
		/// </summary>
		/// <param name="owner">所有者</param>
		/// <param name="controller">コントローラー</param>
		public override void SolveAbility(Unit owner, InGameController controller)
		{
			F32 attackSpeedRate = (F32)owner.unitBuff.GetBuffQuantity(Stub.MasterDataModel.BuffTargetStatus.ATTACK_SPEED, Stub.MasterDataModel.BuffCalcOperator.INTEGRATION, false);//攻撃速度UPBuff取得
			// The drain per call is scaled by the multiplicative attack-speed buff, so a rate of 2
			// uses up the interval twice as fast.
			m_abilityTimeCount -= TimeManager.RESOLUTION_MSEC * attackSpeedRate;
			if(m_abilityTimeCount < 0)//アビリティ間隔カウントがマイナス値に成ったら
			{
				F32 addAttackSpeedInterval = (F32)owner.unitBuff.GetBuffQuantity(Stub.MasterDataModel.BuffTargetStatus.ATTACK_SPEED, Stub.MasterDataModel.BuffCalcOperator.ADDITION, false);//攻撃速度UP割合を取得（追加入力）
				// Adding instead of assigning keeps the overshoot. With interval 5000, an additive
				// buff of 500 and a count at -10, the next value is 4490.
				m_abilityTimeCount += (m_abilityInterval - addAttackSpeedInterval);     //使用間隔を復活
				
				m_isCreateMode = true;
				m_createNumCount = 0;
				// The spawn timer starts at zero, so the decrement below makes it negative at once
				// and the first unit spawns on this same call.
				m_createTimeCount.IntValue = 0;

				if (owner.unitSound.isEndSpawnVoice) {
					Utility.PlayVoice(owner.unitSound.abilityVoice);
				}
				Utility.PlaySE(owner.unitSound.abilitySe, 0.0f);
			}

			if (m_isCreateMode)
			{
				// Spacing between spawns in a burst is not scaled by attack speed.
				m_createTimeCount -= TimeManager.RESOLUTION_MSEC;
				if (m_createTimeCount < 0)
				{
					// 近くの空いている場所を探す
					F32Vector2 targetPos = owner.unitBody.position;
					F32Vector2 ownerDirction = owner.unitMove.direction;
					Scramble.Stub.MasterAccessor.AttackRangeRecord ownerRange = owner.unitAttack.attackRange;
					// The sample record is built only to read the spawned unit's collision width.
					Scramble.Stub.MasterAccessor.UnitRecord sample = Scramble.Stub.MasterAccessor.UnitRecord.Create(m_unitId, owner.rarity, m_level);

					// 範囲内のユニット
					var targets = Enumerable.Select<Unit, UnitBody>(Enumerable.Where(controller.board.GetAllUnits(),
						u => UnitAttackBase.isHitUnit(owner, ownerRange, u, u.unitBody.GetCollision(), controller, false)), u => u.unitBody);
					
					// Each try draws a new area and fan. The loop stops at the first try that
					// leaves a usable segment.
					for (int retry = 0; retry < LOT_MAX ; ++retry) {
						m_disperser.Lot();
						
						Area2DInterface areaCollision = UnitAttackBase.CreateRangeCollision(owner, ownerRange, m_disperser.areaIndex);
						// fanIndex picks a 45-degree sector. A fanIndex of 2 gives an angle drawn
						// between 90 and 135.
						int offset = FAN_DIV_ANGLE * m_disperser.fanIndex;
						F32 fan = new F32(InGameRand.RangeInt(offset, offset + FAN_DIV_ANGLE));
						
						LineSegment candidate = new LineSegment() {
							start = areaCollision.weightPoint,
							end = MathCollision.GetPointOnTheCircumference(areaCollision, fan),
							used = true,
						};
						// 召喚ユニットの幅の分だけ端を内側に寄せる
						candidate.end += (candidate.start - candidate.end).Normalize() * sample.GetCollisionWidth();
						
						// ライン端を[-3 3]の範囲で打ち切る.
						F32 EXTEND = new F32(99f);
						// If the start already lies past ±3, that side's limit moves 0.05 beyond
						// the start. For example, a start x of 3.2 gives a limit of 3.25, so the
						// line is not cut off at its own start.
						F32 LANE_LIMIT_MARGIN = new F32(0.05f);
						F32 MIN_LANE_LIMIT = new F32(-3f);
						F32 MAX_LANE_LIMIT = new F32(3f);
						F32 maxLaneLimitX = candidate.start.x >= MAX_LANE_LIMIT ? (candidate.start.x + LANE_LIMIT_MARGIN) : MAX_LANE_LIMIT;
						F32 minLaneLimitX = candidate.start.x <= MIN_LANE_LIMIT ? (candidate.start.x - LANE_LIMIT_MARGIN) : MIN_LANE_LIMIT;
						F32V2 limitIntersection = new F32V2();
						// Each limit is a vertical line spanning y from -99 to 99. If the
						// candidate crosses it, the end is pulled back to the crossing.
						if (MathCollision.GetIntersectionPoint(ref limitIntersection,
							new F32V2(maxLaneLimitX, EXTEND), new F32V2(maxLaneLimitX, -EXTEND),
							candidate.start, candidate.end)) {
							candidate.end = limitIntersection;
						}
						if (MathCollision.GetIntersectionPoint(ref limitIntersection,
							new F32V2(minLaneLimitX, EXTEND), new F32V2(minLaneLimitX, -EXTEND),
							candidate.start, candidate.end)) {
							candidate.end = limitIntersection;
						}
		
						// 候補からターゲットと重なる区間を削る.
						var list = new List<LineSegment>(32) { candidate };
						// targets is a deferred query, so each try filters the board's current
						// units again.
						foreach (var target in targets) {
							// The count is read first, so pieces appended while checking this
							// target are not checked against it again. Later targets still check
							// them.
							int listCount = list.Count;
							for (int i = 0; i < listCount ; ++i) {
								var line = list[i];
								if (!line.used) {
									continue;
								}
								
								F32V2[] IntersectionPoints = null;
								// The blocking radius is the target's body range plus the spawned
								// unit's width, so a chosen point leaves room for the new unit.
								var intersectionResult = MathCollision.GetIntersectionPoints(out IntersectionPoints, line.start, line.end, target.position, target.bodyRange + sample.GetCollisionWidth());
								switch (intersectionResult) {
									case MathCollision.CircleIntersectionResult.ContainsAll:
										// A segment that lies wholly inside the circle is marked
										// unused rather than removed, which keeps the indices
										// stable during the loop.
										list[i] = new LineSegment() { used = false };
										break;
									case MathCollision.CircleIntersectionResult.ContainsStart:
										// When the start is inside the circle, the segment is kept
										// from the crossing point to the old end.
										list[i] = new LineSegment() { start = IntersectionPoints[0], end = list[i].end, used = true };
										break;
									case MathCollision.CircleIntersectionResult.ContainsEnd:
										// When the end is inside the circle, the segment is kept
										// from the old start to the crossing point.
										list[i] = new LineSegment() { start = list[i].start, end = IntersectionPoints[0], used = true };
										break;
									case MathCollision.CircleIntersectionResult.HasIntersect:
										F32V2 oldStart = list[i].start;
										F32V2 oldEnd = list[i].end;
										// When the circle sits in the middle, the segment is split
										// in two. The old start runs to its nearest crossing, and
										// the appended piece runs from the crossing nearest the
										// old end to that end.
										list[i] = new LineSegment() { start = oldStart, end = MathCollision.GetNearest(oldStart, IntersectionPoints), used = true };
										list.Add(new LineSegment() { start = MathCollision.GetNearest(oldEnd, IntersectionPoints), end = oldEnd, used = true });
										break;
									default:
										break;	// 交差しない
								}
							}
						}
						
						// 削って残った区間からランダムで位置を抽選する
						list = list.Where(s => s.used).ToList();
						if (list.Any())
						{
							// A surviving segment is picked at random first, and then a point
							// along it.
							LineSegment lane = list[InGameRand.RangeInt(0, list.Count())];
							F32V2 toEnd = lane.end - lane.start;
							F32V2 direction = toEnd.Normalize();
							F32 distance = F32V2.Distance(lane.end, lane.start);
							// The point is start + direction × length × t with t between 0 and 1.
							// On a segment from (0,0) to (2,0), t = 0.5 gives (1,0).
							targetPos = lane.start + direction * distance * new F32(InGameRand.RangeFloat(0f, 1f));
		
							// FixLot is called after every try, whether or not it found a spot.
							m_disperser.FixLot();
							
							break;
						}

						m_disperser.FixLot();
					}

					//召喚ユニットのコンストラクタ登録
					UnitArgBase arg = new UnitArgBase();
					arg.nowLevel = this.m_level;
					arg.SetWaitTime(this.m_unitWaitTime);
					arg.reductionMana = new F32(0);
					arg.isPlaySpawnVoice = false;
					// The card id is set only when the owner's card record is present after the
					// cast.
					Scramble.Stub.MasterAccessor.CardRecord store = (Scramble.Stub.MasterAccessor.CardRecord)owner.unitCreateInfo.cardRecord;
					if (store != null)
						arg.SetCardID(store.GetID());
					// isHerd is set only when a burst has two or more spawns.
					if (this.m_createNumber >= 2)
					{
						arg.isHerd = true;
					}

					int spawnTime = controller.time.boardTime.milliSec;

					// ユニットを生成するリクエスト発行
					UnitSpawnRequest request = new UnitSpawnRequest(
						new F32Vector3(targetPos.x, new F32(0), targetPos.y),	// スポーンするユニットの位置情報を抽選した位置に設定
						m_unitId,
						owner.unitCreateInfo.ownerType,
						arg,
						spawnTime
					);
					controller.spawner.RequestSpawn(request);

					// Adding the interval keeps the overshoot from this call, as the ability timer
					// does.
					m_createTimeCount += m_createInterval;
					m_createNumCount++;

					// The burst ends once m_createNumber units have been requested. The next burst
					// waits for the ability timer again.
					if (m_createNumCount >= m_createNumber)
						m_isCreateMode = false;
				}
			}
		}
	}
}
