/*
 * Holds a friend's profile and arena statistics and provides the list type the pool uses to search
 * and order them. FriendData's static helpers go through ServerDataPool to fetch one friend by id,
 * all friends with a given arena rank, or every friend. Searches by arena rank run through
 * FriendList, which walks its dictionary and asks each record's IsMatch. Sorting by user id
 * rebuilds the dictionary from a sorted copy.
 */
namespace Scramble.Game.Master
{
    using System;
    using Scramble.Lib.Api;
    using UnityEngine;

    [Serializable]
    public class FriendData : AbstractData
    {
        /// <summary>
        /// ユーザーID
        /// </summary>
        [SerializeField]
        public int id;
        /// <summary>
        /// 名前
        /// </summary>
        [SerializeField]
        public string name;
        /// <summary>
        /// レベル
        /// </summary>
        [SerializeField]
        public int level;
        /// <summary>
        /// 経験地
        /// </summary>
        [SerializeField]
        public int exp;
        /// <summary>
        /// アリーナ順位
        /// </summary>
        [SerializeField]
        public int arena_rank;
        /// <summary>
        /// アリーナポイント
        /// </summary>
        [SerializeField]
        public int arena_point;
        /// <summary>
        /// アリーナ最高順位
        /// </summary>
        [SerializeField]
        public int max_arena_rank;
        /// <summary>
        /// アリーナ最高ポイント
        /// </summary>
        [SerializeField]
        public int max_arena_point;
        /// <summary>
        /// アリーナ勝利数
        /// </summary>
        [SerializeField]
        public int win_count;
        /// <summary>
        /// アリーナ連勝数
        /// </summary>
        [SerializeField]
        public int current_win_streak;
        /// <summary>
        /// アリーナ最大連勝数
        /// </summary>
        [SerializeField]
        public int max_win_streak;
        /// <summary>
        /// 称号
        /// </summary>
        [SerializeField]
        public int title_id;
        /// <summary>
        /// アイコンID
        /// </summary>
        [SerializeField]
        public int icon_id;
        /// <summary>
        /// アクティブデッキ
        /// </summary>
        [SerializeField]
        public int active_deck_no;
        /// <summary>
        /// カード寄付回数
        /// </summary>
        [SerializeField]
        public int card_donation_count;
        /// <summary>
        /// ログイン時刻
        /// </summary>
        [SerializeField]
        public int login_at;
        [SerializeField]
        public int guild_id;
        [SerializeField]
        public int guild_emblem_id;
        [SerializeField]
        public string guild_name;
        public override string PrimaryKey
        {
            get
            {
                return this.id.ToString();
            }
        }

        /// <summary>
        /// IDからデータを取得
        /// </summary>
        public static FriendData GetWithId(int id)
        {
            var pool = ServerDataPool.Instance;
            // Searches by the id's string form, which equals PrimaryKey.
            var data = pool.GetList(ServerDataPool.eDataType.FriendData).Search(id.ToString()) as FriendData;
            return data;
        }

        public static FriendData[] GetWithArenaRank(int arenaRank)
        {
            var pool = ServerDataPool.Instance;
            // Runs the list's SearchAll with the arena_rank option, which collects every friend
            // holding that rank.
            var data = pool.GetList(ServerDataPool.eDataType.FriendData).SearchAll("arena_rank", arenaRank) as FriendData[];
            return data;
        }

        public static FriendData[] GetDataAll()
        {
            var pool = ServerDataPool.Instance;
            // Returns every record, typed as FriendData by the generic argument.
            var datas = pool.GetList(ServerDataPool.eDataType.FriendData).GetDataAll<FriendData>();
            return datas;
        }

        public override bool IsMatch(string searchObject, object obj) {
            switch (searchObject) {
                // Compares the unboxed int with the record's arena rank.
                case "arena_rank":
                    return (int)obj == this.arena_rank;
                // Any other option matches every record.
                default:
                    return true;
            }
        }
    }

    public class FriendList : AbstractList {
        public override void SetData(AbstractData[] datas)
        {
            base.SetData(datas);
        }

        public override AbstractData Search(string searchOption, object searchObject)
        {
            //返却用変数宣言
            FriendData ret = new FriendData();

            switch (searchOption)
            {
                //キーで検索
                case "key":
                    // Direct dictionary lookup on the int key's string form, which is the record's
                    // PrimaryKey.
                    ret = this.GetDataAtKey((int)searchObject);
                    break;
                // Returns only the first friend with the rank; SearchAll returns all of them.
                case "arena_rank":
                    // A miss gives null; see GetData.
                    ret = this.GetData(searchOption, searchObject);
                    break;
                // Unsupported options give null.
                default:
                    ret = null;
                    break;
            }
            return ret;
        }

        public override AbstractData[] SearchAll(string searchOption, object searchObject)
        {
            FriendData[] ret;
            switch (searchOption)
            {
                // Only arena_rank is supported here; other options return null rather than an
                // empty array.
                case "arena_rank":
                    ret = this.GetDatas(searchOption, searchObject);
                    break;

                default:
                    ret = null;
                    break;
            }
            return ret;
        }

        public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
        {
            //ASC、DESCでうまく並び変えられるようにコンパレーターをラップしたリストを作る
            var list = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, AbstractData>>(this.dictionary);

            // Only "user_id" sorts, using the id field. Any other option keeps the copied order,
            // but the dictionary is still cleared and refilled.
            switch (sortOption)
            {
                //ユーザーIDでソート
                case "user_id":
                    if (sortType == ServerDataPool.eSortType.DescendingOrder)
                    {
                        list.Sort(this.IdDescCompare);
                    }
                    else
                    {
                        list.Sort(this.IdAsceCompare);
                    }
                    break;

                default:
                    break;
            }
            // Entries go back with their original keys, so key lookups are unaffected by sorting.
            this.dictionary.Clear();
            foreach (var pair in list)
            {
                this.dictionary.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// キーを指定して、アイテム情報を取得する
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>アイテム情報</returns>
        private FriendData GetDataAtKey(int key)
        {
            // The key is the record's PrimaryKey, the user id as a string.
            return (FriendData)this.dictionary[key.ToString()];
        }

        private FriendData GetData(string searchOption, object searchObject)
        {
            //返却用変数宣言
            FriendData ret = null;
            // Walks the records in dictionary order and stops at the first IsMatch hit.
            foreach (var item in this.dictionary)
            {
                // Only a matching record is kept, so with no match null is returned.
                var data = (FriendData)item.Value;
                if (data.IsMatch(searchOption, searchObject))
                {
                    ret = data;
                    break;
                }
            }
            return ret;
        }

        private FriendData[] GetDatas(string searchOption, object searchObject)
        {
            //返却用変数宣言
            FriendData[] ret = new FriendData[0];
            int idx = 0;
            // Uses the same growth scheme as the flavor text list: each match resizes the array to
            // idx + 1. Two matches end with length 2, and no match returns an empty array, not
            // null.
            foreach (var item in this.dictionary)
            {
                //検索
                if (((FriendData)item.Value).IsMatch(searchOption, searchObject))
                {
                    //結果配列の添字チェック
                    if (ret.Length <= idx + 1)
                    {
                        //データ数がまだ空きがあれば拡張
                        Array.Resize(ref ret, idx + 1);
                    }
                    //結果リストに格納
                    ret[idx] = (FriendData)item.Value;
                    idx++;
                }
            }
            return ret;
        }

        private int IdDescCompare(System.Collections.Generic.KeyValuePair<string, AbstractData> arg1, System.Collections.Generic.KeyValuePair<string, AbstractData> arg2)
        {
            // arg2 minus arg1 puts higher user ids first: ids 10 and 4 give -6, so 10 sorts before
            // 4.
            return ((FriendData)arg2.Value).id - ((FriendData)arg1.Value).id;
        }

        private int IdAsceCompare(System.Collections.Generic.KeyValuePair<string, AbstractData> arg1, System.Collections.Generic.KeyValuePair<string, AbstractData> arg2)
        {
            // arg1 minus arg2 puts lower user ids first.
            return ((FriendData)arg1.Value).id - ((FriendData)arg2.Value).id;
        }
    }
}
