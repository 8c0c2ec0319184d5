/*
 * Bundles the guild, its members and its chat posts, returned together when a guild is created.
 * The fixed key "0" gives every such record the same key. IsMatch accepts any search.
 */
using Scramble.Lib.Api;
using Scramble.Lib;
using Scramble.Lib.Util;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Scramble.Game.Master
{ 
    // ギルドを作成したときに帰ってくるデータ
    [System.Serializable]
    public class GuildCreateData : AbstractData
    {
        // ギルド
        public GuildBase guild;

        // ギルドメンバー
        public GuildMember[] guild_members;

        // ギルドチャット
        public GuildBoard[] guild_chats;

        public GuildCreateData()
        {                    
        }

        public override string PrimaryKey{ get { return "0"; } }
  
        public override bool IsMatch(string searchObject, object obj)
        {                
            return true;
        }
    }
} //Scram
