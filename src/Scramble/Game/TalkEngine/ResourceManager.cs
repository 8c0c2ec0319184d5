/*
 * Keeps the scenario's asset tables, keyed by script names, and turns those keys into loaded
 * sounds, sprites, prefabs, movie paths and character objects. SetData must run first to fill the
 * per-type dictionaries. Preload then pulls sounds into SoundPool and instantiates each character,
 * and the Get methods look keys up afterwards. Sounds are requested with the same category and the
 * "singleassets" group in both preload and lookup.
 */
namespace Scramble.Game.TalkEngine {
    using System.Collections.Generic;
    using UnityEngine;
	using Norberex.BaseSystem.AB;
	using Norberex.BaseSystem.Sound;
	using Scramble.Game.TalkEngine.Data;
	using Scramble.Lib.Sound;

    public class ResourceManager : MonoBehaviour {

        #region アセットURLリスト
        /// <summary>
        /// Each table maps a script key to the asset name or path for one resource type.
        /// </summary>
        private Dictionary<string, string> m_movieFileList;
        private Dictionary<string, string> m_bgmFileList;
        private Dictionary<string, string> m_seFileList;
        private Dictionary<string, string> m_voiceFileList;
        private Dictionary<string, string> m_imageAssetList;
        private Dictionary<string, string> m_charaAssetList;
        /// <summary>
        /// Holds the character instances made by PreloadChara, keyed the same way as
        /// m_charaAssetList.
        /// </summary>
        private Dictionary<string, GameObject> m_charas;
        private Dictionary<string, string> m_prefabAssetList;
        #endregion

		private readonly string m_avatarAssetLabel = "scenario_avatar/str_";

		private readonly string m_imageAssetLabel = string.Empty;
		private readonly string m_movieAssetFormat = "Scenario/resources/Movie/{0}.usm";
		private readonly string m_soundAssetLabel = "scenario_voice";

        /// <summary>
        /// 読み込んだスクリプトデータの受け渡し
        /// </summary>
        public void SetData(ResourceDataList list) {
            // リストのインスタンスを作成
            CreateListInstance();

            // リスト登録
            foreach (KeyValuePair<string, ResourceData> pair in list.list) {
                // Each entry goes to the table for its dataType. Add throws ArgumentException if a
                // key repeats within one type. Because SetData recreates every table, a second
                // call discards earlier entries.
                GetFileList(pair.Value.dataType).Add(pair.Key, pair.Value.data);
            }
        }

        /// <summary>
        /// リソースをloadする
        /// </summary>
        public void Preload() {
            PreloadSound("bgm", m_bgmFileList);
            PreloadSound("se", m_seFileList);
            // Voices are loaded with m_soundAssetLabel as their category, and GetVoice requests
            // them with the same value.
            PreloadSound(m_soundAssetLabel, m_voiceFileList);


            // Characters are instantiated here, so GetChara works only after Preload.
            PreloadChara();
        }

        /// <summary>
        /// 使うリソースの解放など
        /// </summary>
        public void Dispose() {
			SoundPool.instance.Unload();
        }

        public string GetMovieData(string key) {
			// Example: a table value of abc becomes Scenario/resources/Movie/abc.usm.
			return string.Format(m_movieAssetFormat, m_movieFileList[key]);
        }

		public SoundResource GetBgm(string key) {
			// A missing key throws KeyNotFoundException from the table lookup, as it does in each
			// Get method here.
			return SoundPool.instance.GetResource(m_bgmFileList[key], "bgm", "singleassets");
        }

		public SoundResource GetSe(string key, string categoly = "se") {
			return SoundPool.instance.GetResource(m_seFileList[key], categoly, "singleassets");
        }

		public SoundResource GetVoice(string key) {
			SoundResource resource = SoundPool.instance.GetResource(m_voiceFileList[key], m_soundAssetLabel, "singleassets");
			// Wraps the loaded clip in a new SoundResource tagged "voice", so callers see that
			// category rather than the loading label.
			return new SoundResource("voice", resource.audioClip);
        }

        public Sprite GetImage(string key) {
            string url = m_imageAssetList[key];
			return AssetManager.Instance.GetAsset(m_imageAssetLabel + url, typeof(Sprite)) as Sprite;
        }

        public GameObject GetChara(string key) {
            // Returns the one preloaded instance, not a copy, so all callers share it and its
            // active state.
            return m_charas[key];
        }
        public GameObject GetPrefab(string key) {
            string url = m_prefabAssetList[key];
            return AssetManager.Instance.GetAsset(url, typeof(GameObject)) as GameObject;
        }


        /// <summary>
        /// インスタンス作成
        /// </summary>
        private void CreateListInstance() {
            m_movieFileList = new Dictionary<string, string>();
            m_bgmFileList = new Dictionary<string, string>();
            m_seFileList = new Dictionary<string, string>();
            m_voiceFileList = new Dictionary<string, string>();
            m_imageAssetList = new Dictionary<string, string>();
            m_charaAssetList = new Dictionary<string, string>();
            m_prefabAssetList = new Dictionary<string, string>();
            m_charas = new Dictionary<string, GameObject>();
        }

        /// <summary>
        /// A type outside these cases yields null.
        /// </summary>
        private Dictionary<string, string> GetFileList(ResourceData.DataType type) {
            switch (type) {
                case ResourceData.DataType.MOVIE:
                    return m_movieFileList;
                case ResourceData.DataType.BGM:
                    return m_bgmFileList;
                case ResourceData.DataType.SE:
                    return m_seFileList;
                case ResourceData.DataType.IMG:
                    return m_imageAssetList;
                case ResourceData.DataType.CHARA:
                    return m_charaAssetList;
                case ResourceData.DataType.PREFAB:
                    return m_prefabAssetList;
                case ResourceData.DataType.VOICE:
                    return m_voiceFileList;
            }
            return null;
        }
        private void PreloadSound(string type, Dictionary<string, string> nameList) {
            foreach (KeyValuePair<string, string> item in nameList) {
				SoundPool.instance.Load(item.Value, type, false, "singleassets");
            }
        }
        private void PreloadChara() {
            foreach (KeyValuePair<string, string> item in m_charaAssetList) {
				var asset = AssetManager.Instance.GetAsset(m_avatarAssetLabel + item.Value, typeof(GameObject));
                var obj = Instantiate(asset) as GameObject;
                // worldPositionStays false keeps the prefab's local transform under this object.
                // The instance is then hidden until something activates it.
                obj.transform.SetParent(transform, false);
                m_charas.Add(item.Key, obj);
                obj.gameObject.SetActive(false);
            }
        }

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }
    }
}
