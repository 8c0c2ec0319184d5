/*
 * Polls the device's internet reachability and shows either the good or the bad object.
 */
using UnityEngine;

public class SignalState : MonoBehaviour
{
	[SerializeField]
	private GameObject m_good;
	[SerializeField]
	private GameObject m_bad;

	private float m_interval = 0f;

	[SerializeField]
	private float m_checkIntervalSecIfGood = 5f;
	[SerializeField]
	private float m_checkIntervalSecIfBad = 1f;

	private bool m_isGood = true;

	void Start ()
	{
		UpdateState ();
		UpdateDisp ();
	}

	void Update ()
	{
		if (NeedUpdate ()) {
			UpdateState ();
			UpdateDisp ();
		}
	}

	bool NeedUpdate ()
	{
		m_interval += Time.deltaTime;
		// Checks come at the slower good interval while online and the faster bad interval while
		// offline; with the defaults, an outage shows within about 5 seconds and recovery within
		// about 1.
		var checkInterval = m_isGood ? m_checkIntervalSecIfGood : m_checkIntervalSecIfBad;

		if (checkInterval <= m_interval) {
			m_interval = 0f;
			return true;
		}
		return false;
	}

	void UpdateState ()
	{
		switch (Application.internetReachability) {
		case NetworkReachability.NotReachable:
			m_isGood = false;
			break;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
		case NetworkReachability.ReachableViaLocalAreaNetwork:
		// Any reachable network, and any value not listed, counts as good.
		default:
			m_isGood = true;
			break;
		}
	}

	void UpdateDisp ()
	{
		if (null != m_good) {
			m_good.SetActive (m_isGood);
		}
		if (null != m_bad) {
			m_bad.SetActive (!m_isGood);
		}
	}
}
