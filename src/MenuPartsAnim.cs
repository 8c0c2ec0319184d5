/*
 * Wraps either this object's YTween components or its Animator, picked once in Awake by m_type,
 * behind Play and Stop. Awake ends with Stop, so everything starts disabled and runs only after
 * Play.
 */
using UnityEngine;

public class MenuPartsAnim : MonoBehaviour {
	public enum eType {
		Tween,
		Animation,
	}

	[SerializeField] eType m_type;

	Animator m_anim;
	YTween[] m_tweens;
	void Awake () {
		switch (m_type) {
			case eType.Tween:
				m_tweens = GetComponents<YTween> ();
				break;
			case eType.Animation:
				m_anim = GetComponent<Animator> ();
				break;
		}

		Stop ();
	}


	public void Play( string animName = null )  {

		if (m_tweens != null) {
			foreach (var tween in m_tweens) {
				tween.enabled = true;
				// Each tween is re-enabled and restarted from its beginning, so repeated Play
				// calls replay rather than resume.
				tween.ResetTween ();
			}
		}

		if (m_anim != null) {
			m_anim.enabled = true;
			m_anim.Play (animName);
		}
	}

	public void Stop() {

		if (m_tweens != null) {
			foreach (var tween in m_tweens) {
				tween.enabled = false;
			}
		}

		if (m_anim != null) {
			m_anim.enabled = false;
		}
	}
}
