/*
 * Applies the reply to a lord change. After the base Execute, it takes the first UserLordData
 * entry from the pool and writes the returned lord onto it through the SetLoadData setter. It then
 * sets the new active lord id on the same entry.
 */
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>L0102：ロードの外見変更のレスポンスデータクラス </summary>
    [System.Serializable]
    public class LordChangeActiveResponse : Scramble.Lib.Api.AbstractApiResponse
    {
        [UnityEngine.SerializeField]
        private Scramble.Game.Master.LordSetData user_lord;

        [UnityEngine.SerializeField]
        private int active_user_lord_id;    // 装備しているロードID

        public override void Execute()
        {
            base.Execute();

            // The pool must already hold a UserLordsData at index 0, as the full lord list
            // response stores; that object is changed in place rather than replaced.
            Scramble.Game.Master.UserLordsData data = Scramble.Lib.Api.ServerDataPool.Instance.GetList(
                Scramble.Lib.Api.ServerDataPool.eDataType.UserLordData).GetAtIdx(0) as Scramble.Game.Master.UserLordsData;

            data.SetLoadData = user_lord;
            data.active_user_lord_id = active_user_lord_id;
        }
    }
}
