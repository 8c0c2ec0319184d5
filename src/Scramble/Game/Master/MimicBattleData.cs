/*
 * Declares three serializable records for mimic battles. MimicBattleDataRecruit and
 * GuildMimicBattleData each carry a BattleGetData along with identifiers. Both report the fixed
 * key "0" and accept every search, and the guild variant is built through a constructor.
 * MimicBattleDataBase is a flat set of event schedule and battle setting fields, and its IsMatch
 * also accepts every query.
 */
using System;
using Scramble.Lib.Api;

namespace Scramble.Game.Master {
    [Serializable]
    public class MimicBattleDataRecruit : AbstractData
    {
        public int battleID;
        public BattleGetData battle;

        // プライマリーキー
        public override string PrimaryKey {
            get
            {
                return "0";
            }
        }
        
        /// <summary>
        /// マスターの検索条件
        /// </summary>
        /// <param name="searchObject">プロパティの名前</param>
        /// <param name="obj">検索するオブジェクト</param>
        /// <returns>true:一致,false:不一致</returns>
        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }
    
    [Serializable]
    public class GuildMimicBattleData : AbstractData
    {
        public BattleGetData battle;
        public int guild_mimic_battle_id;
        public string room_id;
        public int chat_id;

        /// <summary>
        /// Sets the battle, guild battle id and room id. chat_id is not set here, so it stays 0
        /// until assigned.
        /// </summary>
        public GuildMimicBattleData(BattleGetData pBattle, int pGuild_mimic_battle_id, string pRoomID)
        {
            battle = pBattle;
            guild_mimic_battle_id = pGuild_mimic_battle_id;
            room_id = pRoomID;
        }

        public override string PrimaryKey {
            get
            {
                return "0";
            }
        }

        /// <summary>
        /// Ignores its arguments, so any search matches this record.
        /// </summary>
        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }

    }

    [Serializable]
    public class MimicBattleDataBase : AbstractData
    {
        /// <summary>
        /// Unity serializes public fields of a [Serializable] class without SerializeField, so
        /// these fields take part in serialization like the marked fields elsewhere.
        /// </summary>
        public int id;
        public int event_id;
        public int event_type;
        public string name;
        public string description;
        public string image_url;
        public int wday;
        public int user_group;
        public int opend_time;
        public int closed_time;
        public int display_index;
        public int game_time;
        public int sudden_death_time;
        public int mana_twice_start_time;
        public int battle_field_id;
        public int bg_sound_sed_it;

        // プライマリーキー
        public override string PrimaryKey {
            get
            {
                return "id";
            }
        }
        
        /// <summary>
        /// マスターの検索条件
        /// </summary>
        /// <param name="searchObject">プロパティの名前</param>
        /// <param name="obj">検索するオブジェクト</param>
        /// <returns>true:一致,false:不一致</returns>
        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }
}
