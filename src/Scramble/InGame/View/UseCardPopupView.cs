/*
 * Pooled popup that shows the sprite and cost of a played card, in either the player or the enemy
 * layout. Setup must run on each reuse. It stores the pool manager, loads the sprite named from
 * the card id, shows only the root for the given side, and clears the destroyed flag. SelfDestroy
 * then returns the object to that pool once.
 */
using UnityEngine;
using UnityEngine.UI;
using PRIVAVO.Unity;
using Norberex.BaseSystem.AB;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using Scramble.Game.Master;
using Scramble.Lib.Util;

namespace Scramble.InGame.View
{
	public class UseCardPopupView : MonoBehaviour 
	{
		[SerializeField]
		private Image m_playerCardImage;
		[SerializeField]
		private Image m_enemyCardImage;
		[SerializeField]
		private GameObject m_playerCardRoot;
		[SerializeField]
		private GameObject m_enemyCardRoot;			
		[SerializeField]
		private Text m_playerCardCost;			
		[SerializeField]
		private Text m_enemyCardCost;
		
		private ObjectPoolManager m_objPool;
		private bool m_destroy = false;

		public void Setup( Board.Side side, CardMasterData master, ObjectPoolManager objPool )
		{
			m_objPool = objPool;

			int spriteId = master.id;
			// For example, id 7 gives "singleassets/card_7_s".
			string spriteName = "singleassets/card_" + spriteId + "_s";
			UnityEngine.Sprite sprite = AssetManager.Instance.GetAssetSprite(spriteName); 

			// Any side other than PLAYER_TEAM uses the enemy layout.
			if (side == Board.Side.PLAYER_TEAM)
			{
				m_playerCardImage.sprite = sprite;
				m_enemyCardRoot.SetActive( false );
				m_playerCardRoot.SetActive( true );
				m_playerCardCost.text = master.cost.ToString();
			}
			else
			{
				m_enemyCardImage.sprite = sprite;
				m_playerCardRoot.SetActive( false );
				m_enemyCardRoot.SetActive( true );
				m_enemyCardCost.text = master.cost.ToString();
			}

			m_destroy = false;
		}

		public void SelfDestroy()
		{
			// The guard stops a second return for the same use; Setup clears it again.
			if (!m_destroy)
			{
				m_objPool.DestroyObject( this.gameObject );
				m_destroy = true;
			}
		}
	}
}
