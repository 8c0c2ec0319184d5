/*
 * Gives one interface over three quest detail tables (main, sub and event), selected by a battle
 * mode string fixed at construction. The constructor loads only the table that matches the mode,
 * and falls back to built-in test data when that lookup returns null. As a result, exactly one of
 * the three master fields is set and the other two stay null. Each shared getter repeats the same
 * dispatch (event first, then sub, then main) through IsBattleModeEventQuest and
 * IsBattleModeSubQuest, which read the stored mode.
 */
using UnityEngine;
using Scramble.Game.Master;

namespace Scramble.Stub.MasterAccessor
{
    public class QuestDetailsRecord
    {
        /// <summary>
        /// Only the property that matches the battle mode returns a non-null value. The other two
        /// stay null for the record's lifetime.
        /// </summary>
        public Scramble.Game.Master.QuestDetailMasterData questMaster { get { return m_questMaster; } }
        public Scramble.Game.Master.SubQuestDetailMasterData subQuestMaster { get { return m_subQuestMaster; } }
        public Scramble.Game.Master.EventQuestDetailMasterData eventQuestMaster { get { return m_eventQuestMaster; } }

        private QuestDetailMasterData m_questMaster;
        private SubQuestDetailMasterData m_subQuestMaster;
        private EventQuestDetailMasterData m_eventQuestMaster;
        /// <summary>
        /// Set once in the constructor and compared by exact string match on every getter call.
        /// </summary>
        private string m_battleMode = string.Empty;

        /// <summary>
        /// The mode is stored before the checks, because IsBattleModeEventQuest and
        /// IsBattleModeSubQuest read the field. A mode that matches neither, including an empty or
        /// null string, selects the main quest table.
        /// </summary>
        private QuestDetailsRecord(int recordId, string btlMode)
        {
            m_battleMode = btlMode;
            int bgSoundSetID = 0;
            if( IsBattleModeEventQuest()) {
                m_eventQuestMaster = EventQuestDetailMasterData.GetMaster(recordId);
                if( m_eventQuestMaster == null ) {
                    m_eventQuestMaster = MakeEventQuestTestData();
                }
                bgSoundSetID = m_eventQuestMaster.bg_sound_set_id;
            }
            else if( IsBattleModeSubQuest() ) {
                m_subQuestMaster = SubQuestDetailMasterData.GetMaster( recordId );
                if( m_subQuestMaster == null ) {
                    m_subQuestMaster = MakeSubQuestTestData();
                }
                bgSoundSetID = m_subQuestMaster.bg_sound_set_id;
            }
            else {
                m_questMaster = QuestDetailMasterData.GetMaster(recordId);
                if( m_questMaster == null ) {
                    m_questMaster = MakeQuestTestData();
                }
                bgSoundSetID = m_questMaster.bg_sound_set_id;
            }
        }

        public static QuestDetailsRecord Create(int recordId, string btlMode)
        {
            return new QuestDetailsRecord(recordId, btlMode);
        }

        /// <summary>
        /// Like the other shared getters, this reads the same column from whichever table the mode
        /// selected, so the id is the detail row's id in that table.
        /// </summary>
        public int GetID()
        {
            if( IsBattleModeEventQuest()) {
                return m_eventQuestMaster.id;
            }
            else if( IsBattleModeSubQuest() ) {
                return m_subQuestMaster.id;
            }
            return m_questMaster.id;
        }

        public int GetGameTime()
        {
            if( IsBattleModeEventQuest()) {
                return m_eventQuestMaster.game_time;
            }
            else if( IsBattleModeSubQuest() ) {
                return m_subQuestMaster.game_time;
            }
            return m_questMaster.game_time;
        }

        /// <summary>
        /// Only main-quest records can match. In event and sub modes m_questMaster is never
        /// assigned, so the null guard returns false. Otherwise the result is true only for quest
        /// ids 10037 to 10039.
        /// </summary>
        public bool IsDarkDiana()
        {
            if( m_questMaster == null ) { return false; }

            if( m_questMaster.quest_id == 10037 ||
                m_questMaster.quest_id == 10038 ||
                m_questMaster.quest_id == 10039 ) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same pattern as IsDarkDiana, over quest ids 10022 to 10027 inclusive, and again only for
        /// main-quest records.
        /// </summary>
        public bool IsExtraTracy()
        {
            if( m_questMaster == null ) { return false; }

            if( m_questMaster.quest_id == 10022 ||
                m_questMaster.quest_id == 10023 ||
                m_questMaster.quest_id == 10024 ||
                m_questMaster.quest_id == 10025 ||
                m_questMaster.quest_id == 10026 ||
                m_questMaster.quest_id == 10027) {
                return true;
            }
            return false;
        }

        public int GetManaBonusStartTime()
        {
            if( IsBattleModeEventQuest()) {
                return m_eventQuestMaster.mana_twice_start_time;
            }
            else if( IsBattleModeSubQuest() ) {
                return m_subQuestMaster.mana_twice_start_time;
            }
            return m_questMaster.mana_twice_start_time;
        }

        public int GetEnemyBaseLevel()
        {
            if( IsBattleModeEventQuest()) {
                return m_eventQuestMaster.enemy_level;
            }
            else if( IsBattleModeSubQuest() ) {
                return m_subQuestMaster.enemy_level;
            }
            return m_questMaster.enemy_level;
        }

        public int GetDifficulty()
        {
            if( IsBattleModeEventQuest()) {
                return m_eventQuestMaster.difficulty;
            }
            else if( IsBattleModeSubQuest() ) {
                return m_subQuestMaster.difficulty;
            }
            return m_questMaster.difficulty;
        }

        /// <summary>
        /// The index is forwarded unchanged to the selected table's GetWaveRate. How indexes map to
        /// wave columns, and what happens out of range, is left to that method.
        /// </summary>
        public int GetWaveRate(int waveIndex)
        {
            int waveRate = 0;
            if( IsBattleModeEventQuest()) {
                waveRate = m_eventQuestMaster.GetWaveRate( waveIndex );
            }
            else if( IsBattleModeSubQuest() ) {
                waveRate = m_subQuestMaster.GetWaveRate( waveIndex );
            }
            else {
                waveRate = m_questMaster.GetWaveRate( waveIndex );
            }
            return waveRate;
        }

        /// <summary>
        /// Same dispatch as GetWaveRate, with the index forwarded unchanged to the selected table's
        /// GetWaveID.
        /// </summary>
        public int GetWaveID(int waveIndex)
        {
            int waveID = 0;
            if( IsBattleModeEventQuest()) {
                waveID = m_eventQuestMaster.GetWaveID( waveIndex );
            }
            else if( IsBattleModeSubQuest() ) {
                waveID = m_subQuestMaster.GetWaveID( waveIndex );
            }
            else {
                waveID = m_questMaster.GetWaveID( waveIndex );
            }
            return waveID;
        }

        /// <summary>
        /// The count comes from the selected table's GetWaveCount. For a fallback row, only
        /// wave_id1 is non-zero.
        /// </summary>
        public int GetWaveCount()
        {
            int waveCount = 0;
            if( IsBattleModeEventQuest()) {
                waveCount = m_eventQuestMaster.GetWaveCount();
            }
            else if( IsBattleModeSubQuest() ) {
                waveCount = m_subQuestMaster.GetWaveCount();
            }
            else {
                waveCount = m_questMaster.GetWaveCount();
            }
            return waveCount;
        }

        public int GetBgSoundSetID()
        {
            if( IsBattleModeEventQuest()) {
                return m_eventQuestMaster.bg_sound_set_id;
            }
            else if( IsBattleModeSubQuest() ) {
                return m_subQuestMaster.bg_sound_set_id;
            }

            return m_questMaster.bg_sound_set_id;
        }

        /// <summary>
        /// Fallback main quest row: wave_id1 is 1 and the other nine wave ids are 0, game time is
        /// 45, mana bonus start time 10, enemy level 5 and continuable 1. Every other listed field,
        /// including the ids and the background/sound set id, is 0.
        /// </summary>
        private QuestDetailMasterData MakeQuestTestData()
        {
            return new QuestDetailMasterData()
            {
                bg_sound_set_id = 0,
                boss_card_id = 0,
                clear_ticket_limit = 0,
                consume_stamina = 0,
                continuable = 1,
                difficulty = 0,
                enemy_level = 5,
                game_time = 45,
                id = 0,
                mana_twice_start_time = 10,
                pickup_card_id = 0,
                wave_id1 = 1,
                wave_id2 = 0,
                wave_id3 = 0,
                wave_id4 = 0,
                wave_id5 = 0,
                wave_id6 = 0,
                wave_id7 = 0,
                wave_id8 = 0,
                wave_id9 = 0,
                wave_id10 = 0,
            };
        }

        /// <summary>
        /// Same values as MakeQuestTestData, built as a SubQuestDetailMasterData for the sub quest
        /// branch.
        /// </summary>
        private SubQuestDetailMasterData MakeSubQuestTestData()
        {
            return new SubQuestDetailMasterData()
            {
                bg_sound_set_id = 0,
                boss_card_id = 0,
                clear_ticket_limit = 0,
                consume_stamina = 0,
                continuable = 1,
                difficulty = 0,
                enemy_level = 5,
                game_time = 45,
                id = 0,
                mana_twice_start_time = 10,
                pickup_card_id = 0,
                wave_id1 = 1,
                wave_id2 = 0,
                wave_id3 = 0,
                wave_id4 = 0,
                wave_id5 = 0,
                wave_id6 = 0,
                wave_id7 = 0,
                wave_id8 = 0,
                wave_id9 = 0,
                wave_id10 = 0,
            };
        }

        /// <summary>
        /// Same values again, built as an EventQuestDetailMasterData for the event quest branch.
        /// </summary>
        private EventQuestDetailMasterData MakeEventQuestTestData()
        {
            return new EventQuestDetailMasterData()
            {
                bg_sound_set_id = 0,
                boss_card_id = 0,
                clear_ticket_limit = 0,
                consume_stamina = 0,
                continuable = 1,
                difficulty = 0,
                enemy_level = 5,
                game_time = 45,
                id = 0,
                mana_twice_start_time = 10,
                pickup_card_id = 0,
                wave_id1 = 1,
                wave_id2 = 0,
                wave_id3 = 0,
                wave_id4 = 0,
                wave_id5 = 0,
                wave_id6 = 0,
                wave_id7 = 0,
                wave_id8 = 0,
                wave_id9 = 0,
                wave_id10 = 0,
            };
        }

        /// <summary>
        /// Two mode strings map to the event table. The comparison is exact and case-sensitive, so
        /// a differently cased string falls through to the sub check and then the main table.
        /// </summary>
        public bool IsBattleModeEventQuest()
        {
            return ( m_battleMode == "eventQuest" || m_battleMode == "eventQuestMatch" );
        }

        /// <summary>
        /// Exact, case-sensitive match on the single sub quest mode string. It is only reached when
        /// the event check has already failed.
        /// </summary>
        public bool IsBattleModeSubQuest()
        {
            return ( m_battleMode == "subQuest" );
        }
    }
}
