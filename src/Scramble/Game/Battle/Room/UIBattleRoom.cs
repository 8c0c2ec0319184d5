/*
 * Drives the battle room screen for both the player who created the room and the guest who joined
 * it. Setup configures the buttons, both player plates, the deck view and the rule text, then
 * starts a countdown coroutine that calls OnUpdateCheckDataValid once a second. The OnInstance
 * methods must run first, because Setup and CheckDeck read the deck view and both plates that
 * those methods cache. After that, ChangeOpponent and the two Change...Parameter methods update
 * the plates, restart the countdown, and lock or unlock the cancel button as the ready states
 * change. Button clicks are exposed as onClick events for outside listeners, and a timed countdown
 * that runs out fires the ready event itself.
 */
using DeckView = Scramble.Game.Common.OutGame.DeckView.DeckView;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.Scene;
using Scramble.Lib.Api;
using Scramble.Game.Common;
using SocialConnectorNameSpace;

namespace Scramble.Game.Battle.Room
{
    /// <summary>
    /// バトルルームのUI
    /// </summary>
    public class UIBattleRoom : MonoBehaviour
    {
        #region モデルキャッシュ
        /// <summary>
        /// Cached by OnInstanceOwnerParameterPlate. GetSelf and GetOpponent read this plate's
        /// isSelf flag to decide which of the two plates belongs to the local player.
        /// </summary>
        private PlayerPlate m_ownerPlayerPlate;     //ルームを作った側のキャッシュ
        private PlayerPlate m_guestPlayerPlate;     //ルームに入った側のキャッシュ
        #endregion

        #region セットアップ時にセットされる値
        [SerializeField]
        private Button m_idCopyButton;          //IDコピーボタン
        [SerializeField]
        private Button m_kickButton;            //キックボタン(部屋のオーナーのみ)
        [SerializeField]
        private Button m_readyButton;           //準備ボタン
        [SerializeField]
        private ScrambleImage m_buttonImage;    //準備ボタン画像
        [SerializeField]
        private Button m_cancelReadyButton;     //キャンセルボタン
        [SerializeField]
        private ScrambleImage m_cancelImage;    //キャンセルボタン画像
        [SerializeField]
        private Button m_leaveButton;           //退場ボタン(部屋に入った側のみ)
        [SerializeField]
        private ScrambleImage m_leaveButtonImage;//退出ボタン画像
        [SerializeField]
        private Button m_dissolution;           //解散ボタン(部屋のオーナーのみ)
        [SerializeField]
        private ScrambleImage m_dissolutionImage;//解散ボタン画像
        [SerializeField]
        private GameObject m_guestNotInObj;     //対戦相手未入場時オブジェクト
        [SerializeField]
        private Text m_roomIdText;              //ルームIDテキスト
        [SerializeField]
        private CanvasGroup m_waitTimeGroup;    //待ち時間グループ
        [SerializeField]
        private Text m_waitTimeTitleText;       //待ち時間タイトルテキスト
        [SerializeField]
        private Text m_waitTimeText;            //待ち時間テキスト
        [SerializeField]
        private Text m_ruleText;                //ルールテキスト
        [SerializeField]
        private Button m_helpButton;            //ヘルプボタン
        [SerializeField]
        private Text m_ownerText;               //ルームを作った側の名前
        [SerializeField]
        private Text m_guestText;               //ルームに入った側の名前
        /// <summary>
        /// A value of -1 makes CountDown loop with no end and stops StopCountDown from re-enabling
        /// the buttons. Any negative value hides the wait-time group.
        /// </summary>
        private float m_waitTime;               //待ち時間
        /// <summary>
        /// Passed to CountDown as the length of the ready phase, so the same -1 rule applies to it.
        /// </summary>
        private float m_readyTime;              //準備待ち時間
        [SerializeField]
        private Color m_enemyColor = new Color(0, 0.90588236f, 0.8745098f);
        [SerializeField]
        private Color m_playerColor = new Color(0.78431374f, 1, 0.8392157f);
        #endregion

        private bool m_isOwner;                     //部屋を作った側かどうか
        /// <summary>
        /// Holds the one running countdown. StartCountDown stops it before starting another, so two
        /// timers never write the text at once.
        /// </summary>
        private Coroutine m_countDownCoroutine;     //カウントダウン処理用のコルーチン
        private bool m_isMimicBattle;               //ミミックルーム対戦かどうか
        private bool m_isLimitedRule;               //トーナメントルールが適用されるかどうか
        /// <summary>
        /// Set by ChangeSelfParameter while the local player is Ready. OnClickIDCopyButton returns
        /// at once while it is true.
        /// </summary>
        private bool m_isReadyMode;                 //準備完了状態かどうか
        private DeckView m_deckView;                //デッキビューのプレハブ

        //カウントダウンの種類
        private enum CountDownType
        {
            /// <summary>
            /// Chooses which stored time and title StartCountDown hands to CountDown. It also
            /// decides whether StopCountDown re-enables the dissolve and leave buttons.
            /// </summary>
            waitGuestJoin = 0,
            readyForBattleStart = 1,
        }

        //アウトゲームのデッキビューのプロパティ
        public DeckView deckView { get { return m_deckView; } }
        //準備ボタンを押下した時のイベント操作用プロパティアクセサ
        public Button.ButtonClickedEvent onClickReady
        {
            // Returns the button's own event, so listeners added here run on a real click and also
            // when CountDown calls onClickReady.Invoke() at the end of a timed countdown.
            get { return m_readyButton.onClick; }
        }
        //キャンセルボタンを押下した時のイベント操作用プロパティアクセサ
        public Button.ButtonClickedEvent onClickCancelReady
        {
            get { return m_cancelReadyButton.onClick; }
        }
        //退場ボタンを押下した時のイベント操作用プロパティアクセサ
        public Button.ButtonClickedEvent onClickLeave
        {
            get { return m_leaveButton.onClick; }
        }
        //解散ボタンを押下した時のイベント操作用プロパティアクセサ
        public Button.ButtonClickedEvent onClickDissolution
        {
            get { return m_dissolution.onClick; }
        }
        //キックボタンを押下した時のイベント操作用プロパティアクセサ
        public Button.ButtonClickedEvent onClickKick
        {
            get { return m_kickButton.onClick; }
        }
        //ヘルプボタンを押下した時のイベント操作用プロパティアクセサ
        public Button.ButtonClickedEvent onClickHelp
        {
            get { return m_helpButton.onClick; }
        }
        //アップデートでデータチェックをするデリゲート
        public System.Action OnUpdateCheckDataValid { get; set; }
        //ゲストがいない場合のタイムアウトを記録してオーナー側からルーム画面に帰還する為のデリゲート
        public System.Action OnWaitGuestTimeout { get; set; }

        /// <summary>
        /// アウトゲームのデッキビューをインスタンス化した時の処理
        /// </summary>
        /// <param name="go">アウトゲームのデッキビューのオブジェクト</param>
        public void OnInstanceDeckView(GameObject go)
        {
            // Every deck change in the view re-runs CheckDeck, which updates whether the ready
            // button can be pressed.
            m_deckView = go.GetComponent<DeckView>();
            m_deckView.onChangeDeck.AddListener(CheckDeck);
        }

        /// <summary>
        /// ルームを作成した側のパラメーター(PlayerPlate)をインスタンス化した時の処理
        /// </summary>
        /// <param name="go"></param>
        public void OnInstanceOwnerParameterPlate(GameObject go)
        {
            m_ownerPlayerPlate = go.GetComponent<PlayerPlate>();
        }
        /// <summary>
        /// ルームに入った側のパラメーター(PlayerPlate)をインスタンス化した時の処理
        /// </summary>
        /// <param name="go"></param>
        public void OnInstanceOpponentParameterPlate(GameObject go)
        {
            m_guestPlayerPlate = go.GetComponent<PlayerPlate>();
        }

        /// <summary>
        /// IDコピーした時に呼ばれるメソッド
        /// </summary>
        public void OnClickIDCopyButton()
        {
            if (m_isReadyMode)
                return;

            string text = "サヴァスロで対戦しましょう！ルームID:" + m_roomIdText.text;

            string url = "";

            string fileName = "";

            // Sharing happens only on iOS and Android players. On any other platform the click
            // does nothing.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                //シェアするテキストと遷移先のURLとシェアするファイル名
                SocialConnector.Share(text, url, fileName);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                //シェアするテキストと遷移先のURLとシェアするファイル名
                SocialConnector.Share(text, url, fileName);
            }
        }

        /// <summary>
        /// 自分自身のPlayerPlateを取得する
        /// </summary>
        /// <returns></returns>
        private PlayerPlate GetSelf()
        {
            // The guest plate is returned whenever the owner plate is not flagged as the local
            // player.
            if (m_ownerPlayerPlate.isSelf)
                return m_ownerPlayerPlate;

            return m_guestPlayerPlate;
        }
        /// <summary>
        /// 対戦相手のPlayerPlateを取得する
        /// </summary>
        /// <returns></returns>
        private PlayerPlate GetOpponent()
        {
            // When the local player is the guest, the name colours are set here as a side effect:
            // the guest name gets m_playerColor and the owner name gets m_enemyColor. For an
            // owner, no colour is changed.
            if (!m_ownerPlayerPlate.isSelf)
            {
                m_guestText.color = m_playerColor;
                m_ownerText.color = m_enemyColor;
                return m_ownerPlayerPlate;
            }

            return m_guestPlayerPlate;
        }

        /// <summary>
        /// 待ち時間を表示するコルーチン
        /// </summary>
        /// <param name="time">待ち時間</param>
        /// <param name="waitTimeTitle">待ち時間テキスト</param>
        /// <returns></returns>
        private IEnumerator CountDown(float time, string waitTimeTitle)
        {
            // The title text stays null if Setup could not find the label child, so it is checked
            // before use.
            if (m_waitTimeTitleText != null)
            {
                m_waitTimeTitleText.text = waitTimeTitle;
            }

            // 待機時間が-1の場合は無制限
            if (time == -1)
            {
                // With -1 the loop runs until the coroutine is stopped. There is no timeout, no
                // button lock and no automatic ready.
                while (true)
                {
                    yield return new WaitForSeconds(1f);
                    if (OnUpdateCheckDataValid != null)
                        OnUpdateCheckDataValid();
                }
            }
            // 0～でカウントダウン
            else
            {
                m_waitTimeGroup.alpha = 1;
                // Counts from time down to 0 inclusive and updates the text after each one-second
                // wait. With time 3 it waits four seconds, shows 3, 2, 1 and then 0, and only then
                // finishes.
                for (float t = time; 0 <= t; --t)
                {
                    yield return new WaitForSeconds(1f);

                    if (OnUpdateCheckDataValid != null)
                        OnUpdateCheckDataValid();

                    m_waitTimeText.text = string.Format("残り{0}秒", t);
                }

                // オーナーだったらOnWaitGuestTimeoutを呼ぶ
                if (m_isOwner)
                {
                    // For the room owner, the timeout callback runs before the button lock and the
                    // automatic ready below.
                    if (OnWaitGuestTimeout != null)
                        OnWaitGuestTimeout();
                }

                // 各ボタンを押せないようにして通常の終了処理
                m_cancelReadyButton.interactable = false;
                m_dissolution.interactable = false;
                m_leaveButton.interactable = false;
                m_kickButton.interactable = false;
                // Invoking the event directly runs the Ready listeners even when a banned card has
                // made the ready button non-interactable.
                onClickReady.Invoke();
            }
        }

        /// <summary>
        /// 待ち時間待ち時間表示カウントダウン用メソッド
        /// </summary>
        /// <param name="contDownType">カウントタイプ</param>
        /// <param name="isOwner">部屋を作った側かを判定する値</param>
        private void StartCountDown(CountDownType contDownType, bool isOwner)
        {
            // Stopping first also restores the button interactivity that an earlier finished
            // countdown turned off, unless m_waitTime is -1.
            StopCountDown(contDownType, true);

            if (contDownType == CountDownType.waitGuestJoin)
            {
                m_countDownCoroutine = StartCoroutine(CountDown(m_waitTime, "待ち時間"));
            }
            else
            {
                m_countDownCoroutine = StartCoroutine(CountDown(m_readyTime, "準備時間"));
            }
        }

        /// <summary>
        /// 待ち時間表示カウントダウン用メソッド
        /// </summary>
        /// <param name="contDownType">カウントタイプ</param>
        /// <param name="isByStart">待ち時間画面からスタートするか</param>
        private void StopCountDown(CountDownType contDownType, bool isByStart = false)
        {
            if (m_countDownCoroutine != null)
                StopCoroutine(m_countDownCoroutine);

            // 待ち時間が無制限の場合は見えるようにしない
            if (m_waitTime == -1)
                return;

            // The -1 check above reads m_waitTime for both countdown types. Past that check,
            // cancel and kick are always re-enabled, while dissolve and leave are re-enabled only
            // for the waiting type.
            m_cancelReadyButton.interactable = true;

            if (contDownType == CountDownType.waitGuestJoin)
            {
                m_dissolution.interactable = true;
                m_leaveButton.interactable = true;
            }

            m_kickButton.interactable = true;
            // Any other negative wait time hides the group. A non-negative wait time shows it with
            // a placeholder until the next tick writes the remaining seconds.
            m_waitTimeGroup.alpha = (m_waitTime < 0) ? 0 : 1;
            m_waitTimeText.text = "--";
        }

        /// <summary>
        /// 使用禁止カードがないかを判定
        /// </summary>
        /// <param name="deckIndex">判定したいデッキのインデックス</param>
        private void CheckDeck(int deckIndex)
        {
            // Deck ids are one-based, so view index 0 maps to deck id 1.
            int deckId = deckIndex + 1;

            // A mimic battle counts as ready whatever IsDeckFine says, but a banned card found
            // below still disables the ready button.
            bool ready = m_deckView.DeckList.GetDeck(deckId).IsDeckFine || m_isMimicBattle;

            bool isHaveBan = false;

            List<Scramble.Game.Master.UserCardData> haveBanCards = new List<Scramble.Game.Master.UserCardData>();

            Scramble.Game.Master.UserCardData[] cards = m_deckView.DeckList.GetDeck(deckId).GetCardList();

            foreach (var c in cards)
            {
                // A card whose master lookup returns null is skipped and never counts as banned.
                var cm = c.GetCardMaster();

                if (cm != null)
                {
                    if (cm.is_battle_ban)
                    {
                        isHaveBan = true;
                        haveBanCards.Add(c);
                    }
                }
            }

            if (isHaveBan)
            {
                // A single dialog lists every banned card found in the deck.
                ScrambleDialogUtil.ShowDialog_BanCardList(haveBanCards.ToArray());

                ready = false;
            }

            m_readyButton.interactable = ready;

            // The image is greyed out exactly when the ready button is disabled.
            m_buttonImage.grayscaleMode = !ready;
        }

        /// <summary>
        /// UIのセットアップ
        /// </summary>
        /// <param name="isOwner">部屋を作った側かを判定する値</param>
        /// <param name="roomID">ルームID</param>
        /// <param name="waitTime">ゲストの入場を待つ時間</param>
        /// <param name="readyTime">準備を待つ時間</param>
        /// <param name="rule">トーナメントルールを適用するかどうか</param>
        /// <param name="isMimicBattle">ミミックルーム対戦かどうか</param>
        public void Setup(bool isOwner, string roomID, float waitTime, float readyTime, Matching.MatchingManager.eRule rule, bool isMimicBattle)
        {
            m_isReadyMode = false;
            m_isMimicBattle = isMimicBattle;

            // If no title text was assigned, the child named waitTimeLabel is used instead. If
            // that child is missing, the field stays null and CountDown skips setting the title.
            if (m_waitTimeTitleText == null)
            {
                Transform t = m_waitTimeGroup.transform.Find("waitTimeLabel");
                if (t)
                {
                    m_waitTimeTitleText = t.GetComponent<Text>();
                }
            }

            m_isLimitedRule = (rule == Matching.MatchingManager.eRule.Limited);
            m_isOwner = isOwner;
            m_roomIdText.text = roomID;
            // The room ID display and the share button are hidden in mimic battles.
            m_roomIdText.transform.parent.gameObject.SetActive(!isMimicBattle);
            m_idCopyButton.gameObject.SetActive(!isMimicBattle);

            // デッキリストを表示
            var userMyDeckList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as Scramble.Game.Master.UserMyDeckList;

            m_deckView.Init(userMyDeckList, false, m_isLimitedRule, false, false, false);

            // Only the local plate gets user data here. The other plate is set up empty until
            // ChangeOpponent supplies a player.
            PlayerPlate self = isOwner ? m_ownerPlayerPlate : m_guestPlayerPlate;

            var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as Scramble.Game.Master.UserData;

            self.Setup(userData, isOwner, m_isLimitedRule);

            PlayerPlate opponent = (self == m_ownerPlayerPlate) ? m_guestPlayerPlate : m_ownerPlayerPlate;
            opponent.Setup(null, !isOwner, false, m_isLimitedRule);
            // The room starts in the no-opponent state with the kick button hidden. ChangeOpponent
            // switches both when someone joins.
            m_guestNotInObj.gameObject.SetActive(true);
            m_kickButton.gameObject.SetActive(false);
            Transform trans = m_guestNotInObj.transform.Find("noneOpponent02");
            if (trans != null)
            {
                trans.gameObject.SetActive(!isMimicBattle);
            }
            m_dissolution.gameObject.SetActive(isOwner);
            // The leave button is offered only to a guest outside a mimic battle, and the dissolve
            // button only to the owner.
            m_leaveButton.gameObject.SetActive(!isOwner && !isMimicBattle);
            m_cancelReadyButton.interactable = true;
            m_dissolution.interactable = true;
            m_leaveButton.interactable = true;
            m_kickButton.interactable = true;
            // Both times are stored before the countdown starts at the end of Setup, because
            // StopCountDown and StartCountDown read them.
            m_waitTime = waitTime;
            m_readyTime = readyTime;
            m_waitTimeGroup.alpha = (m_waitTime < 0) ? 0 : 1;
            m_waitTimeText.text = "--";
            m_ruleText.text = (m_isLimitedRule) ? "ルール：トーナメントルールを適用する" : "ルール：ルールを設定しない";

            //内部で使用禁止のカードが含まれていないかを確認する
            CheckDeck(m_deckView.currentDeckIndex);

            //ミミックルームを作った側はミミックルームの対戦相手を呼び出すのでorderMatchingをするタイマーを回す
            if (isMimicBattle)
            {
                // In a mimic battle, the owner runs the guest-wait timer and the guest goes
                // straight to the ready timer. A normal room always starts by waiting for a guest.
                if (isOwner)
                {
                    StartCountDown(CountDownType.waitGuestJoin, isOwner);
                }
                else
                {
                    StartCountDown(CountDownType.readyForBattleStart, isOwner);
                }
            }
            else
            {
                StartCountDown(CountDownType.waitGuestJoin, isOwner);
            }
        }

        /// <summary>
        /// UIの対戦相手を変更する。
        /// </summary>
        /// <param name="opponent">対戦相手</param>
        /// <param name="isMimicBattle">ミミックルーム対戦かどうか</param>
        public void ChangeOpponent(Scramble.Game.Master.BattleUserData opponent, bool isMimicBattle)
        {
            // A null opponent means the seat is empty: the plate is cleared, the kick button is
            // hidden and the no-opponent object is shown.
            PlayerPlate opponentPlate = GetOpponent();
            opponentPlate.Setup(opponent, opponentPlate.isOwner, opponentPlate.isSelf, m_isLimitedRule);

            // Any cancel lock left from a both-ready state is released whenever the opponent
            // changes.
            SetLockCancelButton(false);

            m_kickButton.gameObject.SetActive((opponent != null && m_isOwner) && !isMimicBattle);

            if (!m_isOwner)
            {
                m_leaveButton.gameObject.SetActive(!isMimicBattle);
            }

            m_guestNotInObj.gameObject.SetActive(opponent == null);

            if (opponent != null)
            {
                // When someone joins, only the owner restarts into the ready countdown. A guest's
                // running timer is left as it is.
                if (GetSelf().isOwner)
                {
                    StartCountDown(CountDownType.readyForBattleStart, true);
                }
            }
            else
            {
                // When the opponent leaves a normal room, the guest-wait countdown starts again.
                // Mimic battles start no timer here.
                if (!isMimicBattle)
                    StartCountDown(CountDownType.waitGuestJoin, GetSelf().isOwner);
            }
        }
        /// <summary>
        /// UIの対戦相手のパラメータを変更する。
        /// </summary>
        /// <param name="status">準備状態</param>
        public void ChangeOpponentParameter(PlayerPlate.eStatus status)
        {
            PlayerPlate opponent = GetOpponent();
            opponent.SetParameter(status);

            PlayerPlate self = GetSelf();

            // The cancel button is locked only while both plates report Ready, and unlocked in
            // every other case.
            SetLockCancelButton(self.Status == PlayerPlate.eStatus.Ready && opponent.Status == PlayerPlate.eStatus.Ready);
        }

        /// <summary>
        /// UIの自分のパラメータを変更する。
        /// </summary>
        /// <param name="status">準備状態</param>
        public void ChangeSelfParameter(PlayerPlate.eStatus status)
        {
            PlayerPlate self = GetSelf();
            self.SetParameter(status);

            //準備中はデッキのスワイプを不可とする
            m_deckView.input = !(status == PlayerPlate.eStatus.Ready);
            // Mirrors the Ready state for OnClickIDCopyButton, which ignores clicks while it is
            // true. The line above turns off deck swiping for the same state.
            m_isReadyMode = (status == PlayerPlate.eStatus.Ready);

            PlayerPlate opponenet = GetOpponent();

            // Uses the same both-Ready rule as ChangeOpponentParameter.
            SetLockCancelButton(self.Status == PlayerPlate.eStatus.Ready && opponenet.Status == PlayerPlate.eStatus.Ready);
        }

        /// <summary>
        /// キャンセルボタンのロック開閉処理
        /// </summary>
        /// <param name="islock">ロックするかどうか</param>
        public void SetLockCancelButton(bool islock)
        {
            // Locking disables the button and greys out its image, and unlocking reverses both.
            m_cancelReadyButton.interactable = islock == false;
            m_cancelImage.grayscaleMode = islock;
        }

        /// <summary>
        /// 準備状態がオンになった時の解散解禁処理
        /// </summary>
        /// <param name="islockDissolution">解散ボタンをロックするかのフラグ</param>
        public void UpdateButtonOnReadyChanged(bool islockDissolution)
        {
            // Owners have the dissolve button and guests have the leave button, so only the local
            // side's button changes. A button image that is not assigned is skipped.
            if (m_isOwner)
            {
                m_dissolution.interactable = !islockDissolution;
                if (m_dissolutionImage != null)
                {
                    m_dissolutionImage.grayscaleMode = islockDissolution;
                }
            }
            else
            {
                m_leaveButton.interactable = !islockDissolution;
                if (m_leaveButtonImage != null)
                {
                    m_leaveButtonImage.grayscaleMode = islockDissolution;
                }
            }
        }
    }
}
