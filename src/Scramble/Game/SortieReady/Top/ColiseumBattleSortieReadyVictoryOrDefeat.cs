/*
 * Shows the coliseum win count as text and the losses as a row of defeat markers. Setup resets
 * everything first. After a fresh win it shows one win less, so ForceSetWinCount can reveal the
 * true count later. After a fresh loss the newest marker is hidden with its tween enabled, then
 * shown with a sound one second later.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using Scramble.Game.Master;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SortieReady.Top
{
    /// <summary>
    /// コロシアムの勝敗周りのUIまとめ
    /// </summary>
    public class ColiseumBattleSortieReadyVictoryOrDefeat : MonoBehaviour
    {
		[System.Serializable]
		private class DefeatObject
		{
			[SerializeField] private GameObject defeatObj;
			[SerializeField] private YTween tween;

			public bool isDefeat { set { defeatObj.SetActive(value); } }
			public bool isTween { set { tween.enabled = value; } }
		}


		[SerializeField] private Text m_victoryCountText;		// 現在の勝利数
		[SerializeField] private DefeatObject[] m_defeatList = null;     // 表示する敗北の数

		/// <summary>
		/// The actual win count from Setup, used by ForceSetWinCount.
		/// </summary>
		private int m_winCount = 0;       // 勝利数格納

		private DefeatObject m_loseAnimObj; //敗北時に表示するUI

		public void Setup(UserColiseumData data, ColiseumBattleSortieReadyTop.eWinCode winCode)
		{
			Init();

			// Without user data the reset state stays: 0 wins and no markers.
			if (data == null)
			{
				return;
			}

			m_winCount = data.win_count;
			SetVictory(data.win_count, winCode);
			SetDefeat(data.lose_count, winCode);

			if (winCode == ColiseumBattleSortieReadyTop.eWinCode.Lose)
			{
				StartCoroutine(PlayLoseAnim());
			}
		}

		/// <summary>
		/// 強制カウントアップ
		/// </summary>
		public void ForceSetWinCount()
		{
			m_victoryCountText.text = m_winCount.ToString();
        }

        private void SetVictory(int winCount, ColiseumBattleSortieReadyTop.eWinCode winCode)
        {
            if (winCode == ColiseumBattleSortieReadyTop.eWinCode.Win)
            {
                // For example, win_count 4 with Win shows 3.
                winCount--;
            }


            m_victoryCountText.text = winCount.ToString();

        }

		/// <summary>
		/// 敗北カウントの設定
		/// </summary>
		/// <param name="loseCount"></param>
		/// <param name="winCode"></param>
        private void SetDefeat(int loseCount, ColiseumBattleSortieReadyTop.eWinCode winCode)
		{
			m_loseAnimObj = null;
			for (int i = 0; i < m_defeatList.Length; i++)
			{
				// Markers before index loseCount are shown. For example, loseCount 2 with four
				// markers lights the first two.
				m_defeatList[i].isDefeat = (i < loseCount);
			}

			if (winCode == ColiseumBattleSortieReadyTop.eWinCode.Lose)
			{
				// The newest loss marker, at index loseCount minus one, gets its tween and is
				// hidden so PlayLoseAnim can reveal it.
				m_defeatList[loseCount - 1].isTween = true;
				m_defeatList[loseCount - 1].isDefeat = false;

				m_loseAnimObj = m_defeatList[loseCount - 1];
			}
        }

		/// <summary>
		/// 敗北時のアニメーション
		/// </summary>
		/// <returns></returns>
		private IEnumerator PlayLoseAnim()
		{
			// Plays only when SetDefeat, which runs first in Setup, picked a marker.
			if (m_loseAnimObj == null) yield break;

			yield return new WaitForSeconds(1.0f);

			m_loseAnimObj.isDefeat = true;

			var res = SoundNameList.GetResource( SoundNameList.SE.COLISEUM_LOSE_COUNT );
			SoundSystem.instance.Play(res);
		}


		/// <summary>
		/// Puts the text and every marker back to the empty state before each Setup.
		/// </summary>
		private void Init()
		{
			m_victoryCountText.text = 0.ToString();
			foreach (DefeatObject obj in m_defeatList)
			{
				obj.isDefeat = false;
				obj.isTween = false;
			}
		}
	}
}
