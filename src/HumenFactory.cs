/*
 * Keeps a pool-backed list of Humen objects arranged in a ring on a spinning parent object, and
 * keeps that list matched to the displayed population count from UserData.gameInfo. Start
 * subscribes the event handlers and finds HumenPos, and Init then builds the parent objects and
 * fills the ring. After that, events and direct calls add, remove, pair or restyle humens, and
 * each change is followed by a new ring layout. Couple data saved in gameInfo.humenDataList is
 * written during the all-fall-in-love event and read back by Init. HumenPos hands out couple slots
 * and uses each slot's active flag to mark it as taken.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;

public class HumenFactory : MonoBehaviour
{
    /// <summary>
    /// Parent of every pooled humen, turned each frame while isRotateRotaryTable is true. It stays
    /// null until Init runs, so AddHumen and SetHumenPosition need Init to have run first.
    /// </summary>
    private GameObject rotaryTable;     //转盘
    private GameObject loveLayer;       //情侣层
    private GameObject doDieLayer;

    /// <summary>
    /// Set true by Init and when disasters end, and false while rain or wind is active or during
    /// the all-fall-in-love event.
    /// </summary>
    private bool isRotateRotaryTable; //是否要旋转平台

    /// <summary>
    /// Pool key shared by Init and AddHumen: the prefab enum name followed by "Pool".
    /// </summary>
    public static string humenPooleName = PrefabName.OBHumen.ToString() + "Pool";
    /// <summary>
    /// Live humens in ring order; this order decides ring angles, all-fall-in-love pairing and
    /// which humens plague changes reach first.
    /// </summary>
    private List<Humen> humenList = new List<Humen>();
    /// <summary>
    /// Degrees per second, because RorateRotaryTable multiplies it by Time.deltaTime.
    /// </summary>
    private float mRotateSpeed = 15f;
    /// <summary>
    /// Counter used only to name pooled objects; nothing here decrements it. Inside Init a local of
    /// the same name hides this field.
    /// </summary>
    private int humenNum;

    public HumenPos humenPos;

    /// <summary>
    /// Passes 2f to GetNormalizedTime; AddHumen uses it to start a new humen's animation in step
    /// with the game clock.
    /// </summary>
    private float normalizedTime
    {
        get
        {
            return UserData.gameInfo.GetNormalizedTime(2f);
        }
    }
    
    /// <summary>
    /// The four handlers run at event level Lv10. humenPos is looked up under FactoryManager, and
    /// OnFallInLove and OnFallInLoveEnd depend on it.
    /// </summary>
    void Start()
    {
        NotiCenter.AddEventListener(NCEvent.GameTimesChangeEvent, OnGameTimesChange, EventLv.Lv10);
        NotiCenter.AddEventListener(NCEvent.UpdateDisplayPopEvent, OnUpdateDisplayPopEvent, EventLv.Lv10);
        NotiCenter.AddEventListener(NCEvent.OnHumenDie, OnHumenDieEvent, EventLv.Lv10);

        NotiCenter.AddEventListener(NCEvent.UpdateFallInLoveDisplayEvent, OnFallInLove, EventLv.Lv10);
        
        humenPos = FactoryManager.Instance.GetComponentInChildren<HumenPos>();
    }

    public void Init()
    {
        // A null rotaryTable means this is the first Init, so the ring parent and love layer are
        // built once; later calls only top up the list.
        if (!rotaryTable)
        {
            //只初始化一次

            //转盘
            isRotateRotaryTable = true;
            rotaryTable = new GameObject("RotaryTable");
            rotaryTable.transform.SetParent(transform);

            //情侣层
            loveLayer = new GameObject("LoveLayer");
            loveLayer.transform.SetParent(transform);
        }
        

        //矫正显示数量
        int humenNum = UserData.gameInfo.GetDisplayHumenNum(false);
        List<HumenData> humenDatas = UserData.gameInfo.humenDataList;
        // Works out how many fresh humens are needed besides the saved couple entries; e.g.
        // display 10 with 4 saved entries gives 6 AddHumen calls and then 4 restored humens. If
        // saved entries outnumber the display count, no fresh humens are added.
        humenNum -= humenDatas.Count;
        for (int i = 0; i < humenNum; i++)
        {
            AddHumen();
        }
        // Restored humens skip the position and animation setup that AddHumen does; the
        // SetHumenPosition call at the end of Init places them.
        for (int i = 0; i < humenDatas.Count; i++)
        {
            //读取已经有情侣的Data
            GameObject go = PoolerManager.Instance.GetPoolObj(humenPooleName);
            // Increments the local counter, so restored objects are named from the number of fresh
            // humens onward.
            humenNum++;
            go.name = humenNum.ToString();
            go.transform.SetParent(rotaryTable.transform);
            Humen humen = go.GetComponent<Humen>().SetData(humenDatas[i]).UpdateLoveLayer(loveLayer.transform).UpdateModel();
            humenList.Add(humen);
        }

        //情侣绑定
        for (int i = 0; i < humenList.Count; i++)
        {
            // Compares every pair once; two humens sharing a positive data.id are linked as
            // lovers, and an id of 0 or below means unpaired. If three shared an id, later matches
            // overwrite loveObject.
            for (int j = i + 1; j < humenList.Count; j++)
            {
                var humenA = humenList[i];
                var humenB = humenList[j];
                if (humenA.data.id > 0 && humenA.data.id == humenB.data.id)
                {
                    humenA.loveObject = humenB;
                    humenB.loveObject = humenA;
                    humenA.SetStatusByData();
                    humenB.SetStatusByData();
                }
            }
        }

        // With rain or wind active, the table stays still and every humen plays Look, using a 3f
        // normalized time instead of the usual 2f.
        if (UserData.skillMap.IsRain() || UserData.skillMap.IsWind())
        {
            isRotateRotaryTable = false;
            var normalTime = UserData.gameInfo.GetNormalizedTime(3f);
            for (int i = 0; i < humenList.Count; i++)
            {
                humenList[i].UpdateAni(normalTime, HumenBehaviour.Look);
            }
        }


        // isImm places every humen at once and turns it toward the world origin, with no tweened
        // move.
        SetHumenPosition(false, true);
    }

    void Update()
    {
        //旋转转盘
        RorateRotaryTable();
    }

    /// <summary>
    /// Turns about the local up axis; at 15 degrees per second a full turn takes 24 seconds.
    /// </summary>
    private void RorateRotaryTable()
    {
        if (isRotateRotaryTable && rotaryTable != null)
        {
            rotaryTable.transform.Rotate(Vector3.up, mRotateSpeed * Time.deltaTime, Space.Self);
        }
    }

    /// <summary>
    /// Reads "num" and "isAdd" from the event JSON; when isAdd is false this handler changes
    /// nothing. Each added humen triggers an animated re-layout, and the camera shock fires once
    /// afterwards, even when num is 0.
    /// </summary>
    private void OnUpdateDisplayPopEvent(JsonData data)
    {
        int num = (int)data["num"];
        bool isAdd = (bool)data["isAdd"];
        for (int i = 0; i < num; i++)
        {
            if (isAdd)
            {
                Humen humen = AddHumen();
                OnAllFallInLoveAddHumen(humen);
                SetHumenPosition(false);
            }
        }
        if (isAdd)
        {
            MainCamera.ShockWave();
        }
    }

    /// <summary>
    /// Removes the surplus over the displayed count, but always at least one unless changeNum is 0;
    /// e.g. list 12 and display 9 give 3 removals, while list 9 and display 9 still give 1.
    /// </summary>
    private void OnHumenDieEvent(JsonData data)
    {
        //进死亡处理  
        int changeNum = (int)data["changeNum"];  //本次伤害值
        int dieType = (int)data["dieType"];    //当前延迟类型

        int displayHumenNum = UserData.gameInfo.GetDisplayHumenNum(false);
        int humenListNum = humenList.Count;

        int delNum = humenListNum - displayHumenNum;
        if (delNum <= 0)
        {
            delNum = 1;       
        }
        if (changeNum == 0)
        {
            delNum = 0;
        }
        for (int i = 0; i < delNum; i++)
        {
            RemoveHumen();
        }
    }

    /// <summary>
    /// 经死亡延迟处理后的数值重新添加单位
    /// </summary>
    public void OnHumenDieReAddHumen(Transform dieTran)
    {
        // Refills the list up to the displayed count, and a negative difference adds none. dieTran
        // lets each new humen take the dead one's pose under rain or wind.
        int displayHumenNum = UserData.gameInfo.GetDisplayHumenNum(false);
        int humenListNum = humenList.Count;

        int addNum = displayHumenNum - humenListNum;
        for (int i = 0; i < addNum; i++)
        {
            Humen humen = AddHumen();
            OnAllFallInLoveAddHumen(humen, dieTran);
        }
    }

    /// <summary>
    /// 添加人
    /// </summary>
    public Humen AddHumen()
    {
        // Takes a pooled object and parents it under rotaryTable, which requires Init to have run.
        // It gives the humen fresh HumenData and a model, position and animation, but leaves the
        // ring layout to the caller.
        GameObject go = PoolerManager.Instance.GetPoolObj(humenPooleName);
        humenNum++;
        go.name = humenNum.ToString();
        go.transform.SetParent(rotaryTable.transform);

        Humen humen = go.GetComponent<Humen>().SetData(new HumenData()).
            UpdateLoveLayer(loveLayer.transform).UpdateModel().SetPositionAndRotation().
            UpdateAni(normalizedTime);

        humenList.Add(humen);
        return humen;
    }

    /// <summary>
    /// 移除人
    /// </summary>
    public Humen RemoveHumen()
    {
        // Picks a random living humen, preferring those not in love; a lover is taken only when no
        // single remains. The pick is dropped from the list before OnDie, and null is returned,
        // with an error logged, when no living humen exists.
        Humen delHumen = null;
        int humenCount = humenList.Count;

        List<Humen> normalHumenList = new List<Humen>();
        List<Humen> loveHumenList = new List<Humen>();
        for (int i = 0; i < humenCount; i++)
        {
            var humen = humenList[i];
            if (humen.isDie)
            {
                continue;
            }
            if (humen.data.isFallInLove)
            {
                loveHumenList.Add(humen);
            }
            else
            {
                normalHumenList.Add(humen);
            }
        }
        if (normalHumenList.Count == 0)
        {
            if (loveHumenList.Count != 0)
            {
                //没有普通人,删除有情侣的
                int rand = UnityEngine.Random.Range(0, loveHumenList.Count);
                delHumen = loveHumenList[rand];
            }
            else
            {
                UILog.Debug("找不到可以死亡的人", LogType.ERROR);
            }
        }
        else
        {
            int rand = UnityEngine.Random.Range(0, normalHumenList.Count);
            delHumen = normalHumenList[rand];
        }

        // Uses Unity's object-to-bool conversion, so a null pick skips removal.
        if (delHumen)
        {
            humenList.Remove(delHumen);
            delHumen.OnDie();
        }
        return delHumen;
    }

    /// <summary>
    /// 数据抽离移除 人
    /// </summary>
    public void RemoveHumen(Humen humen)
    {
        // Only drops the humen from the list; this overload neither calls OnDie nor re-lays out
        // the ring.
        humenList.Remove(humen);
    }

    /// <summary>
    /// 设置人的位置
    /// </summary>
    public void SetHumenPosition(bool isInit = false, bool isImm = false)
    {
        var centerPos = rotaryTable.transform.position;
        int humenCount = humenList.Count;
        if (humenCount <= 0)
        {
            return;
        }

        //转盘半径直径，是由人数量决定，并具有最大最小值
        float centerRadio = 1 + humenCount / 4f;
        float minCenterRadio = 2.5f;
        float maxCenterRadio = 4f;
        if (centerRadio < minCenterRadio)
        {
            centerRadio = minCenterRadio;
        }
        else if (centerRadio > maxCenterRadio)
        {
            centerRadio = maxCenterRadio;
        }

        // Angles begin at one step rather than 0, so with 4 humens they sit at 90, 180, 270 and
        // 360 degrees.
        float divide = 360f / humenCount;
        float curDivide = 0;

        for (int i = 0; i < humenCount; i++)
        {
            curDivide += divide;
            float cX = centerPos.x + centerRadio * Mathf.Cos(curDivide * Mathf.PI / 180);
            float cZ = centerPos.z + centerRadio * Mathf.Sin(curDivide * Mathf.PI / 180);

            var humenTran = humenList[i].transform;
            // isImm takes priority over isInit, and the tweened LocalMove is the default.
            if (isImm)
            {
                humenTran.localPosition = new Vector3(cX, 0, cZ);
                humenTran.LookAt(Vector3.zero);
            }
            else if (isInit)
            { 
                humenList[i].SetHumenPos(new Vector3(cX, 0, cZ));
            }
            else
            {
                humenList[i].LocalMove(new Vector3(cX, 0, cZ));
            }
        }
    }

    /// <summary>
    /// 刷新人活动特效
    /// </summary>
    public void OnGameTimesChange(JsonData data)
    {
        // Only flags living humens; the model refresh itself happens inside Humen.
        int count = humenList.Count;
        for (int i = 0; i < count; i++)
        {
            var humen = humenList[i];
            if (humen.isDie)
            {
                continue;
            }
            humen.isUpdateModel = true;
        }
    }

    /// <summary>
    /// 情侣产生事件-->处理情侣匹配
    /// </summary>
    public void OnFallInLove(JsonData data)
    {
        // Shows the tutorial tip on the first couple only and marks that tutorial as done.
        if (!UserData.tutorialInfo.IsDoneTutorial((int)TutorialTyep.Tutorial1))
        {
            UITipCtrl.Tip("看，他们相爱了，不久新的生命将诞生", TipType.Msg);
            UserData.tutorialInfo.DoneTutorial((int)TutorialTyep.Tutorial1);
        }

        int showNum = (int)data["displayNum"];
        int fallInLoveNum = (int)data["fallInLoveNum"];
        int id = (int)data["id"];

        // Candidates are living humens not already in love.
        List<Humen> unpairedHumenList = new List<Humen>();
        int count = humenList.Count;
        for (int i = 0; i < count; i++)
        {
            var humen = humenList[i];
            if (humen.isDie)
            {
                continue;
            }
            if (!humen.IsFallInLove())
            {
                unpairedHumenList.Add(humen);
            }
        }

        //打乱humen顺序
        for (int i = unpairedHumenList.Count - 1; i >= 0; i--)
        {
            // Random.Range with int bounds excludes the upper bound, so each element at i swaps
            // with a strictly earlier one; i == 0 has nothing left to swap with.
            if (i == 0)
            {
                continue;
            }
            int rand = UnityEngine.Random.Range(0, i);
            Humen temp = unpairedHumenList[i];
            unpairedHumenList[i] = unpairedHumenList[rand];
            unpairedHumenList[rand] = temp;
        }

        //保证情侣绑定
        unpairedHumenList[0].SetLoveObject(unpairedHumenList[1]);
        // The first two shuffled humens become a couple, so at least two living unpaired humens
        // must exist.
        unpairedHumenList[1].SetLoveObject(unpairedHumenList[0]);

        List<Humen> fallInLoveHumenList = new List<Humen>();
        fallInLoveHumenList.Add(unpairedHumenList[0]);

        // Reserves one free slot for the couple; both partners get its position, roles 1 and 2,
        // the slot index and the event id, which OnFallInLoveEnd later matches on.
        int place = humenPos.GetPlace();
        unpairedHumenList[0].FallInLove(humenPos.Get(place), 1, place, id).GetLoveObject().FallInLove(humenPos.Get(place), 2, place, id);
    }

    /// <summary>
    /// 情侣产生结束事件-->解除情侣匹配
    /// </summary>
    public void OnFallInLoveEnd(int id)
    {
        // Every humen whose data.id equals id frees its slot and leaves love; a couple therefore
        // frees the same slot twice, and that just deactivates it again.
        int count = humenList.Count;
        for (int i = 0; i < count; i++)
        {
            var humen = humenList[i];
            if (humen.data.id == id)
            {
                humenPos.PutPlace(humen.data.placeIndex);
                humen.DontFallInLove();
            }
        }

    }

    /// <summary>
    /// 所有人产生情侣事件
    /// </summary>
    public void OnAllFallInLove()
    {
        isRotateRotaryTable = false; //停止转盘
        
        ParticleManager.PlayLove(); //播放大量爱心渐入眼帘

        int count = humenList.Count;

        for (int i = 0; i < count; i++)
        {
            Humen humen = humenList[i];
            // Pairs neighbours in list order (0-1, 2-3 and so on); with 5 humens, humen 4 gets
            // null. Pairing covers everyone, but humens already in love skip OnLoveDay and are not
            // added to the saved data.
            if (i % 2 == 0)
            {
                if (i + 1 >= count)
                {
                    humen.allFallInLoveObject = null;
                }
                else
                {
                    //进入大范围情侣匹配
                    var newHumen = humenList[i + 1];
                    humen.allFallInLoveObject = newHumen;
                    newHumen.allFallInLoveObject = humen;
                }
            }

            if (humen.data.isFallInLove)
            {
                continue;
            }
            humen.OnLoveDay();
            // Entries saved here are what Init later rebuilds as existing couples.
            UserData.gameInfo.humenDataList.Add(humen.data);
        }


    }

    /// <summary>
    /// Clears isInAllFallInLove on the new humen. Under rain or wind its model is moved off the
    /// spinning table onto this object and plays Look, copying dieTran's pose if one is given;
    /// otherwise it dances.
    /// </summary>
    private void OnAllFallInLoveAddHumen(Humen humen, Transform dieTran = null)
    {
        humen.data.isInAllFallInLove = false;
        if (UserData.skillMap.IsRain() || UserData.skillMap.IsWind())
        {
            humen.GetCurGo().transform.SetParent(transform);
            humen.UpdateAni(UserData.gameInfo.GetNormalizedTime(2f), HumenBehaviour.Look);
            if (dieTran)
            {
                //继承上一次人的信息
                humen.GetCurGo().transform.localPosition = dieTran.position;
                humen.GetCurGo().transform.localRotation = dieTran.rotation;
            }
        }
        else
        {
            humen.UpdateAni(UserData.gameInfo.GetNormalizedTime(2f), HumenBehaviour.Dance);
        }

    }

    /// <summary>
    /// Drops saved couple data, ends the love day for every humen and resumes spinning only when
    /// neither rain nor wind is active.
    /// </summary>
    public void OnAllFallInLoveEnd()
    {
        UserData.gameInfo.humenDataList.Clear();
        int count = humenList.Count;
        for (int i = 0; i < count; i++)
        {
            Humen humen = humenList[i];
            humen.OnUnLoveDay();
        }
        if (UserData.skillMap.IsRain())
        {
            return;
        }
        if (UserData.skillMap.IsWind())
        {
            return;
        }
        isRotateRotaryTable = true;
    }

    //灾难发生
    public void OnFlood()
    {
        // Saved couples are cleared and gameInfo cancels pending couples before each humen reacts
        // to the flood.
        var count = humenList.Count;

        UserData.gameInfo.humenDataList.Clear();
        //取消bug情侣
        UserData.gameInfo.OnAccidentCancelFallInLove();


        for (int i = 0; i < count; i++)
        {
            Humen humen = humenList[i];
            humen.OnFlood();
        }
    }

    //洪水结束
    public void OnFloodEnd()
    {
        // Resumes spinning unless wind is active; rain is not checked here.
        var count = humenList.Count;
        for (int i = 0; i < count; i++)
        {
            Humen humen = humenList[i];
            humen.OnFloodEnd();
        }
        if (UserData.skillMap.IsWind())
        {
            return;
        }
        isRotateRotaryTable = true;
    }

    /// <summary>
    /// Has no effect while rain is active; OnTornadoEnd applies the same rain check.
    /// </summary>
    public void OnTornado()
    {
        if (UserData.skillMap.IsRain())
        {
            return;
        }

        UserData.gameInfo.humenDataList.Clear();
        //取消bug情侣
        UserData.gameInfo.OnAccidentCancelFallInLove();

        var count = humenList.Count;
        for (int i = 0; i < count; i++)
        {
            Humen humen = humenList[i];
            humen.OnTornado();
        }
    }

    public void OnTornadoEnd()
    {
        if (UserData.skillMap.IsRain())
        {
            return;
        }
        var count = humenList.Count;
        for (int i = 0; i < count; i++)
        {
            Humen humen = humenList[i];
            humen.OnTornadoEnd();
        }
        // Resumes spinning without checking wind.
        isRotateRotaryTable = true;
    }

    /// <summary>
    /// 负面效果展示
    /// </summary>
    public void FreshHumenNegative(int type)
    {
        // Does nothing before Init. If any living humen already shows this type, it returns
        // without choosing. Humens with no negative are picked first, then those showing Gluttony,
        // Addicted or Adultery; humens with any other value are never chosen.
        if (rotaryTable)
        {
            List<Humen> normaHumenList = new List<Humen>();
            List<Humen> loveHumenList = new List<Humen>();

            int count = humenList.Count;
            for (int i = 0; i < count; i++)
            {
                var humen = humenList[i];
                if (humen.isDie)
                {
                    continue;
                }
                if (humen.negative == type)
                {
                    //如果现有类型和要显示,直接跳过
                    return;
                }
        
                if (humen.negative == (int)HumenNegative.None)
                {
                    normaHumenList.Add(humen);
                }
                else if (humen.negative == (int)HumenNegative.Gluttony ||
                    humen.negative == (int)HumenNegative.Addicted ||
                    humen.negative == (int)HumenNegative.Adultery)
                {
                    loveHumenList.Add(humen);
                }
            }

            if (normaHumenList.Count > 0)
            {
                //优先显示单身
                int rand = UnityEngine.Random.Range(0, normaHumenList.Count);
                normaHumenList[rand].ShowNegative(type);
            }
            else if (loveHumenList.Count > 0)
            {
                //其次显示情侣
                int rand = UnityEngine.Random.Range(0, loveHumenList.Count);
                loveHumenList[rand].ShowNegative(type);
            }
            else
            {
                UILog.Debug("负面效果展示失败,没有可展示节点", LogType.INFO);
            }
        }

    }

    /// <summary>
    /// Returns the screen point of the first humen showing this type, or Vector2.zero; dead humens
    /// still in the list are included.
    /// </summary>
    public Vector2 GetNegativeScreenPointByType(int type)
    {
        Vector2 res = Vector2.zero;
        if (rotaryTable)
        {
            int humenCount = humenList.Count;
            for (int j = 0; j < humenCount; j++)
            {
                Humen humen = humenList[j];

                //判断实际存在的负面展示与请求的实际对比
                if (humen.negative == type)
                {
                    return Utility.WorldToScreenPoint((humen.negatives[type]).gameObject.transform.position);
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Hides the effect on the first matching humen only.
    /// </summary>
    public void HideHumenNegative(int type)
    {
        if (rotaryTable)
        {
            int humenCount = humenList.Count;
            for (int j = 0; j < humenCount; j++)
            {
                Humen humen = humenList[j];

                //判断实际存在的负面展示与请求的实际对比
                if (humen.negative == type)
                {
                    humen.HideNegative();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 吃特定单身的时候取到
    /// </summary>
    public Humen GetLockHumen()
    {
        // Returns the first living humen not yet locked and locks it, so repeated calls return
        // different humens; it returns null once none are left. Nothing here clears isLock.
        Humen humen = null;
        int count = humenList.Count;

        for (int i = 0; i < count; i++)
        {
            Humen curHumen = humenList[i];
            if (!curHumen.isDie && !curHumen.isLock)
            {
                curHumen.isLock = true;
                humen = curHumen;
                break;
            }
        }
        return humen;
    }
    /// <summary>
    /// Counts living humens that are neither in a couple nor in the all-fall-in-love event.
    /// </summary>
    public int GetFiathHumenNum()
    {
        int num = 0;
        int count = humenList.Count;
        for (int i = 0; i < count; i++)
        {
            Humen humen = humenList[i];
            if (humen.isDie)
            {
                continue;
            }
            if (humen.data.isFallInLove)
            {
                continue;
            }
            if (humen.data.isInAllFallInLove)
            {
                continue;
            }
            num++;
        }
        return num;
    }
    /// <summary>
    /// Living humens and dead ones still flagged isInRain get the box toggled; dead humens not in
    /// rain are skipped.
    /// </summary>
    public void SetFloodBox(bool active)
    {
        int count = humenList.Count;
        for (int i = 0; i < count; i++)
        {
            var humen = humenList[i];
            if (humen.isDie && !humen.data.isInRain)
            {
                //死了且下台了的
                continue;
            
            }

            humen.SetBoxEnabled(active);
        }
    }
    public void EndDrowning()
    {
        int count = humenList.Count;
        for (int i = 0; i < count; i++)
        {
            Humen humen = humenList[i];
            humen.EndDrowning();
        }
    }

    /// <summary>
    /// 更新所有人动画
    /// </summary>
    public void UpdateAllHumenAni()
    {
        // Covers every listed humen, dead ones included, all on the 2f normalized clock.
        int count = humenList.Count;
        for (int i = 0; i < count; i++)
        {
            Humen humen = humenList[i];
            humen.UpdateAni(UserData.gameInfo.GetNormalizedTime(2f));
        }
    }

    /// <summary>
    /// 更新所有人瘟疫状态
    /// </summary>
    public void SetAllPlague(bool isActive)
    {
        int count = humenList.Count; 
        for (int i = 0; i < count; i++)
        {
            Humen humen = humenList[i];
            humen.SetPlague(isActive);
        }
    }

    /// <summary>
    /// 瘟疫通告影响变化
    /// </summary>
    public void OnPlagueValueChange(float plagueRadio)
    {
        // Target is ceil(count × ratio); e.g. 10 humens at 0.25 give ceil(2.5) = 3. With 5
        // infected, the first 2 infected in list order are cured; with 1 infected, the first 2
        // healthy ones are infected. Dead humens count too.
        int humenNum = humenList.Count;
        int plagueNum = 0;
        for (int i = 0; i < humenNum; i++)
        {
            var humen = humenList[i];
            if (humen.isPlague)
            {
                plagueNum++;   
            }
        }
        int targetPlagueNum = (int)Mathf.Ceil(humenNum * plagueRadio);
        int dtNum = plagueNum - targetPlagueNum;
        if (dtNum > 0)
        {
            //需要减少瘟疫人数
            for (int i = 0; i < dtNum; i++)
            {
                for (int j = 0; j < humenNum; j++)
                {
                    var humen = humenList[j];
                    if (humen.isPlague)
                    {
                        humen.SetPlague(false);
                        break;
                    }
                }
            }
        }
        else if (dtNum < 0)
        {
            dtNum = Mathf.Abs(dtNum);
            //需要增加瘟疫人数
            for (int i = 0; i < dtNum; i++)
            {
                for (int j = 0; j < humenNum; j++)
                {
                    var humen = humenList[j];
                    if (!humen.isPlague)
                    {
                        humen.SetPlague(true);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing before Init. It removes listed humens from the end, then calls OnRemove on
    /// every Humen found under FactoryManager, which also reaches dead ones no longer listed, and
    /// finally clears saved couples. rotaryTable is kept, so a later Init does not rebuild it.
    /// </summary>
    public void OnRecycle()
    {
        if (rotaryTable)
        {
            int childCount = humenList.Count;
            for (int i = childCount - 1; i >= 0; i--)
            {
                humenList[i].OnRemove();
            }
            humenList.Clear();

            var allHumens = FactoryManager.Instance.GetComponentsInChildren<Humen>(); //含死亡的
            for (int i = 0; i < allHumens.Length; i++)
            {
                allHumens[i].OnRemove();
            }

            UserData.gameInfo.humenDataList.Clear();
        }
    }
}

/// <summary>
/// Couple slots are transforms, and an active GameObject marks its slot as taken.
/// </summary>
public class HumenPos : MonoBehaviour
{
    public Transform[] humenPos;

    /// <summary>
    /// An index outside the array returns Vector3.zero instead of throwing.
    /// </summary>
    public Vector3 Get(int index)
    {
        Vector3 pos = Vector3.zero;
        if (index < 0)
        {
            return pos;
        }
        if (index >= humenPos.Length)
        {
            return pos;
        }
        return humenPos[index].position;
    }

    public int GetPosNum()
    {
        return humenPos.Length;
    }

    /// <summary>
    /// Picks a random inactive slot, activates it and returns its index. When every slot is taken,
    /// Range(0, 0) gives 0, the lookup is skipped and slot 0 is returned.
    /// </summary>
    public int GetPlace()
    {
        List<int> freePlaces = new List<int>();
        for (int i = 0; i < humenPos.Length; i++)
        {
            if (humenPos[i].gameObject.activeSelf)
            {
                continue;
            }
            freePlaces.Add(i);
        }
        int randIndex = UnityEngine.Random.Range(0, freePlaces.Count);
        if (randIndex < freePlaces.Count)
        {
            randIndex = freePlaces[randIndex];
        }
        humenPos[randIndex].gameObject.SetActive(true);
        return randIndex;
    }
    /// <summary>
    /// Marks the slot free by deactivating it; the index is not range-checked here.
    /// </summary>
    public void PutPlace(int place)
    {
        humenPos[place].gameObject.SetActive(false);
    }

    public void PutAllPlace()
    {
        for (int i = 0; i < humenPos.Length; i++)
        {
            PutPlace(i);
        }
    }
}
