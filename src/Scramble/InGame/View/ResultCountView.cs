/*
 * Plays the end-of-match result cut-in. A request activates the object, passes the result type and
 * both counts to the Animator, and starts a two-stage timer in Update. The first stage fires the
 * "play" trigger with the time-over SE, and the second fires "result_in". Awake points the four
 * movie attachers at their cut-in files.
 */
using UnityEngine;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using Scramble.Lib.CRIWrapper;
using Scramble.Lib.File;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

namespace Scramble.InGame.View
{	
	/// <summary>
	/// イン実装のリザルトカウントを扱うビュー
	/// </summary>
	public class ResultCountView : MonoBehaviour
	{
		[SerializeField]
		private Animator animator;
		[SerializeField]
		private UnityEngine.UI.Text playerText;
		[SerializeField]
		private UnityEngine.UI.Text visitorText;
		[SerializeField]
		private MovieAttacher winAttacher;
		[SerializeField]
		private MovieAttacher loseAttacher;
		[SerializeField]
		private MovieAttacher drawAttacher;
		[SerializeField]
		private MovieAttacher timeupAttacher;
		
		// タイムアップ文字1.5s表示後にリザルトを表示するためのフラグ
		private float animationTime;
		private float elapsedTime;
		/// <summary>
		/// None stops Update from advancing the timer.
		/// </summary>
		private AnimationState animationState;

		private void Awake()
		{
			winAttacher.defaultFileName = ResourceFile.GetFilePath(CutinPath.GetResultWinCutinPath());
			loseAttacher.defaultFileName = ResourceFile.GetFilePath(CutinPath.GetResultLoseCutinPath());
			drawAttacher.defaultFileName = ResourceFile.GetFilePath(CutinPath.GetResultDrawCutinPath());
			timeupAttacher.defaultFileName = ResourceFile.GetFilePath(CutinPath.GetTimeUpCutinPath());
		}
		
		private void Update()
		{
			if (this.animationState == AnimationState.None) return;
			// elapsedTime keeps counting across both stages. It is compared with each stage's
			// animationTime, so result_in fires once the total passes 1.5 s.
			this.elapsedTime += Time.deltaTime;
			if (this.elapsedTime > this.animationTime)
			{
				switch (this.animationState)
				{
				// With animationTime 0, this stage fires on the first Update after a request,
				// since elapsedTime is already above 0 by then.
				case AnimationState.TimeUp:
					this.animator.SetTrigger("play");
					this.animationState = AnimationState.ResultIn;
					this.animationTime = 1.5f;
					Utility.PlaySE(SoundNameList.SE.TIME_OVER, 0f);
					break;
				case AnimationState.ResultIn:
					this.animator.SetTrigger("result_in");
					this.animationState = AnimationState.None;				
					break;
				}
			}
		}


		
		/// <summary>
		/// リザルトカットインを呼び出す
		/// </summary>
		public void RequestCutInResultCount(InGameController igc,Player myPlayer,int positive,int negative)
		{
			// Draw is the default when the rule reports neither a win nor a loss for myPlayer.
			ResultType resultType = ResultType.Draw;
			if( igc.rule.IsPlayerWin(myPlayer) ) 
			{
				resultType = ResultType.WIN;
			} 
			else if( igc.rule.IsPlayerLose(myPlayer) ) 
			{
				resultType = ResultType.LOSE;
			}
			this.RequestCutInResultCount( resultType, positive, negative );
		}

		/// <summary>
		/// リザルトカットインを呼び出す
		/// </summary>
		public void RequestCutInResultCount( ResultType resultType, int positive, int negative )
		{
			this.gameObject.SetActive(true);
			this.animationTime = 0;
			this.animationState = AnimationState.TimeUp;
			// The Animator receives the enum's numeric value, so the enum's values must match the
			// controller's conc_int conditions.
			this.animator.SetInteger("conc_int", (int)resultType);
			this.playerText.text = positive.ToString();
			this.visitorText.text = negative.ToString();
		}

		public void EndCutIn()
		{
			this.animator.SetTrigger("end");
		}
	}
}
