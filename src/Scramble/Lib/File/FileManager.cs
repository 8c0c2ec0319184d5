/*
 * Reads and writes small app files in a storage directory supplied by an Android plugin. Objects
 * are serialized with Unity's JsonUtility and, by default, the bytes are run through a fixed mask
 * derived from an MD5 digest. Every path passed in is a bare name that GenerateFilePath joins to
 * that directory, and the loaders return null when the file is missing. A file must be read with
 * the same isMask setting it was written with.
 */
using System.IO;
using System.Security;
using UnityEngine;
using Norberex.Util;

namespace Scramble.Lib.File {

	//****************************************************************
	// ファイル操作で汎用的に使われる関数達
	// (★ファイル関連の関数は File クラスという泥棒が居るので
	// (★FileManager で統一して括る)
	//****************************************************************
	public class FileManager
	{

		//連続でAndroidJavaObject呼ぶのが嫌だったので外部からアクセスできないように
		//AndroidJavaObjectを始めて呼んだ時だけ更新するように
		private static string _ApplicationStoragePath = null;
		/// <summary>
		/// Fetched once from a static Java method on first access and then cached. Every path-based
		/// method depends on it, so each one needs the Android player class to be present.
		/// </summary>
		public static string ApplicationStoragePath
		{
			get
			{
				if (_ApplicationStoragePath == null)
				{
					AndroidJavaClass win = new AndroidJavaClass("com.norberex.scramblejavaplugin.ScrambleCustomUnityPlayerActivity");
					using (win)
					{
						_ApplicationStoragePath = win.CallStatic<string>("GetInternalStoragePath");
					}
				}

				return _ApplicationStoragePath;
			}
		}

		// マスク
		private static readonly byte[] mask = ByteUtil.ToMD5(StringUtil.AsciiToArray(@"FILE_MASK_KEY_PLACEHOLDER"));

		///==========================================
		/// 読み込み
		///==========================================

		// マスク付きテキストファイルを、jsonとして読み取る
		// (※ファイルが存在しないときは null を返す)
		public static T Load<T>(string path, bool isMask = true)
		{
			string str = LoadText(path, isMask);
			if (str == null)
			{
				// For the class types loaded by callers, default(T) is null, which they treat as
				// having no saved data.
				return default(T);
			}

			return JsonUtility.FromJson<T>(str);
		}

		// マスク付きテキストファイルを読み取る
		// (※ファイルが存在しないときは null を返す)
		public static string LoadText(string path, bool isMask = true)
		{
			path = GenerateFilePath(path);
			if (!System.IO.File.Exists(path))
			{
				return null;
			}

			// Save and Load run the bytes through the same GetMaskedBytes call with the same key,
			// so a round trip relies on that call undoing itself.
			if (isMask)
			{
				// バイナリファイルとして読み出して...
				var data = System.IO.File.ReadAllBytes(path);

				// マスクを解除して...
				return StringUtil.ArrayToUtf8(ByteUtil.GetMaskedBytes(data, mask));
			}
			else
			{
				return System.IO.File.ReadAllText(path, System.Text.Encoding.UTF8);
			}
		}




		///==========================================
		/// 書き込み
		///==========================================

		// マスク付きテキストファイルに、jsonとして書き出す
		public static void Save(object obj, string path, bool isMask = true)
		{
			path = GenerateFilePath(path);
			// JsonUtility writes public fields, which is why the saved record classes expose plain
			// public fields.
			string str = JsonUtility.ToJson(obj);
			if (isMask)
			{
				// マスクをかけて...
				byte[] data = ByteUtil.GetMaskedBytes(StringUtil.Utf8ToArray(str), mask);

				// バイナリファイルとして書き出して...
				System.IO.File.WriteAllBytes(path, data);
			}
			else
			{
				System.IO.File.WriteAllText(path, str, System.Text.Encoding.UTF8);
			}
		}

		// マスク付きテキストファイルを保存する
		public static void SaveText(string str, string path, bool isMask = true)
		{
			path = GenerateFilePath(path);
			if (isMask)
			{
				// マスクをかけて...
				byte[] data = ByteUtil.GetMaskedBytes(StringUtil.Utf8ToArray(str), mask);

				// バイナリファイルとして書き出して...
				System.IO.File.WriteAllBytes(path, data);
			}
			else
			{
				System.IO.File.WriteAllText(path, str, System.Text.Encoding.UTF8);
			}
		}





		///==========================================
		/// 削除
		///==========================================
		public static void Delete(string path)
		{
			path = GenerateFilePath(path);
			// A missing file is a no-op, so Clear methods can run more than once.
			if (!System.IO.File.Exists(path))
			{
				return;
			}

			System.IO.File.Delete(path);
		}

		private static string GenerateFilePath(string path)
		{
			// Example: a root R and the name shop_badge_data give R/shop_badge_data. Save creates
			// no directories, so a name must not include a folder that does not exist yet.
			return ApplicationStoragePath + "/" + path;
		}




		///=================================
		/// androidプラットフォームで作成したすべてのファイルを削除します。
		///=================================
		public static void DeleteAllGenerateFiles()
		{
			// pc版のディレクトリ削除
			var path = Application.dataPath + "/../LocalFiles/";
			// Recursively removes the desktop folder next to the data path and then the whole
			// storage directory, erasing everything FileManager has saved.
			if (Directory.Exists(path))
			{
				Directory.Delete(path, true);
			}
			else
			{
			}

			// androidのディレクトリ削除
			if (Directory.Exists(FileManager.ApplicationStoragePath))
			{
				Directory.Delete(FileManager.ApplicationStoragePath, true);
			}
			else
			{
			}

		}
	}
}
