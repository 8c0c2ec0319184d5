/*
 * Rebuilds the pooled lord data from the full list reply. A new UserLordsData is filled with the
 * lords, equipment and active id, and it replaces the pool's UserLordData entry. The material list
 * replaces UserLordPowerUpMaterialData. Because each type is cleared before the add, later index-0
 * lookups, such as the change-active response, find this new object.
 */
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>L0101：ロード一覧取得のレスポンスデータクラス </summary>
    [System.Serializable]
    public class LordGetCurrentAllResponse : Scramble.Lib.Api.AbstractApiResponse
    {
        // ゲーム内ロード一覧
        [UnityEngine.SerializeField]
        private Scramble.Game.Master.LordSetData[] user_lords;

        /// ロード強化情報一覧
        [UnityEngine.SerializeField]
        private Scramble.Game.Master.UserLordMaterialsData[] user_lord_materials;

        // ロードの装備
        [UnityEngine.SerializeField]
        private int[] lord_equipments;

        // 装備しているロードID
        [UnityEngine.SerializeField]
        private int active_user_lord_id; 

        public override void Execute()
        {
            base.Execute();

            // A fresh object is built each time, so lord data from earlier replies is not carried
            // over; user_lord_materials is not set on it and goes to its own pool slot below.
            Scramble.Game.Master.UserLordsData data = new Scramble.Game.Master.UserLordsData();
            data.user_lords = this.user_lords;
            data.lord_equipments = this.lord_equipments;
            data.active_user_lord_id = this.active_user_lord_id;
            Scramble.Lib.Api.ServerDataPool.Instance.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.UserLordData);
            Scramble.Lib.Api.ServerDataPool.Instance.AddData(
                Scramble.Lib.Api.ServerDataPool.eDataType.UserLordData, data);

            // Clearing before adding keeps only this reply's materials under
            // UserLordPowerUpMaterialData.
            Scramble.Lib.Api.ServerDataPool.Instance.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.UserLordPowerUpMaterialData);
            Scramble.Lib.Api.ServerDataPool.Instance.AddData(
                Scramble.Lib.Api.ServerDataPool.eDataType.UserLordPowerUpMaterialData, this.user_lord_materials);
        }
    }
}
