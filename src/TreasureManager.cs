/*
 * Places pooled treasure chests on anchor points and tracks which one the player opened. Start
 * creates one chest per UserData.signInfo.curTreasureNum. Open passes a chest to UIMain and
 * remembers it, so a later Remove returns that chest to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureManager : MonoBehaviour
{

    public Transform[] pos;

    public static TreasureManager Instance;

    public static string TreasurePoolName = "TreasurePool";

    private List<GameObject> treasureGoList = new List<GameObject>();

    /// <summary>
    /// Set by Open and consumed by Remove, so Remove does nothing unless Open came first.
    /// </summary>
    private GameObject curSelectTreasureGo;

    private UIMain main;


    private void Start()
    {
        Instance = this;
        Init();
    }

    private void Init()
    {
        int totalNum = UserData.signInfo.curTreasureNum;
        for (int i = 0; i < totalNum; i++)
        {
            Add();
        }
    }

    public void Add()
    {
        List<Transform> canAddTrans = new List<Transform>();
        for (int i = 0; i < pos.Length; i++)
        {
            // An anchor with no children counts as free.
            if (pos[i].childCount == 0)
            {
                canAddTrans.Add(pos[i]);
            }
        }

        Transform parent = null;
        // When every anchor is taken, the chest stacks on pos[0].
        if (canAddTrans.Count == 0)
        {
            parent = pos[0];
        } else
        {
            int posIndex = Random.Range(0, canAddTrans.Count);
            parent = canAddTrans[posIndex];
        }
        GameObject go = PoolerManager.Instance.GetPoolObj(TreasurePoolName);
        // The name is what Open parses as the treasure id, so every chest opens id 1.
        go.name = 1 + "";
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(0, 1, 0);
        treasureGoList.Add(go);
    }

    public void Open(GameObject treasureGo)
    {
        // Ignored while not gaming; UIMain is looked up once and cached.
        if (!UserData.gameInfo.isGaming)
        {
            return;
        }
        curSelectTreasureGo = treasureGo;
        if (main == null)
        {
            main = UICanvas.Instance.GetUIComponent<UIMain>();
        }
        main.OpenTreasureById(int.Parse(treasureGo.name));
    }

    public void Remove()
    {
        if (curSelectTreasureGo == null)
        {
            return;
        }
        treasureGoList.Remove(curSelectTreasureGo);
        PoolerManager.Instance.PutPoolObj(TreasurePoolName, curSelectTreasureGo);
        curSelectTreasureGo = null;
    }

    /// <summary>
    /// Returns every chest to the pool and clears treasureGoList.
    /// </summary>
    public void _RemoveAll()
    {
        curSelectTreasureGo = null;
        for (int i = 0; i < treasureGoList.Count; i++)
        {
            PoolerManager.Instance.PutPoolObj(TreasurePoolName, treasureGoList[i]);
        }
        treasureGoList.Clear();
    }

    public static void RemoveAll()
    {
        // Does nothing before a TreasureManager has started.
        if (Instance)
        {
            Instance._RemoveAll();
        }
    }
}
