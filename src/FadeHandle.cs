/*
 * Fades an Image's alpha along a curve from SceneRoot_ScenarioUtage, then calls an exit callback.
 * SetUp picks the fade-in or fade-out curve and starts PlayIE.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FadeHandle : MonoBehaviour
{
	public delegate void CallbackFunction ();

	CallbackFunction m_exitFunction;
	[SerializeField] Image m_fadeImage;
	[SerializeField] SceneRoot_ScenarioUtage m_sceneRoot;

	float m_time;
	bool  m_fadeType;
	bool m_isFadeStart;

	// in : false
	// out: true
	public void SetUp( bool isFadeType, float time, Color color, CallbackFunction exitFunc)
	{
		m_fadeType = isFadeType;

		if(m_fadeType)
		{
			// out	
			m_fadeImage.color = color;
			m_curve = m_sceneRoot.FadeoutCurve;
			
			if( !gameObject.activeInHierarchy)
			{
				gameObject.SetActive(true);
			}

		}
		else
		{
			// in
			m_fadeImage.color = color;
			m_curve = m_sceneRoot.FadeinCurve;
		}

		// アニメーションタイミング
		m_time = time;
		m_exitFunction = exitFunc;

		// A zero duration runs the callback at once and leaves the Image with the given color's
		// alpha.
		if(time == 0f)
		{
			if( m_exitFunction != null)
			{
				m_exitFunction();
			}

			return;
 		}

		StartCoroutine(PlayIE());
	}

	AnimationCurve m_curve;

	IEnumerator PlayIE()
	{
		float currentTime = 0f;
		float currentValue = 0f;

		while(currentValue <= 1f)
		{
			currentTime += Time.deltaTime;
			// Progress is elapsed time over duration, and the loop ends only after progress passes
			// 1. With 0.5 s and 0.1 s frames, the curve is evaluated at 0.2 through about 1.2.
			currentValue = currentTime / m_time;	

			float fadeValue = m_curve.Evaluate(currentValue);
			Color color = m_fadeImage.color;
			color.a =  fadeValue;
			m_fadeImage.color = color;

			yield return null;
		}

		if( m_exitFunction != null)
			m_exitFunction();

		yield break;
	}
}
