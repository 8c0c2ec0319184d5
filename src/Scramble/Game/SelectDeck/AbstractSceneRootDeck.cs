/*
 * Base scene root for the deck-selection screen shown before a quest battle. It keeps the scene
 * arguments, starts the formation music and sound effects, and initialises the UISelectDeck view
 * with the subclass's quest type and m_questData. It then wires the view's decide, back, deck and
 * tips callbacks to the subclass's GoToNext and GoToBack and to this class's handlers. Going to
 * deck editing marks the shared argument dictionary with "BackDirect". That flag keeps the music
 * playing on the way out, and the music is not restarted when the scene is entered again from
 * "Servant". GetBattleData builds the battle payload from the active deck and the user record,
 * once GameFlow has loaded the deck list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Device;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Sound;
using Scramble.Game.Sound;
using Norberex.BaseSystem;
using Norberex.BaseSystem.Sound;

namespace Scramble.Game.SelectDeck
{
    // デッキ選択バトルシーンルート：基底クラス
    public abstract class AbstractSceneRootDeck : AbstractSceneRoot
    {
        public enum eDeckType
        {
            SingleQuest,
            MultiQuest,
            PromotionBattle,
        }

        /// <summary>
        /// Each subclass supplies this value, and it is passed to m_selectDeck.Init so the view is
        /// prepared for that kind of quest.
        /// </summary>
        public abstract eDeckType questType
        {
            get;
        }

        [SerializeField] protected UISelectDeck m_selectDeck;

        // マイデッキデータ
        protected Scramble.Game.Master.UserMyDeckList m_userMyDeckList;

        // アーギュメント
        protected Dictionary<string, object> m_arg;

        // クエストデータ構造体
        protected struct QuestData
        {
            /// <summary>
            /// -1 marks an absent fixed lord and an absent tips entry. A default QuestData has 0 in
            /// both and null parameters instead, so a subclass should build m_questData with one of
            /// these constructors before GameFlow reaches the Init call.
            /// </summary>
            public QuestData(QuestDetailDataText.Value[] argParamters)
            {
                paramters = argParamters;
                fixedLordId = -1;
                tipsId = -1;
            }
            public QuestData(QuestDetailDataText.Value[] argParamters, int argFixedLordId)
            {
                paramters = argParamters;
                fixedLordId = argFixedLordId;
                tipsId = -1;
            }
            public QuestData(QuestDetailDataText.Value[] argParamters, int argFixedLordId, int tId)
            {
                paramters = argParamters;
                fixedLordId = argFixedLordId;
                tipsId = tId;
            }

            public QuestDetailDataText.Value[] paramters;
            public int fixedLordId;
            public int tipsId;
        }
        
        // クエストデータ
        protected QuestData m_questData;

        protected abstract void GoToBack ();
        
        protected abstract IEnumerator GoToNext();

        private GameObject m_cachedGameObject;
        private Transform m_cachedTransform;

        public GameObject cachedGameObject
        {
            get
            {
                // Covers access before Awake has run; Awake fills both caches up front.
                if ( m_cachedGameObject == null)
                {
                    m_cachedGameObject = gameObject;
                }

                return m_cachedGameObject;
            }
        }
        

        public Transform cachedTransform
        {
            get
            {
                if ( m_cachedTransform == null)
                {
                    m_cachedTransform = transform;
                }

                return m_cachedTransform;
            }
        }
        
        private void Awake ()
        {
            m_cachedGameObject = gameObject;
            
            m_cachedTransform = transform;
            
        }

        void Start()
        {

        }

        // シーン渡しのパラメータ設定
        protected override void OnSetArg(Dictionary<string, object> arg)
        {
            base.OnSetArg(arg);

            m_arg = arg;
        }

        // 初期化
        protected override void OnInit()
        {
            StartCoroutine(GameFlow());
        }

        // ゲーム進行
        protected virtual IEnumerator GameFlow()
        {
            // The scene name is compared exactly, so only a return from "Servant" skips the BGM.
            // The sound effects below are loaded on every entry.
            if (SceneChanger.Instance.PrevActiveScene != "Servant")
            {//デッキ編集から遷移してきていたらロードしない
                SoundNameList.Load(SoundNameList.BGM.OUTGAME_BGM_03_SET_FORMATION, false);
                SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.BGM.OUTGAME_BGM_03_SET_FORMATION), null);
            }
            SoundNameList.Load(SoundNameList.SE.DECIDE, false);
            SoundNameList.Load(SoundNameList.SE.CANCEL, false);
            SoundNameList.Load(SoundNameList.SE.FLICK, false);
            
            Menu_NowLoading.Instance.Deactive(true);

            // マイデッキ取得
            m_userMyDeckList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as Scramble.Game.Master.UserMyDeckList;

            // デッキ選択
            yield return m_selectDeck.Init(questType, m_questData.paramters, m_questData.fixedLordId);

            // A tipsId of -1 hides the tips button. Any other value shows it, including the 0 of a
            // default QuestData.
            m_selectDeck.IsRenderTipsButton = !(m_questData.tipsId == -1);
            
            // The view callbacks are assigned only after Init has finished. GoToNext runs as a
            // coroutine on this scene root.
            m_selectDeck.onClickDecide = () =>
            {
                StartCoroutine(GoToNext());
            };

            m_selectDeck.onClickBack = () =>
            {
                GoToBack();
            };
            
            m_selectDeck.onClickDeck = OnClickDeck;
            m_selectDeck.onClickTips = OnClickTips;

            // The fade-in comes last, after the view has been initialised and wired.
            FadeManager.Instance.FadeIn();
        }

        protected override IEnumerator OnTerm()
        {
            // Clears the device return-key handler when this scene terminates.
            DeviceKeyListener.instance.onClickReturn = null;

            // OnClickDeck sets BackDirect before switching to "Servant", and with it present the
            // BGM keeps playing across the switch. Without it, the bgm group stops unless the
            // active scene name contains "Battle".
            if (!m_arg.ContainsKey("BackDirect"))
            {
                if (SceneChanger.Instance.NowActiveScene.IndexOf("Battle") == -1)
                    SoundSystem.instance.StopGroup("bgm", true);
            }

            SoundPool.instance.Unload();

            yield return null;
        }

        /// <summary>
        /// Needs m_userMyDeckList, which GameFlow loads, so calling this before then dereferences a
        /// null list. It copies the active deck and shuffles it. When a first UserData entry
        /// exists, it copies that entry's level, name, id, exp, icon and promotion flag, then
        /// stamps both quest ids.
        /// </summary>
        protected Scramble.Game.Master.BattleUserData GetBattleData(int questId, int questDetailId)
        {
            var serverDataPool = Scramble.Lib.Api.ServerDataPool.Instance;

            var battleUserData = new Scramble.Game.Master.BattleUserData();

            // userData からSet
            var userData = serverDataPool.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as Scramble.Game.Master.UserData;
            
            var arenaStatusData = Scramble.Game.Master.ArenaStatusData.GetData();
            
            battleUserData.SetDeck (m_userMyDeckList.GetDeck (m_userMyDeckList.GetActiveDeckId ()), false);
            battleUserData.Shuffle ();

            if (userData != null)
            {
                battleUserData.level = userData.level;
                battleUserData.name = userData.name;
                battleUserData.userId = userData.id;
                battleUserData.exp = userData.exp;
                battleUserData.iconId = userData.icon_id;
                battleUserData.isPromotion  = userData.is_promotion;
            }

            battleUserData.questId = questId;

            battleUserData.questDetailId = questDetailId;

            return battleUserData;
        }

        /// <summary>
        /// The base class handles the back press first. If it declines, this falls back to GoToBack
        /// and still returns true, so the press is always consumed.
        /// </summary>
        protected override bool OnClickBack()
        {
            if (base.OnClickBack())
            {
                return true;
            }

            GoToBack();

            return true;
        }
        
        protected virtual void OnClickDeck()
        {
            // The flag is added only once, because Dictionary.Add throws on a duplicate key. The
            // same dictionary instance is then handed to the "Servant" scene.
            if (!m_arg.ContainsKey("BackDirect"))
            {
                m_arg.Add("BackDirect" , true);
            }
            SceneChanger.Instance.Change("Servant", m_arg);
        }

        protected virtual void OnClickTips()
        {
            if (m_questData.tipsId != -1)
            {
                var tipsIds = TipsMasterData.GetTipsIDs(m_questData.tipsId);
                // A tips id that yields no tips list leaves the tips panel closed.
                if (tipsIds == null) return;

                TutorialTipsManager.Open(tipsIds);
            }
        }
   }
}
