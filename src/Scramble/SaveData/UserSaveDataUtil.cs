/*
 * Keeps a small JSON save file per app version. The userTempSaveData getter loads it lazily on
 * first access and caches it in a static field. If the file is missing or its text fails to parse,
 * the getter creates the folder and writes a fresh default file. SaveUserTempSaveData writes the
 * cached object back. The data holds guild state: viewed chat boards, the highest viewed board ID,
 * and a flag with a time for the last guild event battle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scramble.SaveData
{
	public class UserSaveDataUtil
	{
		#region UserTempSaveData

		/// <summary>ユーザー一時的セーブ データフォルダ</summary>
		public static string UserTempSaveData_Folder
		{
			// The app version is part of the folder, so a new version starts from a new file
			// instead of reading an older one.
			get { return (Scramble.Lib.File.FileManager.ApplicationStoragePath + "/" + UnityEngine.Application.version); }
		}
		/// <summary>ユーザー一時的セーブ データファイルパス</summary>
		public static string UserTempSaveData_Path
		{
			get { return (UserTempSaveData_Folder + "/userSaveData.tmp"); }
		}
		/// <summary>ユーザー一時的セーブ データ </summary>
		public static UserTempSaveData userTempSaveData
		{
			get
			{
				if (_userTempSaveData == null)
				{
					string dataFolder = UserTempSaveData_Folder;
					string dataPath = UserTempSaveData_Path;

					if (!FileUtility.IsDirExists(dataFolder)) { FileUtility.CreateDirectory(dataFolder); } // 一時的セーブ データフォルダ作成

					if (!FileUtility.IsFileExists(dataPath))
					{
						// 一時的セーブ データ ファイルが無いなら作成
						_userTempSaveData = new UserTempSaveData();
						SaveUserTempSaveData();
					}
					else
					{
						// 一時的セーブ データ ファイルがあるなら読み込み
						string jsonString = FileUtility.ReadText(dataPath, System.Text.Encoding.UTF8);
						// A parse failure replaces the data with defaults and overwrites the file,
						// so a damaged file is read at most once.
						try
						{
							_userTempSaveData = JsonUtility.FromJson<UserTempSaveData>(jsonString);
						}
						catch (Exception)
						{
							// セーブデータが壊れていてパースできない場合は再作成
							_userTempSaveData = new UserTempSaveData();
							SaveUserTempSaveData();
						}
					}
				}

				return _userTempSaveData;
			}
		}
		public static void SaveUserTempSaveData()
		{
			// Nothing is written until the getter has loaded or created the data at least once.
			if (_userTempSaveData != null)
			{
				FileUtility.WriteText(UserTempSaveData_Path, JsonUtility.ToJson(_userTempSaveData), System.Text.Encoding.UTF8);
			}
		}
		static UserTempSaveData _userTempSaveData = null;

		#endregion // UserTempSaveData
	}

	[Serializable]
	public class UserTempSaveData
	{
		/// <summary>ギルド</summary>
		public GuildSaveData guild;

		public UserTempSaveData()
		{
			guild = new GuildSaveData();
		}
	}

	[Serializable]
	public class GuildSaveData
	{
		public int lastViewChatID;
		public float lastViewChatScrollPos;
		public int guildID;		// 閲覧履歴クリア用
		public string guildName;
		public int[] guildViewedChatBoards; // 閲覧済みチャットボードIDリスト

		/// <summary>
		/// JsonUtility does not serialize properties, so after a load this is null and is rebuilt
		/// from the guildViewedChatBoards array on the next add.
		/// </summary>
		private List<int> guildViewedChatBoardList { get; set; }

		public long lastPlayedBattleTime_FromGuildEvent;
		public int battleResult_goto_GuildEvent;


		public GuildSaveData()
		{

		}

		/// <summary>
		/// 閲覧済みチャットボードを追加
		/// </summary>
		public bool AddViewedChatBoard(int pGuildID, int pBoardID, string pGuildName)
		{
			//所属ギルドが異なっていた場合はクリア
			if (guildID != pGuildID)
			{
				// A different guild ID resets the history and scroll position, so views from a
				// previous guild never count for the new one.
				guildID = pGuildID;
				guildName = pGuildName;
				lastViewChatID = 0;
				lastViewChatScrollPos = 0;
				guildViewedChatBoards = null;
				guildViewedChatBoardList = new List<int>();
			}

			if (guildViewedChatBoardList == null){
				guildViewedChatBoardList = new List<int>(guildViewedChatBoards);
			}

			//重複が無かったら新規IDの追加
			if (!guildViewedChatBoardList.Contains(pBoardID))
			{
				guildViewedChatBoardList.Add(pBoardID);
				guildViewedChatBoards = guildViewedChatBoardList.ToArray();

				//最後に見たID設定
				var isNewID = pBoardID > lastViewChatID;
				if (isNewID)
				{
					lastViewChatID = pBoardID;
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// 直近に遊んだバトル情報のクリア(ギルドイベント)
		/// </summary>
		public void ClearPlayerBattleInfo_GuildEvent()
		{
			lastPlayedBattleTime_FromGuildEvent = 0;
			battleResult_goto_GuildEvent = 0;
		}

		/// <summary>
		/// 直近に遊んだバトル情報の保存(ギルドイベント)
		/// </summary>
		public void SavePlayedBattleInfo_FromGuildEvent(int battleID, long nowUTCTime)
		{
			lastPlayedBattleTime_FromGuildEvent = nowUTCTime;
			battleResult_goto_GuildEvent = 1;
		}

		/// <summary>
		/// 直近に遊んだバトル情報の取得(ギルドイベント)
		/// </summary>
		public bool HasData_PlayerBattleInfo_GuildEvent()
		{
			// battleResult_goto_GuildEvent works as a flag: the save sets 1 and the clear sets 0.
			return (battleResult_goto_GuildEvent == 1);
		}
	}
}
