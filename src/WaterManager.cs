/*
 * Static facade over a single scene instance that manages puddles and pooled plants. AddWater
 * first picks up to five spots from waterTF and creates one hidden puddle on each, then grows
 * random puddles below size 3; RedWater shrinks random non-empty ones. Plants are spawned by
 * coroutines, either under a given transform or scattered on decorationLayer, and returned to
 * numbered pools by name. RemoveAll either clears everything at once or arms a timer that Update
 * checks before clearing. The static methods rely on Start having set Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaterManager : MonoBehaviour
{
    /// <summary>
    /// Pool key passed to PoolerManager for puddle objects.
    /// </summary>
    public static string waterPool { get { return "waterPool"; } }
    public static string waterPrefabName { get { return "积水"; } }

    /// <summary>
    /// Plant pools are keyed as this value plus a suffix 1 to 5.
    /// </summary>
    public static string plantPool { get { return "plantPool"; } }
    public static string plantPrefabName { get { return "植被"; } }
    ///
    /// 积水管理
    ///
    public Transform decorationLayer;//装饰层
    /// <summary>
    /// Candidate parents; at most five of them get a puddle per cycle.
    /// </summary>
    public Transform[] waterTF;//地表上的可放置area
    private static WaterManager Instance;
    /// <summary>
    /// Set by a delayed RemoveAll; while true, Update advances time toward duration.
    /// </summary>
    private bool isRemove;
    private float time;

    //随机放置的area list
    private List<Water> waterList = new List<Water>();
    /// <summary>
    /// Spots currently holding puddles; while non-empty, later AddWater calls reuse them.
    /// </summary>
    private List<Transform> waterTransParentList = new List<Transform>();

    private float duration = 5;//消失积水时间
    //协程list
    private List<Coroutine> plantIEList = new List<Coroutine>();
    /// <summary>
    /// Parents given to AddPlant, possibly null; OnRemoveAll empties each of them.
    /// </summary>
    private List<Transform> plantTransList = new List<Transform>();
   
    void Start()
    {
        Instance = this;

    }

    void Update()
    {
        if (!isRemove) return;
        time += Time.deltaTime;
        if (time >= duration)
        {
            OnRemoveAll();
        }
    }

    public static void AddWater(int num)
    {
        Instance._AddWaterParticleSystem(num);
    }

    /// <summary>
    /// Picks five random spots from waterTF once and creates a hidden puddle on each; later calls
    /// return early while spots are held.
    /// </summary>
    private void SetWaterTransParenList()
    {
        if (waterTransParentList.Count > 0)
        {
            return;
        }

        for (int i = 0; i < waterTF.Length; i++)
        {
            waterTransParentList.Add(waterTF[i]);
        }

        // With 8 spots count is 3, so three random entries are dropped, leaving 5; with 5 or fewer
        // spots count is not positive and all are kept.
        int count = waterTF.Length - 5;
        for (int i = 0; i < count; i++)
        {
            waterTransParentList.Remove(waterTransParentList[Random.Range(0, waterTransParentList.Count)]);
        }
        Debug.Log("初始化积水数量" + waterTransParentList.Count);

        for (int i = 0; i < waterTransParentList.Count; i++)
        {
            // The loop index becomes the puddle's object name.
            CreateWaterParticleSystem(waterTransParentList[i], i);
        }
        Debug.Log("生成的积水数量" + waterList.Count);
    }

    private void _AddWaterParticleSystem(int num)
    {
        SetWaterTransParenList();

        for (int i = 0; i < num; i++)
        {
            // The candidate list is rebuilt each round because the previous Extension may have
            // filled a puddle. With num = 2 and one puddle at size 2, the first round grows it to
            // 3 and the second finds nothing.
            List<Water> waters = new List<Water>();
            for (int j = 0; j < waterList.Count; j++)
            {
                if (waterList[j].GetSize() < 3)
                {
                    waters.Add(waterList[j]);
                }
            }
            Debug.Log("没满的积水数量" + waters.Count);
            if (waters.Count > 0)
            {
                int random = Random.Range(0, waters.Count);
                Debug.Log("随机到的积水" + random);
                Debug.Log(waters[random].name);
                waters[random].Extension();
            }
        }
    }

    /// <summary>
    /// 生成
    /// </summary>
    private void CreateWaterParticleSystem(Transform trans, int index)
    {
        // The puddle comes from the pool, is placed at the spot's origin with a random yaw, and
        // stays hidden until its first Extension activates it.
        GameObject go = PoolerManager.Instance.GetPoolObj(waterPool);
        go.name = index.ToString();
        go.transform.SetParent(trans);
        go.transform.localPosition = Vector3.zero;
        float degrees = UnityEngine.Random.Range(0f, 360f);
        // Rotate adds to whatever rotation the pooled object already had.
        go.transform.Rotate(0, degrees, 0);
        waterList.Add(go.GetComponent<Water>().Init());
        go.gameObject.SetActive(false);

    }

    public static void RedWater(int num)
    {
        Instance._RedWaterParticleSystem(num);
    }

    private void _RedWaterParticleSystem(int num)
    {
        for (int i = 0; i < num; i++)
        {
            List<Water> waters = new List<Water>();
            for (int j = 0; j < waterList.Count; j++)
            {
                // Only puddles above zero are candidates, so Narrow is never reached from here on
                // an empty puddle.
                if (waterList[j].GetSize() > 0)
                {
                    waters.Add(waterList[j]);
                }
            }
            if (waters.Count > 0)
            {
                Water water = waters[Random.Range(0, waters.Count)];
                water.Narrow();
            }
        }
    }

    /// <summary>
    /// 生成植被
    /// </summary>
    public static void AddPlant(int num, Transform trans = null)
    {
        Instance._AddPlant(num, trans);
    }

    /// <summary>
    /// 生成植被
    /// </summary>
    private void _AddPlant(int num, Transform trans)
    {
        // The transform is recorded even when null; _RemovePlant ignores null entries later.
        plantTransList.Add(trans);
        plantIEList.Add(StartCoroutine(_AddPlantIE(num, trans)));
    }

    private IEnumerator _AddPlantIE(int num, Transform trans) 
    {
        yield return new WaitForSeconds(1F);
        // Integer division: 12 gives 2 plants, anything below 5 gives none.
        num = num / 5;
        for (int i = 0; i < num; i++)
        {
            CreatPlant(trans);
            yield return new WaitForSeconds(0.02F);
        }
    }

    /// <summary>
    /// 生成植被
    /// </summary>
    private void CreatPlant(Transform trans)
    {
        if (trans == null)
        {
            return;
        }
        // The integer upper bound is exclusive, so ran is 1 to 5, matching the five pools and the
        // names OnRemovePlant recognizes.
        int ran = Random.Range(1, 6);
        GameObject go = null;
        go = PoolerManager.Instance.GetPoolObj(plantPool + ran);
        go.name = plantPrefabName + ran;
        go.transform.SetParent(trans);
        float x = Random.Range(-1f, 1f);
        float z = Random.Range(-1f, 1f);
        go.transform.localPosition = new Vector3(x, 0, z);
        float degrees = UnityEngine.Random.Range(0f, 360f);
        go.transform.Rotate(0, degrees, 0);
        // Scale is reset after reparenting so the parent's scale does not carry over.
        go.transform.localScale = Vector3.one;
    }

    public static void CreatPlantByGreening(int num)
    {
        Instance._AddPlant(num);
    }

    private void _AddPlant(int num)
    {
        // The limit of 40 is checked once per call, not per spawned plant.
        if (decorationLayer.childCount >= 40)
        {
            return;
        }
        // 100 becomes 6; 10 becomes 0 and is raised to 1; 200 becomes 13 and is capped at 8.
        num /= 15;
        if (num == 0)
        {
            num = 1;
        }
        else if (num > 8)
        {
            num = 8;
        }
        // This coroutine's parent is decorationLayer, which is not in plantTransList; OnRemoveAll
        // clears it separately.
        plantIEList.Add(StartCoroutine(_AddPlantIE(num)));
    }

    private IEnumerator _AddPlantIE(int num)
    {
        yield return new WaitForSeconds(1F);

        for (int i = 0; i < num; i++)
        {
            CreatPlant();
            yield return new WaitForSeconds(0.02F);
        }
        Debug.Log(decorationLayer.childCount);
    }

    private void CreatPlant()
    {
        int ran = Random.Range(1, 6);
        GameObject go = null;
        go = PoolerManager.Instance.GetPoolObj(plantPool + ran);
        go.name = plantPrefabName + ran;
        go.transform.SetParent(decorationLayer);
        float x = Random.Range(-6f, 6f);
        float z = Random.Range(-6f, 6f);
        // Coordinates inside (-2, 2) are pushed to ±2, leaving a clear square around the layer's
        // origin; x = 0.5 becomes 2 and exactly 0 becomes -2.
        if (x > -2f && x < 2f)
        {
            if (x > 0)
            {
                x = 2f;
            }
            else
            {
                x = -2f;
            }
        }

        if (z > -2f && z < 2f)
        {
            if (z > 0)
            {
                z = 2f;
            }
            else
            {
                z = -2f;
            }
        }
        go.transform.localPosition = new Vector3(x, 0, z);
        float degrees = UnityEngine.Random.Range(0f, 360f);
        go.transform.Rotate(0, degrees, 0);
        go.transform.localScale = Vector3.one;
    }

    public static void RemovePlant(Transform trans, bool isImm = false)
    {
        Instance._RemovePlant(trans, isImm);
    }

    private void _RemovePlant(Transform trans, bool isImm)
    {
        if (trans == null)
        {
            return;
        }
        int count = trans.childCount;
        if (isImm)
        {
            // Children are walked from last to first so the remaining indices stay valid if
            // pooling detaches them.
            for (int j = count - 1; j >= 0; j--)
            {
                OnRemovePlant(trans.GetChild(j));
            }
        }
        else
        {
            plantIEList.Add(StartCoroutine(_RemovePlantIE(trans)));
        }
    }

    private IEnumerator _RemovePlantIE(Transform trans)
    {
        yield return new WaitForSeconds(1F);

        // The parent is first topped up to 20 plants: with 14 present, 6 are added; with more than
        // 20, count is negative and none are added.
        int num = 20;
        int haveNum = trans.childCount;
        int count = num - haveNum;
        for (int i = 0; i < count; i++)
        {
            CreatPlant(trans);
            yield return new WaitForSeconds(0.02F);
        }

        // Requires the parent of trans to carry a Build component; its model update runs before
        // the plants are pooled one by one.
        trans.parent.GetComponent<Build>().OnUpdateModel();
        for (int j = trans.childCount - 1; j >= 0; j--)
        {
            OnRemovePlant(trans.GetChild(j));
            yield return new WaitForSeconds(0.02F);
        }
    }

    public static void RemoveAll(bool isImm = false)
    {
        Instance._RemoveAll(isImm);
    }

    private void _RemoveAll(bool isImm = false) 
    {
        if (isImm)
        {
            OnRemoveAll();
        }
        else
        {
            // Removal is deferred; Update triggers it after duration seconds, 5 by default.
            isRemove = true;
            time = 0;
        }
    }

    private void OnRemoveAll() 
    {
        // Clearing the flag stops Update from calling this again.
        isRemove = false;
        time = 0;
        // Emptying the spot list lets the next AddWater choose fresh spots and create new puddles.
        waterTransParentList.Clear();
        for (int i = 0; i < waterList.Count; i++)
        {
            PoolerManager.Instance.PutPoolObj(waterPool, waterList[i].gameObject);
        }
        waterList.Clear();
        // Coroutines are stopped before plants are pooled so none keeps spawning into parents
        // being cleared.
        for (int i = 0; i < plantIEList.Count; i++)
        {
            StopCoroutine(plantIEList[i]);
        }
        plantIEList.Clear();
        for (int i = 0; i < plantTransList.Count; i++)
        {
            _RemovePlant(plantTransList[i], true);            
        }
        plantTransList.Clear();
        // Plants scattered on decorationLayer are not tracked per parent, so the layer is emptied
        // directly.
        _RemovePlant(decorationLayer, true);
    }

    private void OnRemovePlant(Transform plantTran)
    {
        // Only the five generated names are pooled; any other child is left where it is.
        switch (plantTran.name)
        {
            case "植被1":
                PoolerManager.Instance.PutPoolObj(plantPool + "1", plantTran.gameObject);
                break;
            case "植被2":
                PoolerManager.Instance.PutPoolObj(plantPool + "2", plantTran.gameObject);
                break;
            case "植被3":
                PoolerManager.Instance.PutPoolObj(plantPool + "3", plantTran.gameObject);
                break;
            case "植被4":
                PoolerManager.Instance.PutPoolObj(plantPool + "4", plantTran.gameObject);
                break;
            case "植被5":
                PoolerManager.Instance.PutPoolObj(plantPool + "5", plantTran.gameObject);
                break;
        }
    }
}
