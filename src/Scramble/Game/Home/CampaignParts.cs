/*
 * One campaign banner. Setup turns on each tag whose target appears in the data's target list,
 * turns off the rest, and shows the description. The posX setter moves the banner horizontally
 * with y held at 0, which CampaignHeader uses to slide banners.
 */
namespace Scramble.Game.Home
{
	using UnityEngine;
	using UnityEngine.UI;
	using Scramble.Game.Master;
	using System.Linq;

	public class CampaignParts : MonoBehaviour
	{
		[SerializeField]
		private CampaignTarget[] m_targetList;
		[SerializeField]
		private Text m_descriptionText;
		[SerializeField]
		private RectTransform m_rectTransform;

		public float posX
		{
			set
			{
				m_rectTransform.anchoredPosition = new Vector2( value, 0f );
			}
		}

		[System.Serializable]
		private class CampaignTarget
		{
			[SerializeField]
			public CampaignData.eCampaignTarget target;
			[SerializeField]
			public GameObject tagObject;
		}

		public void Setup( CampaignData data )
		{
			gameObject.SetActive(true);
			foreach( var target in m_targetList )
			{
				// Tags not in the target list are switched off explicitly, so no tag keeps its
				// prefab state.
				bool isActive = data.campaign_target_enum_list.Contains( target.target );
				target.tagObject.SetActive( isActive );
			}

			m_descriptionText.text = data.description;
		}
	}
}
