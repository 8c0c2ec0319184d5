/*
 * Generic base for API jobs whose success body decodes to CommonResponse<T>. A successful reply is
 * parsed, then passed to the ready callback, T.Execute and the complete callback in that order.
 * After that the job checks for a server date change, disposes the WWW and signals job completion.
 * Failures go through OnErrorResponce, which either schedules a next-frame retry while the retry
 * budget lasts or maps the server error code to a dialog. Chainable setters configure retries and
 * whether JSON decode failures stay silent. Subclasses add per-code handling and call CopySession
 * to keep the session cookie.
 */
using System;
using System.Collections;
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Lib.Api {
public abstract class AbstractApiRequestJob<T>: AbstractHttpJob where T : AbstractApiResponse {
	
	/// <summary>
	/// レスポンス解析前のコールバック
	/// </summary>
	public System.Action<AbstractApiResponse> OnResponseExcuteReady;

	/// <summary>
	/// レスポンス解析後のコールバック
	/// </summary>
	public System.Action<AbstractApiResponse> OnResponseExcuteComplete;

	/// <summary>
	/// When true, a body that fails to decode shows no dialog once retries are used up.
	/// </summary>
	private bool m_isSkipOnJsonError = false;

	public AbstractApiRequestJob(string url, AbstractHttpJob.eRequestType mode, System.Collections.Generic.Dictionary<string, string> param = null, AbstractHttpJsonRequestParam paramJson = null)
		: base (url, mode, param, paramJson) {
	}

	/// <summary>
	/// JSONのデコードエラー時は失敗処理を通さない
	/// </summary>
	/// <returns>自分自身</returns>
	public AbstractApiRequestJob<T> SkipOnJsonError() {
		// Returns this so the call can be chained right after the constructor.
		m_isSkipOnJsonError = true;
		return this;
	}

	public AbstractApiRequestJob<T> AutoRetry(int retryNum) {
		// With AutoRetry(2), the first two failures schedule retries as autoRetryCnt goes from 0
		// to 1 to 2. The third failure falls through to the dialog logic.
		this.isAutoRetry = true;
		this.maxAutoRetryNum = retryNum;
		return this;
	}

	public AbstractApiRequestJob<T> AutoRetryAndSkipOnJsonError(int retryNum) {
		this.isAutoRetry = true;
		this.maxAutoRetryNum = retryNum;
		this.m_isSkipOnJsonError = true;
		return this;
	}

	internal override void OnReceiveResponce (System.Object obj) {
		WWW hc = (WWW)obj;
		
		// レスポンスの取得
		string str = WWWFactory.ParseBytesToString (hc);

		try {
			// Bad JSON, a null Data or an exception thrown by Execute all end up in the catch
			// below.
			var response = JsonUtility.FromJson<CommonResponse<T>> (str);
            if (this.OnResponseExcuteReady != null)
            {
                this.OnResponseExcuteReady(response.Data);
            }
			response.Data.Execute();
            if (this.OnResponseExcuteComplete != null)
            {
                this.OnResponseExcuteComplete(response.Data);
            }
        }
		catch (System.Exception) {
			// OnErrorResponce is virtual, so a subclass override receives this WWW first. The base
			// version schedules the retry.
			if (isAutoRetry && autoRetryCnt < maxAutoRetryNum) {
				//リトライ対象時はサーバエラーを表示しない
				OnErrorResponce(hc);
				responceError = true;
			}
			// 通信失敗. メッセージ出力
			// Json不正なレスポンス
			else if (!m_isSkipOnJsonError) {
				// With the skip flag set and no retry left, the failure is silent and
				// responceError stays unset.
				HttpManager.Instance.StartCoroutine (Menu_ErrorDialog.CreateInstance.Setup_Login("E30001", string.Empty));
				responceError = true;
			}
		}

		//サーバ時間が変わった場合、日付変更を通知
		if (ScrambleTimeManager.ChangeDate())
		{
			// The date-change check runs whether or not decoding succeeded.
			HttpManager.Instance.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_ChangeDate());
		}
		
		// The WWW is disposed only after every use. m_jobComplete still fires on failure paths.
		hc.Dispose();
		hc = null;

		if (m_jobComplete != null) {
			m_jobComplete ();
		}
	}
	
	private IEnumerator AutoRetry () {
		//一旦フレームを抜けて通信リトライ処理を実施する
		yield return null;
		// Yielding one frame first keeps Retry from running inside the current response callback.
		HttpManager.Instance.Retry();
	}
	

	internal override void OnErrorResponce(System.Object error) {

		var httpMgr = HttpManager.Instance;

		if (isAutoRetry && autoRetryCnt < maxAutoRetryNum)
		{
			HttpManager.Instance.StartCoroutine(AutoRetry());
			// The counter is increased after the coroutine is scheduled, and the retry itself runs
			// a frame later.
			autoRetryCnt ++;
			return;
		}

		// 失敗した場合呼ばれる
		if (error == null) {
			// A null error carries no body to parse, so the player is offered the retry dialog.
			httpMgr.StartCoroutine (Menu_ErrorDialog.CreateInstance.Setup_Retry ());
			return;
		}

		WWW hc = (WWW)error;

		CommonResponse<ErrorHnaderResponse> response;

		// 不明なエラー
		try {
			// レスポンスの取得
			bool isValid;
			string str = WWWFactory.ParseBytesToString (hc, out isValid);

			response = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>> (str);

			response.isValidHash = isValid;
		} catch (Exception) {
			// Json不正なレスポンス
			if (!m_isSkipOnJsonError) {
				// The error body could not be decoded, so a fixed communication-failure message is
				// shown unless the skip flag is set.
				httpMgr.StartCoroutine (Menu_ErrorDialog.CreateInstance.Setup_Login("E30000", "サーバとの通信に失敗しました。\n通信環境の良いところで通信を行ってください。"));
			}
			return;
		}
		
		string message = string.Empty;

		// An error body missing the message or code gets the same generic dialog as a decode
		// failure.
		if (response == null || response.Message == null || response.ErrorCode == null) {
			httpMgr.StartCoroutine (Menu_ErrorDialog.CreateInstance.Setup_Login ("E30000", "サーバとの通信に失敗しました。\n通信環境の良いところで通信を行ってください。"));
		} else {
			message = response.Message;
			// For several codes, Data, an ErrorHnaderResponse, is passed so the dialog can use its
			// title, links and time fields. Unlisted codes show the server's own message.
			switch (response.ErrorCode) {
			case "E10010":
				httpMgr.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_ApplicationUpdate(message, response.Data));
				break;
			case "E11001":
				httpMgr.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Maintenance (response.Data));
				break;
			case "E09999":
				httpMgr.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Login(response.ErrorCode, string.Empty));
				break;
			case "E10003":
				httpMgr.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Ban(response.Data));
				break;
			case "E20101":
				httpMgr.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_TakeOver(response.Data));
				break;
			case "E20402":
				ScrambleDialogUtil.ShowDialog_CompetitionMaintenance(message);
				break;
			default:
				httpMgr.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Login(response.ErrorCode, message));
				break;
			}
		}
	}

	/// <summary>
	/// セッションをコピー
	/// </summary>
	protected void CopySession(System.Object obj){
		// obj must be the response WWW, because "as" gives null for any other type and the header
		// lookup would then throw.
		WWW hc = obj as WWW;
		//セッション取得
		string val = string.Empty;
		// The cookie is saved only when the header key matches "SET-COOKIE"; otherwise the stored
		// session is left unchanged.
		if(hc.responseHeaders.TryGetValue("SET-COOKIE", out val)){
			var header = HttpManager.Instance.GetHttpHeader() as Game.Api.ScrambleHttpHeader;
			header.SaveSession(val);
		}
	}

}

}
