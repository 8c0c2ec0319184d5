/*
 * Keeps one scene-wide loader reachable through Instance and builds lord models from a lord id.
 * The id is looked up in the master data, its prefab name is loaded from the asset manager under
 * the avater/ path, and a fresh copy is instantiated.
 */
using UnityEngine;
using Scramble.Game.Master;

public class LordModelLoader : MonoBehaviour
{
	private static LordModelLoader m_inst = null;

	public static LordModelLoader Instance {
		get { return m_inst; }
	}

	public GameObject GenerateLordModel(int lordId)
	{
		GameObject lordModel = null;
		LordMasterData lordMaster = LordMasterData.GetMaster (lordId);
		// Returns null for an unknown id; a missing asset also makes CreateLordModel return null.
		if (lordMaster == null) {
			return null;
		}
		string prefabName = lordMaster.prefab_name;
		lordModel = CreateLordModel (prefabName);
		return lordModel;
	}

	private GameObject CreateLordModel(string lordName)
	{
		GameObject prefab = Norberex.BaseSystem.AB.AssetManager.Instance.GetAsset ("avater/" + lordName, typeof(GameObject)) as GameObject;
		return (prefab != null) ? GameObject.Instantiate (prefab) : null;
	}
	
	private void Awake()
	{
		CheckInstance ();
	}

	private void OnDestroy()
	{
		if (m_inst == this) {
			m_inst = null;
		}
	}
	
	/// <summary>
	/// The first instance to wake claims the slot; any later one is reported through SingletonError
	/// and is not registered.
	/// </summary>
	private bool CheckInstance()
	{
		if (Instance == null) {
			m_inst = this;
			return true;
		}
		
		if (Instance == this) {
			return true;
		}
		
		SingletonError.MultipleError (this, true);
		return false;
	}
}
