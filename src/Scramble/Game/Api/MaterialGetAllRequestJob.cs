/*
 * Fetches all of the user's materials and single-ability materials with a body-less JSON POST and
 * adds both returned lists to ServerDataPool.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    public class MaterialGetAllRequestJob : AbstractApiRequestJob<MaterialGetAllResponse>
    {
        public MaterialGetAllRequestJob()
        : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, null)
        {

        }

        static string URL { get { return ServerURL.CreateApiURL("api/user_materials/get_material"); } }
    }

    [System.Serializable]
    public class MaterialGetAllResponse : AbstractApiResponse
    {

        [SerializeField] UserMaterialData[] user_materials;
        [SerializeField] UserSingleAbilityMaterials[] user_single_ability_materials;

        /// <summary>
        /// Unlike the exchange response, neither list is cleared before AddData, so the effect on
        /// entries already pooled depends on AddData.
        /// </summary>
        public override void Execute()
        {
            base.Execute();
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserMaterialData, user_materials);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserSingleAbilityMaterialData, user_single_ability_materials);
        }
    }
}
