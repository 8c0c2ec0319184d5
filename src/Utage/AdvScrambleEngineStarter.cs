/*
 * Boots the scenario engine from chapter asset bundles loaded from the server, then preloads the
 * assets for the chosen chapter before play. InitEngineAsync loads the common chapter and the
 * selected chapter into one AdvImportScenarios, boots the engine from it, waits for boot loading
 * and runs DownloadCurrentScenarioData. It then applies the drama volume options. PlayEngine
 * starts the game at the label named by m_chapterName, so it depends on InitEngineAsync having
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using Scramble.Game;
using UnityEngine;
using Norberex.BaseSystem.AB;

namespace Utage
{
	/// <summary>
	/// 初期化ローダー
	/// </summary>
	[AddComponentMenu("Utage/ADV/EngineScrambleStarter")]
	public class AdvScrambleEngineStarter : MonoBehaviour
	{
		/// <summary>
		/// コモンチャプター名
		/// </summary>
		const string COMMON_CHAPTER_FILE = "common";

		/// <summary>
		/// エンジン
		/// </summary>
		[SerializeField]
		AdvEngine m_engine;

		/// <summary>
		/// エンジン用シーンルート
		/// </summary>
		[SerializeField]
		SceneRoot_ScenarioUtage m_scenarioUtage;

		/// <summary>
		/// チャプター名
		/// </summary>
		[SerializeField]
		string m_chapterName = string.Empty;

		/// <summary>
		/// ゲームエンジンプロパティ
		/// </summary>
		public AdvEngine Engine
		{
			get
			{
				// On first use with no serialized engine, the first AdvEngine found in the scene
				// is stored in m_engine and reused.
				return m_engine ?? (m_engine = GameObject.FindObjectOfType<AdvEngine>());
			}
		}

        /// <summary>
        /// 初期化コルーチン
        /// </summary>
        /// <param name="chapterName">チャプター名</param>
        /// <returns>コルーチン</returns>
        public IEnumerator InitEngineAsync(string chapterName)
		{
			// An empty or null argument keeps the serialized chapter name.
			if(!string.IsNullOrEmpty(chapterName))
			{
				m_chapterName = chapterName;
			}

            // ローカルではなくサーバーからAssetBundleを読み込む
            AssetFileManager.InitLoadTypeSetting(AssetFileManagerSettings.LoadType.Server);

            AdvImportScenarios scenarios = ScriptableObject.CreateInstance<AdvImportScenarios>();

			////初期化（チャプターを読み込み）
			yield return LoadChapterAsync( scenarios , COMMON_CHAPTER_FILE);
			yield return LoadChapterAsync( scenarios , m_chapterName);

			Engine.BootFromExportData(scenarios, string.Empty);
			//初期化처리가 끝날때까지 기다림 (초기화처리 도중에 스크립트엔진은 정지됩니다)
			while (Engine.IsWaitBootLoading)
			{
				yield return null;
			}

			yield return DownloadCurrentScenarioData();

			if( OptionSettings.Data != null )
			{
				Engine.Config.BgmVolume = OptionSettings.volumeBgmForDrama * Engine.Config.DefaultData.bgmVolume;
				Engine.Config.VoiceVolume = OptionSettings.volumeVoiceForDrama * Engine.Config.DefaultData.voiceVolume;
				Engine.Config.SeVolume = OptionSettings.volumeSeForDrama * Engine.Config.DefaultData.seVolume;

				// Ambience volume is driven by the SE option and the SE default, as there is no
				// separate ambience setting here.
				Engine.Config.AmbienceVolume = OptionSettings.volumeSeForDrama * Engine.Config.DefaultData.seVolume;
			}
		}

        /// <summary>
        /// エンジンスタート
        /// </summary>
        public void PlayEngine()
		{
			Engine.StartGame(m_chapterName);
		}
		
		/// <summary>
		/// チャプター読み込みコルーチン
		/// </summary>
		/// <param name="scenarios">シナリオ</param>
		/// <param name="chapterName">チャプター名</param>
		/// <returns>コルーチン</returns>
		IEnumerator LoadChapterAsync(AdvImportScenarios scenarios , string chapterName)
		{
			//チャプターデータのアセットバンドル名
			string assetTag = "scenario_script/" + chapterName + ".chapter";
			//チャプターデータのダウンロード
			yield return AssetManager.Instance.DownloadAssetBundleAsync(assetTag, false);
			//アセットバンドルのアセットを読み込み
			AdvChapterData chapter = AssetManager.Instance.GetAsset(assetTag, typeof(AdvChapterData)) as AdvChapterData;
			// If the bundle holds no AdvChapterData, the chapter is skipped without error and
			// nothing is added.
			if (null == chapter)
			{
				yield break;
			}
			scenarios.AddChapter(chapter);
		}

		/// <summary>
		/// 現在のシナリオのファイルをダウンロード
		/// </summary>
		/// <returns>コルーチン</returns>
		IEnumerator DownloadCurrentScenarioData()
		{
			// The scenario label is looked up under the chapter name, so a chapter is expected to
			// contain a label of the same name.
			AdvScenarioLabelData currentLabelData = Engine.DataManager.FindScenarioLabelData(m_chapterName);

			HashSet<string> downloadList = new HashSet<string>();
			HashSet<string> preloadList = new HashSet<string>();

			HashSet<AssetFile> preloadFileSet = null;
			int page = 0;
			if(currentLabelData != null)
			{
				// The update clause sets pageData to null, so the body runs at most once, for page
				// 0 only.
				for (AdvScenarioPageData pageData = currentLabelData.GetPageData(page); pageData != null; pageData = null)
				{
					//プリロードに必要なデータを作る
					preloadFileSet = Engine.DataManager.MakePreloadFileList(m_chapterName, page, 1000, 5);
					if (preloadFileSet != null)
					{
						foreach (AssetFile assetFile in preloadFileSet)
						{
							string localPath = AssetManager.Instance.AssetnameToPath(assetFile.FileName);
							downloadList.Add(localPath);
							// Local paths go to the download list, while the original asset names
							// are kept separately for the sprite cache and lookups.
							preloadList.Add(assetFile.FileName);
						}
					}
				}
			}

			yield return DownloadPattern.StartDownload(this, System.Linq.Enumerable.ToList(downloadList), null, true, 3 * downloadList.Count, null, Scramble.Game.Master.TipsMasterData.TipsArea.None,null);

			//テクスチャのキャッシュを作成
			int cnt = 0;
			// After the download, texture assets become cached sprites, and the coroutine yields a
			// frame after every 5 assets.
			foreach (string preloadAssetname in preloadList)
			{
				System.Object asset = AssetManager.Instance.GetAsset(preloadAssetname, typeof(Object));
				if( asset is Texture )
				{
					//スプライトサイズは予め計算してあるのでテクスチャに対してキャッシュを作る
					AdvScrambleCacheManager.Instance.CreateSpriteCache( preloadAssetname, asset as Texture );
				}

				//5連打でイベントディスパッチ
				if(++cnt >=5)
				{
					cnt = 0;
					yield return null;
				}
			}

			//ファイルイベントを作成
			if (preloadFileSet != null)
			{
				int fv = 0;
				foreach (AssetFile assetFile in preloadFileSet)
				{
					// Only files not yet loaded that are AssetFileScramble instances get Load
					// called, with a frame yield after every 10 such loads.
					if (!assetFile.IsLoadEnd)
					{
						AssetFileScramble file = assetFile as AssetFileScramble;
						if(file != null )
						{
							file.Load();
							//10連打でイベントディスパッチ
							if (++fv >= 10)
							{
								fv = 0;
								yield return null;
							}
						}
					}
				}
			}
		}
	}
}
