/*
 * A scene singleton that checks whether the player's boxes are full before a reward flow
 * continues. Each StartBoxCheck overload turns its input into an array of reward types, or null,
 * and starts BoxCheckFlow. That coroutine runs a servant step and then an equip step. Each step
 * either continues at once or opens a popup whose callbacks set local flags. The coroutine polls
 * those flags every frame. On cancel it calls the caller's cancel callback and stops. After both
 * steps pass it calls the continue callback.
 */
using UnityEngine;
using System.Collections;

public class Menu_BoxCheck : MonoBehaviour
{
	private static Menu_BoxCheck m_instance;
	public static Menu_BoxCheck Instance {get{return m_instance;}}

	public void StartBoxCheck(Caller caller, System.Action onCancelCB, System.Action onContinueCB)
	{
		StartCoroutine(BoxCheckFlow(caller, null, onCancelCB, onContinueCB));
	}

	public void StartBoxCheck(Caller caller, Scramble.Game.Master.TreasureBoxData[] rewards, System.Action onCancelCB, System.Action onContinueCB)
	{
		StartCoroutine(BoxCheckFlow(caller, ConversionData(rewards), onCancelCB, onContinueCB));
	}

	public void StartBoxCheck(Caller caller, Scramble.Game.Master.TreasureBoxData reward, System.Action onCancelCB, System.Action onContinueCB)
	{
		// A single box is reduced to its type_enum and handled like a one-element type array.
		StartBoxCheck(caller, reward.type_enum, onCancelCB, onContinueCB);
	}

	public void StartBoxCheck(Caller caller, Scramble.Game.Master.RewardMasterData.eRewardType rewardType, System.Action onCancelCB, System.Action onContinueCB)
	{
		var r = new Scramble.Game.Master.RewardMasterData.eRewardType[]{rewardType};
		StartCoroutine(BoxCheckFlow(caller, r, onCancelCB, onContinueCB));
	}

	public void StartBoxCheck(Caller caller, Scramble.Game.Master.RewardMasterData.eRewardType[] rewardsType, System.Action onCancelCB, System.Action onContinueCB)
	{
		StartCoroutine(BoxCheckFlow(caller, rewardsType, onCancelCB, onContinueCB));
	}

	private System.Collections.IEnumerator BoxCheckFlow(Caller caller, Scramble.Game.Master.RewardMasterData.eRewardType[] rewardsType, System.Action onCancelCB, System.Action onContinueCB)
	{
		var isCancel = false;
		var isContinue = false;

		var servantCheck = true;
		var equipCheck = true;
		// Sortie always checks both boxes whatever the rewards. Any other caller checks a box only
		// when the reward list contains that kind of reward.
		if(caller != Caller.Sortie)
		{
			servantCheck = this.isIncludeServant(rewardsType);
			equipCheck = this.isIncludeEqiup(rewardsType);
		}

		// The step may call its continue callback at once, so isContinue can already be true
		// before the wait loop below, and that loop then exits without yielding.
		ServantBoxCheckFlow(caller, servantCheck, delegate()
			{
				isCancel = true;
			},
			delegate()
			{
				isContinue = true;
			}
		);

		while(isCancel == false && isContinue == false)yield return null;

		if(isCancel)
		{
			onCancelCB();
			yield break;
		}

		// The flag is cleared so the next wait loop waits for the equip step instead of exiting on
		// the servant step's result.
		isContinue = false;

		EquipBoxCheckFlow(caller, equipCheck, delegate()
			{
				isCancel = true;
			},
			delegate()
			{
				isContinue = true;
			}
		);

		while(isCancel == false && isContinue == false)yield return null;

		if(isCancel)
		{
			onCancelCB();
			yield break;
		}

		onContinueCB();
	}

	[SerializeField]MenuParts_BoxCheck m_popup;
	private void ServantBoxCheckFlow(Caller caller, bool doCheck, System.Action onCancelCB, System.Action onContinueCB)
	{
		// The popup opens only when checking is requested and the card box is full. Otherwise the
		// flow moves straight on.
		if(doCheck == false || isOverServantBox == false)
		{
			onContinueCB();
			return;
		}

		var over = Over.Servant;
		// When the gift box is also full, the combined variant is chosen, so the popup can report
		// both limits.
		if(isOverGiftBox)
		{
			over = Over.Servant_Gift;
		}

		OpenPopup(caller, over, onCancelCB, onContinueCB);
	}

	private void EquipBoxCheckFlow(Caller caller, bool doCheck, System.Action onCancelCB, System.Action onContinueCB)
	{
		// isOverEquipBox is constant false, so this step always calls onContinueCB without a
		// popup.
		if(doCheck == false || isOverEquipBox == false)
		{
			onContinueCB();
			return;
		}

		var over = Over.Equip;
		if(isOverGiftBox)
		{
			over = Over.Equip_Gift;
		}
		OpenPopup(caller, over, onCancelCB, onContinueCB);
	}


	public enum Caller
	{
		Gacha,
		Sortie,
		Other,
	}

	public enum Over
	{
		None,
		Servant,
		Equip,
		Gift,
		Servant_Gift,
		Equip_Gift,
	}

	/// <summary>
	/// The popup prefab is cloned and parented under this object. Its close callback receives the
	/// step's cancel callback.
	/// </summary>
	private void OpenPopup(Caller caller, Over over, System.Action onCloseCB, System.Action onContinueCB = null)
	{
		var popup = Instantiate(m_popup.gameObject);
		Scramble.Lib.Util.UGUIUtil.BindTransform (transform, popup.transform);

		var parts = popup.GetComponent<MenuParts_BoxCheck> ();
		parts.Setup(caller, over, onCloseCB, onContinueCB);
	}

	private bool isOverServantBox
	{
		get
		{
			var database = Scramble.Lib.Api.ServerDataPool.Instance;
			// Box capacity comes from the first UserData entry, and the count is the number of
			// UserCardData entries held.
			Scramble.Game.Master.UserData userData = database.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.UserData).GetAtIdx(0) as Scramble.Game.Master.UserData;	
			var servants = database.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.UserCardData).GetDataAll<Scramble.Game.Master.UserCardData>();

			int max = userData.card_box_max;
			int count = servants.Length;

			// Full means count has reached max. For example, max 100 with 100 cards gives true,
			// and 99 cards gives false.
			return max <= count;
		}
	}

	private bool isOverEquipBox
	{
		get
		{
			return false;
		}
	}

	private bool isOverGiftBox
	{
		get
		{
			var database = Scramble.Lib.Api.ServerDataPool.Instance;
			var constantData = database.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.ConstantMasterData).Search("gift_box_max") as Scramble.Game.Master.ConstantMasterData;
			var gifts = database.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.UserGiftData).GetDataAll<Scramble.Game.Master.TreasureBoxData>();

			// The limit is stored as text in the gift_box_max constant. int.Parse throws
			// FormatException if that text is not a whole number.
			int max = int.Parse(constantData.value);
			int count = gifts.Length;

			return max <= count;
		}
	}

	private bool isIncludeServant(Scramble.Game.Master.RewardMasterData.eRewardType[] rewards)
	{
		var r = false;

		// Linear scan that stops at the first Card entry. An empty array gives false.
		for(int i=0; i<rewards.Length; i++)
		{
			if(rewards[i] == Scramble.Game.Master.RewardMasterData.eRewardType.Card)
			{
				r = true;
				break;
			}
		}

		return r;
	}

	private bool isIncludeEqiup(Scramble.Game.Master.RewardMasterData.eRewardType[] rewards)
	{
		var r = false;

		for(int i=0; i<rewards.Length; i++)
		{
			if(rewards[i] == Scramble.Game.Master.RewardMasterData.eRewardType.Equip)
			{
				r = true;
				break;
			}
		}

		return r;
	}

	/// <summary>
	/// Null stays null. Otherwise each box maps to its type_enum, keeping order and duplicates.
	/// </summary>
	private Scramble.Game.Master.RewardMasterData.eRewardType[] ConversionData(Scramble.Game.Master.TreasureBoxData[] rewards)
	{
		if(rewards == null)return null;

		var r = new System.Collections.Generic.List<Scramble.Game.Master.RewardMasterData.eRewardType> ();

		for(int i=0; i<rewards.Length; i++)
		{
			r.Add(rewards[i].type_enum);
		}

		return r.ToArray ();
	}

	void Awake()
	{
		// A second instance reports through SingletonError and leaves the first one registered.
		if(m_instance != null)
		{
			SingletonError.MultipleError (this, true);
			return;
		}
		m_instance = this;
	}

	void OnDestroy()
	{
		// Only the registered instance clears the static reference, so destroying a rejected
		// duplicate does not unset it.
		if(m_instance == this)m_instance = null;
	}
}
