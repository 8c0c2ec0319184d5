/*
 * Counts down a lifetime for a pooled effect object, then hands the object back to its pool
 * manager when the time runs out or the object is disabled. Counting starts only after
 * SetupAndStartCount receives a non-null pool manager; with null, nothing starts.
 */
using UnityEngine;
using UnityEngine.UI;
using PRIVAVO.Unity;
using Scramble.Lib.Util;

public class OnceEffect : MonoBehaviour 
{
	[SerializeField]
	private float m_lifeTime = 3.0f;

	private float m_lifeTimeCount;

	private ObjectPoolManager m_poolManager;

	private bool m_countup = false;

	//管理側が生成したプールの中に、このエフェクトをプレイしたゲームオブジェクトを
	//投げることでこのエフェクトが好きなタイミングで終了でき、
	//プールのオブジェクトが返却される
	public void SetupAndStartCount(ObjectPoolManager opm)
	{
		if (opm != null)
		{
			m_poolManager = opm;
			m_lifeTimeCount = m_lifeTime;
			m_countup = true;
		}
	}

	//このスクリプトだけでなく、コルーチンなどのタイマーも止める
	//再生objectをdestroyする
	public void DestroyObjectAndStopCount()
	{
		// The m_countup guard makes the release happen once. A later call, for example from
		// OnDisable after the timeout has already released the object, returns without releasing
		// again.
		if (m_countup) 
		{
			m_countup = false;
			m_lifeTimeCount = 0;

			m_poolManager.DestroyObject(this.gameObject);
		}
	}

	private void Update()
	{
		if (!m_countup)
		{
			return;
		}

		m_lifeTimeCount -= Time.deltaTime;

		//自身を終了する
		if( m_lifeTimeCount <= 0 ) 
		{
			DestroyObjectAndStopCount ();
		}
	}

	private void OnDisable()
	{
		DestroyObjectAndStopCount ();
	}
}
