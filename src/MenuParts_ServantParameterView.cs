/*
 * Lays out a card's parameter rows and lets the player toggle between the card's own level and a
 * fixed reference level. SetParameter looks up every parameter record for a detail id, fills one
 * node per record, and wires each node's info button to the shared popup. The detail id, the
 * levels and the power-up flag are stored only on a default-view call, so OnPushSwitchParameter
 * can rebuild either view from them. The two switch button objects mirror which view is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuParts_ServantParameterView:MonoBehaviour {
	[SerializeField] Text m_NowLevelText = null;
	[SerializeField] Text m_MaxLevelText = null;
	//! @brief 召し使いパラメーターノードClass
	[SerializeField] MenuParts_ServantParameterNode[] m_ParameterNodes = null;
	//! @brief インフォパネル
	[SerializeField] MenuParts_InfoStatusPopup m_InfoStatusPopup;

	//! @brief パラメーター切替ボタン
	[SerializeField]
	GameObject					m_ParameterChangeButtonOn	= null;
	[SerializeField]
	GameObject					m_ParameterChangeButtonOff	= null;

	/// <summary>
	/// True while the card's own level is shown and false while the fixed reference level is shown.
	/// </summary>
	bool m_isParamDefault;
	//! @brief 表示しているカードデータ
	Scramble.Game.Master.CardMasterData	m_ViewCardData			= null;
	//! @brief 表示しているパラメーター
	int							m_ViewDetailId			= 0;
	//! @brief 表示しているレベル
	int							m_ViewLevel				= 0;
	//! @brief 次に変化するレベル
	int							m_ViewTargetLevel			= 0;
	//! @brief パワーアップ状態か
	bool						m_isPowerUp				= false;


	/*
	================================================
	Function
	================================================
	*/

	//! @brief 初期化
	void Init()
	{
		// Hides every node first, so nodes left over from a longer earlier list do not stay
		// visible.
		for( int i = 0; i < m_ParameterNodes.Length; ++i )
		{
			m_ParameterNodes[i].gameObject.SetActive(false);
		}
	}
	public void SetParameter( Scramble.Game.Master.UserCardData userData, bool powerUp = false )
	{
		this.SetParameter( userData.GetCardMaster(), userData.level, powerUp );
	}

	public void SetParameter( Scramble.Game.Master.CardMasterData cardMaster, int level, bool powerUp = false )
	{
		// Stored only by this overload; OnPushSwitchParameter reads the card's type and rarity
		// from it, so a call through this overload must come before any switch.
		m_ViewCardData = cardMaster;

		//! @note アシストはパワーアップ下に来ないので、エンハンスレベルのことを考えて良い	UP-208
		this.SetParameter( cardMaster.unit_detail_table_id, level, (level + 1), powerUp );
	}
	public void SetParameter( int detailId, int level, int targetLevel, bool powerUp, bool isDefault = true )
	{
		Init();

		// A non-default call leaves the stored values untouched, so switching back restores the
		// card's real level.
		if(isDefault)
		{
			m_ViewDetailId		= detailId;
			m_ViewLevel			= level;
			m_ViewTargetLevel	= targetLevel;
			m_isPowerUp			= powerUp;
		}

		m_isParamDefault	= isDefault;

		//! @note 表示しているスイッチ状態を、引数のデータに反映
		if( m_ParameterChangeButtonOn != null )	{ m_ParameterChangeButtonOn.SetActive( m_isParamDefault ); }
		if( m_ParameterChangeButtonOff != null )	{ m_ParameterChangeButtonOff.SetActive( !m_isParamDefault ); }

		// Each returned record fills the node at the same index, so the prefab needs at least as
		// many nodes as a detail id has records.
		var arrayMaster = Scramble.Lib.Api.ServerDataPool.Instance.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.UnitCardParameterData).SearchAll("unit_detail_table_id", detailId) as Scramble.Game.Master.UnitCardParameterData[];
		var arrayMasterCount = arrayMaster.Length;
		for( int i = 0; i < arrayMasterCount; ++i )
		{
			// The anchor index cycles 0, 1, 2, e.g. the fifth record gets 1.
			m_ParameterNodes[i].gameObject.SetActive(true);
			//! @note UserAssistDataのレベルを参照していたのを修正した	UP-208
			
			m_ParameterNodes[i].SetParameter( (i%3), arrayMaster[i], level, targetLevel, powerUp, OnPushInfoButtonCallBack );
		}

		// Shows whichever level was passed in, so the fixed-level view shows the fixed level.
		if( m_NowLevelText != null )
		{
			m_NowLevelText.text = level.ToString();
		}
	}
	
	
	/*
	================================================
	Event
	================================================
	*/

	void OnPushInfoButtonCallBack( MenuParts_ServantParameterNode node )
	{
		m_InfoStatusPopup.Open( node, false, 0 );
	}

	public void OnPushSwitchParameter()
	{
		bool isDefault = !m_isParamDefault;

		int level			= m_ViewLevel;
		int targetLevel		= m_ViewTargetLevel;
		bool powerUp		= m_isPowerUp;

		//! @note 初期値ボタンが押下された時
		if( isDefault == false )
		{

			// Non-lord cards take a fixed level by rarity and keep the stored target; a rarity not
			// handled by the switch keeps the stored level.
			if( m_ViewCardData.card_type_enum != Scramble.Game.Master.CardMasterData.eCardType.LORD_SPELL )
			{
				//! @note カードのレア度に応じて、最大レベルを分岐
				switch( m_ViewCardData.rarity_enum )
				{
				case ( Scramble.Game.Master.CardMasterData.eRarity.NORMAL ):
					{
						level = Scramble.Game.Master.ConstantMasterData.GetInt( "battle_fixed_rare1_card_level" );
					}
					break;
				case ( Scramble.Game.Master.CardMasterData.eRarity.RARE ):
					{
						level = Scramble.Game.Master.ConstantMasterData.GetInt( "battle_fixed_rare2_card_level" );
					}
					break;
				case ( Scramble.Game.Master.CardMasterData.eRarity.SUPERRARE ):
					{
						level = Scramble.Game.Master.ConstantMasterData.GetInt( "battle_fixed_rare3_card_level" );
					}
					break;
				case ( Scramble.Game.Master.CardMasterData.eRarity.ULTIMATERARE ):
					{
						level = Scramble.Game.Master.ConstantMasterData.GetInt( "battle_fixed_rare4_card_level" );
					}
					break;
				}
			}
			else
			{
				// Level and target are set to the same value, so CalcAddParam finds no difference
				// and a lord spell shows no gain.
				level = Scramble.Game.Master.ConstantMasterData.GetInt( "battle_fixed_lord_level" );
				targetLevel = Scramble.Game.Master.ConstantMasterData.GetInt( "battle_fixed_lord_level" );
			}
		}

		// !m_isParamDefault equals isDefault here; switching back to the default view passes the
		// stored values unchanged.
		SetParameter( m_ViewDetailId, level, targetLevel, powerUp, !m_isParamDefault );
	}
}
