// Stands in for Utage's asset file manager: file infos, the AssetFileBase the game derives from, the custom load hook.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Utage
{
	public enum AssetFileType { Text, Texture, Sound, UnityObject }

	public enum AssetFileStrageType { Resources, AssetBundle }

	public enum AssetFileLoadPriority { Default, DownloadOnly }

	public interface AssetFile
	{
		string FileName { get; }
		bool IsLoadEnd { get; }
	}

	public class AssetFileInfo
	{
		public string FileName { get; private set; }
		public AssetFileType FileType { get; private set; }
		public AssetFileStrageType StrageType { get; private set; }
	}

	public abstract class AssetFileBase : AssetFile
	{
		protected AssetFileBase(AssetFileManager assetFileManager, AssetFileInfo fileInfo, IAssetFileSettingData settingData)
		{
			FileManager = assetFileManager;
			FileInfo = fileInfo;
			SettingData = settingData;
			FileType = fileInfo.FileType;
		}

		public AssetFileManager FileManager { get; private set; }
		public AssetFileInfo FileInfo { get; private set; }
		public IAssetFileSettingData SettingData { get; private set; }
		public AssetFileType FileType { get; protected set; }
		public AssetFileLoadPriority Priority { get; set; }
		public bool IsLoadEnd { get; protected set; }
		public bool IsLoadError { get; protected set; }
		public string LoadErrorMsg { get; protected set; }

		public TextAsset Text { get; protected set; }
		public Texture2D Texture { get; protected set; }
		public AudioClip Sound { get; protected set; }
		public UnityEngine.Object UnityObject { get; protected set; }

		public virtual string FileName { get { return FileInfo.FileName; } }

		protected virtual string ParseLoadPath() { return FileInfo.FileName; }

		public abstract bool CheckCacheOrLocal();
		public abstract IEnumerator LoadAsync(Action onComplete, Action onFailed);
		public abstract void Unload();
	}

	public class AssetFileManagerSettings
	{
		public enum LoadType { Local, Server }
	}

	// Lets the game make the file object for a file itself.
	public class CustomLoadManager
	{
		public delegate void FindAsset(AssetFileManager mangager, AssetFileInfo fileInfo, IAssetFileSettingData settingData, ref AssetFileBase asset);

		public FindAsset OnFindAsset;
	}

	public class AssetFileManager
	{
		static readonly AssetFileManager s_instance = new AssetFileManager();

		readonly CustomLoadManager m_customLoadManager = new CustomLoadManager();

		public static AssetFileManagerSettings.LoadType LoadType { get; private set; }

		public bool EnableResourcesLoadAsync { get; set; } = true;

		public static void InitLoadTypeSetting(AssetFileManagerSettings.LoadType loadType) { LoadType = loadType; }

		public static CustomLoadManager GetCustomLoadManager() { return s_instance.m_customLoadManager; }
	}

	public static class FilePathUtil
	{
		public static string GetPathWithoutExtension(string path)
		{
			string extension = Path.GetExtension(path);
			return string.IsNullOrEmpty(extension) ? path : path.Substring(0, path.Length - extension.Length);
		}
	}
}
