/*
 * Confirmation dialog for a chosen birth year and month. OK starts a coroutine that sends the
 * birthday to the server and reads it back. It copies the returned birthday into DeviceManager's
 * stored data and saves it, then closes and runs the caller's callback. Cancel closes and reopens
 * the entry dialog preset to the same year and month.
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Common;
using Scramble.Lib.Api;
using Scramble.Lib.Device;
using Scramble.Game.Master;
using Scramble.Game;
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Collections;

public class Dialog_AgeVerificationConfirmation : DialogBase
{
	//生年の表示Text
	[SerializeField] private Text m_yearText;
	//誕生日の表示Text
	[SerializeField] private Text m_monthText;
	//キャンセルボタン
	[SerializeField] private Button m_cancelButton;
	//OKボタン
	[SerializeField] private Button m_okButton;
	//Android戻るボタン設定
	[SerializeField] private ObjectBackEventOption m_backKeyOption;

	//コールバック
	private Action m_callback;
	//年
	private string m_year = string.Empty;
	//月
	private string m_month = string.Empty;

	//生年月日登録確認ダイアログを開く
	public void Open(int year, int month, Action callback)
	{
		//初期化
		m_year = year.ToString();
		// m_year and m_month are the strings sent to the server; the Text fields below show the
		// unpadded numbers.
		m_month = month.ToString();
		m_callback = callback;

		// Zero-pads single-digit months to two characters: 4 becomes "04", while 11 stays "11".
		if (month < 10)
		{
			m_month = "0" + month;
		}

		//表示系の初期化
		m_yearText.text = year.ToString();
		m_monthText.text = month.ToString();

		//ボタンが押された時の処理
		m_cancelButton.onClick.AddListener(OnClickCancelButton);
		m_okButton.onClick.AddListener(OnClickOKButton);
		//戻るボタンが押されたときの処理
		m_backKeyOption.onTapBack.AddListener(OnClickCancelButton);
	}

	//OKボタンが押された時の処理
	public void OnClickOKButton()
	{
		// Runs as a coroutine so the dialog can wait on each request in turn.
		StartCoroutine(RegisterBirthDay());
	}

	//生年月日の登録
	private IEnumerator RegisterBirthDay()
	{
		//通信が終わるまで待機
		Menu_NowLoading.Instance.Setup_Connecting();
		// Registers first and then fetches, so the data pool holds the server's stored birthday
		// when it is read below.
		yield return Apis.Api_RegisterBirthday(m_year, m_month);
		yield return Apis.Api_GetBirthday();
		Menu_NowLoading.Instance.Deactive_Connecting(true);

		//生年月日データを取得
		BirthdayData lBirthdayData = ServerDataPool.Instance
			.GetList(ServerDataPool.eDataType.UserBirthdayData)
			.GetAtIdx(0) as BirthdayData;

		//データはGameScene準拠で生年月日情報がスタティック保持だからここで上書き
		DeviceManager.LoadBirthDayData();
		// Loads first so the other saved fields are kept, then overwrites only the birthday and
		// saves.
		DeviceManager.birthdayData.m_birthday = lBirthdayData.birthday;
		DeviceManager.SaveBirthDayData();

		//ダイアログ閉じた際のコールバック変更
		if (m_callback != null)
		{
			// With no callback, the existing close-complete callback is left unchanged.
			OnCloseCompleteCallback = m_callback;
		}

		//閉じる
		OnClose(m_okButton.gameObject);
	}

	//キャンセルボタンが押された時の処理
	public void OnClickCancelButton()
	{
		//生年月日登録ダイアログを開く
		OnCloseCompleteCallback = () =>
		{
			// int.Parse turns the padded "04" back into 4, and the three-argument overload
			// preselects those values with no callback.
			ScrambleDialogUtil.ShowDialog_AgeVerification(
				int.Parse(m_year),
				int.Parse(m_month),
				null
			);
		};
		//閉じる
		OnClose(m_cancelButton.gameObject);
	}
}
