/*
 * Bundles many master tables into one serializable record, with one array field per table, such as
 * cards, units, items, areas and quests. PrimaryKey is the fixed string "0" and IsMatch accepts
 * every query. So every instance reports the same key, and any search option matches it.
 */
using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
    [Serializable]
    public class MasterData : AbstractData
    {
        // プライマリーキー
        public override string PrimaryKey
        {
            get {
                return "0";
            }
        }

        /// <summary>
        /// Each array holds rows of one table; nothing in this class checks them or links them to
        /// each other.
        /// </summary>
        [SerializeField]
        public CardMasterData[] cards;
        [SerializeField]
        public UnitMasterData[] units;
        [SerializeField]
        public AttackRangeMasterData[] attack_ranges;
        [SerializeField]
        public FlavorTextMasterData[] flavor_texts;
		[SerializeField]
		public UnitAbilityMasterData[] unit_abilities;
		[SerializeField]
		public UnitBuffMasterData[] unit_buffers;
		[SerializeField]
		public CutinMasterData[] cutin_effects;
        [SerializeField]
        public TreasureBoxMasterData[] treasure_boxes;
        [SerializeField]
        public UserExpMasterData[] user_exps;
		[SerializeField]
		public ConstantMasterData[] constants;
        [SerializeField]
        public CardExpTableMasterData[] card_exp_tables;
        [SerializeField]
        public ItemMasterData[] items;
        [SerializeField]
        public AreaMasterAllData[] areas;
        [SerializeField]
        public ChapterMasterAllData[] chapters;
        [SerializeField]
        public QuestMasterAllData[] quests;
        [SerializeField]
        public QuestDetailMasterAllData[] quest_details;
        
        /// <summary>
        /// マスターの検索条件
        /// </summary>
        /// <param name="searchObject">プロパティの名前</param>
        /// <param name="obj">検索するオブジェクト</param>
        /// <returns>true:一致,false:不一致</returns>
        public override bool IsMatch(string searchObject, object obj)
        {
            // Ignores both arguments, so this record matches any option and value.
            return true;
        }
    }
}
