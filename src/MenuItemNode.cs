/*
 * Fills one scroll-list row for a possessed item, a stone-based recovery option, a monthly gacha
 * pass or an upgrade material, choosing the texts, icon, unit label and action button for that
 * kind of row. Each Init overload is a separate entry point for one kind of row, and most of them
 * read master or user data from the ServerDataPool singleton. Several overloads route the quantity
 * through the count setter so that the button caption follows it. The Init overloads record the
 * row kind in m_itemKind, which UpdateView checks later, and only the pass overload stores the
 * pass data that UpdateView reads. Button actions are closures over the caller's callback or over
 * GotoGacha, which switches to the gacha scene.
 */
using System;
using System.Collections.Generic;
using Scramble.Game.Common;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Common.Menu;

public class MenuItemNode : ScrollItem
{
	// Key
	[SerializeField]
	private Text m_nameText;
	[SerializeField]
	private Text m_descriptionText;
	[SerializeField]
	private Text m_quantityText;
	[SerializeField] 
	private MenuParts_ButtonSwitch m_useButtonSwitch;
	[SerializeField]
	private Text m_buttonText;
	[SerializeField] 
	private MenuParts_ItemIcon m_itemIcon;
	[SerializeField]
	private GameObject m_PossessionCountObj;
	[SerializeField]
	private Image m_gachaPassIcon;
	[SerializeField]
	private GameObject m_TimeLimitObj;
	[SerializeField]
	private Text m_LimitTimeText;
	[SerializeField]
	private Text m_unitText;
	/// <summary>
	/// These are master item ids compared with m_itemMasterData.id in the first Init overload: the
	/// first two select the stamina-recovery path and the three ticket ids select the gacha-ticket
	/// path. Because the fields are serialized, inspector values override these defaults.
	/// </summary>
	[SerializeField]
	private int m_OneArcanaNumber = 1001;
	[SerializeField]
	private int m_AllArcanaNumber = 1004;
	[SerializeField]
	private int m_GachaTicketNumber = 3001;
	[SerializeField]
	private int m_GachaTicketGold = 3002;
	[SerializeField]
	private int m_GachaTicketLegendary = 3003;
	// Other
	private UserItemData m_itemData;
	/// <summary>
	/// Resolved from m_itemData.item_id, and null when the master lookup misses.
	/// </summary>
	private ItemMasterData m_itemMasterData;
	private int m_count;
	/// <summary>
	/// Amount spent per action, exposed through consumption: 1 for item rows, and the parsed
	/// stamina_recovery_cost constant for stone rows.
	/// </summary>
	private int m_consumption;
	/// <summary>
	/// Starts as ArcanaRecovery, the enum's default value, until an Init overload assigns it.
	/// </summary>
	private ItemList m_itemKind;
	/// <summary>
	/// Only the pass overload assigns this, and UpdateView reads it only for GachaPass rows.
	/// </summary>
	private GachaMonthlyPassData m_gachaPasData;

	/// <summary>
	/// Gets or sets the item data.
	/// </summary>
	/// <value>The item data.</value>
	public UserItemData itemData { get { return this.m_itemData; } set { this.m_itemData = value; } }

	public ItemMasterData itemMasterData { get { return m_itemMasterData; } }

	/// <summary>
	/// Gets or sets the count.
	/// </summary>
	/// <value>The count.</value>
	public int count 
	{ 
		get 
		{ 
			return m_count; 
		} 
		// Every write refreshes the quantity label and, when a caption text is wired, picks the
		// caption: count = 0 gives 購 入 and count = 3 gives 使 用.
		set
		{
			m_count = value;
			m_quantityText.text = m_count.ToString();
            
			if(m_buttonText != null) 
			{
				if(m_count <= 0) 
				{
					m_buttonText.text = "購 入";
				} 
				else 
				{
					m_buttonText.text = "使 用";
				}
			}
		} 
	}
    
	/// <summary>
	/// Gets the consumption.
	/// </summary>
	/// <value>The consumption.</value>
	public int consumption { get { return m_consumption; } }
    
	/// <summary>
	/// Gets the type of the item.
	/// </summary>
	/// <value>The type of the item.</value>
	public ItemList itemKind { get { return m_itemKind; } }

	/// <summary>
	/// 使用できるアイテム
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="useCallBack">Use call back.</param>
	public void Init( Scramble.Game.Master.UserItemData data, Action<Scramble.Game.Master.UserItemData, ItemMasterData> useCallBack )
	{
		// Entry point for the possessions dialog. When the id has no master record, m_itemData is
		// reset to null and the method returns before touching any label, so callers can test
		// itemData == null to spot an unusable row.
		m_itemData = data;
		m_consumption = 1;

		var pool = ServerDataPool.Instance;
        
		// リスト内のマスタデータを再検索
		var itemMasterDatas = pool.GetList( ServerDataPool.eDataType.ItemMasterData ) as MultiDataList;
		m_itemMasterData = itemMasterDatas.Search( m_itemData.item_id.ToString() ) as ItemMasterData;
		if( m_itemMasterData == null )
		{
			// arcana_0 1001 arcana_all 1004
			m_itemData = null;
			return;
		}
        
		// 画面
		m_nameText.text = m_itemMasterData.name;
		m_descriptionText.text = m_itemMasterData.description;
		// The count setter sets the caption here, and the ticket branch below must run after it
		// because it overwrites that caption.
		count = m_itemData.quantity;

		// For stamina recovery items, the use button is enabled only while stamina is below its
		// maximum, so 40 of 50 enables it and 50 of 50 disables it. This branch leaves m_itemKind
		// unchanged.
		if( m_itemMasterData.id == m_OneArcanaNumber || m_itemMasterData.id == m_AllArcanaNumber )
		{
			var maxStamina = pool.GetList( ServerDataPool.eDataType.UserData ).GetAtIdx( 0 ) as UserData;
			bool isButtonOn = maxStamina.stamina < maxStamina.stamina_max;
			m_useButtonSwitch.SwitchButton( isButtonOn );
			m_useButtonSwitch.SetOnListener( () => useCallBack.Invoke( m_itemData, m_itemMasterData ) );
		}
		else if(m_itemMasterData.id == m_GachaTicketNumber || m_itemMasterData.id == m_GachaTicketGold || m_itemMasterData.id == m_GachaTicketLegendary) 
		{
			// Ticket rows always send the player to the gacha ticket page, whatever quantity is
			// held.
			m_itemKind = ItemList.GachaTicket;
			m_useButtonSwitch.SetOnListener( () => GotoGacha(true));
			m_buttonText.text = "ガチャへ";
			m_unitText.text = "枚";
		} 
		else
		{
			// Any other item gets no button, and its unit label switches to the sheet counter only
			// when the master name contains the ticket word.
			m_itemKind = ItemList.ArcanaRecovery;
			m_useButtonSwitch.gameObject.SetActive( false );
			if(m_itemMasterData.name.IndexOf("チケット") != -1) 
			{
				m_unitText.text = "枚";
			}
		}
        
		m_itemIcon.SetupIconWithItemId( m_itemMasterData.id );
		// The icon's own quantity is hidden because m_quantityText already shows it.
		m_itemIcon.QuantityRender = false;
		m_itemIcon.ButtonPushSummary = false;
	}

	/// <summary>
	/// 使用確認に表示するアイテム
	/// </summary>
	/// <param name="data">Data.</param>
	public void Init( Scramble.Game.Master.UserItemData data )
	{
		// Display-only variant for the use-confirmation dialog, with no button wiring. When the
		// master record is missing, the labels stay as they were but m_itemData still holds the
		// data.
		m_itemData = data;
		m_itemKind = ItemList.ArcanaRecovery;
		m_consumption = 1;

		var pool = ServerDataPool.Instance;
		// リスト内のマスタデータを再検索
		var itemMasterDatas = pool.GetList( ServerDataPool.eDataType.ItemMasterData ) as MultiDataList;
		m_itemMasterData = itemMasterDatas.Search( m_itemData.item_id.ToString() ) as ItemMasterData;
		if( m_itemMasterData != null )
		{
			// 画面
			m_nameText.text = m_itemMasterData.name;
			m_descriptionText.text = m_itemMasterData.description;
			count = m_itemData.quantity;

			m_itemIcon.SetupIconWithItemId( m_itemMasterData.id );
			m_itemIcon.QuantityRender = false;
			m_itemIcon.ButtonPushSummary = false;
		}
	}
    
	/// <summary>
	/// アイテム交換所に置かれているアイテム
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="useCallBack">Use call back.</param>
	/// <param name="isButtonOn">If set to <c>true</c> is button on.</param>
	public void Init( Scramble.Game.Master.UserItemData data, Action<MenuItemNode> useCallBack, bool isButtonOn )
	{
		// Exchange-shop row whose callback receives this node, so the caller can read itemData,
		// count and consumption from it.
		m_itemData = data;

		var pool = ServerDataPool.Instance;
		// リスト内のマスタデータを再検索
		var itemMasterDatas = pool.GetList( ServerDataPool.eDataType.ItemMasterData ) as MultiDataList;
		m_itemMasterData = itemMasterDatas.Search( m_itemData.item_id.ToString() ) as ItemMasterData;
		if( m_itemMasterData != null )
		{
			// 画面
			m_nameText.text = m_itemMasterData.name;
			m_descriptionText.text = m_itemMasterData.description;

			m_itemIcon.SetupIconWithItemId( m_itemMasterData.id );
			m_itemIcon.ButtonPushSummary = false;
		}
        
		m_itemKind = ItemList.ArcanaRecovery;
		// アルカナ回復
		m_consumption = 1;

		// A null item shows a quantity of 0, which also selects the purchase caption.
		if( m_itemData != null )
		{
			count = m_itemData.quantity;
		}
		else
		{
			count = 0;
		}

		var maxStamina = pool.GetList( ServerDataPool.eDataType.UserData ).GetAtIdx( 0 ) as UserData;
        // The caller's isButtonOn is overridden to off when stamina already equals its maximum.
        if(maxStamina.stamina == maxStamina.stamina_max) 
        {
            isButtonOn = false;
        }
        
		m_useButtonSwitch.SwitchButton( isButtonOn );
		m_useButtonSwitch.SetOnListener( () => useCallBack.Invoke( this ) );
		m_itemIcon.QuantityRender = false;
	}
    
	/// <summary>
	/// 皇石で回復するボタン
	/// </summary>
	/// <param name="useCallBack">Use call back.</param>
	public void Init( Action<MenuItemNode> useCallBack )
	{
		// Stone recovery row with a button. The count comes from the user's stone balance and the
		// cost from the stamina_recovery_cost constant.
		m_itemKind = ItemList.Stone;

		var pool = ServerDataPool.Instance;
        
		var userData = pool.GetList( ServerDataPool.eDataType.UserData ).GetAtIdx( 0 ) as UserData;
		// m_count is written directly, bypassing the setter, so the caption changes only when the
		// balance is short: a balance of 3 with a cost of 5 shows the purchase caption, while a
		// balance of 10 keeps the prefab's caption.
		m_count = userData.vermillion_stone;
        
        ConstantMasterData consumptionData = null;
        consumptionData = pool.GetList( ServerDataPool.eDataType.ConstantMasterData ).Search( "stamina_recovery_cost" ) as ConstantMasterData;
		// int.Parse throws if the constant's value is not an integer.
		m_consumption = int.Parse( consumptionData.value );
		m_quantityText.text = m_count.ToString();
		if(m_count < m_consumption) 
		{
			m_buttonText.text = "購 入";
		}

		// The name is built from the cost, so a cost of 5 gives 皇石5個, and the description reuses
		// that name.
		m_nameText.text = "皇石" + m_consumption + "個";
		m_descriptionText.text = m_nameText.text + "でアルカナを全回復する";
		m_useButtonSwitch.SetOnListener( () => useCallBack.Invoke( this ) );
		m_itemIcon.SetupIconStone(m_count);
		m_itemIcon.QuantityRender = false;
	}

	/// <summary>
	/// 皇石のリスト
	/// </summary>
	public void Init()
	{
		// Stone row without a button, used by the confirmation dialog, which goes through the
		// count setter.
		m_itemKind = ItemList.Stone;

		var pool = ServerDataPool.Instance;
        
		var userData = pool.GetList( ServerDataPool.eDataType.UserData ).GetAtIdx( 0 ) as UserData;
		count = userData.vermillion_stone;
        
        ConstantMasterData consumptionData = null;
		consumptionData = pool.GetList( ServerDataPool.eDataType.ConstantMasterData ).Search( "stamina_recovery_cost" ) as ConstantMasterData;
		m_consumption = int.Parse( consumptionData.value );

        m_nameText.text = "皇石" + m_consumption + "個";
		m_descriptionText.text = m_nameText.text + "でアルカナを全回復する";
		m_itemIcon.SetupIconStone(count);
		m_itemIcon.QuantityRender = false;
	}

	public enum ItemList
	{
		ArcanaRecovery,
		Stone,
		QuestSkip,
		GachaTicket,
		GachaPass,
	}

	public void Init(Scramble.Game.Master.GachaMonthlyPassData data)
	{
		// Pass row: the description embeds ramain_count, and a separate pass sprite loaded by
		// asset path replaces the item icon. The possession count is hidden and the time-limit
		// area is shown for UpdateView to fill.
		m_itemKind = ItemList.GachaPass;
		m_gachaPasData = data;
		m_nameText.text = "ガチャパスポート";
		m_descriptionText.text = "1日に1回ガチャを引けます。\nあと"+data.ramain_count+"回引くことが可能です。";
		
		m_useButtonSwitch.SetOnListener(() => GotoGacha(false));
		m_buttonText.text = "ガチャへ";
		m_itemIcon.gameObject.SetActive(false);
		m_gachaPassIcon.gameObject.SetActive(true);
		m_gachaPassIcon.sprite = Norberex.BaseSystem.AB.AssetManager.Instance.GetAsset( "singleassets/icon_item_card_0006", typeof( Sprite ) ) as Sprite;
		m_PossessionCountObj.SetActive(false);
		m_TimeLimitObj.SetActive(true);
	}

	public void Init( int rarity, Scramble.Game.Master.UserSingleAbilityMaterials userMaterialsData )
	{
		// Material row selected by rarity, with no action button.
		SingleAbilityMaterialsMasterData result = SingleAbilityMaterialsMasterData.GetMaster(rarity);
		var pool = ServerDataPool.Instance;
		// 画面
		m_nameText.text = result.name;
		m_descriptionText.text = result.description;
		count = userMaterialsData.quantity;

		m_useButtonSwitch.gameObject.SetActive( false );

        m_itemIcon.SetupIconOrb(rarity);
		m_itemIcon.QuantityRender = false;
		m_itemIcon.ButtonPushSummary = false;
	}

	public void Init( int lordId, Scramble.Game.Master.UserLordMaterialsData userLordMaterialsData )
	{
		// Lord material row found by lord id, with no action button, whose unit label is set to
		// the book counter.
		LordPowerUpMaterialsMasterData result = LordPowerUpMaterialsMasterData.GetMasterWithLordID(lordId);
		var pool = ServerDataPool.Instance;
		// 画面
		m_nameText.text = result.name;
		m_descriptionText.text = result.description;
		count = userLordMaterialsData.quantity;

		m_useButtonSwitch.gameObject.SetActive( false );

		m_itemIcon.SetupIconLordPowerUp(lordId);
		m_itemIcon.QuantityRender = false;
		m_itemIcon.ButtonPushSummary = false;
		m_unitText.text = "冊";
	}

	public override void UpdateView (object viewData = null)
	{
		// Only pass rows react. The time left until pass_expire_date, a Unix time, is measured
		// against local time and shown with less detail as it shrinks: 1 day 2 h 30 min shows all
		// three parts, 0 days 2 h shows hours and minutes, and 0 h 5 min shows minutes only. After
		// expiry the parts turn non-positive and the text reads 0 minutes.
		if(m_itemKind == ItemList.GachaPass) 
		{
			DateTime date = Scramble.Lib.Util.UnixTime.FromUnixTime(m_gachaPasData.pass_expire_date);
			DateTime today = System.DateTime.Now;
			int days = date.Subtract(today).Days;
			int hours = date.Subtract(today).Hours;
			int minutes = date.Subtract(today).Minutes;
			int seconds = date.Subtract(today).Seconds;
			m_LimitTimeText.text = days + "日" + hours + "時間" + minutes + "分";
			if(days <= 0)
			{
				m_LimitTimeText.text = "残り時間 : " + hours + "時間" + minutes + "分";
				if(hours <= 0)
				{
					m_LimitTimeText.text = "残り時間 : " + minutes + "分";
					if(seconds <= 0)
					{
						m_LimitTimeText.text = "残り時間 : 0分";
					}
				}
			}
		}
	}

	private void GotoGacha(bool isTicket)
	{
		// Passes the gacha scene a shortcut key through scene data: "ticket" for ticket rows and
		// "premium" for the pass.
		string shortCutTarget = string.Empty;
		if(isTicket) 
		{
			shortCutTarget = "ticket";
		}
		else 
		{
			shortCutTarget = "premium";
		}

		Dictionary<string, object> sceneData = new Dictionary<string, object>();
		sceneData.Add("shortCutTarget", shortCutTarget);
		Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Gacha", sceneData);
	}
}
