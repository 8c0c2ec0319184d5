/*
 * Base component for device back-key handling. In Awake it computes a priority from its layer and
 * depth and registers itself with DeviceKeyListener, and in OnDestroy it unregisters. OnTapBackKey
 * invokes onTapBack and returns true only while isEnabled holds. Subclasses override isEnabled or
 * OnTapBackKey to add behaviour.
 */
using UnityEngine;
using Norberex.BaseSystem.Device;
using UnityEngine.Events;


namespace Scramble.Game.Common{
    /// <summary>
    /// BackEventListenerComponent
    /// BackEventをリスナーに送るイベントを管理するクラス
    /// Componentとして使うorをinherit用
    /// </summary>
	public class BackEventListenerComponent : MonoBehaviour
	{
		[SerializeField]
		private BackEventListenerLayerList m_list;
		[SerializeField]
		protected string m_layer;
		[SerializeField]
		protected int m_depth;

		public UnityEvent onTapBack = new UnityEvent();

		public string layer { get { return m_layer; } }
	
		public void SetLayer(string pLayer)
		{
			m_layer = pLayer;
		}

		public int depth { get { return m_depth; } }

		public void SetDepth(int pDepth)
		{
			m_depth = pDepth;
		}

		public int priority { get ; private set; }

        public void SetPriority(int pPriority)
        {
            this.priority = pPriority;
        }


		/// <summary>
		/// This is static, so setting it false disables back handling for every listener at once.
		/// </summary>
		public static bool isBackButtonEnabled = true;

		/// <summary>
		/// isEnabledの値を見て戻す処理を行うかどうか
		/// </summary>
		public virtual bool isEnabled
		{
			get
			{
				return cachedGameObject.activeInHierarchy && isBackButtonEnabled;
			}
		}

		private GameObject m_cachedGameObject;
		public GameObject cachedGameObject
		{
			get
			{
				if (m_cachedGameObject == null)
				{
					m_cachedGameObject = gameObject;
				}
				return m_cachedGameObject;
			}
		}

		protected virtual void Awake()
		{

			m_cachedGameObject = gameObject;	

			if (m_list == null)
			{
				m_list = Resources.Load<BackEventListenerLayerList>("BackEventListenerLayerList");
			}

			SetPriority(layer, depth);


			DeviceKeyListener.instance.AddEventComponent(this);
		}

		protected virtual void OnDestroy()
		{
			DeviceKeyListener.instance.RemoveEventComponent(this);
		}

		public virtual bool OnTapBackKey()
		{
			if (!this.isEnabled)
			{
				return false;
			}
			onTapBack.Invoke();
			return true;
		}

		public void SetPriority(string _layer, int _depth)
		{
			// An unknown layer gives -1, which is mapped to index 0, and m_layer is rewritten to
			// that first layer. Depth is clamped to ±999, so layers never overlap. For example,
			// index 1 with depth 999 gives 2999, and index 2 with depth 5 gives 4005.
			int layerIndex = Mathf.Max(0, m_list.GetIndex(_layer));
            
			m_layer = m_list.layers[layerIndex];
			m_depth = Mathf.Clamp(_depth, -999, 999);
			priority = layerIndex * 2000 + depth;
		}
	}
}
