/*
 * Sets the local player's mana gain multiplier in the battle model and finishes immediately.
 */
using Scramble.InGame;
using Scramble.InGame.Controller;
using Norberex.BaseSystem.Scene;
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Model;

namespace HutongGames.PlayMaker.Actions
{
    // マナ速度設定
    [ActionCategory("Scramble")]
    [Tooltip("[インゲーム専用]マナ速度設定")]
	public class Act_SetManaSpeed : FsmStateAction
	{
		/// <summary>
		/// The multiplier is applied directly: 1 is normal speed and 3 is three times faster.
		/// </summary>
		[RequiredField]
		[Tooltip("上昇スピード倍率。3なら通常の3倍")]
		public FsmFloat m_speed;

		public override void Reset()
		{
			m_speed = 1;
		}

		public override void OnEnter ()
		{
			SetManaSpeed();

			Finish();
		}


        /// <summary>
        /// マナ速度設定
        /// </summary>
        void SetManaSpeed()
        {
            InGameController igc = IngameCustomActionUtil.GetIngameController();
            if (igc == null)
            {
                return;
            }

            // Takes the local player from the controller's board, so an opponent's mana speed is
            // never changed.
            Player player = igc.board.GetMyPlayer();

            // Converts the float to the game's fixed-point FFloat32 before storing it as the mana
            // base speed.
            player.mana.baseSpeed = new FFloat32(m_speed.Value);
        }
    }
}
