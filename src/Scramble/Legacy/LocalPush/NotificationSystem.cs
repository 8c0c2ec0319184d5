using UnityEngine;

namespace Scramble.Legacy.LocalPush {
	public class NotificationSystem
	{
        /// <summary>
        /// 強制プッシュ通知を登録(すでにあるコードは上書きされる。)
        /// </summary>
        /// <param name="_second">送信する秒数</param>
        /// <param name="_title">タイトル</param>
        /// <param name="_message">メッセージ</param>
        /// <param name="_code">通知を特定するためのコード</param>
        public static void AddLocalNotification(int _second, string _title, string _message, int _code) {
#if UNITY_ANDROID
            Scramble.Legacy.LocalPush.NotificationSystem_Android.AddLocalNotification(_second, _title, _message, _code);
#endif
        }

        /// <summary>
        /// 強制プッシュ通知を解除(Androidのみ現在実装済み)
        /// </summary>
        /// <param name="_code">通知登録時に用いたコードを指定</param>
        public static void RemoveLocalNotification(int _code) {
#if UNITY_ANDROID
            Scramble.Legacy.LocalPush.NotificationSystem_Android.RemoveLocalNotification(_code);
#endif
        }
	}

#if UNITY_ANDROID
    public static class NotificationSystem_Android {
        // プライベート変数
        private static string PluginName = "jp.co.norberex.lov.LocalNotification"; // プラグイン名
        private static bool m_initialized = false;

        /// <summary>
        /// Plugin読み込みに必要なクラスの初期化
        /// </summary>
        private static void Initialize()
        {
            if (m_initialized)
                return;
            m_initialized = true;
        }

        public static void AddLocalNotification(int _second, string _title, string _message, int _code) {

            //既存の通知を解除
            RemoveLocalNotification(_code);

            AndroidJavaObject AndroidPluginImpl = new AndroidJavaObject(PluginName);
            AndroidPluginImpl.Call("Send", _title, _message, _second, _code);
        }

        /// <summary>
        /// 指定したコードのプッシュ通知を解除
        /// </summary>
        /// <param name="_code">通知登録時に用いたコードを指定</param>
        public static void RemoveLocalNotification(int _code) {
            Initialize();

            AndroidJavaObject AndroidPluginImpl = new AndroidJavaObject(PluginName);
            AndroidPluginImpl.Call("Cancel", _code);
        }
	}
#endif
}
