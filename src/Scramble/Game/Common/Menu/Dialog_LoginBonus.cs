/*
 * Lays out the login bonus dialog around today's place in a reward table: a yesterday, today and
 * tomorrow node, plus one node for the special reward. Day counts are 1-based, and the index
 * properties turn them into 0-based table rows. SetNodeData and CalcNextSpecialDay read
 * m_todayCount, m_specialDay and m_loginBonusTableMaster, which start at -1 or null, so these must
 * be set before either runs; Open itself only starts the open sequence.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib;

namespace Scramble.Game.Common.Menu
{
	/// <summary>ログインボーナス</summary>
	public class Dialog_LoginBonus : DialogBase
	{
		/// <summary>閉じるボタン</summary>
		[SerializeField] private Button m_closeButton;

		/// <summary>特別ボーナス</summary>
		[SerializeField] private LoginBonusIconNode m_specialBonusNode;

		/// <summary>毎日ボーナス</summary>
		[SerializeField] private LoginBonusIconNode[] m_dayBonusNodes;

		/// <summary>メッセージテキスト</summary>
		[SerializeField] private Text m_messageText;

		/// <summary>期間テキスト</summary>
		[SerializeField] private Text m_periodText;

		/// <summary>ログインボーナスマスターデータ</summary>
		private LoginBonusMasterData m_loginBonusMaster;

		/// <summary>ログインボーナステーブルマスターデータ</summary>
		private LoginBonusRewardTableMasterData[] m_loginBonusTableMaster;

		/// <summary>現在のログイン日数</summary>
		private int m_todayCount = -1;

		/// <summary>特別ログイン日数</summary>
		private int m_specialDay = -1;

		/// <summary>今日の場所</summary>
		private int m_todayNodeIndex = -1;

		//ログインボーナスの日(m_loginBonusMaster.loginbonus_reward_tables の要素番号+1 してやる事）
		enum DayList
		{
			Yesterday,
			Today,
			Tommorow,
		}

		private int todayIndex
		{
			get
			{
				// 今日が何日目かをゼロから始まるインデックスに変換して返す
				return m_todayCount - 1;
			}
		}

		private int SpecialDayIndex
		{
			get
			{
				// 特別ログイン日数をゼロから始まるインデックスに変換して返す
				return m_specialDay - 1;
			}
		}

		/// <summary>
		/// Zero on the special day itself; e.g. special day 7 seen on day 5 gives 2.
		/// </summary>
		private int SubSpecialDay//SpecialDay - Today
		{			
			get
			{
				// 今日から特別ボーナス日までの日数を計算する
				return m_specialDay - m_todayCount;
			}
		}

		void Start()
		{
			
		}

		public void Open(LoginBonusData loginBonusData)
        {
			// オープン処理開始
			Init();
		}

		/// <summary>ダイアログを閉じる</summary>
		private void Close()
		{
			OnClose(m_closeButton.gameObject);
		}

		/// <summary>ログインボーナスのノード毎にセットアップする</summary>
		private void SetNodeData()
		{
			// ログイン数が１か１以外か
			if (m_todayCount == 1)
			{
				// ログイン数が１日なら前日のボーナスノードは非表示にする
				m_dayBonusNodes[0].gameObject.SetActive(false);

				// 今日のボーナスノードに今日のデータをセットする、受取済みの設定
				m_dayBonusNodes[1].Setup(m_todayCount, this.m_loginBonusTableMaster[this.todayIndex].reward_id1, true);

				// 明日のボーナスノードに明日のデータをセットする、未受取の設定
				m_dayBonusNodes[2].Setup(m_todayCount + 1, this.m_loginBonusTableMaster[this.todayIndex + 1].reward_id1, false);

				// 明日のボーナスノードをエフェクト付きの再生に切り替える
				m_dayBonusNodes[2].PlayNextEffect();

				// アイコンノードの配置場所を設定する
				m_todayNodeIndex = 0;
			}
			else if (m_todayCount == this.m_loginBonusTableMaster.Length)
			{
				// ログインボーナス日数と今日の数を比較して一緒だったら
				// 最終日なので明日のボーナスノードは非表示にする
				int lastDay = m_loginBonusTableMaster.Length;
				// On the last day the table has no row for tomorrow, so the third node is hidden
				// instead of being filled. The first branch does read row index 1 for tomorrow, so
				// it needs a table of at least two rows.
				m_dayBonusNodes[2].gameObject.SetActive(false);

				// 昨日のボーナスノードに昨日のデータをセットする、受取済みの設定
				m_dayBonusNodes[0].Setup(lastDay - 1, this.m_loginBonusTableMaster[this.todayIndex - 1].reward_id1, true);

				// 今日のボーナスノードに今日のデータをセットする、受取済みの設定
				m_dayBonusNodes[1].Setup(lastDay, this.m_loginBonusTableMaster[this.todayIndex].reward_id1, true);

				// アイコンノードの配置場所を設定する
				m_todayNodeIndex = 3;
			}
			else
			{
				// 昨日のボーナスノードに昨日のデータをセットする、受取済みの設定
				m_dayBonusNodes[0].Setup(m_todayCount - 1, this.m_loginBonusTableMaster[this.todayIndex - 1].reward_id1, true);

				// 今日のボーナスノードに今日のデータをセットする、受取済みの設定
				m_dayBonusNodes[1].Setup(m_todayCount, this.m_loginBonusTableMaster[this.todayIndex].reward_id1, true);

				// 明日のボーナスノードに明日のデータをセットする、未受取の設定
				m_dayBonusNodes[2].Setup(m_todayCount + 1, this.m_loginBonusTableMaster[this.todayIndex + 1].reward_id1, false);

				// 明日のボーナスノードをエフェクト付きの再生に切り替える
				m_dayBonusNodes[2].PlayNextEffect();
			}

			// 今日から特別ログイン日の差分を求める
			int daysLeft = m_specialDay - m_todayCount;
			// On the special day the "あとn日で" phrase is removed; otherwise every "n" becomes the
			// count, e.g. 3 days left turns "あとn日で" into "あと3日で". The same flag is passed to the
			// special node's setup.
			bool hideText = (daysLeft == 0);
			// メッセージを特別報酬までの日数で書き換える
			if (hideText)
				m_messageText.text = m_messageText.text.Replace("あとn日で", string.Empty);
			else
				m_messageText.text = m_messageText.text.Replace("n", daysLeft.ToString());

			// 特別ログインのボーナスノードに特別報酬日数(上書き)と特別報酬日数にたどり着いている場合、特別報酬の個数を表示又は非表示にして初期化する
			m_specialBonusNode.Setup(m_specialDay, this.m_loginBonusTableMaster[this.SpecialDayIndex].reward_id2, hideText);

			// 特別ログイン日のノードをエフェクト付きの再生に切り替える
			m_specialBonusNode.PlayNextEffect();
		}

		/// <summary>次のログインボーナスの特別日数を計算してかえす</summary>
		private int CalcNextSpecialDay(int nowDay)
		{
			// Returns the 1-based day of the first row from today onward whose reward_id2 is
			// positive. If today's own row qualifies, the next qualifying day after today replaces
			// it when one exists. Returns 99 when no row qualifies.
			int ret = -1;
			for (int i = nowDay - 1; i < this.m_loginBonusTableMaster.Length; i++)
			{
				if (m_loginBonusTableMaster[i].reward_id2 > 0)
				{
					if (ret != -1)
					{
						// E.g. special rows on days 7 and 14: from day 5 the hit on day 14 breaks
						// the loop and 7 is kept; from day 7, ret equals nowDay, so 14 replaces
						// it.
						if (nowDay < ret) { break; }
					}
					ret = i + 1;
				}
			}

			if (ret != -1)
			{
				return ret;
			}
			return 99;
		}
	}
}
