/*
 * Drives the title screen's cache-clear confirmation. The clear button opens a detail window with
 * execute and cancel buttons. Execute flags the request and switches to the "CacheClear" scene,
 * while cancel or the back key closes the window. Open and Close, inherited from the home-menu
 * child, route into the same open and cancel paths. The title scene reads isCacheClear in its
 * OnTerm to decide whether to stop the title music.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Common;
using Scramble.Game.Sound;

public class Menu_CacheClear : Menu_HomeMenu_Child {
	[SerializeField] private Button m_cacheClearButton = null;
	[SerializeField] private Button m_executeButton = null;
	[SerializeField] private Button m_cancelButton = null;
	[SerializeField] private ObjectBackEventOption m_backKey = null;
	[SerializeField] private GameObject m_detailWindow = null;
	[SerializeField] private GameObject m_detailText = null;
	/// <summary>
	/// Set only by Execute and never reset here, so it stays true for this object's life once the
	/// scene change has been requested.
	/// </summary>
	private bool m_isCacheClear = false;

	public bool isCacheClear{ get{return this.m_isCacheClear;} }

	private void Awake(){
		if (m_cacheClearButton != null) {
			m_cacheClearButton.onClick.AddListener (this.OpenDetail);
		}
		if (m_executeButton != null) {
			m_executeButton.onClick.AddListener (this.Execute);
		}
		if (m_cancelButton != null) {
			m_cancelButton.onClick.AddListener (this.Cancel);
		}
	}

	public void OpenDetail(){
		// Each OpenDetail adds one more Cancel listener to the back key. Cancel removes them with
		// RemoveAllListeners, which also drops any other listener on that key.
		m_backKey.onTapBack.AddListener (this.Cancel);
		// Moves the back key to the popup layer while the window is open; Cancel returns it to
		// "Default".
		m_backKey.SetPriority ("UIPopup", 0);
		OpenDetailWindow ();
	}

	private void Execute(){
		// Set before the scene change starts, so the flag is already true whenever the title
		// scene's OnTerm reads it.
		m_isCacheClear = true;
		Norberex.BaseSystem.Scene.SceneChanger.Instance.Change ("CacheClear");
	}

	private void Cancel(){
		m_backKey.onTapBack.RemoveAllListeners ();
		m_backKey.SetPriority ("Default", 0);

		CloseWindow ();
	}
	private void CloseWindow(){
		if (m_detailWindow != null) {
			m_detailWindow.SetActive (false);
		}
	}

	private void OpenDetailWindow(){
		if (m_detailWindow != null) {
			m_detailWindow.SetActive (true);
		}
		if (m_executeButton != null) {
			m_executeButton.gameObject.SetActive (true);
		}
		if (m_cancelButton != null) {
			m_cancelButton.gameObject.SetActive (true);
		}
		if (m_detailText != null) {
			m_detailText.SetActive (true);
		}
	}

	/// <summary>
	/// Shows the window with the execute button, cancel button and detail text hidden, the reverse
	/// of OpenDetailWindow for those three.
	/// </summary>
	private void OpenExecutedWindow(){
		if (m_detailWindow != null) {
			m_detailWindow.SetActive (true);
		}
		if (m_executeButton != null) {
			m_executeButton.gameObject.SetActive (false);
		}
		if (m_cancelButton != null) {
			m_cancelButton.gameObject.SetActive (false);
		}
		if (m_detailText != null) {
			m_detailText.SetActive (false);
		}
	}

	public override IEnumerator Setup() {
		yield return base.Setup ();
	}
	
	public override IEnumerator Open() {
		OpenDetail ();
		
		yield return base.Open ();
	}

	public override IEnumerator Close() {
		Cancel ();
		
		yield return base.Close ();
	}
	
	public override bool IsActive() {
		return m_detailWindow.GetActive();
	}
}
