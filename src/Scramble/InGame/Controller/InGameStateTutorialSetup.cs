/*
 * Prepares tutorials and beginner quests. It hides the timer, and the pause button in a tutorial,
 * then creates the tutorial movie display beside the cut-in display. It picks a sequence prefab by
 * tutorial progress or beginner quest index, instantiates it under the system UI canvas and stores
 * its PlayMakerFSM on the controller. It finishes on its first update and moves to
 * InGameStateBuildField.
 */
using UnityEngine;
using Norberex.BaseSystem.AB;
using Scramble.InGame.View;

namespace Scramble.InGame.Controller
{
	/// <summary>
	/// チュートリアルモートステート.
	/// ビューやモデルの細かい設定をここでする場合もある.
	/// </summary>
	public class InGameStateTutorialSetup : InGameStateBase
	{

		public InGameStateTutorialSetup()
		{
		}


		/// <summary>
		/// 初期化処理.
		/// </summary>
		public override void StateInitialize( InGameController igc )
		{
			// テスト用 時間制限をとりあえず消しておく
			InGameDebug.Instance.unlimitedTime = true;
			// ゲーム中のUIを設定
			igc.viewManager.timerView.gameObject.SetActive( false );
			// Beginner quests keep the pause button; only tutorials hide it.
			if( igc.IsTutorial() == true )
			{
				igc.viewManager.HidePauseButton();
			}

			// カットイン用表示オブジェクト生成
			GameObject movieDisplayPrefab = AssetManager.Instance.GetAsset("multiassets/TutorialMovieDisplay", typeof(GameObject)) as GameObject;
			// Parented to the cut-in display's parent, so the movie view is a sibling of the
			// cut-in display.
			GameObject turoialObj = Object.Instantiate<GameObject>(movieDisplayPrefab, igc.viewManager.cutinDisplay.transform.parent);
			igc.viewManager.turoialMovie = turoialObj.GetComponent<TutorialMovieView>();

			// 再生するアセットバンドル名
			string sequenceName = "BeginnerQuestSequence1";
			// Tutorial progress takes precedence over the beginner quest index. For example,
			// beginner index 3 gives "BeginnerQuestSequence3". If neither mode applies, the name
			// stays "BeginnerQuestSequence1".
			if( igc.IsTutorial() == true )
			{
				int tutorialProgress = igc.GetTutorialProgress();
				sequenceName = "IngameTutorialSequence" + tutorialProgress;
			}
			else
			if( igc.IsBeginnerQuest() == true )
			{
				int index = igc.GetBeginnerQuestIndex();
				sequenceName = "BeginnerQuestSequence" + index;
			}


			// 再生するシーケンスの実態を生成してFSMを取り出す
			GameObject sequencePrefab = AssetManager.Instance.GetAsset("multiassets/"+sequenceName, typeof(GameObject)) as GameObject;

			// チュートリアルに必要なオブジェクト生成
			if( igc.IsBeginnerQuest() == true )
			{
				// The beginner quest is started before the sequence object is created.
				TutorialManager.Instance.StartBeginnerQuest();
			}

			GameObject infoObj = Object.Instantiate<GameObject>(sequencePrefab, igc.viewManager.systemUICanvas.transform );
			// This FSM is the one InGameStatePause sends to "End" when a beginner quest is
			// retired.
			igc.tutorialSequenceFSM = infoObj.GetComponent<PlayMakerFSM>();
			infoObj.SetActive( true );
		}


		/// <summary>
		/// 更新処理.
		/// </summary>
		public override void StateUpdate( InGameController igc )
		{
			// All setup is done in StateInitialize, so the first update finishes the state.
			m_stateFinish = true;
		}


		/// <summary>
		/// 終了処理.
		/// </summary>
		public override void StateTerminate( InGameController igc )
		{
		}


		/// <summary>
		/// 次のステートを取得する.
		/// </summary>
		public override InGameStateBase GetNextState( InGameController igc )
		{
			return new InGameStateBuildField();
		}


	}

}
