/*
 * Holds the battle's board state: the player pool with each player's unit pool, a separate neutral
 * unit pool, lane and river models, and one encampment record per absolute side. Setup is split
 * across InitializePlayer, InitializeLane and InitializeRiver; UpdateBoard relies on the player
 * pool and the river, so InitializePlayer and InitializeRiver must run first. Each tick
 * UpdateBoard, when the controller allows it, updates players and the river, then runs buff,
 * think, update, move, collision and damage-with-deletion passes over every unit pool. Query
 * helpers collect units by side, connection type, unit type and lane; clear and destroy helpers
 * remove units or hit them with heavy damage. BoardTime counts elapsed milliseconds.
 */
using System.Collections.Generic;
using System.Linq;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;

namespace Scramble.InGame.Model
{
    public static class BoardSideExt
    {
        /// <summary>
        /// PLAYER_TEAM and ENEMY_TEAM map to each other; NEUTRAL, or any other value, maps to
        /// NEUTRAL. HOME and BASE equal PLAYER_TEAM, so they map to ENEMY_TEAM.
        /// </summary>
        public static Board.Side GetRivalTeam(this Board.Side side)
        {
            if (side == Board.Side.PLAYER_TEAM)
            {
                return Board.Side.ENEMY_TEAM;
            }
            else if (side == Board.Side.ENEMY_TEAM)
            {
                return Board.Side.PLAYER_TEAM;
            }
            else
            {
                return Board.Side.NEUTRAL;
            }
        }
    }

    /// <summary>
    /// バトルコンテンツ上の盤面全体
    /// </summary>
    public class Board
    {
        /// <summary>
        /// プレイヤー陣営
        /// </summary>
        public enum Side
        {
            PLAYER_TEAM,//プレイヤー
            ENEMY_TEAM,//敵
            NEUTRAL,//中立

            /// <summary>
            /// HOME and BASE share value 0 with PLAYER_TEAM, so comparisons and switches cannot
            /// tell them apart; Side has three distinct values.
            /// </summary>
            HOME = PLAYER_TEAM,//旧名
            BASE = PLAYER_TEAM,//旧名
        }

        /// <summary>
        /// バトル上の陣地
        /// </summary>
        public enum AbsoluteLocation
        {
            /// <summary>
            /// プラス側
            /// </summary>
            POSITIVE,

            /// <summary>
            /// マイナス側
            /// </summary>
            NEGATIVE,
        }

        /// <summary>
        /// Per-side fort record; InitializePlayer creates one for the positive and one for the
        /// negative location.
        /// </summary>
        public class EncampmentInfo
        {
            public bool isCampBroken
            {
                get { return m_isCampBroken; }
                set { m_isCampBroken = value; }
            }

            private bool m_isCampBroken;

            /// <summary>
            /// Total of broken forts; AddBrokenMyFortCount raises it for every call, including lane
            /// types outside the three home lanes.
            /// </summary>
            private int m_brokenFortCount;

            public int brokenMyFortCount
            {
                get { return m_brokenFortCount; }
            }

            public int defaultHomeRightLaneFortCount
            {
                get { return m_defaultHomeRightLaneFortCount; }
                set { m_defaultHomeRightLaneFortCount = value; }
            }

            public int defaultHomeLeftLaneFortCount
            {
                get { return m_defaultHomeLeftLaneFortCount; }
                set { m_defaultHomeLeftLaneFortCount = value; }
            }

            public int defaultHomeCenterLaneFortCount
            {
                get { return m_defaultHomeCenterLaneFortCount; }
                set { m_defaultHomeCenterLaneFortCount = value; }
            }

            // 城門のレベルアップがありえるので毎回取得するように
            public bool HasDefaultFortFromLane(BoardLane.LaneType lane)
            {
                // Lanes other than the three home lanes keep count at 0 and so return false.
                int count = 0;
                switch (lane)
                {
                    case BoardLane.LaneType.HomeCenter:
                        {
                            count = m_defaultHomeCenterLaneFortCount;
                        }
                        break;
                    case BoardLane.LaneType.HomeLeft:
                        {
                            count = m_defaultHomeLeftLaneFortCount;
                        }
                        break;
                    case BoardLane.LaneType.HomeRight:
                        {
                            count = m_defaultHomeRightLaneFortCount;
                        }
                        break;
                }

                return (count > 0);
            }

            /// <summary>
            /// True while no fort on that side has been broken. Example: after one
            /// AddBrokenMyFortCount(HomeLeft), HasFortSide(true) is false and HasFortSide(false)
            /// stays true; the center counter is not consulted.
            /// </summary>
            public bool HasFortSide(bool isLeft)
            {

                if (isLeft)
                {
                    return m_leftBrokenMyFortCount <= 0;
                }
                else
                {
                    return m_rightBrokenMyFortCount <= 0;
                }
            }

            /// <summary>
            /// Raises the counter for the given home lane and always the total; any other lane
            /// raises only the total.
            /// </summary>
            public void AddBrokenMyFortCount(BoardLane.LaneType laneType)
            {
                switch (laneType)
                {
                    case BoardLane.LaneType.HomeCenter:
                        {
                            m_centerBrokenMyFortCount++;
                        }
                        break;
                    case BoardLane.LaneType.HomeLeft:
                        {
                            m_leftBrokenMyFortCount++;
                        }
                        break;
                    case BoardLane.LaneType.HomeRight:
                        {
                            m_rightBrokenMyFortCount++;
                        }
                        break;
                }

                m_brokenFortCount++;
            }

            private int m_centerBrokenMyFortCount;
            private int m_rightBrokenMyFortCount;
            private int m_leftBrokenMyFortCount;

            private int m_defaultHomeRightLaneFortCount;
            private int m_defaultHomeLeftLaneFortCount;
            private int m_defaultHomeCenterLaneFortCount;

            /// <summary>
            /// Clears the camp flag, the total broken count and the three default fort counts.
            /// </summary>
            public void Reset()
            {
                m_isCampBroken = false;
                m_brokenFortCount = 0;

                m_defaultHomeCenterLaneFortCount = 0;
                m_defaultHomeLeftLaneFortCount = 0;
                m_defaultHomeRightLaneFortCount = 0;
            }
        }

        /// <summary>
        /// バトルフィールドの大きさ
        /// </summary>
        public static FFloat32 FILED_SIZE = new FFloat32(9) / 2;

        /** プレイヤー全般 @{ */
        private PlayerPool m_playerPool;
        /// <summary>
        /// Players on PLAYER_TEAM except this device's own player; computed once in
        /// InitializePlayer.
        /// </summary>
        private Player[] m_friendPlayers; //自分以外
        /// <summary>
        /// Every player except this device's own player, on either side; computed once in
        /// InitializePlayer.
        /// </summary>
        private Player[] m_otherPlayers; //自分以外
        /** @} */

        public List<int> m_debugUnitCollisionList = new List<int>();

        private bool m_unitUpdate = true;

        /** ユニット全般 @{ */
        private UnitPool m_neutralPool = new UnitPool();

        public void PauseUnitUpdate()
        {
            m_unitUpdate = false;
        }

        public void ResumeUnitUpdate()
        {
            m_unitUpdate = true;
        }

        /// <summary>
        /// プレイヤー情報
        /// </summary>
        public Player GetMyPlayer()
        {
            // Looks up the player whose connection type matches this device's.
            return m_playerPool.GetPlayer(Utility.GetMyDeviceConnectionType());
        }

        public Player[] GetFriendPlayers()
        {
            return m_friendPlayers;
        }

        public Player[] GetOtherPlayers()
        {
            return m_otherPlayers;
        }

        public Player[] GetMyTeamPlayers()
        {
            // Unlike GetFriendPlayers, this includes this device's own player.
            return m_playerPool.GetPlayers(Side.PLAYER_TEAM);
        }

        public Player[] GetAllPlayers()
        {
            return m_playerPool.GetPlayers();
        }


        public Player[] GetRivalTeamPlayers()
        {
            return m_playerPool.GetPlayers(Side.ENEMY_TEAM);
        }

        public Player[] GetPlayers(Side side)
        {
            return m_playerPool.GetPlayers(side);
        }

        public Player[] GetPositivePlayers()
        {
            return m_playerPool.GetPlayers(AbsoluteLocation.POSITIVE);
        }

        public Player[] GetNegativePlayers()
        {
            return m_playerPool.GetPlayers(AbsoluteLocation.NEGATIVE);
        }

        public Player GetHomePlayer()
        {
            return m_playerPool.GetPlayer(Player.ConnectionType.HOME);
        }

        public Player GetVisitor1Player()
        {
            return m_playerPool.GetPlayer(Player.ConnectionType.VISITOR_1);
        }

        public Player GetVisitor2Player()
        {
            return m_playerPool.GetPlayer(Player.ConnectionType.VISITOR_2);
        }

        public Player GetVisitor3Player()
        {
            return m_playerPool.GetPlayer(Player.ConnectionType.VISITOR_3);
        }

        /// <summary>
        /// 本体
        /// </summary>
        public Player GetPlayer(Player.ConnectionType connect)
        {
            return m_playerPool.GetPlayer(connect);
        }

        /// <summary>
        /// 中立
        /// </summary>
        public UnitPool neutralPool
        {
            get { return m_neutralPool; }
        }

        private EncampmentInfo m_positiveEncampmentInfo;
        private EncampmentInfo m_negativeEncampmentInfo;

        /// <summary>
        /// プラス側キャンプ情報
        /// </summary>
        public EncampmentInfo positiveEncampmentInfo
        {
            get { return m_positiveEncampmentInfo; }
        }

        /// <summary>
        /// マイナス側キャンプ情報
        /// </summary>
        public EncampmentInfo negativeEncampmentInfo
        {
            get { return m_negativeEncampmentInfo; }
        }

        /// <summary>
        /// 絶対座標から陣地情報を返す
        /// </summary>
        public EncampmentInfo GetEncampmentInfo(AbsoluteLocation location)
        {
            // Any location other than POSITIVE yields the negative record.
            if (location == AbsoluteLocation.POSITIVE)
            {
                return positiveEncampmentInfo;
            }
            else
            {
                return negativeEncampmentInfo;
            }
        }

        /// <summary>
        /// 陣地情報を返す
        /// </summary>
        public EncampmentInfo GetEncampmentInfo(Side side)
        {
            // The side is first turned into an absolute location, so the record returned depends
            // on where that side sits on the board, not on the side value itself.
            return GetEncampmentInfo(Utility.GetBoardAbsoluteLocation(side));
        }

        /// <summary>
        /// 陣地情報を返す
        /// </summary>
        public EncampmentInfo GetEncampmentInfo(Player.ConnectionType connectionType)
        {
            return GetEncampmentInfo(Utility.GetBoardAbsoluteLocation(connectionType));
        }

        /// <summary>
        /// 陣地情報を返す
        /// </summary>
        public EncampmentInfo GetEncampmentInfo(Player player)
        {
            return GetEncampmentInfo(player.connectionType);
        }


        private BoardLane m_boardLane;
        private River m_river;

        private Scramble.Game.Master.BgSoundSetData.StageType m_stageType;

        /// <summary>
        /// レーン情報
        /// </summary>
        public BoardLane boardLane
        {
            get { return m_boardLane; }
        }

        /// <summary>
        /// 川情報
        /// </summary>
        public River river
        {
            get { return m_river; }
        }

        /// <summary>
        /// レーン情報初期化
        /// </summary>
        public void InitializeLane()
        {
            m_boardLane = new BoardLane();
        }

        public Scramble.Game.Master.BgSoundSetData.StageType stageType
        {
            get
            {
                return m_stageType;
            }
            set
            {
                m_stageType = value;
            }
        }

        /// <summary>
        /// 川情報初期化
        /// </summary>
        public void InitializeRiver(Scramble.InGame.Controller.InGameController igc)
        {
            // UpdateBoard calls river.UpDate every tick, so this must run before the first update.
            m_river = new River();
            m_river.Initialize(igc);
        }

        /// <summary>
        /// プレイヤー情報初期化
        /// </summary>
        public void InitializePlayer(Scramble.InGame.Controller.InGameController igc, BattleUserData homePlayerUserData,
            BattleUserData visitorPlayerUserData1,
            BattleUserData visitorPlayerUserData2,
            BattleUserData visitorPlayerUserData3)
        {
            // A new pool replaces any earlier one; the friend and other arrays below are snapshots
            // taken now and are not refreshed later.
            m_playerPool = new PlayerPool();
            m_playerPool.SetupPlayerPool(igc, homePlayerUserData, visitorPlayerUserData1, visitorPlayerUserData2, visitorPlayerUserData3);
            m_friendPlayers = m_playerPool.GetPlayers(Side.PLAYER_TEAM).Where(w => w.connectionType != Utility.GetMyDeviceConnectionType()).ToArray();
            m_otherPlayers = m_playerPool.GetPlayers().Where(w => w.connectionType != Utility.GetMyDeviceConnectionType()).ToArray();

            // Calling InitializePlayer again replaces both encampment records, discarding their
            // counts.
            m_positiveEncampmentInfo = new EncampmentInfo();
            m_negativeEncampmentInfo = new EncampmentInfo();
        }

        /// <summary>
        /// 全てのユニットの更新処理を行う
        /// </summary>
        public void UpdateBoard(Scramble.InGame.Controller.InGameController controller)
        {
            // When the controller disallows updates the whole tick is skipped, players and river
            // included.
            if (!controller.IsEnableBoardUpdate())
            {
                return;
            }

            // Fixed per-tick order: players, river, buff calculation, the unit passes, then damage
            // followed by deletion, so damage lands only after every unit has moved and been
            // collision-checked this tick.
            UpdatePlayer(controller);
            river.UpDate(controller.board);

            ProcessUnitsBuff(controller);
            UpdateUnits(controller);
            ProcessUnitsDamage(controller);
        }

        public void UpdateBoardView(Scramble.InGame.Controller.InGameController controller)
        {
            UpdateUnitView(controller);
        }

        private void UpdatePlayer(Scramble.InGame.Controller.InGameController controller)
        {
            //自チームのプレイヤー
            Player[] friendPlayers = m_playerPool.GetPlayers(Side.PLAYER_TEAM);
            for (var i = 0; i < friendPlayers.Length; i++)
            {
                // Only PLAYER_TEAM and ENEMY_TEAM players are updated here.
                friendPlayers[i].UpdatePlayer(controller);
            }

            //敵チームのプレイヤー
            Player[] rivalPlayers = m_playerPool.GetPlayers(Side.ENEMY_TEAM);
            for (var i = 0; i < rivalPlayers.Length; i++)
            {
                rivalPlayers[i].UpdatePlayer(controller);
            }
        }


        private void ProcessUnitsBuff(Scramble.InGame.Controller.InGameController controller)
        {
            // Covers every player's pool and the neutral pool.
            List<UnitPool> pools = GetUnitPoolAll();

            foreach (UnitPool pool in pools)
            {
                pool.CalcAllUnitsBuff(controller);
            }
        }

        /// <summary>
        /// ユニット群更新
        /// </summary>
        public void UpdateUnits(Scramble.InGame.Controller.InGameController controller)
        {
            // Each phase finishes for every pool before the next begins, so all units think before
            // any unit updates, and all update before any moves. Pools run in player-pool order
            // with neutral last.
            List<UnitPool> pools = GetUnitPoolAll();

            //思考
            foreach (UnitPool pool in pools)
            {
                pool.ThinkAllUnits(controller);
            }

            //更新
            foreach (UnitPool pool in pools)
            {
                pool.UpdateAllUnits(controller);
            }

            //動作
            foreach (UnitPool pool in pools)
            {
                pool.MoveAllUnits(controller);
            }

            // Collision runs once, after every unit in every pool has moved.
            CheckColiisionAll();
        }

        public void TerminateUnits()
        {
            List<UnitPool> pools = GetUnitPoolAll();

            foreach (UnitPool pool in pools)
            {
                pool.TerminateUnits();
            }
        }

        /// <summary>
        /// Damage and deletion run pool by pool, so one pool's dead units are deleted before the
        /// next pool's damage is applied.
        /// </summary>
        private void ProcessUnitsDamage(Scramble.InGame.Controller.InGameController controller)
        {
            List<UnitPool> pools = GetUnitPoolAll();

            foreach (UnitPool pool in pools)
            {
                pool.DamageAllUnits(controller);
                pool.DeleteUnit(controller);
            }
        }

        /// <summary>
        /// 全てのユニット取得
        /// </summary>
        public List<Unit> GetAllUnits()
        {
            // A new list on each call: every player's units, then the neutral units; dead-unit
            // lists are not included.
            List<Unit> units = new List<Unit>();
            Player[] players = m_playerPool.GetPlayers();
            for (var i = 0; i < players.Length; i++)
            {
                units.AddRange(players[i].unitPool.units);
            }

            units.AddRange(m_neutralPool.units);

            return units;
        }

        /// <summary>
        /// 指定したサイドの中で生きているユニット一覧を返す
        /// </summary>
        public List<Unit> GetUnits(Side side)
        {
            // Only pools of players on the given side are read; the neutral pool is never
            // included.
            List<Unit> units = new List<Unit>();
            Player[] players = m_playerPool.GetPlayers(side);
            for (var i = 0; i < players.Length; i++)
            {
                units.AddRange(players[i].unitPool.units);
            }
            return units;
        }

        /// <summary>
        /// 指定したサイドの中で死んでいるユニット一覧を返す
        /// </summary>
        public List<Unit> GetDeadUnits(Side side)
        {
            List<Unit> units = new List<Unit>();
            Player[] players = m_playerPool.GetPlayers(side);
            for (var i = 0; i < players.Length; i++)
            {
                units.AddRange(players[i].unitPool.deadUnits);
            }
            return units;
        }

        public List<Unit> GetUnits(Player.ConnectionType connectionType)
        {
            var player = m_playerPool.GetPlayer(connectionType);
            if (player != null)
            {
                // Returns the pool's own list rather than a copy, so changing it changes the pool;
                // an unknown connection type yields a new empty list.
                return player.unitPool.units;
            }
            else
            {
                return Enumerable.Empty<Unit>().ToList();
            }
        }

        public List<Unit> GetDeadUnits(Player.ConnectionType connectionType)
        {
            var player = m_playerPool.GetPlayer(connectionType);
            if (player != null)
            {
                return player.unitPool.deadUnits;
            }
            else
            {
                return Enumerable.Empty<Unit>().ToList();
            }
        }


        private List<UnitPool> GetUnitPoolAll()
        {
            // Players first, then neutral; every pass over all pools uses this order.
            List<UnitPool> pools = new List<UnitPool>();
            Player[] players = m_playerPool.GetPlayers();
            for (var i = 0; i < players.Length; i++)
            {
                pools.Add(players[i].unitPool);
            }
            pools.Add(m_neutralPool);

            return pools;
        }

        public UnitPool GetUnitPool(Player.ConnectionType type)
        {
            // For a non-neutral type a player must exist in the pool, since its unitPool is read
            // straight away.
            if (type != Player.ConnectionType.NEUTRAL)
            {
                Player player = m_playerPool.GetPlayer(type);
                UnitPool pool = player.unitPool;
                return pool;
            }

            return m_neutralPool;
        }

        /// <summary>
        /// ユニットを取得する。
        /// </summary>
        /// <returns>The unit.</returns>
        /// <param name="filterPlayerSide">Filter player side.</param>
        /// <param name="filterUnit">Filter unit.</param>
        public List<Unit> GetUnits(Side filterPlayerSide, UnitMasterData.UnitType filterUnit, BoardLane.LaneType filterLane)
        {
            // Only units of the given side's players that are not dead, have the given unit type
            // and are currently in the given lane are returned; neutral units are not searched.
            List<Unit> _units = new List<Unit>();
            UnitPool pool = null;

            Player[] players = m_playerPool.GetPlayers(filterPlayerSide);
            foreach (Player player in players)
            {
                pool = player.unitPool;

                foreach (Unit unit in pool.units)
                {
                    //死んでいるユニットは無視
                    if (unit.unitHelth.isDead)
                    {
                        continue;
                    }

                    //指定したユニットタイプ以外は無視する
                    if (unit.master.GetUnitType() != filterUnit)
                    {
                        continue;
                    }

                    //指定したレーン以外を無視する
                    if (unit.nowLane != filterLane)
                    {
                        continue;
                    }

                    _units.Add(unit);
                }
            }

            return _units;
        }

        /// <summary>
        /// 全てのユニット同士の当たり判定をチェックする
        /// </summary>
        private void CheckColiisionAll()
        {
            List<Unit> units = GetAllUnits();
            // Each unit is checked against the sorted list together with its own index, so the
            // sort order decides the order in which pairs are considered.
            units.Sort(Unit.Compare);
            m_debugUnitCollisionList.Clear();

            for (var i = 0; i < units.Count; i++)
            {
                Unit unit = units[i];
                unit.unitBody.CheckCollision(unit, units, i);
                // Rebuilt on every call, holding create IDs in the order they were checked.
                m_debugUnitCollisionList.Add(unit.unitCreateInfo.createId);
            }
        }

        private void UpdateUnitView(Scramble.InGame.Controller.InGameController controller)
        {
            List<UnitPool> pools = GetUnitPoolAll();
            foreach (UnitPool pool in pools)
            {
                pool.UpdateAllUnitView(controller);
            }
        }

        public void InitializeUnitUI(Scramble.InGame.View.ViewManager viewManager)
        {
            List<UnitPool> pools = GetUnitPoolAll();

            foreach (var pool in pools)
            {
                pool.InitializeUnitUI(viewManager);
            }
        }

        /// <summary>
        /// ユニットを消す
        /// </summary>
        public void ClearUnits(Scramble.InGame.Controller.InGameController igc, Player.ConnectionType connectionType)
        {
            UnitPool pool = GetUnitPool(connectionType);

            List<Unit> units = pool.units;

            // Because this is a foreach over pool.units, DeleteUnit must not add to or remove from
            // that list, or List enumeration throws.
            foreach (Unit unit in units)
            {
                unit.DeleteUnit(igc);
            }

            pool.ClearPool();
        }

        /// <summary>
        /// キャンプ・フォートを消す
        /// </summary>
        public void ClearFortCamp(Scramble.InGame.Controller.InGameController igc, Player.ConnectionType connectionType)
        {
            UnitPool pool = GetUnitPool(connectionType);
            List<Unit> units = pool.units;
            // Walking backwards keeps Remove from skipping the next element. Only CAMP and FORT
            // units are removed here.
            for (int i = units.Count - 1; i >= 0; --i)
            {
                Unit unit = units[i];
                if (unit.unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP ||
                    unit.unitCreateInfo.unitType == UnitMasterData.UnitType.FORT)
                {
                    unit.DeleteUnit(igc);
                    units.Remove(unit);
                }
            }
        }

        /// <summary>
        /// 全てのユニットを消す
        /// </summary>
        public void ClearAllUnits(Scramble.InGame.Controller.InGameController igc)
        {
            // Each of the four player connection types must have a player, because GetUnitPool
            // reads the player's pool directly; the neutral pool is cleared last.
            ClearUnits(igc, Player.ConnectionType.HOME);
            ClearUnits(igc, Player.ConnectionType.VISITOR_1);
            ClearUnits(igc, Player.ConnectionType.VISITOR_2);
            ClearUnits(igc, Player.ConnectionType.VISITOR_3);
            ClearUnits(igc, Player.ConnectionType.NEUTRAL);
        }

        /// <summary>
        /// 指定したサイドのキャンプ・フォート以外を破壊する
        /// </summary>
        public void DestroyAllUnit(Side side, bool fortBreak, bool callDie, Scramble.InGame.Controller.InGameController igc)
        {
            // One DamageData instance is built and passed to every unit hit in the loop.
            DamageData damage = new DamageData(99999, 0, null, 0, null);
            List<Unit> units = GetUnits(side);
            foreach (Unit unit in units)
            {
                // With fortBreak false, CAMP, FORT, CAMP_WALL and BRIDGE units are skipped; with
                // true, every unit on the side is hit.
                if (!fortBreak)
                {
                    if (unit.unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP ||
                   unit.unitCreateInfo.unitType == UnitMasterData.UnitType.FORT ||
                   unit.unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP_WALL||
                   unit.unitCreateInfo.unitType == UnitMasterData.UnitType.BRIDGE)
                    {
                        continue;
                    }
                }

                unit.unitHelth.AddDamage(unit, igc, damage);
                // Set after the damage call, for every unit that was hit.
                unit.isCallDie = callDie;
            }
        }
    }

    /// <summary>
    /// Elapsed board time, kept in whole milliseconds.
    /// </summary>
    public class BoardTime
    {
        private int m_milliSec;

        public BoardTime(int milli)
        {
            m_milliSec = milli;
        }

        public int milliSec
        {
            get { return m_milliSec; }
            set { m_milliSec = value; }
        }

        public int sec
        {
            // Integer division truncates: 2999 ms gives 2.
            get { return m_milliSec / 1000; }
        }

        public int currentTurn
        {
            // Integer division by 60: 125 gives 2, 59 gives 0.
            get { return m_milliSec / 60; }
        }

        public void ResetTime()
        {
            m_milliSec = 0;
        }

        public void AddTime(int milli)
        {
            m_milliSec += milli;
        }
    }
}
