/*
 * Keeps one timer per string key. Each timer lives on its own GameObject, named "SingletonTimer_"
 * plus the key, which survives scene loads. Instance creates the timer on the first request for a
 * key and returns the same one afterwards. While started, Update adds each frame's delta time to
 * the value. The value wraps to zero past MAX_TIME, and TimerReset zeroes it and stops the timer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norberex.Util
{
	/// <summary>
	/// Timer保持のSingleton
	/// </summary>
	public class SingletonTimer : MonoBehaviour
	{
		#region Private Field

		/// <summary>
		/// This static map is shared by all keys and is never cleared here.
		/// </summary>
		private static Dictionary<string, SingletonTimer> m_timerList = new Dictionary<string, SingletonTimer>();

		/// <summary>
		/// Time.deltaTime is in scaled seconds, so this limit is about 27.8 hours of scaled time.
		/// </summary>
		private const float MAX_TIME = 100000f;		//!<リセットタイム
		private float m_timeValue = 0f;				//!<タイマー

		private bool m_isPlaying = false;			//!<判定

		#endregion

		#region Public Field

		/// <summary>
		/// タイマー
		/// </summary>
		public float TimeValue
		{
			get
			{
				return m_timeValue;
			}
		}

		#endregion

		#region Public Method

		/// <summary>
		/// Timer取得
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static SingletonTimer Instance( string key )
		{
			if( m_timerList.ContainsKey( key ) == false )
			{
				//タイマーを格納するためのオブジェクト作成
				var newObj = new GameObject();
				newObj.name = "SingletonTimer_" + key;
				// The timer object is kept across scene loads, so its value carries over between
				// scenes.
				DontDestroyOnLoad( newObj );

				//GameObjectにScriptを付与する
				var singletonTimer = newObj.AddComponent<SingletonTimer>();

				//Dictionaryに格納
				m_timerList.Add( key, singletonTimer );
			}
			return m_timerList[key];
		}

		/// <summary>
		/// Timerスタート
		/// </summary>
		public void TimerStart()
		{
			m_isPlaying = true;
		}

		/// <summary>
		/// Timerストップ
		/// </summary>
		public void TimerStop()
		{
			m_isPlaying = false;
		}

		/// <summary>
		/// Timerリセット
		/// </summary>
		public void TimerReset()
		{
			m_timeValue = 0;
			// A reset also stops the timer, so TimerStart must be called again before it counts.
			TimerStop();
		}

		#endregion

		#region Private Method

		private void Update()
		{
			//稼動中のみ
			if( m_isPlaying == true )
			{
				//タイマー加算
				m_timeValue += Time.deltaTime;

				//リセット
				if( m_timeValue > MAX_TIME )
				{
					// The value wraps straight to zero instead of subtracting MAX_TIME, so the
					// overshoot in that frame is lost.
					m_timeValue = 0;
				}
			}
		}

		#endregion
	}
}
