/*
 * Singleton popup offering to restore stamina with a recovery item or with stones. Open fetches
 * items, checks only the first item's quantity and compares the stone count with the cost, then
 * picks Item before Stone before None and sets the text, count and sprites. It plays the open
 * animation and polls each frame until OnClickYes, OnClickNo or Close sets the input, then plays
 * the close animation. On Yes it calls the item or stamina-recovery API for the chosen state and
 * then the caller's action. View finds a popup in the scene and runs Open on it.
 */
using Norberex;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Common
{
	public class ConfirmStaminaPopup : MonoBehaviour
	{
		/// <summary>
		/// None means neither an item nor enough stones is available; the select object is then
		/// hidden.
		/// </summary>
		public enum eState
		{
			Stone,
			Item,
			Buy,
			None,
		}

		//入力状態

		private enum eInputState
		{
			Yes,
			No,
			Null,
		}

		[SerializeField]
		private CanvasGroup m_canvasGroup;

		[SerializeField]
		private Animator m_animator;

		[SerializeField]
		private GameObject m_selectObject;

		[SerializeField]
		private GameObject m_closeObject;

		[SerializeField]
		private GameObject m_itemObject;

		[SerializeField]
		private Image m_itemImage;

		[SerializeField]
		private Text m_itemCount;

		[SerializeField]
		private Text m_text;

		[SerializeField]
		private Image m_submitButtonImage;

		[SerializeField]
		private Sprite m_itemSprite;
		[SerializeField]
		private Sprite m_stoneSprite;
		[SerializeField]
		private Sprite m_useItemSprite;
		[SerializeField]
		private Sprite m_useStoneSprite;

		/// <summary>
		/// Reset to Null at the start of each Open; the click handlers and Close set it, and Open
		/// polls it.
		/// </summary>
		private eInputState m_inputState = eInputState.Null;

		/// <summary>
		/// Set by the first instance to wake and cleared only when that same instance is destroyed.
		/// </summary>
		static public ConfirmStaminaPopup Instance { get; private set; }
		public GameObject cachedGameObject { get; private set; }
		public Transform cachedTransform { get; private set; }

		public eState state { get; private set; }
		public bool isOpen { get; private set; }

		public IEnumerator Open(Action action)
		{
			isOpen = true;

			yield return Apis.Api_GetItem();
			var itemData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();
			var userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
			var staminaRecoveryCost = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("stamina_recovery_cost") as ConstantMasterData;

			int recoveryCost = 0;
			// Parse failure leaves recoveryCost 0 so nonStone is false, but the flow closes the
			// popup again just after the open animation.
			bool getRecoveryCost = int.TryParse(staminaRecoveryCost.value, out recoveryCost);

			// Only the first user item row is considered; a null or empty list, or a quantity of
			// 0, counts as having no item.
			bool nonRecoveryItem = itemData == null || itemData.Length == 0 ? true : itemData[0].quantity == 0;

			// Example: a cost of 5 with 4 stones sets nonStone; 5 stones do not.
			bool nonStone = userData.vermillion_stone < recoveryCost;

			// The item display is hidden only when neither option is available.
			m_itemObject.SetActive(!(nonRecoveryItem && nonStone));
			m_animator.gameObject.SetActive(true);
			m_animator.SetTrigger("trgOpen");
			m_canvasGroup.blocksRaycasts = true;

			m_inputState = eInputState.Null;
			

			// Closes the popup and ends the coroutine when the cost failed to parse.
			while (!getRecoveryCost) {
				m_animator.SetTrigger("trgClose");
				m_canvasGroup.blocksRaycasts = false;
				isOpen = false;
				yield break;
			}

			// Checks run in this order, so a held item wins over stones even when both are
			// available.
			if (nonRecoveryItem && nonStone) {				
				this.state = eState.None;
				//スタミナ足りてない用文言
				m_text.text = "スタミナが不足しています。\nスタミナは回復時間を待つか、\nアイテムや紅石で回復することができます。";
			}else if (!nonRecoveryItem) {
				this.state = eState.Item;
				//回復アイテム用文言
				m_text.text = "スタミナが不足しています。\nアイテムを消費して、\nスタミナを全回復する事ができます。";
				m_itemCount.text = string.Format("×{0}", (int)itemData[0].quantity);
				m_itemImage.sprite = m_itemSprite;
			}else if (!nonStone) {
				this.state = eState.Stone;
				//紅石回復用文言
				m_text.text = string.Format("スタミナが不足しています。\n紅石を<color=red>{0}個</color>消費して、\nスタミナを全回復する事ができます。",recoveryCost);
				m_itemCount.text = string.Format("×{0}", (int)userData.vermillion_stone);
				m_itemImage.sprite = m_stoneSprite;
			}

			m_closeObject.SetActive(true);
			m_selectObject.SetActive(this.state != eState.None);

			//消費か購入か。
			if (m_selectObject.activeSelf) {
				m_submitButtonImage.sprite = this.state == eState.Item ? m_useItemSprite : m_useStoneSprite;
			}

			// The popup stays open across frames until one of the input handlers runs.
			while(m_inputState == eInputState.Null) {
				yield return null;
			}

			m_animator.SetTrigger("trgClose");
			m_canvasGroup.blocksRaycasts = false;
			isOpen = false;


			// Any answer other than Yes ends the coroutine here, so the action does not run.
			while (m_inputState != eInputState.Yes) {
				yield break;
			}

			if(state == eState.Item) {
				// Uses the same first row whose quantity was checked above.
				yield return UseItem(itemData[0].item_id);
			}else if(state == eState.Stone) {
				yield return RecoveryStamina();
			}
			
			// Reached after Yes in every state; in the None state no API is called first.
			action.Invoke();
        }

        public void Close()
		{
			m_inputState = eInputState.No;
		}

		IEnumerator UseItem(int id)
		{
			Menu_NowLoading.Instance.Setup_Connecting();
			yield return Apis.Api_UseItem(id);
			Menu_NowLoading.Instance.Deactive(true);
		}

		IEnumerator RecoveryStamina()
		{
			Menu_NowLoading.Instance.Setup_Connecting();
			yield return Apis.Api_RecoveryStamina();
			Menu_NowLoading.Instance.Deactive(true);
		}

		public void OnClickYes()
		{
			m_inputState = eInputState.Yes;
		}

		public void OnClickNo()
		{
			m_inputState = eInputState.No;
		}

		void Awake()
		{
			// A second instance is reported through SingletonError and does not replace the
			// registered one.
			if (Instance != null) {
				SingletonError.MultipleError(this, true);
				return;
			}

			Instance = this;
			cachedGameObject = gameObject;
			cachedTransform = transform;
		}

        void OnDestroy()
        {
            // Clears the static reference only when this object is the registered instance, so
            // destroying a duplicate leaves it in place.
            if (Instance == this)
            {
				Instance = null;
            }
        }

        void Start()
        {
        }

		static public IEnumerator View(Action action)
		{
			// Looks the popup up in the scene rather than using Instance; if there is none, the
			// coroutine ends and the action never runs.
			var popup = GameObject.FindObjectOfType<ConfirmStaminaPopup>();			
			if (null == popup)
				yield break;
			yield return popup.Open(action);
		}
        
    }
}
