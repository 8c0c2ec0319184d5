/*
 * Persists small per-device records, each as its own masked JSON file through FileManager, with a
 * static cache field per record: a device UUID, takeover data, birthday, an achievement login
 * flag, shop NEW-badge lists, watched replays and a compensation stone count. Most records follow
 * one pattern: Load fills the cache from disk, other methods change the cache, Save writes it
 * back, and Clear deletes the file and nulls the cache. The device info, takeover, birthday and
 * compensation stone files carry the server name as a suffix, so each server keeps its own copy,
 * while the achievement, shop badge and replay files are shared across servers. CreateUUID ties
 * the first two together, because a recorded takeover ID overrides the device UUID.
 */
using System;
using Norberex.Util;
using Scramble.Lib.Api;
using Scramble.Lib.File;
using UnityEngine.SocialPlatforms.Impl;

namespace Scramble.Lib.Device
{
	public class DeviceManager
	{

		/// <summary>
		/// Serialized by JsonUtility; its one public field is the stored UUID string.
		/// </summary>
		private class DeviceInfo
		{
			public string m_uuid; // UUID


		}
		private static DeviceInfo m_deviceInfo = null;

		//========================================
		// UUID
		//========================================
		// UUID確認・生成
		public static string CreateUUID()
		{
			// Reset before any early return, so the flag is true only after the call that had to
			// generate and save a new UUID.
			Apis.m_isFirstLogin = false;

			//引き継ぎが成功していたらそのUUIDを返す
			LoadTakeOverData();
			// Example: a takeover record with IsTakeOver true and TakeOver_UUID "X" returns "X"
			// even when a device UUID is cached. With IsTakeOver false or an empty ID, the device
			// UUID path below runs.
			if (m_takeOverData != null && m_takeOverData.IsTakeOver && !string.IsNullOrEmpty(m_takeOverData.TakeOver_UUID))
			{
				return m_takeOverData.TakeOver_UUID;
			}

			// After the first call, the cached record skips the disk read.
			if (m_deviceInfo != null)
			{
				return m_deviceInfo.m_uuid;
			}

			// A missing file makes FileManager.Load return null, which triggers generation below.
			m_deviceInfo = FileManager.Load<DeviceInfo>(pathDeviceInfo);

			if (m_deviceInfo == null)
			{
				Apis.m_isFirstLogin = true;
				m_deviceInfo = new DeviceInfo();
				// Guid.ToString() gives the 36-character hyphenated form.
				string uuid = Guid.NewGuid().ToString();
				m_deviceInfo.m_uuid = uuid;
				// Saved at once, so the next launch reads the same UUID and does not raise the
				// first-login flag again until ClearUUID deletes the file.
				FileManager.Save(m_deviceInfo, pathDeviceInfo);
			}
			return m_deviceInfo.m_uuid;
		}

		/// <summary>
		/// A recorded takeover ID wins, as in CreateUUID. Otherwise throws NullReferenceException
		/// unless CreateUUID or SetUUID has already filled the cache.
		/// </summary>
		public static string GetUUID()
		{
			if (m_takeOverData != null && m_takeOverData.IsTakeOver && !string.IsNullOrEmpty(m_takeOverData.TakeOver_UUID))
			{
				return m_takeOverData.TakeOver_UUID;
			}
			return m_deviceInfo.m_uuid;
		}

		public static void SetUUID(string uuid)
		{
			// Creates the record if nothing is cached yet, so this can seed the UUID before
			// CreateUUID runs. It overwrites both the cache and the file, but a recorded takeover
			// ID still wins in CreateUUID and GetUUID.
			if (m_deviceInfo == null)
			{
				m_deviceInfo = new DeviceInfo();
			}
			m_deviceInfo.m_uuid = uuid;
			FileManager.Save(m_deviceInfo, pathDeviceInfo);
		}

		// UUID削除
		public static void ClearUUID()
		{
			// Removing both the file and the cache makes the next CreateUUID generate a fresh GUID
			// and mark the login as first, unless a takeover ID is recorded.
			FileManager.Delete(pathDeviceInfo);
			m_deviceInfo = null;
		}

		private static string pathDeviceInfo
		{
			// Example: a server name "dev" gives the file name "device_info_dev" inside
			// FileManager's storage directory.
			get { return "device_info_" + ServerURL.GetServerName(); }
		}


		//========================================
		// Takeover
		//========================================
		private const string PATH_DEVICE_INFO = "device_info";
		private	const	string	PrefsKey_TakeOverSaveData	= "jhio8rwu4u07faesfe";

		//引継ぎ情報保存データ
		public class TakeOverSaveData
		{
			public bool IsTakeOver;			//引継ぎを実行したか
			public string TakeOver_UUID;	//引継がれるID
			public bool IsTakeOver_Success;	//引継ぎの成功判定

			public bool IsTakeOverCheck;	//引継ぎのセーブデータをロードしたか判定
		}   

		//現行セーブデータ保存場所
		private static string pathTakeOverInfo
		{
			// Like the device info file, this name ends with the server name, so takeover data is
			// kept per server.
			get { return "jhio8rwu4u07faesfe_" + ServerURL.GetServerName(); }
		}

		//static変数
		private static TakeOverSaveData m_takeOverData;
		//引継ぎ終わり

		//プロパティ
		public static TakeOverSaveData takeOverData { get { return m_takeOverData; } }

		//保存されているログインデータを取得する
		public static void LoadTakeOverData()
		{
			// Reads the file on every call and replaces the cache, dropping any unsaved changes to
			// takeOverData.
			m_takeOverData = FileManager.Load<TakeOverSaveData>(pathTakeOverInfo);   //空の時はNullを返す

			if (m_takeOverData == null)
			{//初めてデータをロードした場合
				// On a missing file, the default record is written straight back, so after this
				// method the cache is never null. With all flags false and no ID, CreateUUID and
				// GetUUID ignore it.
				m_takeOverData = new TakeOverSaveData();
				m_takeOverData.IsTakeOver = false;
				m_takeOverData.TakeOver_UUID = null;
				m_takeOverData.IsTakeOver_Success = false;
				m_takeOverData.IsTakeOverCheck = false;

				SaveTakeOverData();
			}
		}

		//ログインデータを保存する
		public static void SaveTakeOverData()
		{
			// Writes the cache as it stands; change takeOverData's fields first, then call this.
			FileManager.Save(m_takeOverData, pathTakeOverInfo);
		}

		//ログインデータを削除する
		public static void ClearTakeOverData()
		{
			FileManager.Delete(pathTakeOverInfo);
			// With the cache null, GetUUID falls back to the device UUID until LoadTakeOverData
			// runs again.
			m_takeOverData = null;
		}

		//========================================
		// Birthday
		//========================================
		public class BirthDayData
		{
			public string m_birthday; // 生年月日
		}

		private const string PrefsKey_BirthDaySaveData = "birthday_data";
		private static BirthDayData m_birthdayData;

		// データパス
		private static string pathBirthdayInfo
		{
			get { return "birthday_data_" + ServerURL.GetServerName(); }
		}

		// プロパティ
		public static BirthDayData birthdayData { get { return m_birthdayData; } }

		// 保存されているBirthdayを取得する
		public static void LoadBirthDayData()
		{
			// Rereads the file each time and replaces the cache.
			m_birthdayData = FileManager.Load<BirthDayData>(pathBirthdayInfo);   //空の時はNullを返す

			if (m_birthdayData == null)
			{                      //初めてデータをロードした場合
				// A missing file gives a record with a null birthday, saved right away so later
				// loads find a file.
				m_birthdayData = new BirthDayData();
				m_birthdayData.m_birthday = null;
				SaveBirthDayData();
			}
		}

		// Birthdayを保存する
		public static void SaveBirthDayData()
		{
			FileManager.Save(m_birthdayData, pathBirthdayInfo);
		}

		// Birthdayが設定されているか
		public static void CheckBirthDayData(Action<bool> callback)
		{
			// Always rereads the file, so a birthday saved elsewhere is seen. The load still
			// happens when callback is null.
			LoadBirthDayData();
			if (callback != null)
			{
				// Passes false for a null or empty birthday string and true for any other value.
				callback(!string.IsNullOrEmpty(m_birthdayData.m_birthday));
			}
		}

		// Birthdayを削除する
		public static void ClearBirthDayData()
		{
			FileManager.Delete(pathBirthdayInfo);
			m_birthdayData = null;
		}

		//========================================
		// AchievementLogin
		//========================================
		public class AchievementLoginData
		{
			public bool m_isLogin; // ログインしていれば、1
		}

		private const string PrefsKey_AchievementLoginSaveData = "achievement_login_data";
		private static AchievementLoginData m_achievementLoginData;

		// データパス
		private static string pathAchievementLoginInfo
		{
			// No server suffix, so one achievement login file is shared by all servers.
			get { return PrefsKey_AchievementLoginSaveData; }
		}

		// プロパティ
		public static AchievementLoginData achievementLoginData { get { return m_achievementLoginData; } }

		// 保存されているログイン情報を取得する
		public static void LoadAchievementLoginData()
		{
			m_achievementLoginData = FileManager.Load<AchievementLoginData>(pathAchievementLoginInfo);   //空の時はNullを返す

			// Unlike the other loaders, this leaves the cache null when the file is missing.
			// CreateAchievementLoginData must run before achievementLoginData is dereferenced.
			if (m_achievementLoginData == null)
			{//初めてデータをロードした場合（呼ばれたらセーブしてるはずなので通常通らない）
			}
		}

		public static void CreateAchievementLoginData()
		{
			// Replaces any loaded record with m_isLogin false and saves it immediately.
			m_achievementLoginData = new AchievementLoginData();
			m_achievementLoginData.m_isLogin = false;
			SaveAchievementLoginData();
		}

		// 保存されているログイン情報を保存する
		public static void SaveAchievementLoginData()
		{
			FileManager.Save(m_achievementLoginData, pathAchievementLoginInfo);
		}

		// 保存されているログイン情報を削除する
		public static void ClearAchievementLoginData()
		{
			FileManager.Delete(pathAchievementLoginInfo);
			m_achievementLoginData = null;
		}

		//========================================
		// ShopBadge
		//========================================
		public class ShopBadgeData
		{
			public bool m_isStoneBadge; // ショップ内石ボタン付近にNewバッジをつけるかどうか
			public int[] m_stoneShopList; // ショップ内石リスト
			public int[] m_stoneNewList; // NEWマークをつける石リスト

			public bool m_isGoldBadge; // ショップ内金貨ボタン付近にNewバッジをつけるかどうか
			public int[] m_goldShopList; // ショップ内金貨リスト
			public int[] m_goldNewList; // NEWマークをつける金貨リスト

			public bool m_isItemBadge; // ショップ内アイテムボタン付近にNewバッジをつけるかどうか
			public int[] m_itemShopList; // ショップ内アイテムリスト
			public int[] m_itemNewList; // NEWマークをつけるアイテムリスト

			public bool m_isPackBadge; // ショップ内パックボタン付近にNewバッジをつけるかどうか
			public int[] m_packShopList; // ショップ内パックリスト
			public int[] m_packNewList; // NEWマークをつけるパックリスト

			public bool m_isPremiumBadge; // ショップ内プレミアムボタン付近にNewバッジをつけるかどうか
			public int[] m_premiumShopList; // ショップ内プレミアムリスト
			public int[] m_premiumNewList; // NEWマークをつけるプレミアムリスト

			public bool m_isLordRelease; // ロードショップが販売開始したか

			public bool m_isSoulShopEffect; // ソウルショップボタン付近にエフェクトをつけるかどうか
		}

		private const string PrefsKey_ShopBadgeData = "shop_badge_data";
		private static ShopBadgeData m_shopBadgeData;

		// データパス
		private static string pathShopBadgeInfo
		{
			// A fixed name with no server suffix, so badge state is shared across servers.
			get { return PrefsKey_ShopBadgeData; }
		}

		// プロパティ
		public static ShopBadgeData shopBadgeData { get { return m_shopBadgeData; } }

		// ショップバッジのフラグを取得する
		public static void LoadShopBadgeData()
		{
			// Reads from disk each call, replacing the cache and any unsaved badge changes.
			m_shopBadgeData = FileManager.Load<ShopBadgeData>(pathShopBadgeInfo);   //空の時はNullを返す

			if (m_shopBadgeData == null)
			{ // 初めてデータをロードした場合
				// A missing file gives an all-false, all-null record that is not written here. It
				// reaches disk only when SaveShopBadgeData runs, which is also true of every
				// change made by the CheckNew methods.
				m_shopBadgeData = new ShopBadgeData();
				m_shopBadgeData.m_isStoneBadge = false;
				m_shopBadgeData.m_stoneShopList = null;
				m_shopBadgeData.m_stoneNewList = null;

				m_shopBadgeData.m_isGoldBadge = false;
				m_shopBadgeData.m_goldShopList = null;
				m_shopBadgeData.m_goldNewList = null;

				m_shopBadgeData.m_isItemBadge = false;
				m_shopBadgeData.m_itemShopList = null;
				m_shopBadgeData.m_itemNewList = null;

				m_shopBadgeData.m_isPremiumBadge = false;
				m_shopBadgeData.m_premiumShopList = null;
				m_shopBadgeData.m_premiumNewList = null;

				m_shopBadgeData.m_isPackBadge = false;
				m_shopBadgeData.m_packShopList = null;
				m_shopBadgeData.m_packNewList = null;

				m_shopBadgeData.m_isLordRelease = false;

				m_shopBadgeData.m_isSoulShopEffect = false;
			}
		}

		// 石ショップを開いたときに石のIDを記憶する
		public static void CheckNewStone(int newId)
		{
			// The stored arrays are copied into growable lists so an ID can be appended. Reading
			// them requires LoadShopBadgeData to have run; otherwise m_shopBadgeData is null and
			// this throws.
			Boo.Lang.List<int> shopList = new Boo.Lang.List<int>();
			if (m_shopBadgeData.m_stoneShopList != null)
			{
				foreach (var item in m_shopBadgeData.m_stoneShopList)
				{
					shopList.Add(item);
				}
			}

			Boo.Lang.List<int> newList = new Boo.Lang.List<int>();
			if (m_shopBadgeData.m_stoneNewList != null)
			{
				foreach (var item in m_shopBadgeData.m_stoneNewList)
				{
					newList.Add(item);
				}
			}

			// あったら追加しない
			foreach (var item in shopList)
			{
				// Only the shop list is searched, so an ID seen once is never added to the NEW
				// list again, even when the NEW list no longer contains it.
				if (newId == item)
				{
					// Returning here leaves both arrays and the badge flag as they were.
					return;
				}
			}

			// なかったら登録
			shopList.Add(newId);
			m_shopBadgeData.m_stoneShopList = shopList.ToArray();

			// NEW用にも登録
			newList.Add(newId);
			m_shopBadgeData.m_stoneNewList = newList.ToArray();

			// Example: shop list {10, 11} and NEW list {11}. CheckNewStone(12) yields shop {10,
			// 11, 12} and NEW {11, 12} and raises the badge, while CheckNewStone(11) changes
			// nothing.
			m_shopBadgeData.m_isStoneBadge = true; // 石にNewバッジをつけるにする
		}
		// 金貨ショップを開いたときに金貨のIDを記憶する
		public static void CheckNewGold(int newId)
		{
			// Same steps as CheckNewStone, applied to the gold arrays and gold badge flag.
			Boo.Lang.List<int> shopList = new Boo.Lang.List<int>();
			if (m_shopBadgeData.m_goldShopList != null)
			{
				foreach (var item in m_shopBadgeData.m_goldShopList)
				{
					shopList.Add(item);
				}
			}

			Boo.Lang.List<int> newList = new Boo.Lang.List<int>();
			if (m_shopBadgeData.m_goldNewList != null)
			{
				foreach (var item in m_shopBadgeData.m_goldNewList)
				{
					newList.Add(item);
				}
			}

			// あったら追加しない
			foreach (var item in shopList)
			{
				if (newId == item)
				{
					return;
				}
			}

			// なかったら登録
			shopList.Add(newId);
			m_shopBadgeData.m_goldShopList = shopList.ToArray();

			// NEW用にも登録
			newList.Add(newId);
			m_shopBadgeData.m_goldNewList = newList.ToArray();

			m_shopBadgeData.m_isGoldBadge = true; // 金貨にNewバッジをつけるにする
		}
		// アイテムショップを開いたときにアイテムのIDを記憶する
		public static void CheckNewItem(int newId)
		{
			// Same steps as CheckNewStone, applied to the item arrays and item badge flag.
			Boo.Lang.List<int> shopList = new Boo.Lang.List<int>();
			if (m_shopBadgeData.m_itemShopList != null)
			{
				foreach (var item in m_shopBadgeData.m_itemShopList)
				{
					shopList.Add(item);
				}
			}

			Boo.Lang.List<int> newList = new Boo.Lang.List<int>();
			if (m_shopBadgeData.m_itemNewList != null)
			{
				foreach (var item in m_shopBadgeData.m_itemNewList)
				{
					newList.Add(item);
				}
			}

			// あったら追加しない
			foreach (var item in shopList)
			{
				if (newId == item)
				{
					return;
				}
			}

			// なかったら登録
			shopList.Add(newId);
			m_shopBadgeData.m_itemShopList = shopList.ToArray();

			// NEW用にも登録
			newList.Add(newId);
			m_shopBadgeData.m_itemNewList = newList.ToArray();

			m_shopBadgeData.m_isItemBadge = true; // アイテムにNewバッジをつけるにする
		}
		// プレミアムショップを開いたときにプレミアムのIDを記憶する
		public static void CheckNewPremium(int newId)
		{
			// Same steps as CheckNewStone, applied to the premium arrays and premium badge flag.
			Boo.Lang.List<int> shopList = new Boo.Lang.List<int>();
			if (m_shopBadgeData.m_premiumShopList != null)
			{
				foreach (var item in m_shopBadgeData.m_premiumShopList)
				{
					shopList.Add(item);
				}
			}

			Boo.Lang.List<int> newList = new Boo.Lang.List<int>();
			if (m_shopBadgeData.m_premiumNewList != null)
			{
				foreach (var item in m_shopBadgeData.m_premiumNewList)
				{
					newList.Add(item);
				}
			}

			// あったら追加しない
			foreach (var item in shopList)
			{
				if (newId == item)
				{
					return;
				}
			}

			// なかったら登録
			shopList.Add(newId);
			m_shopBadgeData.m_premiumShopList = shopList.ToArray();

			// NEW用にも登録
			newList.Add(newId);
			m_shopBadgeData.m_premiumNewList = newList.ToArray();

			m_shopBadgeData.m_isPremiumBadge = true; // プレミアムにNewバッジをつけるにする
		}
		// パックショップを開いたときにパックのIDを記憶する
		public static void CheckNewPack(int newId)
		{
			// Same steps as CheckNewStone, applied to the pack arrays and pack badge flag.
			Boo.Lang.List<int> shopList = new Boo.Lang.List<int>();
			if (m_shopBadgeData.m_packShopList != null)
			{
				foreach (var item in m_shopBadgeData.m_packShopList)
				{
					shopList.Add(item);
				}
			}

			Boo.Lang.List<int> newList = new Boo.Lang.List<int>();
			if (m_shopBadgeData.m_packNewList != null)
			{
				foreach (var item in m_shopBadgeData.m_packNewList)
				{
					newList.Add(item);
				}
			}

			// あったら追加しない
			foreach (var item in shopList)
			{
				if (newId == item)
				{
					return;
				}
			}

			// なかったら登録
			shopList.Add(newId);
			m_shopBadgeData.m_packShopList = shopList.ToArray();

			// NEW用にも登録
			newList.Add(newId);
			m_shopBadgeData.m_packNewList = newList.ToArray();

			m_shopBadgeData.m_isPackBadge = true; // パックにNewバッジをつけるにする
		}

		// ギフトを受け取ったなどでNEWマークを削除したいとき
		public static int[] UpdateNewIdList(int[] shopIdList, int[] idList)
		{
			// Returns the IDs of shopIdList that also appear in idList, in shopIdList order,
			// without touching the stored badge data; the caller assigns the result. Example:
			// shopIdList {3, 5, 7} and idList {7, 3} give {3, 7}. A null shopIdList gives an empty
			// array.
			Boo.Lang.List<int> shopList = new Boo.Lang.List<int>();
			if (shopIdList != null)
			{
				foreach (var shopId in shopIdList)
				{
					foreach (var id in idList)
					{
						if (shopId == id)
						{
							shopList.Add(shopId);
							// Stopping at the first match adds each shop ID at most once per pass,
							// however often it repeats in idList. Repeats inside shopIdList are
							// all kept.
							break;
						}
					}
				}
			}

			return shopList.ToArray();
		}

		// ショップバッジのフラグを保存する
		public static void SaveShopBadgeData()
		{
			FileManager.Save(m_shopBadgeData, pathShopBadgeInfo);
		}

		// ショップバッジのフラグを削除する
		public static void ClearShopBadgeData()
		{
			FileManager.Delete(pathShopBadgeInfo);
			m_shopBadgeData = null;
		}

        //========================================
        // リプレイ視聴データ
        //========================================
        public class ReplayViewData
        {
            public int[] m_viewList; // 視聴したリプレイのリスト
            public long m_updateTime; // このリストの保存日時(UnixTime)
            public int m_selectArenaRank; // 前回選択したアリーナランク
        }

        private const string PrefsKey_ReplayViewData = "replay_view_data";
        private static ReplayViewData m_replayViewData;

        // データパス
        private static string pathReplayViewInfo
        {
            // A fixed name with no server suffix, so the watched list is shared across servers.
            get { return PrefsKey_ReplayViewData; }
        }

        // プロパティ
        public static ReplayViewData replayViewData { get { return m_replayViewData; } }

        // 視聴データを取得する
        public static void LoadReplayViewData()
        {
            m_replayViewData = FileManager.Load<ReplayViewData>(pathReplayViewInfo);

            if (m_replayViewData == null)
            {
                // 初期化
                m_replayViewData = new ReplayViewData();
                // The default record is saved immediately: no views, update time 0 and arena rank
                // -1, the value before any rank has been stored.
                m_replayViewData.m_viewList = null;
                m_replayViewData.m_updateTime = 0;
                m_replayViewData.m_selectArenaRank = -1;
                SaveReplayViewData();
            }
        }
        // 視聴リストにIDを追加し、保存する
        public static void AddReplayView(int replayId)
        {
            // Requires the cache to be loaded. The new ID stays in memory until SaveReplayViewData
            // writes it, and m_updateTime is not touched here.
            Boo.Lang.List<int> viewList = new Boo.Lang.List<int>();
            if (m_replayViewData.m_viewList != null)
            {
                foreach (int id in m_replayViewData.m_viewList)
                {
                    viewList.Add(id);
                }
            }

            // あったら追加しない
            foreach (var id in viewList)
            {
                if (replayId == id)
                {
                    return;
                }
            }

            viewList.Add(replayId);
            // Example: list {4, 9}; adding 9 leaves it as is, while adding 5 gives {4, 9, 5}.
            m_replayViewData.m_viewList = viewList.ToArray(); // リスト更新
        }
        // 視聴リストにIDがあるか確認する
        public static bool CheckReplayView(int replayId)
        {
            // Loads on first use, so this works before any explicit LoadReplayViewData call. A
            // null list means nothing has been watched.
            if (m_replayViewData == null)
            {
                LoadReplayViewData();
            }

            if (m_replayViewData.m_viewList != null)
            {
                foreach (int item in m_replayViewData.m_viewList)
                {
                    if (replayId == item)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        // 視聴データを保存する
        public static void SaveReplayViewData()
        {
            FileManager.Save(m_replayViewData, pathReplayViewInfo);
        }

        // 視聴データを削除する
        public static void ClearReplayViewData()
        {
            FileManager.Delete(pathReplayViewInfo);
            m_replayViewData = null;
        }

        //========================================
        // 補填石
        //========================================
        public class CompensationStoneData
        {
            public int m_stone; // 石数
        }

        private const string PrefsKey_CompensationStoneData = "compensation_stone_data";
        private static CompensationStoneData m_compensationStoneData;

        // データパス
        private static string pathCompensationStoneInfo
        {
            // Carries the server-name suffix, so each server keeps its own count.
            get { return "compensation_stone_data_" + ServerURL.GetServerName(); }
        }

        // とりあえず保存されてるか調べる
        public static int GetCompensationStoneData()
        {
            // Always rereads from disk, which also refreshes the cache that
            // SetCompensationStoneData writes through.
            m_compensationStoneData = FileManager.Load<CompensationStoneData>(pathCompensationStoneInfo); //空の時はNullを返す

            if (m_compensationStoneData == null)
            {   //初めてデータをロードした場合
                m_compensationStoneData = new CompensationStoneData();
                // -1 is also saved, so later calls keep returning -1 until
                // SetCompensationStoneData stores a count.
                m_compensationStoneData.m_stone = -1; // 保存されてなかったら
                SaveCompensationStoneData();
            }
            
            return m_compensationStoneData.m_stone;
        }

        // 作成する
        public static void SetCompensationStoneData(int stone)
        {
            // Needs the cache filled by GetCompensationStoneData. Before that call, or after
            // ClearCompensationStoneData, the cache is null and this throws
            // NullReferenceException.
            m_compensationStoneData.m_stone = stone;
            SaveCompensationStoneData();
        }

        // 石のセーブデータ保存
        private static void SaveCompensationStoneData()
        {
            FileManager.Save(m_compensationStoneData, pathCompensationStoneInfo);
        }

        // 削除
        public static void ClearCompensationStoneData()
        {
            FileManager.Delete(pathCompensationStoneInfo);
            m_compensationStoneData = null;
        }


    }

}
