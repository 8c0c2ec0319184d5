/*
 * Wraps one enemy appearance row: its group, boss flag, appearance condition with three
 * parameters, and the first appearance time, interval, rate and position. The constructor always
 * looks the row up, regardless of the debug master-data switch. It replaces a null result with
 * test data chosen by the requested id, so the getters never see a null row.
 */
using UnityEngine;

using Scramble.InGame;
using Scramble.Game.Master;

namespace Scramble.Stub.MasterAccessor
{
    public class EnemiesRecord
    {
        private EnemiesMasterData m_master;

        private EnemiesRecord(int recordId)
        {
            m_master = EnemiesMasterData.GetMaster(recordId);
            if (m_master == null)
            {
                m_master = MakeTestData(recordId);
            }
        }

        public static EnemiesRecord Create(int recordId)
        {
            return new EnemiesRecord(recordId);
        }

        public int GetID()
        {
            return m_master.id;
        }

        public int GetBelongGroupID()
        {
            return m_master.belong_group_id;
        }

        /// <summary>
        /// Only a flag value of exactly 1 counts as a boss, so values such as 2 or -1 return false.
        /// </summary>
        public bool IsBoss()
        {
            return m_master.boss_flag == 1;
        }

        public int GetAppearConditions()
        {
            return m_master.apper_condition;
        }

        public int GetConditionParam1()
        {
            return m_master.condition_parameter1;
        }

        public int GetConditionParam2()
        {
            return m_master.condition_parameter2;
        }

        public int GetConditionParam3()
        {
            return m_master.condition_parameter3;
        }

        public int GetFirstAppearTime()
        {
            return m_master.first_apper_time;
        }

        public int GetAppearInterval()
        {
            return m_master.apper_interval;
        }

        public int GetAppearRate()
        {
            return m_master.apper_rate;
        }

        /// <summary>
        /// The stored integer is cast to AppearPos without a range check, so an undefined number
        /// passes through unchanged.
        /// </summary>
        public  EnemiesMasterData.AppearPos GetAppearPos()
        {
            return (EnemiesMasterData.AppearPos)m_master.apper_position;
        }


        /// <summary>
        /// Ids 901, 902 and 903 get preset rows that differ only in interval and position. Each has
        /// condition 0, rate 100, group 0, boss flag 0 and first appearance time 100. Any other id
        /// gets a row with interval 15000, position 0, rate 80 and first appearance time 3000. Only
        /// this last branch assigns id explicitly, setting it to 0. For example, an unknown id 42
        /// yields GetID 0, GetAppearRate 80 and IsBoss false.
        /// </summary>
        private EnemiesMasterData MakeTestData(int id)
        {
            EnemiesMasterData data = new EnemiesMasterData();
            if (id == 901)
            {
                data.apper_condition = 0;
                data.apper_interval = 40000;
                data.apper_position = 20;
                data.apper_rate = 100;
                data.belong_group_id = 0;
                data.boss_flag = 0;
                data.condition_parameter1 = 0;
                data.condition_parameter2 = 0;
                data.condition_parameter3 = 0;
                data.first_apper_time = 100;
            }
            else if (id == 902)
            {
                data.apper_condition = 0;
                data.apper_interval = 25000;
                data.apper_position = 17;
                data.apper_rate = 100;
                data.belong_group_id = 0;
                data.boss_flag = 0;
                data.condition_parameter1 = 0;
                data.condition_parameter2 = 0;
                data.condition_parameter3 = 0;
                data.first_apper_time = 100;
            }
            else if (id == 903)
            {
                data.apper_condition = 0;
                data.apper_interval = 15000;
                data.apper_position = 14;
                data.apper_rate = 100;
                data.belong_group_id = 0;
                data.boss_flag = 0;
                data.condition_parameter1 = 0;
                data.condition_parameter2 = 0;
                data.condition_parameter3 = 0;
                data.first_apper_time = 100;
            }
            else
            {
                data.apper_condition = 0;
                data.apper_interval = 15000;
                data.apper_position = 0;
                data.apper_rate = 80;
                data.belong_group_id = 0;
                data.boss_flag = 0;
                data.condition_parameter1 = 0;
                data.condition_parameter2 = 0;
                data.condition_parameter3 = 0;
                data.first_apper_time = 3000;
                data.id = 0;
            }

            return data;
        }
    }
}
