/*
 * Groups featured replays for one arena rank, with a title and a banner image URL. The record is
 * keyed by arena_rank as decimal text, so two groups for the same rank share a key. IsMatch
 * accepts every query.
 */
using System;
using Scramble.Lib.Api;

namespace Scramble.Game.Master {
    [Serializable]
    public class PickupReplayData : AbstractData
    {
        public int arena_rank;
        public string title;
        public string banner_image_url;
        
        public UserReplayData[] replays;

        // プライマリーキー
        public override string PrimaryKey {
            get
            {
                return this.arena_rank.ToString();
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
