using System;
using UnityEngine;
using CriMana;

namespace Scramble.Lib.CRIWrapper
{
	/// <summary>
	/// このオブジェクトでCRI Manaのムービーを再生する
	/// </summary>
	public class MovieAttacher : MonoBehaviour
	{
		/// <summary> 再生終了コールバック </summary>
		public delegate void OnFinishedCallback();

		/// <summary> 描画とフレームスキップの設定 </summary>
		[Serializable]
		public class Quarity
		{
			public int draw;
			public int skip;
		}

		/// <summary> 描画品質 </summary>
		public Quarity quarity = new Quarity();

		/// <summary> 開始時に再生するムービー（空なら再生しない） </summary>
		public string defaultFileName = string.Empty;

		/// <summary> 開始時に再生するムービー </summary>
		public string MoviePath
		{
			get { return defaultFileName; }
			set { defaultFileName = value; }
		}

		private Player m_player = null;
		private OnFinishedCallback m_onFinished = null;

		/// <summary> プレイヤー </summary>
		public Player player
		{
			get
			{
				if (m_player == null)
				{
					m_player = new Player();
				}
				return m_player;
			}
		}

		/// <summary> プレイヤーの状態 </summary>
		public Player.Status status { get { return player.status; } }

		/// <summary> 再生中か（準備中も含む） </summary>
		public bool playing
		{
			get
			{
				Player.Status s = status;
				return s != Player.Status.Stop && s != Player.Status.PlayEnd && s != Player.Status.Error;
			}
		}

		private void Start()
		{
			// The path is read here, after every Awake on the object has had the chance to set it.
			if (!string.IsNullOrEmpty(defaultFileName) && !playing)
			{
				PlayMovie(defaultFileName);
			}
		}

		private void Update()
		{
			if (m_player == null)
			{
				return;
			}
			m_player.Update();
			if (m_player.status == Player.Status.PlayEnd && m_onFinished != null)
			{
				OnFinishedCallback callback = m_onFinished;
				m_onFinished = null;
				callback();
			}
		}

		/// <summary>
		/// ムービー再生（再生中のものは止める）
		/// </summary>
		/// <param name="path"> ファイルパス </param>
		/// <param name="loop"> ループするか </param>
		/// <param name="callback"> 再生終了時に呼ばれる（ループ時は呼ばれない） </param>
		public void PlayMovie(string path, bool loop = false, OnFinishedCallback callback = null)
		{
			player.Stop();
			m_onFinished = callback;
			player.SetFile(path);
			player.SetQuality(quarity.draw, quarity.skip);
			player.Loop(loop);
			player.Start();
		}

		/// <summary>
		/// 続けて再生するムービーの再生
		/// </summary>
		public void PlayMovieSub(string path, bool loop, OnFinishedCallback callback)
		{
			PlayMovie(path, loop, callback);
		}

		/// <summary>
		/// ムービー停止
		/// </summary>
		/// <param name="isCallback"> 再生終了を待つ側へ終了コールバックで知らせるか </param>
		/// <param name="callback"> 停止後に呼ばれる </param>
		public void StopMovie(bool isCallback = true, OnFinishedCallback callback = null)
		{
			OnFinishedCallback finished = m_onFinished;
			m_onFinished = null;
			player.Stop();
			if (isCallback && finished != null)
			{
				finished();
			}
			if (callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// ムービーの一時停止
		/// </summary>
		public void PauseMovie(bool sw)
		{
			player.Pause(sw);
		}
	}
}
