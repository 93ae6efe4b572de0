/*
 * Keeps building records and the ending rules that depend on the game's attributes. A BuildInfo
 * moves from planeList (state 1) to constructList (state 2), and once its end time passes during
 * BuildMap.Update it goes into buildDic (state 3) or lowBuildList (state 4), while buildNumMap
 * counts finished ones per type. Additions and removals are announced through NotiCenter events.
 * EndingInfo compares game time and UserData.gameInfo attributes with fixed thresholds to unlock
 * high buildings in gameTimes 5 and to end the game through GameOver. BuildMap.Initialize must run
 * before other BuildMap members, because its collections start null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class BuildMap
{
    /// <summary>
    /// Finished buildings whose config gameTimes matches the current gameTimes, keyed by
    /// id.ToString(); entries here carry state 3.
    /// </summary>
    public Dictionary<string, BuildInfo> buildDic;
    /// <summary>
    /// Count of finished buildings per type, keyed by type.ToString(); it covers buildDic and
    /// lowBuildList together, and excludes planned or constructing records. A key stays after its
    /// count drops back to 0.
    /// </summary>
    public Dictionary<string, int> buildNumMap;
    /// <summary>
    /// Finished buildings with state 4: those added while their config gameTimes differed from the
    /// current one, plus everything UpAllBuild moves out of buildDic.
    /// </summary>
    public List<BuildInfo> lowBuildList;
    /// <summary>
    /// Buildings under construction (state 2); CheckConstructList scans it and moves records whose
    /// endtime has passed.
    /// </summary>
    public List<BuildInfo> constructList;
    /// <summary>
    /// Planned buildings (state 1), added by AddPlane and moved on by PlaneToConstruct.
    /// </summary>
    public List<BuildInfo> planeList;
    public List<BuildData> buildDataList;

    /// <summary>
    /// Type values in the order RandomRedBuild takes victims from, one per type per pass; types
    /// absent from this array are never chosen there.
    /// </summary>
    private int[] redBuildLevelArray = new int[]{ 5, 2, 4, 3, 6, 7 };

    public BuildMap()
    {
    }

    /// <summary>
    /// Allocates the collections on the first call and clears them on later calls, so the same list
    /// and dictionary instances are reused. It returns this so calls can be chained.
    /// </summary>
    public BuildMap Initialize()
    {
        if (this.buildDic == null)
        {
            this.buildDic = new Dictionary<string, BuildInfo>();
            this.buildNumMap = new Dictionary<string, int>();
            this.lowBuildList = new List<BuildInfo>();
            this.constructList = new List<BuildInfo>();
            this.planeList = new List<BuildInfo>();
            this.buildDataList = new List<BuildData>();
        }
        else
        {
            this.buildDic.Clear();
            this.buildNumMap.Clear();
            this.lowBuildList.Clear();
            this.constructList.Clear();
            this.planeList.Clear();
            this.buildDataList.Clear();
        }

        return this;
    }

    public BuildMap Save()
    {
        return this;
    }

    public BuildMap Load()
    {
        return this;
    }

    /// <summary>
    /// Construction finishes only when CheckConstructList notices it, so this must be called
    /// repeatedly for buildings to complete.
    /// </summary>
    public void Update()
    {
        CheckConstructList();
    }

    /// <summary>
    /// Creates a state-1 record with a fresh id from UpdateBuildId and curValue set to addValue; a
    /// null config adds nothing. The time fields are left at their defaults.
    /// </summary>
    public void AddPlane(SysBuildConfig config, int addValue)
    {
        if (config == null)
        {
            return;
        }

        BuildInfo buildInfo = new BuildInfo();
        buildInfo.id = UserData.gameInfo.UpdateBuildId();
        buildInfo.sysId = config.id;
        buildInfo.type = config.type;
        buildInfo.state = 1;
        buildInfo.curValue = addValue;

        buildInfo.sysValue = config.sysValue;

        AddBuildInPlane(buildInfo);
    }

    /// <summary>
    /// Starts construction at the current game time; endtime is that time plus config.costTime
    /// before conversion. For example, curTime 10 and costTime 30 store 40 through FloatToInt_1000.
    /// CheckConstructList may later move endtime.
    /// </summary>
    public void AddConstruct(SysBuildConfig config)
    {
        if (config == null)
        {
            return;
        }

        BuildInfo buildInfo = new BuildInfo();
        buildInfo.id = UserData.gameInfo.UpdateBuildId();
        buildInfo.sysId = config.id;
        buildInfo.type = config.type;
        buildInfo.state = 2;
        buildInfo.curValue = 0;

        buildInfo.sysValue = config.sysValue;

        float curTime = UserData.gameInfo.GetCurGameTime();
        buildInfo.starttime = Utility.FloatToInt_1000(curTime);
        buildInfo.endtime = Utility.FloatToInt_1000((curTime + config.costTime));

        AddBuildInConstruct(buildInfo);
    }

    /// <summary>
    /// Skips the plane and construction stages. The state 3 set here is overwritten by
    /// AddBuildInBuild, which picks 3 or 4.
    /// </summary>
    public void AddBuild(SysBuildConfig config)
    {
        if (config == null)
        {
            return;
        }

        BuildInfo buildInfo = new BuildInfo();
        buildInfo.id = UserData.gameInfo.UpdateBuildId();
        buildInfo.sysId = config.id;
        buildInfo.type = config.type;
        buildInfo.state = 3;

        AddBuildInBuild(buildInfo);
    }

    /// <summary>
    /// Contains guards against adding the same record twice, and the display event is sent only for
    /// a new entry.
    /// </summary>
    private void AddBuildInPlane(BuildInfo buildInfo)
    {
        if (this.planeList.Contains(buildInfo) == false)
        {
            this.planeList.Add(buildInfo);

            UpdateBuildDisplay(buildInfo);
        }
    }

    private void AddBuildInConstruct(BuildInfo buildInfo)
    {
        if (this.constructList.Contains(buildInfo) == false)
        {
            this.constructList.Add(buildInfo);

            UpdateBuildDisplay(buildInfo);
        }
    }

    /// <summary>
    /// The duplicate check looks only at buildDic keys. Both branches then run the same
    /// achievement, count and display updates, so a record counts in buildNumMap whether it lands
    /// in buildDic or lowBuildList.
    /// </summary>
    private void AddBuildInBuild(BuildInfo buildInfo)
    {
        string key = buildInfo.id.ToString();
        if (this.buildDic.ContainsKey(key) == false)
        {
            SysBuildConfig config = SysData.GetBuildConfigById(buildInfo.sysId);
            // A config made for another gameTimes than the current one sends the record straight
            // to lowBuildList with state 4.
            if (config.gameTimes != UserData.gameInfo.gameTimes)
            {
                buildInfo.state = 4;
                this.lowBuildList.Add(buildInfo);
            }
            else
            {
                buildInfo.state = 3;
                this.buildDic.Add(key, buildInfo);
            }

            UserData.achievementMap.OnDoneBuildUpdateAchievementMap(buildInfo.sysId);

            UpdateBuildNumMap(buildInfo, 1);
            UpdateBuildDisplay(buildInfo);
        }
    }

    /// <summary>
    /// Packs the record's fields into JsonData and sends them as BuildChangeEvent; endtime is
    /// converted back to float first. Listeners tell the stages apart by the state value. Two
    /// Debug.Log lines run on every call.
    /// </summary>
    public void UpdateBuildDisplay(BuildInfo buildInfo)
    {
        Debug.Log("UpdateBuildDisplay" + buildInfo.id);
        Debug.Log("state" + buildInfo.state);

        JsonData data = new JsonData();
        data["id"] = buildInfo.id;
        data["sysId"] = buildInfo.sysId;
        data["type"] = buildInfo.type;
        data["state"] = buildInfo.state;
        data["curValue"] = buildInfo.curValue;
        data["endtime"] = Utility.Int_1000ToFloat(buildInfo.endtime);

        NotiCenter.DispatchEvent(NCEvent.BuildChangeEvent, data);
    }

    /// <summary>
    /// Creates the type key with 0 on first use, then adds the delta. For example, the first Food
    /// building turns an absent key into 1, and a later RemoveBuild takes it back to 0. The same
    /// delta goes to UpdateBuildAttribute, so the game attributes follow the count.
    /// </summary>
    private void UpdateBuildNumMap(BuildInfo buildInfo, int updateNum)
    {
        string key = buildInfo.type.ToString();
        if (this.buildNumMap.ContainsKey(key) == false)
        {
            this.buildNumMap.Add(key, 0);
        }
        this.buildNumMap[key] += updateNum;

        UserData.gameInfo.UpdateBuildAttribute(buildInfo, updateNum);
    }

    /// <summary>
    /// Moves a record only if it is in planeList. State, starttime and endtime stay as they were,
    /// so the dispatched display event carries the record's existing values.
    /// </summary>
    public void PlaneToConstruct(BuildInfo buildInfo)
    {
        if (this.planeList.Contains(buildInfo) != false)
        {
            this.planeList.Remove(buildInfo);

            AddBuildInConstruct(buildInfo);
        }
    }

    private void CheckConstructList()
    {
        if (this.constructList == null)
        {
            return;
        }

        if (this.constructList.Count == 0)
        {
            return;
        }

        // Walks backward because matching entries are removed inside the loop; removing at or
        // after index i leaves the entries still to visit in place.
        for (int i = (this.constructList.Count - 1); i >= 0; i--)
        {
            BuildInfo buildInfo = this.constructList[i];

            // calcEconTimes works both as a counter and as an elapsed-time threshold. Each time
            // the time since starttime reaches it, it goes up by one. The first increments, up to
            // a counter of 5, adjust endtime; later ones leave it alone.
            if ((UserData.gameInfo.GetCurGameTime() - Utility.Int_1000ToFloat(buildInfo.starttime)) >= buildInfo.calcEconTimes)
            {
                buildInfo.calcEconTimes += 1;
                if (buildInfo.calcEconTimes <= 5)
                {
                    // The economic exponent is compared with 0.5. Above it, construction shortens:
                    // 0.7 subtracts FloatToInt_1000(0.2) * 2. Below it, construction lengthens
                    // four times as strongly: 0.3 adds FloatToInt_1000(0.2) * 8. Exactly 0.5
                    // changes nothing.
                    float exponent = UserData.gameInfo.GetEconomicExponent();
                    if (exponent > 0.5f)
                    {
                        buildInfo.endtime -= Utility.FloatToInt_1000((exponent - 0.5f)) * 2;
                    }
                    else if (exponent < 0.5)
                    {
                        buildInfo.endtime += Utility.FloatToInt_1000((0.5f - exponent)) * 8;
                    }
                }
            }

            // Completion requires endtime to be strictly earlier than the current game time.
            if (Utility.Int_1000ToFloat(buildInfo.endtime) < UserData.gameInfo.GetCurGameTime())
            {
                // Remove's result guards the follow-up, so a record is promoted only if it was
                // actually taken out of constructList.
                bool removed = this.constructList.Remove(buildInfo);

                if (removed != false)
                {
                    AddBuildInBuild(buildInfo);
                    FactoryManager.Instance.HideBuildGlassByTypeAndId(buildInfo.type, buildInfo.id);
                    // The newBuildDone lock limits the sound: it plays only while no lock is
                    // active and then sets a 1000 lock, so several buildings finishing together
                    // give one sound. The clip suffix is gameTimes capped at 2; for example,
                    // gameTimes 5 gives 2 and gameTimes 1 gives 1.
                    if (GLock.GetIsLockGT(LockName.newBuildDone, null) <= 0)
                    {
                        GLock.AddGTLock(LockName.newBuildDone, 1000, false, false);
                        int typeAudio = UserData.gameInfo.gameTimes;
                        if (typeAudio > 2)
                        {
                            typeAudio = 2;
                        }
                        AudioManager.Instance.PlaySE("建筑出现" + typeAudio);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends an UpBuildEvent for each of the seven listed types that has a count key, even one back
    /// at 0; Special is not included. It then demotes every buildDic record to state 4 in
    /// lowBuildList and clears buildDic. buildNumMap stays unchanged, since it already counts both
    /// collections.
    /// </summary>
    public void UpAllBuild()
    {
        if (this.buildNumMap.ContainsKey(((int)BuildType.Live).ToString()))
        {
            UpBuild(BuildType.Live);
        }
        if (this.buildNumMap.ContainsKey(((int)BuildType.Food).ToString()))
        {
            UpBuild(BuildType.Food);
        }
        if (this.buildNumMap.ContainsKey(((int)BuildType.War).ToString()))
        {
            UpBuild(BuildType.War);
        }
        if (this.buildNumMap.ContainsKey(((int)BuildType.Medical).ToString()))
        {
            UpBuild(BuildType.Medical);
        }
        if (this.buildNumMap.ContainsKey(((int)BuildType.Culture).ToString()))
        {
            UpBuild(BuildType.Culture);
        }
        if (this.buildNumMap.ContainsKey(((int)BuildType.Pollution).ToString()))
        {
            UpBuild(BuildType.Pollution);
        }
        if (this.buildNumMap.ContainsKey(((int)BuildType.Money).ToString()))
        {
            UpBuild(BuildType.Money);
        }

        foreach (KeyValuePair<string, BuildInfo> kvp in this.buildDic)
        {
            if (this.lowBuildList.Contains(kvp.Value) == false)
            {
                kvp.Value.state = 4;
                this.lowBuildList.Add(kvp.Value);
            }
        }
        this.buildDic.Clear();
    }

    /// <summary>
    /// Looks up the target gameTimes through UserData.buildMap instead of this instance, fetches
    /// the config for that gameTimes and type, and sends its sysId and costTime as UpBuildEvent.
    /// </summary>
    private void UpBuild(BuildType type)
    {
        int nextGametimes = UserData.buildMap.GetOffesetGameTimesByType(type);

        SysBuildConfig config = SysData.GetBuildConfigByGameTimesAndType(nextGametimes, (int)type);

        JsonData data = new JsonData();
        data["type"] = (int)type;
        data["sysId"] = config.id;
        data["costTime"] = config.costTime;

        NotiCenter.DispatchEvent(NCEvent.UpBuildEvent, data);
    }

    /// <summary>
    /// Checks lowBuildList first and then buildDic by id key. A record found in neither is ignored,
    /// with no count change and no BuildRemoveEvent.
    /// </summary>
    private void RemoveBuild(BuildInfo build)
    {
        string key = build.id.ToString();
        if (this.lowBuildList.Contains(build))
        {
            this.lowBuildList.Remove(build);

            UpdateBuildNumMap(build, -1);
            OnRemoveBuild(build);
        }
        else if (this.buildDic.ContainsKey(key))
        {
            this.buildDic.Remove(key);

            UpdateBuildNumMap(build, -1);
            OnRemoveBuild(build);
        }
    }

    private void OnRemoveBuild(BuildInfo buildInfo)
    {
        JsonData data = new JsonData();
        data["id"] = buildInfo.id;
        data["sysId"] = buildInfo.sysId;
        data["type"] = buildInfo.type;

        NotiCenter.DispatchEvent(NCEvent.BuildRemoveEvent, data);
    }

    /// <summary>
    /// Returns a new list of planned records of the type; Contains keeps a record listed twice in
    /// planeList from appearing twice in the result.
    /// </summary>
    public List<BuildInfo> GetPlaneListByType(BuildType type)
    {
        List<BuildInfo> resultList = new List<BuildInfo>();
        for (int i = 0; i < this.planeList.Count; i++)
        {
            if ((planeList[i].type == (int)type) && resultList.Contains(planeList[i]) == false)
            {
                resultList.Add(planeList[i]);
            }
        }
        return resultList;
    }

    /// <summary>
    /// Uses the current gameTimes with a per-type minimum: 2 for Culture, Pollution and Money, and
    /// 3 for Special. For example, gameTimes 1 gives 1 for Food, 2 for Money and 3 for Special. Any
    /// other type gets 1.
    /// </summary>
    public int GetOffesetGameTimesByType(BuildType type)
    {
        int offestGametimes = 1;
        int gameTimes = UserData.gameInfo.gameTimes;
        switch ((int)type)
        {
            case (int)BuildType.Live:
            case (int)BuildType.Food:
            case (int)BuildType.War:
            case (int)BuildType.Medical:
                offestGametimes = gameTimes;
                break;
            case (int)BuildType.Culture:
            case (int)BuildType.Pollution:
            case (int)BuildType.Money:
                offestGametimes = gameTimes;
                if (offestGametimes < 2)
                {
                    offestGametimes = 2;
                }
                break;
            case (int)BuildType.Special:
                offestGametimes = gameTimes;
                if (offestGametimes < 3)
                {
                    offestGametimes = 3;
                }
                break;
            default:
                break;
        }

        return offestGametimes;
    }

    /// <summary>
    /// Counts finished buildings only, read from buildNumMap; a type never counted returns 0.
    /// </summary>
    public int GetBuildNumByType(int type)
    {
        int num = 0;
        if (this.buildNumMap.ContainsKey(type.ToString()))
        {
            num = this.buildNumMap[type.ToString()];
        }
        return num;
    }

    /// <summary>
    /// A null list counts as 0.
    /// </summary>
    private int GetBuildNumByTypeAndList(int type, List<BuildInfo> list)
    {
        int num = 0;
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].type == type)
                {
                    num += 1;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Adds planned, constructing and finished buildings of the type.
    /// </summary>
    public int GetBuildAllNumByType(int type)
    {
        int allNum = 0;
        allNum += GetBuildNumByTypeAndList(type, this.planeList);
        allNum += GetBuildNumByTypeAndList(type, this.constructList);

        allNum += this.buildNumMap.ContainsKey(type.ToString()) ? this.buildNumMap[type.ToString()] : 0;

        return allNum;
    }

    /// <summary>
    /// Returns the matching record's endtime as a float. If no record matches, or the stored
    /// endtime converts to 0, it returns the current time plus 1.
    /// </summary>
    public float GetEndtimeByIdInConstructList(int id)
    {
        float endtime = 0;
        for (int i = 0; i < this.constructList.Count; i++)
        {
            if (this.constructList[i].id == id)
            {
                endtime = Utility.Int_1000ToFloat(this.constructList[i].endtime);
                break;
            }
        }
        return endtime == 0 ? (UserData.gameInfo.GetCurGameTime() + 1f) : endtime;
    }

    /// <summary>
    /// Finished buildings only: buildDic plus lowBuildList.
    /// </summary>
    public int GetBuildNum()
    {
        int num = 0;

        num += this.buildDic.Count;
        num += this.lowBuildList.Count;

        return num;
    }

    /// <summary>
    /// min and max are percentages, and max is inclusive because the int overload of Random.Range
    /// excludes its upper bound. Integer division then sizes the loss: 37 buildings at 30 percent
    /// gives 1110 / 100 = 11. A redLoss of 20 scales that by 0.8 and truncates, giving 8.
    /// </summary>
    public void RandomRedBuild(int min, int max, int redLoss = 0, int tipPlaytime = 0)
    {
        int percent = UnityEngine.Random.Range(min, max + 1);
        int allBuildNum = GetBuildNum();
        int randomNum = allBuildNum * percent / 100;
        if (redLoss > 0)
        {
            float exponent = 1f - redLoss / 100f;
            randomNum = (int)(randomNum * exponent);
        }
        // At least one building is always targeted. For example, 3 buildings at 10 percent gives
        // 0, which becomes 1. The upper clamp keeps the target within the total.
        if (randomNum <= 0)
        {
            randomNum = 1;
        }
        else if (randomNum > allBuildNum)
        {
            randomNum = allBuildNum;
        }

        // Candidates are lowBuildList records first, then buildDic records in enumeration order;
        // selection below prefers earlier entries.
        List<BuildInfo> buildList = new List<BuildInfo>();

        for (int i = 0; i < this.lowBuildList.Count; i++)
        {
            buildList.Add(this.lowBuildList[i]);
        }

        foreach (KeyValuePair<string, BuildInfo> kvp in this.buildDic)
        {
            buildList.Add(kvp.Value);
        }

        // With no finished buildings the method returns before any tip is shown.
        if (buildList.Count == 0)
        {
            return;
        }

        if (randomNum > buildList.Count)
        {
            randomNum = buildList.Count;
        }

        int randomTypeNum = 0;
        List<BuildInfo> randomList = new List<BuildInfo>();

        // Selection is round-robin over redBuildLevelArray, not random. Each pass takes the first
        // candidate of each listed type in array order until randomNum is reached. For example,
        // randomNum 3 with plenty of types 5 and 2 takes a 5 and a 2, then another 5. If listed
        // types run out, fewer are removed.
        for (int i = 0; i < randomNum; i++)
        {
            if (randomTypeNum >= randomNum)
            {
                break;
            }

            for (int j = 0; j < this.redBuildLevelArray.Length; j++)
            {
                if (randomTypeNum >= randomNum)
                {
                    break;
                }

                for (int k = 0; k < buildList.Count; k++)
                {
                    if (buildList[k].type == this.redBuildLevelArray[j])
                    {
                        randomTypeNum += 1;
                        randomList.Add(buildList[k]);
                        // The break right after the removal stops the k loop from continuing over
                        // the shifted list.
                        buildList.Remove(buildList[k]);
                        break;
                    }
                }
            }
        }

        int lowBuildRemoveNum_1 = 0;
        int lowBuildRemoveNum_4 = 0;
        int lowBuildRemoveNum_3 = 0;
        int lowBuildRemoveNum_2 = 0;
        int lowBuildRemoveNum_5 = 0;
        int lowBuildRemoveNum_6 = 0;
        int lowBuildRemoveNum_7 = 0;

        // Each chosen record goes through RemoveBuild, which updates counts and sends
        // BuildRemoveEvent, and is then tallied by type for the tips below.
        for (int i = 0; i < randomList.Count; i++)
        {
            BuildInfo buildInfo = randomList[i];
            RemoveBuild(buildInfo);

            switch (buildInfo.type)
            {
                case (int)BuildType.Live:
                    lowBuildRemoveNum_1 += 1;
                    break;
                case (int)BuildType.Food:
                    lowBuildRemoveNum_2 += 1;
                    break;
                case (int)BuildType.War:
                    lowBuildRemoveNum_3 += 1;
                    break;
                case (int)BuildType.Medical:
                    lowBuildRemoveNum_4 += 1;
                    break;
                case (int)BuildType.Culture:
                    lowBuildRemoveNum_5 += 1;
                    break;
                case (int)BuildType.Pollution:
                    lowBuildRemoveNum_6 += 1;
                    break;
                case (int)BuildType.Money:
                    lowBuildRemoveNum_7 += 1;
                    break;
                default:
                    break;
            }
        }

        // Tips appear in the order Live, Money, Pollution, War, Medical, Food, Culture, each
        // passing tipPlaytime through to UITipCtrl.Tip.
        if (lowBuildRemoveNum_1 > 0)
        {
            string removeStr = GetBuildChangeStr(-lowBuildRemoveNum_1, (int)BuildType.Live);

            UITipCtrl.Tip(removeStr, TipType.Msg, null, null, tipPlaytime);
        }
        if (lowBuildRemoveNum_7 > 0)
        {
            string removeStr = GetBuildChangeStr(-lowBuildRemoveNum_7, (int)BuildType.Money);

            UITipCtrl.Tip(removeStr, TipType.Msg, null, null, tipPlaytime);
        }
        if (lowBuildRemoveNum_6 > 0)
        {
            string removeStr = GetBuildChangeStr(-lowBuildRemoveNum_6, (int)BuildType.Pollution);

            UITipCtrl.Tip(removeStr, TipType.Msg, null, null, tipPlaytime);
        }
        if (lowBuildRemoveNum_3 > 0)
        {
            string removeStr = GetBuildChangeStr(-lowBuildRemoveNum_3, (int)BuildType.War);

            UITipCtrl.Tip(removeStr, TipType.Msg, null, null, tipPlaytime);
        }
        if (lowBuildRemoveNum_4 > 0)
        {
            string removeStr = GetBuildChangeStr(-lowBuildRemoveNum_4, (int)BuildType.Medical);

            UITipCtrl.Tip(removeStr, TipType.Msg, null, null, tipPlaytime);
        }
        if (lowBuildRemoveNum_2 > 0)
        {
            string removeStr = GetBuildChangeStr(-lowBuildRemoveNum_2, (int)BuildType.Food);

            UITipCtrl.Tip(removeStr, TipType.Msg, null, null, tipPlaytime);
        }
        if (lowBuildRemoveNum_5 > 0)
        {
            string removeStr = GetBuildChangeStr(-lowBuildRemoveNum_5, (int)BuildType.Culture);

            UITipCtrl.Tip(removeStr, TipType.Msg, null, null, tipPlaytime);
        }
    }

    /// <summary>
    /// Sized like RandomRedBuild but without redLoss, from the buildNumMap count of one type. A
    /// count of 0 forces randomNum to 1, and the later clamp to the candidate count brings it back
    /// to 0, so nothing is removed and no tip is shown.
    /// </summary>
    public void RandomRedBuildByType(int min, int max, int type)
    {
        int percent = UnityEngine.Random.Range(min, max + 1);
        int allNum = GetBuildNumByType(type);
        int randomNum = allNum * percent / 100;
        if (randomNum <= 0)
        {
            randomNum = 1;
        }
        else if (randomNum > allNum)
        {
            randomNum = allNum;
        }

        List<BuildInfo> buildList = new List<BuildInfo>();

        for (int i = 0; i < this.lowBuildList.Count; i++)
        {
            if (this.lowBuildList[i].type == type)
            {
                buildList.Add(this.lowBuildList[i]);
            }
        }

        foreach (KeyValuePair<string, BuildInfo> kvp in this.buildDic)
        {
            if (kvp.Value.type == type)
            {
                buildList.Add(kvp.Value);
            }
        }

        if (randomNum > buildList.Count)
        {
            randomNum = buildList.Count;
        }

        int removeNum = 0;

        for (int i = 0; i < randomNum; i++)
        {
            // The int overload of Random.Range excludes buildList.Count, so the index is always
            // valid. Removing the picked entry afterwards prevents choosing it twice.
            int randomIndex = UnityEngine.Random.Range(0, buildList.Count);
            BuildInfo buildInfo = buildList[randomIndex];
            RemoveBuild(buildInfo);

            buildList.RemoveAt(randomIndex);

            removeNum += 1;
        }

        if (randomNum > 0)
        {
            string removeStr = GetBuildChangeStr(-removeNum, type);

            UITipCtrl.Tip(removeStr, TipType.Msg);
        }
    }

    /// <summary>
    /// Counts finished buildings with this config id in both lowBuildList and buildDic; planned and
    /// constructing records are not included.
    /// </summary>
    public int GetBuildNumBySysId(int sysId)
    {
        int num = 0;

        for (int i = 0; i < this.lowBuildList.Count; i++)
        {
            if (this.lowBuildList[i].sysId == sysId)
            {
                num += 1;
            }
        }

        foreach(KeyValuePair<string, BuildInfo> kvp in this.buildDic)
        {
            if (kvp.Value.sysId == sysId)
            {
                num += 1;
            }
        }

        return num;
    }

    /// <summary>
    /// Returns null when no constructing record has the id.
    /// </summary>
    public BuildInfo GetBuildInfoByIdInConstructList(int id)
    {
        BuildInfo buildInfo = null;

        for (int i = 0; i < this.constructList.Count; i++)
        {
            if (this.constructList[i].id == id)
            {
                buildInfo = this.constructList[i];
                break;
            }
        }

        return buildInfo;
    }

    /// <summary>
    /// A negative num selects the first message set, which both removal methods use, and Mathf.Abs
    /// makes the number shown positive. A positive num selects the second set. Zero or an unlisted
    /// type returns string.Empty.
    /// </summary>
    public string GetBuildChangeStr(int num, int type)
    {
        string changeStr = string.Empty;
        if (num < 0)
        {
            num = Mathf.Abs(num);
            switch (type)
            {
                case (int)BuildType.Live:
                    changeStr = "损失居住类建筑" + num + "座。";
                    break;
                case (int)BuildType.Food:
                    changeStr = "损失食物类建筑" + num + "座。";
                    break;
                case (int)BuildType.War:
                    changeStr = "损失国防类建筑" + num + "座。";
                    break;
                case (int)BuildType.Medical:
                    changeStr = "损失医学类建筑" + num + "座。";
                    break;
                case (int)BuildType.Culture:
                    changeStr = "损失教育类建筑" + num + "座。";
                    break;
                case (int)BuildType.Pollution:
                    changeStr = "损失环境类建筑" + num + "座。";
                    break;
                case (int)BuildType.Money:
                    changeStr = "损失经济类建筑" + num + "座。";
                    break;
                default:
                    break;
            }
        }
        else if (num > 0)
        {
            switch (type)
            {
                case (int)BuildType.Live:
                    changeStr = "获得居住类建筑" + num + "座。";
                    break;
                case (int)BuildType.Food:
                    changeStr = "获得食物类建筑" + num + "座。";
                    break;
                case (int)BuildType.War:
                    changeStr = "获得国防类建筑" + num + "座。";
                    break;
                case (int)BuildType.Medical:
                    changeStr = "获得医学类建筑" + num + "座。";
                    break;
                case (int)BuildType.Culture:
                    changeStr = "获得教育类建筑" + num + "座。";
                    break;
                case (int)BuildType.Pollution:
                    changeStr = "获得环境类建筑" + num + "座。";
                    break;
                case (int)BuildType.Money:
                    changeStr = "获得经济类建筑" + num + "座。";
                    break;
                default:
                    break;
            }
        }

        return changeStr;
    }
}

// summary
// 结局，数据相关类
// summary
public class EndingInfo
{
    /// <summary>
    /// Next times at which the war, plague and locust checks may fire. They are stored through
    /// FloatToInt_1000 and compared after Int_1000ToFloat, and each check moves its time 100 ahead
    /// when it fires.
    /// </summary>
    public int nextWartime;
    public int nextPlaguetime;
    public int nextLocusttime = 0;

    /// <summary>
    /// Precursor flags. Pre_War and Pre_Plague set the first two, which the nuclear war and zombie
    /// triggers require; Pre_Strike and Pre_Wind set theirs once and never clear them.
    /// </summary>
    public bool isPre_War;
    public bool isPre_Plague;
    public bool isPre_Strike;
    public bool isPre_Wind;

    /// <summary>
    /// Unlock flags for the five high buildings. Each is set once by its check in gameTimes 5 and
    /// gates GetHighBuildSysIdByType and the ending triggers below.
    /// </summary>
    public bool isANuclearWar;
    public bool isGeneticVirus;
    public bool isInterplanetaryColonization;
    public bool isNewHuman;
    public bool isFinancialCrisis;

    public EndingInfo()
    {
    }

    /// <summary>
    /// Schedules the first war and plague checks at 500 and the first locust check at 720 in game
    /// time, then clears every flag.
    /// </summary>
    public void Initialize()
    {
        this.nextWartime = Utility.FloatToInt_1000(500f);
        this.nextPlaguetime = Utility.FloatToInt_1000(500);
        this.nextLocusttime = Utility.FloatToInt_1000(720f);

        this.isPre_War = false;
        this.isPre_Plague = false;
        this.isPre_Strike = false;
        this.isPre_Wind = false;

        this.isANuclearWar = false;
        this.isGeneticVirus = false;
        this.isInterplanetaryColonization = false;
        this.isNewHuman = false;
        isFinancialCrisis = false;

        // In the editor two flags start as true. This also disables TriggerGeneticVirus and
        // TriggerSuperHurricane, whose checks bail out when their flag is set.
        if(Utility.IsEditor() != false)
        {
            this.isGeneticVirus = true;
            this.isNewHuman = true;
        }
    }

    /// <summary>
    /// Returns 0 outside gameTimes 5, for types without a high building, or while the type's unlock
    /// flag is unset. Otherwise it returns the same sysId that the matching unlock method
    /// dispatched.
    /// </summary>
    public int GetHighBuildSysIdByType(BuildType type)
    {
        int sysId = 0;

        if (UserData.gameInfo.gameTimes != 5)
        {
            return sysId;
        }

        switch ((int)type)
        {
            case (int)BuildType.War:
                if (this.isANuclearWar)
                {
                    sysId = 1003;
                }
                break;
            case (int)BuildType.Medical:
                if (this.isGeneticVirus)
                {
                    sysId = 1004;
                }
                break;
            case (int)BuildType.Culture:
                if (this.isInterplanetaryColonization)
                {
                    sysId = 1005;
                }
                break;
            case (int)BuildType.Pollution:
                if (this.isNewHuman)
                {
                    sysId = 1006;
                }
                break;
            case (int)BuildType.Money:
                if (this.isFinancialCrisis)
                {
                    sysId = 1007;
                }
                break;
            default:
                break;
        }

        return sysId;
    }
    
    /// <summary>
    /// Re-runs all five unlock checks; each returns at once unless gameTimes is 5 and its flag is
    /// still unset.
    /// </summary>
    public void OnGametimesChange()
    {
        ANuclearWar();
        InterplanetaryColonization();
        GeneticVirus();
        NewHuman();
        FinancialCrisis();
    }

    /// <summary>
    /// Each key re-runs only the checks that read the attribute it names. For example, "addSafe"
    /// runs the two checks that compare safe, and "addEconomic" runs the four that compare
    /// economic. Unknown keys do nothing.
    /// </summary>
    public void CheckEndBuild(string value)
    {
        switch (value)
        {
            case "addSafe":
                ANuclearWar();
                InterplanetaryColonization();
                break;
            case "addHealth":
                GeneticVirus();
                break;
            case "addEconomic":
                ANuclearWar();
                InterplanetaryColonization();
                NewHuman();
                FinancialCrisis();
                break;
            case "addCulture":
                GeneticVirus();
                InterplanetaryColonization();
                NewHuman();
                FinancialCrisis();
                break;
            case "addGreening":
                NewHuman();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Unlocks once, when safe is at least 600 and economic at least 800, then dispatches
    /// HighBuildEvent with the War type and sysId 1003.
    /// </summary>
    private void ANuclearWar()
    {
        if (this.isANuclearWar)
        {
            return;
        }

        if (UserData.gameInfo.gameTimes != 5)
        {
            return;
        }

        if (UserData.gameInfo.safe < 600)
        {
            return;
        }
        if (UserData.gameInfo.economic < 800f)
        {
            return;
        }

        this.isANuclearWar = true;

        JsonData data = new JsonData();
        data["type"] = (int)BuildType.War;
        data["sysId"] = 1003;

        NotiCenter.DispatchEvent(NCEvent.HighBuildEvent, data);
    }

    /// <summary>
    /// Unlocks once when health and culture both reach 500.
    /// </summary>
    private void GeneticVirus()
    {
        if (this.isGeneticVirus)
        {
            return;
        }

        if (UserData.gameInfo.gameTimes != 5)
        {
            return;
        }

        if (UserData.gameInfo.health < 500)
        {
            return;
        }

        if (UserData.gameInfo.culture < 500)
        {
            return;
        }

        this.isGeneticVirus = true;

        JsonData data = new JsonData();
        data["type"] = (int)BuildType.Medical;
        data["sysId"] = 1004;

        NotiCenter.DispatchEvent(NCEvent.HighBuildEvent, data);
    }

    /// <summary>
    /// Has the strictest thresholds: economic 1500, safe 800 and culture 1200.
    /// </summary>
    private void InterplanetaryColonization()
    {
        if (this.isInterplanetaryColonization)
        {
            return;
        }

        if (UserData.gameInfo.gameTimes != 5)
        {
            return;
        }

        if (UserData.gameInfo.economic < 1500f)
        {
            return;
        }
        if (UserData.gameInfo.safe < 800)
        {
            return;
        }
        if (UserData.gameInfo.culture < 1200)
        {
            return;
        }

        this.isInterplanetaryColonization = true;

        JsonData data = new JsonData();
        data["type"] = (int)BuildType.Culture;
        data["sysId"] = 1005;

        NotiCenter.DispatchEvent(NCEvent.HighBuildEvent, data);
    }

    /// <summary>
    /// Needs greening 500, culture 700 and economic 1000.
    /// </summary>
    private void NewHuman()
    {
        if (this.isNewHuman)
        {
            return;
        }

        if (UserData.gameInfo.gameTimes != 5)
        {
            return;
        }

        if (UserData.gameInfo.greening < 500)
        {
            return;
        }

        if (UserData.gameInfo.culture < 700)
        {
            return;
        }

        if (UserData.gameInfo.economic < 1000f)
        {
            return;
        }

        this.isNewHuman = true;

        JsonData data = new JsonData();
        data["type"] = (int)BuildType.Pollution;
        data["sysId"] = 1006;

        NotiCenter.DispatchEvent(NCEvent.HighBuildEvent, data);
    }

    /// <summary>
    /// Needs culture 600 and economic 700.
    /// </summary>
    private void FinancialCrisis()
    {
        if (this.isFinancialCrisis)
        {
            return;
        }

        if (UserData.gameInfo.gameTimes != 5)
        {
            return;
        }

        if (UserData.gameInfo.culture < 600)
        {
            return;
        }

        if (UserData.gameInfo.economic < 700f)
        {
            return;
        }

        this.isFinancialCrisis = true;

        JsonData data = new JsonData();
        data["type"] = (int)BuildType.Money;
        data["sysId"] = 1007;

        NotiCenter.DispatchEvent(NCEvent.HighBuildEvent, data);
    }

    /// <summary>
    /// Because TriggerGeneticVirus ends the game when its flag is unset, each call ends a running
    /// game in gameTimes 5 unless the GeneticVirus unlock was reached first.
    /// </summary>
    public void Update()
    {
        Pre_War();
        TriggerGeneticVirus(0);
    }

    /// <summary>
    /// While the safe exponent is above 0.75 but the culture exponent is below 0.25, it fires and
    /// moves the next check 100 ahead (for example, 520 becomes 620). If the exponents don't match,
    /// nextWartime stays put, so the check repeats on every Update.
    /// </summary>
    private void Pre_War()
    {
        float curTime = UserData.gameInfo.GetCurGameTime();
        if (curTime < Utility.Int_1000ToFloat(this.nextWartime))
        {
            return;
        }

        float safeExponent = UserData.gameInfo.GetSafeExponent();
        if (safeExponent > 0.75f)
        {
            float cultureExponent = UserData.gameInfo.GetCultureExponent();
            if (cultureExponent < 0.25f)
            {
                this.nextWartime = Utility.FloatToInt_1000((curTime + 100));
                this.isPre_War = true;
                ThreatManager.Instance.isShowWarThreat = true;
                NotiCenter.DispatchEvent(NCEvent.DangerousChangeEvent);

                UISkills.ShowWarThreat();
                UserData.historyMap.UnLockById(107);

                UITipCtrl.Tip("触发战争");
            }
        }
    }

    public void Pre_Plague(int popNum, int dieNum)
    {
        float curTime = UserData.gameInfo.GetCurGameTime();
        if (curTime < Utility.Int_1000ToFloat(this.nextPlaguetime))
        {
            return;
        }

        // A death ratio of 20% or more of the population triggers the plague, e.g. 25 deaths in
        // 100 people gives 0.25. popNum is the divisor; zero yields Infinity or NaN instead of
        // throwing, and NaN (no one died of no one) counts as too small.
        float percent = (float)Mathf.Abs(dieNum) / popNum;
        if(percent < 0.2f || float.IsNaN(percent))
        {
            return;
        }

        // Rescheduling 100 ahead and setting isPre_Plague happen only when the ratio passes; that
        // flag is what TriggerZombies requires.
        this.nextPlaguetime = Utility.FloatToInt_1000((curTime + 100));
        this.isPre_Plague = true;
        UserData.historyMap.UnLockById(108);
        UITipCtrl.Tip("触发瘟疫");
        UserData.achievementMap.OnSkillEventUpdateAchievementMap((int)SkillName.light);
        UserData.skillMap.OnLightEvent();

        ParticleManager.instance.ShowPlague();
    }

    /// <summary>
    /// Runs once in gameTimes 5. It sets the flag before calling TriggerFinancialCrisis, so a later
    /// call does not retry even when the game did not end.
    /// </summary>
    public void Pre_Strike()
    {
        if (this.isPre_Strike != false)
        {
            return;
        }

        if (UserData.gameInfo.gameTimes != 5)
        {
            return;
        }

        this.isPre_Strike = true;
        TriggerFinancialCrisis();
    }

    /// <summary>
    /// Runs once in gameTimes 5, like Pre_Strike, and hands off to TriggerSuperHurricane.
    /// </summary>
    public void Pre_Wind()
    {
        if (this.isPre_Wind != false)
        {
            return;
        }

        if (UserData.gameInfo.gameTimes != 5)
        {
            return;
        }

        this.isPre_Wind = true;
        TriggerSuperHurricane();
    }

    /// <summary>
    /// Ends the game only when the war precursor and the nuclear war unlock are both set, the
    /// exponent is below 0.45, and a game is running. It then unlocks history 101 and shows end
    /// scene 1.
    /// </summary>
    public void TriggerANuclearWar(float exponent)
    {
        if (this.isPre_War == false)
        {
            return;
        }

        if (this.isANuclearWar == false)
        {
            return;
        }

        if (exponent >= 0.45f)
        {
            return;
        }

        if (UserData.gameInfo.isGaming == false)
        {
            return;
        }

        UserData.gameInfo.GameOver(false, string.Empty);

        UserData.historyMap.UnLockById(101);

        End.Instance.ShowEnd(1);

        UITipCtrl.Tip("核战争,结束");
    }

    /// <summary>
    /// The reverse of the other endings: the game ends when the GeneticVirus unlock has not been
    /// reached in gameTimes 5.
    /// </summary>
    public void TriggerGeneticVirus(int lightNegativeNum)
    {
        if (this.isGeneticVirus != false)
        {
            return;
        }

        if (UserData.gameInfo.gameTimes != 5)
        {
            return;
        }

        if (UserData.gameInfo.isGaming == false)
        {
            return;
        }

        UserData.gameInfo.GameOver(false, string.Empty);

        UserData.historyMap.UnLockById(102);

        End.Instance.ShowEnd(2);

        UITipCtrl.Tip("基因病毒,结束");
    }

    /// <summary>
    /// Needs the colonization unlock and a popNum of at least 1000.
    /// </summary>
    public void TriggerInterplanetaryColonization(int popNum)
    {
        if (this.isInterplanetaryColonization == false)
        {
            return;
        }

        if (popNum < 1000)
        {
            return;
        }

        if (UserData.gameInfo.isGaming == false)
        {
            return;
        }

        UserData.gameInfo.GameOver(false, string.Empty);

        UserData.historyMap.UnLockById(103);

        End.Instance.ShowEnd(3);

        UITipCtrl.Tip("星际殖民,结束");
    }

    /// <summary>
    /// Needs both the GeneticVirus and NewHuman unlocks and an exponent above 0.5.
    /// </summary>
    public void TriggerNewHuman(float exponent)
    {
        if (this.isGeneticVirus == false)
        {
            return;
        }

        if (this.isNewHuman == false)
        {
            return;
        }

        if (exponent <= 0.5f)
        {
            return;
        }

        if (UserData.gameInfo.isGaming == false)
        {
            return;
        }

        UserData.gameInfo.GameOver(false, string.Empty);

        UserData.historyMap.UnLockById(104);

        End.Instance.ShowEnd(4);

        UITipCtrl.Tip("新人类,结束");
    }

    /// <summary>
    /// Ends the game unless the FinancialCrisis unlock was reached. Like the hurricane and zombie
    /// endings, it passes true and a message to GameOver instead of calling End.Instance.ShowEnd.
    /// </summary>
    private void TriggerFinancialCrisis()
    {
        if (this.isPre_Strike == false)
        {
            return;
        }

        if (this.isFinancialCrisis != false)
        {
            return;
        }

        if (UserData.gameInfo.isGaming == false)
        {
            return;
        }

        UserData.gameInfo.GameOver(true, "触发金融危机,游戏结束");

        UserData.historyMap.UnLockById(105);
    }

    /// <summary>
    /// The hurricane ending is skipped when NewHuman is unlocked, including in the editor,
    /// where that flag starts true.
    /// </summary>
    private void TriggerSuperHurricane()
    {
        if (this.isPre_Wind == false)
        {
            return;
        }

        if (this.isNewHuman != false)
        {
            return;
        }

        if (UserData.gameInfo.isGaming == false)
        {
            return;
        }

        UserData.gameInfo.GameOver(true, "触发超级飓风,游戏结束");

        UserData.historyMap.UnLockById(106);
    }

    /// <summary>
    /// Needs the plague precursor and a lightNegativeNum of at least 30.
    /// </summary>
    public void TriggerZombies(int lightNegativeNum)
    {
        if (this.isPre_Plague == false)
        {
            return;
        }

        if (lightNegativeNum < 30)
        {
            return;
        }

        if (UserData.gameInfo.isGaming == false)
        {
            return;
        }

        UserData.gameInfo.GameOver(true, "触发丧尸,游戏结束");

        UserData.historyMap.UnLockById(109);
    }

    ///<summary>
    ///蝗虫灾害，触发条件：
    ///      污染指数低于0.25,
    ///      食物指数高于0.75
    ///</summary>
    public void TriggerLocust(float foodExponent, float pollutionExponent)
    {
        float curTime = UserData.gameInfo.GetCurGameTime();
        if (curTime < Utility.Int_1000ToFloat(this.nextLocusttime))
        {
            return;
        }

        // A value of -1 means the caller passed no exponent, so the current one is read from
        // gameInfo; the food exponent is handled the same way below.
        if (pollutionExponent == -1)
        {
            pollutionExponent = UserData.gameInfo.GetPollutionExponent();
        }

        if (pollutionExponent >= 0.25f)
        {
            return;
        }

        if (foodExponent == -1)
        {
            foodExponent = UserData.gameInfo.GetFoodExponent();
        }

        if (foodExponent <= 0.75)
        {
            return;
        }

        // Rescheduling happens only when both conditions hold. The disaster then removes 20 to 40
        // percent of Food buildings through RandomRedBuildByType.
        this.nextLocusttime = Utility.FloatToInt_1000((curTime + 100));

        UserData.buildMap.RandomRedBuildByType(20, 40, (int)BuildType.Food);
        UserData.historyMap.UnLockById(110);
        UITipCtrl.Tip("触发蝗虫灾害");

        ParticleManager.instance.ShowLocust();
    }
}

// summary
// 核心指数变化GetExponentFactor_Negative，GetExponentFactor_Positive 变化的数据类
// summary
public class ExponentInfo
{
    public int type;
    public float exponent;

    public ExponentInfo(int type, float exponent)
    {
        this.type = type;
        this.exponent = exponent;
    }
}

// summary
// 一见钟情提醒数据类
// summary
public class FallInLove
{
    public int fallInLoveNum;                  // 结婚人数
    public int childNum;                       // 出生人口
    public int displayNum;                     // 显示数字
    public int id;
    public int checkBackTimes;                 // 检测返回值次数
}
