/*
 * Drives a soul gauge for menus. ForceSet draws a value at once, while Setup starts a coroutine
 * that counts the shown number from prev to now over about m_playTime seconds and then runs the
 * stored callback. Both use the user's level for the card, or 1 when the user has no such card,
 * and look up the soul needed for the next level.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Master;

namespace Scramble.Game.Common.Performance
{
	/// <summary>
	/// メニュー専用ソウルゲージ.
	/// </summary>
	public class MenuParts_SoulGauge: MonoBehaviour
	{
		[SerializeField]
		private ScrambleImage m_gauge = null;
		[SerializeField]
		private Text m_perText = null;
		[SerializeField]
		private GameObject m_fullObj = null;
		[SerializeField]
		private float m_playTime = 1f;

		private System.Action m_callback = null;

		//フルチェック
		private bool fullActive
		{
			set
			{
				if (m_fullObj != null) m_fullObj.SetActive(value);
			}
		}

		//強制セット
		public void ForceSet(int now, CardMasterData master)
		{
			UserCardData user = UserCardData.GetWithCardId(master.id);
			int level = (user == null)? 1 : user.level;
			int max = GetNeedSoul(level, master.rarity_enum);
			// A need of 0 is shown as MAX rather than as a number.
			string maxStr = (max == 0)? "MAX" : string.Format("{0:#,0}", max);

			// When max is 0 the float division gives infinity or NaN instead of throwing, and max
			// <= now turns the full marker on for any count of 0 or more.
			m_gauge.fillAmount = (float)now / max;
			m_perText.text = string.Format("{0:#,0}", now) + "/" + maxStr;
			fullActive = max <= now;
		}

		//セットアップ
		public void Setup(int now, int prev, CardMasterData master, System.Action callback)
		{
			m_callback = callback;

			StartCoroutine(PlayGauge(now, prev, master));
		}

		private IEnumerator PlayGauge(int now, int prev, CardMasterData master)
		{
			UserCardData user = UserCardData.GetWithCardId(master.id);
			int level = (user == null)? 1 : user.level;
			int max = GetNeedSoul(level, master.rarity_enum);
			int shownSoul = prev;
			string maxStr = (max == 0)? "MAX" : string.Format("{0:#,0}", max);

			bool isFull = max <= shownSoul;
			{
				m_gauge.fillAmount = (float)shownSoul / max;
				m_perText.text = string.Format("{0:#,0}", shownSoul) + "/" + maxStr;
				fullActive = isFull;
			}

			float t = 0f;
			while(shownSoul != now)
			{
				// t grows by deltaTime / m_playTime, so the count takes about m_playTime seconds;
				// Lerp clamps t at 1, so shownSoul ends exactly at now.
				t += Time.deltaTime / m_playTime;
				shownSoul = (int)Mathf.Lerp(prev, now, t);
				m_gauge.fillAmount = (float)shownSoul / max;
				m_perText.text = string.Format("{0:#,0}", shownSoul) + "/" + maxStr;
				// The full marker is switched on only once, the first time the count reaches max,
				// and is never switched off during the count.
				if(max <= shownSoul && !isFull)
				{
					isFull = true;
					fullActive = isFull;
				}
				yield return null;
			}

			// The callback runs only after shownSoul equals now, and Setup must be given a
			// non-null callback because it is called without a check.
			m_callback();
		}


		//必要素材数取得
		private int GetNeedSoul(int level, CardMasterData.eRarity rarity)
		{
			AbstractList data = Scramble.Lib.Api.ServerDataPool.Instance.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.CardCompositeTablesMasterData);
			var tables = data.GetDataAll<CardCompositeTablesMasterData>();
			// Rows are matched on level + 1 and the card's rarity, so a level 3 card uses the
			// level 4 row; the first matching row wins.
			var table = tables.FirstOrDefault((item) => (item.level == level + 1 && item.rarity == (int)rarity));
			if(table == null) return 0;
			return table.need_medal;
		}
	}
}
