/*
 * Spawns a batch of units around the owner each time SolveAbility runs. The constructor reads the
 * unit id, spawn count, wait time, level bonus, delay, a location-set id and a move time from the
 * ability record's parameters, and turns the location set into board offsets. SolveAbility plays
 * the ability voice and sound effect. For each unit it builds a UnitArgBase, flips the offset's y
 * by the owner's board side, and queues a UnitSpawnRequest with the controller's spawner, timed
 * spawnDelay after the current board time. When a move time is set, each unit starts on the owner
 * and an attached buff carries it to its offset.
 */
using System.Linq;

using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.InGame.Util;
using Scramble.InGame.Collision;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterAccessor;
using Scramble.Stub.MasterDataModel;

using F32 = PRIVAVO.Unity.FixedPoint.FFloat32;
using F64 = PRIVAVO.Unity.FixedPoint.FFloat64;
using F32V2 = PRIVAVO.Unity.FixedPoint.F32Vector2;
using F64V2 = PRIVAVO.Unity.FixedPoint.F64Vector2;

namespace Scramble.InGame.Model.Ability
{
	/// <summary>
	/// ユニット召喚アビリティ （一度のみ発動）
	/// </summary>
	public class UnitAbilityCreateOnce : UnitAbilityBase
	{
		/// <summary>
		/// 召喚ユニットID
		/// </summary>
		int m_unitId;

		/// <summary>
		/// 召喚数
		/// </summary>
		int m_spawnCount;
		
		/// <summary>
		/// 召喚ユニットレベル
		/// </summary>
		int m_level;
		
		/// <summary>
		/// 特大アビリティの使用時にレベルを設定する
		/// </summary>
		int m_singleAbilityLevel;

		/// <summary>
		/// 行動待ち時間
		/// </summary>
		int m_unitWaitTime;
		
		/// <summary>
		/// 生成までの遅延時間
		/// </summary>
		int m_spawnDelay;
		
		/// <summary>
		/// 生成位置群（生成元の位置からの相対位置）
		/// </summary>
		F32V2[] m_spawnLocations;
		
		/// <summary>
		/// 生成元と生成位置が重ならない場合の生成位置移動時間.
		/// </summary>
		int m_spawnPositionMoveTime;

		public UnitAbilityCreateOnce(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
			// アビリティ設定
			this.m_unitId = abilityRecord.GetParameterFx(0).IntValue;
			this.m_spawnCount = abilityRecord.GetParameterFx(1).IntValue;
			this.m_unitWaitTime = abilityRecord.GetParameterFx(2).IntValue;
			// The spawned level is the record's level plus parameter 3, so a record level of 3
			// with parameter 2 gives level 5.
			this.m_level = abilityRecord.GetLevel() + abilityRecord.GetParameterFx(3).IntValue;
			this.m_spawnDelay = abilityRecord.GetParameterFx(4).IntValue;
			
			// 生成位置情報
			m_spawnLocations = new F32V2[m_spawnCount];
			int spawnLocationId = abilityRecord.GetParameterFx(5).IntValue;
			var locationList = UnitLocationMasterData.GetMaster(spawnLocationId).ToArray();
			// Taking the minimum keeps both arrays in bounds: a spawn count of 5 with 3 locations
			// fills indices 0 to 2 only.
			int length = UnityEngine.Mathf.Min(m_spawnLocations.Length, locationList.Length);
			for (int i = 0; i < length; ++i) {
				var pos = locationList[i].offset;
				// The 3D offset's x and z become the board vector's x and y, because board
				// positions are handled in the XY plane.
				m_spawnLocations[i] = new F32V2(pos.x, pos.z);
			}
			
			// 生成位置移動時間
			this.m_spawnPositionMoveTime = abilityRecord.GetParameterFx(6).IntValue;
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
		/// 魔法スキルの召喚ユニットのレベル設定
		/// </summary>
		public int singleAbilityLevel
		{
			set { this.m_singleAbilityLevel = value; }
		}
		
		/// <summary>
		/// アビリティの効果処理
		/// </summary>
		/// <param name="owner">所有者</param>
		/// <param name="controller">コントローラー</param>
		public override void SolveAbility(Unit owner, InGameController controller)
		{
			// The board time is read once, so every unit in the batch gets the same scheduled
			// spawn time.
			int spawnTime = controller.time.boardTime.milliSec;
			
			if (owner.unitSound.isEndSpawnVoice) {
				Utility.PlayVoice(owner.unitSound.abilityVoice);
			}
			Utility.PlaySE(owner.unitSound.abilitySe, 0.0f);

			for (int i = 0; i < m_spawnCount; i++)
			{
				UnitArgBase unitArg = new UnitArgBase();
				unitArg.nowLevel = this.m_level;
				unitArg.SetWaitTime(this.m_unitWaitTime);
				unitArg.SetCardID(owner.unitCreateInfo.cardRecord.GetID());
				unitArg.reductionMana = F32.kZero;
				unitArg.isPlaySpawnVoice = false;
				unitArg.singleAbilityLevel = this.m_singleAbilityLevel;
				unitArg.spawnOwner = owner;

				// isHerd is set only when two or more units spawn together.
				if (this.m_spawnCount >= 2) {
					unitArg.isHerd = true;
				}
				
				// If the owner is resurrecting, each spawned unit gets the owner's resurrect HP
				// rate.
				if (owner.unitHelth.isResurrect) {
					unitArg.SetResurrectHpRate(owner.unitHelth.resurrectHpRate);
				}

				F32V2 spawnLocation = m_spawnLocations[i];
				// The offset's y is kept for the POSITIVE board side and negated for any other
				// side, so (1, 2) becomes (1, -2) there.
				spawnLocation = new F32V2(spawnLocation.x, spawnLocation.y * (Utility.GetBoardAbsoluteLocation(owner.unitCreateInfo.ownerType) == Board.AbsoluteLocation.POSITIVE ? 1 : -1));
				
				// 生成位置移動時間が設定されている場合、生成元から生成位置へ移動させる.
				if (this.m_spawnPositionMoveTime > 0) {
					// The buff's target is owner position plus offset, and it must be computed
					// before spawnLocation is zeroed below.
					unitArg.initAttachBuff = new UnitBuff.BuffData[] {
						// 生成地を移動する
						new UnitBuff.BuffData(0, this.m_spawnPositionMoveTime, owner.unitCreateInfo.ownerType) {
							forcedRemoval = true,
							forcedRemovalTarget = owner.unitBody.position + spawnLocation,
							isShowEffect = false,
							buffKind = BuffKind.SPECIAL,
						}
					};
					// With the offset zeroed, the unit spawns on the owner, and the buff then
					// moves it to the target.
					spawnLocation = F32V2.kZero;
				}

				// ユニットを生成するリクエスト発行
				UnitSpawnRequest request = new UnitSpawnRequest(
					new F32Vector3(owner.unitBody.position.x + spawnLocation.x, F32.kZero, owner.unitBody.position.y + spawnLocation.y),	// XY平面で管理しているボード位置情報をXZ平面の3次元位置情報に変換して設定
					m_unitId,
					owner.unitCreateInfo.ownerType,
					unitArg,
					spawnTime + m_spawnDelay
				);
				// The request is handed to the spawner with spawnTime plus m_spawnDelay.
				controller.spawner.RequestSpawn(request);
			}
		}
	}
}
