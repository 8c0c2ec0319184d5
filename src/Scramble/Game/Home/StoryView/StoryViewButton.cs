/*
 * Shows one story entry as a pooled list button. Entry fills the label and the new badge from a
 * StoryViewModel.Data and shows the object, and Close hides it. A click passes the stored data to
 * the callback given in Setup. Setup must run before the first click, because the callback is only
 * assigned there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Scramble.Game.Home.StoryView;

namespace Scramble.Game.Home.StoryView {
	/// <summary>
	/// ストーリビュー用のボタンにアタッチします
	/// </summary>
	public class StoryViewButton : MonoBehaviour {

		public GameObject cachedGameObject{

			get{
				if (m_cachedGameObject == null) {
					m_cachedGameObject = gameObject;
				}

				return m_cachedGameObject;
			}
		}
		public Transform cachedTransform{

			get{
				if (m_cachedTransform == null) {
					m_cachedTransform = transform;
				}

				return m_cachedTransform;
			}
		}

		public int id{
			get { return data.id; }
		}

		public StoryViewModel.Data data{
			get;
			private set;
		}

		[SerializeField]
		private Button		m_button	= null;
		[SerializeField]
		private Text		m_text		= null;
		[SerializeField]
		private GameObject	m_new		= null;

		private UnityAction<StoryViewModel.Data> onClick;
		private bool	m_isSetup	= false;

		private GameObject		m_cachedGameObject;
		private Transform		m_cachedTransform;

		void Awake(){
			m_cachedGameObject	= gameObject;
			m_cachedTransform	= transform;
		}

		void Start() {
		
		}

		/// <summary>
		/// Runs once per instance. Later calls, including those made after the button is reused
		/// from the pool, keep the first callback and add no second listener.
		/// </summary>
		public void Setup(UnityAction<StoryViewModel.Data> action){
			if (m_isSetup) {
				return;
			}

			onClick = action;

			m_button.onClick.AddListener(OnClick);
			m_isSetup = true;
		}

		public void Entry(StoryViewModel.Data data){
			m_text.text		= data.title;
			m_new.SetActive (data.isNew);
			this.data		= data;

			cachedGameObject.SetActive (true);
		}

		public void Close(){
			cachedGameObject.SetActive (false);
		}

		private void OnClick(){

			onClick.Invoke (data);
		}
	}
}
