// Stand-in for the Firebase Realtime Database (Firebase.Database): an in-process store of values by path whose child events reach listeners on the frame loop.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Database
{
	public sealed class DataSnapshot
	{
		public string Key { get; private set; }
		public object Value { get; private set; }
		internal DataSnapshot(string key, object value) { Key = key; Value = value; }
	}

	public sealed class ChildChangedEventArgs : EventArgs
	{
		public DataSnapshot Snapshot { get; private set; }
		internal ChildChangedEventArgs(DataSnapshot snapshot) { Snapshot = snapshot; }
	}

	public class Query
	{
		internal readonly FirebaseDatabase m_db;
		internal readonly string m_path;
		internal Query(FirebaseDatabase db, string path) { m_db = db; m_path = path; }

		// Like Firebase, a new ChildAdded listener first hears of the children already there.
		public event EventHandler<ChildChangedEventArgs> ChildAdded
		{
			add { m_db.Listen(m_path, ChildEvent.Added, value, true); }
			remove { m_db.Unlisten(m_path, ChildEvent.Added, value); }
		}
		public event EventHandler<ChildChangedEventArgs> ChildChanged
		{
			add { m_db.Listen(m_path, ChildEvent.Changed, value, false); }
			remove { m_db.Unlisten(m_path, ChildEvent.Changed, value); }
		}
		public event EventHandler<ChildChangedEventArgs> ChildRemoved
		{
			add { m_db.Listen(m_path, ChildEvent.Removed, value, false); }
			remove { m_db.Unlisten(m_path, ChildEvent.Removed, value); }
		}
	}

	public sealed class DatabaseReference : Query
	{
		internal DatabaseReference(FirebaseDatabase db, string path) : base(db, path) { }

		// Stores the value (null removes it) and raises the parent's child event.
		public Task SetValueAsync(object value)
		{
			// The task is complete at once, whereas Firebase completes it only once the server has
			// the write; the child event here still waits for the next frame's dispatch.
			m_db.Set(m_path, value);
			return Task.CompletedTask;
		}
	}

	internal enum ChildEvent { Added, Changed, Removed }

	public sealed class FirebaseDatabase
	{
		static readonly Dictionary<string, FirebaseDatabase> s_instances = new Dictionary<string, FirebaseDatabase>();
		static readonly List<Action> s_pending = new List<Action>();

		readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
		readonly Dictionary<string, List<KeyValuePair<ChildEvent, EventHandler<ChildChangedEventArgs>>>> m_listeners =
			new Dictionary<string, List<KeyValuePair<ChildEvent, EventHandler<ChildChangedEventArgs>>>>();

		static FirebaseDatabase() { FrameLoop.BeforeUpdate += Dispatch; }

		public static FirebaseDatabase DefaultInstance { get { return GetInstance(string.Empty); } }

		public static FirebaseDatabase GetInstance(string url)
		{
			FirebaseDatabase db;
			if (!s_instances.TryGetValue(url, out db)) s_instances[url] = db = new FirebaseDatabase();
			return db;
		}

		public DatabaseReference GetReference(string path) { return new DatabaseReference(this, path.Trim('/')); }

		// One process is the whole server here: there is no connection to open or close.
		public void GoOnline() { }
		public void GoOffline() { }

		internal static string KeyOf(string path) { return path.Substring(path.LastIndexOf('/') + 1); }
		static string ParentOf(string path) { int i = path.LastIndexOf('/'); return i < 0 ? string.Empty : path.Substring(0, i); }

		/// <summary>
		/// Values are kept by their exact path, and only the direct parent's listeners hear of a
		/// write. Unlike Firebase, writing a/b/c raises no event on a, and a dictionary value makes
		/// no child entries.
		/// </summary>
		internal void Set(string path, object value)
		{
			object old;
			bool existed = m_values.TryGetValue(path, out old);
			if (value == null)
			{
				if (!existed) return;
				m_values.Remove(path);
				Raise(ParentOf(path), ChildEvent.Removed, new DataSnapshot(KeyOf(path), old));
				return;
			}
			m_values[path] = value;
			if (!existed) Raise(ParentOf(path), ChildEvent.Added, new DataSnapshot(KeyOf(path), value));
			else if (!Equals(old, value)) Raise(ParentOf(path), ChildEvent.Changed, new DataSnapshot(KeyOf(path), value));
		}

		internal void Listen(string path, ChildEvent kind, EventHandler<ChildChangedEventArgs> handler, bool sendExisting)
		{
			List<KeyValuePair<ChildEvent, EventHandler<ChildChangedEventArgs>>> list;
			if (!m_listeners.TryGetValue(path, out list)) m_listeners[path] = list = new List<KeyValuePair<ChildEvent, EventHandler<ChildChangedEventArgs>>>();
			var entry = new KeyValuePair<ChildEvent, EventHandler<ChildChangedEventArgs>>(kind, handler);
			list.Add(entry);
			if (!sendExisting) return;
			// The existing children come in the dictionary's order, not in the key order Firebase
			// sends them in.
			foreach (var pair in m_values)
			{
				if (ParentOf(pair.Key) != path) continue;
				var args = new ChildChangedEventArgs(new DataSnapshot(KeyOf(pair.Key), pair.Value));
				s_pending.Add(() => { if (list.Contains(entry)) handler(this, args); });
			}
		}

		internal void Unlisten(string path, ChildEvent kind, EventHandler<ChildChangedEventArgs> handler)
		{
			List<KeyValuePair<ChildEvent, EventHandler<ChildChangedEventArgs>>> list;
			if (m_listeners.TryGetValue(path, out list)) list.Remove(new KeyValuePair<ChildEvent, EventHandler<ChildChangedEventArgs>>(kind, handler));
		}

		void Raise(string parent, ChildEvent kind, DataSnapshot snapshot)
		{
			var args = new ChildChangedEventArgs(snapshot);
			s_pending.Add(() =>
			{
				List<KeyValuePair<ChildEvent, EventHandler<ChildChangedEventArgs>>> list;
				if (!m_listeners.TryGetValue(parent, out list)) return;
				foreach (var entry in list.ToArray())
					if (entry.Key == kind) entry.Value(this, args);
			});
		}

		static void Dispatch()
		{
			var batch = s_pending.ToArray();
			s_pending.Clear();
			foreach (var a in batch) a();
		}
	}
}
