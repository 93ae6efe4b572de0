using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Named object pools. Idle objects wait inactive under their pool's own child of the pool root;
/// GetPoolObj hands out an active object and makes a new one from the prefab when the pool is
/// empty, PutPoolObj takes it back.
/// </summary>
public class PoolerManager : MonoBehaviour
{
    class Pool
    {
        public GameObject prefab;
        public Transform root;
        public List<GameObject> idle = new List<GameObject>();
    }

    Dictionary<string, Pool> mPoolDic = new Dictionary<string, Pool>();
    Transform mRoot;

    public static PoolerManager Instance
    {
        get
        {
            return GameManager.Instance.GetPoolerManager();
        }
    }

    /// <summary>
    /// The pools' children go under root; without it they go under this object.
    /// </summary>
    public PoolerManager SetPooler(GameObject root)
    {
        mRoot = root.transform;
        return this;
    }

    /// <summary>
    /// Makes the pool and preloads that many idle copies of the prefab. A key that already has a
    /// pool keeps it and its objects; it only takes the prefab if it had none.
    /// </summary>
    public PoolerManager CreatePool(string key, GameObject prefab, int preload = 5)
    {
        if (mPoolDic.ContainsKey(key))
        {
            Pool old = mPoolDic[key];
            if (old.prefab == null)
            {
                old.prefab = prefab;
            }
            return this;
        }

        Pool pool = AddPool(key, prefab);
        if (prefab == null)
        {
            Debug.LogError("对象池没有预制体:" + key);
            return this;
        }

        for (int i = 0; i < preload; i++)
        {
            GameObject go = Instantiate(prefab);
            go.SetActive(false);
            go.transform.SetParent(pool.root);
            pool.idle.Add(go);
        }
        return this;
    }

    public bool ContainsKey(string key)
    {
        return mPoolDic.ContainsKey(key);
    }

    /// <summary>
    /// Returns an active object: the last one put back, or a new copy of the prefab. Returns null
    /// for an unknown key or a pool without a prefab that has nothing left.
    /// </summary>
    public GameObject GetPoolObj(string key)
    {
        if (!mPoolDic.ContainsKey(key))
        {
            Debug.LogError("没有这个对象池:" + key);
            return null;
        }

        Pool pool = mPoolDic[key];
        GameObject go = null;
        // Objects destroyed while they were out (with a scene, say) are dropped.
        while (go == null && pool.idle.Count > 0)
        {
            go = pool.idle[pool.idle.Count - 1];
            pool.idle.RemoveAt(pool.idle.Count - 1);
        }

        if (go == null)
        {
            if (pool.prefab == null)
            {
                Debug.LogError("对象池没有预制体:" + key);
                return null;
            }
            go = Instantiate(pool.prefab);
            go.transform.SetParent(pool.root);
        }

        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Deactivates the object and puts it back under its pool. An object already back is left as
    /// it is; an unknown key gets a pool without a prefab.
    /// </summary>
    public void PutPoolObj(string key, GameObject go)
    {
        if (go == null)
        {
            return;
        }

        Pool pool = mPoolDic.ContainsKey(key) ? mPoolDic[key] : AddPool(key, null);
        if (pool.idle.Contains(go))
        {
            return;
        }

        go.SetActive(false);
        go.transform.SetParent(pool.root);
        pool.idle.Add(go);
    }

    /// <summary>
    /// Puts every child of parent back into the pool.
    /// </summary>
    public void PutPoolObjByParent(string key, Transform parent)
    {
        // Backwards, since each child leaves parent as it goes back.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            PutPoolObj(key, parent.GetChild(i).gameObject);
        }
    }

    Pool AddPool(string key, GameObject prefab)
    {
        Pool pool = new Pool();
        pool.prefab = prefab;
        GameObject root = new GameObject(key);
        root.transform.SetParent(mRoot != null ? mRoot : transform);
        pool.root = root.transform;
        mPoolDic.Add(key, pool);
        return pool;
    }
}
