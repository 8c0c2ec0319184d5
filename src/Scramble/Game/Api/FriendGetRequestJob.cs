/*
 * Request job that posts with no parameters to api/friends/get_friend and hands the reply to
 * FriendGetResponse, which replaces the pooled friend list.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
    [System.Serializable]

    /// <summary>
    /// フレンド一覧
    /// 
    /// 交換所に必要
    /// </summary>
    public class FriendGetRequestJob : AbstractApiRequestJob<FriendGetResponse>
    {
        //================================================================================
        // Constructors.
        //================================================================================
        public FriendGetRequestJob() : base(URL, eRequestType.JSON_POST,null,null)
        {
        }

        //================================================================================
        // URL
        //================================================================================
        private static String URL { get { return ServerURL.CreateApiURL("api/friends/get_friend"); } }

    }
}
