/*
 * Describes one battle participant: profile values copied from UserData, plus a nested Deck that
 * holds the lord and the card list used in play. A Deck is built from a user deck, with tournament
 * overrides when needed, or from a history deck, and is attached through SetDeck. The deck-facing
 * properties on BattleUserData forward to that Deck, so SetDeck must run before they are read. The
 * Deck keeps the sorted cards and builds a separate shuffled copy on demand.
 */
using System;
using UnityEngine;
using Scramble.InGame.Util;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    /// <summary>
    /// バトル中での使用に特化したユーザーデータ。
    /// 他のユーザーデータのオブジェクトから直接生成せず、BattleStartDataなどから取得する事。
    /// </summary>
    [Serializable]
    public class BattleUserData : AbstractData
    {
        /// <summary>
        /// Holds the lord id and level plus the cards a player brings into battle, with caches for
        /// the lord master record and the shuffled order.
        /// </summary>
        [Serializable]
        public class Deck
        {
            [SerializeField] private int deck_no;
            [SerializeField] private int lord_id;
            [SerializeField] private int lord_level;

            private LordMasterData m_lordMasterCache;

            [SerializeField] private UserCardData[] cards;
            /// <summary>
            /// Lazily created copy of cards; it is rebuilt only after Shuffle clears it.
            /// </summary>
            private UserCardData[] m_shuffledCardList;

            public Deck() { }
            public Deck(AbstractUserDeckData data, bool isTournamentRule)
            {
                deck_no = data.deck_no;
                lord_id = data.lord_id;

                // Under tournament rules every lord gets the level read from the
                // "battle_fixed_lord_level" constant instead of the player's own level.
                lord_level = isTournamentRule
                        ? ConstantMasterData.GetInt("battle_fixed_lord_level")
                        : data.lord_level;

                // Tournament rules also swap in the deck's tournament card list in place of its
                // normal list.
                cards = isTournamentRule
                        ? data.GetTournamentRuleCardList()
                        : data.GetCardList();
            }

            /// <summary>
            /// A deck rebuilt from history sets no deck number, so deckId reads 0 for it.
            /// </summary>
            public Deck(HistoryDeckDetailData data)
            {
                lord_id = data.lord_id;
                lord_level = data.lord_level;
                cards = data.GetCardList();
            }
            /// <summary>
            /// ユーザーが設定しているデッキ番号。
            /// </summary>
            public int deckId
            {
                get { return deck_no; }
            }

            /// <summary>
            /// ロードID。
            /// </summary>
            public int lordId
            {
                get { return lord_id; }
                set { lord_id = value; }
            }

            /// <summary>
            /// ロード強化値。
            /// バトル中は固定値で取得する分には問題ないが、ロードを変更された際にレート表かマスタで取得するか迷ったのでセットできるようにした。
            /// ロードを変更してもこの値が自動で変わる事は無いので、個別に変更する。
            /// </summary>
            public int lordLevel
            {
                get { return lord_level; }
                set { lord_level = value; }
            }

            /// <summary>
            /// ロードマスター情報の参照。
            /// </summary>
            public LordMasterData lordMaster
            {
                get
                {
                    // The cached master is reloaded when it is missing or when lordId has been
                    // changed since the last load, so setting lordId takes effect on the next
                    // read.
                    if (m_lordMasterCache == null || lord_id != m_lordMasterCache.id)
                    {
                        m_lordMasterCache = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LordMasterData).Search(lord_id.ToString()) as LordMasterData;
                    }
                    return m_lordMasterCache;
                }
            }

            /// <summary>
            /// 必殺スペルID。
            /// </summary>
            public int lordSpellId
            {
                get
                {
                    var data = lordMaster;
                    // With no lord master found the spell id falls back to 0.
                    return data == null ? 0 : data.ultimate_spell_id;
                }
            }


            /// <summary>
            /// カードリスト（ソート済み）。
            /// </summary>
            public UserCardData[] sortedCardList
            {
                get { return cards; }
            }

            /// <summary>
            /// カードリスト（シャッフル済み）。
            /// </summary>
            public UserCardData[] shuffledCardList
            {
                get
                {
                    // Array.Clone makes a shallow copy: the order can be changed without touching
                    // cards, while the card objects themselves are shared.
                    if (m_shuffledCardList == null)
                    {
                        // sortedCardListが最新ならこれも最新となる
                        m_shuffledCardList = sortedCardList.Clone() as UserCardData[];
                    }
                    return m_shuffledCardList;
                }
            }

            public void Shuffle()
            {
                // Clearing the cache forces a fresh copy from the sorted list, so every shuffle
                // starts from the sorted order instead of the previous shuffle.
                m_shuffledCardList = null;

                // Swaps each position i, up to the second to last, with a position j drawn by
                // InGameRand.RangeInt(i, array.Length); an empty or one-card deck skips the loop.
                UserCardData[] array = shuffledCardList;
                // フィッシャー・イェーツのシャッフルで全要素をシャッフルする
                for (int i = 0; i < array.Length - 1; ++i)
                {
                    // Drawing from InGameRand rather than another random source ties the card
                    // order to that generator's state.
                    int j = InGameRand.RangeInt(i, array.Length);
                    UserCardData tmp = array[i];
                    array[i] = array[j];
                    array[j] = tmp;
                }
            }
        }


        [SerializeField] public int userId;
        [SerializeField] public int actorId;
        [SerializeField] public int titleId;
        [SerializeField] public int iconId;
        [SerializeField] public int guildIconId;

        [SerializeField] public string name;
        [SerializeField] public string guildName;
        [SerializeField] public int level;
        [SerializeField] public int exp;
        [SerializeField] public int rankType;
        [SerializeField] public int rank;
        [SerializeField] public int rankPoint;
        [SerializeField] public int ranking;
        [SerializeField] public string title;
        [SerializeField] public int titleType;
        [SerializeField] public int winningPer;
        [SerializeField] public int maxSuccessionWinningCount;
        [SerializeField] public int nowSuccessionWinningCount;
        [SerializeField] public int questId;
        [SerializeField] public int questDetailId;
        [SerializeField] public bool isPromotion;


        /// <summary>
        /// Set only through the SetDeck overloads; until then the forwarding properties below throw
        /// NullReferenceException.
        /// </summary>
        private Deck m_deck;

        /// <summary>
        /// ロードデータ
        /// バトル中から直接アクセスされそうだったのでpublicにしておく。
        /// </summary>
        public LordSetData lordData;

        /// <summary>
        /// シリアライズ時に仕様されるためのコンストラクタです。
        /// </summary>
        public BattleUserData()
        {
        }

        /// <summary>
        /// Copies profile, guild and arena values from UserData; titleId and titleType both receive
        /// title_id.
        /// </summary>
        public BattleUserData(int actorId, UserData userData)
        {
            this.actorId = actorId;
            this.titleId = userData.title_id;
            this.level = userData.level;
            this.name = userData.name;
            this.userId = userData.id;
            this.exp = userData.exp;
            this.iconId = userData.icon_id;
            this.isPromotion = userData.is_promotion;
            this.guildName = userData.guild_name;
            this.guildIconId = userData.guild_emblem_id;
            this.rank = userData.arena_rank;
            this.rankPoint = userData.arena_point;
            this.nowSuccessionWinningCount = userData.current_win_streak;
            this.titleType = userData.title_id;
        }

        #region  iprimarykey_interface
        /// <summary>
        /// プライマリーキーのドメイン
        /// </summary>
        public override string PrimaryKey
        {
            get
            {
                return userId.ToString();
            }
        }
        #endregion

        /// <summary>
        /// 現在設定しているデッキ情報の参照。
        /// </summary>
        public Deck deck { get { return m_deck; } }


        /// <summary>
        /// Each SetDeck overload replaces the current deck and returns this so calls can be
        /// chained.
        /// </summary>
        public BattleUserData SetDeck(Deck deck)
        {
            m_deck = deck;
            return this;
        }

        public BattleUserData SetDeck(AbstractUserDeckData deck, bool isTournamentRule = false)
        {
            m_deck = new Deck(deck, isTournamentRule);
            return this;
        }

        public BattleUserData SetDeck(HistoryDeckDetailData deck)
        {
            m_deck = new Deck(deck);
            return this;
        }

        /// <summary>
        /// Unlike the properties below, this checks for a missing deck and simply does nothing
        /// then.
        /// </summary>
        public void Shuffle()
        {
            if (m_deck != null)
            {
                m_deck.Shuffle();
            }
        }

        /// <summary>
        /// Returns 0 when no deck is set.
        /// </summary>
        private int deckId { get { return (m_deck == null) ? 0 : m_deck.deckId; } }

        /// <summary>
        /// ロードID。
        /// ギルド用仮想データの場合はチェンジされる可能性があるので直接参照する事が認められています。（public）
        /// </summary>
        public int lordId
        {
            // Writes go straight to the deck, and the deck reloads its lord master on the next
            // read because the id no longer matches its cache.
            get { return m_deck.lordId; }
            set { m_deck.lordId = value; }
        }

        /// <summary>
        /// ユーザーのデッキにセットされているカード情報を配列で返す。
        /// 配列の並びはショットガン定義配列順で返す。
        /// ギルド用仮想データの場合はカードリストが返らない事に注意。
        /// </summary>
        /// <returns>
        /// UserCardData[]
        /// 構成カード数配列。
        /// </returns>
        public UserCardData[] deckCards
        {
            get { return m_deck.sortedCardList; }
        }

        public UserCardData[] shuffleCards
        {
            get { return m_deck.shuffledCardList; }
        }

        /// <summary>
        /// ロード必殺スペルIDを返す。
        /// </summary>
        public int lordSpellId
        {
            get { return m_deck.lordSpellId; }
        }

        /// <summary>
        /// マッチング判定、指定の項目と比較
        /// </summary>
        public override bool IsMatch(string searchObject, object obj)
        {
            // Returns false for every field name, so searches through IsMatch never find a
            // BattleUserData.
            return false;
        }

        /// <summary>
        /// ギルド名を返却
        /// </summary>
        /// <returns></returns>
        public string GetGuildName()
        {
            return guildName;
        }

        public int GuildIconId()
        {
            return guildIconId;
        }

        public void DeckLog()
        {
            foreach (var card in shuffleCards)
            {
            }
        }
    }
}
