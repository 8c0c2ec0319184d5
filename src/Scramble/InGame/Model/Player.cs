/*
 * Holds one participant's match state: control and connection type, team side, mana, unit pool,
 * deck, card reservation, lord master data, lord animator and battle statistics. Create builds a
 * player and picks its deck through SetupDeck. For COM players, SetupCom may then replace that
 * deck and attach an AI updater and a wave controller. Each tick, UpdatePlayer advances mana, then
 * the deck and reservation, and then the AI and wave unless control is disabled. Kill, fort, camp
 * and used-card counters only accumulate here and are read back through getters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PRIVAVO.Unity.FixedPoint;
using UnityEngine;
using Norberex.BaseSystem.Sound;
using Scramble.InGame.Controller;
using Scramble.InGame.Util;
using Scramble.InGame.View;
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;
/// <summary>
/// プレイヤークラス
/// </summary>
namespace Scramble.InGame.Model
{
    public class Player
    {
        //プレイヤーのコントロール元
        public enum ControlType
        {
            USER,
            COM,
        };

        //プレイヤータイプ
        public enum ConnectionType
        {
            NONE,
            HOME,
            VISITOR_1,
            VISITOR_2,
            VISITOR_3,
            NEUTRAL,
        };

        // プレイヤー.

        private Animator m_myLordAnimator = null;

		/// <summary>
		/// Protected, so players come from Create, which also sets mana, recast time, lord master,
		/// reservation and deck; UpdateDeck, SetupFooterView and usUsed all dereference m_deck, so
		/// a deck must be assigned first.
		/// </summary>
		protected Player( ConnectionType connection, ControlType control, Board.Side side, BattleUserData userData)
        {
            m_connectionType = connection;
            m_controlType = control;
            m_teamSide = side;
            m_battleUserData = userData;
        }

        // 自分の Lord の Animator 参照設定
        public Animator myLordAnimator
        {
            // Write-only; every PlayLordAnim method and EnableLordAnimator return silently while
            // it is null.
            set { this.m_myLordAnimator = value; }
        }

        public bool IsUserControl() { return m_controlType == ControlType.USER; }
        public bool IsComControl() { return m_controlType == ControlType.COM; }
        public bool HasAIUpdater() { return (m_aiUpdater != null); }
        public bool HasWaveUpdater() { return (m_waveController != null); }
        private UnitPool m_unitPool = new UnitPool();
        private Mana m_mana = new Mana();

		/// <summary>
		/// 操作しないようにする
		/// </summary>
		private bool m_disableControl;	
		/// <summary>
		/// Only stops the AI and wave steps of UpdatePlayer; mana, deck and reservation keep
		/// updating while it is set.
		/// </summary>
		public bool disableControl
		{ set { m_disableControl = value; } get { return m_disableControl; } } 


        private ControlType m_controlType;
        private ConnectionType m_connectionType;
        public ConnectionType connectionType { get { return m_connectionType; } } 
        private Board.Side m_teamSide;
        public Board.Side teamSide { get { return m_teamSide; } } 
        private Unit m_lastDeadServant = null;
        public Unit lastDeadServant { get { return m_lastDeadServant; } }

        public void SetLastDeadServant( Unit unit )
        {		// 復活MAX状態で死んだものは戻してはならない
            if (unit.unitHelth.isResurrect)
            {
                return;
            }
            // A unit with resurrectUnitId 0 leaves the previously stored servant in place instead
            // of clearing it.
            if ( unit.resurrectUnitId != 0 )
            {
                m_lastDeadServant = unit;
            }
        }
		public UnitPool unitPool { get { return m_unitPool; } }
		public Mana mana { get { return m_mana; } }

		/// <summary>
		/// These stay null until SetupAI, SetupWave or SetLordMaster assign them; UpdatePlayer and
		/// the voice methods check for null before use.
		/// </summary>
		PlayerAIUpdater m_aiUpdater = null;
        WaveController m_waveController = null;
        LordMasterData m_lordMaster = null;

        public void SetLordMaster(int lordId)
        {
            // GetLordID reads this without a null check, unlike the asset getters and voice
            // methods.
            m_lordMaster = LordMasterData.GetMaster(lordId);
        }

       UseCardReservation m_useCardReservation = new UseCardReservation();
        public UseCardReservation useCardReservation { get { return m_useCardReservation; } }

		private int m_useCardCount = 0;
        public int useCardCount { get { return m_useCardCount; } }
        public void UseCardCountUp()
        {
            m_useCardCount++;
        }

        public void ResetUseCardCount()
        {
            m_useCardCount = 0;
        }

        private int m_finisherUnitID = 0;
        public int GetFinisherUnitID()
        {
            return m_finisherUnitID;
        }
        public void SetFinisherUnitID(int unitID)
        {
            m_finisherUnitID = unitID;
        }


        private Deck m_deck;
        /// <summary>
        /// Default full recast value; Create replaces it with the ultimate spell master's
        /// recast_time whenever userData is given.
        /// </summary>
        public const int LORD_SPELL_RECAST_TIME = 30000;

		public Deck deck{ get { return m_deck; } }

        /// <summary>
        /// m_usRecastCount is the running counter and m_usRecastTime the full value it is reset to.
        /// </summary>
        private int m_usRecastCount = 0;
        private int m_usRecastTime = LORD_SPELL_RECAST_TIME;
        private int m_lsUseCount = 0;

        public int usRecastCount
        {
            get
            {
                return m_usRecastCount;
            }
            set
            {
                m_usRecastCount = value;
            }
        }

        // 自動計算の場合
        public int usRecastTime
        {
            get
            {
                return m_usRecastTime;
            }
            set
            {
                m_usRecastTime = value;
            }
        }

        public void ResetLordSpellRecastTime()
        {
            // Refills the counter to the full time, e.g. 30000 under the default.
            m_usRecastCount = m_usRecastTime;
        }

        public int GetUseLSCount()
        {
            return m_lsUseCount;
        }

        public void AddLSUseCount()
        {
            m_lsUseCount++;
        }

        public int GetLordID()
        {
            return m_lordMaster.id;
        }

        public string GetLordAssetID()
        {
            if (m_lordMaster == null)
            {
                return System.String.Empty;
            }
            return m_lordMaster.model_asset;
        }

        public string GetLordSpellAssetID()
        {
            if (m_lordMaster == null)
            {
                return System.String.Empty;
            }
            return m_lordMaster.lord_spell_asset;
        }

        /// <summary>
        /// True once the deck's lord spell card reports it is no longer enabled.
        /// </summary>
        public bool usUsed { get { return (m_deck.lordSpellCard.IsEnable() == false); } }

        BattleUserData m_battleUserData = null;
        public BattleUserData userData { get { return m_battleUserData; } set { m_battleUserData = value; } }

        /// <summary>
        /// Reads through m_battleUserData, so it needs a player created with userData.
        /// </summary>
        public int ultimateSpell { get { return m_battleUserData.deck.lordSpellId; } }

        bool m_isCanCampAttack;
        public bool isCanCampAttack { get { return m_isCanCampAttack; } }

        int m_continueCount;
        public int continueCount { get { return m_continueCount; } set { m_continueCount = value; } }

        int m_enemyKillCountByMagic;
        public int enemyKillCountByMagic { get { return m_enemyKillCountByMagic; } }
        public void AddUnitKillCountByMagic() { m_enemyKillCountByMagic++; }

        // 互の敵ユニットをどれくらい撃破したかベースで保持
        public int enemyKillCount
        {
            get
            {
                // Flattens both levels and sums the counts, e.g. {10:{5:2,6:1}, 11:{5:1}} gives 4;
                // magic kills in m_enemyKillCountByMagic are not included.
                return m_killedUnits.SelectMany(s => s.Value)
                                    .Sum(p => p.Value);
            }
        }

        /// <summary>
        /// Outer key is the source unit's master id, inner key the killed unit's master id, value
        /// the kill count.
        /// </summary>
        Dictionary<int, Dictionary<int, int>> m_killedUnits = new Dictionary<int, Dictionary<int, int>>();
        public Dictionary<int, Dictionary<int, int>> killedUnits { get { return m_killedUnits; } }

        /// <summary>
        /// E.g. AddUnitKillCount(10, 5) on an empty map adds {10:{5:1}}; a second identical call
        /// makes it {10:{5:2}}.
        /// </summary>
        public void AddUnitKillCount(int ownerUnitMasterId, int unitMasterId)
        {
            Dictionary<int, int> units = null;
            // 敵ユニットに対する発動源のユニットがすでに登録済みか
            if (m_killedUnits.TryGetValue(ownerUnitMasterId, out units))
            {
                int count = 0;
                // 敵ユニットが登録済みか
                if (units.TryGetValue(unitMasterId, out count))
                {
                    units[unitMasterId] = count + 1;
                }
                else
                {
                    // 新規の敵ユニット
                    units.Add(unitMasterId, 1);
                }
            }
            else
            {
                // 新規の発動源のユニット
                m_killedUnits.Add(ownerUnitMasterId, new Dictionary<int, int> { { unitMasterId, 1 } });
            }
        }

        int m_clushFortCount;
        public int clushFortCount { get { return m_clushFortCount; } }
        public void AddFortKillCount() { m_clushFortCount++; }

        int m_clushCampCount;
        public int clushCampCount { get { return m_clushCampCount; } }
        public void AddCampKillCount() { m_clushCampCount++; }

        //使用したカードを、詰み上げていく場
        private List<UsedCardData> usedCardDataList = new List<UsedCardData>();

        //プレイ時に選択するカードの枚数(常に9)
        private const int DECK_LENGTH = 9;

        //使用したカードを、詰み上げていく場
        class UsedCardData
        {
            public int cardId;
            public int count;

            public UsedCardData(int id)
            {
                cardId = id;
                count = 0;
            }

            public void AddCount()
            {
                count++;
            }
        }

        //初期化
        public void InitUsedCardDataArray(UserCardData[] deckCard)
        {
            // Always appends exactly DECK_LENGTH entries, padding short arrays and null slots with
            // card id 0; it appends without clearing the list.
            for (int i = 0; i < DECK_LENGTH; i++)
            {
                if(deckCard.Length <= i)
                {
                    usedCardDataList.Add(new UsedCardData(0));
                }
                else
                {
                    if(deckCard[i] == null)
                    {
                        usedCardDataList.Add(new UsedCardData(0));
                    }
                    else
                    {
                        usedCardDataList.Add(new UsedCardData(deckCard[i].card_id));
                    }
                }
            }
        }

        //カードIDから、該当のデータを探して、+する
        public void AddUsedCard(int cardId)
        {
            // Every entry with a matching id is incremented, so a card listed twice, or id 0 for
            // padded slots, bumps each of those entries.
            foreach (UsedCardData data in usedCardDataList)
            {
                if (data.cardId == cardId)
                {
                    data.AddCount();
                }
            }
        }

        public Int32[] GetUsedCardData()
        {
            // Fixed size of DECK_LENGTH. Unused slots stay 0. If InitUsedCardDataArray
            // ran more than once, entries past the ninth are ignored.
            int[] usedCounts = new int[DECK_LENGTH];

            int i = 0;
            foreach (UsedCardData data in usedCardDataList)
            {
                // Counts come out in the deck order set by InitUsedCardDataArray.
                usedCounts[i] = data.count;
                i++;
                if (i >= DECK_LENGTH)
                    break;
            }

            return usedCounts;
        }

        //陣地へ攻撃してＯＫフラグ
        public void SetOnCanCampAttack()
        {
            // A one-way switch: only the first call sets the "start" bool on CAMP units currently
            // in the pool, and later calls do nothing.
            if (!m_isCanCampAttack)
            {
                foreach (Unit unit in m_unitPool.units)
                {
                    if (unit.unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP)
                    {
                        unit.unitViewInfo.view.animator.SetBool("start", true);
                    }
                }
                m_isCanCampAttack = true;
            }
        }

        // 声発生：嬉しいとき
        public void PlayVoiceHappy()
        {
            if (m_lordMaster == null)
            {
                return;
            }

            // Range(0, 2) on ints yields 0 or 1, so each clip has an even chance; these draws use
            // UnityEngine.Random, not InGameRand.
            string clip = m_lordMaster.happy_voice_1;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                clip = m_lordMaster.happy_voice_2;
            }
            Utility.PlayVoice(clip);
        }

        // 声発生：怒ったとき
        public void PlayVoiceAngly()
        {
            if (m_lordMaster == null)
            {
                return;
            }

            string clip = m_lordMaster.angry_voice_1;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                clip = m_lordMaster.angry_voice_2;
            } 
            Utility.PlayVoice(clip);
        }

        // 声発生：悲しいとき
        public void PlayVoiceSad()
        {
            if (m_lordMaster == null)
            {
                return;
            }

            string clip = m_lordMaster.sad_voice_1;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                clip = m_lordMaster.sad_voice_2;
            }
            Utility.PlayVoice(clip);
        }

        // 声発生：よろしく
        public void PlayVoiceYoroshiku()
        {
            if (m_lordMaster == null)
            {
                return;
            }

            string clip = m_lordMaster.yorosiku_voice_1;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                clip = m_lordMaster.yorosiku_voice_2;
            }
            Utility.PlayVoice(clip);
        }

        // 声発生：ありがとう
        public void PlayVoiceThankYou()
        {
            if (m_lordMaster == null)
            {
                return;
            }

            string clip = m_lordMaster.thank_you_voice_1;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                clip = m_lordMaster.thank_you_voice_2;
            }
            Utility.PlayVoice(clip);
        }

        // 声発生：やるな
        public void PlayVoiceYaruna()
        {
            if (m_lordMaster == null)
            {
                return;
            }

            string clip = m_lordMaster.yaruna_voice_1;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                clip = m_lordMaster.yaruna_voice_2;
            }
            Utility.PlayVoice(clip);
        }

        // 声発生：バトル開始時
        public void PlayStartVoice(int startVoiceId)
        {
            if (m_lordMaster == null)
            {
                return;
            }

            // Ids 1 to 7 choose the matching start voice; any other id, including 0, falls back to
            // voice 1.
            switch (startVoiceId)
            {
                case 1:
                    Utility.PlayVoice(m_lordMaster.battle_start_voice_1);
                    break;
                case 2:
                    Utility.PlayVoice(m_lordMaster.battle_start_voice_2);
                    break;
                case 3:
                    Utility.PlayVoice(m_lordMaster.battle_start_voice_3);
                    break;
                case 4:
                    Utility.PlayVoice(m_lordMaster.battle_start_voice_4);
                    break;
                case 5:
                    Utility.PlayVoice(m_lordMaster.battle_start_voice_5);
                    break;
                case 6:
                    Utility.PlayVoice(m_lordMaster.battle_start_voice_6);
                    break;
                case 7:
                    Utility.PlayVoice(m_lordMaster.battle_start_voice_7);
                    break;
				default:
					Utility.PlayVoice(m_lordMaster.battle_start_voice_1);
					break;
            }
        }

        // 声発生：勝利時
        public void PlayVoiceWin()
        {
            if (m_lordMaster == null)
            {
                return;
            }

            // Same even 0/1 pick as the other two-clip voices.
            int num = UnityEngine.Random.Range(0, 2);
            if (num == 0)
            {
                Utility.PlayVoice(m_lordMaster.battle_win_voice_1);
            }
            else
            {
                Utility.PlayVoice(m_lordMaster.battle_win_voice_2);
            }
        }

        // 声発生：リタイヤ時
        public void PlayVoiceRetire()
        {
            if (m_lordMaster == null)
            {
                return;
            }

            int num = UnityEngine.Random.Range(0, 2);
            if (num == 0)
            {
                Utility.PlayVoice(m_lordMaster.battle_retire_voice_1);
            }
            else
            {
                Utility.PlayVoice(m_lordMaster.battle_retire_voice_2);
            }
        }

        // 声発生：敗北時
        public void PlayVoiceLose()
        {
            if (m_lordMaster == null)
            {
                return;
            }

            int num = UnityEngine.Random.Range(0, 2);
            if (num == 0)
            {
                Utility.PlayVoice(m_lordMaster.battle_lose_voice_1);
            }
            else
            {
                Utility.PlayVoice(m_lordMaster.battle_lose_voice_2);
            }
        }

        // 声発生：引き分け時
        public void PlayVoiceDraw()
        {
            if (m_lordMaster == null)
            {
                return;
            }

            int num = UnityEngine.Random.Range(0, 2);
            if (num == 0)
            {
                Utility.PlayVoice(m_lordMaster.battle_draw_voice_1);
            }
            else
            {
                Utility.PlayVoice(m_lordMaster.battle_draw_voice_2);
            }
        }

        // 声発生：リキャスト完了時
        public void PlayRecastFinishVoice()
        {
            if (m_lordMaster == null)
            {
                return;
            }

            int num = UnityEngine.Random.Range(0, 2);
            if (num == 0)
            {
                Utility.PlayVoice(m_lordMaster.lord_spell_recast_voice_1);
            }
            else
            {
                Utility.PlayVoice(m_lordMaster.lord_spell_recast_voice_2);
            }
        }

        // 声発生：ロードスペル発動時、味方から見たとき
        public void PlayVoiceLordSpellFriend()
        {
            if (m_lordMaster == null)
            {
                return;
            }

            // The friend view plays voice 1 and the enemy view voice 3 of the same lord master.
            Utility.PlayVoice(m_lordMaster.lord_spell_voice_1);
        }

        // 声発生：ロードスペル発動時、敵から見たとき
        public void PlayVoiceLordSpellEnemy()
        {
            if (m_lordMaster == null)
            {
                return;
            }

            Utility.PlayVoice(m_lordMaster.lord_spell_voice_3);
        }

        // ロードアニメーションに関して ////////////////////////////////

        // ロードスペル発動時のロードアニメ
        public void PlayLordAnimUseLS()
        {
            if (m_myLordAnimator == null)
            {
                return;
            }

            // The trigger names must match parameters in the lord's Animator controller.
            m_myLordAnimator.SetTrigger("us");
        }

        // カード発動時のロードアニメ
        public void PlayLordAnimUseCard()
        {
            if (m_myLordAnimator == null)
            {
                return;
            }

            m_myLordAnimator.SetTrigger("smn");
        }

        // 敵マーヴェルが撃破された時のロードアニメ
        public void PlayLordAnimWin()
        {
            if (m_myLordAnimator == null)
            {
                return;
            }

            m_myLordAnimator.SetTrigger("win");
        }

        // 自分のマーヴェルが撃破された時のロードアニメ
        public void PlayLordAnimLose()
        {
            if (m_myLordAnimator == null)
            {
                return;
            }

            m_myLordAnimator.SetTrigger("lose");
        }

        // スタートの時のロードアニメ
        public void PlayLordAnimStart()
        {
            if (m_myLordAnimator == null)
            {
                return;
            }

            m_myLordAnimator.SetTrigger("start");
        }

        public void EnableLordAnimator()
        {
            if (m_myLordAnimator == null)
            {
                return;
            }
            m_myLordAnimator.enabled = true;
        }

        public void SetupCom(InGameController igc)
        {
            // Online fake AI gets only an AI updater. Otherwise the wave record's deck is taken,
            // the wave always runs, and an AI updater is added on top when the record says so.
            if (igc.IsOnlineFakeAI())
            {
                SetupAI(igc);
            }
            else
            {
                int waveId      = igc.questDetailRecord.GetWaveID(igc.waveIndex);
                WavesRecord wr  = MasterDataAccessor.GetWaveRecord(waveId);
                m_deck          = Deck.GetMasterDataDeck(wr);
                // Clears any earlier AI so that one is re-added only when the wave record asks for
                // it; the deck chosen in Create is replaced by the wave's deck.
                m_aiUpdater     = null;
                if (wr.IsAI())
                {
                    SetupAI(igc);
                }
                SetupWave(igc);

            }

        }

        void SetupAI(InGameController igc)
        {
            WavesRecord wr  = igc.GetWaveRecord();
            // A set id of 0 keeps the VERY_WEAK level and lord spell card 0.
            int aiDeckSetId = wr.GetAIDeckSetID();

            AIDifficulty level  = AIDifficulty.VERY_WEAK;
            int lsCardId        = 0;
            if (aiDeckSetId != 0)
            {
                EnemyDecksMasterData masterData = EnemyDecksMasterData.GetMasterFromSetID(aiDeckSetId);
                level       = masterData.GetAILevel();
                lsCardId    = masterData.GetLSCardID();
            }
            m_aiUpdater = PlayerAIUpdater.Create(this, level, lsCardId);
        }

        void SetupWave(InGameController igc)
        {
            // Each call makes a fresh controller, initialised with the quest's enemy base level.
            m_waveController = new WaveController();
            WavesRecord record = igc.GetWaveRecord();

            m_waveController.Initialize(igc, record, connectionType, igc.questDetailRecord.GetEnemyBaseLevel());
        }

        public void UpdatePlayer(InGameController igc)
        {
			// マナボーナスなら2倍
			FFloat32 manaBonusRatio = new FFloat32(1);
			// The ratio is 1 normally and 2 during mana bonus time, and is passed straight to
			// Mana.UpdateMana.
			if ( igc.rule.IsManaBonusTime() )
			{
				manaBonusRatio.FloatValue = 2.0f;
			}

			if( igc.IsEnableManaUpdate() )
			{
            	UpdateMana( manaBonusRatio );
			}
			
			// The deck updates even while mana updating is disabled.
			UpdateDeck( igc );

			
			// Returning here skips only the AI and wave, which run after mana and deck in the same
			// tick.
			if (m_disableControl)
			{
				return;
			}

			// The AI updates before the wave controller within a tick.
			if (m_aiUpdater != null)
            {
                m_aiUpdater.Update(this, igc);
            }

            if (m_waveController != null)
            {
                m_waveController.Update();
            }

        }

        public bool IsFriendTeam() { return (m_teamSide == Board.Side.PLAYER_TEAM); }

        //---------------------
        //	UI 関連更新
        //---------------------
        public void SetupFooterView(ViewManager viewManager, DeckView deckView, LSCardView lsView)
        {
            m_deck.SetupView(viewManager, deckView, lsView);
        }

  

        //---------------------
        //	マナ更新
        //---------------------	
        public void UpdateMana( FFloat32 manaBonusRatio )
        {
			m_mana.UpdateMana( manaBonusRatio );
        }

        //---------------------
        //	カード更新
        //---------------------	
        public void UpdateDeck( InGameController controller )
        {
			// The deck updates before the reservation, both with the same controller and player.
			m_deck.UpdateDeck( controller , this);
            m_useCardReservation.UpdateReservation( controller, this);
        }

        //---------------------
        //	プレイヤー作成
        //---------------------	
        public static Player Create(InGameController igc, ConnectionType connection, ControlType control, Board.Side side, BattleUserData userData)
        {
            // With userData null, used-card tracking, recast time and lord master are not set, so
            // the voice methods stay silent and the asset getters return empty strings.
            Player player = new Player(connection, control, side, userData);
            if(userData != null)
            {
                player.InitUsedCardDataArray(userData.deckCards);
            }

			player.m_mana.ResetMana();
            if (userData != null)
            {
                // The recast time comes from the ultimate spell of the deck's lord.
                UltimateSpellMasterData magicSpellMaster = UltimateSpellMasterData.GetMaster(userData.deck.lordMaster.ultimate_spell_id);
                player.m_usRecastTime = magicSpellMaster.recast_time;
                int lordId = userData.lordId;
                player.SetLordMaster(lordId);
            }
            // Runs for every player, with or without userData.
            player.useCardReservation.Initialize(igc.viewManager.objectPool);

            //------------------------------
            //デッキ
            //------------------------------
            SetupDeck(igc, player, userData);

            //------------------------------
            //デバッグログ追記
            //------------------------------
            if (InGameDebugLog.enable == true)
            {
                if (userData != null)
                { 
                    // Takes the first ServerDataPool entry of the version type for the log line;
                    // the 'as' cast yields null for an entry of another type.
                    CheckMasterVersionData checkMasterVersionData = Scramble.Lib.Api.ServerDataPool.Instance.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.CheckMasterVersionData).GetAtIdx(0) as CheckMasterVersionData;
                    string strDebugLogText = "プレイヤー情報 " + userData.name + " Lv" + userData.level + "\t" + connection + " lordId = " + userData.lordSpellId +" version:"+ checkMasterVersionData.version + "\n";

                    strDebugLogText += "デッキ情報\n";
                    foreach (UserCardData card in userData.deckCards)
                    {
                        UnitRecord record = UnitRecord.Create(card.card_id,card.rarity,card.unitLevel);
                        strDebugLogText += "ID " + card.card_id + " Lv(a)" + card.unitLevel + " Lv(b)" + card.level + "\t";
		                strDebugLogText += record.GetName();
		                strDebugLogText += "\tSPD:" + record.GetMoveSpeed() +"\tATK:" + record.GetAttackPower() +"\tIVAL:" + record.GetAttackInterVal();
		                strDebugLogText += "\tWEIGHT:" + record.GetBodyWeight() +"\tCOLL:" + record.GetCollisionWidth().FloatValue +"," + record.GetCollisionHeight().FloatValue;
		                strDebugLogText += "\tDMGDRY:" + record.GetDamageDelayTime() +"\tDMGRAD" + record.GetDamageRadius().FloatValue +"\tSERCH:" + record.GetSearchRadius().FloatValue;
		                strDebugLogText += "\n";
                    }

                    strDebugLogText += "シャッフル後デッキ\n";
                    foreach (UserCardData card in userData.shuffleCards)
                    {
                        UnitRecord record = UnitRecord.Create(card.card_id, card.rarity, card.unitLevel);
                        strDebugLogText += "ID " + card.card_id + " Lv(a)" + card.unitLevel + " Lv(b)" + card.level + "\t";
                        strDebugLogText += record.GetName();
                        strDebugLogText += "\n";
                    }

					// Records the seed and one drawn value, so two logs can be compared for
					// matching random state.
					strDebugLogText += "乱数シード:" + InGameRand.GetSeed() + "\t";
					strDebugLogText += "乱数チェック:" + InGameRand.RangeInt(1,999999) + "\n\n";
                    
                    InGameDebugLog.PutLog(strDebugLogText);
                    // The same text goes to both the normal log and the replay log.
                    InGameDebugLog.PutReplayLog(strDebugLogText);


                }
            }

            return player;
        }


        /// <summary>
        /// Picks in order: tutorial deck, beginner quest deck (flag true), user deck; without
        /// userData, the wave record's master deck.
        /// </summary>
        private static void SetupDeck(InGameController igc, Player player, BattleUserData userData)
        {
            Deck deck = null;
            if (userData != null)
            {
                if (igc.IsTutorial())
                {
                    deck = Deck.GetTutorialDeck(userData, igc.GetTutorialProgress(), false);
                }
                else if (igc.IsBeginnerQuest())
                {
                    deck = Deck.GetTutorialDeck(userData, igc.GetBeginnerQuestIndex(), true);
                }
                else
                {
                    deck = Deck.GetUserDeck(userData);
                }
            }
            else
            {
                deck = Deck.GetMasterDataDeck(igc.GetWaveRecord());
            }
            player.m_deck = deck;
        }
    }

}
