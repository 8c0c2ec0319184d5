/*
 * Initializes the shared AssetManager, then activates m_target so its scripts start afterwards.
 */
using UnityEngine;

using Norberex.BaseSystem.AB;

// アセットの初期化
public class InitDebugAssetManager : MonoBehaviour
{
	[SerializeField] GameObject m_target;

	void Start()
	{
		AssetManager.Instance.Init();
		m_target.SetActive(true);
	}	
}
