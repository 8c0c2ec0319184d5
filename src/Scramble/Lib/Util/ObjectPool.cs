/*
 * Recycles Unity components of type Type through two lists: active objects handed out and inactive
 * ones waiting. Create takes the first inactive object, allocating one new instance when none is
 * left, then activates it. Remove, RemoveAt and Clear move objects back and deactivate them.
 * Release destroys every instance in both lists and sets both lists to null, and only construction
 * builds them again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scramble.Lib.Util
{
	public class ObjectPool<Type> where Type : Component
	{
		//
		// Public Method
		//

		// コンストラクタ
		public ObjectPool(int alloc_num) { Init(alloc_num, null, null); }
		/// <summary>
		/// With a null prefab, each instance is a new empty GameObject with Type added to it.
		/// </summary>
		public ObjectPool(int alloc_num, GameObject prefab, Transform parent = null) { Init(alloc_num, prefab, parent); }

		// 取得
		public List<Type>	NowArray    { get { return actives_; } } //配置オブジェクト配列
		public int		activeCount { get { return actives_.Count; } }
		public int		inactiveCount { get { return inactives_.Count; } }
		/// <summary>
		/// Indexes only the active list, in the order objects were handed out.
		/// </summary>
		public Type		this[int i] { get { return actives_[i]; } }
		public GameObject	prefab { get { return prefab_; } }

		// デストラクタ
		~ObjectPool() {}

		// アクティブオブジェクトを全て未配置に戻す
		public void Clear()
		{
			// Moves every active object by always taking index 0; the count is captured first
			// because actives_ shrinks on each pass. Objects are disabled here, as in Remove.
			for (int i = 0, count = actives_.Count; i < count; ++i)
			{
				Type obj = actives_[0];
				inactives_.Add(obj);
				actives_.RemoveAt(0);
				obj.gameObject.SetActive(false);
			}
		}

		// 生成
		public Type Create()
		{
			// プールを拡張
			if (inactives_.Count <= 0)
			{
				// Allocate adds exactly one instance, so the pool grows one object at a time on
				// demand.
				Allocate();
			}
			// Objects are taken from the front of the inactive list. Returned objects are appended
			// at the back.
			Type c = inactives_[0];
			inactives_.RemoveAt(0);
			actives_.Add(c);
			c.gameObject.SetActive(true);
			return c;
		}

		// 削除（取得したオブジェクトeachとTはUnityEngineObject同士なのでマッチングはTrue
		public bool Remove(Type obj)
		{
			// Returns false for an object that is not active, so an object already returned is
			// never added to inactives_ twice.
			if (actives_.Remove(obj))
			{
				inactives_.Add(obj);
				obj.gameObject.SetActive(false);
				return true;
			}
			return false;
		}

		public void RemoveAt(int index)
		{
			// An index at or past the active count is ignored.
			if(actives_.Count <= index) { return; }
			Type obj = actives_[index];
			inactives_.Add(obj);
			actives_.RemoveAt(index);
			obj.gameObject.SetActive(false);

		}
		// 開放（インスタンスを破棄）
		public void Release()
		{
			// アクティブから破棄
			if (actives_ != null)
			{
				for (int i = 0; i < actives_.Count; ++i)
				{
					// Entries whose objects Unity has already destroyed compare equal to null and
					// are skipped.
					if (actives_[i] != null)
					{
						GameObject.Destroy(actives_[i].gameObject);
					}
				}
				actives_ = null;
			}

			// 非アクティブから破棄
			if (inactives_ != null)
			{
				for (int i = 0; i < inactives_.Count; ++i)
				{
					if (inactives_[i] != null)
					{
						GameObject.Destroy(inactives_[i].gameObject);
					}
				}
				inactives_ = null;
			}
		}

		//
		// Private Method
		//

		// 初期化
		private void Init(int num, GameObject prefab, Transform parent)
		{
			// On a new pool both lists are still null, so this call does nothing.
			Release();
			actives_ = new List<Type>(num);
			inactives_ = new List<Type>(num);
			prefab_ = prefab;
			default_parent_ = parent;
			Reserve(num);
		}

		// 確保（インスタンスを作有る）
		private void Allocate()
		{
			GameObject obj = null;

			// プレハブから生成
			if (prefab_ == null)
			{
				obj = new GameObject();
			}
			else
			{
				obj = Object.Instantiate(prefab_);
			}

			// 親を設定
			if(default_parent_)
			{
				obj.transform.SetParent(default_parent_);
			}


			// Deactivated before it is added, so every inactive entry is hidden until Create
			// activates it.
			obj.gameObject.SetActive(false);

			// Reuses a Type component on the prefab if one exists, so every pooled object carries
			// exactly what the lists hold.
			Type com = obj.GetComponent<Type>();
			if (com == null)
			{
				com = obj.AddComponent<Type>();
			}
			inactives_.Add(com);
		}
		/// <summary>
		/// Appends num inactive instances to any already there.
		/// </summary>
		public void Reserve(int num)
		{
			for (int i = 0; i<num; ++i)
			{
				Allocate();
			}
		}

		private List<Type> actives_;        // 配置オブジェクト配列
		private List<Type> inactives_;      // 未配置オブジェクト配列
		private GameObject prefab_;         // プレハブ
		private Transform  default_parent_;     // 親
	}
}
