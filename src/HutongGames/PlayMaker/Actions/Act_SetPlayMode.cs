/*
 * Asks the TutorialManager to switch between active and wait play modes while an in-game
 * controller exists. It finishes after setting the mode.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;
using Scramble.InGame;
using Scramble.InGame.Controller;
namespace HutongGames.PlayMaker.Actions
{
    // プレイモードのアクティブ・ウェイト設定
	[ActionCategory("Scramble")]
	[Tooltip("[インゲーム専用]プレイモードのアクティブ・ウェイト設定")]
	public class Act_SetPlayMode : FsmStateAction
	{
		[RequiredField]
		[Tooltip("アクティブかウェイトか")]
		public FsmBool m_isActive;

		public override void Reset()
		{
			m_isActive = false;
		}

		public override void OnEnter ()
		{
            InGameController igc = IngameCustomActionUtil.GetIngameController();
            // Without a controller it returns before setting the mode, and also before calling
            // Finish.
            if (igc == null)
            {
                return;
            }

            TutorialManager.Instance.SetPlayMode(m_isActive.Value);

            Finish();
		}
	}
}
