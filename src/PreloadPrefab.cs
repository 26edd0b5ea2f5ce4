using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A prefab that keeps a pool of its own copies: Load makes the copies ahead of use, GetPrefab
/// hands out a free one (making a new one when none is free), Release puts one back and
/// UnloadAll destroys them all. Called on the prefab; the copies share its pool.
/// </summary>
public class PreloadPrefab<T> : MonoBehaviour where T : PreloadPrefab<T>
{
	List<T> pool;
	List<T> freeList;
	Transform poolParent;

	/// <summary>
	/// Makes count copies under parent, active or not.
	/// </summary>
	public void Load(Transform parent, int count, bool isActive)
	{
		pool = new List<T>();
		freeList = new List<T>();
		poolParent = parent;
		for (int i = 0; i < count; i++)
		{
			T obj = Create();
			obj.gameObject.SetActive(isActive);
			freeList.Add(obj);
		}
	}

	/// <summary>
	/// A free copy placed at position and rotation and made active.
	/// </summary>
	public T GetPrefab(Vector3 position, Quaternion rotation)
	{
		if (pool == null)
		{
			Load(transform.parent, 0, false);
		}
		T obj;
		if (0 < freeList.Count)
		{
			obj = freeList[freeList.Count - 1];
			freeList.RemoveAt(freeList.Count - 1);
		}
		else
		{
			obj = Create();
		}
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		obj.gameObject.SetActive(true);
		return obj;
	}

	/// <summary>
	/// Puts this copy back in its pool.
	/// </summary>
	public void Release()
	{
		Release((T)this);
	}

	/// <summary>
	/// Puts the copy back in the pool, inactive.
	/// </summary>
	public void Release(T obj)
	{
		obj.gameObject.SetActive(false);
		if (obj.freeList != null && !obj.freeList.Contains(obj))
		{
			obj.freeList.Add(obj);
		}
	}

	/// <summary>
	/// Destroys every copy of the pool.
	/// </summary>
	public void UnloadAll()
	{
		if (pool == null)
		{
			return;
		}
		foreach (T obj in pool)
		{
			if (obj != null)
			{
				Destroy(obj.gameObject);
			}
		}
		pool.Clear();
		freeList.Clear();
	}

	T Create()
	{
		T obj = Instantiate((T)this, poolParent);
		obj.pool = pool;
		obj.freeList = freeList;
		obj.poolParent = poolParent;
		pool.Add(obj);
		return obj;
	}
}
