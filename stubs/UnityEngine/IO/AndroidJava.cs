// Stands in for Unity's UnityEngine.AndroidJavaClass/AndroidJavaObject: a plain device whose game plugin gives its internal storage folder and keeps the local notifications scheduled with it; other calls return default values.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// The local notifications the device holds, by code: "title | message | in N s".
		public static readonly Dictionary<int, string> scheduledNotifications = new Dictionary<int, string>();

		readonly string m_className;

		public AndroidJavaObject(string className, params object[] args) { m_className = className; }

		// The notification plugin: Send(title, message, seconds, code) schedules, Cancel(code) drops.
		public void Call(string methodName, params object[] args)
		{
			if (m_className != "jp.co.norberex.lov.LocalNotification") return;
			if (methodName == "Send")
			{
				scheduledNotifications[(int)args[3]] = args[0] + " | " + args[1] + " | in " + args[2] + " s";
				Debug.Log("[device] notification " + args[3] + ": " + scheduledNotifications[(int)args[3]]);
			}
			else if (methodName == "Cancel") scheduledNotifications.Remove((int)args[0]);
		}

		public void CallStatic(string methodName, params object[] args) { }

		// The game plugin's internal storage: <data>/files.
		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (methodName != "GetInternalStoragePath") return default(T);
			var path = Path.Combine(Application.dataRoot, "files").Replace('\\', '/');
			Directory.CreateDirectory(path);
			return (T)(object)path;
		}

		public T GetStatic<T>(string fieldName) { return default(T); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
