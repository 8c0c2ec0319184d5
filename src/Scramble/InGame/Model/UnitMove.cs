/*
 * Keeps one unit's movement state. Movement requests pile up through AddMoveVector, and Move
 * applies them once per call, pulls X back inside the field and runs down the detour timers.
 * SetDetour consumes the direction last set through needMoveVector and turns a push that runs
 * against it into a sideways detour. The base speed is converted once by ConvertMovePower, and
 * GetMoveSpeed and GetMovePower add buffs and river slowdown when asked.
 */
using System;
using UnityEngine;
using PRIVAVO;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterDataModel;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model
{
	[Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.NullChecks, false)]
	public class UnitMove
	{
		/// <summary>
		/// Time left on the current detour. SetDetour sets it to 60, and each Move call lowers it
		/// by TimeManager.RESOLUTION_MSEC.
		/// </summary>
		int m_detourTime;
		/// <summary>
		/// Stays positive for a while after any move made during a detour, so PrevDetour can report
		/// a recent detour.
		/// </summary>
		int m_suspendDetourTime;

		PRIVAVO.Unity.FixedPoint.F32Vector2 m_moveVector;
		/// <summary>
		/// Desired direction for the next SetDetour; SetDetour normalizes it and then resets it to
		/// zero.
		/// </summary>
		PRIVAVO.Unity.FixedPoint.F32Vector2 m_needMoveVector = PRIVAVO.Unity.FixedPoint.F32Vector2.kZero;
		PRIVAVO.Unity.FixedPoint.F32Vector2 m_detourVector;  
		PRIVAVO.Unity.FixedPoint.F32Vector2 m_detourDirection;

		int m_moveCoolTimeCount;

		FieldChecker m_fieldChecker = new FieldChecker();

		PRIVAVO.Unity.FixedPoint.F32Vector2 m_direction;
		/// <summary>
		/// +1 or -1 by the owner's side of the board, so "up" faces the opponent.
		/// </summary>
		int m_baseDirection;

		PRIVAVO.Unity.FixedPoint.FFloat32 m_movePower;		//1フレームの移動量
		PRIVAVO.Unity.FixedPoint.FFloat32 m_moveSpeedRate;

		bool m_isMovable;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="unitRecord">Unit player.</param>
		public UnitMove(Scramble.Stub.MasterAccessor.UnitRecord unitRecord, Player.ConnectionType ownerType, InGameController controller, UnitArgBase unitArg)
		{
			// 移動可能フラグ
			this.isMovable = unitRecord.IsMovable();

	

			m_moveCoolTimeCount = 0;

			PRIVAVO.Unity.FixedPoint.FFloat32 moveSpeed = new PRIVAVO.Unity.FixedPoint.FFloat32();

			if(unitArg.isUseMoveSpeed)
			{
				moveSpeed = unitArg.moveSpeed;
			}
			else
			{
				moveSpeed = new PRIVAVO.Unity.FixedPoint.FFloat32(unitRecord.GetMoveSpeed());
			}

			m_movePower = ConvertMovePower(moveSpeed);
			// Sets the speed rate to 1, which leaves the buffed speed unscaled.
			m_moveSpeedRate.IntValue = 1;

			if(Utility.GetBoardAbsoluteLocation(ownerType) == Board.AbsoluteLocation.POSITIVE)
			{
				this.baseDirection = 1;
			}
			else
			{
				this.baseDirection = -1;
			}

			// Both the heading and the detour vector start straight up times baseDirection.
			m_detourVector = (m_direction = new PRIVAVO.Unity.FixedPoint.F32Vector2(Vector2.up * this.baseDirection));
		}

		public bool IsDetour()
		{
			return m_detourTime > 0;
		}

		public bool PrevDetour()
		{
			return m_suspendDetourTime > 0;
		}

		/// <summary>
		/// ユニットの移動量をセットする関数.
		/// </summary>
		/// <param name="v">移動量.</param>
		public void AddMoveVector(PRIVAVO.Unity.FixedPoint.F32Vector2 v)
		{
			m_moveVector += v;
		}

		public PRIVAVO.Unity.FixedPoint.F32Vector2 needMoveVector { set { m_needMoveVector = value; } }
		public PRIVAVO.Unity.FixedPoint.F32Vector2 detourVec { get { return m_detourVector; } }
		public PRIVAVO.Unity.FixedPoint.F32Vector2 detourDir { get { return m_detourDirection; } }

		public int moveCoolTimeCount
		{
			get { return m_moveCoolTimeCount; }
			set { m_moveCoolTimeCount = value; }
		}

		public bool SetDetour(PRIVAVO.Unity.FixedPoint.F32Vector2 pushVec, PRIVAVO.Unity.FixedPoint.FFloat32 rotRatio)
		{
			// With no desired direction there is nothing to detour from, and the state is left as
			// it is.
			if(m_needMoveVector.IsZeroVector())
			{
				return false;
			}

			m_needMoveVector.Normalize();
			PRIVAVO.Unity.FixedPoint.F32Vector2 pushVecN = pushVec;
			pushVecN.Normalize();

			//外積が反対方向を向く場合は交差できない為、そのまま
			if(PRIVAVO.Unity.FixedPoint.F32Vector2.Dot(m_needMoveVector, pushVecN) >= PRIVAVO.Unity.FixedPoint.FFloat32.kZero)
			{
				m_detourTime = 0;
				m_detourVector = PRIVAVO.Unity.FixedPoint.F32Vector2.kZero;
				m_detourDirection = m_needMoveVector;
				m_needMoveVector = PRIVAVO.Unity.FixedPoint.F32Vector2.kZero;

				return false;
			}


			m_detourTime = 60;
			int rotShift = 95;
			// The sign of the cross product chooses the side. The detour heads 95 degrees to one
			// side or the other of the push, so the unit slides around the obstacle instead of
			// into it.
			PRIVAVO.Unity.FixedPoint.FFloat32 rot = PRIVAVO.Unity.FixedPoint.F32Vector2.Cross(-m_needMoveVector, pushVecN) > 0 ? PRIVAVO.Unity.FixedPoint.FFloat32.kOne: -PRIVAVO.Unity.FixedPoint.FFloat32.kOne;

			m_detourVector = PRIVAVO.Unity.FixedPoint.F32Vector2.CreateNormalVectorFromDegree(pushVecN.Angle() + rotShift * rot);
			m_detourDirection = m_needMoveVector;
			m_needMoveVector = PRIVAVO.Unity.FixedPoint.F32Vector2.kZero;

			return true;
		}

		/// <summary>
		/// 進路方向のゲッター/セッター
		/// </summary>
		public PRIVAVO.Unity.FixedPoint.F32Vector2 direction
		{
			get { return m_direction; }
			set { m_direction = value; }
		}

		/// <summary>
		/// 敵味方どっちに生成されたかデバッグ表示用
		/// </summary>
		public int baseDirection
		{
			get { return m_baseDirection; }
			set { m_baseDirection = value; }
		}

		public PRIVAVO.Unity.FixedPoint.FFloat32 movePower
		{
			get { return m_movePower; }
			set { m_movePower = value; }
		}

		public PRIVAVO.Unity.FixedPoint.FFloat32 moveSpeedRate
		{
			get { return m_moveSpeedRate; }
			set { m_moveSpeedRate = value; }
		}

		public bool isMovable
		{
			get { return m_isMovable; }
			set { m_isMovable = value; }
		}

		/// <summary>
		/// 移動パワーをリアルスピードに変換する
		/// </summary>
		/// <returns>The move power.</returns>
		/// <param name="power">Power.</param>
		public static PRIVAVO.Unity.FixedPoint.FFloat32 ConvertMovePower(PRIVAVO.Unity.FixedPoint.FFloat32 power)
		{
			//movePower(int): 移動速度[/sec]を現実のスピードにすると、値はこうなる(PlayerSide(0) => OpponentSide(500), OpponentSide(0) => PlayerSide(500))
			//Scene2DMinの座標値はPlayerSide(-250)を0とし、OpponentSide(250)を500とする

			PRIVAVO.Unity.FixedPoint.FFloat32 dis = Board.FILED_SIZE * 2;

			//0.1秒毎に移動するので、1秒にに変換(/1000は千分率を変換する為)
			PRIVAVO.Unity.FixedPoint.FFloat32 realSpeed = power * dis / 1000;
			//0.1秒毎の移動距離から毎秒当たりの移動距離へ変換
			realSpeed = realSpeed * 60 / 1000;

			return realSpeed;
		}

		/// <summary>
		/// ユニットを移動させる関数.
		/// 毎フレーム毎に1回だけ呼ばれる
		/// </summary>
		/// <param name="owner">Owner.</param>
		public void Move(Unit owner, InGameController controller)
		{
			//移動するなら移動する
			if (!m_moveVector.IsZeroVector())
			{
				// Every vector added since the last call is applied as one step, then cleared so
				// it is applied only once.
				owner.unitBody.position += m_moveVector;

				//移動量を初期化
				m_moveVector = PRIVAVO.Unity.FixedPoint.F32Vector2.kZero;

				//画面外に出たら画面内に戻す
				PRIVAVO.Unity.FixedPoint.FFloat32 outOfRange = m_fieldChecker.SoftClampFieldX(owner.unitBody.position.x, new PRIVAVO.Unity.FixedPoint.FFloat32(0.01f));
				owner.unitBody.position = new PRIVAVO.Unity.FixedPoint.F32Vector2(outOfRange, owner.unitBody.position.y);

				//何かから離れたなら、避けた事を10秒間覚える(たまに文字に戻りながら移動するユニットが居るので対策)
				if (this.IsDetour())
				{
					// Each move while detouring restarts the 600-unit memory, so PrevDetour stays
					// true for that long after the last such move.
					m_suspendDetourTime = 10 * 60;
				}

				//座標をViewに伝える
				owner.unitViewInfo.SetUiPositionUpdate(true);

				if (InGameDebugLog.enable && InGameDebugLog.isUnitMoveLog)
				{
					if (m_moveVector.GetMagnitude() > 0)
					{
						string message = "ユニット座標更新\t";
						message += controller.time.boardTime.milliSec.ToString() + "\t";
						message += owner.unitCreateInfo.createId + "\t";
						message += owner.unitViewInfo.name + "\t";
						if (owner.unitCreateInfo.ownerType == Player.ConnectionType.HOME)
						{
							message += "HOME\t";
						}
						else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_1)
						{
							message += "VISITOR_1\t";
						}
						else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_2)
						{
							message += "VISITOR_2\t";
						}
						else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_3)
						{
							message += "VISITOR_3\t";
						}
						else
						{
							message += "NEUTRAL\t";
						}

						message += owner.unitBody.position.x.ToString() + ",";
						message += owner.unitBody.position.y.ToString();

						message += "変化座標";
						message += m_moveVector.x.ToString() + ",";
						message += m_moveVector.y.ToString();

						message += "\n";

						InGameDebugLog.PutLog(message);
					}
				}
			}

			//更新処理の部分
			if (m_detourTime > 0)
			{
				// When a detour runs out, its vector is cleared.
				m_detourTime -= TimeManager.RESOLUTION_MSEC;
				if(m_detourTime <= 0)
				{
					m_detourVector = PRIVAVO.Unity.FixedPoint.F32Vector2.kZero;
				}
			}
			if (m_suspendDetourTime > 0)
			{
				m_suspendDetourTime -= TimeManager.RESOLUTION_MSEC;
				if(m_suspendDetourTime <= 0)
				{
					m_suspendDetourTime = 0;
				}
			}

		}

		public PRIVAVO.Unity.FixedPoint.FFloat32 GetMoveSpeed(Unit owner)
		{
			// The base rate times the MOVE_SPEED multiplier, reduced by River.moveSpeedDownRate
			// while in a river without swimming.
			PRIVAVO.Unity.FixedPoint.FFloat64 buff = owner.unitBuff.GetBuffQuantity(BuffTargetStatus.MOVE_SPEED, BuffCalcOperator.INTEGRATION);
			PRIVAVO.Unity.FixedPoint.FFloat32 moveSpeed = (PRIVAVO.Unity.FixedPoint.FFloat32)(m_moveSpeedRate * buff);
			if (owner.unitBody.isInRiver && !owner.unitBody.isSwiming)
			{
				moveSpeed *= River.moveSpeedDownRate;
			}

			return moveSpeed;
		}

		public PRIVAVO.Unity.FixedPoint.FFloat32 GetMovePower(Unit owner)
		{
			// Final distance for one move: the converted base power times the buffed speed factor.
			PRIVAVO.Unity.FixedPoint.FFloat32 movePower = m_movePower * GetMoveSpeed(owner);

			return movePower;
		}
	}
}
