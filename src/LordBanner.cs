/*
 * Drives one lord entry in a lord list. Setup asks the user lord data whether the lord with the
 * given id is owned. It then shows or hides the lock cover, the power-up button and the level
 * labels to match, and registers the four optional callbacks on the picture and power-up switch
 * buttons. UpdateLordLevel can be called again later to refresh both labels, and SetSelectState
 * drives only the picture button.
 */
using UnityEngine;
using Scramble.Game.Common;
using Scramble.Game.Master;
using UnityEngine.UI;

public class LordBanner : MonoBehaviour
{
	[SerializeField]
	MenuParts_ButtonSwitch	m_PictButton;		//!<	ついてるときのやつ
	[SerializeField]
	MenuParts_ButtonSwitch	m_PowerUpButton;	//!<	ダサいときのやつ
	[SerializeField]
	Text					m_LevelOnText;		//!<	ボタンオンのレベルテキスト
	[SerializeField]
	Text					m_LevelOffText;		//!<	ボタンオフのレベルテキスト
	[SerializeField]
	GameObject				m_LockObj;			//!<	未所持のやつ

	/**
	 * ボタン登録
	 * @note			ダサいのもついてる側扱い
	 */
	public void SetButtonListener( System.Action pictOn, System.Action pictOff = null, System.Action powOn = null, System.Action powOff = null)
	{
		// Each callback is wrapped in a null check, so callers may pass null for any of the four
		// and the button still gets a listener.
		this.m_PictButton.SetOnListener( () => { if( pictOn != null ) pictOn(); } );
		this.m_PictButton.SetOffListener( () => { if( pictOff != null ) pictOff(); } );
		
		this.m_PowerUpButton.SetOnListener( () => { if( powOn != null ) powOn(); } );
		this.m_PowerUpButton.SetOffListener( () => { if( powOff != null ) powOff(); } );
	}

	/**
	 * セットアップ
	 */
	public void Setup( int lordId, System.Action pictOn = null, System.Action pictOff = null, System.Action powOn = null, System.Action powOff = null)
	{
		// 所持してるか取得
		var userLordData = UserLordsData.GetData();
		LordSetData userLordMaster = userLordData.GetUserLoadData( lordId );
		
		// 所持してる.
		if( userLordMaster != null )
		{
			// Passes the id stored on the found record; UpdateLordLevel looks it up again and
			// leaves both labels unchanged if no record comes back.
			this.UpdateLordLevel( userLordMaster.lord_id );
			this.m_LockObj.SetActive( false );
			this.m_PowerUpButton.gameObject.SetActive( true );
			this.isRenderLordLevel(true);
		}
		// 所持してない.
		else
		{
			this.m_LockObj.SetActive( true );
			this.m_PowerUpButton.gameObject.SetActive( false );
			this.isRenderLordLevel(false);
		}
		
		// Listeners are registered in both branches, so a locked lord's picture button still fires
		// pictOn and pictOff.
		this.SetButtonListener( pictOn, pictOff, powOn, powOff );
	}

	/**
	 * ロードのレベルを更新.
	 * @param lordId ロードのID
	 */
	public void UpdateLordLevel( int lordId )
	{
		var userLordData = UserLordsData.GetData();
		LordSetData userLordMaster = userLordData.GetUserLoadData( lordId );
		
		if( userLordMaster != null )
		{
			this.m_LevelOnText.text		= userLordMaster.level.ToString();
			this.m_LevelOffText.text	= userLordMaster.level.ToString();
		}
	}
	
	/**
	 * LEVEL表記のレンダリング.
	 */
	public void isRenderLordLevel( bool isRender )
	{
		// Toggles the parents of the labels, so anything sitting under the same parent is shown or
		// hidden along with the text.
		m_LevelOnText.transform.parent.gameObject.SetActive( isRender );
		m_LevelOffText.transform.parent.gameObject.SetActive( isRender );
	}
	
	/**
	 * 選択されてるかを設定.
	 * @param isSelect trueだと選択されてるフラグ
	 */
	public void SetSelectState( bool isSelect )
	{
		this.m_PictButton.SwitchButton(isSelect);
	}

}
