using UnityEngine;
using System.Collections.Generic;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Sound;

namespace Scramble.Lib.Sound{
	/// <summary>
	/// ロードした音源を保持、読み出しを行う
	/// </summary>
	public class SoundPool : MonoBehaviour{
		#region public static変数
		public static SoundPool instance{
			get{ return m_instance; }
		}
		#endregion
		#region private static変数
		private static SoundPool m_instance = null; // インスタンス
		#endregion
		#region public変数
		#endregion
		#region private変数
		/// <summary> 常駐させる音源 </summary>
		private Dictionary<string, SoundResource> m_permanentSound = new Dictionary<string, SoundResource>( );
		/// <summary> リソースは必要に応じて読み出されるが使用後の解放を前提とする </summary>
		private Dictionary<string, SoundResource> m_instantSound = new Dictionary<string, SoundResource>( );
		/// <summary> 読み出し先フォルダ対応テーブル </summary>
		private Dictionary<string, string> m_ABCategory2ResPath = new Dictionary<string, string>( ) {
			{ "bgm", "Sound/BGM/" },
			{ "se", "Sound/SE/" },
			{ "voice", "Sound/Voice/" },
		};
		#endregion
		#region public関数
		/// <summary>
		/// 音源読み出し
		/// </summary>
		/// <param name="filename"> ファイル名 </param>
		/// <param name="category"> 分類 </param>
		/// <param name="isPermanent"> 常駐するか </param>
		/// <returns> bool」成功か </returns>
		public bool Load(string filename, string category = "singleassets", bool isPermanent = false, string assetType = "singleassets") {
			// Resources is tried first and the bundle only when that fails. The default category
			// "singleassets" has no folder mapping, so calls with default arguments always go to
			// the bundle.
			if (!LoadFromResources(filename, category, isPermanent, assetType)) {
				if (!LoadFromAssetBundle(filename, category, isPermanent, assetType)) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// 使われていない音源を破棄
		/// </summary>
		public void Unload(){
			// m_permanentSoundはシーンが変わってもRemoveを来ないのでここで解放はしない
			Unload(m_instantSound);
		}

		/// <summary>
		/// m_permanentSoundを含め使われていない音源を破棄
		/// </summary>
		public void UnloadAll() {
			Unload(m_instantSound);
			Unload(m_permanentSound);
		}

		/// <summary>
		/// The cache key is built from assetType and category, so two categories with the same
		/// assetType and filename keep separate entries, e.g. "singleassets/se/jump".
		/// </summary>
		public SoundResource GetResource(string filename, string category, string assetType = "singleassets") {
			string key = GetKey(filename, assetType + "/" + category);
			SoundResource sound;
			// 利用可能な音源を検索
			if (m_permanentSound.TryGetValue(key, out sound)) {
				return sound;
			}
			if (m_instantSound.TryGetValue(key, out sound)) {
				return sound;
			}
			// ロードしてからもう一度

			if (Load(filename, category, false, assetType)) {
				// This reload always passes isPermanent false, so a clip fetched here goes into
				// the instant set and is freed by the next Unload().
				if (m_instantSound.TryGetValue(key, out sound)) {
					return m_instantSound[key];
				}
			}

			return null;
		}
		#endregion
		#region MonoBehaviour

		/// <summary>
		/// A second instance reports the error and leaves the existing m_instance in place.
		/// </summary>
		void Awake(){
			if (m_instance != null){
				SingletonError.MultipleError(this, true);
				return;
			}
			m_instance = this;
		}
		
		void OnDestroy(){
			if (m_instance == this){
				m_instance = null;
			}
		}

		/// <summary>
		/// AssetBundleから音源読み出し
		/// </summary>
		/// <param name="filename"> ファイル名 </param>
		/// <param name="category"> 分類 ディレクトリ名 </param>
		/// <param name="isPermanent"> 常駐するか </param>
		/// <param name="assetType"> アセットタイプ </param>
		/// <returns> bool」成功か </returns>
		private bool LoadFromAssetBundle(string filename, string category = "singleassets", bool isPermanent = false, string assetType = "singleassets") {
			string key = GetKey(filename, assetType + "/" + category);
			Dictionary<string, SoundResource> target = isPermanent ? m_permanentSound : m_instantSound;

			// An existing key in this dictionary counts as success without reloading. A key held
			// only in the other dictionary is loaded again as a separate entry.
			if (target.ContainsKey(key)) {
				return true;
			}

			// The bundle lookup uses assetType and filename as the asset path, so assetType doubles
			// as the path prefix.
			string filenameExt = GetKey(filename, assetType);

            AudioClip com = null;
            // Any exception from the bundle lookup is treated the same as a missing clip.
            try {
                com = AssetManager.Instance.GetAsset(filenameExt, typeof(AudioClip)) as AudioClip;
            } catch(System.Exception) {
            }

            if (null == com) {
				return false;
			}

			target.Add(key, new SoundResource(category, com));

			return true;
		}

		/// <summary>
		/// Resources下から音源読み出し、キャッシュ
		/// </summary>
		/// <param name="filename"> ファイル名 </param>
		/// <param name="category"> 分類 ディレクトリ名 </param>
		/// <param name="isPermanent"> 常駐するか </param>
		/// <returns> bool」成功か </returns>
		private bool LoadFromResources(string filename, string category, bool isPermanent = false, string assetType = "singleassets") {
			string key = GetKey(filename, assetType + "/" + category);
			Dictionary<string, SoundResource> target = isPermanent ? m_permanentSound : m_instantSound;

			if (target.ContainsKey(key)) {
				return true;
			}

			// 存在しないCategory
			string categoryPath;
			// Only "bgm", "se" and "voice" are mapped. Other categories fail here so Load falls
			// through to the bundle.
			if (!m_ABCategory2ResPath.TryGetValue(category, out categoryPath)) {
				return false;
			}

			// For example, category "se" with filename "click" loads "Sound/SE/click".
			AudioClip com = Resources.Load(categoryPath + filename, typeof(AudioClip)) as AudioClip;

			if (null == com) {
				return false;
			}

			target.Add(key, new SoundResource(category, com));

			return true;
		}

		/// <summary>
		/// リソースを一意に識別するためのkeyを生成
		/// </summary>
		/// <param name="filename"></param>
		/// <param name="category"></param>
		/// <returns></returns>
		private string GetKey(string filename, string category) {
			return category + "/" + filename;
		}

		/// <summary>
		/// 指定したDictionaryを全解放して消す
		/// </summary>
		/// <param name="target"></param>
		private void Unload(Dictionary<string, SoundResource> target) {
			foreach (var iResource in target.Values) {
				iResource.Dispose();
			}
			target.Clear();
		}
		#endregion
	}
}
