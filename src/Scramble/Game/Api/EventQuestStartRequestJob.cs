/*
 * Request job that starts an event quest by posting the quest id and the player's deck choice as
 * JSON to api/event_quests/start. The reply is handled as an EventQuestStartResponse.
 * OnErrorResponce parses the error body as JSON. For code E20301 it shows a dialog whose action
 * changes scene toward the event quest selection. Every other case, including a body that fails to
 * parse, goes to the base error handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
    /// <summary>
    /// イベントクエスト開始
    /// </summary>
    public class EventQuestStartRequestJob : AbstractApiRequestJob<EventQuestStartResponse>
    {
        //================================================================================
        // Request
        //================================================================================
        [Serializable]
        public class User
        {
            [SerializeField]
            int deck_no;
            [SerializeField]
            int supporter_user_id;
            [SerializeField]
            int static_deck_id;

            /// <summary>
            /// Serialized as the nested user object of the body, carrying deck number, supporter
            /// user id and static deck id.
            /// </summary>
            public User(int _deck_no, int _supporter_user_id, int _static_deck_id)
            {
                deck_no = _deck_no;
                supporter_user_id = _supporter_user_id;
                static_deck_id = _static_deck_id;
            }
        }

        [Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            /// <summary>
            /// The event quest id is sent as a string here, while the continue request sends it as
            /// an int.
            /// </summary>
            [SerializeField]
            string event_quest_id;
			[SerializeField]
			User user;

			public ReqParam(string _event_quest_id, User _user)
            {
                event_quest_id = _event_quest_id;
				user = _user;
			}
        }

        //================================================================================
        // Constructors.
        //================================================================================
        public EventQuestStartRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param)
        {
        }

        //================================================================================
        // URL
        //================================================================================
        private static String URL { get { return ServerURL.CreateApiURL("api/event_quests/start"); } }

        internal override void OnErrorResponce(object error)
        {
            CommonResponse<ErrorHnaderResponse> response;
            // The cast happens outside the try block, so only failures while reading or parsing
            // the body are caught and sent to the base handler.
            WWW www = (WWW)error;
            try
            {
                bool isValidBytes;
                response = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(WWWFactory.ParseBytesToString(www, out isValidBytes));
                response.isValidHash = isValidBytes;
            }
            catch (Exception)
            {
                /* JSON変換に失敗したらやむなく決められた文言を表示 */
                base.OnErrorResponce(error);
                return;
            }

            // Only a response with both a message and an error code is examined; any other case
            // falls through to the base handler.
            if (response != null && response.Message != null && response.ErrorCode != null)
            {
                HttpManager httpManager = HttpManager.Instance;
                // For E20301 the method returns once the dialog is set up, so base.OnErrorResponce
                // is not called for this code.
                if (response.ErrorCode == "E20301")
                {
                    ScrambleDialogUtil.Setup_NormalError(
                        response.ErrorCode, response.Message,
                        () =>
                        {
                            // The dialog's action clears HttpManager's error callback and then
                            // changes to EntryPointSub, with nextScene World/Top, download true
                            // and shortCutTarget eventQuestSelect inside sceneArg.
                            HttpManager.Instance.SetErrorCallback(null);
                            // Capacity 3 matches the three keys added: nextScene, download and
                            // sceneArg.
                            Dictionary<string, object> lDicP = new Dictionary<string, object>(3);
                            lDicP.Add("nextScene", "World/Top");
                            lDicP.Add("download", true);
                            Dictionary<string, object> lDicSceneArg = new Dictionary<string, object>(1);
                            lDicSceneArg.Add("shortCutTarget", "eventQuestSelect");
                            lDicP.Add("sceneArg", lDicSceneArg);
                            SceneChanger.Instance.Change("EntryPointSub", lDicP);
                        }, 
                        null
                    );
                    /* 終了期間であれば、HTTP通信完了時に、終了期間切れのポップアップを表示する */
                    return;
                }
            }


            // Reached for any other error code or for a response missing its message or code.
            base.OnErrorResponce(error);
        }
    }
}
