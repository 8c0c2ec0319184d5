/*
 * Shows a player's stamp balloon for about 2.4 seconds. Open activates the balloon, resets the
 * scale tween and starts the timer. The stamp ID then chooses between a movie cut-in for the
 * player's character (IDs 1–3) or a fixed text (IDs 4–6), each with a matching voice line. Update
 * counts the timer down and calls Close once it drops below zero; ForceClose closes early.
 */
using UnityEngine;
using Scramble.InGame.Model;
using Scramble.Lib.File;

namespace Scramble.InGame.View
{	
	/// <summary>
	/// スタンプを表示するビュー
	/// </summary>
	public class StampBaloon : MonoBehaviour
	{
		[SerializeField] private GameObject m_textRoot;
		[SerializeField] private GameObject m_movieRoot;
		[SerializeField] private YTweenScale m_tweenScale;
		[SerializeField] private UnityEngine.UI.Text m_text;
		[SerializeField] private Scramble.Lib.CRIWrapper.MovieAttacher m_movie;
		private float m_openTimer;

		//--------------------------------
		// UnityEngine.MonoBehaviour
		//--------------------------------
		
		void Update()
		{
			// A timer of zero or less means no countdown is running.
			if (this.m_openTimer > 0)
			{
				this.m_openTimer -= Time.deltaTime;
				// With 2.4 s and 60 fps, this becomes true on roughly the 145th frame.
				if (this.m_openTimer < 0)
				{
					this.Close();
				}
			}
		}

		//--------------------------------
		// 外部向けメソッド
		//--------------------------------

		/// <summary>
		/// 表示させる
		/// </summary>
		public void Open(Player player, int emoId)
		{
			this.gameObject.SetActive(true);
			this.m_tweenScale.ResetTween();
			this.m_openTimer = 2.4f;
			
			// Other IDs still show the balloon and start the timer, but do not change the text or
			// movie and play no voice.
			switch(emoId)
			{
				case 1:
					// The movie path is built from the player's lord asset ID, so each character
					// has its own cut-in.
					this.OpenMovie(player, ResourceFile.GetFilePath(CutinPath.GetStampLaughCutinPath(player.GetLordAssetID())));
					player.PlayVoiceHappy();
					break;
				case 2:
					this.OpenMovie(player, ResourceFile.GetFilePath(CutinPath.GetStampAngryCutinPath(player.GetLordAssetID())));
					player.PlayVoiceAngly();
					break;
				case 3:
					this.OpenMovie(player, ResourceFile.GetFilePath(CutinPath.GetStampSadCutinPath(player.GetLordAssetID())));
					player.PlayVoiceSad();
					break;
				case 4:
					this.OpenText(player, "よろしく！");
					player.PlayVoiceYoroshiku();
					break;
				case 5:
					this.OpenText(player, "ありがとう！");
					player.PlayVoiceThankYou();
					break;
				case 6:
					this.OpenText(player, "やるな！");
					player.PlayVoiceYaruna();
					break;
			}
	
		}


		/// <summary>
		/// 強制的に閉じる
		/// </summary>
		public void ForceClose()
		{
			this.Close();
		}

		//--------------------------------
		// 内部処理
		//--------------------------------
		
		/// <summary>
		/// 文章表示
		/// </summary>
		private void OpenText(Player player, string msg)
		{
			// Only one of the text root and the movie root is active at a time. OpenMovie switches
			// them the other way.
			this.m_textRoot.gameObject.SetActive(true);
			this.m_movieRoot.gameObject.SetActive(false);
			this.m_text.text = msg;
		}

		/// <summary>
		/// ムービー表示
		/// </summary>
		private void OpenMovie(Player player, string path)
		{
			this.m_textRoot.gameObject.SetActive(false);
			this.m_movieRoot.gameObject.SetActive(true);
			this.m_movie.PlayMovie(path, false, null);
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public void Close()
		{
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// 開いている？
		/// </summary>
		public bool IsOpened()
		{
			// Reports the object's own active flag, which Open sets and Close clears.
			return this.gameObject.GetActive();
		}
	}
}
