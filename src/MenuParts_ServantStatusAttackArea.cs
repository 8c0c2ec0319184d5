/*
 * Shows a card's attack range by cloning a template object, passing the unit's range id to the
 * clone's range view manager, and choosing an ATK or MGC background. Setup destroys any earlier
 * clone before making a new one, and OnDisable destroys it too, so at most one clone exists at a
 * time.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuParts_ServantStatusAttackArea : MonoBehaviour
{	
	//! @brief 攻撃範囲アタッチオブジェクト
	[SerializeField]
	private GameObject	m_AttackAreaManager	= null;
	//! @brief ATK範囲背景（AEDカードに対してのみHIT）
	[SerializeField]
	public GameObject	m_ATKRangeImage	= null;
	//! @brief MGC範囲背景（魔法カードに対してのみHIT）
	[SerializeField]
	public GameObject	m_MGCRangeImage	= null;
	//! @brief 生成したオブジェクト
	private GameObject	m_objCreateArea	= null;

	private void OnDisable()
	{
		if( m_objCreateArea != null )
		{
			Destroy( m_objCreateArea );
		}
		
		// Marks this object inactive even when a parent's deactivation caused the disable, so it
		// stays hidden until Setup runs again.
		gameObject.SetActive( false );
	}
	
	
	////////////////////////////
	//!	@brief	セット処理
	public void Setup( Scramble.Game.Master.CardMasterData masterData )
	{
		//! @note 初期化
		m_ATKRangeImage.SetActive( true );
		m_MGCRangeImage.SetActive( false );
		
		// Only MAGIC cards are checked; every other type keeps the ATK background.
		Scramble.Game.Master.CardMasterData.eCardType cardType = masterData.card_type_enum;
		switch( cardType )
		{
		//! @note 魔法カードの場合、どちらを表示するか見る
		case Scramble.Game.Master.CardMasterData.eCardType.MAGIC:
			{
				int category = masterData.GetRoleTextMaster().category;
				// A magic card whose category is not ATTACK switches to the MGC background.
				if( category != (int)Scramble.Game.Master.CardMasterData.eSpellCategory.ATTACK )
				{
					m_MGCRangeImage.SetActive( true );
					m_ATKRangeImage.SetActive( false );
				}
			}
			break;
		}
		
		Scramble.Game.Master.UnitMasterData unitData = masterData.GetUnitMaster();
		
		//! @note 生成
		if( m_objCreateArea != null )
		{
			Destroy( m_objCreateArea );
		}
		m_objCreateArea = Instantiate( m_AttackAreaManager );
		// Placed under the template's parent; false keeps the clone's local transform instead of
		// its world position.
		m_objCreateArea.transform.SetParent( m_AttackAreaManager.transform.parent, false );
		m_objCreateArea.SetActive( true );
		m_objCreateArea.GetComponent< Scramble.InGame.View.AttackRangeViewManager >().SetAttackRangeServantStatus( unitData.attack_range_id );
		// Activated only after the clone is set up.
		gameObject.SetActive( true );
	}
}
