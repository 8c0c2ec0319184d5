/*
 * Shows a battle player's name, level and title. The title plate is created through an
 * InstanceObject, and its component is received in OnInstanceTitle.
 */
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game;
using Scramble.Game.Common;
using Scramble.Game.Master;

namespace Scramble.Game.Battle.VS
{
	public class PlayerNamePlate : MonoBehaviour
	{
		[SerializeField] private ScrambleImage m_rank;
		[SerializeField] private Text m_name;
		[SerializeField] private Text m_level;
		[SerializeField] private InstanceObject m_instanceTitlePlate;

		private UserTitlePlate m_title;

		private GameObject 	m_cachedGameObject;
		private Transform 	m_cachedTransform;

		public GameObject cachedGameObject
		{
			get
			{
				if (m_cachedGameObject == null) m_cachedGameObject = this.gameObject;
				return m_cachedGameObject;
			}
		}

		public Transform cachedTransform
		{
			get
			{
				if (m_cachedTransform == null) m_cachedTransform = transform;
				return m_cachedTransform;
			}
		}

		private void Awake()
		{
			this.m_cachedGameObject = this.gameObject;
			this.m_cachedTransform = this.transform;
		}

		private void Start()
		{

		}

		/// <summary>
		/// Receives the instantiated title plate; m_title must be set before Setup reaches
		/// SetTitle.
		/// </summary>
		public void OnInstanceTitle(GameObject go)
		{
			m_title = go.GetComponent<UserTitlePlate>();
		}

		public void Setup(BattleUserData data)
		{
			m_name.text = data.name;
			m_level.text = data.level.ToString();

			// The title plate is instantiated before the title is set, because SetTitle is called
			// on the component that OnInstanceTitle stores.
			m_instanceTitlePlate.Instantiate();
			m_title.SetTitle(data.titleType);
		}
	}
}
