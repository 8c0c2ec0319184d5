/*
 * Projectile unit aimed at a target point and driven by UnitStateMissile, which is set at the end
 * of the constructor. The constructor gathers the launch position, curve flag, power, target
 * point, target unit, offset and pending damage from a UnitArgMissile. A cancel flag set from
 * outside, as UnitAbilityWarp does, lets Die void that pending damage before the shared death
 * handling runs.
 */
using System;
using PRIVAVO.Unity;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.Controller;
using Scramble.InGame.Model.Ability;
using Scramble.Stub;
using Scramble.Stub.MasterAccessor;
using Unity.IL2CPP.CompilerServices;
using Norberex.BaseSystem.Sound;

namespace Scramble.InGame.Model
{
    /// <summary>
    /// ミサイルユニットクラスです.
    /// </summary>
	[Il2CppSetOption( Option.NullChecks, false )]
	public class MissileUnit : Unit
	{
		public static readonly FFloat32 TARGET_OFFSET_CORRECTION = new FFloat32( 1 ) / 8;	// 目標位置が建物に入らないように補正
		public static readonly FFloat32 TARGET_OFFSET_Y = new FFloat32( 0.7f );
		private F32Vector3 m_targetPosition;
		private F32Vector2 m_targetOffset;
		private F32Vector3 m_startPosition;
		private bool m_isUseViewPosition;
		private F32Vector3 m_viewPosition;
		private bool m_isShotCurve;
		private F32Vector3 m_direction;
		private DamageData m_damageData;
		private bool m_isDamageCancel;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="ownerType">オーナーのプレイヤー種別</param>
		/// <param name="pos">ユニットポジション</param>
		/// <param name="unitRecord">ユニットレコード</param>
		public MissileUnit(Player.ConnectionType ownerType, F32Vector3 pos, UnitRecord unitRecord, UnitArgBase unitArg, InGameController controller)
			: base(ownerType, pos, unitRecord, controller, unitArg)
		{
			// Packs board x into x, the view height into y and board y into z. The target unit
			// built below uses the same layout.
			m_startPosition = new F32Vector3(unitBody.position.x, unitBody.viewPositionY, unitBody.position.y);
			m_isShotCurve = unitRecord.IsShotCurve();
			// 弓兵の矢の攻撃力、破壊力が 0の場合は、引数から取得する
			if( unitAttack.attackPower == 0 && unitAttack.breakPower == 0 )
			{
				// The fallback needs both powers to be zero; a record with only one of them zero
				// keeps its own values.
				unitAttack.attackPower = unitArg.attackPower;
				unitAttack.breakPower = unitArg.breakPower;
			}
			UnitArgMissile args = unitArg as UnitArgMissile;
			if (args == null)
			{
				// Without missile arguments, the missile aims at its own position and keeps a zero
				// offset and no damage data.
				m_targetPosition = unitBody.position;
			}
			else
			{
				m_targetPosition = args.targetPosition;
				unitAttack.targetUnit = args.targetUnit;
				m_targetOffset = args.offset;
				m_damageData = args.damageData;
				// 建物内にはいらないよう補正をかけておく
				F32Vector2 offset = new F32Vector2( m_targetOffset );
				offset = offset.Normalize();
				offset *= TARGET_OFFSET_CORRECTION;
				// Shortens the offset by 1/8 along its own direction, so an offset of (0.5, 0)
				// becomes (0.375, 0).
				m_targetOffset -= offset;
			}
			if (unitAttack.targetUnit == null)
			{
				UnitArgBase arg = new UnitArgBase();
				Player[] players = controller.board.GetPlayers( unitCreateInfo.rivalTeam );
				// With no target unit, a NormalUnit owned by the first rival player is built at
				// the target point, so unitAttack.targetUnit is never null after construction. The
				// rival team must have at least one player for this to work.
				unitAttack.targetUnit = new NormalUnit( players[0].connectionType, new F32Vector3( m_targetPosition.x, new FFloat32( 0 ), m_targetPosition.y ), unitRecord, arg, controller );
				unitAttack.targetUnit.unitBody.viewPositionY = FFloat32.kZero;
			}
			if( unitArg.isShotPos )
			{
				m_isUseViewPosition = true;
				m_viewPosition = unitArg.shotPos;
			}
			currentState = UnitStateChanger.GetState( this, controller, typeof( UnitStateMissile ) );
		}


		/// <summary>
		/// ターゲットのポジション
		/// </summary>
		/// <value>ターゲットのポジション</value>
		public F32Vector3 targetPosition
		{
			get
			{
				return m_targetPosition;
			}
		}

		/// <summary>
		/// ターゲットのオフセット値
		/// </summary>
		/// <value>ターゲットのオフセット値</value>
		public F32Vector2 targetOffset
		{
			get
			{
				return m_targetOffset;
			}
			set
			{
				m_targetOffset = value;
			}
		}

		/// <summary>
		/// 発射時の位置
		/// </summary>
		public F32Vector3 startPosition
		{
			get
			{
				return m_startPosition;
			}
		}

		/// <summary>
		/// 発射位置を指定するか
		/// </summary>
		/// <value>false:指定しない true:指定する</value>
		public bool isUseViewPosition
		{
			get
			{
				return m_isUseViewPosition;
			}
			set
			{
				m_isUseViewPosition = value;
			}
		}

		/// <summary>
		/// ミサイルの発射位置
		/// </summary>
		/// <value>ミサイルの発射位置</value>
		public F32Vector3 viewPosition
		{
			get
			{
				return m_viewPosition;
			}
			set
			{
				m_viewPosition = value;
			}
		}

		/// <summary>
		/// 曲線か
		/// </summary>
		public bool isShotCurve
		{
			get
			{
				return m_isShotCurve;
			}
		}

		/// <summary>
		/// 向きを得る
		/// </summary>
		public F32Vector3 direction
		{
			get
			{
				return m_direction;
			}
			set
			{
				m_direction = value;
			}
		}

		/// <summary>
		/// ダメージをキャンセルするか
		/// </summary>
		public bool isDamageCancel
		{
			// Write-only; the flag is read only in Die.
			set
			{
				m_isDamageCancel = value;
			}
		}

		/// <summary>
		/// 死亡時の処理
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="attacker"></param>
		public override void Die( InGameController controller, Unit attacker)
		{
			// Cancelling needs isCallDie, the cancel flag and damage data from UnitArgMissile. The
			// shared DamageData is then marked cancelled and set to zero before base.Die runs.
			if( isCallDie && m_isDamageCancel && m_damageData != null )
			{
				m_damageData.isCancel = true;
				m_damageData.damage = 0;
			}
			base.Die( controller, attacker );
		}
    }
}
