/*
 * Shows a lord-release panel for one lord id. Setup looks up the matching entry in the serialized
 * effect list, passes its voice name to the voice component, toggles that entry's object sets,
 * applies its sprite and eye-effect position, and then makes the panel visible. The close button
 * is wired once in Awake. It stops the "voice" sound group and hides the panel again, and callers
 * can poll the panel's active state to learn when it was dismissed.
 */
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Lib.Sound;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Result
{
	public class MenuParts_ResultLordRelease : MonoBehaviour
	{
		[SerializeField]
		private LordEffectData[] m_effectList;
		[SerializeField]
		private Image m_lordImage;
		[SerializeField]
		private Transform m_eyeEffectTr;

		[SerializeField]
		private Button m_closeBtn;

		[SerializeField]
		private MenuParts_ResultLordReleaseVoice m_voice;

		[Serializable]
		private class LordEffectData
		{
			[SerializeField]
			public string name;
			[SerializeField]
			public int id;
			[SerializeField]
			public string		voice;
			[SerializeField]
			public Sprite sprite;
			[SerializeField]
			public Vector3 eyeEffectPos;
			[SerializeField]
			public GameObject[] activeObjs;
			[SerializeField]
			public GameObject[] deactiveObjs;

		}

		public void Setup(int lordId)
		{
			// Only the first entry whose id matches is used, so a duplicate id later in the
			// inspector list never takes effect.
			LordEffectData targetData = m_effectList.FirstOrDefault(item => item.id == lordId);

			m_voice.lordVoice		= targetData.voice;

			SetActiveObjs(targetData.activeObjs, targetData.deactiveObjs);
			
			m_lordImage.sprite = targetData.sprite;
			m_eyeEffectTr.localPosition = targetData.eyeEffectPos;

			// Activation comes last, so the panel first appears with the new sprite, voice and
			// object states already applied.
			gameObject.SetActive(true);
		}

		/// <summary>
		/// The active set is switched on before the inactive set is switched off, so an object
		/// listed in both arrays ends up disabled.
		/// </summary>
		private void SetActiveObjs(GameObject[] activeObjs, GameObject[] deactiveObjs)
        {
			foreach (GameObject obj in activeObjs)
			{
				obj.SetActive(true);
			}	

			foreach(GameObject obj in deactiveObjs)
            {
				obj.SetActive(false);
            }
        }

		
		private void Awake()
		{
			// The listener is added once in Awake and is reused by every later Setup call.
			m_closeBtn.onClick.AddListener(() => {
				SoundSystem.instance.StopGroup("voice", true, 0.0f);
				gameObject.SetActive(false);
			});
		}
	}
}
