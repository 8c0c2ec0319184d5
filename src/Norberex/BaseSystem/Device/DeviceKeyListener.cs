/*
 * Passes the Escape key, which Android reports for the back button, to registered listener
 * components in descending priority order, stopping at the first whose OnTapBackKey returns true.
 * Whichever instance ran Awake last becomes the static instance.
 */
using System.Collections.Generic;
using System.Linq;
using Norberex.BaseSystem;
using Scramble.Game.Common;
using Scramble.Lib.WebView;
using UnityEngine;

namespace Norberex.BaseSystem.Device
{
	public class DeviceKeyListener : MonoBehaviour
	{
		

		public delegate void Callback();

		static DeviceKeyListener m_isntance;

		private List<BackEventListenerComponent> components = new List<BackEventListenerComponent>();

		private Callback m_onClickReturn;


		public static DeviceKeyListener instance {
			get { return m_isntance; }
		}

		public Callback onClickReturn {
			set { m_onClickReturn = value; }
		}

		private void Awake()
		{
			m_isntance = this;
		}

		private void Update()
		{
			// Back presses are ignored while the primary mouse button or a touch is held.
			if(Input.GetMouseButton(0))
				return;
			
			if (Input.GetKeyDown(KeyCode.Escape)) {
				CheckComponent();
			}
		}

		private void CheckComponent()
		{
			// OrderByDescending is stable, so components with equal priority keep their
			// registration order.
			components = components.OrderByDescending(item => item.priority).ToList();

			if (Scramble.Lib.WebView.WebViewManager.m_canReceiveBackkeyInput) {
				foreach (var i in components) {
					if (i.OnTapBackKey()) {
						break;
					}
				}
			}
		}

		public void AddEventComponent(BackEventListenerComponent component)
		{
			components.Add(component);
		}

		public void RemoveEventComponent(BackEventListenerComponent component)
		{
			components.Remove(component);
		}
	}
}
