/*
 * Base for a scene's root component, driven by SceneChanger through the explicitly implemented
 * friend interface, so its lifecycle calls are reachable only through that interface. SceneChanger
 * sets the path, initializes with arguments, reports child changes and obtains the termination
 * coroutine. Subclasses supply OnInit and OnTerm and may override the rest.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Norberex.BaseSystem.Scene {
	[System.Serializable]
	public abstract class AbstractSceneRoot : MonoBehaviour, SceneChanger.IAbstractSceneRootFriend {
		public string ScenePath {
			get {
				return m_scenePath;
			}
		}

		public AbstractSceneRoot Child {
			get {
				return m_child;
			}
		}

		/// <summary>
		/// Set by the default OnChangeChild; an override that skips the base call leaves Child
		/// unchanged.
		/// </summary>
		protected AbstractSceneRoot m_child;
		private string m_scenePath;

		protected abstract void OnInit();
		protected abstract System.Collections.IEnumerator OnTerm();

		protected virtual void OnChangeChild(string changePath, AbstractSceneRoot child) {
			m_child = child;
		}

		protected virtual void OnSetArg(Dictionary<string, object> arg) {
		}
		
		/// <summary>
		/// Arguments are applied before OnInit, so initialization can read them.
		/// </summary>
		void SceneChanger.IAbstractSceneRootFriend.OnInitFriend(Dictionary<string, object> arg) {
			OnSetArg(arg);
			OnInit();
		}

		/// <summary>
		/// Shows the now-loading menu if it exists and is inactive, then returns OnTerm's
		/// enumerator without running it; the caller must iterate it.
		/// </summary>
		System.Collections.IEnumerator SceneChanger.IAbstractSceneRootFriend.OnTermFriend() {
			var instance = Menu_NowLoading.Instance;
			if (null != instance && !GameObjectExtensions.GetActive(instance.gameObject)) {
				instance.Setup_NowLoading();
			}
			return OnTerm();
		}

		void SceneChanger.IAbstractSceneRootFriend.OnChangeChildFriend(string changePath, AbstractSceneRoot child) {
			OnChangeChild(changePath, child);
		}

		void SceneChanger.IAbstractSceneRootFriend.SetScenePathFriend(string path) {
			m_scenePath = path;
		}

		/// <summary>
		/// By default, reports the back click as not handled.
		/// </summary>
		protected virtual bool OnClickBack() {
			return false;
		}
	}
}
