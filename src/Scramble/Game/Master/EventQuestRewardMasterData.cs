/*
 * Holds one event quest's reward row as sent by the server and turns its numeric ids into related
 * master records on demand. Ids for first-clear rewards, treasure boxes and missions are looked up
 * through ServerDataPool. An id of 0 marks an empty slot and yields null. Each singular property
 * resolves one slot. The Get...List methods gather slots 1 to 3, plus campaign boxes where
 * flagged, into arrays built on the first call and kept per instance. Reward and mission lookups
 * share static pool lists across all instances, fetched on first use.
 */
namespace Scramble.Game.Master
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Scramble.Lib.Api;

    [Serializable]
    public class EventQuestRewardMasterData : AbstractData
    {
        [SerializeField]
        public int id;
        [SerializeField]
        public string name;
        [SerializeField]
        public int exp;
        [SerializeField]
        public int gold;
        [SerializeField]
        public int event_point;
        [SerializeField]
        public int first_reward_id1;
        [SerializeField]
        public int first_reward_id2;
        [SerializeField]
        public int first_reward_id3;
        [SerializeField]
        public int treasure_box_id1;
        [SerializeField]
        public int treasure_box_ratio1;
        [SerializeField]
        public int treasure_box_cost1;
        [SerializeField]
        public int treasure_box_id2;
        [SerializeField]
        public int treasure_box_ratio2;
        [SerializeField]
        public int treasure_box_cost2;
        [SerializeField]
        public int treasure_box_id3;
        [SerializeField]
        public int treasure_box_ratio3;
        [SerializeField]
        public int treasure_box_cost3;
        [SerializeField]
        public int mission_id1;
        [SerializeField]
        public int mission_reward_id1;
        [SerializeField]
        public int mission_id2;
        [SerializeField]
        public int mission_reward_id2;
        [SerializeField]
        public int mission_id3;
        [SerializeField]
        public int mission_reward_id3;
        [SerializeField]
        public int mission_reward_id_full;
        [SerializeField]
        public bool is_campaign;
        [SerializeField]
        public int[] campaign_ids;
        [SerializeField]
        public CampaignData.CardCampaignData[] campaign_cards;
        [SerializeField]
        public bool is_treasure_box_campaign;
        [SerializeField]
        public CampaignData.TreasureBoxCampaignData[] campaign_treasure_boxes;
        [SerializeField]
        public bool is_crush_fort_campaign;
        [SerializeField]
        public CrushFortBonusData[] crush_fort_bonuses;

        /// <summary>
        /// Per-instance caches for the Get...List methods. Each is filled on the first call and
        /// never rebuilt, so changes to the id fields after that call do not show up in the cached
        /// arrays.
        /// </summary>
        EventMissionMasterData[] m_missionListCache = null;
        /// <summary>
        /// Static, so the mission list is fetched from the pool once and then shared by every
        /// instance of this class.
        /// </summary>
        static MultiDataList m_missionDataListCache = null;

        RewardMasterData[] m_missionRewardListCache = null;
        RewardMasterData[] m_firstRewardListCache = null;
        /// <summary>
        /// Also static and shared by all instances; it is set on the first _GetReward call with a
        /// non-zero id.
        /// </summary>
        static MultiDataList m_rewardDataListCache = null;

        TreasureBoxMasterData[] m_treasureBoxListCache = null;

        /// <summary>
        /// Hold the fixed and drawn treasure rows of boxes 1 to 3, flattened into one array each by
        /// GetComfirmTreasureList and GetRandomTreasureList.
        /// </summary>
        TreasureMasterData[] m_confirmTreasureListCache = null;
        TreasureMasterData[] m_randomTreasureListCache = null;

        /// <summary>
        /// 最初のクリア報酬1のデータ
        /// </summary>
        public RewardMasterData first_reward_1
        {
            get
            {
                // Resolves through _GetReward on every read with no per-property cache, so each
                // access runs a pool search.
                return _GetReward(this.first_reward_id1);
            }
        }

        /// <summary>
        /// 最初のクリア報酬2のデータ
        /// </summary>
        public RewardMasterData first_reward_2
        {
            get
            {
                return _GetReward(this.first_reward_id2);
            }
        }

        /// <summary>
        /// 最初のクリア報酬3のデータ
        /// </summary>
        public RewardMasterData first_reward_3
        {
            get
            {
                return _GetReward(this.first_reward_id3);
            }
        }

        /// <summary>
        /// 報酬BOX1のデータ
        /// </summary>
        public TreasureBoxMasterData treasure_box_1
        {
            get
            {
                return _GetTreasureBox(this.treasure_box_id1);
            }
        }

        /// <summary>
        /// 報酬BOX1の報酬確定データ
        /// </summary>
        public TreasureMasterData[] confirm_treasure_box_1
        {
            get
            {
                // The confirm and random lists of a box are two disjoint parts of the same
                // treasure rows, split on is_fixed.
                return _GetConfirmTreasures(treasure_box_id1);

            }
        }

        /// <summary>
        /// 報酬BOX1の報酬抽選データ
        /// </summary>
        public TreasureMasterData[] random_treasure_box_1
        {
            get
            {
                return _GetRandomTreasures(this.treasure_box_id1);
            }
        }

        /// <summary>
        /// 報酬BOX2のデータ
        /// </summary>
        public TreasureBoxMasterData treasure_box_2
        {
            get
            {
                return _GetTreasureBox(this.treasure_box_id2);
            }
        }

        /// <summary>
        /// 報酬BOX2の報酬確定データ
        /// </summary>
        public TreasureMasterData[] confirm_treasure_box_2
        {
            get
            {
                return _GetConfirmTreasures(treasure_box_id2);
            }
        }

        /// <summary>
        /// 報酬BOX2の報酬抽選データ
        /// </summary>
        public TreasureMasterData[] random_treasure_box_2
        {
            get
            {
                return _GetRandomTreasures(this.treasure_box_id2);
            }
        }

        /// <summary>
        /// 報酬BOX3のデータ
        /// </summary>
        public TreasureBoxMasterData treasure_box_3
        {
            get
            {
                return _GetTreasureBox(this.treasure_box_id3);
            }
        }

        /// <summary>
        /// 報酬BOX3の報酬確定データ
        /// </summary>
        public TreasureMasterData[] confirm_treasure_box_3
        {
            get
            {
                return _GetConfirmTreasures(treasure_box_id3);
            }
        }

        /// <summary>
        /// 報酬BOX3の報酬抽選データ
        /// </summary>
        public TreasureMasterData[] random_treasure_box_3
        {
            get
            {
                return _GetRandomTreasures(this.treasure_box_id3);
            }
        }

        /// <summary>
        /// ミッション1のミッションデータ
        /// </summary>
        public EventMissionMasterData mission_1
        {
            get
            {
                return _GetMission(this.mission_id1);
            }
        }

        /// <summary>
        /// ミッション1の報酬データ
        /// </summary>
        public RewardMasterData mission_reward_1
        {
            get
            {
                return _GetReward(this.mission_reward_id1);
            }
        }

        /// <summary>
        /// ミッション2のミッションデータ
        /// </summary>
        public EventMissionMasterData mission_2
        {
            get
            {
                return _GetMission(this.mission_id2);
            }
        }

        /// <summary>
        /// ミッション2の報酬データ
        /// </summary>
        public RewardMasterData mission_reward_2
        {
            get
            {
                return _GetReward(this.mission_reward_id2);
            }
        }

        /// <summary>
        /// ミッション3のミッションデータ
        /// </summary>
        public EventMissionMasterData mission_3
        {
            get
            {
                return _GetMission(this.mission_id3);
            }
        }

        /// <summary>
        /// ミッション3の報酬データ
        /// </summary>
        public RewardMasterData mission_reward_3
        {
            get
            {
                return _GetReward(this.mission_reward_id3);
            }
        }

        /// <summary>
        /// クリア報酬のデータ
        /// </summary>
        public RewardMasterData mission_reward_full
        {
            get
            {
                return _GetReward(this.mission_reward_id_full);
            }
        }

        /// <summary>
        /// キャンペーンカードのID一覧
        /// </summary>
        [SerializeField]
        public int[] campaign_card_ids
        {
            get
            {
                // Flattens the card ids of every campaign card entry and removes duplicates, e.g.
                // entries [1,2] and [2,3] give [1,2,3]. With no entries the result is an empty
                // array, not null.
                var card_id_list = new List<int>();
                if (campaign_cards != null && campaign_cards.Length > 0)
                {
                    foreach (var cards in campaign_cards)
                    {
                        card_id_list.AddRange(cards.campaign_card_ids);
                    }
                }
                return card_id_list.Distinct().ToArray();
            }
        }

        /// <summary>
        /// キャンペーン宝箱
        /// </summary>
        public TreasureBoxMasterData[] campaign_treasure_box_datas
        {
            get
            {
                // One element per campaign entry, in entry order. An entry whose treasure_box_id
                // is 0 adds a null element, because _GetTreasureBox returns null for it.
                var treasure_box_data_list = new List<TreasureBoxMasterData>();
                if (campaign_treasure_boxes != null && campaign_treasure_boxes.Length > 0)
                {
                    foreach (var treasure_box in campaign_treasure_boxes)
                    {
                        treasure_box_data_list.Add(_GetTreasureBox(treasure_box.treasure_box_id));
                    }
                }
                return treasure_box_data_list.ToArray();
            }
        }

        /// <summary>
        /// 城攻め報酬
        /// </summary>
        public int[] crush_fort_reward_ids
        {
            get
            {
                // Hands the raw bonus array, which may be null, to
                // CrushFortBonusData.GetRewardIds.
                return CrushFortBonusData.GetRewardIds(this.crush_fort_bonuses);
            }
        }

        /// <summary>
        /// IDからデータを取得
        /// </summary>
        public static EventQuestRewardMasterData GetWithId(int id)
        {
            var pool = ServerDataPool.Instance;
            // Looks up the pool's event quest reward list by the id's string form, which matches
            // PrimaryKey. The as cast yields null if the found record is of another type.
            var data = pool.GetList (ServerDataPool.eDataType.EventQuestRewardMasterData).Search(id.ToString()) as EventQuestRewardMasterData;
            return data;
        }

        public override string PrimaryKey
        {
            get
            {
                return this.id.ToString();
            }
        }

        public override bool IsMatch( string searchObject, object obj )
        {
            switch ( searchObject )
            {
                case "id":
                {
                    // The search value must already be a string, e.g. "42" for id 42, because it
                    // is compared with PrimaryKey rather than with the int field. Any other search
                    // name returns false.
                    return (string)obj == this.PrimaryKey;
                }
            }
            return false;
        }

        public int[] treasure_box_campaign_ids
        {
            get
            {
                // Returns null, not an empty array, when no campaign ids are set.
                if(this.campaign_ids == null || this.campaign_ids.Length == 0)
                {
                    return null;
                }

                var list = new List<CampaignData>();

                foreach (var id in this.campaign_ids)
                {
                    // Each campaign is looked up again on every read of this property; nothing
                    // here is cached.
                    var data = CampaignData.GetWithId(id);
                    list.Add(data);
                }

                // Drops campaigns of the CrushFortBonus type and returns the ids of the rest. For
                // example, campaign_ids [10, 11] where 11 is a crush fort bonus gives [10].
                var ret = list
                .Where(item => !(item.campaign_type_enum == CampaignData.eCampaignType.CrushFortBonus))
                .Select(item => item.id).ToArray();

                return ret;
            }

        }

        /// <summary>
        /// ミッションIDの一覧を取得
        /// </summary>
        /// <returns>ミッションIDの配列（ミッション1,2,3）</returns>
        public int[] GetMissionIds()
        {
            // Always three entries in slot order, with 0 for an empty slot, unlike the list
            // methods that skip empty slots.
            var ret = new int[]
            {
                this.mission_id1,
                this.mission_id2,
                this.mission_id3,
            };

            return ret;
        }

        /// <summary>
        /// ミッションの一覧を取得
        /// </summary>
        /// <returns>ミッションデータの配列（ミッション1,2,3）</returns>
        public EventMissionMasterData[] GetMissionList()
        {
            if (this.m_missionListCache == null)
            {
                // Keeps null elements for empty slots, so index i still matches mission i+1. The
                // array is built once per instance.
                this.m_missionListCache = new[] {
                this.mission_1,
                this.mission_2,
                this.mission_3,
                };
            }

            return this.m_missionListCache;
        }

        EventMissionMasterData _GetMission(int mission_id)
        {
            // 0 marks an unused slot, so no pool access happens.
            if (mission_id == 0)
            {
                return null;
            }
            var pool = ServerDataPool.Instance;
            if(m_missionDataListCache == null)
            {
                // Stored in the static field, so every later call from any instance reuses this
                // list.
                m_missionDataListCache = pool.GetList(ServerDataPool.eDataType.EventMissionMasterData) as MultiDataList;
            }

            return m_missionDataListCache.Search(mission_id.ToString()) as EventMissionMasterData;
        }

        /// <summary>
        /// ミッションの報酬一覧を取得
        /// </summary>
        /// <returns>ミッションの報酬一覧（ミッション1,2,3）</returns>
        public RewardMasterData[] GetMissionRewardList()
        {
            if (m_missionRewardListCache == null)
            {
                // As in the mission list, null entries are kept so the index matches the mission
                // slot.
                m_missionRewardListCache = new[] {
                this.mission_reward_1,
                this.mission_reward_2,
                this.mission_reward_3,
                }
                ;
            }

            return m_missionRewardListCache;
        }

        /// <summary>
        /// 初クリア報酬の報酬一覧を取得
        /// </summary>
        /// <returns>初クリア報酬1,2,3</returns>
        public RewardMasterData[] GetFirstRewardList()
        {
            // Unlike the mission lists, empty first-clear slots are skipped. The array may hold 0
            // to 3 entries, and an index no longer matches the slot number.
            if (m_firstRewardListCache == null) {
                var list = new List<RewardMasterData>();
                // The null check and the Add each read first_reward_N, and each read runs its own
                // pool search.
                if (this.first_reward_1 != null)
                {
                    list.Add(this.first_reward_1);
                }
                if (this.first_reward_2 != null)
                {
                    list.Add(this.first_reward_2);
                }
                if (this.first_reward_3 != null)
                {
                    list.Add(this.first_reward_3);
                }
                m_firstRewardListCache = list.ToArray();
            }

            return m_firstRewardListCache;
        }

        RewardMasterData _GetReward(int reward_id)
        {
            if (reward_id == 0)
            {
                return null;
            }
            var pool = ServerDataPool.Instance;
            if (m_rewardDataListCache == null)
            {
                m_rewardDataListCache = pool.GetList(ServerDataPool.eDataType.RewardMasterData) as MultiDataList;
            }

            return m_rewardDataListCache.Search(reward_id.ToString()) as RewardMasterData;
        }
        /// <summary>
        /// 宝箱報酬のデータ一覧を取得
        /// </summary>
        /// <returns>宝箱報酬（報酬BOX1,2,3）</returns>
        public TreasureBoxMasterData[] GetTreasureBoxList()
        {
            if (m_treasureBoxListCache == null)
            {
                var list = new List<TreasureBoxMasterData>(); 
                // Boxes with id 0 are skipped, so positions close up, e.g. box ids 5, 0, 7 give
                // [box5, box7].
                if (this.treasure_box_1 != null)
                {
                    list.Add(this.treasure_box_1);
                }
                if (this.treasure_box_2 != null)
                {
                    list.Add(this.treasure_box_2);
                }
                if (this.treasure_box_3 != null)
                {
                    list.Add(this.treasure_box_3);
                }

                // Campaign boxes are appended after the regular ones and can include null
                // elements; see campaign_treasure_box_datas.
                if(this.is_treasure_box_campaign)
                {
                    list.AddRange(campaign_treasure_box_datas);
                }

                m_treasureBoxListCache = list.ToArray();
            }

            return m_treasureBoxListCache;
        }

        TreasureBoxMasterData _GetTreasureBox(int treasure_box_id)
        {
            if (treasure_box_id == 0)
            {
                return null;
            }

            // Unlike missions and rewards, boxes go through TreasureBoxMasterData.GetWithId, with
            // no static list cache in this class.
            var data = TreasureBoxMasterData.GetWithId(treasure_box_id);

            return data;
        }

        /// <summary>
        /// 宝箱の報酬確定データを取得
        /// </summary>
        /// <returns>宝箱の報酬確定データ(宝箱1,2,3)</returns>
        public TreasureMasterData[] GetComfirmTreasureList()
        {
            if (m_confirmTreasureListCache == null)
            {
                var list = new List<TreasureMasterData>();
                // The null check and the AddRange each read the property, and each read searches
                // the treasure list again.
                if (this.confirm_treasure_box_1 != null)
                {
                    list.AddRange(this.confirm_treasure_box_1);
                }
                if (this.confirm_treasure_box_2 != null)
                {
                    list.AddRange(this.confirm_treasure_box_2);
                }
                if (this.confirm_treasure_box_3 != null)
                {
                    list.AddRange(this.confirm_treasure_box_3);
                }
                m_confirmTreasureListCache = list.ToArray();
            }

            return m_confirmTreasureListCache;
        }

        TreasureMasterData[] _GetConfirmTreasures(int treasure_box_id)
        {
            if(treasure_box_id == 0)
            {
                return null;
            }
            var pool = ServerDataPool.Instance;
            
            var list = pool.GetList(ServerDataPool.eDataType.TreasureMasterData) as TreasureMasterList;

            // Collects every treasure row whose treasure_box_id equals the given box id; the rows
            // are then split on is_fixed.
            var datas = list.SearchAll("treasure_box_id", treasure_box_id) as TreasureMasterData[];

            // Keeps only the rows flagged is_fixed; _GetRandomTreasures keeps the rest.
            var reward_list = datas.Where(item => item.is_fixed).ToArray();

            return reward_list;
        }

        /// <summary>
        /// 宝箱の報酬抽選データを取得
        /// </summary>
        /// <returns>宝箱の報酬抽選データ(宝箱1,2,3)</returns>
        public TreasureMasterData[] GetRandomTreasureList()
        {
            if (m_randomTreasureListCache == null)
            {
                var list = new List<TreasureMasterData>();
                if (this.random_treasure_box_1 != null)
                {
                    list.AddRange(this.random_treasure_box_1);
                }
                if (this.random_treasure_box_2 != null)
                {
                    list.AddRange(this.random_treasure_box_2);
                }
                if (this.random_treasure_box_3 != null)
                {
                    list.AddRange(this.random_treasure_box_3);
                }
                m_randomTreasureListCache = list.ToArray();
            }

            return m_randomTreasureListCache;
        }

        TreasureMasterData[] _GetRandomTreasures(int treasure_box_id)
        {
            if (treasure_box_id == 0)
            {
                return null;
            }
            var pool = ServerDataPool.Instance;

            var list = pool.GetList(ServerDataPool.eDataType.TreasureMasterData) as TreasureMasterList;

            var datas = list.SearchAll("treasure_box_id", treasure_box_id) as TreasureMasterData[];

            // The complement of _GetConfirmTreasures: rows with is_fixed false. Each row of a box
            // therefore lands in exactly one of the two lists.
            var reward_list = datas.Where(item => !(item.is_fixed)).ToArray();

            return reward_list;
        }

        /// <summary>
        /// 宝箱の交換価値を取得
        /// </summary>
        /// <returns>宝箱の交換価値(宝箱1,2,3とキャンペーン宝箱)</returns>
        public int[] GetCampaignCost()
        {
            var list = new List<int>();
            // Regular box costs are filtered on the cost being non-zero, not on the box id.
            // Positions here line up with GetTreasureBoxList only when every present box has a
            // non-zero cost. Example: costs 100, 0, 300 plus one campaign box costing 50 give
            // [100, 300, 50].
            if (this.treasure_box_cost1 != 0)
            {
                list.Add(this.treasure_box_cost1);
            }
            if (this.treasure_box_cost2 != 0)
            {
                list.Add(this.treasure_box_cost2);
            }
            if (this.treasure_box_cost3 != 0)
            {
                list.Add(this.treasure_box_cost3);
            }

            if(this.is_treasure_box_campaign)
            {
                // Campaign box costs are appended in entry order without filtering, so a zero cost
                // is kept.
                foreach (var treasure_box in this.campaign_treasure_boxes)
                {
                    list.Add(treasure_box.treasure_box_cost);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// IDに対応した交換報酬の確率を取得
        /// </summary>
        /// <returns>交換報酬の確率(0~10000)</returns>
        public int GetCampaignTreasureBoxRatio(int id)
        {
            // Returns 0 when there are no campaign boxes and also when no entry has the given box
            // id. A 0 result cannot be told apart from a real ratio of 0.
            if(campaign_treasure_boxes == null)
            {
                return 0;
            }
            // If several entries share the box id, the first one wins. Per the doc comment, the
            // ratio lies between 0 and 10000.
            var treasure_box_campaign = campaign_treasure_boxes.FirstOrDefault(x => x.treasure_box_id == id);
            if(treasure_box_campaign == null)
            {
                return 0;
            }

            return treasure_box_campaign.treasure_box_ratio;
        }
    }
}
