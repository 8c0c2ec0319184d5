/*
 * Describes one server endpoint and, through static members, builds API, file and master URLs from
 * the endpoint registered with SetBaseURL. The constructor normalizes the two bases so that
 * joining never doubles or drops a slash. Every static getter except the Photon game version reads
 * m_base, so SetBaseURL must run first. SetPhotonAddress changes that registered instance in
 * place.
 */
using UnityEngine;

namespace Scramble.Lib.Api
{
	/// <summary>
	/// 接続先サーバー情報. SetBaseURL で設定されたものから API・ファイル・Photon の URL を作る.
	/// </summary>
	public class ServerURL
	{
		private static ServerURL m_base;
		private static string m_fileVersion;

		private string m_name;
		private string m_apiServer;
		private string m_fileServer;
		private bool m_isService;
		private string m_photonAddress;
		private int m_photonAuthIndex;
		private string m_hostName;
		private bool m_isHttps;

		public ServerURL(string name, string apiServer, string fileServer, bool isService, string photonAddress, int photonAuthIndex, string hostName, bool isHttps)
		{
			m_name = name;
			// API のパスは "api/..." と先頭スラッシュ無しで渡されるので、末尾にスラッシュを付けておく
			m_apiServer = apiServer.EndsWith("/") ? apiServer : apiServer + "/";
			// ファイルサーバーは呼び出し側が "/..." を付ける
			m_fileServer = fileServer.TrimEnd('/');
			m_isService = isService;
			m_photonAddress = photonAddress;
			m_photonAuthIndex = photonAuthIndex;
			m_hostName = hostName;
			m_isHttps = isHttps;
		}

		public string ApiServer { get { return m_apiServer; } }

		/// <summary>
		/// TrimEnd removes every trailing slash, so this is the API base with no slash at the end.
		/// </summary>
		public string ApiServerNameUnuseLastSlash { get { return m_apiServer.TrimEnd('/'); } }

		public string fileServer { get { return m_fileServer; } }

		public static void SetBaseURL(ServerURL url)
		{
			m_base = url;
		}

		public static string CreateApiURL(string path)
		{
			return m_base.m_apiServer + path;
		}

		public static string CreateFileDownloadURL(string file, string param)
		{
			// For file "a.bin" and param "v=2" this gives the file base plus "/files/a.bin?v=2";
			// with a null or empty param no "?" is added.
			string url = m_base.m_fileServer + "/files/" + file;
			return string.IsNullOrEmpty(param) ? url : url + "?" + param;
		}

		public static string GetMasterFileDownloadURL(string version)
		{
			return m_base.m_fileServer + "/masters/" + version;
		}

		public static string GetHostName()
		{
			return m_base.m_hostName;
		}

		public static string GetServerName()
		{
			return m_base.m_name;
		}

		public static string GetWebViewHTTPHead()
		{
			return m_base.m_isHttps ? "https://" : "http://";
		}

		/// <summary>
		/// アプリとファイルのバージョンが揃った相手とだけマッチングする.
		/// </summary>
		public static string GetPhotonGameVersion()
		{
			// With no SetFileVersion call yet, m_fileVersion is null and the concatenation ends in
			// a bare underscore.
			return Application.version + "_" + m_fileVersion;
		}

		public static int GetPhotonAuthIndex()
		{
			return m_base.m_photonAuthIndex;
		}

		/// <summary>
		/// Writes into the registered base, so every later GetPhotonAuthIndex call sees the new
		/// index.
		/// </summary>
		public static void SetPhotonAddress(string address, int authIndex)
		{
			m_base.m_photonAddress = address;
			m_base.m_photonAuthIndex = authIndex;
		}

		public static void SetFileVersion(string version)
		{
			m_fileVersion = version;
		}
	}
}
