/*
 * Wraps each game server call as a Unity coroutine that builds a request job and hands it to
 * SendAPIJobBasic, which queues the job on HttpManager and yields until the manager reports that
 * all work has ended. The coroutines return no data themselves. Callers read results afterward
 * from ServerDataPool or from the public static flags kept here, and several methods read the
 * pool's first entry of a type that an earlier call should have filled. Login is a strict chain: a
 * token, then a bridge session built from that token, then login or account creation using that
 * session's id. Several calls change global WWWFactory, CryptUtil or HttpManager settings and
 * restore them only after their yield, so they must run to completion. Master data is checked
 * against local cache files by version, downloaded only when it is stale or missing, and parsed on
 * a worker thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CommonLib.Data;

using Norberex.BaseSystem.Http;
using Norberex.BaseSystem.Scene;
using Scramble.Lib.Api;
using Scramble.Lib.File;
using Scramble.Lib.Util;
using ThreadUtil = Scramble.Lib.Util.ThreadUtil;
using Scramble.Lib.Device;
using Scramble.Game.Api;
using Scramble.Game.Master;
using Scramble.InGame.Util;

/// <summary>
/// Every member is static, so the flags, the last downloaded bytes and the master version are
/// shared by all callers for the life of the process rather than held per instance.
/// </summary>
public class Apis
{
	//---------------------------------------------------------------------------------------------------------
	//
	// 永続化ファイル情報
	//
	//---------------------------------------------------------------------------------------------------------

	/// <summary> ローカルマスターData </summary>
	private static readonly ResourceFileInfo MASTERS_FILE = new ResourceFileInfo("masters", null, true);

	/// <summary> ローカルマスターVersionData </summary>
	private static readonly ResourceFileInfo MASTERS_VERSION_FILE = new ResourceFileInfo("masterVersion", null, true);

	/// <summary>
	/// Holds the bytes from the most recent FileDownloadJob; Api_GetMasterData converts this buffer
	/// and writes it to the cache right after each download.
	/// </summary>
	private static byte[] m_downLoadData = null;
	/// <summary>
	/// Api_LoginFlow reads this after login to choose between account creation and continuing; this
	/// class itself only ever sets it back to false.
	/// </summary>
	public static bool m_isNotFoundUser = false;
	public static bool m_isFirstLogin = false;
	/// <summary>
	/// Cleared by Api_Rename and Api_ShareReplay before their request is sent, so a true value read
	/// after either call was not left over from an earlier one.
	/// </summary>
	public static bool m_isDisableWord = false;
	/// <summary>
	/// Cleared by Api_Rename before each rename request, in the same way as m_isDisableWord.
	/// </summary>
	public static bool m_isRenameError = false;
	/// <summary>
	/// Set at the very end of Api_GetMasterData, only after the version file write has succeeded,
	/// to the server's master version, or to empty when the server reported none.
	/// </summary>
	public static string LOCAL_MASTER_VERSION = string.Empty;
	public static string USER_LOGIN_TIME = "0";

	public static string LOCAL_MASTER_VERSION_KEY
	{
		get
		{
			return "Local-Master-Version";
		}
	}

	public static string USER_LOGIN_TIME_KEY
	{
		get
		{
			return "User-Login-Time";
		}
	}

	/// <summary>
	/// Emptied at the start of every Api_PinCode call so that a message from a previous attempt
	/// does not carry over into the new one.
	/// </summary>
	public static string m_pinCodeErrorMessage = string.Empty;

	/// <summary>
	/// Runs token, bridge session and login in that order, because each step reads the pool entry
	/// the step before it should have produced. onNotExistsUser is invoked without a null check, so
	/// callers must pass a delegate. Takeover data is loaded only after login, so the branches
	/// below act on the saved takeover state.
	/// </summary>
	public static IEnumerator Api_LoginFlow(Action onNotExistsUser)
	{
		yield return Api_GetToken();

		yield return Api_ConnectBridge();

		yield return Api_UserLogin();

		DeviceManager.LoadTakeOverData();

		// When login reports no user, the callback runs first and the flag is then reset, so the
		// next flow starts again from false.
		if (m_isNotFoundUser)
		{
			onNotExistsUser.Invoke();

			m_isNotFoundUser = false;

			// A pending takeover that ended with no user is marked as failed, its UUID is cleared
			// and the result is saved before a new bridge session and login are attempted.
			if (DeviceManager.takeOverData.IsTakeOver)
			{
				DeviceManager.takeOverData.IsTakeOver_Success = false;
				DeviceManager.takeOverData.TakeOver_UUID = null;

				DeviceManager.SaveTakeOverData();

				yield return Api_ConnectBridge();

				yield return Api_UserLogin();

				// After this second login the first UserData entry in the pool decides what
				// happens next: with no entry a new account is created, otherwise the existing
				// user is kept and nothing more is sent.
				var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx( 0 ) as UserData;

				if( userData == null )
				{
                    yield return CreateUser();
				}
			}
			else
			{
                // With no takeover pending, a missing user always leads straight to account
                // creation.
                yield return CreateUser();
			}
		}
		else
		{
			// The user was found, so a pending takeover is recorded as successful and saved.
			if (DeviceManager.takeOverData.IsTakeOver)
			{
				DeviceManager.takeOverData.IsTakeOver_Success = true;
				DeviceManager.SaveTakeOverData();
			}
		}
	}

	/// <summary>
	/// A fresh bridge session is opened right before creation because Api_UserCreate reads its
	/// session id from the first DALTALORSessionData entry in the pool.
	/// </summary>
	private static IEnumerator CreateUser()
	{
        yield return Api_ConnectBridge();

        yield return Api_UserCreate(GetRandomName());
	} 

	/// <summary>
	/// Fixed pool of katakana given names used only by GetRandomName; entries can be added or
	/// removed freely, since the pick is bounded by the array's Length.
	/// </summary>
	private static string[] RandomNameList =
	{
		"アーヴァイン", "アーサー", "アーチボルド",   "アーネスト",   "アーノルド",
		"アーリン",   "アーロン",   "アイザック",   "アイリーン",   "アイリス",
		"アヴリル",   "アガサ",   "アグネス",   "アシュトン",   "アシュリー",
		"アデル",   "アナ",   "アナスタシア",   "アナベル",   "アニー",
		"アビー",   "アマンダ",   "アメリア",   "アラベラ",   "アラン",
		"アリエル",   "アリシア",   "アリス",   "アリスン",   "アルヴィン",
		"アルバート",   "アルフ",   "アルフレッド",   "アルマ",   "アレクシア",
		"アレックス",   "アレン",   "アン",   "アンジェラ",   "アンジェリーナ",
		"アンジェリカ",   "アンディ",   "アントニー",   "アンナ",   "イアン",
		"イーヴァ",   "イーサン",   "イーノック",   "イヴ",   "イヴァンジェリン",
		"イヴリン",   "イザドラ",   "イザベル",   "イライザ",   "ヴァージニア",
		"ヴァージル",   "ヴァイオレット",   "ヴァレリー",   "ヴァレンタイン",   "ヴィヴィアン",
		"ヴィオラ",   "ヴィクター",   "ヴィクトリア",   "ウィリアム",   "ヴィンセント",
		"ヴェネッサ",   "ヴェロニカ",   "ウェンディ",   "ウォルター",   "エイダ",
		"エイドリアン",   "エイブラハム",   "エイプリル",   "エイミー",   "エヴァン",
		"エステル",   "エスメラルダ",   "エディ",   "エドガー",   "エドワード",
		"エマ",   "エミリア",   "エミリー",   "エラ",   "エリー",
		"エリオット",   "エリカ",   "エリザベス",   "エリナー",   "エリン",
		"エルヴィス",   "エレイン",   "エレノーラ",   "エレン",   "オーガスタ",
		"オーガスト",   "オードリー",   "オーレリア",   "オスカー",   "オズワルド",
		"オリーヴ",   "オリヴィア",   "カーティス",   "カーラ",   "カーリー",
		"カール",   "ガイ",   "カイラ",   "カイル",   "カトリーナ",
		"カミラ",   "カレン",   "キース",   "ギデオン",   "キャサリン",
		"キャシー",   "キャスリン",   "キャメロン",   "キャリー",   "キャロライナ",
		"キャロライン",   "キャロル",   "ギル",   "ギルバート",   "キンバリー",
		"グウィネス",   "クライヴ",   "クライド",   "クラリス",   "クラリッサ",
		"クリス",   "クリスタル",   "クリスティアン",   "クリスティーナ",   "クリスティーン",
		"クリスティン",   "クリストファー",   "クリフ",   "クレア",   "グレース",
		"グレゴリー",   "グレタ",   "グレッグ",   "グレン",   "クローディア",
		"グローリア",   "グロリアーナ",   "ケイ",   "ケイシー",   "ケイティ",
		"ケイト",   "ケヴィン",   "ケリー",   "コーディ",   "コーデリア",
		"ゴードン",   "ゴドウィン",   "コニー",   "コリーン",   "コリン",
		"サイモン",   "サイラス",   "サブリーナ",   "サマンサ",   "サム",
		"サラ",   "サリー",   "サンディー",   "サンドラ",   "ジーニー",
		"シーラ",   "ジーン",   "ジェイク",   "ジェイソン",   "ジェイド",
		"ジェイニー",   "ジェイミー",   "ジェームズ",   "ジェーン",   "ジェシー",
		"ジェシカ",   "ジェニファー",   "ジェフ",   "ジェマ",   "ジェラード",
		"ジェラルド",   "シェリー",   "ジェリー",   "シェリル",   "ジェレミー",
		"シドニー",   "ジミー",   "シャーリー",   "シャーロット",   "ジャスティーン",
		"ジャスティン",   "ジャスミン",   "ジャック",   "ジャニス",   "ジャネット",
		"シャロン",   "ジュード",   "ジュディ",   "ジュディス",   "ジュリア",
		"ジュリー",   "ジュリエット",   "ジョージ",   "ジョーセフ",   "ジョシュア",
		"ジョディー",   "ジョナサン",   "ジョナス",   "ジョニー",   "ジョン",
		"ジリアン",   "シルヴィア",   "シンシア",   "シンディー",   "スージー",
		"スカーレット",   "スコット",   "スザンナ",   "スティーヴ",   "スティーヴン",
		"ステイシー",   "ステファニー",   "ステラ",   "スペンサー",   "セシリア",
		"セシリー",   "セシル",   "セバスチャン",   "セラフィーナ",   "セリーナ",
		"ソフィア",   "ソフィー",   "ソロモン",   "ダーシー",   "ダーリーン",
		"ダイアナ",   "ダイアン",   "ダグラス",   "ダニエル",   "タバサ",
		"ダリア",   "ダリル",   "ダン",   "ダンカン",   "チェスター",
		"チェリー",   "チェルシー",   "チャーリー",   "チャールズ",   "チャド",
		"ディアドラ",   "ディアナ",   "ディーン",   "デイヴ",   "デイジー",
		"ティナ",   "ティファニー",   "ティム",   "デニス",   "デボラ",
		"デューク",   "テリー",   "トーマス",   "ドーラ",   "ドナ",
		"ドナルド",   "トニー",   "トビー",   "ドミニク",   "トム",
		"ドリー",   "ドリーン",   "ドリス",   "トリスタン",   "ドロシー",
		"ナタリア",   "ナタリー",   "ナディア",   "ナンシー",   "ニーナ",
		"ニコール",   "ニコラ",   "ニコラス",   "ニック",   "ネイサン",
		"ネル",   "ノア",   "ノエル",   "ノーマ",   "ノーマン",
		"ノーラ",   "パーシヴァル",   "バージル",   "バーソロミュー",   "バーナード",
		"バーナビー",   "バーニー",   "ハーバート",   "バーバラ",   "ハーマイオニー",
		"パール",   "バイロン",   "パティ",   "パトリシア",   "パトリック",
		"ハミルトン",   "パメラ",   "ハリー",   "バリー",   "ハリエット",
		"ハロルド",   "ハワード",   "ハンナ",   "ピーター",   "ヒューゴー",
		"ビリー",   "ビル",   "ヒルダ",   "フィオナ",   "フィリス",
		"フィリッパ",   "フィリップ",   "フェリシア",   "フェリックス",   "ブライアン",
		"ブラッド",   "フランク",   "フランシス",   "ブリジット",   "プリシラ",
		"ブリタニー",   "ブリトニー",   "ブルース",   "ブルーノ",   "フレッド",
		"フレディ",   "フレデリーカ",   "ブレンダ",   "フローラ",   "フローレンス",
		"ベアトリクス",   "ベアトリス",   "ヘーゼル",   "ヘクター",   "ヘザー",
		"ヘスター",   "ベッキー",   "ベティ",   "ベネディクト",   "ペネロピ",
		"ベラ",   "ヘレナ",   "ヘレン",   "ベンジャミン",   "ヘンリー",
		"ヘンリエッタ",   "ポーラ",   "ポール",   "ボニー",   "ボビー",
		"ボブ",   "ホリー",   "マーカス",   "マーガレット",   "マーク",
		"マーシー",   "マーティン",   "マーリーン",   "マイク",   "マイケル",
		"マイラ",   "マクシミリアン",   "マシュー",   "マティルダ",   "マリア",
		"マリアン",   "マリー",   "マリリン",   "ミア",   "ミック",
		"ミッシェル",   "ミニー",   "ミラベル",   "ミランダ",   "ミリアム",
		"ミルドレッド",   "メアリー",   "メイ",   "メイナード",   "メリッサ",
		"メリンダ",   "メルヴィン",   "メロディ",   "モーガン",   "モーリーン",
		"モニカ",   "モリー",   "ユージーン",   "ユーニス",   "ユーフェミア",
		"ライオネル",   "ライラ",   "ラナ",   "ララ",   "ランディー",
		"リオン",   "リサ",   "リタ",   "リチャード",   "リッキー",
		"リディア",   "リネット",   "リビー",   "リリアン",   "リリー",
		"リンジー",   "リンダ",   "ルイーズ",   "ルイス",   "ルーカス",
		"ルーク",   "ルーサー",   "ルーシー",   "ルーファス",   "ルシア",
		"ルビー",   "レイチェル",   "レイモンド",   "レイラ",   "レジーナ",
		"レスリー",   "レックス",   "レナード",   "レベッカ",   "ロイ",
		"ロイド",   "ローザ",   "ローズ",   "ローズマリー",   "ローラ",
		"ローランド",   "ローレル",   "ローレンス",   "ロジャー",   "ロナルド",
		"ロバート",   "ロビン",   "ロレッタ"
	   };

	/// <summary>
	/// Picks a starting player name from RandomNameList using Unity's random generator.
	/// Random.Range with int bounds excludes its upper bound, so every name can be picked.
	/// </summary>
	private static string GetRandomName()
	{
		string randomName = RandomNameList[UnityEngine.Random.Range(0, RandomNameList.Length)];
		return randomName;
	}

	/// <summary>
	/// Repeats the token, bridge and login chain without Api_LoginFlow's handling of a missing
	/// user, then refreshes the mission list and the completed-mission count after login.
	/// </summary>
	public static IEnumerator Api_UpdateUserLoginFlow()
	{
		yield return Api_GetToken();
		yield return Api_ConnectBridge();
		yield return Api_UserLogin();
		yield return Api_UserTrophyData();
		yield return Api_MissionCompletedCount();
	}

	/// <summary>
	/// The token request is sent with the next encryption key skipped, decryption skipped and hash
	/// checking off. Each of these settings is restored only after the yield, so the coroutine must
	/// run to completion for later calls to go out with the normal settings.
	/// </summary>
	public static IEnumerator Api_GetToken()
	{
		Norberex.DaltalorUtil.CryptUtil.SkipNextEncryptKey();
		Norberex.DaltalorUtil.CryptUtil.SetSkipDecryptKey(true);

		bool oldCheck = WWWFactory.isHashCheck;
		WWWFactory.isHashCheck = false;

		yield return SendAPIJobBasic(new AccountGetTokenRequestJob(), null, false);

		// Decryption is switched back on as soon as the token response is handled, before anything
		// else is sent.
		Norberex.DaltalorUtil.CryptUtil.SetSkipDecryptKey(false);
		Norberex.BaseSystem.Http.HttpManager.Instance.SetErrorCallback(null);
		// The saved value is restored rather than forced to true, so a caller that had already
		// turned hash checking off keeps it off.
		WWWFactory.isHashCheck = oldCheck;
	}

	public static IEnumerator Api_ConnectBridge()
	{
		// Needs the AccountTokenData entry left by Api_GetToken. With no entry it returns without
		// sending a request or changing any of the settings below.
		var tokenData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.AccountTokenData).GetAtIdx(0) as Scramble.Game.Master.AccountTokenData;

		if (tokenData == null)
		{
			yield break;
		}

		var header = HttpManager.Instance.GetHttpHeader();

		// The bridge request goes out through the default WWW creator and parser with hash
		// checking off. The current creator, parser and flag are saved first and put back after
		// the request, so other API calls keep their own setup.
		var oldCreator = WWWFactory.creator;
		var oldParser = WWWFactory.parser;
		bool oldCheck = WWWFactory.isHashCheck;

		WWWFactory.creator = new Norberex.BaseSystem.Http.WWWDefault.WWWCreator();
		WWWFactory.parser = new Norberex.BaseSystem.Http.WWWDefault.WWWParser();
		WWWFactory.isHashCheck = false;

		// The request carries a UUID from DeviceManager.CreateUUID, the bridge device type and the
		// token entry's native_token, and it is sent to the gateway_end_point given by that same
		// entry.
		var reqParam = new DALTALORBridgeSessionRequestJob.ReqParam(Scramble.Lib.Device.DeviceManager.CreateUUID().ToString(), DALTALORBridgeSessionRequestJob.GetBridgeDeviceType().ToString(), tokenData.native_token);

		// Accept-Encoding is added only for this request and removed once it ends, so the header
		// object returned by HttpManager does not keep it for later calls.
		header.Set("Accept-Encoding", "gzip");

		AbstractHttpJob job = new DALTALORBridgeSessionRequestJob(tokenData.gateway_end_point, reqParam);

		yield return SendAPIJobBasic(job, null, false);

		header.Remove("Accept-Encoding");

		WWWFactory.creator = oldCreator;
		WWWFactory.parser = oldParser;
		WWWFactory.isHashCheck = oldCheck;
	}

	public static IEnumerator Api_UserLogin()
	{
		// Only the next encryption key is skipped here; unlike Api_GetToken, decryption stays on.
		Norberex.DaltalorUtil.CryptUtil.SkipNextEncryptKey();

		var httpMng = HttpManager.Instance;

		// Reads the first DALTALORSessionData entry, so Api_ConnectBridge must run first. With no
		// entry, bridgeData is null and reading nativeSessionId throws before any request is
		// queued.
		var bridgeData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.DALTALORSessionData).GetAtIdx(0) as Scramble.Game.Master.DALTALORSessionData;

		AccountLoginRequestJob.ReqParam reqParam = new AccountLoginRequestJob.ReqParam(bridgeData.nativeSessionId);

		bool oldCheck = WWWFactory.isHashCheck;
		WWWFactory.isHashCheck = false;

		yield return SendAPIJobBasic(
				new AccountLoginRequestJob(reqParam)
				, null
				, false
			);

		WWWFactory.isHashCheck = oldCheck;
	}

	public static IEnumerator Api_UserCreate(string userName)
	{
		Norberex.DaltalorUtil.CryptUtil.SkipNextEncryptKey();

		// Has the same precondition as Api_UserLogin: a session entry must be in the pool.
		// userName is sent as given; CreateUser supplies a random one from RandomNameList.
		var bridgeData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.DALTALORSessionData).GetAtIdx(0) as Scramble.Game.Master.DALTALORSessionData;

		AccountCreateRequestJob.ReqParam reqParam = new AccountCreateRequestJob.ReqParam(bridgeData.nativeSessionId, userName);
		yield return SendAPIJobBasic(
			new AccountCreateRequestJob(reqParam)
			, null
			, false
		);
	}

	public static IEnumerator Api_PinCode(string pinCode)
	{
		m_pinCodeErrorMessage = string.Empty;

		PinCodeRequestJob.ReqParam reqParam = null;

		// A null or empty pin sends the request with a null parameter object instead of an empty
		// pin; any other string is wrapped as it is.
		if (pinCode != null && pinCode != string.Empty)
		{
			reqParam = new PinCodeRequestJob.ReqParam(pinCode);
		}
		yield return SendAPIJobBasic(new PinCodeRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_GetBirthday()
	{
		yield return SendAPIJobBasic(new BirthdayGetRequestjob(), null, false);
	}

	public static IEnumerator Api_RegisterBirthday(string year, string montch)
	{
		BirthdayRegisterRequestjob.ReqParam reqParam = new BirthdayRegisterRequestjob.ReqParam(year, montch);
		yield return SendAPIJobBasic(new BirthdayRegisterRequestjob(reqParam), null, false);
	}

	public static IEnumerator Api_TutorialSkip()
	{
		bool oldCheck = WWWFactory.isHashCheck;
		// Hash checking is off only for the skip request, and the previous value is restored after
		// it.
		WWWFactory.isHashCheck = false;

		yield return SendAPIJobBasic(new TutorialSkipRequestJob(), null, false);

		WWWFactory.isHashCheck = oldCheck;
	}

	public static IEnumerator Api_GetMasterData()
	{
		// Stays empty unless the cache check below finds matching data; empty is the signal that a
		// download is needed.
		string mastersDataStr = string.Empty;

		// 公開IP取得
		string host = ServerURL.GetHostName();

		// The version check runs with hash checking off. The old value is restored as soon as the
		// check returns, so the download below runs with the caller's setting.
		bool oldCheck = WWWFactory.isHashCheck;
		WWWFactory.isHashCheck = false;

		// マスターデータバージョン確認
		yield return Api_GetCheckMasterVersion(host);

		WWWFactory.isHashCheck = oldCheck;

		// Every path below dereferences versionData, so the version check must have placed a
		// CheckMasterVersionData entry in the pool. That entry is used both for the comparison
		// and, serialized, as the new local version file.
		var versionData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CheckMasterVersionData).GetAtIdx(0) as CheckMasterVersionData;

		// ローカルにキャッシュされてるか
		if (MASTERS_VERSION_FILE.existLocalCache)     
		{
			// 読み込み
			string checkMasterVersionJson = MASTERS_VERSION_FILE.ReadAsString();

			// バージョンファイル存在
			if (!string.IsNullOrEmpty(checkMasterVersionJson))
			{
				// The cached masters are used only when the cached version string equals the
				// server's exactly. For example, a cached "12" against a server "13" leaves
				// mastersDataStr empty and forces a download.
				CheckMasterVersionData localVersionData = null;

				// Any exception while parsing the cached version or reading the cached masters is
				// swallowed. mastersDataStr then stays empty, and the flow falls through to a
				// fresh download.
				try
				{
					// はじめてならnullになってるはず
					// Indexのためのパース
					localVersionData = JsonUtility.FromJson<CheckMasterVersionData>(checkMasterVersionJson);

					if (localVersionData != null && localVersionData.version == versionData.version)
					{
						// マスターデータは存在しているか
						if (MASTERS_FILE.existLocalCache)
						{
							// 読み込み
							byte[] mastersData = MASTERS_FILE.ReadAsBinary();

							// テキストへ変換
							mastersDataStr = Norberex.Util.StringUtil.ArrayToUtf8(mastersData);
						}
					}
				}
				catch (Exception)
				{
				}
			}
		}
		
		// ローカルにキャッシュに更新があったか
		// キャッシュがなければも
		if (string.IsNullOrEmpty(mastersDataStr))
		{
			// マスターデータダウンロード
			yield return FileDownloadJob(ServerURL.GetMasterFileDownloadURL(versionData.version));

			// マスターデータ文字列に変換
			mastersDataStr = Norberex.Util.StringUtil.ArrayToUtf8(m_downLoadData);

			// 書き込み(エラー起きてればループで繰り返し)
			do
			{
				// The write is retried until isFileWriteError is false. Each failure shows the
				// file-write error dialog and waits for its close callback before the next
				// attempt, so the flow does not continue until a write succeeds.
				MASTERS_FILE.WriteBinary(m_downLoadData);

				// 警告ウインドウ出してやり直し
				if (MASTERS_FILE.isFileWriteError)
				{
					// popup is captured by the close lambda; polling it one frame at a time pauses
					// this coroutine without blocking Unity's main loop.
					bool popup = true;

					Menu_ErrorDialog.CreateInstance.Setup_FileWriteError(null, () => { popup = false; });

					while (popup) { yield return null; }
				}

			} while (MASTERS_FILE.isFileWriteError);
		}

		// マスターVersion更新はここで出来る
		string jsonString = JsonUtility.ToJson(versionData);

		// lastVersion is taken before the version file is written, but it becomes
		// LOCAL_MASTER_VERSION only after that write has succeeded.
		string lastVersion = (versionData != null && !string.IsNullOrEmpty(versionData.version)) ? versionData.version : string.Empty;

		// 書き込み(エラー起きてればループで繰り返し)
		do
		{
			// The version file is written after the masters file, so a stored version that matches
			// the server always follows a successful masters write. Writing them in the other
			// order could pair a new version with old data.
			MASTERS_VERSION_FILE.WriteString(jsonString);

			// 警告ウインドウ出してやり直し
			if (MASTERS_VERSION_FILE.isFileWriteError)
			{
				bool popup = true;

				Menu_ErrorDialog.CreateInstance.Setup_FileWriteError(null, () => { popup = false; });

				while (popup) { yield return null; }
			}

		} while (MASTERS_VERSION_FILE.isFileWriteError);

		LOCAL_MASTER_VERSION = (string.IsNullOrEmpty(lastVersion)) ? string.Empty : lastVersion;

		// ここで別スレッドでマスターパース
		var jsonParse = new ThreadUtil.FromJsonAsync<MasterResponse>(mastersDataStr, System.Threading.ThreadPriority.BelowNormal);

		// The JSON is parsed on a worker thread at below-normal priority while the coroutine
		// yields each frame. Execute then runs on the coroutine's thread with the parsed
		// MasterResponse, and Abort is called on the helper afterward.
		while (!jsonParse.isDone)
		{
			yield return null;
		}

		jsonParse.Result.Execute();
		jsonParse.Abort();
	}

	public static IEnumerator Api_GetCheckMasterVersion(string host)
	{
		// A null or empty host sends the version check with no parameter object; otherwise the
		// host goes into the request parameter.
		if (string.IsNullOrEmpty(host))
		{
			yield return SendAPIJobBasic(
				new CheckMasterVersionRequestJob()
				, null
				, false
			);
		}
		else
		{
			CheckMasterVersionRequestJob.ReqParam reqParam = new CheckMasterVersionRequestJob.ReqParam(host);
			yield return SendAPIJobBasic(
				new CheckMasterVersionRequestJob(reqParam)
				, null
				, false
			);
		}
	}

	public static IEnumerator Api_GetCuurentUserData()
	{
		yield return SendAPIJobBasic(new UserDataGetCurrentUserRequestJob(), null, false);
	}

	public static IEnumerator Api_GetUserInfo()
	{
		yield return SendAPIJobBasic(new UserInfoRequestJob(), null, false);
	}

	public static IEnumerator Api_Rename(string name)
	{
		m_isDisableWord = false;
		m_isRenameError = false;
		UserRenameRequestJob.ReqParam reqParam = new UserRenameRequestJob.ReqParam(name);
		yield return SendAPIJobBasic(new UserRenameRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_UpdateDeviceToken(string iosToken, string androidToken)
	{
		var reqUpdataParam = new UpdateDeviceTokenRequestJob.UpdateDeviceTokenData(iosToken, androidToken);
		var reqParam = new UpdateDeviceTokenRequestJob.ReqParam(reqUpdataParam);
		yield return SendAPIJobBasic(new UpdateDeviceTokenRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_DeleteDeviceToken()
	{
		yield return SendAPIJobBasic(new DeleteDeviceTokenRequestJob(), null, false);
	}

	public static IEnumerator Api_GetUserTitles()
	{
		yield return SendAPIJobBasic(new UserTitleRequestJob(), null, false);
	}

	public static IEnumerator Api_GetUserIcons()
	{
		yield return SendAPIJobBasic(new UserIconRequestJob(), null, false);
	}

	public static IEnumerator Api_UpdateTitle(int titleId)
	{
		var param = new UpdateTitleRequestJob.ReqParam(titleId);
		yield return SendAPIJobBasic(new UpdateTitleRequestJob(param), null, false);
	}

	public static IEnumerator Api_UpdateIcon(int iconID)
	{
		var param = new UpdateIconRequestJob.ReqParam(iconID);
		yield return SendAPIJobBasic(new UpdateIconRequestJob(param), null, false);
	}

    //
	// サーバー送信リクエストメソッド
	//

	/// <summary>
	/// ユーザー伯爵を取得する
	/// </summary>
	/// <param name="forceRequest">強制取得フラグ</param>
	public static IEnumerator Api_GetUserLordData( bool forceRequest = false )
    {
        var userLordMaterialDatas = UserLordMaterialsData.GetDataAll();
        var data = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserLordData );

		// The request is skipped when the pool already holds at least one UserLordData entry and
		// forceRequest is false. A null list and a count of zero both count as missing.
		bool noValidLordData = data == null || data.GetCount() == 0;
		bool needReqeust = forceRequest || noValidLordData;

		if ( needReqeust )
        {
            yield return SendAPIJobBasic(
				new LordGetCurrentAllRequestJob()
				, null
				, false
			);
        }
    }

	public static IEnumerator Api_ChangeActiveLord(int userLordId)
	{
		var param = new LordChangeActiveRequestJob.ReqParam(userLordId);
		yield return SendAPIJobBasic(new LordChangeActiveRequestJob(param), null, false);
	}

	public static IEnumerator Api_LordPowerUp(int userLordId, int nowLevel, int nextLevel)
	{
		var param = new LordPowerUpRequestJob.ReqParam(userLordId);
		yield return SendAPIJobBasic(new LordPowerUpRequestJob(param), null, false);
	}

    /// <summary>
    /// スタミナの回復アイテムを使用する
    /// </summary>
	public static IEnumerator Api_RecoveryStamina()
	{
		var param = new RecoveryStaminaRequestJob.ReqParam();
		yield return SendAPIJobBasic(new RecoveryStaminaRequestJob(param), null, false);
	}

	public static IEnumerator Api_GetUserCards(int userId = 0)
	{
		UserCardGetCardRequestJob.ReqParam param = null;

		// Only a positive userId adds a parameter. The default 0, or any negative id, sends the
		// request with none.
		if (userId > 0)
		{
			param = new UserCardGetCardRequestJob.ReqParam(userId.ToString());
		}

		yield return SendAPIJobBasic(new UserCardGetCardRequestJob(param), null, false);
	}

	public static IEnumerator Api_PowerUpCard(int targetId, bool useEther, int level)
	{
		UserCardCompositeCardRequestJob.ReqParam param = null;

		param = new UserCardCompositeCardRequestJob.ReqParam(targetId, useEther, level);

		yield return SendAPIJobBasic(new UserCardCompositeCardRequestJob(param), null, false);
	}

	public static IEnumerator Api_LimitBreak(int targetUserCardId)
	{
		var param = new UserCardLimitBreakRequestJob.ReqParam(targetUserCardId);
		yield return SendAPIJobBasic(new UserCardLimitBreakRequestJob(param), null, false);
	}

	public static IEnumerator Api_SingleAbilityPowerUp(int targetUserCardId)
	{
		var param = new SingleAbilityPowerUpRequestJob.ReqParam(targetUserCardId);
		yield return SendAPIJobBasic(new SingleAbilityPowerUpRequestJob(param), null, false);
	}

	public static IEnumerator Api_GetSkins()
	{
		yield return SendAPIJobBasic(new GetSkinsRequestJob(), null, false);
	}

	public static IEnumerator Api_ChangeSkin(int cardId, int skinId)
	{
		var param = new ChangeSkinRequestJob.ReqParam(cardId, skinId);
		yield return SendAPIJobBasic(new ChangeSkinRequestJob(param), null, false);
	}

	public static IEnumerator Api_GetMaterials()
	{
		yield return SendAPIJobBasic(new MaterialGetAllRequestJob(), null, false);
	}

	public static IEnumerator Api_ExchangeMaterial(int cardId, int inputCount)
	{
		MaterialExchangeRequestJob.ReqParam request = new MaterialExchangeRequestJob.ReqParam(cardId, inputCount);
		yield return SendAPIJobBasic(new MaterialExchangeRequestJob(request), null, false);
	}

	public static IEnumerator Api_BulkExchangeMaterial(Dictionary<int, int> exchangeData)
	{
		// The whole dictionary goes out in one request, through the ReqParamBulk overload of the
		// same MaterialExchangeRequestJob that Api_ExchangeMaterial uses.
		MaterialExchangeRequestJob.ReqParamBulk request = new MaterialExchangeRequestJob.ReqParamBulk(exchangeData);
		yield return SendAPIJobBasic(new MaterialExchangeRequestJob(request), null, false);
	}

	public static IEnumerator Api_GetUserDecks()
	{
		yield return SendAPIJobBasic(new UserDeckGetDeckRequestJob(), null, false);
	}

	public static IEnumerator Api_UpdateDeck(UserMyDeckData[] decks, int active_deck_no)
	{
		UserDeckUpdateDeckRequestJob.ReqParam param = null;

		param = new UserDeckUpdateDeckRequestJob.ReqParam(decks, active_deck_no);

		yield return SendAPIJobBasic(new UserDeckUpdateDeckRequestJob(param), null, false);
	}

	public static IEnumerator Api_GetItem()
	{
		yield return SendAPIJobBasic(new UserItemGetItemRequestJob(), null, false);
	}

	public static IEnumerator Api_UseItem(int itemId)
	{
		UserItemUseItemRequestJob.ReqParam param = new UserItemUseItemRequestJob.ReqParam(itemId);
		yield return SendAPIJobBasic(new UserItemUseItemRequestJob(param), null, false);
	}

	public static IEnumerator Api_GetShopInformation()
	{
		yield return SendAPIJobBasic(new ShopInformationRequestJob(), null, false);
	}

	public static IEnumerator Api_GetShopProduction(int shopId)
	{
		ShopProductionRequestJob.ReqParam param = new ShopProductionRequestJob.ReqParam(shopId);
		yield return SendAPIJobBasic(new ShopProductionRequestJob(param), null, false);
	}

	public static IEnumerator Api_BuyStone(int id)
	{
		StoneBuyRequestJob.ReqParam reqParam = new StoneBuyRequestJob.ReqParam(id);
		yield return SendAPIJobBasic(new StoneBuyRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_BuyGold(int id)
	{
		GoldBuyRequestJob.ReqParam reqParam = new GoldBuyRequestJob.ReqParam(id);
		yield return SendAPIJobBasic(new GoldBuyRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_BuyItem(int id)
	{
		ItemBuyRequestJob.ReqParam reqParam = new ItemBuyRequestJob.ReqParam(id);
		yield return SendAPIJobBasic(new ItemBuyRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_BuyLimit(int id)
	{
		LimitBuyRequestJob.ReqParam reqParam = new LimitBuyRequestJob.ReqParam(id);
		yield return SendAPIJobBasic(new LimitBuyRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_BuyPass(int id)
	{
		PassBuyRequestJob.ReqParam reqParam = new PassBuyRequestJob.ReqParam(id);
		yield return SendAPIJobBasic(new PassBuyRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_BuyCard(int id, int count)
	{
		CardBuyRequestJob.ReqParam reqParam = new CardBuyRequestJob.ReqParam(id, count);
		yield return SendAPIJobBasic(new CardBuyRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_BuyDaily(int id)
	{
		DailyBuyRequestJob.ReqParam reqParam = new DailyBuyRequestJob.ReqParam(id);
		yield return SendAPIJobBasic(new DailyBuyRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_RefreshSoul()
	{
		yield return SendAPIJobBasic(new ShopRefreshRequestJob(), null, false);
	}

	public static IEnumerator Api_GetExchangeShop()
	{
		yield return SendAPIJobBasic(new ExchangeShopRequestJob(), null, false);
	}

	public static IEnumerator Api_BuyExchangeShopItem(int id, int amount, Action onErrorCallback)
	{
		ExchangeBuyItemRequestJob.ReqParam param = new ExchangeBuyItemRequestJob.ReqParam(id, amount);
		// Any error on this request runs onErrorCallback. That delegate is invoked without a null
		// check, so callers must pass one, and the error object itself is not forwarded to it.
		yield return SendAPIJobBasic(
			new ExchangeBuyItemRequestJob(param)
			, (obj) =>
			{
				// 引き換え所エラー
				onErrorCallback.Invoke();
			}
			, false
		);
	}

	public static IEnumerator Api_create_deposit(string productID)
	{
		CreateDepositJob.ReqParam reqParam = new CreateDepositJob.ReqParam(productID);
		yield return SendAPIJobBasic(new CreateDepositJob(reqParam), null, false);
	}

	public static IEnumerator Api_update_deposit(UpdateDepositJob.DepositData depositData, HttpManager.OnErrorCallback faileCallBack)
	{
		UpdateDepositJob.ReqParam reqParam = new UpdateDepositJob.ReqParam(depositData);
		// faileCallBack is installed as the manager's error callback only for the duration of this
		// request.
		yield return SendAPIJobBasic(new UpdateDepositJob(reqParam), faileCallBack, false);
	}

	public static IEnumerator Api_get_purchasehistory()
	{
		yield return SendAPIJobBasic(new PurChaseHistoryGetRequestJob(), null, false);
	}

	public static IEnumerator Api_GetRankingInBattleCategory(int battle_id)
	{
		var param = new RankingRequestJob.RequestParam(battle_id);
		yield return SendAPIJobBasic(
			new RankingRequestJob(param),
			null,
			false
		);
	}

	public static IEnumerator Api_EnterColiseum(int battle_id)
	{
		EnterColiseumRequestJob.ReqParam reqParam = new EnterColiseumRequestJob.ReqParam(battle_id);
		yield return SendAPIJobBasic(new EnterColiseumRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_ColiseumOpenTreasureBox(int userColiseumId)
	{
		ColiseumOpenTreasureBoxRequestJob.ReqParam reqParam = new ColiseumOpenTreasureBoxRequestJob.ReqParam(userColiseumId);
		yield return SendAPIJobBasic(new ColiseumOpenTreasureBoxRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_GetBattleAuthenticationKey()
	{
		yield return SendAPIJobBasic(new BattleGetAuthenticationKeyRequestJob(), null, false);
	}

	public static IEnumerator Api_GetBattleData()
	{
		yield return SendAPIJobBasic(new BattleGetRequestJob(), null, false);
	}

	public static IEnumerator Api_GetEventBattleData()
	{
		yield return SendAPIJobBasic(new EventBattleRequestJob(), null, false);
	}

	public static IEnumerator Api_BattleStart(
		int battleID
		, int thisDeckId
		, int thisStaticDeckId
		, int enemyUserId
		, int enemyDeckId
		, int enemyStaticDeckId
		, bool isExhibition
		, bool isFixedLevel
		, int matchedMsec
		, string roomId
		, bool isAi
		, bool isCreateRoom
		, HttpManager.OnErrorCallback faileCallBack = null
		, int retryNum = 1
	)
	{
		var reqParam = new BattleStartRequestJob.ReqParam(
			battleID.ToString()
			, new BattleStartRequestJob.User(thisDeckId, thisStaticDeckId)
			, new BattleStartRequestJob.Enemy( enemyUserId, enemyDeckId, enemyStaticDeckId )
			, isExhibition
			, isFixedLevel
			, matchedMsec
			, roomId
			, isAi
			, isCreateRoom
		);

		// For player matches the in-game random generator is seeded from roomId before the request
		// is sent; AI battles leave it untouched.
		if (!isAi)
		{
			InGameRand.StartRandWithRoomId(roomId);
		}

		// Unlike most calls here, skipConnectCheck is true, so SendAPIJobBasic does not run the
		// network-settings check before queueing this start request. The job is also wrapped with
		// AutoRetryAndSkipOnJsonError(retryNum).
		yield return SendAPIJobBasic(
			new BattleStartRequestJob(reqParam).AutoRetryAndSkipOnJsonError(retryNum)
			, faileCallBack
			, true
			);
	}

	public static IEnumerator Api_BattleStart_Mimic(int battleMode, int thisDeckId, int enemyUserId, int enemyDeckId, bool isExhibition, bool isFixedLevel, int matchedMsec, string roomId, int guildMimicBattleID, bool isCreateRoom, HttpManager.OnErrorCallback faileCallBack = null, int retryNum = 1)
	{
		//　自分から送られるデータ
		GuildStartMimicBattleRequestJob.ReqParam reqParam = new GuildStartMimicBattleRequestJob.ReqParam(
			battleMode.ToString()
			, new GuildStartMimicBattleRequestJob.User(thisDeckId)
			, new GuildStartMimicBattleRequestJob.Enemy(enemyUserId, enemyDeckId)
			, isExhibition
			, isFixedLevel
			, matchedMsec
			, roomId
			, guildMimicBattleID
			, isCreateRoom
			);

		// Mimic battles always seed the generator from roomId, since this method has no AI case.
		InGameRand.StartRandWithRoomId(roomId);

		yield return SendAPIJobBasic(
			new GuildStartMimicBattleRequestJob(reqParam).AutoRetryAndSkipOnJsonError(retryNum)
			, faileCallBack
			, true
			);
    }

	public static IEnumerator Api_BattleFinish(int winCode, int boardProcTime, int randSeed, Achievement achievement)
	{
		// The battle is identified by battle_history_id from the first BattleStartData in the
		// pool. With no start record nothing is sent, and the coroutine ends at once.
		var startData = ServerDataPool.Instance.GetList(typeof(BattleStartData)).GetAtIdx(0) as BattleStartData;

		if (startData == null)
		{
			yield break;
		}

		var reqParam = new BattleFinishRequestJob.ReqParam(startData.battle_history_id, winCode, boardProcTime, randSeed, achievement);

		yield return SendAPIJobBasic(new BattleFinishRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_BattleFinish_Mimic(int guild_mimic_battle_id, int result, int elapsed_time, Achievement achievement)
	{
		// Sends both the guild mimic battle id passed in and the battle_history_id from the stored
		// start record. Like Api_BattleFinish, it does nothing when that record is missing.
		var startData = ServerDataPool.Instance.GetList(typeof(BattleStartData)).GetAtIdx(0) as BattleStartData;

		if (startData == null)
		{
			yield break;
		}

		GuildFinishMimicBattleRequestJob.ReqParam reqParam = new GuildFinishMimicBattleRequestJob.ReqParam(guild_mimic_battle_id, startData.battle_history_id, result, elapsed_time, achievement);

		yield return SendAPIJobBasic(new GuildFinishMimicBattleRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_TreasureSelect(bool isOpenTreasureBox)
	{
		// The treasure choice is tied to the same stored battle start record; with none, no
		// request is made.
		var startData = ServerDataPool.Instance.GetList(typeof(BattleStartData)).GetAtIdx(0) as BattleStartData;

		if (startData == null)
		{
			yield break;
		}

		var reqParam = new BattleOpenTreasureBoxRequestJob.ReqParam(startData.battle_history_id, isOpenTreasureBox);

		yield return SendAPIJobBasic(new BattleOpenTreasureBoxRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_GetBattleCpu()
	{
		yield return SendAPIJobBasic(new BattleCpuGetRequestjob(), null, false);
	}

	public static IEnumerator Api_GetQuest()
	{
		yield return SendAPIJobBasic(new QuestGetQuestRequestJob(), null, false);
	}

	public static IEnumerator Api_QuestStart(int questDetailId, int myDeckNo, int supporterUserId)
	{
		var reqParam = new QuestStartRequestJob.ReqParam(questDetailId.ToString(), new QuestStartRequestJob.User(myDeckNo, supporterUserId));
		// The quest start job is wrapped with SkipOnJsonError but gets no retry count, and unlike
		// the battle starts it still goes through the network check.
		yield return SendAPIJobBasic(new QuestStartRequestJob(reqParam).SkipOnJsonError(), null, false);
	}

	public static IEnumerator Api_QuestFinish(int result, Achievement achievement)
	{
		// The quest is identified by user_quest_detail_history_id from the first QuestStartData in
		// the pool; with no start record, nothing is sent.
		var startData = ServerDataPool.Instance.GetList(typeof(QuestStartData)).GetAtIdx(0) as QuestStartData;

		if (startData == null)
		{
			yield break;
		}

		var reqParam = new QuestFinishRequestJob.ReqParam(startData.user_quest_detail_history_id, result, achievement);

		yield return SendAPIJobBasic(new QuestFinishRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_QuestTreasureSelect(bool isOpenTreasureBox)
	{
		// Uses the same quest start record as Api_QuestFinish and returns without a request when
		// it is absent.
		var startData = ServerDataPool.Instance.GetList(typeof(QuestStartData)).GetAtIdx(0) as QuestStartData;

		if (startData == null)
		{
			yield break;
		}

		var reqParam = new QuestOpenTreasureBoxRequestJob.ReqParam(startData.user_quest_detail_history_id, isOpenTreasureBox);

		yield return SendAPIJobBasic(new QuestOpenTreasureBoxRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_QuestContinue(int questDetailId)
	{
		var reqParam = new QuestContinueRequestJob.ReqParam(questDetailId);
		yield return SendAPIJobBasic(new QuestContinueRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_BannerGetCurrent()
	{
		var reqParam = new BannerGetCurrentRequestJob.ReqParam();
		yield return SendAPIJobBasic(new BannerGetCurrentRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_Ticker()
	{
		yield return SendAPIJobBasic(new TickerRequestJob(), null, false);
	}

	public static IEnumerator Api_GetEventQuest()
	{
		yield return SendAPIJobBasic(new EventQuestGetEventQuestRequestJob(), null, false);
	}

	public static IEnumerator Api_EventQuestStart(int eventQuestId, int myDeckNo, int supporterUserId,int staticDeckId)
	{
		var reqParam = new EventQuestStartRequestJob.ReqParam(eventQuestId.ToString(), new EventQuestStartRequestJob.User(myDeckNo, supporterUserId ,staticDeckId));
		yield return SendAPIJobBasic(new EventQuestStartRequestJob(reqParam).SkipOnJsonError(), null, false);
	}

	public static IEnumerator Api_EventQuestFinish(int result, Achievement achievement)
	{
		// Reads the first EventQuestStartData and sends its user_event_quest_history_id; with no
		// record, nothing is sent.
		var startData = ServerDataPool.Instance.GetList(typeof(EventQuestStartData)).GetAtIdx(0) as EventQuestStartData;

		if (startData == null)
		{
			yield break;
		}

		var reqParam = new EventQuestFinishRequestJob.ReqParam(startData.user_event_quest_history_id, result, achievement);

		yield return SendAPIJobBasic(new EventQuestFinishRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_EventQuestBattleStart(int thisDeckId, int enemyUserId, int enemyDeckId, int matchedMsec, string roomId, bool isAi, bool isCreateRoom, HttpManager.OnErrorCallback faileCallBack = null, int retryNum = 1)
	{
		// EventQuestStartData.GetData() is dereferenced directly, so an event quest must have been
		// started before this battle. Its history id goes into the battle request.
		int eventQuestId = EventQuestStartData.GetData().user_event_quest_history_id;

		var reqParam = new EventQuestBattleStartRequestJob.ReqParam(new EventQuestBattleStartRequestJob.User(thisDeckId), new EventQuestBattleStartRequestJob.Enemy(enemyUserId, enemyDeckId), matchedMsec, roomId, isAi, eventQuestId, isCreateRoom);

		if (!isAi)
		{
			InGameRand.StartRandWithRoomId(roomId);
		}

		yield return SendAPIJobBasic(new EventQuestBattleStartRequestJob(reqParam).AutoRetryAndSkipOnJsonError(retryNum), faileCallBack, true);
	}

	public static IEnumerator Api_EventQuestBattleFinish(int winCode, int boardProcTime, Achievement achievement)
	{
		// Event-quest battle finish reads BattleStartData, not EventQuestStartData, and takes both
		// the battle id and the event-quest history id from that one record.
		var startData = ServerDataPool.Instance.GetList(typeof(BattleStartData)).GetAtIdx(0) as BattleStartData;

		if (startData == null)
		{
			yield break;
		}

		var reqParam = new EventQuestBattleFinishRequestJob.ReqParam(startData.battle_history_id, winCode, boardProcTime, achievement, startData.user_event_quest_history_id);

		yield return SendAPIJobBasic(new EventQuestBattleFinishRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_EventQuestTreasureSelect(bool isOpenTreasureBox)
	{
		// Tied to the stored event-quest start record; with none, nothing is sent.
		var startData = ServerDataPool.Instance.GetList(typeof(EventQuestStartData)).GetAtIdx(0) as EventQuestStartData;

		if (startData == null)
		{
			yield break;
		}

		var reqParam = new EventQuestOpenTreasureBoxRequestJob.ReqParam(startData.user_event_quest_history_id, isOpenTreasureBox);

		yield return SendAPIJobBasic(new EventQuestOpenTreasureBoxRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_EventQuestContinue(int eventQuestId)
	{
		var reqParam = new EventQuestContinueRequestJob.ReqParam(eventQuestId);
		yield return SendAPIJobBasic(new EventQuestContinueRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_SubQuestStart(int eventQuestId, int myDeckNo, int supporterUserId,int staticDeckId)
	{
		var reqParam = new SubQuestStartRequestJob.ReqParam(eventQuestId.ToString(), new SubQuestStartRequestJob.User(myDeckNo, supporterUserId,staticDeckId));
		// Follows the same pattern as the event quest start: SkipOnJsonError is applied, there is
		// no retry count, and the network check stays on.
		yield return SendAPIJobBasic(new SubQuestStartRequestJob(reqParam).SkipOnJsonError(), null, false);
	}

	public static IEnumerator Api_SubQuestFinish(int result, Achievement achievement)
	{
		// Sub-quest start records carry their history id under user_event_quest_history_id, and
		// that is the value the finish request sends.
		var startData = ServerDataPool.Instance.GetList(typeof(SubQuestStartData)).GetAtIdx(0) as SubQuestStartData;

		if (startData == null)
		{
			yield break;
		}

		var reqParam = new SubQuestFinishRequestJob.ReqParam(startData.user_event_quest_history_id, result, achievement);

		yield return SendAPIJobBasic(new SubQuestFinishRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_SubQuestTreasureSelect(bool isOpenTreasureBox)
	{
		// Uses the same sub-quest start record as Api_SubQuestFinish and sends nothing when it is
		// absent.
		var startData = ServerDataPool.Instance.GetList(typeof(SubQuestStartData)).GetAtIdx(0) as SubQuestStartData;

		if (startData == null)
		{
			yield break;
		}

		var reqParam = new SubQuestOpenTreasureBoxRequestJob.ReqParam(startData.user_event_quest_history_id, isOpenTreasureBox);

		yield return SendAPIJobBasic(new SubQuestOpenTreasureBoxRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_UserGiftData()
	{
		yield return SendAPIJobBasic(new UserGiftGetRequestJob(), null, false);
	}

	public static IEnumerator Api_ReceivedGiftData(int[] user_gift_ids)
	{
		var reqParam = new UserGiftReceivedRequestJob.ReqParam(user_gift_ids);
		yield return SendAPIJobBasic(new UserGiftReceivedRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_GachaMasterData()
	{
		yield return SendAPIJobBasic(new GachaRequestJob(), null, false);
	}

	public static IEnumerator Api_GachaRollData(int card_gacha_detail_id)
	{
		var reqParam = new GachaRollRequestJob.ReqParam(card_gacha_detail_id);
		yield return SendAPIJobBasic(new GachaRollRequestJob(reqParam), null, false);
	}
	 
	// ミッションデータを取得する
	public static IEnumerator Api_UserTrophyData()
	{
		yield return SendAPIJobBasic(new UserTrophyRequestJob(), null, false);
	}

	// 受け取り→リロード
	public static IEnumerator Api_ReceivedTrophyFlow(int[] trophy_ids)
	{
		// The reload runs only after the receive request has ended, because SendAPIJobBasic yields
		// until the manager's ended-all callback fires.
		yield return Api_ReceivedTrophyData(trophy_ids);

		yield return Api_UserTrophyData();
	}

	// ミッション報酬を受け取る
	public static IEnumerator Api_ReceivedTrophyData(int[] trophy_ids)
	{
		var reqParam = new UserTrophyReceivedRequestJob.ReqParam(trophy_ids);
		yield return SendAPIJobBasic(new UserTrophyReceivedRequestJob(reqParam), null, false);
	}

	// 新着ミッションの既読
	public static IEnumerator Api_ReadTrophy(int lastTrophyCategory, int[] categories)
	{
		var reqParam = new UserTrophyReadRequestJob.ReqParam(lastTrophyCategory, categories);
		yield return SendAPIJobBasic(new UserTrophyReadRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_MissionCompletedCount()
	{
        yield return SendAPIJobBasic(new UserTrophyCompletedCountRequestJob(), null, false);
	}

	public static IEnumerator Api_Users_GetUser(int pUserId)
	{
		//記述対象プラットフォームをエディター上で動作させる場合用
		bool isEditorDebug = false;
		// isEditorDebug is a local set to false. Only when it is changed to true and the game runs
		// in the Windows or macOS editor does the method call the response simulation with null
		// and return without a server request.
		if (isEditorDebug)
		{
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				//フレンド詳細リクエストのシュミレートを実行し、強制終了
				ApisResponseSimulation.SimulateResponseExcute<UserDataGetUserResponse>(null);
				yield return null;
				yield break;
			}
		}

		UserDataGetUserRequestJob.ReqParam reqParam = new UserDataGetUserRequestJob.ReqParam(pUserId);
		yield return SendAPIJobBasic(new UserDataGetUserRequestJob(reqParam), null, false);
	}

	//ギルド検索
	public static IEnumerator Api_Users_GetGuild(int pGuildId)
	{
		FriendGuildRequestJob.ReqParam reqParam = new FriendGuildRequestJob.ReqParam(pGuildId);
		yield return SendAPIJobBasic(new FriendGuildRequestJob(reqParam), null, false);
	}

	#region Guild

	//ギルドの新規作成
	public static IEnumerator Api_Guild_Create(GuildsCreateRequestJob.ReqParam reqParam)
	{
		yield return SendAPIJobBasic(new GuildsCreateRequestJob(reqParam), null, false);

		//ギルド情報更新
		yield return SendAPIJobBasic(new UserInfoRequestJob(), null, false);
	}

	//ギルドの変更
	public static IEnumerator Api_Guild_Edit(GuildsCreateRequestJob.ReqParam reqParam)
	{
		yield return SendAPIJobBasic(new GuildsEditRequestJob(reqParam), null, false);
	}

	//ギルドの情報取得
	public static IEnumerator Api_Guild_GetGuild()
	{
		var reqParam = new GuildsGetGuildRequestJob.ReqParam();
		yield return SendAPIJobBasic(new GuildsGetGuildRequestJob(reqParam), null, false);
	}

	//ギルドのおすすめリストを取得
	public static IEnumerator Api_Guild_GetRecommandedList()
	{
		var reqParam = new GuildsGetRecommendGuildRequestJob.ReqParam();
		yield return SendAPIJobBasic(new GuildsGetRecommendGuildRequestJob(reqParam), null, false);
	}

	//未所属で条件を整えギルド名検索
	public static IEnumerator Api_Guild_FindGuild(GuildsFindGuildRequestJob.ReqParam reqParam)
	{
		yield return SendAPIJobBasic(new GuildsFindGuildRequestJob(reqParam), null, false);
	}

	//ギルドに参加申請
	public static IEnumerator Api_Guild_JoinRequest(int pGuildID, System.Action<GuildJoinRequesResponse> OnResponseExcuteComplete)
	{
		//申請通信
		GuildJoinRequestRequestJob.ReqParam reqParam = new GuildJoinRequestRequestJob.ReqParam(pGuildID);
		// The request job keeps the completion lambda, which runs when the response is handled;
		// both the join request and the following user-info refresh are awaited in order.
		GuildJoinRequestRequestJob request = new GuildJoinRequestRequestJob(reqParam);

		//通信完了時のカスタム動作登録
		request.OnResponseExcuteComplete = resp =>
		{
			//実行元にレスポンスを引数として渡す
			GuildJoinRequesResponse joinRes = resp as GuildJoinRequesResponse;

			// resp is cast with as, so a response of another type reaches the caller's delegate as
			// null; a null delegate is simply skipped.
			if (OnResponseExcuteComplete != null)
			{
				OnResponseExcuteComplete(joinRes);
			}
		};

		//ギルド参加申請通信
		yield return SendAPIJobBasic(request, null, false);

		//ギルド情報更新
		yield return SendAPIJobBasic(new UserInfoRequestJob(), null, false);
	}

	//参加申請を許可
	public static IEnumerator Api_Guild_JoinRequestApprove(int pGuildChatID)
	{
		var reqParam = new GuildJoinRequestApproveRequestJob.ReqParam(pGuildChatID);
		yield return SendAPIJobBasic(new GuildJoinRequestApproveRequestJob(reqParam), null, false);
	}

	//参加申請を棄却
	public static IEnumerator Api_Guild_JoinRequestReject(int pGuildChatID)
	{
		var reqParam = new GuildJoinRequestRejectRequestJob.ReqParam(pGuildChatID);
		yield return SendAPIJobBasic(new GuildJoinRequestRejectRequestJob(reqParam), null, false);
	}

	//ギルドを脱退（脱退した後はギルド情報を取得できない）
	public static IEnumerator Api_Guild_LeaveRequest()
	{
		// Leaving sends an empty parameter object.
		yield return SendAPIJobBasic(new GuildLeaveRequestJob(new GuildLeaveRequestJob.ReqParam()), null, false);
	}

	//メンバー昇格
	public static IEnumerator Api_Guild_Member_Promotion(int guild_member_id)
	{
		yield return SendAPIJobBasic(new GuildMemberPromotionRequestJob(new GuildMemberPromotionRequestJob.ReqParam(guild_member_id)), null, false);
	}

	//メンバー降格
	public static IEnumerator Api_Guild_Member_Relegation(int guild_member_id)
	{
		yield return SendAPIJobBasic(new GuildMemberRelegationRequestJob(new GuildMemberRelegationRequestJob.ReqParam(guild_member_id)), null, false);
	}
	//ギルドメンバー参加申請を排除
	public static IEnumerator Api_Guild_Member_Reject(int pGuild_member_id)
	{
		//申請中のメンバーの参加申請を強制的に拒否する
		GuildMemberRejectRequestJob.ReqParam reqParam = new GuildMemberRejectRequestJob.ReqParam(pGuild_member_id);
		yield return SendAPIJobBasic(new GuildMemberRejectRequestJob(reqParam), null, false);
	}

	public static IEnumerator Api_Guild_PostChat(string pChatMessage)
	{
		//スペース考慮によりスペース前後では設定を分ける仕様になっているが
		//すべての場所でSpaceが解析されるギルドのみ設定を変更するのは危険なので調整しない
		pChatMessage = TextUtil.ChangeBreakSpaceToNoneBreakSpace(pChatMessage);
		// The message is wrapped only after the space conversion, so the request carries the
		// converted text.
		GuildPostChatRequestJob.ReqParam reqParam = new GuildPostChatRequestJob.ReqParam(pChatMessage);
		yield return SendAPIJobBasic(new GuildPostChatRequestJob(reqParam), null, false);
	}

	//ギルドへカード依頼を投げる

	public static IEnumerator Api_Guild_PostCardRequest(int cardMasterId)
	{
		//記述対象プラットフォームをエディター上で動作させる場合用
		bool isEditorDebug = false;
		if (isEditorDebug)
		{
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				//カード依頼リクエストのシュミレートを実行し、強制終了
				ApisResponseSimulation.SimulateResponseExcute<GuildPostCardRequestResponse>(null);
				yield return null;
				yield break;
			}
		}
		GuildPostCardRequestRequestJob.ReqParam reqParam = new GuildPostCardRequestRequestJob.ReqParam(cardMasterId);
		yield return SendAPIJobBasic(new GuildPostCardRequestRequestJob(reqParam), null, false);
	}

	//ギルドへカード依頼に対するカード提供

	public static IEnumerator Api_Guild_DonateCard(int cardMasterId, int count)
	{
		//記述対象プラットフォームをエディター上で動作させる場合用
		bool isEditorDebug = false;
		if (isEditorDebug)
		{
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				//カード提供リクエストのシュミレートを実行し、強制終了
				ApisResponseSimulation.SimulateResponseExcute<GuildDonateCardResponse>(null);
				yield return null;
				yield break;
			}
		}
		GuildDonateCardRequestJob.ReqParam reqParam = new GuildDonateCardRequestJob.ReqParam(cardMasterId, count);
		yield return SendAPIJobBasic(new GuildDonateCardRequestJob(reqParam), null, false);
	}

	//ギルドのチャットを取得する（最初に取得する場合は第一引数を0）
	public static IEnumerator Api_Guild_GetRecentChat(int last_chat_id, int first_chat_id)
	{
		GuildGetRecentChatRequestJob.ReqParam reqParam = new GuildGetRecentChatRequestJob.ReqParam(last_chat_id, first_chat_id);
		yield return SendAPIJobBasic(new GuildGetRecentChatRequestJob(reqParam), null, false);
	}

	/// <summary>
	/// ギルド貢献度情報の取得
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Api_Guild_GetGuildEventInfo()
	{
		GuildsGetGuildEventInfoRequestJob.ReqParam reqParam = new GuildsGetGuildEventInfoRequestJob.ReqParam();
		yield return SendAPIJobBasic(new GuildsGetGuildEventInfoRequestJob(reqParam), null, false);
	}

	/// <summary>
	/// ギルドメンバー貢献度ランキング情報の取得
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Api_Guild_GetGuildMemberRanks()
	{
		GuildEventMemberRanksRequestJob.ReqParam reqParam = new GuildEventMemberRanksRequestJob.ReqParam();
		yield return SendAPIJobBasic(new GuildEventMemberRanksRequestJob(reqParam), null, false);
	}

	//ギルド貢献度（ランキング）：開封
	public static IEnumerator Api_Guild_OpenGuildRankingReward()
	{
		//記述対象プラットフォームをエディター上で動作させる場合用
		bool isEditorDebug = false;
		// Like Api_Users_GetUser, this is off while isEditorDebug stays false; unlike it, the
		// simulated path here ends without yielding a frame first.
		if (isEditorDebug)
		{
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				//ギルド貢献度（ランキング）開封リクエストのシュミレートを実行し、強制終了
				ApisResponseSimulation.SimulateResponseExcute<GuildsOpenGuildRankingRewardResponse>(null);
				yield break;
			}
		}

		GuildsOpenGuildRankingRewardRequestJob.ReqParam reqParam = new GuildsOpenGuildRankingRewardRequestJob.ReqParam();
		yield return SendAPIJobBasic(new GuildsOpenGuildRankingRewardRequestJob(reqParam), null, false);
	}

	//ギルド貢献度（貢献度）：開封
	public static IEnumerator Api_Guild_OpenGuildAchievementTreasureBox()
	{
		//記述対象プラットフォームをエディター上で動作させる場合用
		bool isEditorDebug = false;
		if (isEditorDebug)
		{
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				//ギルド貢献度（貢献度）開封リクエストのシュミレートを実行し、強制終了
				ApisResponseSimulation.SimulateResponseExcute<GuildsOpenGuildAchievementTreasureBoxResponse>(null);
				yield break;
			}
		}

		GuildsOpenGuildAchievementTreasureBoxRequestJob.ReqParam reqParam = new GuildsOpenGuildAchievementTreasureBoxRequestJob.ReqParam();
		yield return SendAPIJobBasic(new GuildsOpenGuildAchievementTreasureBoxRequestJob(reqParam), null, false);
	}

	#endregion

	#region ギルド

	//ギルド対抗戦：参加者リストに自分情報登録を申請
	public static IEnumerator Api_Guild_MimicBattle_Recruit(int battle_id, string room_id, string userInputComment)
	{
		// The recruit comment has its breaking spaces converted before sending, in the same way as
		// guild chat.
		userInputComment = TextUtil.ChangeBreakSpaceToNoneBreakSpace(userInputComment);
		GuildRecruitMimicBattleRequestJob.ReqParam reqParam = new GuildRecruitMimicBattleRequestJob.ReqParam(battle_id, room_id, userInputComment);
		yield return SendAPIJobBasic(new GuildRecruitMimicBattleRequestJob(reqParam), null, false);
	}

	//ギルド対抗戦：誰かのギルドチャット内に生成されたボタンを押し、参加者リストに自分情報登録を申請
	public static IEnumerator Api_Guild_MimicBattle_Enter(int guild_chat_id)
	{
		GuildEnterMimicBattleRequestJob.ReqParam reqParam = new GuildEnterMimicBattleRequestJob.ReqParam(guild_chat_id);
		yield return SendAPIJobBasic(new GuildEnterMimicBattleRequestJob(reqParam), null, false);

		//すでに参加しているはずなので情報更新しない

		//募集枠一致チェック
		var addData = GuildBase.GetLastMimicBattleData();
		// Only a missing chat id (0 or below) is replaced. For example, chat_id 0 with
		// guild_chat_id 57 becomes 57, while an existing chat_id of 12 stays 12.
		if (addData != null && addData.chat_id <= 0)
		{
			//登録されていない場合は応募したChatIdを登録する（これ以外に取得する方法がまだないので）
			addData.chat_id = guild_chat_id;
		}
	}

	//ギルド対抗戦：降りたい場合は申請取り下げ(元の募集に戻す)
	public static IEnumerator Api_Guild_MimicBattle_Cancel(int pMimicBattleID)
	{
        GuildCancelMimicBattleRequestJob.ReqParam reqParam = new GuildCancelMimicBattleRequestJob.ReqParam(pMimicBattleID);
		yield return SendAPIJobBasic(new GuildCancelMimicBattleRequestJob(reqParam), null, false);
	}


	#endregion

	//////////////////////////////////////////////////////////////////////////////////////////////////
	#region Ranking
	/// <summary>
	/// [INFO]個人戦ランキングTOP情報取得
	/// </summary>
	/// <param name="id"></param>
	/// <returns>RankingIndividualTopResponse</returns>
	public static IEnumerator Api_GetRankingIndividualTop(int id = 0)
	{
		// The default id of 0 is passed to the parameter unchanged; this method gives it no
		// special meaning.
		var param = new RankingIndividualTopRequestJob.ReqParam(id);
		yield return SendAPIJobBasic(new RankingIndividualTopRequestJob(param), null, false);
	}

	/// <summary>
	/// [INFO]個人戦ランキングMY情報取得
	/// </summary>
	/// <param name="id"></param>
	/// <returns>RankingIndividualMyResponse</returns>
	public static IEnumerator Api_GetRankingIndividualMy(int id = 0)
	{
		var param = new RankingIndividualMyRequestJob.ReqParam(id);
		yield return SendAPIJobBasic(new RankingIndividualMyRequestJob(param), null, false);
	}

	/// <summary>
	/// [INFO]ギルド戦ランキングTOP情報取得
	/// </summary>
	/// <param name="id"></param>
	/// <returns>RankingGuildTopResponse</returns>
	public static IEnumerator Api_GetRankingGuildTop(int id = 0)
	{
		var param = new RankingGuildTopRequestJob.ReqParam(id);
		yield return SendAPIJobBasic(new RankingGuildTopRequestJob(param), null, false);
	}

	/// <summary>
	/// [INFO]ギルド戦ランキングMY情報取得
	/// </summary>
	/// <param name="id"></param>
	/// <returns>RankingGuildMyResponse</returns>
	public static IEnumerator Api_GetRankingGuildMy(int id = 0)
	{
		var param = new RankingGuildMyRequestJob.ReqParam(id);
		yield return SendAPIJobBasic(new RankingGuildMyRequestJob(param), null, false);
	}

	#endregion

	#region ギルドイベント
    /// <summary>
    /// [INFO]ギルドイベント：ギルド別ランキングTOP情報取得
    /// </summary>
    /// <param name="guildId"></param>
    /// <returns>RankingGuildEventTopRequestJob</returns>
    public static IEnumerator Api_GetRankingGuildTop_Guild(int guildId)
    {
        var param = new RankingGuildEventTopRequestJob.ReqParam(guildId);
        yield return SendAPIJobBasic(new RankingGuildEventTopRequestJob(param), null, false);
    }

	/// <summary>
	/// [INFO]ギルドイベント：ギルド別ランキングMY情報取得
	/// </summary>
	/// <param name="guildId"></param>
	/// <returns>RankingGuildEventMyResponse</returns>
	public static IEnumerator Api_GetRankingGuildMy_Guild(int guildId)
	{
		var param = new RankingGuildEventMyRequestJob.ReqParam(guildId);
		yield return SendAPIJobBasic(new RankingGuildEventMyRequestJob(param), null, false);
	}


	#endregion

	/////////////////////////////////////////////////////////////////////////////////////////////
	#region ガチャ
	/// <summary>
	/// [INFO]ガチャ引いた後に使われる宝箱の開封
	/// </summary>
	/// <param name="id">ガチャ宝箱ID</param>
	/// <returns>SkipTreasuresResponse</returns>
	public static IEnumerator Api_GetSkipTreasuresData(int id)
	{
		var param = new SkipTreasuresRequestJob.ReqParam(id);
		yield return SendAPIJobBasic(new SkipTreasuresRequestJob(param), null, false);
	}

	/// <summary>
	/// [INFO](Ticket Gacha)ガチャ引いた後に使われる宝箱の開封
	/// </summary>
	/// <param name="id">ガチャ宝箱ID</param>
	/// <returns>SkipTreasuresResponse</returns>
	public static IEnumerator Api_GetSkipEventTreasuresData(int id)
	{
		var param = new SkipEventTreasuresRequestJob.ReqParam(id);
		yield return SendAPIJobBasic(new SkipEventTreasuresRequestJob(param), null, false);
	}
	#endregion

	#region フレンド
	/// <summary>
	/// [INFO]フレンド情報を取得
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Api_GetFriendData()
	{
		yield return SendAPIJobBasic(new FriendGetRequestJob(), null, false);
	}
	#endregion

	#region リプレイ
	/// <summary>
	/// リプレイリストを取得
	/// </summary>
	public static IEnumerator Api_GetReplayData()
	{
		yield return SendAPIJobBasic(new GetUserReplayListRequestJob(), null, false);
	}

	public static IEnumerator Api_GetPickupReplayData()
	{
		yield return SendAPIJobBasic(new GetPickupReplayListRequestJob(), null, false);
	}

	/// <summary>
	/// リプレイを外部共有する
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Api_ShareReplay(int replayId, string comment)
	{
		// The flag is reset before sharing so that its value afterward reflects this request only.
		m_isDisableWord = false;
		ShareReplayRequestJob.ReqParam param = new ShareReplayRequestJob.ReqParam(replayId,comment);
		yield return SendAPIJobBasic(new ShareReplayRequestJob(param), null, false);
	}

	/// <summary>
	/// リプレイ視聴時に閲覧数、シェア数をカウント
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Api_ViewReplay(int replayId, string refererPage)
	{
        ViewReplayRequestJob.ReqParam param = new ViewReplayRequestJob.ReqParam(replayId, refererPage);
		yield return SendAPIJobBasic(new ViewReplayRequestJob(param), null, false);
	}
	#endregion

	#region 強制お知らせ
	/// <summary>
	/// お知らせ情報の取得
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Api_ForceInformationGet()
	{
		yield return SendAPIJobBasic(new InformationGetRequestJob(), null, false);
	}
	#endregion

	#region 期間限定ページ情報
	/// <summary>
	/// 期間限定ページ情報取得
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Api_EventPageData(int event_page_id)
	{
		EventPageRequestJob.ReqParam reqParam = new EventPageRequestJob.ReqParam(event_page_id);
		yield return SendAPIJobBasic(new EventPageRequestJob(reqParam), null, false);
	}
	#endregion
	#region コンフィグ

	/// <summary>
	/// ゲーム内で使われている数値情報を取得
	/// </summary>
	public static IEnumerator Api_GetConfig()
	{
		yield return SendAPIJobBasic(new GetConfigRequestJob(), null, false);
	}
	#endregion

	#region frienddata

	/// <summary>
	/// 個人戦：Photonの接続情報を取得する
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Api_GetPhotonSettings()
	{
		yield return SendAPIJobBasic(new PhotonSettingsRequestJob(), null, false);
	}

	#endregion

	//------------------------------------------------------------------------------//
	//																				//
	//	通信まわり																	//
	//																				//
	//------------------------------------------------------------------------------//

	#region 通信

	static IEnumerator SendAPIJobBasic(AbstractHttpJob job, HttpManager.OnErrorCallback faileCallBack = null, bool skipConnectCheck = false)
	{
		// isEnded is a local captured by the ended-all callback, so each call waits on its own
		// flag. This method replaces the manager's ended-all callback with its own and clears it
		// again before returning.
		bool isEnded = false;

		var httpMng = HttpManager.Instance;

		//通信中なら待つ
		while (httpMng.IsConnectingNow())
		{
			// Waiting here means the callbacks set below are installed only after IsConnectingNow
			// reports false.
			yield return null;
		}

		//通信チェックは code591 のときには行わない
		if (!skipConnectCheck && !httpMng.IsConectionOK)
		{
			// The network-settings check runs as a nested coroutine on HttpManager and must finish
			// before the job is queued. Only the three battle-start calls in this class pass
			// skipConnectCheck as true and bypass it.
			yield return httpMng.StartCoroutine(httpMng.CheckNetworkConnectionSetting());
		}

		//通信が終わったらフラグ立てる
		httpMng.SetEndedAllCallback(() =>
		{
			isEnded = true;
		});

		if (faileCallBack != null)
		{
			// A fail callback is installed only when one is given; otherwise the manager keeps
			// whatever error callback it already has while this request runs.
			httpMng.SetErrorCallback(faileCallBack);
		}

		//通信仕込んで
		httpMng.EnqQueue(job);

		//通信待ち
		while (!isEnded)
		{
			// Yields one frame at a time until the ended-all callback sets isEnded; if that
			// callback never fires, this loop never exits.
			yield return null;
		}

		//コールバック解除
		httpMng.SetErrorCallback(null);

		//初期化
		isEnded = false;
		// The error callback is cleared after each request, even when none was passed, and the
		// ended callback is cleared here, so no callback installed by this call stays active after
		// it.
		httpMng.SetEndedAllCallback(null);
	}

	//マスターDataダウンロード用ファイルダウンロード
	static IEnumerator FileDownloadJob(string filePath, string param = null)
	{
		// The file-download error handler replaces the usual one only for this download. Afterward
		// a new ScrambleHttpErrorHandler is installed, not whichever handler was set before.
		HttpManager.Instance.SetHttpErrorHandler(new ScrambleFileDownloadErrorHandler());
		// Any error callback left over from earlier requests is cleared so it does not fire for
		// this download.
		HttpManager.Instance.SetErrorCallback(null);

		var job = new ScrambleFileDownloadJob(filePath);

		HttpManager.Instance.EnqQueue(job);

		// Completion is detected by polling job.isFinished instead of the ended-all callback used
		// by SendAPIJobBasic, and there is no wait for other in-flight requests before queueing.
		while (!job.isFinished)
		{
			yield return null;
		}

		// job.data is stored whatever the outcome; Api_GetMasterData converts and writes it as
		// soon as this coroutine returns.
		m_downLoadData = job.data;

		//もとに戻す
		HttpManager.Instance.SetHttpErrorHandler(new ScrambleHttpErrorHandler());
	}

	/// <summary>
	/// Ignores its argument and aborts HttpManager; the object parameter gives it the one-argument
	/// shape of the error callbacks used above.
	/// </summary>
	static void AbortErrorHandle(object obj)
	{
		HttpManager.Instance.Abort();
	}

	/// <summary>
	/// Ignores its argument and stops the scene change SceneChanger is running.
	/// </summary>
	static void StopSceneChange(object obj)
	{
		SceneChanger.Instance.StopChange();
	}

	#endregion
}
