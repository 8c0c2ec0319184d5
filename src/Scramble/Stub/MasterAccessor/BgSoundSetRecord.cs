/*
 * Wraps a background and sound set row looked up by set id, and exposes its file paths and a few
 * settings through getters. The lookup always runs, regardless of the debug master-data switch. A
 * null result is replaced with test data, so every getter can be called after Create without
 * meeting a null row.
 */
using UnityEngine;

using Scramble.InGame;
using Scramble.Game.Master;

namespace Scramble.Stub.MasterAccessor
{
    public class BgSoundSetRecord
    {
        private BgSoundSetData m_master;

        private BgSoundSetRecord(int setId)
        {
            // Looks up by set id rather than row id, so GetID and GetSetID report two separate
            // columns of the loaded row.
            m_master = BgSoundSetData.GetMasterFromSetID(setId);
            if (m_master == null)
            {
                m_master = MakeTestMasterData();
            }
        }

        public static BgSoundSetRecord Create(int setId)
        {
            return new BgSoundSetRecord(setId);
        }

        public int GetID()
        {
            return m_master.id;
        }

        public int GetSetID()
        {
            return m_master.set_id;
        }

        public string GetStageID()
        {
            return m_master.bg_file_path;
        }

        public string GetBgmID()
        {
            return m_master.sound_file_path;
        }

        public string GetManaBonusBgmID()
        {
            return m_master.mana_sound_file_path;
        }

        public string GetBossBgmID()
        {
            return m_master.boss_sound_file_path;
        }

        public string GetWinBgmID()
        {
            return m_master.win_sound_file_path;
        }

        public int GetStartLordVoiceId()
        {
            return m_master.start_lord_voice_id;
        }

        public int GetDaylightNo()
        {
            return m_master.daylight_type;
        }

        /// <summary>
        /// Returns NORMAL without reading the wrapped row.
        /// </summary>
        public BgSoundSetData.StageType GetStageType()
        {
            return BgSoundSetData.StageType.NORMAL;
        }

        /// <summary>
        /// Fallback row with id and set id 0 and every path set to an empty string rather than
        /// null. Fields not listed, such as the voice id and daylight type, keep their defaults.
        /// </summary>
        private BgSoundSetData MakeTestMasterData()
        {
            return new BgSoundSetData()
            {
                id = 0,
                set_id = 0,
                bg_file_path = string.Empty,
                mana_sound_file_path = string.Empty,
                boss_sound_file_path = string.Empty,
                win_sound_file_path = string.Empty,
                sound_file_path = string.Empty,
            };
        }
    }
}
