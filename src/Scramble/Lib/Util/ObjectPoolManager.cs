/*
 * Keeps one Transform pool per prefab, found by comparing GameObject names, under an optional
 * shared parent. InstantiatePrefab takes an object from the matching pool, creating the pool on
 * first use, and resets the object's name and local transform. DestroyObject finds the pool again
 * from the instance's name. It returns the object to that pool, or destroys it when no active
 * pooled object matches. While the static Enable is false, every call falls back to plain
 * Instantiate and Destroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scramble.Lib.Util
{
	public class ObjectPoolManager
	{
		private static bool Enable = true;
			
		/// <summary>
		/// Parent given to each new pool, and so to every instance it allocates.
		/// </summary>
		private Transform m_defaultParent;
		private List<ObjectPool<Transform>> m_pools = new List<ObjectPool<Transform>>();
	
		// コンストラクタ
		public ObjectPoolManager()
		{
		}

		public void SetupDefaultObjectRoot(Transform parent)
		{
			m_defaultParent = parent;
		}

		// 登録
		public ObjectPool<Transform> RegistryPrefab(GameObject prefab, int num)
		{
			if (!Enable) {
				return null;
			}
			ObjectPool<Transform> pool = SearchPool(prefab);

			if (pool == null)
			{
				ObjectPool<Transform> concrete_pool = new ObjectPool<Transform>(num, prefab, m_defaultParent);
				m_pools.Add(concrete_pool);
				pool = concrete_pool;
			}
			else
			{
				// Registering a prefab that already has a pool adds num more instances to that
				// pool.
				pool.Reserve(num);
			}
			return pool;
		}

		// 検索
		private ObjectPool<Transform> SearchPool(GameObject prefab)
		{
			if(prefab == null)
			{
				return null;
			}
			// The first pool whose prefab has the same name wins, so two different prefabs with
			// equal names share one pool.
			foreach (ObjectPool<Transform> each in m_pools)
			{
				// ゲームオブジェクトの名前で照合する
				if( prefab.name == each.prefab.name)
				{
					return each;
				}
			}
			return null;
		}

		// 新規インスタンスを作成
		public GameObject InstantiatePrefab(GameObject prefab)
		{
			return InstantiatePrefab(prefab, null);
		}

		// 新規インスタンスを作成
		public GameObject InstantiatePrefab(GameObject prefab, Transform parent)
		{
			if (!Enable) {
				GameObject gameobject = GameObject.Instantiate (prefab, parent);
				gameobject.transform.localPosition = Vector3.zero;
				gameobject.transform.localScale = Vector3.one;
				gameobject.transform.localRotation = Quaternion.identity;
				return gameobject;
			}
			// そのプレハブをもっていル奴を探す
			ObjectPool<Transform> pool = SearchPool(prefab);
			
			// あたらしくそのpool管理を登録する
			if ( pool == null )
			{
				// A new pool starts with one instance, which the Create below uses at once.
				pool = RegistryPrefab(prefab, 1);
			}
			GameObject gameObject = pool.Create().gameObject;

			// Clone(名前を元に戻す) 
			gameObject.name = prefab.name;

			// 親をセット
			if(parent)
				gameObject.transform.SetParent(parent);
			// Local position, scale and rotation are reset after any reparenting, because a
			// recycled object keeps its old transform.
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localRotation = Quaternion.identity;

			return gameObject;
		}

		// ゲームオブジェクトをプールもしくは破棄
		public void DestroyObject(GameObject target)
		{
			if (!Enable) {
				GameObject.Destroy (target);
				return;
			}
			// プールオブジェクトかどうか
			bool success = false;
			
			// Looks the instance up by its own name. If that name was changed after
			// InstantiatePrefab, no pool matches and the object is destroyed instead.
			ObjectPool<Transform> each = SearchPool(target);
			if (each != null && each.Remove(target.transform))
			{
				success = true;
			}

			// 結局プールじゃなかったら破棄する
			if (!success)
			{
				GameObject.Destroy(target);
			}
		}

		/// <summary>
		/// 現在管理しているすべてのプールを開放
		/// </summary>
		public void ReleaseAllPool()
		{
			foreach (ObjectPool<Transform> each in m_pools)
			{
				each.Release();
			}
			// Emptied after releasing, so later calls create new pools.
			m_pools.Clear();
		}
	}
}
