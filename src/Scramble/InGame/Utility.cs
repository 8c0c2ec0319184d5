/*
 * Collects static helpers for the in-game scene: a yield instruction that waits for the current
 * Animator state to finish, and sound shortcuts that resolve clips through SoundNameList or
 * SoundPool and pass them to SoundSystem. Board helpers map connection types to sides and absolute
 * locations. They read static state set elsewhere in this class: the tag match flag from
 * SetTagMatchMode and this device's connection type from SetupMyDeviceConnectionType or
 * SetupMyDeviceConnectionTypeSingle, which stays NEUTRAL until one of them runs. IsLowSpecMode's
 * frame-rate test needs InitializeFpsChecker to have run first.
 */
using Scramble.Game.Sound;
using static Scramble.InGame.Model.Board;
using static Scramble.InGame.Model.Player;
using Scramble.Lib.Api;
using Scramble.Lib.Sound;
using Scramble.Lib.Photon;
using UnityEngine;
using Norberex.BaseSystem;

using UnityEngine.Assertions;
using System;
using Scramble.Game.Master;

namespace Scramble.InGame
{
    //--------------------------
    //. 待機系オプション
    //--------------------------
    public class WaitForAnimation : CustomYieldInstruction
    {
        private Animator m_animator;
        /// <summary>
        /// Holds the full path hash of the state that was playing at construction. Waiting ends
        /// once the layer shows a different hash.
        /// </summary>
        private int      m_lastStateHash;
        private int      m_layerNo;

        public WaitForAnimation(Animator animator, int layerNo)
        {
            // Reads the layer's current state at construction, so the instruction waits on the
            // state active at that moment.
            Init(animator, layerNo, animator.GetCurrentAnimatorStateInfo(layerNo).fullPathHash);
        }

        private void Init(Animator animator, int layerNo, int hash)
        {
            m_layerNo = layerNo;
            m_animator = animator;
            m_lastStateHash = hash;
        }

        override public bool keepWaiting
        {
            get
            {
                AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(m_layerNo);

                if( info.fullPathHash == m_lastStateHash )
                {
                    // normalizedTime reaches 1 after one full play, so a looping state also ends
                    // the wait after its first cycle. At 0.6 the wait continues, and at 1.0 it
                    // ends.
                    return ( info.normalizedTime < 1 );
                }
                else
                {
                    // Any change of state on the layer ends the wait at once, even if the new
                    // state has only just begun.
                    return false;
                }
            }
        }

    }




    public class Utility
    {
        /// <summary>
        /// Stays null until InitializeFpsChecker finds it, and while it is null IsLowSpecMode skips
        /// the frame-rate test.
        /// </summary>
        private static Norberex.BaseSystem.FpsCalculator m_fpsCalc;
        private static bool                       m_isBattleOnline = false;
        private static bool                       m_isTagMatchMode = false;

        /// <summary>
        /// ミニオブジェクトを鳴らす
        /// </summary>
        public static void PlaySE(SoundNameList.SE label, float delay = 0)
        {
            var resource = SoundNameList.GetResource(label);
            // The label is resolved to a resource and passed to the resource overload, which
            // ignores a null result.
            PlaySE(resource, delay);
        }

        /// <summary>
        /// クリップ名指定
        /// </summary>
        /// <param name="name"></param>
        public static void PlaySE(string name, float delay = 0)
        {
            // Null or empty names return before any pool lookup.
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            // The clip is looked up under the "se" and "singleassets" keys, while the voice
            // helpers use "voice".
            var resource = SoundPool.instance.GetResource(name, "se", "singleassets");
            PlaySE(resource, delay);
        }

        /// <summary>
        /// ミニオブジェクトを鳴らす
        /// </summary>
        public static void PlaySE(Norberex.BaseSystem.Sound.SoundResource res, float delay)
        {
            if (res != null)
            {
                // The delay is set on the resource before Play, so playback starts with it
                // applied.
                res.SetDelay(delay);
                Norberex.BaseSystem.Sound.SoundSystem.instance.Play(res);
            }
        }

        public static void PlayBGM(SoundNameList.BGM label, float delay = 0)
        {
            var resouce = SoundNameList.GetResource(label);
            // BGM from the enum label is always marked looping and given the requested delay
            // before playing.
            resouce.isLoop = true;
            resouce.SetDelay(delay);
            Norberex.BaseSystem.Sound.SoundSystem.instance.Play(resouce);
        }

        public static void PlayBGM(string bgmName)
        {
            if (string.IsNullOrEmpty(bgmName))
            {
                return;
            }
            var resouce = SoundNameList.GetBGMResource(bgmName);
            // The name-based overload also forces looping but sets no delay.
            resouce.isLoop = true;
            Norberex.BaseSystem.Sound.SoundSystem.instance.Play(resouce);
        }

        public static void StopBGM(SoundNameList.BGM label, float fadeDuration = 0f)
        {
            var resouce = SoundNameList.GetResource(label);
            // Stops the resource resolved from the label, so it must be the same label that
            // PlayBGM started.
            Norberex.BaseSystem.Sound.SoundSystem.instance.Stop(resouce, true, fadeDuration);
        }

        public static void PlayVoice(SoundNameList.VOICE label)
        {
            var resouce = SoundNameList.GetResource(label);
            Norberex.BaseSystem.Sound.SoundSystem.instance.Play(resouce);
        }

        public static void PlayVoice(string name, Norberex.BaseSystem.Sound.SoundSystem.OnSoundEndCallback callback = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            var resource = SoundPool.instance.GetResource(name, "voice", "singleassets");
            // The optional callback is passed to Play with the resource; null plays without one.
            Norberex.BaseSystem.Sound.SoundSystem.instance.Play(resource, callback);
        }

        public static void StopVoice(string name, float fadeDuration = 0f)
        {
            var resource = SoundPool.instance.GetResource(name, "voice", "singleassets");
            // Uses the same pool keys as PlayVoice, so the name must match the one that started
            // the voice.
            Norberex.BaseSystem.Sound.SoundSystem.instance.Stop(resource, true, fadeDuration);
        }

        public static void SetOnlineMode(bool flag)
        {
            m_isBattleOnline = flag;
        }

        public static void SetTagMatchMode(bool flag)
        {
            // Changes how GetBoardAbsoluteLocation and GetBoardSide group connection types, so set
            // it before they are called.
            m_isTagMatchMode = flag;
        }

        /// <summary>
        /// 接続タイプから盤面の絶対位置を取得する
        /// </summary>
        /// <param name="connect"></param>
        /// <returns></returns>
        public static AbsoluteLocation GetBoardAbsoluteLocation(ConnectionType connect)
        {
            // In tag match, HOME and VISITOR_1 share POSITIVE and every other type gets NEGATIVE.
            // Outside tag match only HOME is POSITIVE, and every other type, NEUTRAL included, is
            // NEGATIVE.
            if (Utility.IsTagMatchMode())
            {
                return connect == ConnectionType.HOME || connect == ConnectionType.VISITOR_1
                    ? AbsoluteLocation.POSITIVE
                    : AbsoluteLocation.NEGATIVE;
            }

            // ＢＯＴＴＯＭに配置されているユーザーの接続タイプ
            return connect == ConnectionType.HOME ? AbsoluteLocation.POSITIVE : AbsoluteLocation.NEGATIVE;
        }

        public static AbsoluteLocation GetBoardAbsoluteLocation(Side side)
        {
            // Starts from this device's own location. PLAYER_TEAM keeps it and ENEMY_TEAM flips
            // it, so a device at NEGATIVE asking for ENEMY_TEAM gets POSITIVE.
            AbsoluteLocation absLocation = GetBoardAbsoluteLocation();

            // 自分の位置がPositiveに配置されている状態
            if (side == Side.PLAYER_TEAM && absLocation == AbsoluteLocation.POSITIVE)
            {
                return AbsoluteLocation.POSITIVE;
            }

            // 自分の位置がNegativeに配置されている状態
            if (side == Side.PLAYER_TEAM && absLocation == AbsoluteLocation.NEGATIVE)
            {
                return AbsoluteLocation.NEGATIVE;
            }

            // 自分のチームの反対側のチームを参照している状態
            if (side == Side.ENEMY_TEAM && absLocation == AbsoluteLocation.POSITIVE)
            {
                return AbsoluteLocation.NEGATIVE;
            }

            // 自分のチームの反対側のチームを参照している状態
            if (side == Side.ENEMY_TEAM && absLocation == AbsoluteLocation.NEGATIVE)
            {
                return AbsoluteLocation.POSITIVE;
            }

            // A side other than PLAYER_TEAM or ENEMY_TEAM gets this device's own location.
            return absLocation;
        }

        /// <summary>
        /// 常にユーザー目線で正しい位置を返す
        /// </summary>
        /// <returns></returns>
        public static AbsoluteLocation GetBoardAbsoluteLocation()
        {
            // Before any setup call the connection type is NEUTRAL, which maps to NEGATIVE.
            return GetBoardAbsoluteLocation(Utility.GetMyDeviceConnectionType());

        }

        /// <summary>
        /// 接続タイプの判定結果から盤面のサイド判定を行う
        /// </summary>
        /// <param name="myConnect"></param>
        /// <param name="targetConnect"></param>
        public static Side GetBoardSide(ConnectionType myConnect, ConnectionType targetConnect)
        {
            if (IsTagMatchMode())
            {
                // Tag match teams are HOME with VISITOR_1, and VISITOR_2 with VISITOR_3. A
                // myConnect outside the first pair, NEUTRAL included, is treated as the second
                // team. Example: myConnect VISITOR_2 with target VISITOR_3 gives PLAYER_TEAM,
                // while target HOME gives ENEMY_TEAM.
                if (myConnect == ConnectionType.HOME || myConnect == ConnectionType.VISITOR_1)
                {
                    return (targetConnect == ConnectionType.HOME || targetConnect == ConnectionType.VISITOR_1)
                        ? Side.PLAYER_TEAM : Side.ENEMY_TEAM;
                }
                else
                {
                    return (targetConnect == ConnectionType.VISITOR_2 || targetConnect == ConnectionType.VISITOR_3)
                        ? Side.PLAYER_TEAM : Side.ENEMY_TEAM;
                }
            }

            // Outside tag match only an identical connection type counts as the player's team.
            if (myConnect != targetConnect)
            {
                return Side.ENEMY_TEAM;
            }

            return Side.PLAYER_TEAM;
        }

        /// <summary>
        /// 常にユーザー目線で正しい位置を返す
        /// </summary>
        /// <param name="targetConnect">ターゲットの接続タイプ</param>
        /// <returns></returns>
        public static Side GetBoardSide(ConnectionType targetConnect)
        {
            return GetBoardSide(Utility.GetMyDeviceConnectionType(), targetConnect);

        }


        /// <summary>
        /// サーバーデータプールから、リプレイ用のホームユーザー情報を取得する
        /// </summary>
        /// <returns></returns>
        public static BattleUserData GetServerPoolReplayHomeUserData()
        {
            BattleUserList infoData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleUserData) as BattleUserList;  
            // Replay users come straight from the pooled list, whatever this device's connection
            // type is.
            return infoData.GetReplayHomeUser();
        }

        /// <summary>
        /// サーバーデータプールから、リプレイ用のビジター１ユーザー情報を取得する
        /// </summary>
        /// <returns></returns>
        public static BattleUserData GetServerPoolReplayVisitor1UserData()
        {
            BattleUserList infoData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleUserData) as BattleUserList;
            return infoData.GetReplayVisitor1User();
        }

        /// <summary>
        /// サーバーデータプールから、ユーザー情報を取得する
        /// </summary>
        /// <param name="connect"></param>
        /// <returns></returns>
        public static BattleUserData GetServerPoolUserData(ConnectionType connect)
        {
            // The connection type is first turned into a side relative to this device. On a
            // VISITOR_1 device outside tag match, HOME therefore yields the enemy's data.
            return GetServerPoolUserData(GetBoardSide(connect));
        }

        /// <summary>
        /// サーバーデータプールから、ユーザー情報を取得する
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public static BattleUserData GetServerPoolUserData(Side side)
        {
            BattleUserData userData = null;

            BattleUserList infoData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleUserData) as BattleUserList;
            // 味方の情報を取得
            if (side == Side.PLAYER_TEAM)
            {
                userData = infoData.GetPlayer();
            }
            // 敵の情報を取得
            else
            {
                // Every side other than PLAYER_TEAM reads the enemy entry.
                userData = infoData.GetEnemy();
            }

            return userData;
        }

        /// <summary>
        /// 自身のConnectionTypeを登録しています
        /// </summary>
        public static void SetupMyDeviceConnectionType()
        {
            // HOME is kept when there is no Photon manager, no connection, or this client is the
            // master.
            ConnectionType connection = ConnectionType.HOME;

            var photon = PhotonManager.Instance;
            if (photon && photon.IsConnected() && ! photon.IsMasterClient())
            {
                // VISITOR_1 is also what remains when this actor's sorted position is not 0, 1 or
                // 2.
                connection = ConnectionType.VISITOR_1;

                // ルームに入っている人数を取得する
                int[] actorIDs = photon.GetRoomActorIDs();

                // Masternをのぞいて、まずActorIDで三人を登録する
                var actorIDSorted = new int[actorIDs.Length - 1];
                var masterID = photon.GetMasterClientID();
                var sortedNum = 0;
                // Copies non-master actor IDs into an array one shorter than the room list. The
                // length check stops writes past the end if the master ID is not in the list,
                // dropping the last extra ID.
                foreach (var actorID in actorIDs)
                {
                    if (actorID == masterID)
                    {
                        continue;
                    }
                    if (sortedNum < actorIDSorted.Length)
                    {
                        actorIDSorted[sortedNum++] = actorID;
                    }
                }

                // ActorIDをソートしておく
                Array.Sort(actorIDSorted, (a, b) => a - b);

                // ActorIDの配置で、自分のConnectionTypeを特定しておく
                switch (Array.FindIndex(actorIDSorted, (actorID => actorID == photon.GetThisActorID())))
                {
                    // The ascending order of non-master IDs sets the slot. With actors 1 (master),
                    // 5, 3 and 8, the sorted list is 3, 5, 8, so actor 5 at index 1 becomes
                    // VISITOR_2. FindIndex gives -1 when this actor is absent, and no case matches
                    // that.
                    case 0:
                        connection = ConnectionType.VISITOR_1;
                        break;
                    case 1:
                        connection = ConnectionType.VISITOR_2;
                        break;
                    case 2:
                        connection = ConnectionType.VISITOR_3;
                        break;
                }

            }

            // Overwrites any earlier value, so calling this again recomputes the slot from the
            // current room members.
            m_myDeviceConnectionType = connection;
        }

        public static void SetupMyDeviceConnectionTypeSingle()
        {
            // The device is set to HOME unconditionally.
            m_myDeviceConnectionType = ConnectionType.HOME;
        }

        /// <summary>
        /// 自分のConnectionTypeを返す
        /// （SetupMyDeviceConnectionTypeの初期化前は、Neutralを返す）
        /// </summary>
        /// <returns></returns>
        public static ConnectionType GetMyDeviceConnectionType()
        {
            return m_myDeviceConnectionType;
        }
        /// <summary>
        /// NEUTRAL until one of the setup methods runs.
        /// </summary>
        private static ConnectionType m_myDeviceConnectionType = ConnectionType.NEUTRAL;

        public static bool IsOnlineBattleMode()
        {
            return m_isBattleOnline;
        }

        public static bool IsTagMatchMode()
        {
            return m_isTagMatchMode;
        }

        /// <summary>
        /// Defaults to 1.0 and is stored and returned unchanged.
        /// </summary>
        private static float m_unitAnimationSpeedRatio = 1.0f;
        /// <summary>
        /// インゲームのアニメーションスピードを取得する
        /// </summary>
        /// <returns></returns>
        public static float GetUnitAnimationSpeedRatio()
        {
            return m_unitAnimationSpeedRatio;
        }
        public static void SetUnitAnimationSpeedRatio(float x)
        {
            m_unitAnimationSpeedRatio = x;
        }

        /// <summary>
        /// FPS計測コンポーネントを取得する
        /// </summary>
        public static void InitializeFpsChecker()
        {
            // If no object named Root exists, m_fpsCalc keeps its previous value.
            var rootObj = GameObject.Find("Root");
            if (rootObj != null)
            {
                m_fpsCalc = rootObj.GetComponent<Norberex.BaseSystem.FpsCalculator>();
            }
        }
        public static bool IsLowSpecMode()
        {
            // The effect-cut option forces low-spec mode whatever the frame rate.
            if (OptionSettings.Data.m_battleEffectCut)
            {
                return true;
            }
            // The Unity object test is false when the component is missing or destroyed. Otherwise
            // an average below 20, such as 19.5, counts as low spec, and exactly 20 does not.
            if (m_fpsCalc && m_fpsCalc.avg < 20.0f)
            {
                return true;
            }
            return false; 
        }

        public static void SetLayerRecursively(GameObject obj, int newLayer)
        {
            if (null == obj)
            {
                return;
            }

            // The object's own layer is set before recursing, so the hierarchy changes
            // depth-first. Iterating a Transform yields only its direct children.
            obj.layer = newLayer;

            foreach (Transform child in obj.transform)
            {
                if (null == child)
                {
                    continue;
                }
                SetLayerRecursively(child.gameObject, newLayer);
            }
        }
    }
}
