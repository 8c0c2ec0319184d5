/*
 * Plays the slide-and-fade used when tips pages change. StartAnim picks one of four inspector
 * settings by kind and drives the alpha and position tweens with the same duration. IsAnimation
 * stays true until the alpha tween reports finishing, and callers poll it each frame.
 */
using System;
using UnityEngine;

public class MenuParts_TipsPageChangeAnim : MonoBehaviour
{
	[Serializable]
	private class AnimSetting
	{
		[SerializeField]
		public float m_duration;
		[SerializeField]
		public float m_fromAlpha;
		[SerializeField]
		public float m_toAlpha;
		[SerializeField]
		public Vector3 m_fromPos;
		[SerializeField]
		public Vector3 m_toPos;
	}

	public enum AnimKind
	{
		InFromLeft,
		InFromRight,
		OutToLeft,
		OutToRight,
		AnimNone,
	}

	[SerializeField]
	private YTweenCanvasGroupAlpha m_animAlpha;

	[SerializeField]
	private YTweenPosition m_animPos;

	[SerializeField]
	private AnimSetting m_inFromLeft;

	[SerializeField]
	private AnimSetting m_inFromRight;

	[SerializeField]
	private AnimSetting m_outToLeft;

	[SerializeField]
	private AnimSetting m_outToRight;

	private bool m_addedListner;
	private bool m_isAnimation;

	public void StartAnim(AnimKind kind)
	{
		AnimSetting setting = null;

		// AnimNone matches no case, so nothing starts and IsAnimation keeps its previous value.
		switch (kind)
		{
		case AnimKind.InFromLeft:
			setting = m_inFromLeft;
			break;
		case AnimKind.InFromRight:
			setting = m_inFromRight;
			break;
		case AnimKind.OutToLeft:
			setting = m_outToLeft;
			break;
		case AnimKind.OutToRight:
			setting = m_outToRight;
			break;
		}

		if (setting != null)
		{
			m_isAnimation = true;

			m_animAlpha.From = setting.m_fromAlpha;
			m_animAlpha.To = setting.m_toAlpha;
			m_animAlpha.duration = setting.m_duration;

			m_animPos.From = setting.m_fromPos;
			m_animPos.To = setting.m_toPos;
			m_animPos.duration = setting.m_duration;

			// The finish listener is added only once. Completion is tracked through the alpha
			// tween alone, and both tweens get the same duration.
			if (!m_addedListner)
			{
				m_animAlpha.FinishEvent.AddListener(
					() =>
					{
						m_isAnimation = false;
					}
				);

				m_addedListner = true;
			}

			m_animAlpha.enabled = true;
			m_animAlpha.StopTween();
			m_animAlpha.ResetTween();

			m_animPos.enabled = true;
			m_animPos.StopTween();
			m_animPos.ResetTween();
		}
	}

	public bool IsAnimation()
	{
		return m_isAnimation;
	}
}
