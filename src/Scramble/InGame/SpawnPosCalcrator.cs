/** 
 * [概要]
 * ユニットや魔法の配置座標を決定する。
 * 
 */
using UnityEngine;
using Scramble.Stub.MasterAccessor;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Util;

namespace Scramble.InGame
{
    /// <summary>
    /// Static helper that turns a master-data appear-position type into a board coordinate for a
    /// unit or magic card being spawned. The only state it keeps is m_lastSpawnPos, which
    /// CalcUnitSpawnPos writes and the FOLLOW types read back, so the order of calls matters for
    /// those two types.
    /// </summary>
    public static class SpawnPosCalcrator
    {

        /// <summary>
        /// Writes the chosen coordinate into pos and returns whether one was found. The fixed,
        /// random, FOLLOW and default branches always return true. FRIEND_SERVANT and every counter
        /// type return false when no unit qualifies, and in that case pos keeps whatever value the
        /// caller passed in, because the search helpers assign pos only on success. Ground x goes
        /// in x and depth goes in z; y is either FFloat32(0) or left as the constructor set it.
        /// </summary>
        public static bool CalcUnitSpawnPos(CardRecord cardRecord, UnitRecord spawnUnitRecord, InGameController igc, Scramble.Game.Master.EnemiesMasterData.AppearPos apType, Scramble.InGame.Model.Player.ConnectionType ownerType, ref  PRIVAVO.Unity.FixedPoint.F32Vector3 pos)
        {
            bool result = false;
            switch (apType)
            {
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RANDOM:
                    // RANDOM picks one of the nine plain LEFT/CENTER/RIGHT × TOP/MIDDLE/BOTTOM
                    // cells, so the result also carries that cell's jitter or lane-based depth.
                    pos = GetRandomSpawnPos(igc, ownerType);
                    result = true;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.FRIEND_SERVANT:
                    result = CalcFriendServant(igc, ownerType, ref pos);
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.FOLLOW:
                    // FOLLOW reuses the position stored by the last successful non-magic spawn.
                    // Before any such spawn, it is the vector built by the field initializer. The
                    // field is static, so the value carries across every controller passed in as
                    // igc.
                    pos = m_lastSpawnPos;
                    result = true;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.FOLLOW_BACK:
                    pos = m_lastSpawnPos;
                    // FOLLOW_BACK moves the followed position 0.5 further along z. For example, a
                    // last spawn at (-2.0, 0, 1.2) yields (-2.0, 0, 1.7).
                    pos.z += new FFloat32(0.5f);
                    result = true;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.SINGLE_COUNTER_LIMITED:
                    // Each counter branch searches the rival side's units; the Limited variants
                    // have a fallback that places the spawn at the bottom of the found target's
                    // lane instead of on the target.
                    result = CalcCounterPosSingleLimited(spawnUnitRecord, igc, ownerType, ref pos);
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.SINGLE_COUNTER_UNLIMITED:
                    result = CalcCounterPosSingleUnlimited(spawnUnitRecord, igc, ownerType, ref pos);
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.SORTIE_COUNTER_LIMITED:
                    result = CalcCounterPosSortieLimited(spawnUnitRecord, igc, ownerType, ref pos);
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.SORTIE_COUNTER_UNLIMITED:
                    result = CalcCounterPosSortieUnlimited(spawnUnitRecord, igc, ownerType, ref pos);
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.ALL_COUNTER:
                    // ALL_COUNTER first tries single-card targets and only if none qualifies tries
                    // sortie-card targets. Neither stage applies the z > 0 restriction. The single
                    // stage passes targetMultiAttacker false, so among single-card units it only
                    // matches single-target attackers.
                    result = CalcCounterPosSingleUnlimited(spawnUnitRecord, igc, ownerType, ref pos);
                    if (!result)
                    {
                        // Because the first search left pos untouched on failure, this second
                        // search starts from the caller's original value and overwrites it only if
                        // it finds a target.
                        result = CalcCounterPosSortieUnlimited(spawnUnitRecord, igc, ownerType, ref pos);
                    }
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.ALL_COUNTER_LIMITED:
                    // ALL_COUNTER_LIMITED walks through three search stages in a fixed order; see
                    // CalcCounterPosAllLimited.
                    result = CalcCounterPosAllLimited(spawnUnitRecord, igc, ownerType, ref pos);
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.MULTIATTACK_UNIT_COUNTER_LIMITED:
                    result = CalcCounterPosMultiAttackerLimited(spawnUnitRecord, igc, ownerType, ref pos);
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.MULTIATTACK_UNIT_COUNTER_UNLIMITED:
                    result = CalcCounterPosMultiAttackerUnlimited(spawnUnitRecord, igc, ownerType, ref pos);
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.FORT_CAMP:
                    // FORT_CAMP uses a random x from InGameRand.RangeFloat(-2, 2) and a fixed
                    // depth of -3.8. The float is converted to FFloat32 before it is used.
                    FFloat32 x0 = new FFloat32(InGameRand.RangeFloat(-2.0f, 2.0f));
                    pos = new F32Vector3(x0, new FFloat32(0), new FFloat32(-3.8f));
                    result = true;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.HOME_FORT_LEFT:
                    // HOME_FORT_LEFT and HOME_FORT_RIGHT are mirror images: x is -2.0 or 2.0 at
                    // the same depth of -2.6, with no randomness.
                    pos = new F32Vector3(new FFloat32(-2.0f), new FFloat32(0), new FFloat32(-2.6f));
                    result = true;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.HOME_FORT_RIGHT:
                    pos = new F32Vector3(new FFloat32(2.0f), new FFloat32(0), new FFloat32(-2.6f));
                    result = true;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CAMP:
                    // CAMP uses a narrower random x range than FORT_CAMP, from -1 to 1, and sits
                    // slightly deeper at z -4.0.
                    FFloat32 x1 = new FFloat32(InGameRand.RangeFloat(-1.0f, 1.0f));
                    pos = new F32Vector3(x1, new FFloat32(0), new FFloat32(-4.0f));
                    result = true;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RANDOM_TOP:
                    pos = GetRandomTopSpawnPos(igc, ownerType);
                    result = true;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LR_TOP:
                    pos = GetLeftRightTopSpawnPos(igc, ownerType);
                    result = true;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LR_FORT_CENTER:
                    // LR_FORT_CENTER can switch to the centre middle cell once the owner has a
                    // broken fort; see GetLeftRightFortCenterSpawnPos.
                    pos = GetLeftRightFortCenterSpawnPos(igc, ownerType);
                    result = true;
                    break;

                default:
                    // Every other type, including the plain cells and all X/Y grid cells, is
                    // resolved by CalcAppearPosFromAppearPosType. result is forced to true here
                    // even for a type that method has no case for.
                    pos = CalcAppearPosFromAppearPosType(igc, ownerType, apType);
                    result = true;
                    break;
            }

            // Magic-card placements are not remembered, so a FOLLOW spawn after a spell still
            // follows the last unit placed. Failed searches also leave the stored position
            // unchanged.
            if (result && !cardRecord.IsMagicCard())
            {
                m_lastSpawnPos = pos;
            }

            return result;
        }

        /// <summary>
        /// Maps a positional type to a point. Base rows are top 4.0, middle 2.2 and bottom 1.2;
        /// columns are x -2, 0 and 2. The plain TOP and MIDDLE types jitter the column. The plain
        /// BOTTOM types jitter the column and take their depth from the owner's lane length instead
        /// of bottom_z. The X/Y variants form exact 3×3 grids around each base point with a step of
        /// 0.6 and no randomness. A type with no case leaves posX and posZ at their
        /// default-constructed values.
        /// </summary>
        static F32Vector3 CalcAppearPosFromAppearPosType(InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType, Scramble.Game.Master.EnemiesMasterData.AppearPos posType)
        {
            F32Vector3 result = new F32Vector3();
            FFloat32 offset = new FFloat32(0.6f);
            FFloat32 top_z = new FFloat32(4.0f);
            FFloat32 middle_z = new FFloat32(2.2f);
            FFloat32 bottom_z = new FFloat32(1.2f);
            FFloat32 left_x = new FFloat32(-2);
            FFloat32 center_x = new FFloat32(0);
            FFloat32 right_x = new FFloat32(2);

            FFloat32 posX = new FFloat32();
            FFloat32 posZ = new FFloat32();

            switch (posType)
            {
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_TOP:
                    // GetFuzzyPosition makes one InGameRand draw per call, so each plain cell is
                    // placed near its column rather than exactly on it.
                    posX = GetFuzzyPosition(-2f);
                    posZ = top_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_MIDDLE:
                    posX = GetFuzzyPosition(-2f);
                    posZ = middle_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_BOTTOM:
                    posX = GetFuzzyPosition(-2f);

                    FFloat32 filedSize = Scramble.InGame.Model.Board.FILED_SIZE;
                    FFloat32 laneSize = filedSize * 2;
                    // The fourth argument is true here and false in RIGHT_BOTTOM; CENTER_BOTTOM
                    // derives it from the jittered x. The last two arguments are false in all
                    // three cases.
                    FFloat32 laneLen = Scramble.InGame.Model.UseCardChecker.CalcLaneLength(igc.board, Utility.GetBoardSide(ownerType), true, false, false);

                    // Depth falls linearly as lane length grows: posZ = F − 2F × laneLen, where F
                    // is Board.FILED_SIZE. A laneLen of 0 gives F, 0.25 gives 0.5F, 0.5 gives 0,
                    // and 1 gives −F.
                    posZ = filedSize - (laneSize * laneLen);
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_TOP:
                    posX = GetFuzzyPosition(2f);
                    posZ = top_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_MIDDLE:
                    posX = GetFuzzyPosition(2f);
                    posZ = middle_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_BOTTOM:
                    posX = GetFuzzyPosition(2f);

                    FFloat32 filedSize2 = Scramble.InGame.Model.Board.FILED_SIZE;
                    FFloat32 laneSize2 = filedSize2 * 2;
                    FFloat32 laneLen2 = Scramble.InGame.Model.UseCardChecker.CalcLaneLength(igc.board, Utility.GetBoardSide(ownerType), false, false, false);

                    // Same formula as LEFT_BOTTOM, but the lane length is computed with the flag
                    // set to false.
                    posZ = filedSize2 - (laneSize2 * laneLen2);
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_TOP:
                    posX = GetFuzzyPosition(0);
                    posZ = top_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_MIDDLE:
                    posX = GetFuzzyPosition(0);
                    posZ = middle_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_BOTTOM:
                    posX = GetFuzzyPosition(0);

                    FFloat32 filedSize3 = Scramble.InGame.Model.Board.FILED_SIZE;
                    FFloat32 laneSize3 = filedSize3 * 2;
                    // The flag is the sign of the already-jittered posX, so this line must stay
                    // after the GetFuzzyPosition call above. A centre spawn jittered to -0.1 is
                    // measured with the same flag as LEFT_BOTTOM, +0.1 with the same flag as
                    // RIGHT_BOTTOM, and exactly 0 with false.
                    FFloat32 laneLen3 = Scramble.InGame.Model.UseCardChecker.CalcLaneLength(igc.board, Utility.GetBoardSide(ownerType), posX < 0, false, false);

                    posZ = filedSize3 - (laneSize3 * laneLen3);
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_BOTTOM_X1_Y1:
                    // Grid rule used by every X/Y case below: X1 = column − 0.6, X2 = column, X3 =
                    // column + 0.6; Y1 = row + 0.6, Y2 = row, Y3 = row − 0.6. For example,
                    // LEFT_BOTTOM_X1_Y1 is (-2.6, 1.8) and LEFT_BOTTOM_X3_Y3 is (-1.4, 0.6).
                    posX = left_x - offset;
                    posZ = bottom_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_BOTTOM_X2_Y1:
                    posX = left_x;
                    posZ = bottom_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_BOTTOM_X3_Y1:
                    posX = left_x + offset;
                    posZ = bottom_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_BOTTOM_X1_Y2:
                    posX = left_x - offset;
                    posZ = bottom_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_BOTTOM_X2_Y2:
                    posX = left_x;
                    posZ = bottom_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_BOTTOM_X3_Y2:
                    posX = left_x + offset;
                    posZ = bottom_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_BOTTOM_X1_Y3:
                    posX = left_x - offset;
                    posZ = bottom_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_BOTTOM_X2_Y3:
                    posX = left_x;
                    posZ = bottom_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_BOTTOM_X3_Y3:
                    posX = left_x + offset;
                    posZ = bottom_z - offset;
                    break;
                // LEFT_MIDDLE grid around (-2, 2.2). For example, X1_Y1 gives (-2.6, 2.8) and
                // X3_Y3 gives (-1.4, 1.6).
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_MIDDLE_X1_Y1:
                    posX = left_x - offset;
                    posZ = middle_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_MIDDLE_X2_Y1:
                    posX = left_x;
                    posZ = middle_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_MIDDLE_X3_Y1:
                    posX = left_x + offset;
                    posZ = middle_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_MIDDLE_X1_Y2:
                    posX = left_x - offset;
                    posZ = middle_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_MIDDLE_X2_Y2:
                    posX = left_x;
                    posZ = middle_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_MIDDLE_X3_Y2:
                    posX = left_x + offset;
                    posZ = middle_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_MIDDLE_X1_Y3:
                    posX = left_x - offset;
                    posZ = middle_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_MIDDLE_X2_Y3:
                    posX = left_x;
                    posZ = middle_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_MIDDLE_X3_Y3:
                    posX = left_x + offset;
                    posZ = middle_z - offset;
                    break;
                // LEFT_TOP grid around (-2, 4.0). For example, X2_Y1 gives (-2, 4.6) and X1_Y3
                // gives (-2.6, 3.4).
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_TOP_X1_Y1:
                    posX = left_x - offset;
                    posZ = top_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_TOP_X2_Y1:
                    posX = left_x;
                    posZ = top_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_TOP_X3_Y1:
                    posX = left_x + offset;
                    posZ = top_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_TOP_X1_Y2:
                    posX = left_x - offset;
                    posZ = top_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_TOP_X2_Y2:
                    posX = left_x;
                    posZ = top_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_TOP_X3_Y2:
                    posX = left_x + offset;
                    posZ = top_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_TOP_X1_Y3:
                    posX = left_x - offset;
                    posZ = top_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_TOP_X2_Y3:
                    posX = left_x;
                    posZ = top_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_TOP_X3_Y3:
                    posX = left_x + offset;
                    posZ = top_z - offset;
                    break;
                // CENTER_TOP grid around (0, 4.0). For example, X1_Y3 gives (-0.6, 3.4) and X3_Y1
                // gives (0.6, 4.6).
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_TOP_X1_Y1:
                    posX = center_x - offset;
                    posZ = top_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_TOP_X2_Y1:
                    posX = center_x;
                    posZ = top_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_TOP_X3_Y1:
                    posX = center_x + offset;
                    posZ = top_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_TOP_X1_Y2:
                    posX = center_x - offset;
                    posZ = top_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_TOP_X2_Y2:
                    posX = center_x;
                    posZ = top_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_TOP_X3_Y2:
                    posX = center_x + offset;
                    posZ = top_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_TOP_X1_Y3:
                    posX = center_x - offset;
                    posZ = top_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_TOP_X2_Y3:
                    posX = center_x;
                    posZ = top_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_TOP_X3_Y3:
                    posX = center_x + offset;
                    posZ = top_z - offset;
                    break;
                // CENTER_MIDDLE grid around (0, 2.2). For example, X3_Y2 gives (0.6, 2.2) and
                // X1_Y1 gives (-0.6, 2.8).
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_MIDDLE_X1_Y1:
                    posX = center_x - offset;
                    posZ = middle_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_MIDDLE_X2_Y1:
                    posX = center_x;
                    posZ = middle_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_MIDDLE_X3_Y1:
                    posX = center_x + offset;
                    posZ = middle_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_MIDDLE_X1_Y2:
                    posX = center_x - offset;
                    posZ = middle_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_MIDDLE_X2_Y2:
                    posX = center_x;
                    posZ = middle_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_MIDDLE_X3_Y2:
                    posX = center_x + offset;
                    posZ = middle_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_MIDDLE_X1_Y3:
                    posX = center_x - offset;
                    posZ = middle_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_MIDDLE_X2_Y3:
                    posX = center_x;
                    posZ = middle_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_MIDDLE_X3_Y3:
                    posX = center_x + offset;
                    posZ = middle_z - offset;
                    break;
                // CENTER_BOTTOM grid uses the fixed bottom_z of 1.2, unlike plain CENTER_BOTTOM,
                // which reads lane length. For example, X2_Y3 gives (0, 0.6).
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_BOTTOM_X1_Y1:
                    posX = center_x - offset;
                    posZ = bottom_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_BOTTOM_X2_Y1:
                    posX = center_x;
                    posZ = bottom_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_BOTTOM_X3_Y1:
                    posX = center_x + offset;
                    posZ = bottom_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_BOTTOM_X1_Y2:
                    posX = center_x - offset;
                    posZ = bottom_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_BOTTOM_X2_Y2:
                    posX = center_x;
                    posZ = bottom_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_BOTTOM_X3_Y2:
                    posX = center_x + offset;
                    posZ = bottom_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_BOTTOM_X1_Y3:
                    posX = center_x - offset;
                    posZ = bottom_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_BOTTOM_X2_Y3:
                    posX = center_x;
                    posZ = bottom_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_BOTTOM_X3_Y3:
                    posX = center_x + offset;
                    posZ = bottom_z - offset;
                    break;
                // RIGHT_BOTTOM grid around (2, 1.2). For example, X3_Y1 gives (2.6, 1.8) and X1_Y3
                // gives (1.4, 0.6).
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_BOTTOM_X1_Y1:
                    posX = right_x - offset;
                    posZ = bottom_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_BOTTOM_X2_Y1:
                    posX = right_x;
                    posZ = bottom_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_BOTTOM_X3_Y1:
                    posX = right_x + offset;
                    posZ = bottom_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_BOTTOM_X1_Y2:
                    posX = right_x - offset;
                    posZ = bottom_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_BOTTOM_X2_Y2:
                    posX = right_x;
                    posZ = bottom_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_BOTTOM_X3_Y2:
                    posX = right_x + offset;
                    posZ = bottom_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_BOTTOM_X1_Y3:
                    posX = right_x - offset;
                    posZ = bottom_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_BOTTOM_X2_Y3:
                    posX = right_x;
                    posZ = bottom_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_BOTTOM_X3_Y3:
                    posX = right_x + offset;
                    posZ = bottom_z - offset;
                    break;
                // RIGHT_MIDDLE grid around (2, 2.2). For example, X1_Y3 gives (1.4, 1.6) and X2_Y1
                // gives (2, 2.8).
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_MIDDLE_X1_Y1:
                    posX = right_x - offset;
                    posZ = middle_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_MIDDLE_X2_Y1:
                    posX = right_x;
                    posZ = middle_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_MIDDLE_X3_Y1:
                    posX = right_x + offset;
                    posZ = middle_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_MIDDLE_X1_Y2:
                    posX = right_x - offset;
                    posZ = middle_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_MIDDLE_X2_Y2:
                    posX = right_x;
                    posZ = middle_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_MIDDLE_X3_Y2:
                    posX = right_x + offset;
                    posZ = middle_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_MIDDLE_X1_Y3:
                    posX = right_x - offset;
                    posZ = middle_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_MIDDLE_X2_Y3:
                    posX = right_x;
                    posZ = middle_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_MIDDLE_X3_Y3:
                    posX = right_x + offset;
                    posZ = middle_z - offset;
                    break;
                // RIGHT_TOP grid around (2, 4.0). For example, X3_Y3 gives (2.6, 3.4) and X1_Y1
                // gives (1.4, 4.6).
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_TOP_X1_Y1:
                    posX = right_x - offset;
                    posZ = top_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_TOP_X2_Y1:
                    posX = right_x;
                    posZ = top_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_TOP_X3_Y1:
                    posX = right_x + offset;
                    posZ = top_z + offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_TOP_X1_Y2:
                    posX = right_x - offset;
                    posZ = top_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_TOP_X2_Y2:
                    posX = right_x;
                    posZ = top_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_TOP_X3_Y2:
                    posX = right_x + offset;
                    posZ = top_z;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_TOP_X1_Y3:
                    posX = right_x - offset;
                    posZ = top_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_TOP_X2_Y3:
                    posX = right_x;
                    posZ = top_z - offset;
                    break;
                case Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_TOP_X3_Y3:
                    posX = right_x + offset;
                    posZ = top_z - offset;
                    break;
            }
            // Only x and z are written; y keeps the value from the new F32Vector3() at the top of
            // this method.
            result.x = posX;
            result.z = posZ;
            return result;
        }

        /// <summary>
        /// Chooses one of the nine plain cells by index. The upper bound passed to RangeInt equals
        /// the list length, so adding or removing an entry requires changing both. The index draw
        /// comes before the chosen cell's jitter draw, so InGameRand is consumed in that order.
        /// </summary>
        private static F32Vector3 GetRandomSpawnPos(InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType)
        {
            // ランダムスポーン
            int selectPos = InGameRand.RangeInt(0, 9);
            Scramble.Game.Master.EnemiesMasterData.AppearPos[] selectPositionList =
            {
                Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_TOP,
                Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_MIDDLE,
                Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_BOTTOM,
                Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_TOP,
                Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_MIDDLE,
                Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_BOTTOM,
                Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_TOP,
                Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_MIDDLE,
                Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_BOTTOM,
            };

            // The selected type is resolved like any other, so a BOTTOM pick still reads the
            // owner's lane length.
            Scramble.Game.Master.EnemiesMasterData.AppearPos selectPosType = selectPositionList[selectPos];
            return CalcAppearPosFromAppearPosType(igc, ownerType, selectPosType);
        }

        /// <summary>
        /// Same pattern restricted to the three TOP cells, with a RangeInt bound of 3 to match the
        /// list.
        /// </summary>
        private static F32Vector3 GetRandomTopSpawnPos(InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType)
        {
            // ランダムスポーン
            int selectPos = InGameRand.RangeInt(0, 3);
            Scramble.Game.Master.EnemiesMasterData.AppearPos[] selectPositionList =
            {
                Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_TOP,
                Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_TOP,
                Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_TOP,
            };

            Scramble.Game.Master.EnemiesMasterData.AppearPos selectPosType = selectPositionList[selectPos];
            return CalcAppearPosFromAppearPosType(igc, ownerType, selectPosType);
        }

        /// <summary>
        /// Same pattern restricted to LEFT_TOP and RIGHT_TOP, with a RangeInt bound of 2 to match
        /// the list.
        /// </summary>
        private static F32Vector3 GetLeftRightTopSpawnPos(InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType)
        {
            // ランダムスポーン
            int selectPos = InGameRand.RangeInt(0, 2);
            Scramble.Game.Master.EnemiesMasterData.AppearPos[] selectPositionList =
            {
                Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_TOP,
                Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_TOP,
            };

            Scramble.Game.Master.EnemiesMasterData.AppearPos selectPosType = selectPositionList[selectPos];
            return CalcAppearPosFromAppearPosType(igc, ownerType, selectPosType);
        }

        /// <summary>
        /// Draws left or right top first, unconditionally, so that draw is always consumed. It may
        /// then replace the pick with CENTER_MIDDLE.
        /// </summary>
        private static F32Vector3 GetLeftRightFortCenterSpawnPos(InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType)
        {
            // ランダムスポーン
            int selectPos = InGameRand.RangeInt(0, 2);
            Scramble.Game.Master.EnemiesMasterData.AppearPos[] selectPositionList =
            {
                Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_TOP,
                Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_TOP,
            };

            Scramble.Game.Master.EnemiesMasterData.AppearPos selectPosType = selectPositionList[selectPos];

            // The replacement needs the owner's encampment to report at least one broken fort and
            // a second RangeInt(0, 3) draw to be nonzero. Because && short-circuits, that second
            // draw happens only when the count is above zero.
            if (igc.board.GetEncampmentInfo(ownerType).brokenMyFortCount > 0 && InGameRand.RangeInt(0, 3) != 0)
            {
                selectPosType = Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_MIDDLE;
            }

            return CalcAppearPosFromAppearPosType(igc, ownerType, selectPosType);
        }

        /// <summary>
        /// Adds a RangeFloat(-0.4, 0.4) offset to the base in float before converting. For example,
        /// base 2 ends up roughly between 1.6 and 2.4.
        /// </summary>
        static FFloat32 GetFuzzyPosition(float baseNum)
        {
            return new FFloat32(baseNum + InGameRand.RangeFloat(-0.4f, 0.4f));
        }

        /// <summary>
        /// Finds the first living, reachable single-card rival unit whose own attack is
        /// single-target, anywhere on the board, and spawns directly on it.
        /// </summary>
        static bool CalcCounterPosSingleUnlimited(UnitRecord unitRecord, InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType, ref F32Vector3 pos)
        {
            return CalcCounterPos(unitRecord, igc, ownerType, true, false, false, ref pos);
        }

        /// <summary>
        /// Stage one spawns directly on a matching unit only if its z is above 0. Otherwise stage
        /// two accepts a matching unit anywhere, but spawns at the bottom of that unit's lane
        /// rather than on the unit. Returns false with pos unchanged if neither stage finds a unit.
        /// </summary>
        static bool CalcCounterPosSingleLimited(UnitRecord unitRecord, InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType, ref F32Vector3 pos)
        {
            // 上限ありのターゲットを検索
            bool isFind = CalcCounterPos(unitRecord, igc, ownerType, true, false, true, ref pos);
            if (isFind)
            {
                return true;
            }

            // 上限なしのターゲットを検索
            Unit searchTargetUnit = SearchCounterTargetUnit(unitRecord, igc, ownerType, true, false, false);
            if (searchTargetUnit != null)
            {
                // The lane bottom is computed for the spawning owner's side via GetLaneBottomPos,
                // with the usual jitter and lane-length depth.
                pos = GetLaneBottomPos(igc, ownerType, searchTargetUnit.nowLane);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Like the single unlimited search, except the single-card target must be an attacker
        /// whose master is not single-target.
        /// </summary>
        static bool CalcCounterPosMultiAttackerUnlimited(UnitRecord unitRecord, InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType, ref F32Vector3 pos)
        {
            return CalcCounterPos(unitRecord, igc, ownerType, true, true, false, ref pos);
        }

        /// <summary>
        /// Same two-stage rule as CalcCounterPosSingleLimited, applied to multi-target attackers:
        /// direct placement only onto a unit with z &gt; 0, otherwise the bottom of the found
        /// unit's lane.
        /// </summary>
        static bool CalcCounterPosMultiAttackerLimited(UnitRecord unitRecord, InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType, ref F32Vector3 pos)
        {
            // 上限ありのターゲットを検索
            bool isFind = CalcCounterPos(unitRecord, igc, ownerType, true, true, true, ref pos);
            if (isFind)
            {
                return true;
            }

            // 上限なしのターゲットを検索
            Unit searchTargetUnit = SearchCounterTargetUnit(unitRecord, igc, ownerType, true, true, false);
            if (searchTargetUnit != null)
            {
                pos = GetLaneBottomPos(igc, ownerType, searchTargetUnit.nowLane);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Targets rival units whose card is a sortie card. The attack-style filter is skipped for
        /// these, so the targetMultiAttacker value does not matter.
        /// </summary>
        static bool CalcCounterPosSortieUnlimited(UnitRecord unitRecord, InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType, ref F32Vector3 pos)
        {
            return CalcCounterPos(unitRecord, igc, ownerType, false, false, false, ref pos);
        }

        /// <summary>
        /// Two stages: a sortie unit with z &gt; 0 is used directly; otherwise any sortie unit's
        /// lane bottom is used.
        /// </summary>
        static bool CalcCounterPosSortieLimited(UnitRecord unitRecord, InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType, ref F32Vector3 pos)
        {
            // 上限ありのターゲットを検索
            bool isFind = CalcCounterPos(unitRecord, igc, ownerType, false, false, true, ref pos);
            if (isFind)
            {
                return true;
            }

            // 上限なしのターゲットを検索
            Unit searchTargetUnit = SearchCounterTargetUnit(unitRecord, igc, ownerType, false, false, false);
            if (searchTargetUnit != null)
            {
                pos = GetLaneBottomPos(igc, ownerType, searchTargetUnit.nowLane);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries three stages in order. First, a sortie target with z &gt; 0; targetMultiAttacker
        /// true has no effect there. Second, a single-card, single-target attacker with z &gt; 0.
        /// Third, CalcCounterPosSingleLimited, which repeats that limited search and then falls
        /// back to the lane bottom of any such unit. None of the stages searches single-card units
        /// that attack multiple targets.
        /// </summary>
        static bool CalcCounterPosAllLimited(UnitRecord unitRecord, InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType, ref F32Vector3 pos)
        {
            bool result = false;

            result = CalcCounterPos(unitRecord, igc, ownerType, false, true, true, ref pos);
            if (result)
            {
                return true;
            }

            result = CalcCounterPos(unitRecord, igc, ownerType, true, false, true, ref pos);
            if (result)
            {
                return true;
            }

            result = CalcCounterPosSingleLimited(unitRecord, igc, ownerType, ref pos);
            return result;
        }

        /// <summary>
        /// FRIEND_SERVANT takes the first living unit of type UNIT on the owner's own side, in
        /// GetUnits order. Returns false with pos unchanged if there is none.
        /// </summary>
        static bool CalcFriendServant(InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType, ref F32Vector3 pos)
        {
            foreach (Unit u in igc.board.GetUnits(ownerType))
            {
                if (u.unitHelth.isDead)
                {
                    continue;
                }

                if (u.unitCreateInfo.unitType != Scramble.Game.Master.UnitMasterData.UnitType.UNIT)
                {
                    continue;
                }

                // Unit bodies keep depth in position.y; it is moved into z here, with y set to 0.
                pos = new F32Vector3(u.unitBody.position.x, new FFloat32(0), u.unitBody.position.y);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 相手のユニットを検索
        /// </summary>
        private static Unit SearchCounterTargetUnit(UnitRecord spawnUnitRecord ,InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType, bool targetUnitSingle, bool targetMultiAttacker, bool limited)
        {
            // Scans the rival side's units in GetUnits order and returns the first one that
            // survives every filter, or null. Filters are applied in this order: alive, UNIT type,
            // reachable by air or water, single-card or sortie, attack style, then the optional z
            // limit.
            foreach (Unit u in igc.board.GetUnits(BoardSideExt.GetRivalTeam(Utility.GetBoardSide(ownerType))))
            {
                if (u.unitHelth.isDead)
                {
                    continue;
                }

                if (u.unitCreateInfo.unitType != Scramble.Game.Master.UnitMasterData.UnitType.UNIT)
                {
                    continue;
                }

                CardRecord targetCardRecord = u.unitCreateInfo.cardRecord;
                UnitRecord targetUnitRecord = u.master;

                // A spawn unit that cannot attack sky units skips targets whose master moves in
                // the sky. The swim check below uses the target's current isSwiming body state
                // instead of its master data.
                bool spawnUnitCanAttackSkyUnit = spawnUnitRecord.IsAttackSky();
                if (!spawnUnitCanAttackSkyUnit)
                {
                    if (targetUnitRecord.IsMoveSky())
                    {
                        continue;
                    }
                }

                bool spawnUnitCanAttackSwimUnit = spawnUnitRecord.IsAttackSwim();
                if (!spawnUnitCanAttackSwimUnit)
                {
                    if (u.unitBody.isSwiming)
                    {
                        continue;
                    }
                }

                bool isSingleTargetUnit = true;
                // A target with a null card record counts as single; only a sortie card makes it
                // non-single.
                if (targetCardRecord != null && targetCardRecord.IsSortiUnitCard())
                {
                    isSingleTargetUnit = false;
                }

                bool isMultiAttack = false;
                if (!u.master.GetIsSingleTarget())
                {
                    isMultiAttack = true;
                }


                // Card kind must match exactly in both directions: a single search never returns
                // sortie units, and a sortie search never returns single ones.
                if (targetUnitSingle && !isSingleTargetUnit)
                {
                    continue;
                }
                if (!targetUnitSingle && isSingleTargetUnit)
                {
                    continue;
                }

                // Attack style is checked only for single searches. For example, a sortie search
                // with targetMultiAttacker true still accepts single-target attackers.
                if (targetUnitSingle)
                {
                    if (targetMultiAttacker && !isMultiAttack)
                    {
                        continue;
                    }
                    if (!targetMultiAttacker && isMultiAttack)
                    {
                        continue;
                    }
                }

                F32Vector3 unitPos = new F32Vector3(u.unitBody.position.x, new FFloat32(0), u.unitBody.position.y);
                if (limited)
                {
                    // The limited search accepts only z strictly greater than 0. Units at z 0 or
                    // below are skipped and the scan continues to the next unit.
                    if (unitPos.z > 0)
                    {
                        return u;
                    }
                }
                else
                {
                    return u;
                }
            }

            return null;
        }

        /// <summary>
        /// Shared by the direct-placement stages: spawns exactly on the found target's ground
        /// position. pos is written only when a target is found.
        /// </summary>
        static bool CalcCounterPos(UnitRecord spawnUnitRecord, InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType, bool targetUnitSingle, bool targetMultiAttacker, bool limited, ref F32Vector3 pos)
        {
            Unit counterUnit = SearchCounterTargetUnit(spawnUnitRecord ,igc, ownerType, targetUnitSingle, targetMultiAttacker, limited);
            if (counterUnit != null)
            {
                pos = new F32Vector3(counterUnit.unitBody.position.x, new FFloat32(0), counterUnit.unitBody.position.y);
                return true;
            }

            return false;
        }

        static F32Vector3 GetLaneBottomPos(InGameController igc, Scramble.InGame.Model.Player.ConnectionType ownerType, BoardLane.LaneType lane)
        {
            F32Vector3 pos;
            // HomeLeft maps to LEFT_BOTTOM and HomeRight to RIGHT_BOTTOM; any other lane type
            // becomes CENTER_BOTTOM. Each result still gets column jitter and a lane-length depth,
            // so it does not line up exactly with the target.
            switch (lane)
            {
                case BoardLane.LaneType.HomeLeft:
                    pos = CalcAppearPosFromAppearPosType(igc, ownerType, Scramble.Game.Master.EnemiesMasterData.AppearPos.LEFT_BOTTOM);
                    break;
                case BoardLane.LaneType.HomeRight:
                    pos = CalcAppearPosFromAppearPosType(igc, ownerType, Scramble.Game.Master.EnemiesMasterData.AppearPos.RIGHT_BOTTOM);
                    break;
                default:
                    pos = CalcAppearPosFromAppearPosType(igc, ownerType, Scramble.Game.Master.EnemiesMasterData.AppearPos.CENTER_BOTTOM);
                    break;
            }
            return pos;
        }

        /// <summary>
        /// Written only by CalcUnitSpawnPos, after a successful non-magic spawn, and read by FOLLOW
        /// and FOLLOW_BACK. Being static, it is shared by all callers, and nothing in this class
        /// resets it.
        /// </summary>
        private static F32Vector3 m_lastSpawnPos = new F32Vector3();
    }
}
