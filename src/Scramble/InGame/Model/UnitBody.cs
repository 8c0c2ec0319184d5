/*
 * Keeps one unit's physical state on the board: its 2D position, collision shapes, weight, body
 * range and river or bridge flags, all filled from a unit record in the constructor.
 * CheckCollision pairs this unit with later units in a list and filters each pair. PushBody then
 * uses CalcPushVector to get the overlap correction, splits it by movability and weight, and feeds
 * clamped move vectors and detour hints into each unit's mover. UpDateIsOnBridge and
 * UpDateIsInRiver query the board's river to refresh the bridge, river, depth ratio and swimming
 * flags, and entering the river plays an effect and a size-dependent sound.
 */
using System;
using System.Collections.Generic;
using PRIVAVO.Unity.FixedPoint;
using RFMath = PRIVAVO.Unity.FixedPoint.Math;
using Scramble.Game.Master;
using Scramble.InGame;
using Scramble.InGame.Model;
using Scramble.InGame.Model.Ability;
using Scramble.InGame.View;
using Scramble.InGame.Util;
using Scramble.InGame.Controller;
using Scramble.Stub;
using Scramble.InGame.Collision;
using Scramble.Game.Sound;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
	/// <summary>
	/// Turns off IL2CPP's generated null checks for the methods of this class.
	/// </summary>
	[Il2CppSetOption(Option.NullChecks, false)]
	public class UnitBody
	{
		/// <summary>
		/// Half-extents of the field bands that IsFieldInside tests against.
		/// </summary>
		static FFloat32 m_fieldXPos = new FFloat32( 2.8f );
		static FFloat32 m_fieldYPos = new FFloat32( 6.3f );

		//川に入ったら
		River.Area m_inRiverArea = River.Area.GROUND_VISITOR;
		//水面の場合True
		Boolean m_isInRiver;
		//川の水深の割合
		FFloat32 m_inRiverRatio = new FFloat32();
		//川に潜っている場合True
		Boolean m_isDived;
		Boolean m_isOnBridge;
		//水中にいるかどうか
		Boolean m_isSwiming;
		Boolean m_isCanSwim;
		Boolean m_isCanJump;
		Boolean m_isAvoidRiver;
		F32Vector2 m_position;
		FFloat32 m_viewPositionY;
		// 川へジャンプして落ちる時に影がY座標で移動してしまうので影を無視するようにする処理
		FFloat32 m_riverDownY;

		UnitCollisionBase m_collision;         // 他ユニットと同士に当たり判定　当たり判定を持たないユニットはnull
		/// <summary>
		/// Starts as the same object as m_collision, but SetCollision replaces only m_collision, so
		/// after that call the two can differ.
		/// </summary>
		UnitCollisionBase m_beSearchedCollsion; // 他ユニットから検索される時の当たり判定
		Boolean m_isCollidable;     // 他ユニットから当たり対象となるかどうか
		Boolean m_isMoveSky;        // 空切りユニット初期化以外でsetしない
		Int32 m_weight;             // 重さ
		FFloat32 m_bodyRange;       // 識別だけに用いるカスタム当たり距離

		public UnitBody( Stub.MasterAccessor.UnitRecord unitRecord, F32Vector3 pos, UnitArgBase arg )
		{
			// The 3D x and z become the board's 2D x and y; the 3D y is used only as view height
			// when arg.isShotPos is set.
			position = new F32Vector2(pos.x, pos.z);
			FFloat32 width  = unitRecord.GetCollisionWidth();
			FFloat32 height = unitRecord.GetCollisionHeight();

			m_bodyRange = width;

			m_weight = unitRecord.GetBodyWeight();
			m_isCollidable = unitRecord.IsCollidable();

			m_riverDownY = unitRecord.GetRiverDownY();
			if( unitRecord.GetUnitType() == UnitMasterData.UnitType.CAMP ||
			    unitRecord.GetUnitType() == UnitMasterData.UnitType.CAMP_WALL ) {
				// Camp and camp-wall units use half their collision height as body range instead
				// of their width.
				m_bodyRange = height / 2;
			}

			if( unitRecord.CanPrefabOffsetY() == true )
			{
				viewPositionY = unitRecord.GetPrefabImageOffsetY();
			}
			else
			{
				viewPositionY = new FFloat32( 0 );
			}

			// A shot position's own height overrides the prefab offset chosen above.
			if( arg.isShotPos )
			{
				viewPositionY = pos.y;
			}

			// A circle shape takes bodyRange, so a camp circle uses half its height, while a
			// rectangle takes the full width and height; any other shape type leaves m_collision
			// null.
			if( unitRecord.GetCollisionType() == UnitMasterData.CollisionShapeType.CIRCLE ) {
				m_collision = new UnitCollisionCircle(bodyRange);
			} else if (unitRecord.GetCollisionType() == UnitMasterData.CollisionShapeType.RECTANGLE) {
				m_collision = new UnitCollisionRect (width, height);
			}
			m_beSearchedCollsion = m_collision;

			m_isMoveSky = unitRecord.IsMoveSky ();
		}

		/// <summary>
		/// 川へ入った時の状況.
		/// </summary>
		/// <value>川のエリア</value>
		public River.Area inRiverArea {
			get {
				return m_inRiverArea;
			}
		}

		/// <summary>
		/// 川にいる時はtrue.
		/// </summary>
		/// <value>川にいるかどうか</value>
		public Boolean isInRiver
		{
			get
			{
				return m_isInRiver;
			}

			set
			{
				m_isInRiver = value;
			}
		}

		/// <summary>
		/// 川に完全に入っている時true.
		/// </summary>
		/// <value>川に潜っているかどうか</value>
		public Boolean isDived
		{
			get
			{
				return m_isDived;
			}

			set
			{
				m_isDived = value;
			}
		}

		/// <summary>
		/// 橋の上の場合true
		/// </summary>
		public Boolean isOnBridge
		{
			get
			{
				return m_isOnBridge;
			}

			set
			{
				m_isOnBridge = value;
			}
		}

		/// <summary>
		/// 川にいる時の川の水深レベル.
		/// </summary>
		/// <value>川の水深の割合</value>
		public FFloat32 inRiverRatio {
			get {
				return m_inRiverRatio;
			}
		}

		/// <summary>
		/// 水に潜っているかどうか
		/// </summary>
		public Boolean isSwiming
		{
			get
			{
				return m_isSwiming;
			}

			set
			{
				m_isSwiming = value;
			}
		}

		public Boolean isCanSwim
		{
			get
			{
				return m_isCanSwim;
			}

			set
			{
				m_isCanSwim = value;
			}
		}

		public Boolean isCanJump
		{
			get
			{
				return m_isCanJump;
			}

			set {
				m_isCanJump = value;
			}
		}

		public bool isAvoidRiver {
			get {
				return m_isAvoidRiver;
			}
			set {
				m_isAvoidRiver = value;
			}
		}

		/// <summary>
		/// 位置情報.
		/// </summary>
		public F32Vector2 position
		{
			get
			{
				return m_position;
			}

			set
			{
				m_position = value;
			}
		}

		/// <summary>
		/// High座標デバッグ用.
		/// </summary>
		public FFloat32 viewPositionY
		{
			get
			{
				return m_viewPositionY;
			}

			set
			{
				m_viewPositionY = value;
			}
		}

		public FFloat32 riverDownY {
			get {
				return m_riverDownY;
			}
			set {
				m_riverDownY = value;
			}
		}

		/// <summary>
		/// 当たり判定情報.
		/// </summary>
		public UnitCollisionBase collision
		{
			get
			{
				return m_collision;
			}

			set
			{
				m_collision = value;
			}
		}

		/// <summary>
		/// 当たり判定情報（検索用）.
		/// </summary>
		public UnitCollisionBase beSearchedCollsion
		{
			get
			{
				return m_beSearchedCollsion;
			}

			set
			{
				m_beSearchedCollsion = value;
			}
		}

		public Boolean isCollidable
		{
			get
			{
				return m_isCollidable;
			}

			set
			{
				m_isCollidable = value;
			}
		}

		public Boolean isMoveSky
		{
			get
			{
				return m_isMoveSky;
			}

			set {
				m_isMoveSky = value;
			}
		}

		public Int32 weight
		{
			get
			{
				return m_weight;
			}
		}

		public FFloat32 bodyRange
		{
			get
			{
				return m_bodyRange;
			}
		}


		/// \brief カスタムの当たり距離を設定
		/// \param range 当たり距離
		public void SetCollision( FFloat32 range )
		{
			m_bodyRange = range;
			m_collision = new UnitCollisionCircle( bodyRange );
		}

		public void UpdateBody( Unit owner )
		{
		}

		/// <summary>
		/// A dead owner never collides, whatever the stored flag says.
		/// </summary>
		public bool IsCollidable( Unit owner )
		{
			// 死亡時は当たり判定を持たない
			if (owner.unitHelth.isDead) {
				return false;
			}
			return isCollidable;
		}

		/// <summary>
		/// Returns the squared distance, which spares a square root when it is compared with
		/// squared radii.
		/// </summary>
		public FFloat32 GetDistanceSquare(UnitBody target)
		{
			FFloat32 xDistance = position.x - target.position.x;
			FFloat32 yDistance = position.y - target.position.y;
			return xDistance * xDistance + yDistance * yDistance;
		}

		/// <summary>
		/// 当たり判定を起こしているか。
		/// </summary>
		/// <param name="index">リストのインデックス</param>
		public void CheckCollision( Unit owner, List<Unit> units, int index )
		{
			if(IsCollidable( owner ) == false)
			{
				return;
			}

			// 城には移動押し出しされない
			if (owner.master.GetUnitType () == UnitMasterData.UnitType.CAMP) {
				return;
			}
			// Tracks the smallest squared distance seen in this pass; a hit gets a detour hint
			// only if it is closer than every earlier hit. For example, hits at squared distances
			// 0.5, 0.8 and 0.3 give detour true, false, true.
			FFloat32 closetSqrRadius = new FFloat32(9999);

			for(int i = index + 1;i < units.Count;i++ )
			{
				Unit targetUnit = units[i];
				UnitBody targetBody = targetUnit.unitBody;

				//分身からの離脱のアニメーション中は、同種の分身との当たり判定は無効
				if( owner.currentState is UnitStateForcedRemoval && targetUnit.currentState is UnitStateForcedRemoval && owner.unitId == targetUnit.unitId ) {
					continue;
				}
				//分身が分身元から離脱しようとしている場合の、分身元と分身との当たり判定は無効
				//(分身ユニットが発動ユニットの移動先に通常押し出しされるのを防ぐため、離脱中は速やかに移動するためになる)
				if( IsAlterEgoSeparating(owner, targetUnit) ) {
					continue;
				}

				if( !targetBody.IsCollidable( targetUnit ) )
				{
					continue;
				}

				// A target counts as airborne only while it moves in the sky and is not swimming;
				// pairs on different layers never push each other.
				if( m_isMoveSky != ( targetBody.isMoveSky && !targetBody.isSwiming ) )
				{
					continue;
				}

				if( owner.nowLane != targetUnit.nowLane )
				{
					continue;
				}

				if( targetUnit.master.GetUnitType () == UnitMasterData.UnitType.CAMP ) {
					continue;
				}

				// The hit test uses the real shapes, but the push amount below always treats both
				// bodies as circles of bodyRange.
				if( !collision.GetCollision(position).IsHit( targetBody.collision.GetCollision( targetBody.position ) ) )
				{
					continue;
				}

				//自分と対象がまったく同位置だと迂回判定をしない同士になるが、迂回判定をする同士を最低１つは確保しておく

				bool enableDetour = false;
				FFloat32 checkSqrRadius = (owner.unitBody.position - targetBody.position).GetSqrMagnitude();
				if (checkSqrRadius < closetSqrRadius) {
					closetSqrRadius = checkSqrRadius;
					enableDetour = true;
				}

				// Units that were moved get their UI position flagged for refresh.
				PushResult pushResult = PushBody (owner, targetUnit, enableDetour);
				if (pushResult == PushResult.SELF_MOVE) {
					owner.unitViewInfo.SetUiPositionUpdate (true);
				} else if (pushResult == PushResult.TARGET_MOVE) {
					targetUnit.unitViewInfo.SetUiPositionUpdate (true);
				} else if (pushResult == PushResult.BOTH_MOVE) {
					owner.unitViewInfo.SetUiPositionUpdate (true);
					targetUnit.unitViewInfo.SetUiPositionUpdate (true);
				}
			}
		}

		/// <summary>
		/// ユニット同士の分身と本体による離脱処理中を確認する. 
		/// </summary>
		/// <param name="owner">ユニットA</param>
		/// <param name="target">ユニットB</param>
		/// <returns><c>true</c> 分身と本体による離脱処理中なら;otherwise<c>false</c>.</returns>
		private static bool IsAlterEgoSeparating(Unit owner, Unit target)
		{
			// Checked both ways because either unit of the pair may be the one that spawned the
			// other.
			return CheckAlterEgoSeparating(owner, target) || CheckAlterEgoSeparating(target, owner);
		}

		/// <summary>
		///  ユニット同士の分身と本体による離脱処理中を確認する.
		/// </summary>
		/// <param name="owner">トリガーとなったユニット</param>
		/// <param name="target">判定対象ユニット</param>
		/// <returns><c>true</c> 分身と本体による離脱処理中なら; それ以外なら<c>false</c>.</returns>
		private static bool CheckAlterEgoSeparating(Unit owner, Unit target)
		{
			// 離脱中でないなら比較不要
			if( target.currentState is UnitStateForcedRemoval ) {
				foreach(UnitAbilityBase ability in owner.abilityManager.m_abilitys)
				{
					if (ability.abilityType == UnitAbilityMasterData.AbilityType.SPAWN_ALTER_EGO) {
						var branchAbility = (UnitAbilityCreateBranch)ability;
						foreach(Model.Unit branch in branchAbility.branchUnits)
						{
							if(branch == target) {
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the vector that moves A out of B by the depth of overlap. Example: A at (0,0)
		/// with radius 0.5 and B at (0.6,0) with radius 0.5 give a squared distance of 0.36, which
		/// is at most 1. The distance is 0.6 and the overlap is 0.4, so the result is (-0.4,0).
		/// </summary>
		static public F32Vector2 CalcPushVector(F32Vector2 posA, FFloat32 radiusA, F32Vector2 posB, FFloat32 radiusB)
		{
			F32Vector2 posAB = posA - posB;
			FFloat32 totalRadius = radiusA + radiusB;
			// Despite its name, this holds the squared distance.
			FFloat32 distance = posAB.x * posAB.x + posAB.y * posAB.y;

			FFloat32 totalSqrRadius = totalRadius * totalRadius;

			// Bodies farther apart than their summed radii get a zero vector, so PushBody reports
			// NO_PUSH.
			if (distance > totalSqrRadius)
			{
				// 不要
				return F32Vector2.kZero;
			}

			const int fieldW = 3;
			FFloat32 fieldXPos = new FFloat32( fieldW );
			FFloat32 fieldXNeg = new FFloat32( -fieldW );

			// When a body's edge reaches x = ±3, the direction is replaced by a pure horizontal
			// unit vector and its vertical part is dropped. Example: A at x 2.8 with radius 0.3
			// has its edge at 3.1, and with B at x 2.5 the direction becomes (1,0).
			if (fieldXPos <= posA.x + radiusA && posA.x >= posB.x)
			{
				// A->B の方向を右と誤認している可能性が高い
				posAB = new F32Vector2(1f, 0f);
			}
			else if (fieldXNeg >= posA.x - radiusA && posA.x <= posB.x)
			{
				// A->B の方向を左と誤認している可能性が高い
				posAB = new F32Vector2(-1f, 0f);
			}
			else if (fieldXPos <= posB.x + radiusB && posB.x >= posA.x)
			{
				// B->A の方向を右と誤認している可能性が高い
				posAB = new F32Vector2(-1f, 0f);
			}
			else if (fieldXNeg >= posB.x - radiusB && posB.x <= posA.x)
			{
				// B->A の方向を左と誤認している可能性が高い
				posAB = new F32Vector2(1f, 0f);
			}

			// The push length still comes from the true distance, even when the direction was
			// replaced above.
			FFloat32 actualDistance = RFMath.Sqrt(distance);
			FFloat32 movePower =  totalRadius - actualDistance;


			// Coincident positions leave no direction, so a random one is drawn from InGameRand,
			// which the game's own random source keeps reproducible.
			if (posAB.IsZeroVector())
			{
				// 同じ位置にいることは想定していないが、想定外の場合には
				// ランダム（999以下の整数）で押し出す
				// ※方向性を持つようにしていたが、（想定外の想定外で）あまりに遠い（がnanではない値）が入ってきた場合
				// 　に問題が発生していたため、ランダムの方が挙動として好ましいと判断した
				posAB = new F32Vector2((float)InGameRand.RangeInt(-999, 999), (float)InGameRand.RangeInt(-999, 999));
			}

			// Normalizing before scaling makes the result's length equal the overlap.
			posAB.Normalize();

			return posAB * movePower;
		}

		/// <summary>
		/// Tells CheckCollision which of the pair got a move vector.
		/// </summary>
		enum PushResult
		{
			NO_PUSH,
			BOTH_MOVE,
			SELF_MOVE,
			TARGET_MOVE
		}

		/// \brief 対象に対しての押し出し処理
		/// \param owner 押す側
		/// \param target 押される側
		private PushResult PushBody( Unit owner, Unit target, bool enableDetour )
		{
			//誤動作を減らすため（特に崖下にいるユニットとの当たり）質量を計算するよりもlengthで判定したほうが簡単かつ良い

			F32Vector2 pushVector = CalcPushVector(position, bodyRange, target.unitBody.position, target.unitBody.bodyRange);
			if(pushVector.IsZeroVector())
			{
				return PushResult.NO_PUSH;
			}

			FFloat32 ratioSelf = FFloat32.kZero;
			FFloat32 ratioTarget = FFloat32.kZero;
			bool mutual = false;
			bool horizontal = false;

			if( !owner.unitMove.isMovable ) {
				if( !target.unitMove.isMovable ) {
					if (owner.unitCreateInfo.createId < target.unitCreateInfo.createId) {
						// 相互移動不可だけど、出現順が違う時
						ratioSelf = FFloat32.kZero;
						ratioTarget = FFloat32.kOne;
					} else {
						ratioSelf = FFloat32.kOne;
						ratioTarget = FFloat32.kZero;
					}
					// 相互移動不可（倍率を固定で使いたい）
					mutual = true;
				} else {
					ratioSelf = FFloat32.kZero;
					ratioTarget = FFloat32.kOne;
				}
			} else {
				if (!target.unitMove.isMovable) {
					ratioSelf = FFloat32.kOne;
					ratioTarget = FFloat32.kZero;
				} else {
					horizontal = true;
					FFloat32 totalBodyWeight = new FFloat32( owner.unitBody.weight + target.unitBody.weight);
					// When both weights are zero the division is avoided and the push is split
					// evenly.
					if (totalBodyWeight != FFloat32.kZero) {
						ratioTarget = owner.unitBody.weight / totalBodyWeight;
						ratioSelf = FFloat32.kOne - ratioTarget;
					} else {
						ratioTarget = FFloat32.kHalf;
						ratioSelf = FFloat32.kHalf;
					}
				}
			}

			// The per-step push is capped at a fraction of the unit's own move power: 0.8 when
			// both can move, otherwise 0.3.
			FFloat32 moveLimit = horizontal ? new FFloat32(0.8f) : new FFloat32(0.3f) ;

			if (ratioTarget != FFloat32.kZero) {
				F32Vector2 pushed = -pushVector;

				FFloat32 targetUnitMoveMagnitude = target.unitMove.GetMovePower (target);
				FFloat32 unitMoveMagnitude = targetUnitMoveMagnitude * moveLimit;
				FFloat32 pushedMagnitude =  pushed.GetMagnitude ();
				F32Vector2 pushedNormalized = pushed;
				pushedNormalized.Normalize ();
				// The length becomes the smaller of the overlap and the capped move power, then is
				// scaled by the share below.
				F32Vector2 pushedLimitted = pushedNormalized * RFMath.Min (pushedMagnitude, unitMoveMagnitude);

				if (mutual) {
					pushedLimitted = pushed;
				}

				target.unitMove.AddMoveVector (pushedLimitted * ratioTarget);
				if (enableDetour) {
					// The detour hint gets the unclamped push direction together with the share.
					target.unitMove.SetDetour (pushed, ratioTarget);
				}
			}

			if (ratioSelf != FFloat32.kZero) {
				F32Vector2 pushed = pushVector;

				FFloat32 targetUnitMoveMagnitude = owner.unitMove.GetMovePower (owner);
				FFloat32 unitMoveMagnitude = targetUnitMoveMagnitude * moveLimit;
				FFloat32 pushedMagnitude =  pushed.GetMagnitude ();
				F32Vector2 pushedNormalized = pushed;
				pushedNormalized.Normalize ();
				F32Vector2 pushedLimitted = pushedNormalized * RFMath.Min (pushedMagnitude, unitMoveMagnitude);

				if (mutual) {
					pushedLimitted = pushed;
				}

				owner.unitMove.AddMoveVector (pushedLimitted * ratioSelf);
				if (enableDetour) {
					owner.unitMove.SetDetour (pushed, ratioSelf);
				}
			}

			// The result follows from which shares ended up nonzero.
			if (ratioTarget != FFloat32.kZero) {
				if (ratioSelf != FFloat32.kZero) {
					return PushResult.BOTH_MOVE;
				} else {
					return PushResult.TARGET_MOVE;
				}
			} else {
				if (ratioSelf != FFloat32.kZero) {
					return PushResult.SELF_MOVE;
				} else {
					return PushResult.NO_PUSH;
				}
			}
		}

		/// <summary>
		/// カメラないかどうか.
		/// </summary>
		/// <returns>The field inside.</returns>
		/// <param name="v">判定する位置.</param>
		Boolean IsFieldInside( F32Vector2 v )
		{
			if( v.x < m_fieldXPos && v.x > -m_fieldXPos )
			{
				return true;
			}
			if( v.y < m_fieldYPos && v.y > -m_fieldYPos )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 当たり判定.
		/// </summary>
		/// <returns>当たり判定.</returns>
		public Area2DInterface GetCollision()
		{
			return collision.GetCollision( position );
		}
		/// <summary>
		/// ターゲットされる当たり判定.
		/// </summary>
		/// <returns>ターゲットされる当たり判定.</returns>
		public Area2DInterface GetBeSearchedCollision()
		{
			return beSearchedCollsion.GetCollision( position );
		}

		public void UpDateIsOnBridge( InGameController controller, Unit owner ) {
			// Sky movers keep whatever bridge flag they already had.
			if (m_isMoveSky) {
				return;
			}

			if (controller.board.river.IsOnBridge(position)) {
				m_isOnBridge = true;
			} else {
				m_isOnBridge = false;
			}
		}

		/// <summary>
		/// 川に落ちているか、川の深さ答え合わせ
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="owner"></param>
		public void UpDateIsInRiver( InGameController controller, Unit owner ) {
			// A sky unit whose attack target is an airborne, non-swimming unit skips the river
			// update. Any other sky unit is updated only while it is dived.
			if( m_isMoveSky ) {
				if (owner.unitAttack.targetUnit != null && !owner.unitAttack.targetUnit.unitBody.isSwiming && owner.unitAttack.targetUnit.unitBody.isMoveSky) {
					return;
				} else {
					if( !m_isDived )
					{
						return;
					}
				}
			}

			//OverDamageすると川の中に居てもkill判定になるため、即時OverDamageの事前処理
			if (owner.currentState is UnitStateJump ) {
				return;
			}

			// The area is refreshed on every call that gets this far, even outside the river.
			m_inRiverArea = controller.board.river.GetRiverArea( position, FFloat32.kZero );

			if( controller.board.river.IsInRiver( position, FFloat32.kZero, false ) )
			{
				// The effect and sound play only on the change from out of river to in river. Unit
				// sizes other than the four listed play no sound.
				if(!m_isInRiver)
				{
					// 川へ入った
					controller.viewManager.CreateInRiverEffect(new UnityEngine.Vector3(position.x.FloatValue, 0, position.y.FloatValue), owner.unitViewInfo.size);
					switch (owner.unitViewInfo.size) {
					case UnitMasterData.UnitSize.SMALL:
					case UnitMasterData.UnitSize.EXTRA_SMALL:
						// 川へ移動
						Utility.PlaySE(SoundNameList.SE.IN_RIVER_S);
						break;
					case UnitMasterData.UnitSize.MEDIUM:
						// 川へ移動
						Utility.PlaySE(SoundNameList.SE.IN_RIVER_M);
						break;
					case UnitMasterData.UnitSize.LARGE:
						// 川へ移動
						Utility.PlaySE(SoundNameList.SE.IN_RIVER_L);
						break;
					}
					m_isInRiver = true;
				}

				// 川幅で正規化
				FFloat32 halfWidth = controller.board.river.halfWidth;
				FFloat32 baseRatio = position.y;

				if( baseRatio < 0 ) {
					baseRatio = -baseRatio;
				}

				baseRatio /= 4;

				m_inRiverRatio = FFloat32.kOne - baseRatio / halfWidth;
			}
			else
			{
				// Leaving the river clears the flag but keeps the last depth ratio.
				m_isInRiver = false;
			}

			// Swimming needs both being in the river and being able to swim; otherwise it is
			// cleared on every call that gets this far.
			if( m_isInRiver && m_isCanSwim )
			{
				owner.unitBody.isSwiming = true;
			}
			else
			{
				owner.unitBody.isSwiming = false;
			}
		}
	}
}
