/*
 * Reuses prefab instances through one ObjectPool per prefab name, created on first use under the
 * default parent. While the static Enable is false, instantiation and destruction fall back to
 * plain Instantiate and Destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Scramble.Lib.Util;

public class ScenarioObjectPoolManager 
{

	static bool  Enable = true;

#region delegate

#endregion

#region inspector

#endregion

#region property

	Transform m_defaultParent;
	List<ObjectPool<Transform>> m_pools = new List<ObjectPool<Transform>>();
#endregion

#region event
	public void SetupDefaultObjectRoot( Transform parent )
	{
		m_defaultParent = parent;
	}

	public ObjectPool<Transform> RegistryPrefab(GameObject prefab, int num)
	{
		if( !Enable )
		{
			return null;
		}

		ObjectPool<Transform> pool = SearchPool( prefab );
		if( null == pool )
		{
			ObjectPool<Transform> _pool = new ObjectPool<Transform>(num, prefab, m_defaultParent);
			m_pools.Add(_pool);
			pool = _pool;
		}
		else
		{
			// An existing pool for this name is grown by Reserve rather than replaced.
			pool.Reserve( num );
		}

		return pool;
	}

	ObjectPool<Transform> SearchPool(GameObject prefab)
	{
		if(prefab == null)
		{
			return null;
		}
			
		foreach( ObjectPool<Transform> item in m_pools )
		{
			// prefab名だけみてる
			if( prefab.name == item.prefab.name)
			{
				return item;
			}
		}
			
		return null;
	}

	public GameObject InstantiatePrefab(GameObject prefab)
	{
		return InstantiatePrefab( prefab, null);
	}

	public GameObject InstantiatePrefab(GameObject prefab, Transform parent)
	{
		if( !Enable )
		{
			GameObject instanceALTERNATIVE = GameObject.Instantiate(prefab, parent) as GameObject;
			instanceALTERNATIVE.transform.localPosition = Vector3.zero;
			instanceALTERNATIVE.transform.localScale = Vector3.one;
			instanceALTERNATIVE.transform.localRotation = Quaternion.identity;

			return instanceALTERNATIVE;
		}

		// プールされているか探す
		ObjectPool<Transform> pool = SearchPool( prefab );

		// 登録されてなければプール作る
		if( null == pool )
		{
			pool = RegistryPrefab( prefab, 1 );
		}

		// インスタンス化する
		GameObject instance = pool.Create().gameObject;
		// Renaming to the prefab's name, instead of Unity's clone name, is what lets DestroyObject
		// find this pool later by name.
		instance.name = prefab.name;

		if( parent )
		{
			instance.transform.SetParent( parent );
		}


		// Transforms are reset after parenting so the instance sits at its parent's origin. With
		// no parent given, it is not re-parented here.
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		instance.transform.localRotation = Quaternion.identity;

		return instance;
	}

	public void DestroyObject(GameObject target)
	{
		if( !Enable )
		{
			GameObject.Destroy( target );
			return;
		}
		bool destroyed = false;

		ObjectPool<Transform> pool = SearchPool( target );
		// An object whose name matches no pool, or that the pool does not take back, is destroyed
		// outright.
		if(null != pool && pool.Remove( target.transform ) )
		{
			destroyed = true;
		}

		if( !destroyed )
		{
			GameObject.Destroy( target );
		}
	}

	public void DestroyObjectAll()
	{
		// Iterates a copy of the list. Pools are released but stay registered, so later calls
		// reuse them.
		ObjectPool<Transform>[] pools = m_pools.ToArray();

		foreach( ObjectPool<Transform> pool in pools )
		{
			pool.Release();
		}
	}
#endregion

#region private method

#endregion
}
