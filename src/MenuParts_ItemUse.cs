/*
 * Fills one row of the item-use list from a user item record. It looks the item's master data up
 * in the server data pool, shows the name, description and quantity, and shows either the enabled
 * or the disabled use button.
 */
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.UGUI;
using UnityEngine;
using UnityEngine.UI;

public class MenuParts_ItemUse : MonoBehaviour
{
	public UserItemData m_userItem { get; private set; }
	public ItemMasterData m_itemData { get; private set; }
	
	[SerializeField]
	private Text m_nameText = null;
	[SerializeField]
	private Text m_descriptionText = null;
	[SerializeField]
	private Text m_quantityText = null;
	[SerializeField]
	private Image m_iconImage = null;
	
	[SerializeField]
	private Button m_useButtonOn = null;
	[SerializeField]
	private Button m_useButtonOff = null;

	public void Setup(UserItemData userItem, UnityEngine.Events.UnityAction buttonCallback)
	{
		m_userItem = userItem;

		var serverDataPool = ServerDataPool.Instance;
		var dataList = serverDataPool.GetList(ServerDataPool.eDataType.ItemMasterData) as MultiDataList;
		// The master search is keyed by the item id as a string. When nothing matches, an empty
		// ItemMasterData is used, so the text assignments below still have an object to read.
		m_itemData = dataList.Search(m_userItem.item_id.ToString()) as ItemMasterData;

		if (m_itemData == null)
		{
			m_itemData = new ItemMasterData();
		}
		
		m_nameText.text = m_itemData.name;
		m_descriptionText.text = m_itemData.description;
		m_quantityText.text = m_userItem.quantity.ToString();

		// The use button is live only when quantity is above zero and stamina is below its
		// maximum. For example, quantity 3 with stamina 50 of 50 still shows the off button.
		var isActiveButton = (m_userItem.quantity > 0);
		
		// スタミナ最大値チェック.
		var userData = serverDataPool.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
		if (userData.stamina >= userData.stamina_max)
		{
			isActiveButton = false;
		}

		m_useButtonOff.gameObject.SetActive(!isActiveButton);
		m_useButtonOn.gameObject.SetActive(isActiveButton);
		
		// Listeners are cleared first because rows are reused across reloads, so a click runs only
		// the latest callback.
		m_useButtonOn.onClick.RemoveAllListeners();
		m_useButtonOn.onClick.AddListener(buttonCallback);
	}

	public void SetEnabled(bool isEnabled)
	{
		gameObject.SetActive(isEnabled);
	}
}
