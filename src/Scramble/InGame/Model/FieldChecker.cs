/*
 * Does fixed-point geometry for the local player's half of the board. It tests whether a touch
 * lands in the footer strip, clamps x to the field width and builds the wall segments that outline
 * where a tower may be spawned. It also pushes spawn positions back inside lane limits and off the
 * river. SetupFooterSize must run first, because it stores the footer z and the connection type
 * that the other methods read. The board orientation (POSITIVE or NEGATIVE) flips signs
 * throughout. How far a lane reaches comes from UseCardChecker.CalcLaneLength, scaled by the full
 * board depth of 2×|m_footerEnd|.
 */
using UnityEngine;
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Model;
using Scramble.InGame.Controller;

namespace Scramble.InGame.Model
{
	public class FieldChecker
	{
		/// <summary>
		/// The z of the footer edge: -(FILED_SIZE + k0_1) on a POSITIVE board, and the same value
		/// with the sign flipped on a NEGATIVE board.
		/// </summary>
		private FFloat32 m_footerEnd;
		/// <summary>
		/// Half-width of the field, so valid x lies in [-3, 3].
		/// </summary>
		FFloat32 m_xLimit = new FFloat32(3);
		private Player.ConnectionType m_connectionType;
	
		public struct Points
		{
			public F32Vector3 start;
			public F32Vector3 end;
		}

		public FieldChecker()
		{
		}
		
		/// <summary>
		/// 対面のフッター交点座標設定
		/// </summary>
		public void SetupFooterSize()
		{
			// The footer sits on the negative-z side; the next step mirrors it for a NEGATIVE
			// board.
			m_footerEnd = -(Board.FILED_SIZE + FFloat32.k0_1);
			m_connectionType = Utility.GetMyDeviceConnectionType();
			if(Utility.GetBoardAbsoluteLocation(m_connectionType) == Board.AbsoluteLocation.NEGATIVE){
				m_footerEnd *= -1;
			}
		}
		
		/// <summary>
		/// タッチ時にフッター領域かチェック
		/// </summary>
		public bool DragPosIsFooter(F32Vector3 tapPos, bool cannotMovable, FFloat32 range)
		{
			// On a POSITIVE board the footer is everything with z below m_footerEnd. For a unit
			// that cannot move, taps in the inner band -2 ≤ x ≤ 2 (xLimit ∓ 1) count up to range
			// further. For example, with footerEnd -10 and range 1, a tap at x 1, z -9.5 counts.
			// The else branch mirrors this.
			if(Utility.GetBoardAbsoluteLocation(m_connectionType) == Board.AbsoluteLocation.POSITIVE){
				if(cannotMovable && -m_xLimit + 1 <= tapPos.x && tapPos.x <= m_xLimit - 1) {
					return tapPos.z < m_footerEnd + range;
				}
				return tapPos.z < m_footerEnd;
			}else{
				if(cannotMovable && -m_xLimit + 1 <= tapPos.x && tapPos.x <= m_xLimit - 1) {
					return m_footerEnd - range < tapPos.z;
				}
				return m_footerEnd < tapPos.z;
			}
		}
		
		/// <summary>
		/// X座標がフィールド外ならクランプしてフィールド内の座標にする
		/// </summary>
		public FFloat32 ClampFieldX(FFloat32 x)
		{
			// Hard clamp: 5 becomes 3 and -4 becomes -3.
			if(x < -m_xLimit){
				return -m_xLimit;
			}else if(x > m_xLimit){
				return m_xLimit;
			}
			return x;
		}

        /// <summary>
        /// If the overshoot is less than softValue, x snaps to the limit. Otherwise x moves inward
        /// by only softValue and can stay outside the field. For example, x 3.5 with softValue 1
        /// gives 3, but x 5 gives 4.
        /// </summary>
        public FFloat32 SoftClampFieldX(FFloat32 x, FFloat32 softValue)
        {
            if (x < -m_xLimit)
            {
                FFloat32 diff = -m_xLimit - x;
                if (diff < softValue)
                    return -m_xLimit;
                return x + softValue;
            }
            else if (x > m_xLimit)
            {
                FFloat32 diff = x - m_xLimit;
                if (diff < softValue)
                    return m_xLimit;
                return x - softValue;
            }
            return x;
        }

		/// <summary>
		/// The enemy encampment decides the array size: 3 segments when it has a fort on both
		/// sides, otherwise 7. At least one side is then open, so one of the three branches below
		/// fills segments 3 to 6.
		/// </summary>
		public void GetSpawnTowerRangeLines(out Points[] wallLines, InGameController inGameController, FFloat32 bodyRange){
			Board.EncampmentInfo encampmentInfo = inGameController.board.GetEncampmentInfo(Board.Side.ENEMY_TEAM);
			if(encampmentInfo.HasFortSide(true) && encampmentInfo.HasFortSide(false)){
				wallLines = new Points[3];
			}else{
				wallLines = new Points[7];
			}
			// This margin is the body size plus a fixed bias; it keeps spawn lines away from the
			// river and the lane ends.
			FFloat32 towerRangeBias = bodyRange + GameDefines.TOWER_RANGE_BIAS;
			bool bPositive = Utility.GetBoardAbsoluteLocation(m_connectionType) == Board.AbsoluteLocation.POSITIVE;
			// The start and end x are swapped on a NEGATIVE board so that the outline runs in the
			// same screen direction for both orientations.
			FFloat32 xLimitStart = bPositive ? -m_xLimit : m_xLimit;
			FFloat32 xLimitEnd = bPositive ? m_xLimit : -m_xLimit;
			// startPositionZ is the river edge on the player's own side minus the margin;
			// entrancePositionZ is the mirrored point on the enemy side.
			FFloat32 startPositionZ = bPositive 
									? -inGameController.board.river.halfWidth - towerRangeBias 
									:  inGameController.board.river.halfWidth + towerRangeBias;
			FFloat32 entrancePositionZ = bPositive 
									   ?  inGameController.board.river.halfWidth + towerRangeBias 
									   : -inGameController.board.river.halfWidth - towerRangeBias;
			// Segments 0 to 2 close the player's own half: the outer left wall from the river
			// margin to the footer, the right wall back up, then a line across at the river
			// margin.
			wallLines[0].start = new F32Vector3(xLimitStart, FFloat32.kZero, startPositionZ);
			wallLines[0].end =  new F32Vector3(xLimitStart, FFloat32.kZero, m_footerEnd);
			wallLines[1].start = new F32Vector3(xLimitEnd, FFloat32.kZero, m_footerEnd);
			wallLines[1].end =  new F32Vector3(xLimitEnd, FFloat32.kZero, startPositionZ);
			wallLines[2].start = new F32Vector3(xLimitEnd, FFloat32.kZero, startPositionZ);
			wallLines[2].end =  new F32Vector3(xLimitStart, FFloat32.kZero, startPositionZ);

			// A lane length of 1 reaches the mirrored footer. For example, with footerEnd -10 and
			// length 0.75, the lane end z on a POSITIVE board is -10 + 15 - bias = 5 - bias.
			FFloat32 leftLaneLength   = UseCardChecker.CalcLaneLength(inGameController.board, Board.Side.PLAYER_TEAM, true, false, false);
			FFloat32 rightLaneLength   = UseCardChecker.CalcLaneLength(inGameController.board, Board.Side.PLAYER_TEAM, false, false, false);
			FFloat32 leftLaneEndPositionZ = bPositive 
											? Math.Abs(m_footerEnd) * 2 * leftLaneLength - towerRangeBias
											: -(Math.Abs(m_footerEnd) * 2 * leftLaneLength) + towerRangeBias;
			FFloat32 rightLaneEndPositionZ = bPositive 
											 ? Math.Abs(m_footerEnd) * 2 * rightLaneLength - towerRangeBias
											 : -(Math.Abs(m_footerEnd) * 2 * rightLaneLength) + towerRangeBias;
			// These ±towerRangeBias values are used below as the x of the inner wall of a single
			// open lane, not as z.
			FFloat32 biasLeftLaneZ = bPositive ? -towerRangeBias
											   : towerRangeBias;
			FFloat32 biasRightLaneZ = bPositive ? towerRangeBias
												: -towerRangeBias;
			
			// Both sides are open: segments 3 to 6 run up the outer left edge to the entrance,
			// across the full width, down the right edge, then back across the lane ends.
			if(!encampmentInfo.HasFortSide(bPositive) 
			&& !encampmentInfo.HasFortSide(!bPositive)){
// 左右両方にゲートがある
				// 左向き
				wallLines[3].start = new F32Vector3(xLimitStart, FFloat32.kZero, m_footerEnd + leftLaneEndPositionZ);
				wallLines[3].end = new F32Vector3(xLimitStart, FFloat32.kZero, entrancePositionZ);
				
				// 入り口
				wallLines[4].start = new F32Vector3(xLimitStart, FFloat32.kZero, entrancePositionZ);
				wallLines[4].end = new F32Vector3(xLimitEnd, FFloat32.kZero, entrancePositionZ);
				
				// 右向き
				wallLines[5].start = new F32Vector3(xLimitEnd, FFloat32.kZero, entrancePositionZ);
				wallLines[5].end = new F32Vector3(xLimitEnd, FFloat32.kZero, m_footerEnd + rightLaneEndPositionZ);
				
				// フッター
				wallLines[6].start = new F32Vector3(xLimitEnd, FFloat32.kZero, m_footerEnd + rightLaneEndPositionZ);
				wallLines[6].end = new F32Vector3(xLimitStart, FFloat32.kZero, m_footerEnd + leftLaneEndPositionZ);
			}else if(!encampmentInfo.HasFortSide(bPositive)){
// 左側にだけゲートがある
				// 左向き
				wallLines[3].start = new F32Vector3(xLimitStart, FFloat32.kZero, m_footerEnd + leftLaneEndPositionZ);
				// Only one lane is open here: its region runs from the outer x to the inner wall
				// at biasLeftLaneZ, so it stops towerRangeBias short of the centre line.
				wallLines[3].end = new F32Vector3(xLimitStart, FFloat32.kZero, entrancePositionZ);
				
				// 入り口
				wallLines[4].start = new F32Vector3(xLimitStart, FFloat32.kZero, entrancePositionZ);
				wallLines[4].end = new F32Vector3(biasLeftLaneZ, FFloat32.kZero, entrancePositionZ);
				
				// 右向き
				wallLines[5].start = new F32Vector3(biasLeftLaneZ, FFloat32.kZero, entrancePositionZ);
				wallLines[5].end = new F32Vector3(biasLeftLaneZ, FFloat32.kZero, m_footerEnd + leftLaneEndPositionZ);
				
				// フッター
				wallLines[6].start = new F32Vector3(biasLeftLaneZ, FFloat32.kZero, m_footerEnd + leftLaneEndPositionZ);
				wallLines[6].end = new F32Vector3(xLimitStart, FFloat32.kZero, m_footerEnd + leftLaneEndPositionZ);
			}else if(!encampmentInfo.HasFortSide(!bPositive)){
// 右側にだけゲートがある
				// 左向き
				wallLines[3].start = new F32Vector3(xLimitEnd, FFloat32.kZero, m_footerEnd + rightLaneEndPositionZ);
				// Mirror of the previous branch for the other lane, with the inner wall at
				// biasRightLaneZ.
				wallLines[3].end = new F32Vector3(xLimitEnd, FFloat32.kZero, entrancePositionZ);
				
				// 入り口
				wallLines[4].start = new F32Vector3(xLimitEnd, FFloat32.kZero, entrancePositionZ);
				wallLines[4].end = new F32Vector3(biasRightLaneZ, FFloat32.kZero, entrancePositionZ);
				
				// 右向き
				wallLines[5].start = new F32Vector3(biasRightLaneZ, FFloat32.kZero, entrancePositionZ);
				wallLines[5].end = new F32Vector3(biasRightLaneZ, FFloat32.kZero, m_footerEnd + rightLaneEndPositionZ);
				
				// フッター
				wallLines[6].start = new F32Vector3(biasRightLaneZ, FFloat32.kZero, m_footerEnd + rightLaneEndPositionZ);
				wallLines[6].end = new F32Vector3(xLimitEnd, FFloat32.kZero, m_footerEnd + rightLaneEndPositionZ);
			}
		}
	
		/// <summary>
		/// 生成位置がはみ出してるかどうかを判定
		/// </summary>
		public bool IsSpawnPositionOverTowerRange(InGameController inGameController, F32Vector3 spawnPosition, FFloat32 bodyRange, FFloat32 cut = new FFloat32()){
			// Discards the corrected position and only reports whether any clamp moved it.
			F32Vector3 outputSpawnPos;
			return GetSpawnPositionOverTowerRange(out outputSpawnPos, inGameController, spawnPosition, bodyRange, cut);
		}
		
		/// <summary>
		/// Returns the corrected position with cut set to zero.
		/// </summary>
		public F32Vector3 GetSpawnPositionOverTowerRange(InGameController inGameController, F32Vector3 spawnPosition, FFloat32 bodyRange){
			F32Vector3 outputSpawnPos;
			GetSpawnPositionOverTowerRange(out outputSpawnPos, inGameController, spawnPosition, bodyRange, FFloat32.kZero);
			return outputSpawnPos;
		}
	
		/// <summary>
		/// Steps, in order: clamp x to ±(xLimit + cut), pick a lane, clamp z to that lane's end
		/// minus the margin, try the other lane if it reaches further, then push the point off the
		/// river or bridge. A positive cut loosens every limit by cut.
		/// </summary>
		private bool GetSpawnPositionOverTowerRange(out F32Vector3 outSpawnPosition, InGameController inGameController, F32Vector3 spawnPosition, FFloat32 bodyRange, FFloat32 cut = new FFloat32()){
			bool isOverflow = false;
			outSpawnPosition = spawnPosition;
			if(outSpawnPosition.x < -m_xLimit - cut){
				outSpawnPosition.x = -m_xLimit - cut;
				isOverflow = true;
			}
			if(m_xLimit + cut < outSpawnPosition.x){
				outSpawnPosition.x = m_xLimit + cut;
				isOverflow = true;
			}
	
			Board.EncampmentInfo encampmentInfo = inGameController.board.GetEncampmentInfo(Board.Side.ENEMY_TEAM);
			// A lane is open when the enemy lacks a fort on that side. The lane divider is at x
			// -margin + cut when the left gate is open, otherwise at margin - cut, and x below the
			// divider counts as the left lane.
			bool leftGate = !encampmentInfo.HasFortSide(true);
			bool bPositive = Utility.GetBoardAbsoluteLocation(m_connectionType) == Board.AbsoluteLocation.POSITIVE;
			FFloat32 towerRangeBias = bodyRange + GameDefines.TOWER_RANGE_BIAS;
			FFloat32 towerRange = leftGate ? -towerRangeBias + cut : towerRangeBias - cut;
			bool isLeftLane = outSpawnPosition.x < towerRange;
			FFloat32 lainLength = UseCardChecker.CalcLaneLength(inGameController.board, Board.Side.PLAYER_TEAM, isLeftLane, false, false);
			
			bool isOverflowLimit = false;
			F32Vector3 orgSpawnPos = outSpawnPosition;
			if(bPositive){
				// For example, with footerEnd -10, lane length 0.5, margin 1 and cut 0, the limit
				// is 0, so z 3 is clamped to -1.
				FFloat32 laneLimit = m_footerEnd + Math.Abs(m_footerEnd) * 2 * lainLength;
				if(laneLimit - towerRangeBias + cut < outSpawnPosition.z ){
					outSpawnPosition.z = laneLimit - towerRangeBias + cut;
					isOverflow = true;
					isOverflowLimit = true;
				}
			}else{
				FFloat32 laneLimit = m_footerEnd - Math.Abs(m_footerEnd) * 2 * lainLength;
				if(outSpawnPosition.z < laneLimit + towerRangeBias - cut ){
					outSpawnPosition.z = laneLimit + towerRangeBias - cut;
					isOverflow = true;
					isOverflowLimit = true;
				}
			}
			
			// Only after a z clamp, and only if the other lane is longer: a candidate at the
			// divider x, with the original z clamped to the other lane, replaces the result.
			if(isOverflowLimit){
				FFloat32 nextLainLength   = UseCardChecker.CalcLaneLength(inGameController.board, Board.Side.PLAYER_TEAM, !isLeftLane, false, false);
				if(nextLainLength > lainLength){
					F32Vector3 reverseSpawnPos = new F32Vector3(towerRange, orgSpawnPos.y, orgSpawnPos.z);
					if(bPositive){
						FFloat32 reverseLaneLimit = m_footerEnd + Math.Abs(m_footerEnd) * 2 * nextLainLength;
						if(reverseLaneLimit - towerRangeBias + cut < reverseSpawnPos.z ){
							reverseSpawnPos.z = reverseLaneLimit - towerRangeBias + cut;
						}
					}else{
						FFloat32 reverseLaneLimit = m_footerEnd - Math.Abs(m_footerEnd) * 2 * nextLainLength;						
						if(reverseSpawnPos.z < reverseLaneLimit + towerRangeBias - cut ){
							reverseSpawnPos.z = reverseLaneLimit + towerRangeBias - cut;
						}
					}
					// The comparison is strict, so on a tie the current lane is kept; both
					// distances are measured from the position after the x clamp.
					if(F32Vector3.DistanceSq(orgSpawnPos, outSpawnPosition) > F32Vector3.DistanceSq(orgSpawnPos, reverseSpawnPos)) {
						outSpawnPosition = reverseSpawnPos;
						isOverflow = true;
					}
				}
			}
				
			// A point in the river (with the margin) or on a bridge moves to the river edge plus
			// the margin, on its own side of the river. A z of exactly 0 goes to the negative
			// side.
			F32Vector2 checkPos = new F32Vector2(outSpawnPosition.x, outSpawnPosition.z);
			if(inGameController.board.river.IsInRiver(checkPos, towerRangeBias - cut, true) || inGameController.board.river.IsOnBridge(checkPos)){
				if(outSpawnPosition.z > 0){
					outSpawnPosition.z = inGameController.board.river.halfWidth + towerRangeBias - cut;    // 少しだけ川から離した場所に生成位置を設定してやる
				}else{
					outSpawnPosition.z = -inGameController.board.river.halfWidth - towerRangeBias + cut;
				}
				isOverflow = true;
			}
			return isOverflow;
		}
	
		/// <summary>
		/// フィールド終わりからオーバーしないかをチェック
		/// </summary>
		public F32Vector3 CheckSpawnPositionEndOver(InGameController inGameController, F32Vector3 spawnPosition, bool isGround, bool spawnAreaUnLimit, bool cannotMovable)
		{
			// ボードサイズクランプ前にレーン判定しておく(クランプして中央に来るとおかしくなる)
			if(spawnPosition.x < -m_xLimit){
				// Hard clamp to ±3 with no cut, so x 5 is handled as x 3 in the right lane.
				spawnPosition.x = -m_xLimit;
			}
			if(m_xLimit < spawnPosition.x){
				spawnPosition.x = m_xLimit;
			}

			// Lanes split at x 0 here, unlike the tower check, which splits at the divider; x
			// exactly 0 counts as the right lane.
			bool isLeftLane = spawnPosition.x < 0;
			// No margin is subtracted here, so the limit is the lane end itself, and
			// spawnAreaUnLimit is passed through to the lane length.
			FFloat32 lainLength   = UseCardChecker.CalcLaneLength(inGameController.board, Board.Side.PLAYER_TEAM, isLeftLane, spawnAreaUnLimit, false);
			bool bPositive = Utility.GetBoardAbsoluteLocation(m_connectionType) == Board.AbsoluteLocation.POSITIVE; 
			F32Vector3 modifySpawnPos = spawnPosition;
			F32Vector3 revSpawnPos = spawnPosition;
			bool isOverflow = false;
			if(bPositive){
				FFloat32 laneLimit = m_footerEnd + Math.Abs(m_footerEnd) * 2 * lainLength;
				if(laneLimit < modifySpawnPos.z ){
					modifySpawnPos.z = laneLimit;
					isOverflow = true;
				}
			}else{
				FFloat32 laneLimit = m_footerEnd - Math.Abs(m_footerEnd) * 2 * lainLength;
				if(modifySpawnPos.z < laneLimit){
					modifySpawnPos.z = laneLimit;
					isOverflow = true;
				}
			}
			// Holds the lane-clamped position, which is the result unless the other lane wins
			// below.
			F32Vector3 orgSpawnPos = modifySpawnPos;
			
			if(isOverflow){
				FFloat32 nextLainLength   = UseCardChecker.CalcLaneLength(inGameController.board, Board.Side.PLAYER_TEAM, !isLeftLane, spawnAreaUnLimit, false);
				if(nextLainLength > lainLength){
					// The other-lane candidate is placed on the centre line at x 0.
					revSpawnPos.x = FFloat32.kZero;
					if(bPositive){
						FFloat32 reverseLaneLimit = m_footerEnd + Math.Abs(m_footerEnd) * 2 * nextLainLength;
						if(reverseLaneLimit < revSpawnPos.z ){
							revSpawnPos.z = reverseLaneLimit;
						}
					}else{
						FFloat32 reverseLaneLimit = m_footerEnd - Math.Abs(m_footerEnd) * 2 * nextLainLength;
						if(revSpawnPos.z < reverseLaneLimit){
							revSpawnPos.z = reverseLaneLimit;
						}
					}
					
					// Both distances are measured from the x-clamped input; the other lane is used
					// only when it is strictly closer.
					FFloat32 distance = F32Vector3.DistanceSq(spawnPosition, orgSpawnPos);
					FFloat32 reverseDistance = F32Vector3.DistanceSq(spawnPosition, revSpawnPos);
					
					if(distance > reverseDistance){
						orgSpawnPos = revSpawnPos;
					}
				}
			}

			// 川判定はクランプしたところでする
			if(isGround){
				// Only ground spawns are moved. The river is tested with no margin, and a bridge
				// counts only for units that cannot move. The point snaps exactly to the river
				// edge, with no margin added.
				F32Vector2 checkPos = new F32Vector2(orgSpawnPos.x, orgSpawnPos.z);
				if(inGameController.board.river.IsInRiver(checkPos, FFloat32.kZero, false) || (cannotMovable && inGameController.board.river.IsOnBridge(checkPos))){
					if(orgSpawnPos.z > 0){
						orgSpawnPos.z = inGameController.board.river.halfWidth;
					}else{
						orgSpawnPos.z = -inGameController.board.river.halfWidth;
					}
				}
			}
			// The returned x always lies within ±3, because of the clamp at the start.
			return orgSpawnPos;
		}
	}
}
