/*
 * Loads Unity assets by name through a table read from asset_table.txt, which maps each asset name
 * to an id, a bundle name and a category. Bundles are read from local files under assetBundlePath,
 * or are first fetched through ResourceFileList when not yet on disk. Init must run before any
 * lookup, because it creates the table and the asset cache and loads the manifest that all
 * dependency handling relies on. Loaded bundles sit in a static dictionary keyed by bundle name,
 * loaded assets in an id-keyed cache, and in-flight download paths in a list that drives isLoading
 * and isDownloading. Scene bundles are held apart until UnloadLevelAssetBundle, and errors go to
 * an optional callback through SendErorr.
 */
using System.Collections;
using System.Collections.Generic;
using Scramble.Lib.File;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace Norberex.BaseSystem.AB
{
	/// <summary>
	/// アセット管理クラス
	/// </summary>
	public class AssetManager : MonoBehaviour
	{
		/// <summary>
		/// エラーコード
		/// </summary>
		public enum eError
		{
			None,
			NoExistsAsset,
			NoExistsAssetBundle,
			AlreadyLoadingNow,
			InvalidTableData,
		}

		/// <summary>
		/// アセットバンドルディレクトリ
		/// </summary>
		public static string assetBundlePath
		{
			get
			{
				// The bundle name is appended directly to this value, so the trailing slash must
				// stay.
				return "AssetBundle/" + AssetBundles.Utility.GetPlatformName() + "/";
			}
		}

		/// <summary>
		/// Also used as the manifest bundle's key in m_LoadedAssetBundles.
		/// </summary>
		public static string assetBundleManifestName { get { return "ab_manifest"; } }

		/// <summary>
		/// True while any download is in flight. DownloadAssetBundle removes a key once its
		/// download finishes, with or without an error.
		/// </summary>
		public bool isDownloading		{ get { return m_loadingAssetBundles.Count != 0; } }

		// アセットバンドルマニフェスト
		static AssetBundleManifest m_AssetBundleManifest;
		// アセットバンドル管理テーブル
		ABTable m_table;
		// ロードされたアセットバンドル
		static Dictionary<string, AssetBundle> m_LoadedAssetBundles = new Dictionary<string, AssetBundle>() ;
		// ロードされたアセットのID --> アセット
		Dictionary<int, UnityEngine.Object>	m_loadedAssets;

		// ロード中のアセットバンドルパス
		List<string> m_loadingAssetBundles = new List<string>();

		// レベル毎にロードするアセットバンドル
		List<AssetBundle> m_loadedLevelAssetBundle = new List<AssetBundle>();

		/// <summary>
		/// Set by SetErrorCallback; may be null, which SendErorr checks before calling it.
		/// </summary>
		Action<eError, string> m_errorCallback;

		/// <summary>
		/// インスタンス
		/// </summary>
		public static AssetManager Instance { get; private set; }

		/// <summary>
		/// ロード中か
		/// </summary>
		public bool isLoading { get { return m_loadingAssetBundles.Count > 0; } }

		/// <summary>
		/// Becomes true once Init has tried to read the table, whether or not the table parsed.
		/// </summary>
		bool m_isStarted;
		/// <summary>
		/// 初期化が実行されたか
		/// </summary>
		public bool isStarted { get { return m_isStarted; } }

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			m_isStarted		= false;
			m_loadedAssets	= new Dictionary<int, UnityEngine.Object>(100);
			m_table			= new ABTable();

			string text = ResourceFile.ReadAllString("asset_table.txt");

			// アセットバンドルテーブル読み込み
			if (!m_table.LoadTable(text))
			{
				// Reports with id 0, so the name passed to the callback is whatever the table
				// returns for id 0, or empty.
				SendErorr(eError.InvalidTableData, 0);
			}

			// Set even after a table failure, so isStarted does not mean the table is valid.
			m_isStarted		= true;

			// アセットバンドルマニフェスト読み込み
			if (ResourceFileList.instance.IsDownloaded(assetBundlePath + assetBundleManifestName))
			{
				// The manifest is only read when it is already downloaded; otherwise the static
				// manifest keeps its previous value and dependency handling is skipped while it is
				// null.
				var bundle = LoadAssetBundle(assetBundlePath + assetBundleManifestName, assetBundleManifestName);
				if (bundle != null)
				{
					// "AssetBundleManifest" is the fixed name Unity gives the manifest object
					// inside the manifest bundle.
					m_AssetBundleManifest = (AssetBundleManifest)bundle.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest));
				}
			}
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public void Term()
		{
			// Until Init runs again, lookups must not be made, since m_table and m_loadedAssets
			// are used without null checks.
			ClearCacheAll();

			m_loadedAssets = null;
			m_table = null;
		}

		/// <summary>
		/// キャッシュ削除
		/// </summary>
		public void ClearCacheAll()
		{
			ClearCacheAssets();

			// アセットバンドル削除
			foreach (var item in m_LoadedAssetBundles)
			{
				if (item.Value != null)
				{
					// Unload(false) frees the bundle data but keeps objects already loaded from
					// it, so assets still in use stay valid.
					item.Value.Unload(false);
				}
			}
			// The dictionary is static, so this drops the bundles recorded by every instance.
			m_LoadedAssetBundles.Clear();
		}

		/// <summary>
		/// アセットキャッシュ削除
		/// </summary>
		public void ClearCacheAssets()
		{
			if (m_loadedAssets != null)
			{
				m_loadedAssets.Clear();
			}
		}

		/// <summary>
		/// アセット単体取得
		/// </summary>
		public UnityEngine.Object GetAsset(string assetName, Type type)
		{
			if (string.IsNullOrEmpty(assetName))
			{
				return null;
			}

			UnityEngine.Object asset = null;

			int id = m_table.GetAssetId(assetName);
			// Ids of zero or below count as unknown assets.
			if (id <= 0)
			{
				// IDが存在しない、もしくは不正
				return null;
			}

			// ロード済みアセットか
			if (m_loadedAssets.TryGetValue(id, out asset))
			{
				// The cache is keyed only by id, so a later call with a different type returns the
				// object cached by the first call.
				return asset;
			}

			// アセットバンドルからロードする
			ABTable.TableData data = m_table.GetTableData(assetName);

			// アセットバンドルをロード
			var assetBundle = PreLoadAssetBundle(data.assetBundleName);
			// When the bundle is not downloaded yet, PreLoadAssetBundle starts a download and
			// returns null, so this call falls back to Resources or returns null; a later call
			// finds the bundle once the download has loaded it.
			if (assetBundle != null && data != null)
			{
				asset = assetBundle.LoadAsset(data.assetName, type);
			}

			// アセットバンドルでロード出来なかった
			if (asset == null && ABSystemConfigs.IS_SWITCH_RESOURCES_LOAD_ENABLED)
			{
				// Resourcesにあるか
				asset = Resources.Load(ABSystemConfigs.RESOURCES_LOAD_BASEPATH + assetName, type);
			}

			// Only successful results are cached, so a failed lookup is retried in full on every
			// call.
			if (asset != null)
			{
				m_loadedAssets[id] = asset;
			}

			return asset;
		}

		/// <summary>
		/// スプライトを取得する
		/// アセットのタイプに関わらずSpriteを返す
		/// </summary>
		/// <param name="assetTag">タグ名</param>
		/// <returns>スプライト</returns>
		public Sprite GetAssetSprite(string assetTag)
		{
			// Asks for a plain Object so that both Sprite and Texture2D assets come back.
			var asset = GetAsset(assetTag, typeof(UnityEngine.Object));
			if (asset is Sprite)
			{
				return (asset as Sprite);
			}
			else if (asset is Texture2D)
			{
				var texture = (asset as Texture2D);
				// A new sprite is built on each call and not cached, with its pivot at the
				// bottom-left and 1 pixel per unit.
				return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 1);
			}
			return null;
		}

		public Texture2D GetAssetTexture2D(string assetTag)
		{
			var asset = GetAsset(assetTag, typeof(UnityEngine.Object));
			if (asset is Texture2D)
			{
				return (asset as Texture2D);
			}
			else if (asset is Sprite)
			{
				Sprite sprite = (asset as Sprite);
				// Returns the sprite's whole source texture, not just the sprite's rect.
				return sprite.texture;
			}
			return null;	
		}

		public UnityEngine.Object GetSingleAsset(string assetName, Type type)
		{
			// The prefix is added before the table lookup, so table entries for these assets must
			// carry "singleassets/".
			assetName = "singleassets/" + assetName;
			return GetAsset(assetName, type);
		}

		/// <summary>
		/// 単体スプライトを取得する
		/// </summary>
		/// <param name="assetName">アセット名</param>
		/// <returns>スプライト</returns>
		public Sprite GetSingleAssetSprite(string assetName)
		{
			assetName = "singleassets/" + assetName;
			// Unlike GetAssetSprite there is no Texture2D conversion; any non-Sprite result
			// becomes null.
			return GetAsset(assetName, typeof(Sprite)) as Sprite;
		}

		/// <summary>
		/// シーンを非同期ロード、シーンロードと同時にアセットバンドルもロード
		/// </summary>
		/// <param name="assetName">シーン名</param>
		/// <param name="isAdditive">シーン加算設定</param>
		/// <returns>シーンロード情報</returns>
		public AsyncOperation LoadLevelAsync(string assetName, bool isAdditive = true)
		{
			ABTable.TableData data = m_table.GetTableData(assetName);
			if (data == null)
			{
				return null;
			}

			// Reads the bundle synchronously without checking the download state, replacing any
			// bundle already stored under that name.
			AssetBundle assetbundle = LoadAssetBundle(assetBundlePath + data.assetBundleName, data.assetBundleName);
			if (null == assetbundle)
			{
				return null;
			}
			// シーンの破棄タイミングでアセットバンドルをアンロードするために
			// 保持しておく
			m_loadedLevelAssetBundle.Add(assetbundle);

			// Dependencies not yet on disk only start downloading here, and the scene load below
			// does not wait for them.
			LoadDependencies(data.assetBundleName);

			// The table's asset name is used as the scene name.
			AsyncOperation async = SceneManager.LoadSceneAsync(
					data.assetName,
					isAdditive ?
							LoadSceneMode.Additive :
							LoadSceneMode.Single );

			return async;
		}

		/// <summary>
		/// シーン用アセットバンドルを解放する
		/// </summary>
		public void UnloadLevelAssetBundle()
		{
			if (m_loadedLevelAssetBundle != null)
			{
				for (int i = 0; i < m_loadedLevelAssetBundle.Count; ++i)
				{
					// Unload(false) keeps the objects the scene has already created from the
					// bundle.
					m_loadedLevelAssetBundle[i].Unload(false);
					m_loadedLevelAssetBundle[i] = null;
				}
				m_loadedLevelAssetBundle.Clear();
			}
		}

		/// <summary>
		/// 指定したアセットバンドルを事前ロードする
		/// </summary>
		/// <param name="assetBundleName">アセットバンドル名</param>
		public AssetBundle PreLoadAssetBundle(string assetBundleName)
		{
			// For callers that do not need the flag.
			bool isDummy = false;

			return PreLoadAssetBundle(assetBundleName, ref isDummy);
		}

		/// <summary>
		/// 指定したアセットバンドルを事前ロードする
		/// </summary>
		/// <param name="assetBundleName">アセットバンドル名</param>
		public AssetBundle PreLoadAssetBundle(string assetBundleName, ref bool isLoad)
		{
			// Stays null when a download is started, so the first request for an undownloaded
			// bundle returns null.
			AssetBundle bundle = null;

			if (m_LoadedAssetBundles.ContainsKey(assetBundleName))
			{
				// ロード済み
				bundle = m_LoadedAssetBundles[assetBundleName];
			}
			else
			{
				// 未ロード
				
				string path = assetBundlePath + assetBundleName;

				if (ResourceFileList.instance.IsDownloaded(path))
				{
					// ダウンロード済み
					bundle = LoadAssetBundle(path, assetBundleName);
				}
				else if (m_loadingAssetBundles.Contains(path) == false)
				{
					// DownloadAssetBundle adds the path to m_loadingAssetBundles, keeping
					// isLoading true until it ends; the bundle is loaded into the dictionary only
					// if the download succeeds.
					StartCoroutine(DownloadAssetBundle(path, () => {
						LoadAssetBundle(path, assetBundleName);

						return;
					}));
				}

				
			}

			// Runs for cached and newly loaded bundles alike, so every call also preloads the
			// bundle's dependencies.
			LoadDependencies(assetBundleName);
			// Set on every path, including when a download was only started.
			isLoad = true;

			return bundle;
		}

		/// <summary>
		/// アセットバンドルをダウンロード
		/// </summary>
		/// <param name="assetTag">アセット名を指定</param>
		public IEnumerator DownloadAssetBundleAsync(string assetTag, bool isPreload = false)
		{
			// アセットバンドル名取得
			ABTable.TableData abData = m_table.GetTableData(assetTag);

			if (abData == null)
			{
				yield break;
			}

			// Waits until the bundle and its dependencies have been handled.
			yield return DownloadAssetBundleAsyncInternal(abData.assetBundleName, isPreload);
		}

		private IEnumerator DownloadAssetBundleAsyncInternal(string assetBundleName, bool isPreload = false)
		{
			string path = assetBundlePath + assetBundleName;

			// A bundle already loaded needs no work, but its dependencies are still walked below.
			if (m_LoadedAssetBundles.ContainsKey(assetBundleName))
			{
				// ロード済み
			}
			else if (ResourceFileList.instance.IsDownloaded(path))
			{
				// ダウンロード済み
				if (isPreload)
				{
					LoadAssetBundle(path, assetBundleName);
				}
			}
			else
			{
				// Passes no completion callback; loading happens afterwards only when isPreload is
				// set.
				yield return DownloadAssetBundle(path, null);

				if (isPreload)
				{
					LoadAssetBundle(path, assetBundleName);
				}
			}

			// Each dependency goes through this same routine, so its own dependencies are walked
			// as well.
			yield return DownloadDependenciesAsync(assetBundleName, isPreload);
		}

		private IEnumerator DownloadDependenciesAsync(string assetBundleName, bool isPreload = false)
		{
			// Without a manifest, dependencies are not downloaded.
			if (m_AssetBundleManifest == null)
			{
				yield break;
			}

			string[] dependencies = m_AssetBundleManifest.GetAllDependencies(assetBundleName);
			for (int i = 0; i < dependencies.Length; ++i)
			{
				yield return DownloadAssetBundleAsyncInternal(dependencies[i], isPreload);
			}
		}

		/// <summary>
		/// アセットを事前ロードする
		/// アセット名を指定して事前ロードを行う
		/// </summary>
		/// <param name="assetName">アセット名</param>
		/// <returns>成功したかどうか</returns>
		public bool PreLoadAssetBundleAtAssetName(string assetName)
		{
			// アセットバンドル名取得
			ABTable.TableData abData = m_table.GetTableData(assetName);

			if (abData == null)
			{
				// The id is looked up only so the error report can carry a name.
				int id = m_table.GetAssetId(assetName);
				SendErorr(eError.NoExistsAssetBundle, id);
				return false;
			}

			// Also false when the bundle is merely being downloaded, since PreLoadAssetBundle
			// returns null in that case.
			return PreLoadAssetBundle(abData.assetBundleName) != null;
		}

		/// <summary>
		/// 指定したカテゴリのアセットバンドルをすべて事前ロードする
		/// </summary>
		/// <param name="category">カテゴリ名</param>
		public void PreLoadAssetBundlesWithCategory(string category)
		{
			List<ABTable.TableData> list = m_table.GetListWithCategory(category);
			// An unknown category yields null and nothing is loaded.
			if (list != null)
			{
				foreach (var data in list)
				{
					// 事前ロード
					PreLoadAssetBundle(data.assetBundleName);
				}
			}
		}

		/// <summary>
		/// 指定したカテゴリのアセットバンドルをすべて事前ロードする
		/// </summary>
		/// <param name="category">カテゴリ名</param>
		public IEnumerator PreLoadAssetBundlesWithCategory(string category, Action callback)
		{
			List<ABTable.TableData> list = m_table.GetListWithCategory(category);
			if (list != null)
			{
				foreach (var data in list)
				{
					// 事前ロード
					bool isLoad = false;
					PreLoadAssetBundle(data.assetBundleName, ref isLoad);

					// PreLoadAssetBundle sets isLoad synchronously, so the wait really depends on
					// isLoading: frames are yielded until every in-flight download, not only this
					// one, has ended, and entries are handled one at a time.
					while (!isLoad || isLoading)
					{
						yield return null;
					}
				}
			}

			if (callback != null)
			{
				// Runs after the loop whether or not the downloads succeeded.
				callback();
			}
		}

		/// <summary>
		/// カテゴリに指定したアセットバンドルを最大事前ロードする
		/// </summary>
		/// <param name="category">カテゴリ名</param>
		/// <returns>カテゴリに指定したアセットバンドルリスト</returns>
		public List<ABTable.TableData> GetPreLoadAssetBundleWithCategory(string category)
		{
			// Only returns the list; nothing is loaded.
			return m_table.GetListWithCategory(category);	
		}

		// アセットバンドルがロード済みかを取得
		public bool IsDownloadedAssetBundle(string assetBundleName)
		{
			// Reports false while any download is in flight, even for a bundle that is already
			// loaded.
			if (isDownloading == false)
			{
				// A present key counts as loaded regardless of the value stored for it.
				if (m_LoadedAssetBundles.ContainsKey(assetBundleName))
					return true;
			}

			return false;
		}

		// 指定アセット名からアセットバンドル名を取得
		public bool IsDownloadedAssetBundleAtAssetName(string assetName)
		{
			// アセットバンドル名取得
			ABTable.TableData abData = m_table.GetTableData(assetName);
			if (abData == null)
			{
				return false;
			}

			return IsDownloadedAssetBundle(abData.assetBundleName);
		}

		public string AssetnameToPath(string assetName)
		{
			// アセットバンドル名取得
			ABTable.TableData abData = m_table.GetTableData(assetName);
			if (abData == null)
			{
				// Otherwise the table's bundle name is returned, without the assetBundlePath
				// prefix.
				return null;
			}
			else
				return abData.assetBundleName;
		}

		/// <summary>
		/// エラー受け取り用コールバック
		/// </summary>
		/// <param name="callback">受け取り用コールバック</param>
		public void SetErrorCallback(Action<eError, string> callback)
		{
			// Replaces any earlier callback; passing null stops reporting.
			m_errorCallback = callback;
		}

		private void Awake()
		{
			if (Instance != null)
			{
				// The duplicate stays alive but is not registered, so Instance keeps pointing at
				// the first object.
				SingletonError.MultipleError(this);
				return;
			}

			Instance = this;
		}

		private void OnDestroy()
		{
			// Only the registered instance clears Instance, so destroying a duplicate leaves it
			// set.
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>
		/// アセットバンドルのダウンロード
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="onComplete">完了した時のコールバック</param>
		private IEnumerator DownloadAssetBundle(string key, Action onComplete)
		{
			// 既にDLリストに入っているなら帰る
			if (m_loadingAssetBundles.Contains(key))
			{
				// A second request for the same key ends here at once, and its onComplete never
				// runs.
				yield break;
			}
			// リスト追加
			m_loadingAssetBundles.Add(key);

			bool isError = false;

			// アセットバンドルダウンロード
			yield return ResourceFileList.instance.DownloadFile(key, () =>
			{
				// DownloadFile reports failure through this callback, which makes the code below
				// skip onComplete.
				isError = true;
			});

			if (!isError)
			{
				if (onComplete != null)
				{
					onComplete();
				}
			}

			// Removed on success and failure alike, which lets isLoading and isDownloading fall
			// back to false.
			m_loadingAssetBundles.Remove(key);
		}

		// アセットバンドルをロードする
		public AssetBundle LoadAssetBundle(string path, string assetBundleName)
		{
			// ロード済み
			if (m_LoadedAssetBundles.ContainsKey(assetBundleName)) 
			{
				// すでに存在するなら削除
				if (m_LoadedAssetBundles[assetBundleName] != null)
				{
					// The old copy is unloaded first because Unity refuses to load a bundle while
					// another loaded bundle holds the same files; objects already taken from it
					// stay valid.
					m_LoadedAssetBundles[assetBundleName].Unload(false);
					m_LoadedAssetBundles[assetBundleName] = null;
				}
				m_LoadedAssetBundles.Remove(assetBundleName);
			}

			// Whatever this returns is stored, so even a null result makes the name count as
			// loaded afterwards.
			AssetBundle bundle = ResourceFile.ReadAssetBundle(path);

			// 読み込んだアセットバンドルを保存
			m_LoadedAssetBundles.Add(assetBundleName, bundle);

			return bundle;
		}

		/// <summary>
		/// 依存アセットバンドルリスト取得
		/// </summary>
		/// <param name="assetBundleName">ベースアセットバンドル名</param>
		/// <returns>依存アセットバンドルリスト</returns>
		public string[] GetDependencies(string assetBundleName)
		{
			if (m_AssetBundleManifest == null)
			{
				// Returns null rather than an empty array when no manifest is loaded, so callers
				// must check for it.
				return null;
			}

			string[] dependencies = m_AssetBundleManifest.GetAllDependencies(assetBundleName);
			return dependencies;
		}

		/// <summary>
		/// 依存先アセットバンドルが存在したら同時にロードする
		/// </summary>
		/// <param name="assetBundleName">ベースアセットバンドル名</param>
		private void LoadDependencies(string assetBundleName)
		{
			if (m_AssetBundleManifest == null)
			{
				return ;
			}

			string[] dependencies = m_AssetBundleManifest.GetAllDependencies(assetBundleName);
			if (dependencies.Length == 0)
			{
				return ;
			}

			for (int i = 0; i < dependencies.Length; ++i)
			{
				// Each dependency may start its own download, and nothing here waits for it.
				PreLoadAssetBundle(dependencies[i]);
			}
		}

		/// <summary>
		/// エラーを送信する
		/// </summary>
		/// <param name="error">エラーコード</param>
		/// <param name="assetId">アセットID</param>
		void SendErorr(eError error, int assetId)
		{
			// The id only serves to find a name for the report; an unknown id gives an empty name.
			string assetName = m_table.GetAssetNameAtId(assetId);
			if (assetName == null)
			{
				assetName = string.Empty;
			}

			if (m_errorCallback != null)
			{
				m_errorCallback(error, assetName);
			}

			LogWarning("[Asset Manager Error] : " + error + " : " + assetName);
		}

		void Log(string txt)
		{
			if (ABSystemConfigs.IS_RUNTIME_AB_SYSTEM_LOG_ENABLED)
			{
			}
		}

		void LogWarning(string txt)
		{
			if (ABSystemConfigs.IS_RUNTIME_AB_SYSTEM_LOG_ENABLED)
			{
			}
		}
	}
}
