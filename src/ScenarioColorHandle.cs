/*
 * Tweens either the Light's color or a graphic object's ScriptColor from its current value to a
 * target over time along ColorAnimationCurve, then runs an optional callback. A zero time sets the
 * color at once.
 */
using UnityEngine;
using System.Collections;

using Utage;

public class ScenarioColorHandle : MonoBehaviour 
{
	public delegate void CallbackFunction();

	[SerializeField] SceneRoot_ScenarioUtage scenarioUtage;

	[SerializeField] Light m_light;

	CallbackFunction m_callback;

	void Awake()
	{
		// Falls back to a Light on the same GameObject when none is assigned in the Inspector.
		if(!m_light)
		{
			m_light = GetComponent<Light>();
		}
	}

	/// <summary>
	/// キャラクターの反射を変化させる
	/// </summary>
	/// <param name="toColor">To color.</param>
	/// <param name="time">Time.</param>
	/// <param name="callback">Callback.</param>
	public void SetUpCharacter(Color toColor, float time, CallbackFunction callback = null)
	{
		if( 0 == time )
		{
			m_light.color = toColor;
			if( null != callback )
			{
				callback();
			}
			return;
		}

		// The start color is read now, so the tween begins from whatever color the Light has at
		// this call.
		StartCoroutine(PlayIE( m_light.color, toColor, time, (color) => {m_light.color = color;}, callback));
	}

	/// <summary>
	/// 背景色の変化
	/// </summary>
	/// <param name="targetObject">Target object.</param>
	/// <param name="toColor">To color.</param>
	/// <param name="time">Time.</param>
	/// <param name="callback">Callback.</param>
	public void SetUpBg(AdvGraphicObject targetObject, Color toColor, float time, CallbackFunction callback = null)
	{
		if( 0 == time )
		{
			targetObject.EffectColor.ScriptColor = toColor;
			if ( null != callback )
			{
				callback();
			}
			return;
		}

		System.Action<Color> action = (color) => {
			targetObject.EffectColor.ScriptColor = color;
		};
		StartCoroutine(PlayIE(targetObject.EffectColor.ScriptColor, toColor, time, action, callback));
	}

	IEnumerator PlayIE(Color _fromColor, Color toColor, float time, System.Action<Color> colorAction, CallbackFunction callback = null)
	{
		float currentTime = 0f;
		float currentValue = 0f;

		var fromColor = _fromColor;

		var marginColor = toColor - fromColor;

		m_callback = callback;
		while(currentValue <= 1f)
		{
			currentTime += Time.deltaTime;
			currentValue = currentTime / time;

			float fadeValue = scenarioUtage.ColorAnimationCurve.Evaluate(currentValue);

			// Each channel, alpha included, moves by the curve value times the difference. From
			// black to white with a curve value of 0.5, the result is mid grey.
			var currentColor = fromColor + marginColor * fadeValue;

			colorAction(currentColor);
			yield return null;
		}

		if( null != callback )
		{
			callback();
		}
		yield break;
	}
}
