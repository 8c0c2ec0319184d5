/*
 * Birth year and month entry dialog that fills two dropdowns, the years from m_beginYear to
 * m_LastYear and the months 1 to 12. Open positions each dropdown's scroll content at the selected
 * row and wires the OK and cancel buttons. The one-argument Open is for first entry and leaves OK
 * switched off. The three-argument Open preselects given values and shows their texts. The tap and
 * select handlers hide a message text, show the value text, and enable OK once both value texts
 * are active. OpenConfirmation reads the chosen option strings and, after this dialog has closed,
 * clears both dropdowns and opens the confirmation dialog with the year, month and stored
 * callback.
 */
using System;
using System.Collections.Generic;
using Norberex.BaseSystem.Sound;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Sound;
using Scramble.Game.Common;
using Scramble.Lib.Util;
using UnityEngine.UI;
using UnityEngine;

public class Dialog_AgeVerification : DialogBase
{
	//生年のドロップダウンリスト
	[SerializeField] Dropdown m_yearDropDown;
	//生年のスクロール
	[SerializeField] ScrollRect m_yearScroll;
	//生年のRectト関連のランスフォーム
	[SerializeField] RectTransform m_yearTrans;
	//誕生日のドロップダウンリスト
	[SerializeField] Dropdown m_monthDropDown;
	//誕生日のスクロール
	[SerializeField] ScrollRect m_monthScroll;
	//誕生日のRectト関連のランスフォーム
	[SerializeField] RectTransform m_monthTrans;
	//OKボタン
	[SerializeField] Button m_okButton;
	[SerializeField] MenuParts_ButtonSwitch m_okSwitchButton;
	//キャンセルボタン
	[SerializeField] Button m_cancelButton;
	//生まれ年ドロップダウンリストのText
	[SerializeField] Text m_yearText;
	//誕生日ドロップダウンリストのText
	[SerializeField] Text m_monthText;
	//生まれ年ドロップダウンリストのメッセージText
	[SerializeField] Text m_yearMessageText;
	//誕生日ドロップダウンリストのメッセージText
	[SerializeField] Text m_monthMessageText;

	//コールバック
	private Action m_callback = null;
	//初期化フラグ
	bool isInit = false;

	//スタート年
	[SerializeField] private int m_beginYear = 1910;
	//最終年
	[SerializeField] private int m_LastYear = 2010;
	//デバフォルトのスタート年
	[SerializeField] private int m_thresholdYear = 1960;

	//年のリスト
	private List<string> m_yearList = new List<string>();
	//月のリスト
	private List<string> m_monthList = new List<string>();

	//ここから始めるとき用の生年月日登録ダイアログ
	public void Open(Action callback = null)
	{
		//年リストを追加する
		int lDefaultYear = -1;
		// Appends every year in the range and remembers m_thresholdYear as the default. With the
		// serialized defaults 1910 to 2010 and 1960, that gives 101 options and a default index of
		// 50. If the threshold lies outside the range, lDefaultYear stays -1 and the index written
		// below is negative.
		for (int i = m_beginYear; i <= m_LastYear; i++)
		{
			// The lists are only appended to here; they are emptied in the close callback set in
			// OpenConfirmation.
			m_yearList.Add(i.ToString());
			if (i == m_thresholdYear && lDefaultYear == -1)
			{
				lDefaultYear = i;
			}
		}
		m_yearDropDown.AddOptions(m_yearList);
		m_yearDropDown.value = lDefaultYear - m_beginYear;
		// Scroll offset is the selected index times the height of m_yearTrans, so index 50 with a
		// 40-unit row gives a y of 2000.
		m_yearScroll.content.localPosition = new Vector2(m_yearScroll.content.localPosition.x,
			m_yearDropDown.value * m_yearTrans.sizeDelta.y);

		// Option text for month m is m itself, so month m sits at index m - 1.
		for (int i = 1; i <= 12; i++)
		{
			m_monthList.Add(i.ToString());
		}
		//月リストを設定
		m_monthDropDown.AddOptions(m_monthList);

		m_callback = callback;

		//OKボタンを押したときの処理
		m_okSwitchButton.SetOnListener(() => { OpenConfirmation(); });
		// OK stays off until a tap or select handler sees both value texts active.
		m_okSwitchButton.SwitchButton(false);

		//キャンセルボタンを押したときの処理
		m_cancelButton.onClick.AddListener(() => { OnClose(m_cancelButton.gameObject); });

		//初期化完了
		isInit = true;
	}

	//生年月日変更ダイアログ
	public void Open(int year, int month, Action callback = null)
	{
		for (int i = m_beginYear; i <= m_LastYear; i++)
		{
			m_yearList.Add(i.ToString());
		}
		m_yearDropDown.AddOptions(m_yearList);
		// Index is the year minus the first year, so 1985 with the default range maps to index 75.
		m_yearDropDown.value = year - m_beginYear;
		m_yearScroll.content.localPosition = new Vector2(m_yearScroll.content.localPosition.x,
			m_yearDropDown.value * m_yearTrans.sizeDelta.y);
		// The values are already known, so the value texts are shown at once; this lets
		// OpenConfirmation's active-text check pass without a new tap.
		m_yearMessageText.gameObject.SetActive(false);
		m_yearText.gameObject.SetActive(true);

		for (int i = 1; i <= 12; i++)
		{
			m_monthList.Add(i.ToString());
		}
		//月リストを設定
		m_monthDropDown.AddOptions(m_monthList);
		// Month 4 maps to index 3, the option "4".
		m_monthDropDown.value = month - 1;
		m_monthScroll.content.localPosition = new Vector2(m_monthScroll.content.localPosition.x,
			m_monthDropDown.value * m_monthTrans.sizeDelta.y);
		m_monthMessageText.gameObject.SetActive(false);
		m_monthText.gameObject.SetActive(true);

		m_callback = callback;

		//OKボタンを押したときの処理
		m_okSwitchButton.SetOnListener(() => { OpenConfirmation(); });
		// This off state is followed below by SwitchButton(true), so this dialog opens with OK
		// enabled.
		m_okSwitchButton.SwitchButton(false);

		//キャンセルボタンを押したときの処理
		m_cancelButton.onClick.AddListener(() => { OnClose(m_cancelButton.gameObject); });

		//ボタン切り替えアニメーション
		m_okSwitchButton.SwitchButton(true);

		//初期化完了
		isInit = true;
	}

	//確認ダイアログを開く
	void OpenConfirmation()
	{
		//まだ年の選択をしていない場合
		if (!m_yearText.gameObject.activeSelf || !m_monthText.gameObject.activeSelf)
		{
			// Either value text still hidden means a value was never chosen, so nothing happens.
			return;
		}

		// Option texts are the decimal strings built in Open, so they parse back to the year and
		// month.
		int year = int.Parse(m_yearDropDown.options[m_yearDropDown.value].text);
		int month = int.Parse(m_monthDropDown.options[m_monthDropDown.value].text);

		// Runs only once the close has completed. Clearing the lists and options here means a
		// later Open starts from empty dropdowns.
		OnCloseCompleteCallback = () =>
		{
			m_yearList.Clear();
			m_monthList.Clear();
			m_yearDropDown.ClearOptions();
			m_monthDropDown.ClearOptions();
			//確認画面を出す
			ScrambleDialogUtil.ShowDialog_AgeVerificationConfirmation(year, month, m_callback);
		};
		OnClose(m_okButton.gameObject);
	}

	//年を押したとき
	public void OnTapYear()
	{
		// In the SwitchButton argument below, == binds tighter than &&, so it reads as year text
		// active AND (month text active == true), that is, both active.
		bool lIsActive = true;
		m_yearMessageText.gameObject.SetActive(false);
		m_yearText.gameObject.SetActive(true);
		//ボタン切り替えアニメーション
		m_okSwitchButton.SwitchButton(m_yearText.gameObject.activeSelf && m_monthText.gameObject.activeSelf == lIsActive);
		// Opens the dropdown list itself after the value text is made visible.
		m_yearDropDown.Show();
	}

	//月を押したとき
	public void OnTapMonth()
	{
		bool lIsActive = true;
		m_monthMessageText.gameObject.SetActive(false);
		m_monthText.gameObject.SetActive(true);
		//ボタン切り替えアニメーション
		m_okSwitchButton.SwitchButton(m_yearText.gameObject.activeSelf && m_monthText.gameObject.activeSelf == lIsActive);
		m_monthDropDown.Show();
	}

	//年を選択したとき
	public void OnSelectYear()
	{
		bool lIsActive = true;

		//初期化してなかったら弾く
		if (!isInit)
		{
			// Selections reported before Open has finished are ignored, so no sound or scroll
			// change happens during setup.
			return;
		}

		//SE
		SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GENERAL), null, 0f);
		//スクロールを変更
		m_yearScroll.content.localPosition = new Vector2(m_yearScroll.content.localPosition.x,
			m_yearDropDown.value * m_yearTrans.sizeDelta.y);
		// Marks the year as chosen, which is what OpenConfirmation checks.
		m_yearText.gameObject.SetActive(true);
		m_yearMessageText.gameObject.SetActive(false);

		//ボタン切り替えアニメーション
		m_okSwitchButton.SwitchButton(m_yearText.gameObject.activeSelf && m_monthText.gameObject.activeSelf == lIsActive);
	}

	//月を選択したとき
	public void OnSelectMonth()
	{
		bool lIsActive = true;

		//SE
		SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GENERAL), null, 0f);
		//スクロールを変更
		m_monthScroll.content.localPosition = new Vector2(m_monthScroll.content.localPosition.x,
			m_monthDropDown.value * m_monthTrans.sizeDelta.y);
		// Marks the month as chosen, which OpenConfirmation checks together with the year.
		m_monthText.gameObject.SetActive(true);
		m_monthMessageText.gameObject.SetActive(false);

		//ボタン切り替えアニメーション
		m_okSwitchButton.SwitchButton(m_yearText.gameObject.activeSelf && m_monthText.gameObject.activeSelf == lIsActive);
	}
}
