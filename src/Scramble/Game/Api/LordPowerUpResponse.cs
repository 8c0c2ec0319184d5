/*
 * Applies a lord level-up reply. The user data is added to the pool when present. The current
 * UserLordsData then receives the strengthened lord, the equipment and the active id. That object
 * and the material list are written back to their pool slots, each after clearing.
 */
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary> L0103：ロードの強化成功のレスポンスデータクラス </summary>
    [System.Serializable]
    public class LordPowerUpResponse : Scramble.Lib.Api.AbstractApiResponse
    {
        /// ユーザー情報
        [UnityEngine.SerializeField]
        public Scramble.Game.Master.UserData user;

        /// 強化したロード
        [UnityEngine.SerializeField]
        private Scramble.Game.Master.LordSetData user_lord;

        /// ロード強化情報一覧
        [UnityEngine.SerializeField]
        private Scramble.Game.Master.UserLordMaterialsData[] user_lord_materials;

        /// 装備しているロードID
        [UnityEngine.SerializeField]
        private int active_user_lord_id;

        /// ロードの装備
        [UnityEngine.SerializeField]
        public int[] lord_equipments;

        public override void Execute()
        {
            base.Execute();

            // ユーザー情報更新
            if (this.user != null)
            {
                // Added only when the reply carried a user; no Clear precedes it.
                Scramble.Lib.Api.ServerDataPool.Instance.AddData(
                    Scramble.Lib.Api.ServerDataPool.eDataType.UserData, this.user);
            }

            // The current lord data is updated first, then its slot is cleared and the same object
            // is added back, so the slot ends with this one entry.
            Scramble.Game.Master.UserLordsData data = Scramble.Game.Master.UserLordsData.GetData();
            data.SetLoadData = user_lord;
            data.lord_equipments = this.lord_equipments;
            data.active_user_lord_id = this.active_user_lord_id;
            Scramble.Lib.Api.ServerDataPool.Instance.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.UserLordData);
            Scramble.Lib.Api.ServerDataPool.Instance.AddData(
                Scramble.Lib.Api.ServerDataPool.eDataType.UserLordData, data);

            // The material list is replaced as a whole, so materials absent from this reply no
            // longer appear in the pool.
            Scramble.Lib.Api.ServerDataPool.Instance.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.UserLordPowerUpMaterialData);
            Scramble.Lib.Api.ServerDataPool.Instance.AddData(
                Scramble.Lib.Api.ServerDataPool.eDataType.UserLordPowerUpMaterialData, this.user_lord_materials);
        }
    }
}
