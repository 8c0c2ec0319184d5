/*
 * Holds the whole master-data payload, one array per master table, plus a private settings block
 * that the server uses to pass options to the client. Under Unity serialization each field name is
 * also the JSON key, so a renamed field no longer matches its key and is left unfilled. Execute
 * runs the base response handling and then applies each settings entry. Restore replays this same
 * path from a locally saved copy, so cached master data and a fresh download end up in the same
 * state.
 */
using UnityEngine;
using System;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    /// <summary>
    /// Deserialized as a single object, so every table arrives together in one response.
    /// </summary>
    [Serializable]
    public class MasterResponse : AbstractApiResponse
    {
        /// <summary>
        /// Each array is one master table keyed by this exact field name; keep the name identical
        /// to the server key when adding or changing tables.
        /// </summary>
        [SerializeField] public CardMasterData[] cards;
        [SerializeField] public UnitMasterData[] units;
        [SerializeField] public AttackRangeMasterData[] attack_ranges;
        [SerializeField] public FlavorTextMasterData[] flavor_texts;
        [SerializeField] public BattleMasterData[] battles;
        [SerializeField] public UnitAbilityMasterData[] unit_abilities;
        [SerializeField] public UnitBuffMasterData[] unit_buffers;
        [SerializeField] public CutinMasterData[] cutin_effects;
        [SerializeField] public TreasureBoxMasterData[] treasure_boxes;
        [SerializeField] public UserExpMasterData[] user_exps;
        [SerializeField] public ConstantMasterData[] constants;
        [SerializeField] public RoleTextMasterData[] role_texts;
        [SerializeField] public WavesMasterData[] waves;
        [SerializeField] public EnemiesMasterData[] enemies;
        [SerializeField] public EnemyDecksMasterData[] enemy_decks;
        [SerializeField] public BgSoundSetData[] bg_sound_sets;
        [SerializeField] public BattleFieldData[] battle_fields;
        [SerializeField] public BossDisplayMasterData[] boss_displays;
        [SerializeField] public TrophyMasterData[] trophies;
        [SerializeField] public CardCompositeTablesMasterData[] card_composite_tables;
        [SerializeField] public CardLimitbreakTablesMasterData[] card_limitbreak_tables;
        [SerializeField] public ItemMasterData[] items;
        [SerializeField] public RewardMasterData[] rewards;
        [SerializeField] public TreasureMasterData[] treasures;
        [SerializeField] public AreaMasterAllData[] areas;
        [SerializeField] public ChapterMasterAllData[] chapters;
        [SerializeField] public QuestMasterAllData[] quests;
        [SerializeField] public QuestDetailMasterAllData[] quest_details;
        [SerializeField] public MatchingRankMasterData[] matching_rank_tables;
        [SerializeField] public MatchingRankBalanceData[] matching_rank_balance_tables;
        [SerializeField] public BattleRuleMasterData[] battle_rules;
        [SerializeField] public BattleRewardData[] battle_rewards;
        [SerializeField] public TipsMasterData[] tips;
        [SerializeField] public UltimateSpellMasterData[] ultimate_spells;
        [SerializeField] public CardCompositeAbilityRateMasterData[] card_composite_ability_rates;
        [SerializeField] public LordMasterData[] lords;
        [SerializeField] public UserMaterialData[] user_materials;
        [SerializeField] public GuildRoleData[] guild_roles;
        [SerializeField] public GuildLocationData[] guild_locations;
        [SerializeField] public UnitCardParameterData[] unit_details;
        [SerializeField] public LoginBonusMasterData[] login_bonuses;
        [SerializeField] public LoginBonusRewardTableMasterData[] login_bonus_tables;
        [SerializeField] public SingleAbilityMasterData[] single_abilities;
        [SerializeField] public SingleAbilityMaterialsMasterData[] single_ability_materials;
        [SerializeField] public SingleAbilityLevelTablesMasterData[] single_ability_level_tables;
        [SerializeField] public ArenaRankData[] arena_ranks;
        [SerializeField] public ArenaMatchingRangeData[] arena_matching_ranges;
        [SerializeField] public ArenaRankRewardData[] arena_rank_reward_tables;
        [SerializeField] public BingoMissionsData[] bingo_missions;
        [SerializeField] public BingoFramesData[] bingo_frames;
        [SerializeField] public TitleMasterData[] titles;
        [SerializeField] public IconMasterData[] icons;
        [SerializeField] public CardDonationMasterData[] card_donations;
        [SerializeField] public ExchangeMaterialTablesMasterData[] exchange_material_tables;
        [SerializeField] public GuildEventAchievementReward[] guild_event_guild_achievement_rewards;
        [SerializeField] public GuildEventRankingReward[] guild_event_guild_ranking_rewards;
        [SerializeField] public GuildEventMemberAchievementReward[] guild_event_member_achievement_rewards;
        [SerializeField] public GuildEventMemberRankingReward[] guild_event_member_ranking_rewards;
        [SerializeField] public GuildEventRewardTable[] guild_event_reward_tables;
        [SerializeField] public GuildEventBase[] guild_events;
        [SerializeField] public WebViewPageData[] static_pages;
        [SerializeField] public CardPricesData[] shop_soul_prices;              // 魂売却テーブル
        [SerializeField] public UnitLocationMasterData[] unit_locations;
        [SerializeField] public LordPowerUpMaterialsMasterData[] lord_materials;
        [SerializeField] public LordPowerUpTableMasterData[] lord_level_tables;
        [SerializeField] public VermillionStonesMasterData[] vermillion_stones;
        [SerializeField] public GuildEmblemData[] guild_emblems;
        [SerializeField] public LoginRewardMasterData[] login_reward_tables;
        [SerializeField] public PremiumLoginBonusesDetailsMasterData[] premium_login_bonus_details;
        [SerializeField] public ItemSummariesMasterData[] item_summaries;
        [SerializeField] public BattleEventAchievementRewardData[] battle_event_achievement_rewards;
        [SerializeField] public BattleEventRewardTableData[] battle_event_reward_tables;
        [SerializeField] public ColiseumMatchingRangeMasterData[] coliseum_matching_ranges;
        [SerializeField] public StaticDeckMasterData[] static_decks;
        [SerializeField] public SkinMasterData[] skins;
        [SerializeField] public EventMatchingRangeMasterData[] event_matching_ranges;
        /// <summary>
        /// Private, but still serialized because of SerializeField, and only read inside Execute;
        /// the server may omit it, which leaves it null.
        /// </summary>
        [SerializeField] private Settings[] settings;
        
        // サーバー内の設定値であり、マスタでクライアントに設定値を渡す為に使用される
        [Serializable]
        class Settings
        {
            /// <summary>
            /// The only option carried here. SetSetting copies it into WWWFactory.isHashCheck.
            /// </summary>
            [SerializeField] bool available_hash_check;

            /// <summary>
            /// Writes a process-wide static, so if the array holds several entries, the last one
            /// applied decides the hash-check flag.
            /// </summary>
            public void SetSetting()
            {
                Norberex.BaseSystem.Http.WWWFactory.isHashCheck = this.available_hash_check;
            }
        }

        /// <summary>
        /// The base handling runs first, and then the settings are applied in array order.
        /// </summary>
        public override void Execute()
        {
            base.Execute();
            // A response without a settings block leaves the current hash-check flag untouched.
            if (settings == null) return;
            foreach (var setting in settings)
            {
                setting.SetSetting();
            }
        }

        /// <summary>
        /// Returns true only when a saved copy could be loaded and replayed, and false when
        /// FileManager.Load returned null. The caller can then decide to fetch fresh master data.
        /// </summary>
        public static bool Restore()
        {
            // Loads from the local file named MasterData; the second argument is passed as given.
            MasterResponse response = Lib.File.FileManager.Load<MasterResponse>("MasterData", true);
            if (response != null)
            {
                // Runs the same Execute as a live response, so the cached settings take effect
                // again.
                response.Execute();
                return true;
            }
            return false;
        }
    }
}
