/*
 * Classifies board positions into three home lanes and picks the direction a unit should move. The
 * constructor builds one Lane area per LaneType. GetLaneType searches those areas, and
 * GetLaneVector uses it to steer a unit. Before that lookup, GetLaneVector applies fixed rules for
 * sky movement, board depth and the owner's side.
 */
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Model
{
    public class BoardLane
    {
        /// <summary>
        /// LaneNum sizes the lane array and also serves as GetLaneType's result for a position
        /// outside every lane.
        /// </summary>
        public enum LaneType
        {
            HomeLeft	= 0,
            HomeCenter	= 1,
            HomeRight	= 2,
            LaneNum		= 3,
        };

        private Lane[] m_Lanes = new Lane[(int)LaneType.LaneNum];	// ０〜ホーム

        //-------------------------
        //	構築
        //--------------------------

        public BoardLane()
        {
            // Uses half the fairway width, so the two side lanes each span -2±width and +2±width,
            // one full fairway wide.
            FFloat32 width = new FFloat32(GameDefines.LANE_FAIRWAY_WIDTH / 2f);

            FFloat32 positionX = new FFloat32(1);

            // Entry order must match the LaneType values, because GetLaneType casts the array
            // index straight to LaneType.
            m_Lanes = new Lane[] {
	
                new Lane(
                    -(FFloat32)2 - width,
                    -(FFloat32)2 + width,
                    -(FFloat32)10,
				    -(FFloat32)1 
                    ),

                new Lane(
                    -(FFloat32)0 - positionX,
                     (FFloat32)0 + positionX,
                    -(FFloat32)1,
                     (FFloat32)1
				    ),
                new Lane(
				     (FFloat32)2 - width,
				     (FFloat32)2 + width,
				     (FFloat32)1,
				     (FFloat32)10
                    ),
            };

        }

        //---------------------
        //	川以外か？
        //---------------------
        public LaneType GetLaneType(F32Vector2 position)
        {
            // Where areas overlap, the first match in array order wins.
            for (int i = 0; i < m_Lanes.Length; ++i)
            {
                if (m_Lanes[i].IsInArea(position))
                {
                    return (LaneType)i;
                }
            }

            return LaneType.LaneNum;
        }

        //----------------------
        //	レーンベクター取得
        //----------------------
        public F32Vector2 GetLaneVector(F32Vector2 position, bool isInRiver, bool isDetour, Player.ConnectionType ownerType, bool isMoveSky )
        {
			// Sky movement skips every lane rule and always heads straight along +y.
			if (isMoveSky)
			{
				return new F32Vector2(0.0f, 1.0f);
			}
			// ゲートを超えたら進撃
			FFloat32 movingPos = position.y;
			// Takes |y|, so the 2.7 check applies on both halves, e.g. y = -3 gives 3 and returns
			// (0, 1).
			if (movingPos < FFloat32.kZero)
			{
				movingPos = -movingPos;
			}
			if(movingPos > new FFloat32(2.7f))
			{
				return new F32Vector2(0.0f, 1.0f);
			}
			
			// Past 0.5 on the owner's side the unit goes straight; e.g. a POSITIVE owner at y =
			// 0.2 still falls through to the lane lookup.
			if (Utility.GetBoardAbsoluteLocation(ownerType) == Board.AbsoluteLocation.POSITIVE)
			{
				if (position.y > FFloat32.kHalf)
				{
					return new F32Vector2(0.0f, 1.0f);
				}
			}
			else if(Utility.GetBoardAbsoluteLocation(ownerType) == Board.AbsoluteLocation.NEGATIVE)
			{
				if (position.y < -FFloat32.kHalf)
				{
					return new F32Vector2(0.0f, 1.0f);
				}
			}
			
			// ホーム以外か
            LaneType laneType = GetLaneType( position );

            // Outside all lanes, the unit steers diagonally back toward x = 0; x exactly 0 gets
            // (1, 1). Neither vector is normalised.
            if (laneType != LaneType.HomeLeft && laneType != LaneType.HomeRight && laneType != LaneType.HomeCenter )
            {
                if (position.x > FFloat32.kZero)
                {
                    return new F32Vector2(-(FFloat32)1, (FFloat32)1);
                }

                return new F32Vector2((FFloat32)1, (FFloat32)1);
            }
            
            return m_Lanes[(int)laneType].GetLaneVector( position, isInRiver, isDetour );

        }
    }
}
