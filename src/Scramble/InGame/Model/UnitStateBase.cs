using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Controller;
using Unity.IL2CPP.CompilerServices;
using UnityEngine;

namespace Scramble.InGame.Model
{
    /// <summary>
    /// Base of all unit states. NextState may hand back the same instance each tick, so a subclass
    /// keeps its progress in fields across ticks.
    /// </summary>
    [Il2CppSetOption(Option.NullChecks, false)]
    public abstract class UnitStateBase
    {
        /// <summary>
        /// 状態のユニット処理
        /// </summary>
        /// <param name="owner">自分</param>
        /// <param name="controller">ゲーム処理</param>
        public abstract void ProcUnit(Unit owner, InGameController controller);

        /// <summary>
        /// 現在の状態から次の状態に移行していいかを確認する
        /// </summary>
        /// <returns></returns>
        public abstract bool IsChangeNext();

        /// <summary>
        /// ユニット状態生成関数
        /// </summary>
        /// <param name="owner">自分</param>
        /// <param name="controller">ゲーム処理</param>
        public UnitStateBase(Unit owner, InGameController controller)
        {

        }

        /// <summary>
        /// 状態が終わったときに呼ばれる。
        /// 次の状態生成時に参照が消える場合は利用しないように
        /// </summary>
        public virtual void EndState()
        {

        }
    }
}
