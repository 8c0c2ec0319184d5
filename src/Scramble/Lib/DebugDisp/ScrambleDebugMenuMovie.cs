/*
 * Debug menu that plays a movie by typed path at a typed width and height through MovieAttacher;
 * the stop button hides the movie object again. Setup neither stores nor calls the callback.
 */
namespace Scramble.Lib.DebugDisp
{
	using Scramble.Lib.CRIWrapper;
	using Scramble.Lib.File;
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	public class ScrambleDebugMenuMovie : ScrambleDebugMenuBase
	{
		[SerializeField]
		private InputField		m_widthInputField;

		[SerializeField]
		private InputField		m_heightInputField;

		[SerializeField]
		private InputField		m_moviePathInputField;

		[SerializeField]
		private Button			m_playBtn;

		[SerializeField]
		private GameObject		m_movieObj;

		[SerializeField]
		private MovieAttacher	m_movieAttacher;

		[SerializeField]
		private Button			m_stopBtn;

		public override void Setup(Action callback)
		{
			m_playBtn.onClick.AddListener(PlayMovie);
			m_stopBtn.onClick.AddListener(StopMovie);
		}

		public override void ResetMenu()
		{
			m_movieObj.SetActive(false);
			m_widthInputField.text = string.Empty;
			m_heightInputField.text = string.Empty;
			m_moviePathInputField.text = string.Empty;
		}

		private void PlayMovie()
		{
			// The size read here is replaced at once; only the parsed width and height are
			// applied. float.Parse throws on an empty field, so nothing plays then.
			Vector2	size = m_movieAttacher.gameObject.GetComponent<RectTransform>().sizeDelta;
			size = new Vector2(float.Parse(m_widthInputField.text), float.Parse(m_heightInputField.text));
			m_movieAttacher.gameObject.GetComponent<RectTransform>().sizeDelta = size;

			m_movieObj.SetActive(true);
			// The typed path goes through ResourceFile.GetFilePath before it is handed to the
			// attacher.
			m_movieAttacher.PlayMovie(ResourceFile.GetFilePath(m_moviePathInputField.text), true, null);
		}

		private void StopMovie()
		{
			m_movieObj.SetActive(false);
		}
	}
}
