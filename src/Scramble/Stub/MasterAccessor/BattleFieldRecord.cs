/*
 * Wraps one battlefield master row and exposes its fort and tower slots as typed enum values. The
 * private constructor loads the row only when InGameDebugView.UseMasterData is set, and
 * substitutes built-in test data if that lookup returns null; otherwise the wrapped row stays
 * null. Callers get instances through Create and should check IsReady before calling any getter,
 * because every getter reads straight from the row. The indexed getters map slot indexes 0 through
 * 3 onto the numbered per-slot getters and return a NONE or zero sentinel for any other index.
 */
using UnityEngine;

using Scramble.InGame;
using Scramble.Game.Master;

namespace Scramble.Stub.MasterAccessor
{
    public class BattleFieldRecord
    {
        /// <summary>
        /// The wrapped battlefield row. It is null only when master data use was switched off at
        /// construction, because a failed lookup is replaced with MakeTestData.
        /// </summary>
        private BattleFieldData m_master;

        /// <summary>
        /// Private so that construction goes through Create. The null check sits inside the
        /// UseMasterData branch, so test data is used only when master data is enabled and the row
        /// is missing.
        /// </summary>
        private BattleFieldRecord(int recordId)
        {
            if (InGame.InGameDebugView.UseMasterData) {
                m_master = BattleFieldData.GetMaster(recordId);
                if (m_master == null)
                {
                    m_master = MakeTestData();
                }
            }
        }

        public static BattleFieldRecord Create(int recordId)
        {
            return new BattleFieldRecord(recordId);
        }

        /// <summary>
        /// False only when UseMasterData was off at construction. In that case every other getter
        /// would dereference a null row.
        /// </summary>
        public bool IsReady()
        {
            return m_master != null;
        }

        public int GetID()
        {
            return m_master.id;
        }

        /// <summary>
        /// Translates a zero-based index into the numbered home fort slot: 0 reads fort 1 and 3
        /// reads fort 4. Any other index, such as -1 or 4, falls through the switch and yields
        /// FortPosType.NONE instead of throwing.
        /// </summary>
        public BattleFieldData.FortPosType GetHomeFortPos(int idx)
        {
            switch (idx) {
                case 0: return GetHomeFort1Pos();
                case 1: return GetHomeFort2Pos();
                case 2: return GetHomeFort3Pos();
                case 3: return GetHomeFort4Pos();
            };
            return BattleFieldData.FortPosType.NONE;
        }

        /// <summary>
        /// The stored integer is cast straight to the enum. C# does not check the value, so a
        /// number with no matching member is returned as is.
        /// </summary>
        public BattleFieldData.FortPosType GetHomeFort1Pos()
        {
            return (BattleFieldData.FortPosType)m_master.home_fort1_position_type;
        }
        public BattleFieldData.FortPosType GetHomeFort2Pos()
        {
            return (BattleFieldData.FortPosType)m_master.home_fort2_position_type;
        }
        public BattleFieldData.FortPosType GetHomeFort3Pos()
        {
            return (BattleFieldData.FortPosType)m_master.home_fort3_position_type;
        }
        public BattleFieldData.FortPosType GetHomeFort4Pos()
        {
            return (BattleFieldData.FortPosType)m_master.home_fort4_position_type;
        }

        /// <summary>
        /// Same index mapping as GetHomeFortPos, but over the visitor fort columns, with NONE for
        /// indexes outside 0 to 3.
        /// </summary>
        public BattleFieldData.FortPosType GetVisitorFortPos(int idx)
        {
            switch (idx) {
                case 0: return GetVisitorFort1Pos();
                case 1: return GetVisitorFort2Pos();
                case 2: return GetVisitorFort3Pos();
                case 3: return GetVisitorFort4Pos();
            };
            return BattleFieldData.FortPosType.NONE;
        }

        public BattleFieldData.FortPosType GetVisitorFort1Pos()
        {
            return (BattleFieldData.FortPosType)m_master.visitor_fort1_position_type;
        }
        public BattleFieldData.FortPosType GetVisitorFort2Pos()
        {
            return (BattleFieldData.FortPosType)m_master.visitor_fort2_position_type;
        }
        public BattleFieldData.FortPosType GetVisitorFort3Pos()
        {
            return (BattleFieldData.FortPosType)m_master.visitor_fort3_position_type;
        }
        public BattleFieldData.FortPosType GetVisitorFort4Pos()
        {
            return (BattleFieldData.FortPosType)m_master.visitor_fort4_position_type;
        }
        
        /// <summary>
        /// Tower slot 1 getters. The team is read from the row's influence_type column, and the
        /// spawn unit id is returned as a raw int.
        /// </summary>
        public BattleFieldData.TowerType GetTower1Type()
        {
            return (BattleFieldData.TowerType)m_master.tower1_type;
        }
        public BattleFieldData.TowerTeam GetTower1Team()
        {
            return (BattleFieldData.TowerTeam)m_master.tower1_influence_type;
        }
        public int GetTower1SpawnUnitID()
        {
            return m_master.tower1_unit_id;
        }

        /// <summary>
        /// Zero-based index over the four tower position getters. Out-of-range indexes return
        /// TowerPosType.NONE.
        /// </summary>
        public BattleFieldData.TowerPosType GetTowerPos(int idx)
        {
            switch (idx) {
                case 0: return GetTower1Pos();
                case 1: return GetTower2Pos();
                case 2: return GetTower3Pos();
                case 3: return GetTower4Pos();
            };
            return BattleFieldData.TowerPosType.NONE;
        }

        /// <summary>
        /// Index 2 reads tower 3's influence column. Indexes outside 0 to 3 give TowerTeam.NONE
        /// rather than an exception.
        /// </summary>
        public BattleFieldData.TowerTeam GetTowerTeam(int idx)
        {
            switch (idx) {
                case 0: return GetTower1Team();
                case 1: return GetTower2Team();
                case 2: return GetTower3Team();
                case 3: return GetTower4Team();
            };
            return BattleFieldData.TowerTeam.NONE;
        }

        public BattleFieldData.TowerType GetTowerType(int idx)
        {
            switch (idx) {
                case 0: return GetTower1Type();
                case 1: return GetTower2Type();
                case 2: return GetTower3Type();
                case 3: return GetTower4Type();
            };
            return BattleFieldData.TowerType.NONE;
        }

        /// <summary>
        /// There is no NONE member to fall back on here, so an index outside 0 to 3 returns 0. That
        /// is the same value the test data stores in every tower unit column.
        /// </summary>
        public int GetTowerSpawnUnitID(int idx)
        {
            switch (idx) {
                case 0: return GetTower1SpawnUnitID();
                case 1: return GetTower2SpawnUnitID();
                case 2: return GetTower3SpawnUnitID();
                case 3: return GetTower4SpawnUnitID();
            };
            return 0;
        }

        /// <summary>
        /// Per-slot tower getters for slots 1 to 4. Each one casts a single column without
        /// validation and can be reached either directly or through the indexed getters above.
        /// </summary>
        public BattleFieldData.TowerPosType GetTower1Pos()
        {
            return (BattleFieldData.TowerPosType)m_master.tower1_position_type;
        }
        public BattleFieldData.TowerType GetTower2Type()
        {
            return (BattleFieldData.TowerType)m_master.tower2_type;
        }
        public BattleFieldData.TowerTeam GetTower2Team()
        {
            return (BattleFieldData.TowerTeam)m_master.tower2_influence_type;
        }
        public int GetTower2SpawnUnitID()
        {
            return m_master.tower2_unit_id;
        }
        public BattleFieldData.TowerPosType GetTower2Pos()
        {
            return (BattleFieldData.TowerPosType)m_master.tower2_position_type;
        }
        public BattleFieldData.TowerType GetTower3Type()
        {
            return (BattleFieldData.TowerType)m_master.tower3_type;
        }
        public BattleFieldData.TowerTeam GetTower3Team()
        {
            return (BattleFieldData.TowerTeam)m_master.tower3_influence_type;
        }
        public int GetTower3SpawnUnitID()
        {
            return m_master.tower3_unit_id;
        }
        public BattleFieldData.TowerPosType GetTower3Pos()
        {
            return (BattleFieldData.TowerPosType)m_master.tower3_position_type;
        }
        public BattleFieldData.TowerType GetTower4Type()
        {
            return (BattleFieldData.TowerType)m_master.tower4_type;
        }
        public BattleFieldData.TowerTeam GetTower4Team()
        {
            return (BattleFieldData.TowerTeam)m_master.tower4_influence_type;
        }
        public int GetTower4SpawnUnitID()
        {
            return m_master.tower4_unit_id;
        }
        public BattleFieldData.TowerPosType GetTower4Pos()
        {
            return (BattleFieldData.TowerPosType)m_master.tower4_position_type;
        }

        /// <summary>
        /// Fallback row used when the lookup fails. Only the first home fort slot and the first
        /// visitor fort slot get a non-zero position type (3), and every tower column is 0. As a
        /// result, each indexed tower getter returns the enum value 0 for slots 0 to 3, and
        /// GetTowerSpawnUnitID returns 0 for every index.
        /// </summary>
        private BattleFieldData MakeTestData()
        {
            return new BattleFieldData() {
                home_fort1_position_type = 3,
                home_fort2_position_type = 0,
                home_fort3_position_type = 0,
                home_fort4_position_type = 0,
                visitor_fort1_position_type = 3,
                visitor_fort2_position_type = 0,
                visitor_fort3_position_type = 0,
                visitor_fort4_position_type = 0,
                tower1_position_type =         0,
                tower1_influence_type =        0,
                tower1_type =                  0,
                tower1_unit_id =               0,
                tower2_position_type =         0,
                tower2_influence_type =        0,
                tower2_type =                  0,
                tower2_unit_id =               0,
                tower3_position_type =         0,
                tower3_influence_type =        0,
                tower3_type =                  0,
                tower3_unit_id =               0,
                tower4_position_type =         0,
                tower4_influence_type =        0,
                tower4_type =                  0,
                tower4_unit_id =               0,
            };
        }
    }
}
