/*
 * Shows one labelled parameter row: a title, a value with its unit, an optional signed gain toward
 * a target level, and an info icon that reports clicks through a callback. SetParameter fills the
 * row from a parameter record, and CopyParameter clones another row's stored strings and info.
 * Both draw through SetText and then SetInfo. SetText calls Init, which resets the backgrounds,
 * hides the icon and clears the callback, so SetInfo and the callback assignment must come after
 * SetText. OnPushInfoButton passes this row to whatever callback is stored when the button is
 * clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuParts_ServantParameterNode:MonoBehaviour {
	//! @brief ルート
	[SerializeField] GameObject	m_RootObject = null;
	//! @brief テキスト・タイトル
	[SerializeField] Text m_TitleText = null;
	//! @brief テキスト・パラメータ
	[SerializeField] Text m_ParamText = null;
	//! @brief テキスト・加算パラメータ
	[SerializeField] Text m_AddParamText = null;
	//! @brief インフォボタン
	[SerializeField] Button m_InfoButton = null;
	//! @brief インフォアイコン
	[SerializeField] Image m_InfoIcon = null;

	//! @brief 背景デフォルト
	[SerializeField] GameObject m_BackGroundDefaultObj = null;
	//! @brief 背景召し使い
	[SerializeField] GameObject m_BackGroundServantObj = null;
	//! @brief 背景魔術
	[SerializeField] GameObject m_BackGroundMagicObj = null;
	//! @brief 背景パワーアップ
	[SerializeField] GameObject m_BackGroundPowerUpObj = null;

	//! @brief タイトル
	[HideInInspector] public string m_Title;
	//! @brief  パラメータ
	[HideInInspector] public string m_Param;
	//! @brief 単位
	[HideInInspector] public string m_Measure;
	//! @brief 加算パラメータ
	[HideInInspector] public string m_AddParam;
	//! @brief 情報タイトル
	[HideInInspector] public string m_InfoTitle;
	//! @brief インフォテーブルID
	[HideInInspector] public int m_InfoDetailId;

	//! @brief インフォ押下コールバック
	[HideInInspector]
	public Action<MenuParts_ServantParameterNode> m_onPushInfo;

	//! @brief パラメーターのノードアンカーIndex
	[HideInInspector]
	public int m_NodeAnchorIndex = 0;

	/// <summary>
	/// Set, together with TargetLevel and PowerUpMode, only when SetParameter fills a visible row;
	/// a hidden row keeps the values from its previous fill.
	/// </summary>
	public int ViewLevel { get; private set; }

	public int TargetLevel { get; private set; }

	public bool PowerUpMode { get; private set; }

	/*
	================================================
	Public Function
	================================================
	*/

	public void Start()
	{
		// The listener is added once, here, and reads m_onPushInfo at click time, so later changes
		// to the callback take effect without rewiring.
		if( m_InfoButton != null )
		{
			m_InfoButton.onClick.AddListener( OnPushInfoButton );
		}
	}

	//! @brief 初期化
	void Init()
	{
		m_BackGroundDefaultObj.SetActive( true );
		m_BackGroundServantObj.SetActive( false );
		m_BackGroundMagicObj.SetActive( false );
		// The power-up background is optional in the prefab, unlike the other three backgrounds.
		if( m_BackGroundPowerUpObj != null )
		{
			m_BackGroundPowerUpObj.SetActive( false );
		}
		m_InfoIcon.gameObject.SetActive( false );
		m_onPushInfo = null;
	}

	public void CopyParameter( MenuParts_ServantParameterNode baseNode )
	{
		m_Title			= baseNode.m_Title;
		m_Param			= baseNode.m_Param;
		m_Measure		= baseNode.m_Measure;
		m_AddParam		= baseNode.m_AddParam;
		SetText( baseNode.m_Title, baseNode.m_Param, baseNode.m_Measure, baseNode.m_AddParam );
		// Info is restored only when the source row has a detail id; plate 1 selects the servant
		// background.
		if( baseNode.m_InfoDetailId != 0 )
		{
			SetInfo( baseNode.m_InfoTitle, baseNode.m_InfoDetailId, 1 );
		}

		// m_AddParam was just copied from the source row, so a source showing a gain also gets the
		// power-up background here.
		if( m_AddParam != string.Empty
		&&	m_BackGroundPowerUpObj != null )
		{
			m_BackGroundPowerUpObj.SetActive( true );
		}
		// Assigned last because SetText, through Init, has already cleared the callback.
		m_onPushInfo = baseNode.m_onPushInfo;
	}

	/// <summary>
	/// The target is always the next level, e.g. level 10 is compared with level 11.
	/// </summary>
	public void SetParameter( int index, Scramble.Game.Master.UnitCardParameterData data, int level, bool powerUp, Action<MenuParts_ServantParameterNode> pushCB )
	{
		//! @note アシストレベルを考えずに良い	UP-208
		SetParameter( index, data, level, (level + 1), powerUp, pushCB );
	}

	public void SetParameter( int index, Scramble.Game.Master.UnitCardParameterData data, int level, int targetLevel, bool powerUp, Action<MenuParts_ServantParameterNode> pushCB )
	{
		Init();

		m_NodeAnchorIndex = index;

		// A title of "0" marks an unused record: the whole row is hidden and the stored levels are
		// left unchanged.
		if( data.title != "0" )
		{
			m_RootObject.SetActive( true );
			m_Title = data.title;
			//! @note UserAssistDataのレベルを参照していたのを修正した	UP-208
			m_Param = data.GetParameter( level, 25 );
			m_Measure = data.notation;
			m_AddParam = string.Empty;
			// Without power-up, the gain stays empty, so neither the gain text nor the power-up
			// background is shown.
			if( powerUp == true )
			{
				m_AddParam = this.CalcAddParam( data, level, targetLevel );
			}
			this.SetText( m_Title, m_Param, m_Measure, m_AddParam );
			if( data.info_detail_table_id != 0 )
			{
				this.SetInfo( data.info_title, data.info_detail_table_id, 1 );
				// The callback is kept only for rows with info; otherwise it stays null from Init,
				// and clicks do nothing.
				m_onPushInfo = pushCB;
			}

			//! 加算があったら
			if( m_AddParam != string.Empty
			&&	m_BackGroundPowerUpObj != null )
			{
				m_BackGroundPowerUpObj.SetActive( true );
			}

			this.ViewLevel = level;
			this.TargetLevel = targetLevel;
			this.PowerUpMode = powerUp;
		}
		else
		{
			m_RootObject.SetActive( false );
		}
	}

	/*
	================================================
	Private Function
	================================================
	*/

	//! @brief テキスト・セット
	void SetText( string title, string param, string measure = "", string add = "" )
	{
		// Every call resets the backgrounds, the icon and the callback before drawing.
		Init();

			// An empty or null title hides the whole row instead of drawing blank text.
			if( string.IsNullOrEmpty( title ) == false )
		{
			m_RootObject.SetActive( true );
			m_TitleText.text = title;
			m_ParamText.text = param + measure;
			// The unit is appended to both the value and the gain, e.g. "120" with "%" gives
			// "120%" and " + 5%".
			m_AddParamText.gameObject.SetActive( !string.IsNullOrEmpty( add ) );
			if( string.IsNullOrEmpty( add ) == false )
			{
				m_AddParamText.text = add + measure;
			}
		}
		else
		{
			m_RootObject.SetActive( false );
		}
	}
	//! @brief インフォ・セット
	void SetInfo( string infoTitle, int infoDetailId, int plateNo )
	{
		m_InfoIcon.gameObject.SetActive( true );
		m_InfoTitle = infoTitle;
		m_InfoDetailId = infoDetailId;

		// plateNo turns on exactly one of the three backgrounds; any value outside 0 to 2 turns
		// all three off.
		m_BackGroundDefaultObj.SetActive	( ( plateNo == 0 ) );
		m_BackGroundServantObj.SetActive	( ( plateNo == 1 ) );
		m_BackGroundMagicObj.SetActive		( ( plateNo == 2 ) );
	}

	//! @brief 加算パラメータ算出
	string CalcAddParam( Scramble.Game.Master.UnitCardParameterData data, int level, int targetLevel )
	{
		string ret = string.Empty;

		int p2;
		int p1;
		float add;
		// Float values are rounded to hundredths before subtracting, e.g. a target of 1.5 gives
		// 150 and a level of 1.234 gives 123, so the gain is 0.27.
		if( data.is_float_calc == true )
		{
			p2 = Mathf.RoundToInt( data.GetParameterFloat( targetLevel, 25 ) * 100.0f );
			p1 = Mathf.RoundToInt( data.GetParameterFloat( level, 25 ) * 100.0f );
			add = ( p2 - p1 ) / 100.0f;
		} else
		{
			p2 = data.GetParameterInt( targetLevel, 25 );
			p1 = data.GetParameterInt( level, 25 );
			add = ( p2 - p1 );
		}

		// A zero difference returns an empty string, which callers treat as "no gain".
		if( add != 0.0f )
		{
			ret = " + ";
			if( add < 0.0f )
			{
				ret = " - ";
			}

			// The sign sits in the prefix, so only the magnitude is printed, e.g. -3 becomes " -
			// 3".
			ret += Mathf.Abs( add ).ToString();
		}

		return ret;
	}

	void OnPushInfoButton()
	{
		if( m_onPushInfo != null )
		{
			m_onPushInfo(this);
		}
	}
}
