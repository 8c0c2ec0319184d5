/*
 * Shows the remaining time as minutes and zero-padded seconds. nowSec clamps negative values to 0,
 * and Update redraws both labels every frame from its current value, skipping the redraw while
 * either label is unassigned.
 */
using UnityEngine;
using Scramble.InGame.Model;
using Scramble.InGame.Controller;

namespace Scramble.InGame.View
{	
	/// <summary>
	/// タイマービュー
	/// </summary>
	public class TimerView : MonoBehaviour
	{
		[SerializeField] private UnityEngine.UI.Text m_timeMin;
		[SerializeField] private UnityEngine.UI.Text m_timeSec;
		/// <summary>
		/// The timer shows 10 seconds until a caller assigns nowSec.
		/// </summary>
		private int m_nowSec = 10;
		public int nowSec
		{
			get { return this.m_nowSec; }
			set
			{
				this.m_nowSec = value;
				// Negative values become 0, so the display never shows a negative time.
				if (this.m_nowSec < 0)
				{
					this.m_nowSec = 0;
				}
			}
		}

		void Start()
		{
		}

		void Update()
		{
			if (this.m_timeMin == null)
			{
				return;
			}
			if (this.m_timeSec == null)
			{
				return;
			}
			this.UpdateTimer(this.m_nowSec);
		}

		
		/// <summary>
		/// ゲーム内の残り時間求める
		/// </summary>
		private void UpdateTimer(int nowSec)
		{
			//残り時間(分)
			int minute = nowSec / 60;
			//残り時間(秒)
			int sec = nowSec % 60;
			string secString;
			// For 125 seconds, the minute is 2 and the second is 5, so the labels read "2" and
			// "05".
			if (sec < 10)
			{
				secString = "0" + sec.ToString();
			}
			else
			{
				secString = sec.ToString();
			}
			this.m_timeSec.text = secString;
			this.m_timeMin.text = minute.ToString();
		}

	}
}
