using System;
using UnityEngine;

namespace Scramble.Lib.Api
{
	/// <summary>
	/// 起動時の接続先選択. 接続先は設定 (環境変数 SCRAMBLE_SERVER_URL) の URL で、API とファイルの両サーバーを兼ねる.
	/// 本番の接続先は接続後に get_config の応答で置き換わる.
	/// </summary>
	public class ServerSelect : MonoBehaviour
	{
		public const string SERVER_URL_SETTING = "SCRAMBLE_SERVER_URL";

		public void Show(Action<ServerURL> callback)
		{
			string url = Environment.GetEnvironmentVariable(SERVER_URL_SETTING);
			var uri = new Uri(url);
			callback(new ServerURL("local", url, url, false, uri.Host, 0, uri.Host, uri.Scheme == "https"));
		}
	}
}
