/*
 * Holds one scenario object pool manager and exposes the component as a static Instance.
 */
using UnityEngine;

public class ScenarioManager : MonoBehaviour 
{
	private static ScenarioManager m_instance;

#region delegate
#endregion

#region inspector

#endregion

#region property
	ScenarioObjectPoolManager m_objectPoolManager = new ScenarioObjectPoolManager();
	public ScenarioObjectPoolManager ObjectPool
	{
		get
		{
			return m_objectPoolManager;
		}
	}

	public static ScenarioManager Instance
	{
		get
		{
			return m_instance;
		}
	}
#endregion

#region event
	void Awake()
	{
		// Instance stays null until an Awake runs, and the last ScenarioManager to wake replaces
		// any earlier one.
		m_instance = this;
	}
#endregion

#region private method
#endregion

}
