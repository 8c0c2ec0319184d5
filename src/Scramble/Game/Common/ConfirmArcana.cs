/*
 * Dialog that restores arcana (the user's stamina value) when an action costs more than the user
 * holds. Check compares the cost with stamina and either runs the action or creates the dialog and
 * calls Setup. Setup stores the callback and the cost, then picks a state: recovery items if any
 * are held, otherwise stones if there are more than the stone cost, otherwise an offer to buy
 * stones. The state fills either the item rows or the stone row and decides which of the recovery
 * and buy buttons is shown. The recovery button calls the item API or the stamina-recovery API
 * (item id -1 marks the stone path), refreshes user data, runs the callback and closes. The buy
 * button opens the stone shop, whose callback runs Setup again with the stored values.
 */
using CommonLib.UI.UGUILibrary;
using DG.Tweening;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Common
{
    /// <summary>
    /// アルカナ回復確認ダイアログ
    /// </summary>
    public class ConfirmArcana : DialogBase
    {
        /// <summary>
        /// Set by Setup(int, Action) in the order UseRecovery, UseStone, BuyStone; it decides which
        /// rows and which button are shown.
        /// </summary>
        public enum eState
        {
            UseRecovery,
            UseStone,
            BuyStone,
        }

        /// <summary>
        /// One selectable row in the dialog: a toggle, an icon, a name and a count label, plus the
        /// item id that is reported when the toggle is on.
        /// </summary>
        [Serializable]
        public class ItemParamater
        {
            public Toggle toggle;
            public ScrambleImage image;
            public Text name;
            public Text value;
            public int itemId;

            public void Setup(int _id, int _value)
            {
                // Example: Setup(5, 0) shows "×0", greys the icon and hides and disables the
                // toggle; Setup(5, 3) shows "×3" and leaves the toggle usable.
                var isIgnoredValue = _value == 0;
                this.itemId = _id;

                this.value.text = string.Format("×{0}", _value);
                this.image.grayscaleMode = isIgnoredValue;

                this.toggle.interactable = !isIgnoredValue;
                this.toggle.gameObject.SetActive(!isIgnoredValue);
            }
        }

        [Serializable]
        public class ResultParamater
        {
            public Text name;
            public Text before;
            public Text after;
        }

        /// <summary>
        /// 回復するアルカナの数値
        /// </summary>
        public int recoveryValue = 10;

        /// <summary>
        /// 使用するアイテム一覧
        /// </summary>
        [SerializeField]
        private List<ItemParamater> m_recoveryItems = null;

        /// <summary>
        /// 使用する石
        /// </summary>
        [SerializeField]
        private ItemParamater m_stone = null;

        /// <summary>
        /// 説明文
        /// </summary>
        [SerializeField]
        private Text m_describeText = null;

        /// <summary>
        /// 回復するアイテムの結果
        /// </summary>
        [SerializeField]
        private ResultParamater m_recoveryItemResult = null;

        /// <summary>
        /// 回復するアルカナの結果
        /// </summary>
        [SerializeField]
        private ResultParamater m_arcanaResult = null;

        /// <summary>
        /// 回復後の値が表示されるオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject m_resultObject = null;

        /// <summary>
        /// トグルグループ
        /// </summary>
        [SerializeField]
        private ToggleGroup m_toggleGroup = null;

        /// <summary>
        /// 回復を説明するボタン
        /// </summary>
        [SerializeField]
        private Button m_describeButton = null;

        /// <summary>
        /// 石を購入するボタン
        /// </summary>
        [SerializeField]
        private Button m_buyButton = null;

        /// <summary>
        /// キャンセルボタン
        /// </summary>
        [SerializeField]
        private Button m_cancelButton = null;

        /// <summary>
        /// ダイアログの状態
        /// </summary>
        private eState m_state = eState.UseRecovery;

        /// <summary>
        /// 選択中のアイテムのID
        /// </summary>
        private int m_selectedItemId = -1;

        /// <summary>
        /// 1個消費して回復するアルカナの値
        /// </summary>
        private int arcanaRecoveryCostFromStone
        {
            get
            {
                // The cost comes from the constant master as a string; a value that fails to parse
                // returns int.MaxValue, so the strict stone comparison in Setup can never pick
                // UseStone.
                var constantMaster = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("stamina_recovery_cost") as ConstantMasterData;
                var recoveryCostValue = 0;
                if (int.TryParse(constantMaster.value, out recoveryCostValue))
                {
                    return recoveryCostValue;
                }
                return int.MaxValue;
            }
        }

        /// <summary>
        /// ユーザーが保有する皇石
        /// </summary>
        private int userStoneValue
        {
            get
            {
                var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
                // Reads the display stone count, the same field SetupStone shows and subtracts the
                // cost from.
                return userData.vermillion_stone_disp;
            }
        }

        /// <summary>
        /// ユーザーが保有するアルカナ
        /// </summary>
        private int userArcanaValue
        {
            get
            {
                var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
                return userData.stamina;
            }
        }

        /// <summary>
        /// ユーザーが持っている回復アイテムのデータ
        /// </summary>
        private UserItemData[] recoveryUserItemDatas
        {
            // Filled by Setup(int, Action) and read by the toggle handler and SetupRecoveryItem,
            // so Setup must run before either of them.
            get;
            set;
        }

        /// <summary>
        /// 回復アクション
        /// </summary>
        private Action onRecovery
        {
            // Runs after a successful recovery, and is passed back into Setup when the stone shop
            // closes.
            get;
            set;
        }

        /// <summary>
        /// 要求している値
        /// </summary>
        private int requiredValue
        {
            // Kept only so the stone shop's callback can rebuild the dialog with the same cost.
            get;
            set;
        }

        /// <summary>
        /// 回復ボタンを押したときだぜ！
        /// </summary>
        private void OnRecoveryButton()
        {
            // Registered on the describe button, which SetupButton shows in both recovery states.
            StartCoroutine(UseItem());
        }

        /// <summary>
        /// キャンセルボタンを押したときだぜ！
        /// </summary>
        private void OnCancelButton()
        {
            OnClose(m_cancelButton.gameObject);
        }

        /// <summary>
        /// 石を購入するときだぜっ！
        /// </summary>
        private void OnBuyButton()
        {
            StartCoroutine(ShowStoneShop());
        }

        /// <summary>
        /// トグル変更時
        /// </summary>
        private void OnChangeValueToggle(bool value)
        {
            // Every row's toggle shares this handler; ignoring false means only the toggle that
            // turned on updates the preview.
            if (value == false)
            {
                return;
            }

            var toggle = m_toggleGroup.ActiveToggles().FirstOrDefault();
            // When no row matches the active toggle, FirstOrDefault yields 0 and the preview below
            // is left unchanged.
            m_selectedItemId = m_recoveryItems.Where(item => item.toggle == toggle)
                                          .Select(item => item.itemId)
                                          .FirstOrDefault();

            if(m_selectedItemId == 0)
            {
                return;
            }

            var itemMasters = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ItemMasterData).GetDataAll<ItemMasterData>();
            // First throws if no user row has this id; the rows were filled from
            // recoveryUserItemDatas, so their ids come from that same array.
            var userItem = recoveryUserItemDatas.First(item => item.item_id == m_selectedItemId);
            var itemMaster = itemMasters.First(item => item.id == m_selectedItemId);
            m_recoveryItemResult.name.text = itemMaster.name;
            m_recoveryItemResult.before.text = userItem.quantity.ToString();
            m_recoveryItemResult.after.text = (userItem.quantity - 1).ToString();

            // The preview always adds the fixed recoveryValue (10 by default), whichever item is
            // selected.
            m_arcanaResult.after.text = (userArcanaValue + recoveryValue).ToString();
        }

        /// <summary>
        /// Listeners are added only once, when the dialog starts; later Setup calls from the shop
        /// callback reuse them.
        /// </summary>
        public override IEnumerator OnStartReadyCR()
        {

            yield return base.OnStartReadyCR();

            //アイテム選択時の動作を登録
            foreach (var item in m_recoveryItems)
            {
                item.toggle.onValueChanged.AddListener(OnChangeValueToggle);
            }

            m_describeButton.onClick.AddListener(OnRecoveryButton);
            m_buyButton.onClick.AddListener(OnBuyButton);
            m_cancelButton.onClick.AddListener(OnCancelButton);

        }

        /// <summary>
        /// アイテムの消費
        /// </summary>
        private IEnumerator UseItem()
        {
            Menu_NowLoading.Instance.Setup_Connecting();
            // -1 is set by SetupStone and selects stamina recovery paid with stones; any other id
            // is sent to the item API.
            if (m_selectedItemId == -1)
            {
                yield return Apis.Api_RecoveryStamina();
                // Fetching user data again keeps the pooled stamina and stone values current for
                // the callback and later checks.
                yield return Apis.Api_GetCuurentUserData();
            }
            else
            {
                yield return Apis.Api_UseItem(m_selectedItemId);
                yield return Apis.Api_GetCuurentUserData();
            }

            Menu_NowLoading.Instance.Deactive(true);

            // The caller's callback runs before the dialog closes and before the confirmation
            // dialog opens.
            onRecovery();
            OnClose(m_cancelButton.gameObject);
            ScrambleDialogUtil.ShowTwoLineDialog("アルカナを回復しました。", "閉じる", string.Empty);
        }

        /// <summary>
        /// ショップを表示するぜ！
        /// </summary>
        private IEnumerator ShowStoneShop()
        {
            yield return Apis.Api_GetBirthday();
            var data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserBirthdayData).GetAtIdx(0) as BirthdayData;

            // With no birthday stored, age verification comes first and the shop then opens with
            // no callback, so the dialog is not rebuilt on that path; otherwise closing the shop
            // runs Setup again.
            if (string.IsNullOrEmpty(data.birthday))
            {
                ScrambleDialogUtil.ShowDialog_AgeVerification(
                () =>
                {
                    ScrambleDialogUtil.ShowDialog_StoneShop(null);
                });
            }
            else
            {
                ScrambleDialogUtil.ShowDialog_StoneShop(
                () =>
                {
                    this.Setup(requiredValue, onRecovery);
                });
            }
        }

        /// <summary>
        /// 回復アイテムUIのセットアップ
        /// </summary>
        private void SetupRecoveryItem()
        {
            var itemIndex = 0;

            // Rows are filled in order; user items beyond the number of rows are dropped, and the
            // loop below hides any rows left over.
            foreach (var item in recoveryUserItemDatas)
            {
                if (itemIndex >= m_recoveryItems.Count)
                {
                    break;
                }

                // A zero or negative quantity is passed as 0, which greys and hides that row.
                var isIgnoreValue = item.quantity <= 0;
                m_recoveryItems[itemIndex].Setup(item.item_id, isIgnoreValue ? 0 : item.quantity);
                itemIndex++;
            }

            for (; itemIndex < m_recoveryItems.Count; itemIndex++)
            {
                m_recoveryItems[itemIndex].toggle.gameObject.SetActive(false);
            }

            // A forced call that fills the result preview from whichever toggle in the group is
            // already on.
            OnChangeValueToggle(true);

            //ストーンのアイテムUIを非表示
            m_stone.toggle.gameObject.SetActive(false);

            //説明文を初期化
            m_describeText.text = string.Empty;
        }

        private void SetupStone(bool isEnough)
        {
            var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;

            //回復アイテムObjectを非表示
            for (int i = 0; i < m_recoveryItems.Count; i++)
            {
                m_recoveryItems[i].toggle.gameObject.SetActive(false);
            }

            //--契約石を足りていたら回復
            m_resultObject.SetActive(isEnough);

            // The stone row uses id -1, and turning its toggle on keeps the toggle group's active
            // toggle in step with m_selectedItemId.
            m_stone.Setup(-1, userData.vermillion_stone_disp);
            m_stone.toggle.gameObject.SetActive(true);
            m_stone.toggle.isOn = true;
            m_selectedItemId = -1;

            var explanationText = new StringBuilder();

            if (isEnough)
            {
                explanationText.Append("宝箱の開放に必要なアルカナが不足しています。\n")
                               .Append("『皇石×").Append(arcanaRecoveryCostFromStone).Append("』を使用して、アルカナを回復しますか？");

                m_recoveryItemResult.name.text = "皇石";
                m_recoveryItemResult.before.text = userData.vermillion_stone_disp.ToString();
                // Example: 50 stones and a cost of 10 preview 50 before and 40 after.
                m_recoveryItemResult.after.text = (userData.vermillion_stone_disp - arcanaRecoveryCostFromStone).ToString();

                m_arcanaResult.after.text = "10";
            }
            else
            {
                // In the buy state the result panel stays hidden, so only this text and the buy
                // button matter.
                explanationText.Append("必要な皇石が不足しています。皇石を購入しますか？");
            }

            m_describeText.text = explanationText.ToString();
        }

        /// <summary>
        /// ボタンのセットアップ
        /// </summary>
        private void SetupButton(bool isRecovery)
        {
            //回復を行うボタンのGameObjectを現在の状態に合わせて表示
            m_describeButton.gameObject.SetActive(isRecovery);

            //購入を行うボタンのGameObjectを現在の状態に合わせて表示
            m_buyButton.gameObject.SetActive(!isRecovery);
        }

        /// <summary>
        /// 状態にあわせてセットアップするぜ！
        /// </summary>
        private void Setup(eState state, int useValue)
        {
            switch (state)
            {
                // Each case first fills the content and then picks the button: both recovery
                // states show the recovery button, and BuyStone shows the buy button.
                case eState.UseRecovery:
                    SetupRecoveryItem();
                    SetupButton(true);
                    break;
                case eState.UseStone:
                    SetupStone(true);
                    SetupButton(true);
                    break;
                case eState.BuyStone:
                    SetupStone(false);
                    SetupButton(false);
                    break;
            }
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup(int useValue, Action _onRecovery)
        {
            //１．何を使用するか検索
            var itemMasters = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ItemMasterData).GetDataAll<ItemMasterData>();
            var userItems = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();
            // Only master ids equal to 1001 are kept, so recoveryUserItemDatas holds only the user
            // rows for that id.
            var recoveryMasterItemIds = itemMasters.Select(item => item.id)
                                              .Where(item => item == 1001);
            recoveryUserItemDatas = userItems.Where(item => recoveryMasterItemIds.Contains(item.item_id)).ToArray();

            // Example: held quantities summing to 0 fall through; with a cost of 10, 15 stones
            // choose UseStone, and exactly 10 choose BuyStone because the comparison is strict.
            if (0 < recoveryUserItemDatas.Sum(item => item.quantity))
            {
                m_state = eState.UseRecovery;
            }
            else if (arcanaRecoveryCostFromStone < userStoneValue)
            {
                m_state = eState.UseStone;
            }
            else
            {
                m_state = eState.BuyStone;
            }

            onRecovery = _onRecovery;
            requiredValue = useValue;

            m_arcanaResult.name.text = "アルカナ";
            // The before value is set here for all states; each state's setup fills in the after
            // value.
            m_arcanaResult.before.text = userArcanaValue.ToString();

            Setup(m_state, useValue);
        }
        
        /// <summary>
        /// アルカナが足りているか確認し、不足時は回復ダイアログを表示する
        /// </summary>
        /// <param name="action">アルカナが足りている時</param>
        public static IEnumerator Check(int useValue, System.Action action, Action onRecovery)
        {
            yield return Apis.Api_GetItem();
            var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
            // Stamina is read from the pooled user data once the item request has finished.
            var current = userData.stamina;

            // Example: a cost of 30 with 30 stamina runs the action at once; a cost of 31 opens
            // the dialog instead, and the action does not run on that path.
            if (useValue <= current)
            {
                action.Invoke();
            }
            else
            {
                var dialog = DialogManager.Instance.CreateDialog<ConfirmArcana>("DialogConfirmArcana", false);
                dialog.Setup(useValue, onRecovery);
            }
        }
    }
}
