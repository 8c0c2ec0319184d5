/*
 * Runs a PIN entry panel that switches between an input view and an error view. The decide button
 * sends the typed code through Apis.Api_PinCode. A non-empty error message afterwards switches to
 * the error view; otherwise the callback given to Setup runs. The cancel button returns to a
 * cleared input view.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Menu_PINCode : MonoBehaviour
{
	[SerializeField] private GameObject[] m_inputObjs;				// 入力画面のUI(配列)
	[SerializeField] private GameObject[] m_errorObjs;				// 失敗画面のUI(配列)
	[SerializeField] private InputField m_inputField;				// 入力フィールド
	[SerializeField] private Text m_errorText;						// エラー文
	[SerializeField] private Button m_decitionButton;				// 決定ボタン
	[SerializeField] private Button m_cancelButton;					// キャンセルボタン

	private Action m_onEndCB;

	public void Setup(Action onEndCB)
	{
		m_onEndCB = onEndCB;

		SetupInputObjs();
	}

	private void SetupInputObjs()
	{
		SetActiveInputObjs(true);
		SetActiveErrorObjs(false);
		// Because the field is cleared here, both Setup and the cancel button start the next
		// attempt from an empty input.
		m_inputField.text = string.Empty;
	}

	private void SetupErrorObjs(string text)
	{
		SetActiveInputObjs(false);
		SetActiveErrorObjs(true);
		m_errorText.text = text;
	}

	private void Awake()
	{
		m_decitionButton.onClick.AddListener(() => { StartCoroutine(CheckPINCode(m_inputField.text)); });
		m_cancelButton.onClick.AddListener(() => { SetupInputObjs(); });
	}

	private IEnumerator CheckPINCode(string pinCode)
	{
		yield return Apis.Api_PinCode(pinCode);

		// The result comes from a static field on Apis, read after the request coroutine has
		// finished. Any value other than the empty string, null included, is treated as a failure.
		string message = Apis.m_pinCodeErrorMessage;
		if (message != string.Empty)
			SetupErrorObjs(message);
		else
			m_onEndCB();
		yield return null;
	}

	private void SetActiveInputObjs(bool isActive)
	{
		int numInputObj = m_inputObjs.Length;
		for (int i = 0; i < numInputObj; ++i)
			m_inputObjs[i].gameObject.SetActive(isActive);
	}

	private void SetActiveErrorObjs(bool isActive)
	{
		int numErrorObj = m_errorObjs.Length;
		for (int i = 0; i < numErrorObj; ++i)
			m_errorObjs[i].gameObject.SetActive(isActive);
	}
}
