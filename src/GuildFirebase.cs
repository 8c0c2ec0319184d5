/*
 * Tracks guild-room activity over the Firebase Realtime Database through FirebaseDatabaseManager.
 * EnterChat builds per-server paths under the guild, subscribes to the post and ack children,
 * writes this user's ack tick and connects. Update then turns post notifications into at most one
 * callback per refresh interval and rewrites the ack each ack interval. Acks from all users fill a
 * table that GetActiveUserCount checks against the current time. PostWithoutEnterChat connects
 * under a temporary user key, writes one post and exits without subscribing. ExitChat zeroes the
 * ack, unsubscribes and disconnects.
 */
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Messaging;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Firebase;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドルームFirebase処理
/// </summary>
[RequireComponent(typeof(FirebaseDatabaseManager))]
public class GuildFirebase : MonoBehaviour
{
    /// <summary>リフレッシュ間隔時間</summary>
    private const float REFLESH_TIME_SEC = 1.0f;
	/// <summary>
	/// Fallback used when the master value is NaN.
	/// </summary>
	private const float DEFAULT_ACK_TIME_SEC = 10f;
	/// <summary>
	/// NaN marks "not loaded yet"; the value is static, so it is read once and shared by every
	/// instance.
	/// </summary>
	private static float m_ack_time_sec = float.NaN;
	
	private static float ackTimeSec
	{
		get
		{
            if (float.IsNaN(m_ack_time_sec))
            {
                m_ack_time_sec = ConstantMasterData.GetFloat("guild_ack_time_sec");
                if (float.IsNaN(m_ack_time_sec))
                {
                    m_ack_time_sec = DEFAULT_ACK_TIME_SEC;
                }
            }
            return m_ack_time_sec;
        }
    }

    /// <summary>
    /// Because DEFAULT_ACK_TIME_SEC is 10, the product is ackTimeSec times 10^7, which converts
    /// seconds to DateTime ticks of 100 ns; for example, 10 s gives 100,000,000 ticks.
    /// </summary>
    private static float ackTimeTickCount
    {
        get
        {
            return GuildFirebase.ackTimeSec * GuildFirebase.DEFAULT_ACK_TIME_SEC * 1000.0f * 1000.0f;
        }
    }

    /// <summary>コールバックデリゲート</summary>
    public delegate void OnPostDataCallback();
    /// <summary>唯一のインスタンスを保持</summary>
    private static GuildFirebase m_instance = null;

    /// <summary>通知コールバックデリゲート</summary>
    private OnPostDataCallback m_onPost = null;
    /// <summary>入室フラグ</summary>
    private bool m_isEnter = false;
    private string m_guildHash = null;
    private string m_userHash = null;
    private string m_eventKeyBase = null;
    private string m_eventKey = null;
    private string m_ackKeyBase = null;
    private string m_ackKey = null;
    /// <summary>コールバック発火待ちタイマー</summary>
    private float m_waitCallback = 0.0f;
    private float m_waitAck = 0.0f;
    /// <summary>イベント発火フラグ</summary>
    private bool m_isEvent = false;

    /// <summary>
    /// Maps each user key under the ack path to that user's last ack tick; EnterChat replaces it
    /// with a fresh table.
    /// </summary>
    private Dictionary<string, long> m_ackTable = null;

    /// <summary>
    /// 唯一のインスタンス
    /// </summary>
    public static GuildFirebase instance
    {
        get
        {
            return m_instance;
        }
    }

    /// <summary>
    /// 起動直後の動作
    /// </summary>
    private void OnEnable()
    {
        // The first enabled instance wins; others do not replace it until it is disabled.
        if (null != m_instance) { return; }
        m_instance = this;
    }

    /// <summary>
    /// 無効化時の動作
    /// </summary>
    private void OnDisable()
    {
        // Only the registered instance clears the static reference.
        if (this != m_instance) { return; }
        m_instance = null;
    }

    /// <summary>
    /// 通常アップデート
    /// </summary>
    private void Update()
    {
        if (m_isEnter)
        {
            m_waitCallback += Time.deltaTime;
            // For example, posts arriving 0.2 s and 0.7 s into a window cause a single callback
            // once the timer passes 1 s.
            if (REFLESH_TIME_SEC < m_waitCallback)
            {
                m_waitCallback = 0.0f;
                if (m_isEvent)
                {
                    m_isEvent = false;
                    // Temporary users, whose key starts with tmp_ from PostWithoutEnterChat, get
                    // neither callbacks nor acks.
                    if (m_onPost != null && !m_userHash.Contains("tmp_"))
                    {
                        m_onPost();
                    }
                }
            }

            m_waitAck += Time.deltaTime;
            if (GuildFirebase.ackTimeSec < m_waitAck)
            {
                m_waitAck = 0f;
                if (!m_userHash.Contains("tmp_"))
                {
                    PostAck();
                }
            }
        }
    }

    /// <summary>
    /// ギルドルームに入室
    /// </summary>
    public void EnterChat(string guildHash, string userHash, string chatToken, OnPostDataCallback callback)
    {
        // Paths are server/guild/post/user and server/guild/ack/user; for example, guild g1 and
        // user u1 on server S give S/g1/post/u1.
        this.m_guildHash = ServerURL.GetServerName() + "/" + guildHash;
        this.m_userHash = userHash;
        this.m_eventKeyBase = m_guildHash + "/post";
        this.m_eventKey = m_eventKeyBase + "/" + m_userHash;
        this.m_ackKeyBase = m_guildHash + "/ack";
        this.m_ackKey = m_ackKeyBase + "/" + m_userHash;

        this.m_onPost = callback;
        this.m_waitCallback = 0.0f;
		this.m_waitAck = 0.0f;
        this.m_isEvent = false;
        this.m_isEnter = true;
        this.m_ackTable = new Dictionary<string, long>();
        // Without a manager instance, the fields are still set but nothing is subscribed, written
        // or connected.
        if (FirebaseDatabaseManager.instance)
        {

            FirebaseDatabaseManager.instance.SetShardList(FirebaseShardList.GetList()).InitShard(FirebaseShardList.GetShardNumber(guildHash));

            FirebaseDatabaseManager.instance.AddCallbackForChildren(m_eventKeyBase, this.FdbCallback);
            FirebaseDatabaseManager.instance.AddCallbackForChildren(m_ackKeyBase, this.FdbAckCallback);
            // Writing an ack at once lets others count this user before the first ack interval
            // passes.
            FirebaseDatabaseManager.instance.SetValue(m_ackKey, System.DateTime.UtcNow.Ticks.ToString());
            FirebaseDatabaseManager.instance.Connect(chatToken);
        }
    }

    /// <summary>
    /// ギルドルームにPostのみ
    /// </summary>
    public void PostWithoutEnterChat(string guildHash, string userHash, string chatToken, float waitConnectTime = 1f)
    {
#pragma warning disable 612, 618
        // The tmp_ prefix keeps Update from firing callbacks or acks during this short session.
        StartCoroutine(PostWithoutEnterChatCR(guildHash, "tmp_" + userHash, chatToken, waitConnectTime));
#pragma warning restore 612, 618
    }

    /// <summary>
    /// ギルドルームにPostのみ
    /// </summary>
    public IEnumerator PostWithoutEnterChatCR(string guildHash, string userHash, string chatToken, float waitConnectTime = 1f)
    {
        // These are the same fields EnterChat uses, so running this during a chat replaces that
        // session's paths. It then ends with ExitChat, which disconnects.
        this.m_guildHash = ServerURL.GetServerName() + "/" + guildHash;
        this.m_userHash = userHash;
        this.m_eventKeyBase = m_guildHash + "/post";
        this.m_eventKey = m_eventKeyBase + "/" + m_userHash;
        this.m_ackKeyBase = m_guildHash + "/ack";
        this.m_ackKey = m_ackKeyBase + "/" + m_userHash;

        this.m_waitCallback = 0.0f;
		this.m_waitAck = 0.0f;
        this.m_isEvent = false;
        this.m_isEnter = true;
        this.m_ackTable = new Dictionary<string, long>();
        if (FirebaseDatabaseManager.instance)
        {
            FirebaseDatabaseManager.instance.SetShardList(FirebaseShardList.GetList()).InitShard(FirebaseShardList.GetShardNumber(guildHash));
            FirebaseDatabaseManager.instance.Connect(chatToken);
        }

        // Waits for the connection before posting, and again before exiting so the write can go
        // out.
        yield return new WaitForSeconds(waitConnectTime);

        PostEvent();

        yield return new WaitForSeconds(waitConnectTime);

        ExitChat();
    }

    /// <summary>
    /// Postイベント通知
    /// </summary>
    public void PostEvent()
    { 
        if (FirebaseDatabaseManager.instance)
        {
            // Listeners react to the child change; the value is just the current UTC time as text.
            FirebaseDatabaseManager.instance.SetValue(m_eventKey, System.DateTime.UtcNow.ToString());
        }
    }
	
	/// <summary>
    /// Ackイベント通知
    /// </summary>
    private void PostAck()
    {
        if (FirebaseDatabaseManager.instance)
        {
            FirebaseDatabaseManager.instance.SetValue(m_ackKey, System.DateTime.UtcNow.Ticks.ToString());
        }
    }

    /// <summary>
    /// ギルドルームから通知受信を終了
    /// </summary>
    public void ExitChat()
    {
        this.m_isEvent = false;
        this.m_isEnter = false;
        if (FirebaseDatabaseManager.instance)
        {
            // Others then hold tick 0 for this user, far older than any window, so it stops
            // counting as active.
            FirebaseDatabaseManager.instance.SetValue(m_ackKey, "0");
            FirebaseDatabaseManager.instance.RemoveCallbackForChildren(m_eventKeyBase);
            FirebaseDatabaseManager.instance.RemoveCallbackForChildren(m_ackKeyBase);
            // m_isEnter is cleared above, so Update stops its timers and sends no acks until a new
            // session starts.
            FirebaseDatabaseManager.instance.Disconnect();
        }
    }

    /// <summary>
    /// ギルドルーム起動中ユーザ数取得
    /// </summary>
    public int GetActiveUserCount()
    {
        // Returns 0 unless a session is entered and the manager exists.
        if (!m_isEnter) { return 0; }
        if (null == FirebaseDatabaseManager.instance) { return 0; }
        int nActiveUser = 0;
        long nCurrent = System.DateTime.UtcNow.Ticks;
        foreach (string key in m_ackTable.Keys)
        {
            long nAckTimeTick = m_ackTable[key];
            long nDiff = nCurrent - nAckTimeTick;
            // A user counts while the last ack is newer than twice the ack interval; for example,
            // with 10 s the window is 200,000,000 ticks, which is 20 s. This user's own ack is
            // included.
            if ((ackTimeTickCount * 2f) > nDiff)
            {
                nActiveUser++;
            }
        }

        return nActiveUser;
    }


    /// <summary>通知コールバック</summary>
    private void FdbCallback(FirebaseDatabaseManager.ChildEventType type, ChildChangedEventArgs args)
    {
        // Only raises the flag; Update fires the callback on the next refresh.
        this.m_isEvent = true;
    }

    private void FdbAckCallback(FirebaseDatabaseManager.ChildEventType type, ChildChangedEventArgs args)
    {
        switch (type)
        {
            case FirebaseDatabaseManager.ChildEventType.Added:
            case FirebaseDatabaseManager.ChildEventType.Changed:
                // Values must parse as a long; this class only writes tick text or "0". Removed
                // children are not handled, so their last tick stays in the table.
                m_ackTable[args.Snapshot.Key] = long.Parse(args.Snapshot.Value.ToString());
                break;
        }
    }
}
