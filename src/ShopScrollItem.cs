/*
 * Base class for shop menu entries. It holds inspector-wired objects for the new badge, sale
 * marker, sale time and message, and caches its RectTransform. The sale marker and new badge are
 * linked: setting isNew true hides the sale marker while on sale, and setting it false brings the
 * marker back. The subclasses here hook up their detail buttons in their own OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

using CommonLib.UI.UGUILibrary;

[RequireComponent(typeof(RectTransform))]
public class ShopScrollItem : MonoBehaviour
{
	public string SaleTimeLimit
	{
		set
		{
			this.m_saleLimitText.text = value;
		}
	}

	public bool IsSale
	{
		get
		{
			return this.m_isSale;
		}
		set
		{
			this.m_isSale = value;
			this.m_saleObj.SetActive(this.m_isSale);
		}
	}

	public bool isNew
	{
		set
		{
			this.m_newObj.SetActive(value);
			if (value && this.m_isSale)
			{
				this.m_saleObj.SetActive(false);
			}
			if (!value && this.m_isSale)
			{
				this.m_saleObj.SetActive(true);
			}
		}
	}

	public RectTransform rectTransform
	{
		get
		{
			// Looked up on first access. RequireComponent ensures the component exists for
			// GetComponent to find.
			if (this._rectTransform == null)
			{
				this._rectTransform = base.GetComponent<RectTransform>();
			}
			return this._rectTransform;
		}
	}

	private void OnEnable()
	{
	}

	[SerializeField]
	protected Button m_detailButton;

	[SerializeField]
	protected GameObject m_newObj;

	[SerializeField]
	protected GameObject m_saleObj;

	[SerializeField]
	protected GameObject m_saleTimeObj;

	[SerializeField]
	protected Text m_saleLimitText;

	[SerializeField]
	protected Text m_messageText;

	[SerializeField]
	protected bool m_isSale;

	protected bool m_isNew;

	protected int m_stoneCount;

	public RectTransform _rectTransform;
}
