/*
 * Emblem master entry: an id with a name, plus one shared fallback image name.
 */
using UnityEngine;
using System;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Master
{
    [Serializable]
    public class GuildEmblemData : IdMatchData
    {
        public static string DefaultEmblemImage = "guild_emblem_0000";  //  NOW表示のない時用のアイコン  
        public string name;
    }
}
