/*
 * Loads scenario assets either from Resources or through the bundle-backed AssetManager,
 * identifying bundle assets by the file name in their setting data. The constructor turns 3D
 * textures into Unity objects and computes the load path. LoadAsync resets the load state and
 * dispatches by storage type in LoadAsyncSub. Its callbacks set IsLoadEnd (except for
 * download-only priority) or IsLoadError. Loaded prefabs are registered with the scenario object
 * pool. Errors pass through SetLoadError, which records nothing while isSkipError is set.
 */
using Norberex.BaseSystem.AB;
using Scramble.Game.Lord;
using System;
using System.Collections;
using UnityEngine;

namespace Utage
{

    /// <summary>
    /// 特別対応@master：AB化ファイル
    /// </summary>
    internal class AssetFileScramble : AssetFileBase
    {
        /// <summary>
        /// Cached asset tag, computed on the first read of AssetTag from the setting data.
        /// </summary>
        string m_assetTag = null;
        /// <summary>
        /// While true, SetLoadError returns without marking an error, so failed lookups still reach
        /// onComplete.
        /// </summary>
        bool isSkipError = true;
        public AssetFileScramble(AssetFileManager assetFileManager, AssetFileInfo fileInfo, IAssetFileSettingData settingData)
            : base(assetFileManager, fileInfo, settingData)
        {
            // Graphics whose file type is 3DPrefab or 3D are loaded as GameObjects instead of
            // textures.
            if (fileInfo.FileType == AssetFileType.Texture)
            {
                AdvGraphicInfo gfx = SettingData as AdvGraphicInfo;
                if (gfx.FileType == "3DPrefab" || gfx.FileType == "3D") // 3Dの場合。
                {
                    FileType = AssetFileType.UnityObject;
                }
            }

            // Computed after FileType is adjusted. For bundle storage the load path is the asset
            // tag.
            LoadPath = ParseLoadPath();
        }

        protected string LoadPath { get; set; }

        protected AssetBundle AssetBundle { get; set; }

        /// <summary>
        /// キャッシュ/ローカルから読み込めるかどうかをチェック
        /// </summary>
        /// <returns></returns>
        public override bool CheckCacheOrLocal()
        {
            // Bundle-stored files go through loading; every other storage type counts as available
            // from cache or local storage.
            if (FileInfo.StrageType == AssetFileStrageType.AssetBundle) return false;
            return true;
        }

        /// <summary>
        /// 非同期読み込み
        /// </summary>
        /// <param name="onComplete">成功したらコールバック</param>
        /// <param name="onFailed">失敗したらコールバック</param>
        /// <returns></returns>
        public override IEnumerator LoadAsync(Action onComplete, Action onFailed)
        {
            IsLoadEnd = false;
            IsLoadError = false;
            yield return LoadAsyncSub(LoadPath,
                () =>
                {
                    // Download-only loads fetch the bundle without extracting the asset, so they
                    // are not marked as loaded.
                    if (Priority != AssetFileLoadPriority.DownloadOnly)
                    {
                        IsLoadEnd = true;
                    }
                    onComplete();
                },
                () =>
                {
                    IsLoadError = true;
                    onFailed();
                });
        }

        /// <summary>
        /// Resources storage loads synchronously or asynchronously according to the manager flag;
        /// every other storage type goes through the bundle path.
        /// </summary>
        IEnumerator LoadAsyncSub(string path, Action onComplete, Action onFailed)
        {
            switch (FileInfo.StrageType)
            {
                case AssetFileStrageType.Resources:
                    if (FileManager.EnableResourcesLoadAsync)
                    {//Resourcesからの非同期読み込み
                        yield return LoadResourceAsync(path, onComplete, onFailed);
                    }
                    else
                    {//Resourcesから同期読み込み
                        LoadResource(path, onComplete, onFailed);
                    }
                    break;
                default:
                    yield return LoadAssetBundleAsync(path, onComplete, onFailed);
                    break;
            }
        }

        /// <summary>
        /// 読み込む
        /// </summary>
        /// <returns>すぐにロードできたらtrue。ロード時間がかかる場合はfalse</returns>
        public bool Load()
        {
            // Reads the asset directly with SetAssetFromAssetBundle, without downloading first.
            // Returns true unless an error was recorded.
            IsLoadEnd = false;
            IsLoadError = false;
            SetAssetFromAssetBundle();
            if (!IsLoadError)
            {
                IsLoadEnd = true;
                return true;
            }

            return false;

        }

        /// <summary>
        /// Text, Texture and Sound map to their Unity types; anything else loads as a plain Object.
        /// </summary>
        Type GetResourceType()
        {
            switch (FileType)
            {
                case AssetFileType.Text: return typeof(TextAsset);
                case AssetFileType.Texture: return typeof(Texture2D);
                case AssetFileType.Sound: return typeof(AudioClip);
                case AssetFileType.UnityObject:
                default: return typeof(UnityEngine.Object);
            }
        }

        void SetLoadError(string errorMsg)
        {
            if (isSkipError) return;
            LoadErrorMsg = errorMsg + " : load from " + LoadPath;
            IsLoadError = true;
        }

        /// <summary>
        /// Resources paths take no extension, so it is stripped first.
        /// </summary>
        void LoadResource(string loadPath, Action onComplete, Action onFailed)
        {
            loadPath = FilePathUtil.GetPathWithoutExtension(loadPath);
            UnityEngine.Object asset = Resources.Load(loadPath, GetResourceType());
            LoadAsset(asset, onComplete, onFailed);
        }

        IEnumerator LoadResourceAsync(string loadPath, Action onComplete, Action onFailed)
        {
            // Only text goes through Resources.LoadAsync, which is polled once per frame until
            // done.
            if (FileType == AssetFileType.Text)
            {
                loadPath = FilePathUtil.GetPathWithoutExtension(loadPath);
                ResourceRequest request = Resources.LoadAsync(loadPath, GetResourceType());
                while (!request.isDone)
                {
                    yield return null;
                }
                LoadAsset(request.asset, onComplete, onFailed);
            }
            else
            {
                // Other types are fetched from AssetManager by the file name in the setting data,
                // not from Resources.
                switch (FileType)
                {
                    case AssetFileType.Texture:      //テクスチャとして読み込む
                        AdvGraphicInfo texture = SettingData as AdvGraphicInfo;
                        Sprite sprite = AssetManager.Instance.GetAsset(texture.FileName, typeof(Sprite)) as Sprite;
                        // The texture is taken from a Sprite asset's backing texture.
                        Texture = (sprite != null) ? sprite.texture : null;
                        if (null == Texture)
                        {
                            SetLoadError("LoadResource Error");
                        }
                        break;
                    case AssetFileType.Sound:           //サウンドとして読み込む
                        AdvSoundSettingData sound = SettingData as AdvSoundSettingData;
                        Sound = AssetManager.Instance.GetAsset(sound.FileName, typeof(AudioClip)) as AudioClip;
                        if (null == Sound)
                        {
                            SetLoadError("LoadResource Error");
                        }
                        break;
                    case AssetFileType.UnityObject:     //Unityのオブジェクトとして読み込む
                    default:
                        AdvGraphicInfo unityObject = SettingData as AdvGraphicInfo;
                        UnityObject = AssetManager.Instance.GetAsset(unityObject.FileName, typeof(GameObject)) as GameObject;
                        // The prefab is registered with the scenario object pool.
                        ScenarioManager.Instance.ObjectPool.RegistryPrefab(UnityObject as GameObject, 1);
                        if (null == UnityObject)
                        {
                            SetLoadError("LoadResource Error");
                        }
                        break;
                }
                if (IsLoadError)
                {
                    onFailed();
                }
                else
                {
                    onComplete();
                }
            }
        }

        /// <summary>
        /// ファイル名
        /// </summary>
        string AssetTag
        {
            get
            {
                // Sound tags come from AdvSoundSettingData's file name, or from index 10 of the
                // raw row strings for other setting types. Every other type uses AdvGraphicInfo's
                // file name.
                if (m_assetTag == null)
                {
                    switch (FileType)
                    {
                        case AssetFileType.Sound:
                            {
                                if (this.SettingData is AdvSoundSettingData) {
                                    m_assetTag = (this.SettingData as AdvSoundSettingData).FileName;
                                } else {
                                    m_assetTag = this.SettingData.RowData.Strings[10];
                                }
                                break;
                            }
                        default:
                            AdvGraphicInfo graphic = SettingData as AdvGraphicInfo;
                            m_assetTag = graphic.FileName;
                            break;
                    }
                }
                return m_assetTag;
            }
        }

        public override string FileName
        {
            get
            {
                // Bundle storage reports the asset tag as the file name; other storage types use
                // the base name.
                switch (FileInfo.StrageType)
                {
                    case AssetFileStrageType.AssetBundle:
                        return AssetTag;
                    default:
                        return base.FileName;
                }
            }
        }

        protected override string ParseLoadPath()
        {
            switch (FileInfo.StrageType)
            {
                case AssetFileStrageType.AssetBundle:
                    return AssetTag;
                default:
                    return base.ParseLoadPath();
            }
        }

        IEnumerator LoadAssetBundleAsync(string path, Action onComplete, Action onFailed)
        {
            IsLoadError = false;
            // needPreload is false only for download-only priority. In that case the bundle is
            // downloaded but no asset is extracted.
            bool needPreload = !(Priority == AssetFileLoadPriority.DownloadOnly);

            yield return AssetManager.Instance.DownloadAssetBundleAsync(path, needPreload);

            if( needPreload )
            {
                SetAssetFromAssetBundle();
            }

            if (IsLoadError)
            {
                onFailed();
            }
            else
            {
                onComplete();
            }
        }

        void SetAssetFromAssetBundle()
        {
            switch (FileType)
            {
                case AssetFileType.Texture:
                    // Textures come through GetAssetTexture2D, the other types through GetAsset
                    // with their Unity type.
                    Texture = AssetManager.Instance.GetAssetTexture2D(AssetTag);
                    if (null == Texture)
                    {
                        SetLoadError("LoadResource Error : " + AssetTag);
                    }
                    break;
                case AssetFileType.Sound:
                    Sound = AssetManager.Instance.GetAsset(AssetTag, typeof(AudioClip)) as AudioClip;
                    if (null == Sound)
                    {
                        SetLoadError("LoadResource Error : " + AssetTag);
                    }
                    break;
                case AssetFileType.UnityObject:
                default:
                    UnityObject = AssetManager.Instance.GetAsset(AssetTag, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
                    if (null == UnityObject)
                    {
                        SetLoadError("LoadResource Error : " + AssetTag);
                    }
                    else
                    {
                        // The prefab is registered with the scenario object pool only when it was
                        // found.
                        ScenarioManager.Instance.ObjectPool.RegistryPrefab(UnityObject as GameObject, 1);
                    }
                    break;
            }
        }

        void LoadAsset(UnityEngine.Object asset, Action onComplete, Action onFailed)
        {
            // A null asset fails at once without touching the typed fields.
            if (asset == null)
            {
                SetLoadError("LoadResource Error");
                onFailed();
                return;
            }

            switch (FileType)
            {
                case AssetFileType.Text:
                    Text = asset as TextAsset;
                    if (null == Text)
                    {
                        SetLoadError("LoadResource Error");
                    }
                    break;
                case AssetFileType.Texture:      //テクスチャとして読み込む
                    AdvGraphicInfo texture = SettingData as AdvGraphicInfo;
                    // For textures the passed asset is not used. A Sprite is fetched from
                    // AssetManager by file name, as in the async path.
                    Sprite sprite = AssetManager.Instance.GetAsset(texture.FileName, typeof(Sprite)) as Sprite;
                    Texture = (sprite != null) ? sprite.texture : null;
                    if (null == Texture)
                    {
                        SetLoadError("LoadResource Error");
                    }
                    break;
                case AssetFileType.Sound:           //サウンドとして読み込む
                    Sound = asset as AudioClip;
                    if (null == Sound)
                    {
                        SetLoadError("LoadResource Error");
                    }
                    break;
                case AssetFileType.UnityObject:     //Unityのオブジェクトとして読み込む
                default:
                    UnityObject = asset;
                    if (null == UnityObject)
                    {
                        SetLoadError("LoadResource Error");
                    }
                    break;
            }
            if (IsLoadError)
            {
                onFailed();
            }
            else
            {
                onComplete();
            }
        }

        /// <summary>
        /// アンロード
        /// </summary>
        public override void Unload()
        {
            // Drops the references to loaded assets and resets to download-only priority. A later
            // LoadAsync then downloads without extracting unless the priority is changed.
            Text = null;
            Texture = null;
            Sound = null;
            UnityObject = null;
            if (null != AssetBundle)
            {
                AssetBundle = null;
            }
            IsLoadEnd = false;
            Priority = AssetFileLoadPriority.DownloadOnly;
        }
    }
}
