/*
 * Displays one material entry: an icon and an optional text colour looked up by category in the
 * settings asset, a rarity frame, a name and a count. The Setup overloads chain from a material
 * record, to a record with an explicit count, to plain text, so callers pass only as much as they
 * have.
 */
namespace Scramble.Game.Servant.UI
{
	using Scramble.Game.Master;
	using UnityEngine;
	using UnityEngine.UI;

	public class ExchangeParameterPlate : MonoBehaviour
	{
		[SerializeField]
		private ExchangeUGUISettings m_exchangeUGUISettings;

		[SerializeField]
		private ScrambleImage m_icon;

		[SerializeField]
		private ScrambleImage m_rarity;

		[SerializeField]
		private Text m_materialName;

		[SerializeField]
		private Text m_countText;

		/// <summary>
		/// When set, the material's unique name is shown instead of its category name.
		/// </summary>
		[SerializeField]
		private bool m_useTypeName;

		[SerializeField]
		private bool m_changeColor;

		private GameObject m_cachedGameObject;

		private Transform m_cachedTransform;

		public ExchangeUGUISettings.MaterialSpriteData spriteData { get; private set; }

		/// <summary>
		/// Optional composite format with {0} as the name; for example "{0} x" turns "Ore" into
		/// "Ore x". A null or empty format shows the name unchanged.
		/// </summary>
		public string format { get; set; }

		public ExchangeUGUISettings exchangeUGUISettings
		{
			get
			{
				return this.m_exchangeUGUISettings;
			}
		}

		public ScrambleImage icon
		{
			get
			{
				return this.m_icon;
			}
		}

		public ScrambleImage rarity
		{
			get
			{
				return this.m_rarity;
			}
		}

		public Text countText
		{
			get
			{
				return this.m_countText;
			}
		}

		/// <summary>
		/// Filled in Awake; the getter also fills it lazily if it is read before Awake.
		/// </summary>
		public GameObject cachedGameObject
		{
			get
			{
				if (this.m_cachedGameObject == null)
				{
					this.m_cachedGameObject = base.gameObject;
				}
				return this.m_cachedGameObject;
			}
		}

		public Transform cachedTransform
		{
			get
			{
				if (this.m_cachedTransform == null)
				{
					this.m_cachedTransform = base.transform;
				}
				return this.m_cachedTransform;
			}
		}

		private void Awake()
		{
			this.m_cachedGameObject = base.gameObject;
			this.m_cachedTransform = base.transform;
		}

		private void Start()
		{
		}

		public virtual void Setup(UserMaterialData material)
		{
			this.Setup(material, material.quantity);
		}

		public void Setup(UserMaterialData material, int count)
		{
			this.spriteData = this.m_exchangeUGUISettings.GetData(material.category);
			this.m_icon.sprite = this.spriteData.icon;
			this.m_rarity.sprite = this.m_exchangeUGUISettings.GetRarityData(material.rarity).icon;
			string materialName = this.m_useTypeName ? material.GetUniqueName() : material.GetCategolyName();
			// With m_changeColor off, the label keeps whatever colour it already has.
			this.m_materialName.color = (this.m_changeColor ? this.spriteData.textColor : this.m_materialName.color);
			this.Setup(materialName, count);
		}

		public void Setup(string materialName, int count)
		{
			this.m_materialName.text = (string.IsNullOrEmpty(this.format) ? materialName : string.Format(this.format, materialName));
			this.m_countText.text = count.ToString();
		}
	}
}
