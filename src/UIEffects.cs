/*
 * Spawns pooled UI effects under this transform: popups for population gain or loss, and
 * collect-flame effects. Population popups are tracked briefly, so popups of the same sign that
 * are on screen together get stacking indices. Flames stay in collectFlameList.
 * SaveCollectFlameConfig writes those still animating to PlayerPrefs as JSON, and
 * LoadCollectFlameConfig respawns them once, unless a collect effect has already run. OnRemove
 * releases both kinds of effect and deletes the saved flames.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIEffects : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a later UIEffects instance replaces it.
    /// </summary>
    public static UIEffects Instance;

    /// <summary>
    /// Pool names used with PoolerManager; both pools must exist under these names before the Play
    /// methods run.
    /// </summary>
    public static string CollectFlamePool = "CollectFlamePool";
    public static string NewPopulationPool = "NewPopulationPool";

    /// <summary>
    /// PlayerPrefs key for the saved in-flight flames.
    /// </summary>
    string UIEffects_CollectFlame = "UIEffects_CollectFlame";

    /// <summary>
    /// Flames that were spawned or restored. Landed ones (doStatus 0) are pruned only on the next
    /// PlayCollectFlameEffect call.
    /// </summary>
    List<UICollectFlame> collectFlameList = new List<UICollectFlame>();
    /// <summary>
    /// Popups spawned within the last 0.5f DelayDo interval; the list is used only to count
    /// same-sign neighbours.
    /// </summary>
    List<UINewPopulation> newPopulationList = new List<UINewPopulation>();

    /// <summary>
    /// Set by the first PlayCollectFlameEffect or LoadCollectFlameConfig call. After that, Load
    /// does nothing, so restored flames are never added on top of live ones.
    /// </summary>
    bool isInitCollectFlame;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 播放获得人口的效果
    /// </summary>
    /// <param name="popNum">正数获得人口，负数失去人口</param>
    public void PlayNewPopulationEffect(int popNum)
    {
        GameObject go = PoolerManager.Instance.GetPoolObj(NewPopulationPool);
        go.transform.localScale = Vector3.one;
        go.transform.SetParent(this.transform);

        UINewPopulation uiNewPopulation = go.GetComponent<UINewPopulation>();

        // The index is the number of listed popups with the same sign. For example, with two gain
        // popups and one loss popup still listed, a new gain gets index 2. A popNum of 0 counts as
        // a loss, because isAdd needs popNum > 0.
        int isAddIndex = 0;
        bool isAdd = popNum > 0;
        for (int i = 0; i < newPopulationList.Count; i++)
        {
            if (newPopulationList[i].isAdd == isAdd)
            {
                isAddIndex++;
            }
        }

        uiNewPopulation.Play(popNum, isAddIndex);
        newPopulationList.Add(uiNewPopulation);

        // Drops the popup from the list after the delay, so later indices fall back toward 0. The
        // GameObject itself is not released here.
        GameManager.Instance.DelayDo(() =>
        {
            RemoveNewPopulation(uiNewPopulation);
        }, 0.5f);
    }

    void RemoveNewPopulation(UINewPopulation uiNewPopulation)
    {
        if (newPopulationList.Contains(uiNewPopulation))
        {
            newPopulationList.Remove(uiNewPopulation);
        }
    }

    /// <summary>
    /// 获得
    /// </summary>
    public void PlayCollectFlameEffect(List<int> list)
    {
        // Set before the null check, so even a null list blocks a later LoadCollectFlameConfig.
        isInitCollectFlame = true;
        if (list == null)
        {
            return;
        }

        // Only flames that have landed leave the list, so RemoveAllUICollectFlame still reaches
        // those in flight.
        collectFlameList.RemoveAll(flame => flame.data.doStatus == 0);
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = PoolerManager.Instance.GetPoolObj(CollectFlamePool);
            go.transform.SetParent(this.transform);
            go.transform.localScale = Vector3.one;

            // Play returns the component, so it can be tracked for saving and removal.
            UICollectFlame collectFlame = go.GetComponent<UICollectFlame>().Play(list[i]);
            collectFlameList.Add(collectFlame);
        }

        //播放音效
        if (list.Count > 3)
            AudioManager.Instance.PlaySE("获得三个以上魂火");
        else
            AudioManager.Instance.PlaySE("获得三个以下魂火");
    }


    /// <summary>
    /// Only flames with a non-zero doStatus are saved, each with its current anchoredPosition
    /// truncated to int; for example, (123.7, -40.2) is stored as 123 and -40. With none in flight,
    /// the key is deleted so a later load finds nothing.
    /// </summary>
    public void SaveCollectFlameConfig()
    {
        List<CollectFlameData> list = new List<CollectFlameData>();
        for (int i = 0; i < collectFlameList.Count; i++)
        {
            //只有动画播放中的魂火需要播放
            if (collectFlameList[i].data.doStatus != 0)
            {
                RectTransform rectTr = collectFlameList[i].gameObject.GetComponent<RectTransform>();
                collectFlameList[i].data.movePosX = (int)rectTr.anchoredPosition.x;
                collectFlameList[i].data.movePosY = (int)rectTr.anchoredPosition.y;
                list.Add(collectFlameList[i].data);
            }
        }

        if (list.Count == 0)
        {
            PlayerPrefs.DeleteKey(UIEffects_CollectFlame);
            return;
        }

        string data = JsonMapper.ToJson(list);
        PlayerPrefs.SetString(UIEffects_CollectFlame, data);
    }

    /// <summary>
    /// Runs at most once per instance, and never after PlayCollectFlameEffect. Each saved entry is
    /// respawned through SetData instead of Play.
    /// </summary>
    public void LoadCollectFlameConfig()
    {
        if (isInitCollectFlame)
        {
            return;
        }
        isInitCollectFlame = true;
        string data = PlayerPrefs.GetString(UIEffects_CollectFlame);
        // A missing key yields an empty string, which means nothing was saved.
        if (string.IsNullOrEmpty(data))
        {
            return;
        }
        Debug.Log(data);
        Debug.Log("LoadCollectFlameConfig");
        List<CollectFlameData> list = JsonMapper.ToObject<List<CollectFlameData>>(data);
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = PoolerManager.Instance.GetPoolObj(CollectFlamePool);
            go.transform.SetParent(this.transform);
            go.transform.localScale = Vector3.one;

            UICollectFlame collectFlame = go.GetComponent<UICollectFlame>().SetData(list[i]);
            collectFlameList.Add(collectFlame);
        }
    }


    /// <summary>
    /// Calls Remove on each popup before clearing, because the delayed removal only drops list
    /// entries.
    /// </summary>
    void RemoveAllNewPopulation()
    {
        for (int i = 0; i < newPopulationList.Count; i++)
        {
            newPopulationList[i].Remove();
        }
        newPopulationList.Clear();
    }

    void RemoveAllUICollectFlame()
    {
        // Deleting the key first stops a later load from respawning flames that were just removed.
        PlayerPrefs.DeleteKey(UIEffects_CollectFlame);
        for (int i = 0; i < collectFlameList.Count; i++)
        {
            collectFlameList[i].Remove();
        }
        collectFlameList.Clear();
    }


    public void OnRemove()
    {
        RemoveAllNewPopulation();
        RemoveAllUICollectFlame();
    }
}
