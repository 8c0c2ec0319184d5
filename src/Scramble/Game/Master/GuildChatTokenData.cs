/*
 * Carries a guild chat token string, and its matching behaviour comes from IdMatchData.
 */
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class GuildChatTokenData : IdMatchData
    {
        public string chat_token;

        public GuildChatTokenData()
        {                    
        }
    }
} //Scram
