/*
 * Drives the stage Animator for the start animation, the result cameras and the camera shake.
 * Initialize must run first because it fetches the Animator and caches replay mode.
 * playAnimGameStart chooses the side and mode flags, the result methods play per-character camera
 * states on layer 3, and ShakeMainCamera maps levels 1–3 to triggers.
 */
using UnityEngine;
using Scramble.InGame.Model;
using Scramble.InGame.Controller;

/// <summary>
/// ステージのビュー
/// </summary>
public class StageRootView : MonoBehaviour
{
	/// <summary>
	/// アニメーター
	/// </summary>
	private Animator m_animator;

	/// <summary>
	/// リプレイモードか？
	/// </summary>
	private bool m_isReplay;
	/// <summary>
	/// 開始時
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// 更新した時
	/// </summary>
	void Update()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(InGameController igc)
	{
		// The Animator is looked up only here, so the other methods require Initialize to have
		// run.
		this.m_animator = this.GetComponent<Animator>();
		this.m_isReplay = igc.IsReplayMode();
	}

	/// <summary>
	/// ゲーム開始アニメ
	/// </summary>
	public void playAnimGameStart()
	{
		// Online, the side follows the board location, and NEGATIVE puts the player on the other
		// side. Offline, the side stays true and a replay or quest flag is set instead.
		bool player_side = true;

		if( Scramble.InGame.Utility.IsOnlineBattleMode() )
		{
			if( Scramble.InGame.Utility.GetBoardAbsoluteLocation() == Board.AbsoluteLocation.NEGATIVE )
			{
				player_side = false;
			}
		}
		else
		{
			if( this.m_isReplay == true )
			{
				this.m_animator.SetBool("replay",true);
			}
			else
			{
				this.m_animator.SetBool("quest",true);
			}
		}
		this.m_animator.SetBool("player_side",player_side);
		this.m_animator.SetBool("stage_open",true);
	}

	/// <summary>
	/// リザルト:勝者再生
	/// </summary>
	public void PlayResultWin(Player player)
	{
		// For a lord asset ID "x", this plays the state "result_x_win_cam" on layer 3.
		string anime_name = "result_" + player.GetLordAssetID() + "_win_cam";
		m_animator.Play(anime_name, 3);
	}
	
	/// <summary>
	/// リザルト:敗者再生
	/// </summary>
	public void PlayResultLose(Player player)
	{
		string anime_name = "result_" + player.GetLordAssetID() + "_lose_cam";
		m_animator.Play(anime_name, 3);
	}
	
	/// <summary>
	/// リザルト:引き分け再生
	/// </summary>
	public void playResultDraw(Player player)
	{
		// A draw plays the same camera as a loss.
		this.PlayResultLose(player);
	}

	/// <summary>
	/// メインカメラの揺れアニメーションを開始する
	/// </summary>
	public void ShakeMainCamera(int shakeLevel)
	{
		// Only levels 1–3 are accepted; level 2, for example, fires "cam_shake_02". Other levels
		// do nothing.
		if(shakeLevel < 1 || shakeLevel > 3 ){ return; }
		string triggerName = "cam_shake_0" + shakeLevel.ToString();
		this.m_animator.SetTrigger(triggerName);
	}
}
