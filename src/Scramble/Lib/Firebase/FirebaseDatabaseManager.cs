/*
 * Wraps one Firebase Realtime Database connection for the app. The first manager to be enabled
 * becomes the static instance, and it gives that role up only when that same manager is disabled.
 * Callers set the shard list, choose a shard with InitShard and then connect. Every write,
 * listener or connection call goes through the database chosen by InitShard, so InitShard has to
 * run first. Child listeners are kept per path as an action that detaches them, so registering a
 * path again replaces its earlier listeners.
 */
using System;
using System.Collections.Generic;
using Firebase.Auth;
using Firebase.Database;
using UnityEngine;

namespace Scramble.Lib.Firebase
{
	/// <summary>
	/// Firebase Realtime Databaseの接続、書き込み、子ノードの通知を扱う
	/// </summary>
	public class FirebaseDatabaseManager : MonoBehaviour
	{
		/// <summary> 子ノードの通知の種類 </summary>
		public enum ChildEventType
		{
			Added,
			Changed,
			Removed,
		}

		/// <summary> 子ノードの通知コールバック </summary>
		public delegate void OnChildEventCallback(ChildEventType type, ChildChangedEventArgs args);

		/// <summary> 唯一のインスタンス </summary>
		private static FirebaseDatabaseManager m_instance = null;
		public static FirebaseDatabaseManager instance { get { return m_instance; } }

		private List<string> m_shardList = null;
		private FirebaseDatabase m_database = null;
		/// <summary> パスごとの通知解除処理 </summary>
		private Dictionary<string, Action> m_removeCallbacks = new Dictionary<string, Action>();

		private void OnEnable()
		{
			// A second manager enabled while one is registered leaves the first in place.
			if (null != m_instance) { return; }
			m_instance = this;
		}

		private void OnDisable()
		{
			if (this != m_instance) { return; }
			m_instance = null;
		}

		/// <summary>
		/// シャード一覧の設定
		/// </summary>
		public FirebaseDatabaseManager SetShardList(List<string> shardList)
		{
			m_shardList = shardList;
			return this;
		}

		/// <summary>
		/// 使うシャードの決定
		/// </summary>
		public void InitShard(int shardNumber)
		{
			string url = m_shardList[shardNumber];
			// An empty entry picks the default database from the app's Firebase settings, e.g. the
			// single empty entry in FirebaseShardList.
			m_database = string.IsNullOrEmpty(url) ? FirebaseDatabase.DefaultInstance : FirebaseDatabase.GetInstance(url);
		}

		/// <summary>
		/// パスの子ノードの追加・変更・削除を通知する（同じパスの前の登録は外す）
		/// </summary>
		public void AddCallbackForChildren(string path, OnChildEventCallback callback)
		{
			RemoveCallbackForChildren(path);
			DatabaseReference reference = m_database.GetReference(path);
			// The handlers are kept in locals so that the stored action can detach exactly these
			// delegates later.
			EventHandler<ChildChangedEventArgs> added = (sender, args) => callback(ChildEventType.Added, args);
			EventHandler<ChildChangedEventArgs> changed = (sender, args) => callback(ChildEventType.Changed, args);
			EventHandler<ChildChangedEventArgs> removed = (sender, args) => callback(ChildEventType.Removed, args);
			reference.ChildAdded += added;
			reference.ChildChanged += changed;
			reference.ChildRemoved += removed;
			// One detach action per path; RemoveCallbackForChildren runs it once and forgets the
			// path.
			m_removeCallbacks[path] = () =>
			{
				reference.ChildAdded -= added;
				reference.ChildChanged -= changed;
				reference.ChildRemoved -= removed;
			};
		}

		/// <summary>
		/// パスの通知をやめる
		/// </summary>
		public void RemoveCallbackForChildren(string path)
		{
			Action remove;
			if (m_removeCallbacks.TryGetValue(path, out remove))
			{
				m_removeCallbacks.Remove(path);
				remove();
			}
		}

		/// <summary>
		/// 値の書き込み
		/// </summary>
		public void SetValue(string path, string value)
		{
			// The write is started without waiting for it to finish.
			m_database.GetReference(path).SetValueAsync(value);
		}

		/// <summary>
		/// トークンでサインインして接続する
		/// </summary>
		public void Connect(string token)
		{
			// The sign-in task is not awaited, so GoOnline is called while sign-in may still be
			// running.
			FirebaseAuth.DefaultInstance.SignInWithCustomTokenAsync(token);
			m_database.GoOnline();
		}

		/// <summary>
		/// 切断
		/// </summary>
		public void Disconnect()
		{
			m_database.GoOffline();
		}
	}
}
