/*
 * Requests the Photon connection settings with a body-less JSON POST and hands the first returned
 * address and the auth index to ServerURL.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    [System.Serializable]
    public class PhotonSettingsRequestJob : AbstractApiRequestJob<PhotonSettingsResponse>
    {

        public PhotonSettingsRequestJob()
        : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, null)
        {

        }

        static string URL { get { return ServerURL.CreateApiURL("api/photon_settings/get_settings"); } }
    }

    [System.Serializable]
    public class PhotonSettingsResponse : AbstractApiResponse
    {
        [SerializeField] public PhotonSettingsResponseData photon_settings;
        
        /// <summary>
        /// Does not call base.Execute. It only updates ServerURL, and nothing else is pooled.
        /// </summary>
        public override void Execute()
        {
            //photon_addressesはバッチ側で配列のまま渡している
            //配列の可能性が少しでもある可能性がある限りは配列で渡ってくるので
            //たとえ配列でない場合でも配列であることをチェックして先頭を取得しておく
            if (photon_settings.photon_addresses != null)
            {
                // Takes element 0 no matter how many addresses arrive. An empty but non-null array
                // would throw here, and a null array skips the update entirely.
                ServerURL.SetPhotonAddress(photon_settings.photon_addresses[0], photon_settings.photon_auth_index);
            }
        }
    }
}
