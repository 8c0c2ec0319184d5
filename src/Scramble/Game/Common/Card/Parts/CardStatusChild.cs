/*
 * Holds one label-and-value row of a card's status list. Setup writes both texts and hides the row
 * when the value is null or empty. The cached GameObject and Transform are filled in Awake, and
 * the properties also fill them on first use if read before Awake runs.
 */
namespace Scramble.Game.Common.Card.Parts
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// ステータス子.
	/// </summary>
	public class CardStatusChild : MonoBehaviour
	{
		[SerializeField]
		private			Text		m_categoly;
		[SerializeField]
		private			Text		m_value;
		private			GameObject	m_cachedGameObject;
		private			Transform	m_cachedTransform;

		public GameObject cachedGameObject { get { if( m_cachedGameObject == null ) { m_cachedGameObject	= this.gameObject;	} return m_cachedGameObject; } }
		public Transform cachedTransform { get { if( m_cachedTransform == null ) { m_cachedTransform	= this.transform;	} return m_cachedTransform; } }

		private void Awake()
		{
			m_cachedGameObject			= this.gameObject;
			m_cachedTransform			= this.transform;
		}

		private void Start()
		{
		}

		public void Setup( string name, string value )
		{
			cachedGameObject.SetActive( !string.IsNullOrEmpty( value ) );
			m_categoly.text		= name;
			m_value.text		= value;
		}
	}
}
