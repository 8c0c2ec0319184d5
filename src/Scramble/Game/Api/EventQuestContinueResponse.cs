/*
 * Handles the continue reply by running the base response handling and then adding the returned
 * user record to the ServerDataPool.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    /// <summary>
    /// イベントクエスト挑戦権利を使用～クエスト開始前
    /// 
    /// </summary>
    [System.Serializable]
    public class EventQuestContinueResponse : AbstractApiResponse
    {
        [SerializeField]
        public UserData user = default(UserData);

        //================================================================================
        // Execute.
        //================================================================================
        public EventQuestContinueResponse()
		{

		}

		public override void Execute()
		{
            // The user is added after the base handling and without clearing the UserData list
            // first.
            base.Execute();

            // 結果を保存
            ServerDataPool.Instance.AddData(user);
		}
    }
}
