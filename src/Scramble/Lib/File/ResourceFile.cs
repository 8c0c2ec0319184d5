/*
 * Maps resource access names to files in one shared directory and reads them back, with optional
 * per-file byte masking and an optional SHA-1 check file stored beside each file. ResourceFile is
 * a static front that looks up a ResourceFileInfo in ResourceFileList and returns null for unknown
 * names. Each ResourceFileInfo is built from a tab-separated manifest line or from arguments and
 * caches whether its file exists. It downloads the file through the shared HTTP manager as a
 * coroutine and writes the data plus its hash, so later reads can reject files whose bytes
 * changed.
 */
using System;
using System.Collections;
using UnityEngine;
using Norberex.Util;


namespace Scramble.Lib.File {
	//****************************************************************
	// リソースファイル達へのアクセスの為のクラス
	//****************************************************************
	public class ResourceFile {
		// 指定した accessName のファイルへのパスを取得する
		// (※ オフライン環境のため、getしてきて保存してねの場合も存在するが、絶対パスを渡すものとする)
		public static string GetFilePath(string accessName) {
			// The absolute path is returned whether or not the file has been downloaded yet.
			var info = ResourceFileList.instance.GetInfo(accessName);
			if (info == null) {
				return null;
			}
			return info.fileNameFull;
		}
	
		// 指定した accessName のファイルを、全て文字列として読み出す
		public static string ReadAllString(string accessName) {
			var info = ResourceFileList.instance.GetInfo(accessName);
			if (info == null) {
				return null;
			}
			// Also null when the hash check fails. It throws if the file is absent, because
			// ReadAsBinary reads the file without checking.
			return info.ReadAsString();
		}

		// 指定した accessName のファイルを、全てバイナリ列として読み出す
		public static byte[] ReadAllBinary(string accessName) {
			var info = ResourceFileList.instance.GetInfo(accessName);
			if (info == null) {
				return null;
			}
			return info.ReadAsBinary();
		}

		// アセットバンドル専用
		public static AssetBundle ReadAssetBundle(string accessName) {
			var info = ResourceFileList.instance.GetInfo(accessName);
			if (info == null) {
				return null;
			}
			// Loads straight from the path, skipping the unmasking and hash check that the read
			// methods apply.
			return AssetBundle.LoadFromFile(info.fileNameFull);
		}

	}




	//****************************************************************
	// リソースファイル毎の管理情報
	//****************************************************************
	public class ResourceFileInfo {

		//========================================
		// static メンバ
		//========================================
		// ファイルを格納するディレクトリ
		private static string m_directoryRoot = Application.persistentDataPath + "/ResourceFiles/";

		// ハッシュファイルの拡張子
		private const string HASH_FILE_EXT = ".chk";

		// 初期化する際のセパレータ文字
		private const char SPLITTER = '\t';

		// 既定のマスクとハッシュ用マスク
		private static readonly byte[] DEFAULT_MASK = StringUtil.AsciiToArray("DefaultMask");
		/// <summary>
		/// Used only by CreateCheckHash, never for the file contents themselves.
		/// </summary>
		private static readonly byte[] HASH_MASK = StringUtil.AsciiToArray("HashMask");

		//========================================
		// メンバ
		//========================================
		// アクセスするのに必要な名前
		private string m_accessName;

		// 保存するファイル名
		private string m_fileName;

		// 保存する時にマスクをかけるかどうか
		private bool m_saveMasked;

		// マスク文字列
		private byte[] m_mask;

		// サイズ
		private uint m_fileSize;

		// ハッシュチェック
		private bool m_isCheckHash;


		//----------------------------------------
		// 初期化メソッド群
		//----------------------------------------
		// マニフェストファイルの1行から初期化
		public ResourceFileInfo(string str) {
			// Fields in order: access name, file name, masked flag, Base64 mask, then an optional
			// size and an optional hash flag. Example: "a/b\tf1\ttrue\tAQI=\t120\ttrue" gives
			// access name a/b, file f1, masked with bytes {1, 2}, size 120 and hash checking on.
			// Fewer than four fields throws IndexOutOfRangeException.
			var strs = str.Split(SPLITTER);

			int idx = 0;

			accessName = strs[idx++];
			m_fileName = strs[idx++];

			// Only the exact lowercase "true" counts; "True" reads as false.
			m_saveMasked = ("true" == strs[idx++]);
			m_mask = Convert.FromBase64String(strs[idx++]);

			if (idx < strs.Length) {
				// A missing size leaves m_fileSize at 0, and a non-numeric value throws
				// FormatException.
				m_fileSize = UInt32.Parse(strs[idx++]);
			}

			if (idx < strs.Length) {
				m_isCheckHash = ("true" == strs[idx++]);
			} else {
				// Manifest lines without the flag skip hashing, while the other constructor
				// defaults isHashCheck to true.
				m_isCheckHash = false;
			}
		}

		public ResourceFileInfo(string accessName,
			string fileName,
			bool saveMasked,
			byte[] mask = null,
			bool isHashCheck = true,
			uint fileSize = 0
		) {
			this.accessName = accessName;
			m_mask = (mask == null) ? DEFAULT_MASK : mask;
			m_saveMasked = saveMasked;
			if (fileName == null) {
				// With no file name given, the name is the masked access name in file-safe Base64,
				// so the same name and mask always give the same file.
				m_fileName = StringUtil.ToBase64ForFileString(
					ByteUtil.GetMaskedBytes(StringUtil.AsciiToArray(accessName), m_mask)); // アクセスネーム(アクセスする為の名前)さえ指定されてれば、あとは勝手にやるぜ
			} else {
				m_fileName = fileName;
			}
			m_isCheckHash = isHashCheck;
			m_fileSize = fileSize;
		}

		// ディレクトリルートを設定する。
		public static string directoryRoot {
			get { return m_directoryRoot; }
			set {
				m_directoryRoot = value;
				// The trailing slash lets fileNameFull simply concatenate, and an empty value
				// throws IndexOutOfRangeException. The root is static, so changing it moves every
				// info at once, while each cached existState stays as it was.
				if (m_directoryRoot[m_directoryRoot.Length - 1] != '/') {
					m_directoryRoot += '/';
				}
			}
		}

		// アクセスネーム
		// |  実際に保存されているファイル名と参照名（アクセスネーム）とを分けることで、
		// |	 * ファイルサイズが大きくなり過ぎるのを防ぐ
		// |	 　(ファイル名に日本語が入ると、数バイトから数十バイトの容量を専有してしまう)
		// |	 * ファイルの追跡が困難になる
		// |  を防ぐ為の実装。
		// |  もし不要な場合、ファイル名と参照名とを同一とすれば良い。
		public string accessName {
			get { return m_accessName; }
			// Backslashes become forward slashes so lookups use a single separator.
			private set { m_accessName = value.Replace('\\','/'); }
		}

		public string fileName { get { return m_fileName; } }

		public string fileNameFull { get { return directoryRoot + m_fileName; } }

		public uint fileSize { get { return m_fileSize; } }

		public bool isDownloadError { get; private set; }

		public bool isFileWriteError { get; private set; }

		public enum FileExistState {
			NotChecked = 0,
			NotExist,
			Exist,
		}
		/// <summary>
		/// Starts NotChecked. existLocalCache sets it on first use, and WriteToFile and DeleteFile
		/// keep it current, so changes made on disk by other code are not seen afterwards.
		/// </summary>
		private FileExistState existState { get; set; }

		// 指定のファイルがフォルダに存在するか、
		public bool existLocalCache {
			get {
				if (existState == FileExistState.NotChecked) {
					bool isExist = System.IO.File.Exists(fileNameFull);

					// Without hash checking, the data file alone decides.
					if (! m_isCheckHash) {
						existState = isExist ? FileExistState.Exist : FileExistState.NotExist;
						return isExist;
					}

					bool isExistHash = System.IO.File.Exists(fileNameFull + HASH_FILE_EXT);
					if (isExist && isExistHash) {
						existState = FileExistState.Exist;
						return true;
					}

					// 片方が存在していない場合、ハッシュファイルとファイル自体を削除する
					if (isExist) { System.IO.File.Delete(fileNameFull); }
					// Example: the data file is present but its .chk file is missing. The data
					// file is deleted, false is returned and needDownload turns true, so the next
					// write produces a matching pair.
					if (isExistHash) { System.IO.File.Delete(fileNameFull + HASH_FILE_EXT); }
					existState = FileExistState.NotExist;

					return false;
				} else {
					return (existState == FileExistState.Exist);
				}
			}
		}

		// 指定のファイルがダウンロードキャッシュされているか
		public bool needDownload {
			get {
				if (existLocalCache) {
					return false;
				} else {
					return true;
				}
			}
		}

		//========================================
		// ファイル操作
		//========================================
		// ファイルが存在していない場合、ダウンロードし、保存を行う。
		public IEnumerator Download(string param = null) {
			// The download-specific error handler is installed only while the job runs. Afterwards
			// the general ScrambleHttpErrorHandler is installed, not whatever handler was set
			// before.
			Norberex.BaseSystem.Http.HttpManager.Instance.SetHttpErrorHandler(new Scramble.Game.Api.ScrambleFileDownloadErrorHandler());
			Norberex.BaseSystem.Http.HttpManager.Instance.SetErrorCallback(null);

			var job = new Scramble.Lib.Api.ScrambleFileDownloadJob(Scramble.Lib.Api.ServerURL.CreateFileDownloadURL(m_fileName, param));
			Norberex.BaseSystem.Http.HttpManager.Instance.EnqQueue(job);

			// Polls once per frame until the job reports that it has finished.
			while (!job.isFinished) {
				yield return null;
			}
			Norberex.BaseSystem.Http.HttpManager.Instance.SetHttpErrorHandler(new Scramble.Game.Api.ScrambleHttpErrorHandler());

			Norberex.BaseSystem.Http.HttpManager.Instance.SetErrorCallback(null);
			do {
				// Masks only when m_saveMasked is false, and in place on job.data. A failed write
				// reverses that masking, so each retry starts again from the downloaded bytes.
				WriteToFile(job.data, ! m_saveMasked, true);
				if (isFileWriteError) {
					bool popup = true;
					// Each write error shows a dialog, waits for it to close and retries; the loop
					// ends only after a successful write.
					Menu_ErrorDialog.CreateInstance.Setup_FileWriteError(null, () => {
						popup = false;
					});
					while (popup) { yield return null; }
				}
			} while (isFileWriteError);

			yield break;
		}

		// 既にあるバイナリファイルを全て文字列として読み出す
		public string ReadAsString() {
			var data = ReadAsBinary();
			if (data == null) {
				return null;
			}
			return StringUtil.ArrayToUtf8(data);
		}

		// 既にあるバイナリファイルを全てバイナリ列として読み出す
		public byte[] ReadAsBinary() {
			// Throws if the file is missing, so check existLocalCache or needDownload first.
			var orgData = System.IO.File.ReadAllBytes(fileNameFull);
			if (m_isCheckHash) {
				// The stored hash covers the bytes as they sit on disk, so it is compared before
				// any unmasking.
				byte[] existHash = System.IO.File.ReadAllBytes(fileNameFull + HASH_FILE_EXT);
				var myHash = CreateCheckHash(orgData);

				if (!ByteUtil.IsSameBytes(existHash, myHash)) {
					// 改変されてたらない物扱い
					return null;
				}
			}

			if (m_saveMasked) {
				return ByteUtil.GetMaskedBytes(orgData, m_mask);
			} else {
				return orgData;
			}
		}

		public void DeleteFile() {
			// File.Delete does not throw for a missing file in an existing directory, and the
			// state becomes NotExist either way.
			System.IO.File.Delete(fileNameFull);
			if (m_isCheckHash) {
				System.IO.File.Delete(fileNameFull + HASH_FILE_EXT);
			}
			existState = FileExistState.NotExist;
		}

		// バイナリ列をファイルに書き込む
		public void WriteBinary(byte[] data) {
			// Uses the allocating mask, so the caller's array is left unchanged.
			WriteToFile(data, m_saveMasked);
		}

		// 文字列をファイルに書き込む
		public void WriteString(string str) {
			WriteBinary(StringUtil.Utf8ToArray(str));
		}

		private void WriteToFile(byte[] data, bool isMask, bool nonAlloc = false) {
			// Cleared first so the flag reports only this write.
			isFileWriteError = false;
			// マスク設定時はマスクをかける
			if (isMask) {
				if (nonAlloc) {
					data = ByteUtil.GetMaskedBytesNonAlloc(data, m_mask);
				} else {
					data = ByteUtil.GetMaskedBytes(data, m_mask);
				}
			}

			try {
				if (!System.IO.Directory.Exists(directoryRoot)) {
					System.IO.Directory.CreateDirectory(directoryRoot);
				}

				System.IO.File.WriteAllBytes(fileNameFull, data);
				if (m_isCheckHash) {
					// The hash is taken from the bytes actually written, matching what
					// ReadAsBinary hashes when it reads them back.
					System.IO.File.WriteAllBytes(fileNameFull + HASH_FILE_EXT, CreateCheckHash(data));
				}
				existState = FileExistState.Exist;
			} catch (Exception e) {
				Debug.LogError(e);
				isFileWriteError = true;
				// A failure after the data file was written still marks the file absent, so
				// needDownload becomes true again.
				existState = FileExistState.NotExist;
				// 呼び出し元のデータを元に戻す（再試行時に再度マスクされるため）
				if (isMask && nonAlloc) {
					ByteUtil.GetMaskedBytesNonAlloc(data, m_mask);
				}
			}
		}

		private static byte[] CreateCheckHash(byte[] data) {
			// Masking with HASH_MASK before SHA-1 means a plain SHA-1 of the file does not match
			// the 20-byte .chk contents.
			return ByteUtil.ToSha1(ByteUtil.GetMaskedBytes(data, HASH_MASK));
		}


		//========================================

	}
}
