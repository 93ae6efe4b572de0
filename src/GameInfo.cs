/*
 * Holds the numeric state of one play session and turns it into gameplay: population, couples,
 * resource stats, threat, faith and the era and day clock. Update advances curGameTime each frame
 * and drives day and era changes, faith collection and the per-frame updates of the build, skill
 * and ending systems. Signs arrive through OnNewSign, which raises a stat and spends it on
 * buildings, while building effects flow back into the stats through UpdateBuildAttribute. The
 * Get...Exponent methods turn stat pairs into 0 to 1 scores that decide threat losses, green-space
 * gain and war rewards. Population changes pass through OnlyUpdatePopulationNum, which raises
 * events and can end the game. Update does nothing until Initialize sets isGaming and resets every
 * counter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;

/// <summary>
/// Derives from nothing, so its Update runs only when another object calls it; most mutators return
/// this so calls can be chained.
/// </summary>
public class GameInfo
{

    /// <summary>
    /// 时间偏移量，通过减少游戏时间，来模拟时间流逝
    /// </summary>
    float offsetTime;

    /// <summary>
    /// Seconds of play summed from Time.deltaTime in Update; day boundaries, faith intervals and
    /// build timestamps are all measured against it, and 0 marks a fresh game (see IsNewGame).
    /// </summary>
    float curGameTime;
    public bool isGaming = false;                       //是否正在游戏中
    public int gameId = 0;                              //游戏Id
    public int expectPopulationNum;                     //期望人口数量包含了 fallInLove 中的 childNum
    public int maxPopulationNum;                        //人口上限
    public int censusResult_populationNum;              //上一次人口统计的人数，多少过了，就要记个数，不能用人口移动来统计了
    public int fallInLoveId;                            //相爱的 Id,每一组都要有唯一id，放在 FallInLove 中，主要方便添加小孩人口
    public List<FallInLove> fallInLoveList = new List<FallInLove>();           //正在相爱的人的列表
    public int foodNum;                                 //食物产量
    public int greenSpace;                              //绿地
    public int fightWill;                               //战斗意志
    public int safe;                                    //安全
    public int dangerous;                               //危险
    public int medical;                                 //医学
    public int health;                                  //环境健康度
    public int truth;                                   //真理
    public int culture;                                 //文化
    public int greed;                                   //贪婪
    public int rage;                                    //暴怒
    public int libido;                                  //色欲
    public int gluttony;                                //暴食
    public int natural;                                 //自然
    public int greening;                                //绿化
    public int pollution;                               //污染
    public int foodProduction;                          //食物资源
    public int naturalDisaster;                         //自然灾害
    public int wealth;                                  //财富
    public int economic;                                //经济
    public int cost;                                    //成本


    public List<TipInfo> tipList = new List<TipInfo>(); //顶部 tips 数据
    public List<ThreatData> threatDataList = new List<ThreatData>();
    public List<HumenData> humenDataList = new List<HumenData>();

    public int gameTimes = 1;                           //游戏第几个时代
    public int gameDays = 1;                            //游戏第几天
    public int populationNum = 2;                       //游戏真实预期人口数
    /// <summary>
    /// Cached result of GetDisplayHumenNum(true); UpdateDisplayHumenNum compares against it so only
    /// the difference is sent, and couple creation treats it as the pool of figures available for
    /// animation.
    /// </summary>
    private int mDisplayHumenNum;        //展示人数的数量

    public int faithNum;                                //拥有的信仰值

    public int unbeliefFaithNum;                        //没有生产出来的信仰值（主要用于界面缓动）
    public int maxFaithNum;                             //信仰值上限
    public int curBuildId;                              //当前已创建的建筑物的数量

    /// <summary>
    /// Holds the boundary last announced, so the day sound in UpdateTimesAndDays plays once per
    /// boundary.
    /// </summary>
    public int preDaySeconds;                           //上次播放天数音效的时间节点
    /// <summary>
    /// Only advanced after the final era is exhausted, where it holds the number of started minutes
    /// past 2100 seconds.
    /// </summary>
    public int curUpdateDangerousId;                    //已添加威胁值的标识（大概意思是，每过一分钟就增加一点威胁值）
    /// <summary>
    /// Compared with floor(curGameTime / baseFaithGetIntervalTime) in UpdateFaithTimes; it rises by
    /// at most one per frame.
    /// </summary>
    public int faithColletId;                           //收集了多少次信仰值

    /// <summary>
    /// Resets every session value from SysData.gameConfig and returns this. The three population
    /// counters start equal, so the first growth census measures from the starting population.
    /// </summary>
    public GameInfo Initialize()
    {

        tipList.Clear();
        threatDataList.Clear();
        humenDataList.Clear();

        curGameTime = 0;
        isGaming = true;

        //基础数据
        gameId = UserData.statisticalInfo.UpdateGameId();
        gameTimes = SysData.gameConfig.baseGameTimes;
        gameDays = SysData.gameConfig.baseGameDays;
        preDaySeconds = 0;

        populationNum = SysData.gameConfig.basePopulationNum;
        expectPopulationNum = populationNum;
        censusResult_populationNum = populationNum;
        // populationNum must already be set here because GetDisplayHumenNum(true) derives the
        // figure count from it.
        mDisplayHumenNum = GetDisplayHumenNum(true);
        maxPopulationNum = SysData.gameConfig.baseMaxPopulationNum;

        fallInLoveId = 0;
        // Recreates the list if it was nulled; otherwise the same instance is cleared rather than
        // replaced.
        if (fallInLoveList == null)
        {
            fallInLoveList = new List<FallInLove>();
        }
        else
        {
            fallInLoveList.Clear();
        }

        foodNum = SysData.gameConfig.baseFoodNum;
        greenSpace = SysData.gameConfig.baseGreenSpace;
        fightWill = SysData.gameConfig.baseFightWill;
        safe = SysData.gameConfig.baseSafe;
        dangerous = SysData.gameConfig.baseDangerous;
        curUpdateDangerousId = 0;
        medical = SysData.gameConfig.baseMedical;
        health = SysData.gameConfig.baseHealth;
        truth = SysData.gameConfig.baseTruth;
        culture = SysData.gameConfig.baseCulture;
        greed = SysData.gameConfig.baseGreed;
        rage = SysData.gameConfig.baseRage;
        libido = SysData.gameConfig.baseLibido;
        gluttony = SysData.gameConfig.baseGluttony;
        wealth = SysData.gameConfig.baseWealth;
        economic = SysData.gameConfig.baseEconomic;
        cost = SysData.gameConfig.baseCost;
        natural = SysData.gameConfig.baseNatural;
        pollution = SysData.gameConfig.basePollution;
        greening = SysData.gameConfig.baseGreening;
        foodProduction = SysData.gameConfig.baseFoodProduction;
        naturalDisaster = SysData.gameConfig.baseNaturalDisaster;

        faithNum = SysData.gameConfig.baseFaithNum;
        unbeliefFaithNum = 0;
        faithColletId = 0;
        maxFaithNum = SysData.gameConfig.baseMaxFaithNum;

        curBuildId = 0;

        // PlayerPrefs.GetFloat returns 0 when the key is absent, so a first run has no time
        // offset; SetOffsetTime writes the value that later sessions read here.
        offsetTime = PlayerPrefs.GetFloat("offsetTime");

        return this;
    }

    /// <summary>
    /// Resumes a loaded session: refreshes the figure count and folds the whole pending
    /// unbeliefFaithNum into faithNum in one step, with no maxFaithNum clamp.
    /// </summary>
    public GameInfo GoOn()
    {
        UpdateDisplayHumenNum();

        faithNum += unbeliefFaithNum;
        unbeliefFaithNum = 0;

        Debug.Log("当前游戏时间：" + curGameTime);

        return this;
    }

    /// <summary>
    /// 获得食物产量
    /// </summary>
    public int GetFoodNum()
    {
        // Active strike and greed skills each cut output by their effect percent and
        // foodProduction adds its percent, all summed into one multiplier. Example: foodNum 100,
        // strike 20, no greed, foodProduction 10 gives 100 × (1 − 0.2 + 0.1) = 90; the cast
        // truncates toward zero.
        float value = foodNum;

        float m = 0f;
        float n = 0f;
        if(UserData.skillMap.IsStrike() == true){
            m = UserData.skillMap.GetStrikeEffectNum() / -100f;
        }
        if(UserData.skillMap.IsGreed() == true){
            n = UserData.skillMap.GetGreedEffectNum() / -100f;
        }
        float foodP = this.foodProduction / 100f;
        value *= (1 + m + n + foodP);

        return (int)value;
    }

    /// <summary>
    /// 获得经济产值
    /// </summary>
    public int GetEconomic()
    {
        // Same skill percentages as GetFoodNum but with no production bonus: economic 100 with
        // strike 20 and greed 10 gives 100 × (1 − 0.2 − 0.1) = 70. Percentages summing past 100
        // make the result negative.
        float value = economic;

        float m = 0f;
        float n = 0f;
        if(UserData.skillMap.IsStrike() == true){
            m = UserData.skillMap.GetStrikeEffectNum() / 100f;
        }
        if(UserData.skillMap.IsGreed() == true){
            n = UserData.skillMap.GetGreedEffectNum() / 100f;
        }
        value *= (1 - m - n);
        return (int)value;
    }

    public void SetCurGameTime(float time)
    {
        curGameTime = time;
    }

    public float GetCurGameTime()
    {
        return curGameTime;
    }

    /// <summary>
    /// Only the default divisor of 2 includes offsetTime; any other anitime uses raw curGameTime.
    /// Example: curGameTime 10 and offsetTime 4 give (10 + 4) / 2 = 7, while anitime 5 gives 10 / 5
    /// = 2.
    /// </summary>
    public float GetNormalizedTime(float anitime = 2f)
    {
        float normalizedTime = 0f;
        if ( anitime == 2f ) {
          normalizedTime = (curGameTime + offsetTime) / anitime;
        }else{
          normalizedTime = curGameTime / anitime;
        }
        return normalizedTime;
    }

    /// <summary>
    /// Writes through to PlayerPrefs so Initialize loads the same offset next session.
    /// </summary>
    public void SetOffsetTime ( float offsetTime ) {
      this.offsetTime = offsetTime;
      PlayerPrefs.SetFloat("offsetTime", offsetTime);
    }

    public float GetOffsetTime() {
      return offsetTime;
    }

    /// <summary>
    /// Until the rain sign is unlocked this returns a neutral 50, or 0.5 as a fraction, as every
    /// exponent method does for its own sign. Once unlocked it is food output minus population plus
    /// 50, clamped to 0–100: food 80 and 60 people give 70, or 0.7.
    /// </summary>
    public float GetFoodExponent(bool isPer = true)
    {
        if (!UserData.signInfo.IsUnLockFaithByName("rain"))
        {
            float result = 0.5f;

            if (!isPer)
            {
                result = 50;
            }
            return result;
        }

        float p = 1;
        float offsetValue = 50;

        // p is 1, so the division leaves populationNum unchanged but makes the subtraction
        // floating point.
        float exponent = GetFoodNum() - populationNum / p + offsetValue;

        if (exponent < 0)
        {
            exponent = 0;
        }
        else if (exponent > 100)
        {
            exponent = 100;
        }
        if (!isPer)
        {
            return exponent;
        }
        return exponent / 100;
    }

    /// <summary>
    /// Reduces to populationNum − GetFoodNum() − 10, since p is 1 and 40 − 50 is −10: 100 people
    /// with food 60 give 30, and a negative result is returned as is. Ceil changes nothing because
    /// the operands are whole numbers.
    /// </summary>
    public int GetRemainPopNum()
    {
        float p = 1;
        float offsetValue = 50;

        float normalExponent = 40;
        float confuseExponent = GetFoodNum();

        float resultValue = (normalExponent - offsetValue - confuseExponent) * p + populationNum;

        return (int)Mathf.Ceil(resultValue);
    }

    /// <summary>
    /// Needs the ray sign. Uses GetDangerous, so a shown war threat doubles the danger term: safe
    /// 30 and dangerous 20 give 60, but 40 during a war threat. The threat-loss methods read this
    /// fraction against 0.4.
    /// </summary>
    public float GetSafeExponent(bool isPer = true)
    {
        if (!UserData.signInfo.IsUnLockFaithByName("ray"))
        {
            float result = 0.5f;

            if (!isPer)
            {
                result = 50;
            }
            return result;
        }

        float offsetValue = 50;
        float exponent = safe - GetDangerous() + offsetValue;

        if (exponent < 0)
        {
            exponent = 0;
        }
        else if (exponent > 100)
        {
            exponent = 100;
        }
        if (!isPer)
        {
            return exponent;
        }
        return exponent / 100;
    }

    /// <summary>
    /// Needs the light sign: health minus population plus 50, then lowered by the skill map's
    /// redRandomMedNum before clamping, so that penalty can push the score to 0 but not below.
    /// </summary>
    public float GetMedicalExponent(bool isPer = true)
    {
        if (!UserData.signInfo.IsUnLockFaithByName("light"))
        {
            float result = 0.5f;

            if (!isPer)
            {
                result = 50;
            }
            return result;
        }

        float p = 1;
        float offsetValue = 50;

        float exponent = health - populationNum / p + offsetValue;
        exponent -= UserData.skillMap.redRandomMedNum;

        if (exponent < 0)
        {
            exponent = 0;
        }
        else if (exponent > 100)
        {
            exponent = 100;
        }
        if (!isPer)
        {
            return exponent;
        }
        return exponent / 100;
    }

    /// <summary>
    /// Needs the sound sign. Only the fraction path calls TriggerANuclearWar; a locked sign or
    /// isPer false returns before the ending check, so callers wanting the check must ask for the
    /// fraction.
    /// </summary>
    public float GetCultureExponent(bool isPer = true)
    {
        if (!UserData.signInfo.IsUnLockFaithByName("sound"))
        {
            float result = 0.5f;

            if (!isPer)
            {
                result = 50;
            }
            return result;
        }

        float p = 1;
        float offsetValue = 50;

        float exponent = culture - populationNum / p + offsetValue;

        if (exponent < 0)
        {
            exponent = 0;
        }
        else if (exponent > 100)
        {
            exponent = 100;
        }
        if (!isPer)
        {
            return exponent;
        }

        float perExponent = exponent / 100;

        UserData.endingInfo.TriggerANuclearWar(perExponent);

        return perExponent;
    }

    /// <summary>
    /// Needs the wind sign: greening minus pollution plus 50. UpdateGreenSpace asks for the 0–100
    /// form and multiplies it by a random 2–4.
    /// </summary>
    public float GetPollutionExponent(bool isPer = true)
    {
        if (!UserData.signInfo.IsUnLockFaithByName("wind"))
        {
            float result = 0.5f;

            if (!isPer)
            {
                result = 50;
            }
            return result;
        }

        float offsetValue = 50;
        float exponent = greening - pollution + offsetValue;

        if (exponent < 0)
        {
            exponent = 0;
        }
        else if (exponent > 100)
        {
            exponent = 100;
        }
        if (!isPer)
        {
            return exponent;
        }
        return exponent / 100;
    }

    /// <summary>
    /// Needs the gold sign and compares skill-adjusted GetEconomic with raw cost. As with culture,
    /// only the fraction path reaches TriggerNewHuman.
    /// </summary>
    public float GetEconomicExponent(bool isPer = true)
    {
        if (!UserData.signInfo.IsUnLockFaithByName("gold"))
        {
            float result = 0.5f;

            if (!isPer)
            {
                result = 50;
            }
            return result;
        }

        float offsetValue = 50;
        float exponent = GetEconomic() - cost + offsetValue;

        if (exponent < 0)
        {
            exponent = 0;
        }
        else if (exponent > 100)
        {
            exponent = 100;
        }
        if (!isPer)
        {
            return exponent;
        }

        float perExponent = exponent / 100;

        UserData.endingInfo.TriggerNewHuman(perExponent);

        return perExponent;
    }

    /// <summary>
    /// Stops when no game is running and when deltaTime is 0, which in Unity happens while
    /// timeScale is 0, so a paused game neither advances the clock nor runs the subsystems.
    /// </summary>
    public void Update()
    {

        if (!isGaming)
        {
            return;
        }

        if (Time.deltaTime == 0)
        {
            return;
        }

        // Day handling runs before curGameTime is advanced, so on the first frame after Initialize
        // the time is still 0 and the start-of-game day event fires.
        UpdateTimesAndDays();//循环的比较好
        UpdateFaithTimes();

        UserData.buildMap.Update();
        UserData.skillMap.Update();

        UserData.endingInfo.Update();

        // Time advances last; every check above sees the total as of the previous frame.
        curGameTime += Time.deltaTime;
    }

    /// <summary>
    /// 获取当前是第几个周期
    /// </summary>
    /// <returns></returns>
    public int GetTotalDay()
    {
        // Counts seven days per era: era 2, day 3 gives 1 × 7 + 3 = 10.
        return (gameTimes - 1) * 7 + gameDays;
    }

    /// <summary>
    /// 根据总天数获取消耗程度
    /// </summary>
    public float GetTotalDayConsume()
    {
        // Grows with a base-35 logarithm from 2 to 10: day 1 gives log 0 and so 2, day 10 gives
        // about 2 + 8 × 0.648 ≈ 7.18, day 35 reaches 10, and later days are clamped at 10. It
        // divides stat gains and multiplies building prices throughout the class.
        float min = 2f;
        float max = 10f;
        float result = min;

        float offsetLog = Mathf.Log(GetTotalDay(), 35);
        result += (max - min) * offsetLog;

        if (result < min)
        {
            result = min;
        }
        else if (result > max)
        {
            result = max;
        }

        return result;
    }


    /// <summary>
    /// 随时间推移，获得信仰之力的计算
    /// </summary>
    void UpdateFaithTimes()
    {
        // faithColletId counts intervals already handled and rises by one per frame at most, so
        // after a long frame the skipped intervals are caught up one frame at a time: with a 10 s
        // interval and curGameTime 25, ids 1 and 2 are handled on two successive frames.
        if (Mathf.Floor(curGameTime / SysData.gameConfig.baseFaithGetIntervalTime) > faithColletId)
        {
            faithColletId++;

            // The interval is consumed before this check, so a full bar forfeits that collection
            // instead of deferring it.
            if (faithNum >= maxFaithNum)
            {
                return;
            }

            List<int> addNum = UserData.signInfo.CollectFaithNum(true);

            UIEffects.Instance.PlayCollectFlameEffect(addNum);//产生一个光圈效果，吸入到带角的图标中
        }
    }

    /// <summary>
    /// 计算当前时代与当前天数
    /// </summary>
    public void UpdateTimesAndDays()
    {
        // The entry for the current day is a threshold compared directly with total curGameTime,
        // not with time spent within the day.
        SysEraConfig sysEraConfig = SysData.GetEraConfigById(gameTimes);
        int daySeconds = sysEraConfig.daysSeconds[gameDays];

        // True only before the first Update adds time, so the start event is sent once per new
        // game; a loaded game with nonzero time skips it.
        if (curGameTime == 0)
        {
            //游戏开始
            NotiCenter.DispatchEvent(NCEvent.GameDaysChangeEvent);
            Debug.Log("游戏刚开始特殊处理");
        }

        if (curGameTime >= daySeconds)
        {
            //天数变化

            //代码1：当前天数+1
            int nextDay = gameDays + 1;
            // Count > nextDay means index nextDay exists, so the era has another day; returning
            // here advances at most one day per frame.
            if (sysEraConfig.daysSeconds.Count > nextDay)
            {
                //当前天数小于总天数
                gameDays = nextDay;
                NotiCenter.DispatchEvent(NCEvent.GameDaysChangeEvent);
                UILog.Debug("天数变化");
                UpdateDangerous();

                return;
            }

            //代码2：当前时代+1
            int nextTimes = gameTimes + 1;
            // A null config marks the last era. Moving on resets the day to 1, upgrades all
            // buildings, notifies the ending system and checks the era's target population, which
            // can end the game.
            sysEraConfig = SysData.GetEraConfigById(nextTimes);
            if (sysEraConfig != null)
            {
                gameTimes = nextTimes;
                gameDays = 1;

                NotiCenter.DispatchEvent(NCEvent.GameTimesChangeEvent);
                UILog.Debug("时代、天数变化");
                UpdateDangerous();

                UserData.buildMap.UpAllBuild();

                UserData.endingInfo.OnGametimesChange();

                CheckPopNum();

                return;
            }

            //代码结束之后
            float lastTimeTotalSeconds = 2100f;
            if (curGameTime > lastTimeTotalSeconds)
            {
                int newGapConsume = (int)Mathf.Ceil((curGameTime - lastTimeTotalSeconds) / 60);
                if (newGapConsume != curUpdateDangerousId)
                {
                    curUpdateDangerousId = newGapConsume;
                    UpdateDangerous();
                    Debug.Log("持续更新威胁值" + GetDangerous());
                }
            }
        }
        else if (daySeconds - curGameTime <= 0.75f)
        {
            // In the last 0.75 s before a boundary the day sound plays once: preDaySeconds becomes
            // the upcoming boundary, which stays above curGameTime until that boundary passes, so
            // later frames in the same window skip.
            if (preDaySeconds < curGameTime)
            {
                //播放天数，提示变更
                Debug.Log("播放天数变化");
                preDaySeconds = daySeconds;
                AudioManager.Instance.PlayDays();
            }
        }
    }

    /// <summary>
    /// 判断还有没有没相爱的人口
    /// </summary>
    public bool HasLovePop()
    {
        // People already counted in couples cannot pair again; more than one must remain free to
        // form another pair.
        int freeNum = populationNum - GetFallInLoveNum();

        return freeNum > 1;
    }

    public bool HasShowLovePop()
    {
        // Same test on animated figures: each couple reserves its displayNum figures from
        // mDisplayHumenNum, and at least two must stay free.
        int freeDisplayNum = mDisplayHumenNum - GetAllFallInLoveDisplayNum();

        return freeDisplayNum > 1;// 我擦，上面是 expectPopulationNum 想追赶上真实人数，这里外面需要判断还能有多少个显示人物，为做互相追赶的逻辑
    }

    /// <summary>
    /// 生产新人口
    /// Start new populations
    /// </summary>
    public bool ProducedPairsNum()
    {
        // Fewer than two free people gives zero pairs and no couple.
        int popNum = populationNum - GetFallInLoveNum();

        int pairsNum = popNum / 2;
        if (pairsNum == 0)
        {
            return false;
        }

        // Couple size is random: free people × 1–6 / 10, clamped to 2–40 and halved into 1–20
        // pairs. Example: 30 free with factor 3 gives 9, so 4 pairs, 8 people in love and 4 to 8
        // children.
        float factor = UnityEngine.Random.Range(1f, 6f);
        float offsetValue = popNum * factor / 10;
        int offsetNum = (int)offsetValue;

        if (offsetNum < 2)
        {
            offsetNum = 2;
        }
        else if (offsetNum > 40)
        {
            offsetNum = 40;
        }
        pairsNum = offsetNum / 2;//产生的人口，完全是根据当前人口数量随机计算的 最大的数量是一半

        // Random.Range with int arguments excludes the upper bound, so pairsNum * 2 + 1 lets the
        // child count run from one to two per pair inclusive.
        int childNum = UnityEngine.Random.Range(pairsNum, pairsNum * 2 + 1);
        int fallInLoveDisplayNum = 2;

        // Each couple is shown with two figures; when the free figures run out the pair is refused
        // before any state changes.
        if (fallInLoveDisplayNum + GetAllFallInLoveDisplayNum() > mDisplayHumenNum)
        {
            //要展示的模型必须要足够多
            UILog.Debug("可表现动画人口不足", LogType.ERROR);
            return false;
        }

        UILog.Debug("相爱表现人口数量" + fallInLoveDisplayNum + "  实际生产人口" + childNum, LogType.INFO);

        // Children count toward expectPopulationNum now but only reach populationNum when
        // UpdateNewChild completes this couple.
        expectPopulationNum += childNum;
        fallInLoveId++;
        FallInLove fallInLove = new FallInLove();

        fallInLove.fallInLoveNum = pairsNum * 2;
        fallInLove.childNum = childNum;
        // With two figures this is 1, so the first UpdateNewChild call for this id completes the
        // birth.
        fallInLove.checkBackTimes = fallInLoveDisplayNum / 2;
        fallInLove.id = fallInLoveId;
        fallInLove.displayNum = fallInLoveDisplayNum;
        fallInLoveList.Add(fallInLove);

        // The event carries the id, figure count and couple size; UpdateNewChild and
        // RemoveFallInLoveById later look the couple up by this same id.
        JsonData jd = new JsonData();
        jd["id"] = fallInLoveId;
        jd["displayNum"] = fallInLove.displayNum;
        jd["fallInLoveNum"] = fallInLove.fallInLoveNum;
        NotiCenter.DispatchEvent(NCEvent.UpdateFallInLoveDisplayEvent, jd);

        return true;
    }

    /// <summary>
    /// Each call for a couple counts down checkBackTimes; at zero its children are added through
    /// UpdatePopulationNum, the couple is removed and the human factory is told. Unknown ids do
    /// nothing, and the loop stops at the first match because ids are unique per session.
    /// </summary>
    public GameInfo UpdateNewChild(int id)
    {
        if (fallInLoveList.Count > 0)
        {
            for (int i = 0; i < fallInLoveList.Count; i++)
            {
                if (fallInLoveList[i].id == id)
                {
                    fallInLoveList[i].checkBackTimes--;

                    if (fallInLoveList[i].checkBackTimes <= 0)
                    {
                        UpdatePopulationNum(fallInLoveList[i].childNum);
                        fallInLoveList.RemoveAt(i);
                        FactoryManager.Instance.humenFactory.OnFallInLoveEnd(id);
                    }
                    break;
                }
            }
        }
        return this;
    }

    /// <summary>
    /// Drops a couple without adding its children to populationNum; unknown ids are ignored.
    /// </summary>
    public GameInfo RemoveFallInLoveById(int id)
    {
        if (fallInLoveList.Count > 0)
        {
            for (int i = 0; i < fallInLoveList.Count; i++)
            {
                if (fallInLoveList[i].id == id)
                {
                    fallInLoveList.RemoveAt(i);
                    break;
                }
            }
        }

        return this;
    }

    /// <summary>
    /// floor(log2 n) + 1, rounded down to an even number: 8 gives 4, 4 gives 3 and so 2, 1 gives 1
    /// and so 0.
    /// </summary>
    int GetFallInLoveDisplayNum(int fallInLoveNum)
    {
        int result = (int)(Mathf.Log(fallInLoveNum, 2) + 1);
        if (result % 2 > 0)
        {
            result--;
        }
        return result;
    }

    /// <summary>
    /// Subtracting this sum from populationNum gives the people still free to pair.
    /// </summary>
    public int GetFallInLoveNum()
    {
        int totalNum = 0;
        for (int i = 0; i < fallInLoveList.Count; i++)
        {
            totalNum += fallInLoveList[i].fallInLoveNum;
        }
        return totalNum;
    }

    public int GetAllFallInLoveDisplayNum()
    {
        int totalNum = 0;
        for (int i = 0; i < fallInLoveList.Count; i++)
        {
            totalNum += fallInLoveList[i].displayNum;
        }
        return totalNum;
    }

    /// <summary>
    /// Drops every pending couple, so none of their children are ever added, then asks the skill
    /// map to force a love day.
    /// </summary>
    public void OnAccidentCancelFallInLove()
    {
        fallInLoveList.Clear();

        UserData.skillMap.ForceLoveDay();
    }

    /// <summary>
    /// 威胁值对居民数量的影响
    /// </summary>
    public int RedPopulationNumByDangerou()
    {
        // A safety fraction of 0.4 or more repels the threat; below it the loss grows linearly,
        // reaching the whole population at 0. Example: 100 people at 0.2 lose 100 × 0.2 × 2.5 =
        // 50. Any loss under one person is raised to 1, and the cap keeps it within populationNum.
        // While ray is locked the fraction is 0.5, so every threat is repelled.
        float safeExponent = GetSafeExponent();
        int lossNum = 0;

        if (safeExponent >= 0.4f)
        {
            lossNum = 0;
        }
        else
        {
            lossNum = (int)(populationNum * (0.4f - safeExponent) * 2.5f);

            if (lossNum == 0)
            {
                lossNum = 1;
            }
        }

        if (lossNum > populationNum)
        {
            lossNum = populationNum;
        }

        // Runs even for zero loss, so an OnHumenDie event with changeNum 0 is still sent. dieType
        // 1 separates these deaths from the default 0.
        UpdatePopulationNum(-lossNum, 1);

        if (lossNum > 0)
        {
            UITipCtrl.Tip("防御威胁失败,损失人口:" + lossNum + "人");
        }
        else
        {
            UITipCtrl.Tip("抵御威胁成功");
        }

        return lossNum;
    }

    /// <summary>
    /// Computes the same loss as RedPopulationNumByDangerou without changing population or showing
    /// tips.
    /// </summary>
    public int GetRedPopulationNum()
    {
        float safeExponent = GetSafeExponent();
        int lossNum = 0;

        if (safeExponent >= 0.4f)
        {
            lossNum = 0;
        }
        else
        {
            lossNum = (int)(populationNum * (0.4f - safeExponent) * 2.5f);

            if (lossNum == 0)
            {
                lossNum = 1;
            }
        }

        if (lossNum > populationNum)
        {
            lossNum = populationNum;
        }

        return lossNum;
    }

    /// <summary>
    /// Uses the same 0.4 threshold as the loss methods, so it is true exactly when their loss would
    /// be 0.
    /// </summary>
    public bool IsResistSucceed()
    {
        float safeExponent = GetSafeExponent();

        if (safeExponent >= 0.4f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes a random min–max percent, both ends inclusive, using integer division, then reduces
    /// it by redLoss percent. Example: 200 people at 15% lose 30, and redLoss 50 cuts that to 15.
    /// Losses below one person truncate to 0.
    /// </summary>
    public int RedPopulationNum(int min, int max, int redLoss = 0)
    {
        int redNum = UnityEngine.Random.Range(min, max + 1);
        int lossNum = populationNum * redNum / 100;

        if (redLoss > 0)
        {
            float p = 1 - redLoss / 100f;
            lossNum = (int)(lossNum * p);
        }

        UpdatePopulationNum(-lossNum);

        return lossNum;
    }

    /// <summary>
    /// 只改变人口数，不考虑人口的增减
    /// </summary>
    public GameInfo OnlyUpdatePopulationNum(int changeNum)
    {
        // On a decrease the plague ending hook and CheckIsGameOver run before the change is
        // applied, so this step's game-over test uses the old count.
        if (changeNum < 0)
        {
            UserData.endingInfo.Pre_Plague(populationNum, changeNum);
            CheckIsGameOver();
        }

        populationNum += changeNum;
        UserData.endingInfo.TriggerInterplanetaryColonization(populationNum);

        // Fewer than two people ends the game; the checks below still run, but GameOver returns
        // early once isGaming is false, so only the first end tip is shown.
        if (populationNum < 2)
        {
            GameOver(true, "人口不足,游戏结束。");
        }

        CheckPopNum();

        // The clamp comes after the checks, so they see the raw value, while the event and figure
        // update never see a negative count.
        if (populationNum < 0) { populationNum = 0; }

        JsonData jd = null;

        jd = new JsonData();
        jd["populationNum"] = populationNum;
        jd["addNum"] = changeNum;
        NotiCenter.DispatchEvent(NCEvent.PopChangeEvent, jd);

        UpdateDisplayHumenNum();

        return this;
    }

    /// <summary>
    /// 更新人口数量
    /// 同时会发送人口改变事件
    /// </summary>
    public GameInfo UpdatePopulationNum(int changeNum, int dieType = 0)
    {
        // Order matters: the count and its events change first, then death listeners get the
        // change (zero counts too), then Live buildings are added if the new count reached the
        // cap.
        OnlyUpdatePopulationNum(changeNum);

        RemoveDisplayHumenNum(changeNum, dieType);

        UpdateBuildTypeLive();

        return this;
    }

    /// <summary>
    /// 更新显示人口数
    /// </summary>
    /// <returns></returns>
    public GameInfo UpdateDisplayHumenNum()
    {
        // Sends only the difference: going from 5 to 7 figures sends num 2 with isAdd true. The
        // cache is updated before dispatch, so listeners calling GetDisplayHumenNum() see the new
        // value.
        int currentNum = GetDisplayHumenNum(true);

        if (mDisplayHumenNum != currentNum)
        {
            JsonData jd = new JsonData();
            jd["num"] = Mathf.Abs(currentNum - mDisplayHumenNum);
            jd["isAdd"] = currentNum - mDisplayHumenNum > 0;
            mDisplayHumenNum = currentNum;

            NotiCenter.DispatchEvent(NCEvent.UpdateDisplayPopEvent, jd);
        }

        return this;
    }

    public GameInfo RemoveDisplayHumenNum(int changeNum, int dieType)
    {
        // Gains are ignored here and come through UpdateDisplayHumenNum instead; zero counts as a
        // loss and still fires OnHumenDie.
        if (changeNum <= 0)
        {

            JsonData jd = new JsonData();
            jd["dieType"] = dieType;
            jd["changeNum"] = changeNum;
            NotiCenter.DispatchEvent(NCEvent.OnHumenDie, jd);
        }

        return this;
    }

    /// <summary>
    /// 获得要显示的人口数量
    /// </summary>
    /// <param name="isCalc">如果为true，再根据真实人数做计算</param>
    public int GetDisplayHumenNum(bool isCalc = false)
    {
        // Without isCalc it returns the cache, except that zero population always returns 0. With
        // isCalc up to 5 people show one figure each, and above that the count grows with log2: 37
        // people give 5 + floor(log2 32) = 10, and 6 people give 5 + 0 = 5. The log term is capped
        // at 15, so at most 20 figures appear.
        if (populationNum == 0)
        {
            return 0;
        }

        if (!isCalc)
        {
            return mDisplayHumenNum;
        }

        if (populationNum <= 5)
        {
            return populationNum;
        }

        int n = (int)Mathf.Log(populationNum - 5, 2);
        if (n > 15)
        {
            n = 15;
        }

        return n + 5;
    }

    /// <summary>
    /// Same mapping for any value, leaving the population untouched; values of 5 or less, including
    /// 0 and negatives, come back unchanged.
    /// </summary>
    public int GetDisplayHumenNumByValue(int value)
    {
        if (value <= 5)
        {
            return value;
        }

        int n = (int)Mathf.Log(value - 5, 2);
        if (n > 15)
        {
            n = 15;
        }

        return n + 5;
    }

    /// <summary>
    /// 得到当前改变几号
    /// </summary>
    public int GetPreLevelNeedKillNum()
    {
        // Under 5 figures it returns 1; at 5 figures it returns populationNum − 4, so 6 people
        // give 2 and leave 4; at 6 figures it returns populationNum − 6. Above that it subtracts
        // 2^(figures − 6) + 6: 12 people show 7 figures, and 12 − (2 + 6) = 4, which would leave 8
        // people shown as 6 figures.
        int currentNum = GetDisplayHumenNum(true);

        if (currentNum < 5)
        {
            return 1;
        }

        if (currentNum == 5)
        {
            return populationNum - 4;
        }

        if (currentNum == 6)
        {
            return populationNum - 6;
        }

        int n = (int)Mathf.Pow(2, currentNum - 5 - 1) + 6;

        return populationNum - n;
    }


    /// <summary>
    /// 获取建造id
    /// </summary>
    public int UpdateBuildId()
    {
        // Pre-increment, so the first id after Initialize is 1.
        curBuildId++;
        return curBuildId;
    }


    /// <summary>
    /// 人口的增加决定 生活类型的产出
    /// </summary>
    public GameInfo UpdateBuildTypeLive()
    {
        // Triggers only at or above the cap and then builds overflow / capacity-per-building plus
        // one Live buildings. Example: cap 50, 73 people and 10 capacity per building give 23 / 10
        // = 2, so 3 buildings. The config is chosen by the era offset the build map reports for
        // Live buildings.
        if (populationNum >= maxPopulationNum)
        {
            int offsetGameTimes = UserData.buildMap.GetOffesetGameTimesByType((BuildType.Live));
            SysBuildConfig sysBuildConfig = SysData.GetBuildConfigByGameTimesAndType(offsetGameTimes, (int)BuildType.Live);

            int overflowNum = populationNum - maxPopulationNum;
            int n = overflowNum / sysBuildConfig.effect["addMaxPopulationNum"];

            for (int i = 0, length = n + 1; i < length; i++)
            {
                UserData.buildMap.AddConstruct(sysBuildConfig);//通过生产建筑，提升最大人口数量计算来增加人口上限
            }
        }
        return this;
    }
    /// <summary>
    /// 增加绿地,并计算及生成 植物4的个数 和 食物为n的新建筑
    /// </summary>
    public int UpdateGreenSpace()
    {
        // Gain is a random 2–4 times the 0–100 pollution score, clamped to 20–300: score 50 (also
        // the locked value) with factor 3 gives 150, and score 0 still gives 20. The value is
        // returned so OnRain can feed the same amount into Food building.
        float randomValue = UnityEngine.Random.Range(2f, 4f);
        int greenValue = (int)(randomValue * GetPollutionExponent(false));
        if (greenValue < 20)
        {
            greenValue = 20;
        }
        else if (greenValue > 300)
        {
            greenValue = 300;
        }
        UpdateGreenSpace(greenValue);

        return greenValue;
    }

    public void UpdateGreenSpace(int addNum)
    {
        greenSpace += addNum;
        WaterManager.CreatPlantByGreening(addNum);
        UILog.Debug("获得绿地" + addNum + ",当前绿地总数 greenSpace:" + greenSpace);
    }


    /// <summary>
    /// 绿地的改变决定 食物类的产出
    /// </summary>
    public GameInfo UpdateBuildTypeFood(int addValue)
    {
        // The added value fills partly built Food plots first, carrying any overflow from one plot
        // to the next; whatever remains is cut into whole new buildings of sysValue each plus one
        // partial plot for the rest.
        int offsetGameTimes = UserData.buildMap.GetOffesetGameTimesByType((BuildType.Food));
        SysBuildConfig sysBuildConfig = SysData.GetBuildConfigByGameTimesAndType(offsetGameTimes, (int)BuildType.Food);

        List<BuildInfo> planeList = UserData.buildMap.GetPlaneListByType(BuildType.Food);
        int buildNum = 0;
        if (planeList.Count > 0)
        {
            for (int i = 0; i < planeList.Count; i++)
            {
                planeList[i].curValue += addValue;

                // Overflow is carried on; a plot that is not exceeded absorbs all of addValue, so
                // later plots in the list receive nothing.
                if (planeList[i].curValue > planeList[i].sysValue)
                {
                    addValue = planeList[i].curValue - planeList[i].sysValue;
                    buildNum++;
                }
                else
                {
                    addValue = 0;
                }

                // A filled plot switches to state 2 with start and end times from now to now plus
                // costTime and is handed to PlaneToConstruct. A plot that overflows is counted in
                // both checks, but buildNum is only compared with 1.
                if (planeList[i].curValue >= planeList[i].sysValue)
                {
                    planeList[i].state = 2;
                    planeList[i].starttime = Utility.FloatToInt_1000(curGameTime);
                    planeList[i].endtime = Utility.FloatToInt_1000(curGameTime + sysBuildConfig.costTime);
                    UserData.buildMap.PlaneToConstruct(planeList[i]);

                    buildNum++;
                }
                else
                {
                    //更新显示数量
                    UserData.buildMap.UpdateBuildDisplay(planeList[i]);
                }
            }
        }

        //还有增加的
        if (addValue > 0)
        {
            // Example with sysValue 100 and 250 left: two full buildings, then a plot holding 50;
            // exactly 200 leaves no plot because the loop ends at 0.
            while (addValue > 0)
            {
                if (addValue >= sysBuildConfig.sysValue)
                {
                    UserData.buildMap.AddConstruct(sysBuildConfig);
                    buildNum++;
                }
                else
                {
                    UserData.buildMap.AddPlane(sysBuildConfig, addValue);
                }
                addValue -= sysBuildConfig.sysValue;
            }
        }

        // Shown when no plot filled and no building was added, including when the whole gain only
        // topped up a partial plot.
        if (buildNum < 1)
        {
            UITipCtrl.Tip("环境过低,无法建造食物类建筑。");
        }

        return this;
    }

    /// <summary>
    /// 威胁的”改变“决定 国防类的产出
    /// </summary>
    public GameInfo UpdateFightWill()
    {
        // Gain rises with population and falls as days pass: random 2–4 × population /
        // GetTotalDayConsume(), at least 2 and at most (int)consume × 6. Example: 30 people,
        // factor 3, consume 7.18 give 12.5, truncated to 12, under the cap 7 × 6 = 42.
        // UpdateMedical, UpdateTruth, UpdateNatural and UpdateWealth use the same formula.
        float mutation = UnityEngine.Random.Range(2f, 4f);//种族变异值
        float result = mutation * populationNum / GetTotalDayConsume();

        // The cast binds to GetTotalDayConsume alone, so the cap uses its whole-number part before
        // multiplying.
        int maxValue = (int)GetTotalDayConsume() * 2 * 3;

        if (result <= 2)
        {
            result = 2;
        }
        else if (result > maxValue)
        {
            result = maxValue;
        }

        UpdateFightWill((int)result);

        return this;
    }

    public void UpdateFightWill(int addNum)
    {
        fightWill += addNum;
        UILog.Debug("获得战斗意志数" + addNum + ",当前战斗意志数 fightWill:" + fightWill);
    }

    /// <summary>
    /// 随着天数推移，威胁的变化
    /// </summary>
    public GameInfo UpdateDangerous()
    {
        // Every day or era change first runs the game-over check. The first three days of era 1
        // add no threat; from day 4 of era 1 onward each change adds the era's base amount times
        // the global coefficient and notifies listeners.
        CheckIsGameOver();

        if (gameTimes == 1)
        {
            if (gameDays == 1)
            {
                return this;
            }
            else if (gameDays == 2)
            {
                return this;
            }
            else if (gameDays == 3)
            {
                return this;
            }
        }

        dangerous += SysData.gameConfig.baseDangerousList[gameTimes - 1] * SysData.gameConfig.baseDangerousCoefficient;

        NotiCenter.DispatchEvent(NCEvent.DangerousChangeEvent);

        return this;
    }

    public int GetDangerous()
    {
        // The stored value is never doubled; the factor applies only on read while the war threat
        // is shown, so it vanishes when the flag clears.
        if (ThreatManager.Instance.isShowWarThreat)
        {
            return dangerous * 2;
        }
        return dangerous;
    }


    /// <summary>
    /// 战斗意志的改变决定 国防类的产出
    /// </summary>
    public GameInfo UpdateBuildTypeWar()
    {
        // A War building costs sysValue × whole-number GetTotalDayConsume fighting will, so the
        // price rises with days. Example: sysValue 5 and consume 7.18 give 35, and 80 fighting
        // will buys 2 buildings leaving 10. Medical, Culture, Pollution and Money buildings below
        // follow the same pattern with their own stat.
        int offsetGameTimes = UserData.buildMap.GetOffesetGameTimesByType((BuildType.War));
        SysBuildConfig sysBuildConfig = SysData.GetBuildConfigByGameTimesAndType(offsetGameTimes, (int)BuildType.War);
        int minValue = sysBuildConfig.sysValue * (int)(GetTotalDayConsume());
        int buildNum = fightWill / minValue;

        if (buildNum > 0)
        {
            for (int i = 0; i < buildNum; i++)
            {
                // Each purchase goes through UpdateFightWill, so the spend is logged once per
                // building.
                UpdateFightWill(-minValue);

                UserData.buildMap.AddConstruct(sysBuildConfig);
            }
        }
        else
        {
            UITipCtrl.Tip("人口过少,无法建造国防类建筑。");
        }

        return this;
    }

    /// <summary>
    /// 增加医学,并计算及生成 植物 的个数 和 食物为n的新建筑
    /// </summary>
    public GameInfo UpdateMedical()
    {
        // Same random gain as UpdateFightWill, applied to medical.
        float mutation = UnityEngine.Random.Range(2f, 4f);//种族变异值
        float result = mutation * populationNum / GetTotalDayConsume();

        int maxValue = (int)GetTotalDayConsume() * 2 * 3;

        if (result <= 2)
        {
            result = 2;
        }
        else if (result > maxValue)
        {
            result = maxValue;
        }

        UpdateMedical((int)result);

        return this;
    }

    public void UpdateMedical(int addNum)
    {
        medical += addNum;
        UILog.Debug("获得医学" + addNum + ",当前医学 medical:" + medical);
    }

    /// <summary>
    /// 医学的改变决定 医学类的产出
    /// </summary>
    public GameInfo UpdateBuildTypeMedical()
    {
        int offsetGameTimes = UserData.buildMap.GetOffesetGameTimesByType((BuildType.Medical));
        SysBuildConfig sysBuildConfig = SysData.GetBuildConfigByGameTimesAndType(offsetGameTimes, (int)BuildType.Medical);
        int minValue = sysBuildConfig.sysValue * (int)(GetTotalDayConsume());
        // Medical left below one building's price stays for the next light sign.
        int buildNum = medical / minValue;

        if (buildNum > 0)
        {
            for (int i = 0; i < buildNum; i++)
            {
                UpdateMedical(-minValue);

                UserData.buildMap.AddConstruct(sysBuildConfig);
            }
        }
        else
        {
            UITipCtrl.Tip("人口过少,无法建造医学类建筑。");
        }

        return this;
    }

    /// <summary>
    /// 增加真理,并计算及生成 植物 的个数 和 食物为n的新建筑
    /// </summary>
    public GameInfo UpdateTruth()
    {
        // Same random gain as UpdateFightWill, applied to truth.
        float mutation = UnityEngine.Random.Range(2f, 4f);//种族变异值
        float result = mutation * populationNum / GetTotalDayConsume();

        int maxValue = (int)GetTotalDayConsume() * 2 * 3;

        if (result <= 2)
        {
            result = 2;
        }
        else if (result > maxValue)
        {
            result = maxValue;
        }

        UpdateTruth((int)result);

        return this;
    }

    public void UpdateTruth(int addNum)
    {
        truth += addNum;
        UILog.Debug("获得真理" + addNum + ",当前真理 truth:" + truth);
    }

    /// <summary>
    /// 真理的改变决定 教育类的产出
    /// </summary>
    public GameInfo UpdateBuildTypeCulture()
    {
        int offsetGameTimes = UserData.buildMap.GetOffesetGameTimesByType((BuildType.Culture));
        SysBuildConfig sysBuildConfig = SysData.GetBuildConfigByGameTimesAndType(offsetGameTimes, (int)BuildType.Culture);
        int minValue = sysBuildConfig.sysValue * (int)(GetTotalDayConsume());
        // Culture buildings are paid for with truth, not with culture.
        int buildNum = truth / minValue;

        if (buildNum > 0)
        {
            for (int i = 0; i < buildNum; i++)
            {
                UpdateTruth(-minValue);

                UserData.buildMap.AddConstruct(sysBuildConfig);
            }
        }
        else
        {
            UITipCtrl.Tip("人口过少,无法建造教育类建筑。");
        }

        return this;
    }

    /// <summary>
    /// 增加自然,并计算及生成 植物 的个数 和 食物为n的新建筑
    /// </summary>
    public GameInfo UpdateNatural()
    {
        // Same random gain as UpdateFightWill, applied to natural.
        float mutation = UnityEngine.Random.Range(2f, 4f);//种族变异值
        float result = mutation * populationNum / GetTotalDayConsume();

        int maxValue = (int)GetTotalDayConsume() * 2 * 3;

        if (result <= 2)
        {
            result = 2;
        }
        else if (result > maxValue)
        {
            result = maxValue;
        }

        UpdateNatural((int)result);

        return this;
    }

    public void UpdateNatural(int addNum)
    {
        natural += addNum;
        UILog.Debug("获得自然" + addNum + ",当前自然 natural:" + natural);
    }

    /// <summary>
    /// 自然的改变决定 环境类的产出
    /// </summary>
    public GameInfo UpdateBuildTypePollution()
    {
        int offsetGameTimes = UserData.buildMap.GetOffesetGameTimesByType((BuildType.Pollution));
        SysBuildConfig sysBuildConfig = SysData.GetBuildConfigByGameTimesAndType(offsetGameTimes, (int)BuildType.Pollution);
        int minValue = sysBuildConfig.sysValue * (int)(GetTotalDayConsume());
        // Pollution buildings are paid for with natural.
        int buildNum = natural / minValue;

        if (buildNum > 0)
        {
            for (int i = 0; i < buildNum; i++)
            {
                UpdateNatural(-minValue);

                UserData.buildMap.AddConstruct(sysBuildConfig);
            }
        }
        else
        {
            UITipCtrl.Tip("人口过少,无法建造环境类建筑。");
        }

        return this;
    }

    /// <summary>
    /// 增加财富,并计算及生成 植物 的个数 和 食物为n的新建筑
    /// </summary>
    public GameInfo UpdateWealth()
    {
        // Same random gain as UpdateFightWill, applied to wealth.
        float mutation = UnityEngine.Random.Range(2f, 4f);//种族变异值
        float result = mutation * populationNum / GetTotalDayConsume();

        int maxValue = (int)GetTotalDayConsume() * 2 * 3;

        if (result <= 2)
        {
            result = 2;
        }
        else if (result > maxValue)
        {
            result = maxValue;
        }

        UpdateWealth((int)result);

        return this;
    }

    public void UpdateWealth(int addNum)
    {
        wealth += addNum;
        UILog.Debug("获得财富" + addNum + ",当前财富 wealth:" + wealth);
    }

    /// <summary>
    /// 财富的改变决定 企业类的产出
    /// </summary>
    public GameInfo UpdateBuildTypeMoney()
    {
        int offsetGameTimes = UserData.buildMap.GetOffesetGameTimesByType((BuildType.Money));
        SysBuildConfig sysBuildConfig = SysData.GetBuildConfigByGameTimesAndType(offsetGameTimes, (int)BuildType.Money);
        int minValue = sysBuildConfig.sysValue * (int)(GetTotalDayConsume());
        // Money buildings are paid for with wealth.
        int buildNum = wealth / minValue;

        if (buildNum > 0)
        {
            for (int i = 0; i < buildNum; i++)
            {
                UpdateWealth(-minValue);

                UserData.buildMap.AddConstruct(sysBuildConfig);
            }
        }
        else
        {
            UITipCtrl.Tip("人口过少,无法建造经济类建筑。");
        }

        return this;
    }

    /// <summary>
    /// 改变建筑影响的属性
    /// </summary>
    /// <param name="buildInfo"></param>
    /// <param name="updateNum">-1为减 1为加</param>
    public GameInfo UpdateBuildAttribute(BuildInfo buildInfo, int updateNum = 1)
    {
        // Applies a building's effect table once per call: 1 adds every listed effect and −1
        // removes it, so adding and then removing the same building restores the stats. Any other
        // factor changes nothing, and keys missing from the table are skipped.
        if(updateNum != 1 && updateNum != -1){
            return this;
        }
        SysBuildConfig sysBuildConfig = SysData.GetBuildConfigById(buildInfo.sysId);

        if (sysBuildConfig.effect.ContainsKey("addMaxPopulationNum"))
        {
            int value = sysBuildConfig.effect["addMaxPopulationNum"] * updateNum;
            maxPopulationNum += value;
        }

        // foodNum and foodProduction both fire FoodChangeEvent because both feed GetFoodNum.
        if (sysBuildConfig.effect.ContainsKey("addFoodNum"))
        {
            int value = sysBuildConfig.effect["addFoodNum"] * updateNum;
            foodNum += value;

            NotiCenter.DispatchEvent(NCEvent.FoodChangeEvent);
        }

        if (sysBuildConfig.effect.ContainsKey("addSafe"))
        {
            int value = sysBuildConfig.effect["addSafe"] * updateNum;
            safe += value;

            NotiCenter.DispatchEvent(NCEvent.SafeChangeEvent);
            // Safety, health, economy, culture and greening changes also pass their key to
            // endingInfo.CheckEndBuild.
            UserData.endingInfo.CheckEndBuild("addSafe");
        }

        if (sysBuildConfig.effect.ContainsKey("addHealth"))
        {
            int value = sysBuildConfig.effect["addHealth"] * updateNum;
            health += value;

            NotiCenter.DispatchEvent(NCEvent.HealthChangeEvent);
            UserData.endingInfo.CheckEndBuild("addHealth");
        }


        if (sysBuildConfig.effect.ContainsKey("addPollution"))
        {
            int value = sysBuildConfig.effect["addPollution"] * updateNum;
            pollution += value;

            NotiCenter.DispatchEvent(NCEvent.PollutionChangeEvent);
        }

        if (sysBuildConfig.effect.ContainsKey("addEconomic"))
        {
            int value = sysBuildConfig.effect["addEconomic"] * updateNum;
            economic += value;

            NotiCenter.DispatchEvent(NCEvent.EconomicChangeEvent);
            UserData.endingInfo.CheckEndBuild("addEconomic");
        }

        if (sysBuildConfig.effect.ContainsKey("addCost"))
        {
            int value = sysBuildConfig.effect["addCost"] * updateNum;
            cost += value;

            NotiCenter.DispatchEvent(NCEvent.CostChangeEvent);
        }

        if (sysBuildConfig.effect.ContainsKey("addCulture"))
        {
            int value = sysBuildConfig.effect["addCulture"] * updateNum;
            culture += value;

            NotiCenter.DispatchEvent(NCEvent.CultureChangeEvent);
            UserData.endingInfo.CheckEndBuild("addCulture");
        }

        // Greed, rage, libido, gluttony and natural disaster change with no event and no ending
        // check.
        if (sysBuildConfig.effect.ContainsKey("addGreed"))
        {
            int value = sysBuildConfig.effect["addGreed"] * updateNum;
            greed += value;
        }

        if (sysBuildConfig.effect.ContainsKey("addRage"))
        {
            int value = sysBuildConfig.effect["addRage"] * updateNum;
            rage += value;
        }

        if (sysBuildConfig.effect.ContainsKey("addLibido"))
        {
            int value = sysBuildConfig.effect["addLibido"] * updateNum;
            libido += value;
        }

        if (sysBuildConfig.effect.ContainsKey("addGluttony"))
        {
            int value = sysBuildConfig.effect["addGluttony"] * updateNum;
            gluttony += value;
        }

        if (sysBuildConfig.effect.ContainsKey("addGreening"))
        {
            int value = sysBuildConfig.effect["addGreening"] * updateNum;
            greening += value;

            NotiCenter.DispatchEvent(NCEvent.GreeningChangeEvent);
            UserData.endingInfo.CheckEndBuild("addGreening");
        }

        if (sysBuildConfig.effect.ContainsKey("addFoodProduction"))
        {
            int value = sysBuildConfig.effect["addFoodProduction"] * updateNum;
            foodProduction += value;

            NotiCenter.DispatchEvent(NCEvent.FoodChangeEvent);
        }

        if (sysBuildConfig.effect.ContainsKey("addNaturalDisaster"))
        {
            int value = sysBuildConfig.effect["addNaturalDisaster"] * updateNum;
            naturalDisaster += value;
        }

        return this;
    }


    public GameInfo OnNewSign(string signName)
    {
        // Names not listed fall through and change nothing.
        switch (signName)
        {
            case "love":
                OnLove();
                break;
            case "rain":
                OnRain();
                break;
            case "ray":
                OnRay();
                break;
            case "light":
                OnLight();
                break;
            case "sound":
                OnSound();
                break;
            case "wind":
                OnWind();
                break;
            case "gold":
                OnGold();
                break;
        }
        return this;
    }

    /// <summary>
    /// 殉道者
    /// 产生人口，但是由于特殊事件不一定产生
    /// </summary>
    GameInfo OnLove()
    {
        // The skill map can cancel the love sign; when it returns true no couple is formed.
        if (UserData.skillMap.OnNegLove())
        {
            return this;
        }

        //产生人口
        if (ProducedPairsNum())
        {
            // The effect plays only when a couple was actually created.
            ParticleManager.PlayLove();
        }

        return this;
    }

    /// <summary>
    /// 植物学家
    /// 食物增加，绿地增加，如果食物不足，就产生新的草东西
    /// </summary>
    GameInfo OnRain()
    {
        // The same green-space gain is added to greenSpace and then poured into Food plots.
        ParticleManager.PlayRain();

        UserData.skillMap.OnNegRain();
        UpdateBuildTypeFood(UpdateGreenSpace());
        return this;
    }

    /// <summary>
    /// 军事家
    /// 战斗意志增加，如果战斗意志大于一定数量，会自动产生军营
    /// 防守值增加
    /// </summary>
    GameInfo OnRay()
    {
        // Each non-love sign runs effect, the skill map's negative hook, stat gain and then
        // spending, so the fresh gain is already available for buildings.
        ParticleManager.PlayRay();

        UserData.skillMap.OnNegRay();
        UpdateFightWill();
        UpdateBuildTypeWar();
        return this;
    }

    /// <summary>
    /// 坚毅者
    /// 医学资料增加，并生成医学类建筑（增加环境健康 与 人口上限）
    /// </summary>
    GameInfo OnLight()
    {
        // Light follows the same order with medical as the stat.
        ParticleManager.PlayAdd();
        UserData.skillMap.OnNegLight();
        UpdateMedical();
        UpdateBuildTypeMedical();

        return this;
    }

    /// <summary>
    /// 坚定者
    /// 真理增加，生成教育类建筑
    /// </summary>
    GameInfo OnSound()
    {
        // Sound follows the same order with truth as the stat.
        ParticleManager.PlaySound();
        UserData.skillMap.OnNegSound();
        UpdateTruth();
        UpdateBuildTypeCulture();
        return this;
    }

    /// <summary>
    /// 自然观察者
    /// 自然增加， 生成生态平衡类建筑（增加绿化与同时增加污染）
    /// </summary>
    GameInfo OnWind()
    {
        // Wind follows the same order with natural as the stat.
        ParticleManager.PlayWind();

        UserData.skillMap.OnNegWind();
        UpdateNatural();
        UpdateBuildTypePollution();
        return this;
    }

    /// <summary>
    /// 经济类
    /// 财富增加，生成企业类建筑（同时增加经济产值与成本）
    /// </summary>
    GameInfo OnGold()
    {
        // Gold follows the same order with wealth as the stat.
        ParticleManager.PlayGold();

        UserData.skillMap.OnNegGold();
        UpdateWealth();
        UpdateBuildTypeMoney();
        return this;
    }

    /// <summary>
    /// 计算人口增长率
    /// </summary>
    public float CalPopulationGrowthRate()
    {
        // Change since the last census as a fraction of the current population; it also resets the
        // census, so two calls in a row give the real rate and then 0. Example: census 80, now 100
        // gives 20 / 100 = 0.2. A population of 0 divides floats by zero, giving infinity or NaN
        // instead of an exception.
        int currentNum = populationNum - censusResult_populationNum;//人口统计，增加的人口

        float exponentResult = (float)currentNum / (float)populationNum;

        censusResult_populationNum = populationNum;

        return exponentResult;
    }

    /// <summary>
    /// 计算人口增长率
    /// </summary>
    public int GetPopulationGrowthRate()
    {
        // Not a pure getter: it resets the census through CalPopulationGrowthRate.
        return GetPopulationGrowthRate(CalPopulationGrowthRate());
    }

    /// <summary>
    /// 计算人口增长率
    /// </summary>
    public int GetPopulationGrowthRate(float value)
    {
        // Maps the rate to a level from −3 to 3; boundaries belong to the lower level, so 0.4
        // gives 1, 0.7 gives 2, −0.4 gives −1 and −0.7 gives −2. Exactly 0 and NaN match no branch
        // and keep the default 1.
        int result = 1;

        if (value > 0 && value <= 0.4f)
        {
            result = 1;
        }
        else if (value > 0.4f && value <= 0.7f)
        {
            result = 2;
        }
        else if (value > 0.7f)
        {
            result = 3;
        }
        else if (value < 0 && value >= -0.4f)
        {
            result = -1;
        }
        else if (value < -0.4f && value >= -0.7f)
        {
            result = -2;
        }
        else if (value < -0.7f)
        {
            result = -3;
        }

        return result;
    }


    /// <summary>
    /// 转出信仰值
    /// </summary>
    public GameInfo CollectFaithNum(int num)
    {
        if (num > 0)
        {
            // A positive collection also shows tutorial 8 while it is not yet marked done, then
            // marks it.
            if (!UserData.tutorialInfo.IsDoneTutorial((int)TutorialTyep.Tutorial8))
            {
                UICanvas.Instance.GetUIComponent<UIMain>().uiTutorial.Show(TutorialTyep.Tutorial8);

                UserData.tutorialInfo.DoneTutorial((int)TutorialTyep.Tutorial8);
            }
        }

        // The full amount leaves unbeliefFaithNum even when the clamp below discards part of it.
        faithNum += num;
        unbeliefFaithNum -= num;

        Debug.Log("开始消化unbeliefFaithNum:" + unbeliefFaithNum);

        if (faithNum >= maxFaithNum)
        {
            faithNum = maxFaithNum;
        }

        JsonData jd = new JsonData();
        jd["type"] = 0;//直接收集
        NotiCenter.DispatchEvent(NCEvent.FaithChangeEvent, jd);

        return this;
    }


    /// <summary>
    /// 更新信仰值
    /// </summary>
    public GameInfo UpdateFaithNum(int num)
    {
        // Capped at maxFaithNum and reported as a direct collection, type 0.
        faithNum += num;

        if (faithNum >= maxFaithNum)
        {
            faithNum = maxFaithNum;
        }

        JsonData jd = new JsonData();
        jd["type"] = 0;//直接收集
        NotiCenter.DispatchEvent(NCEvent.FaithChangeEvent, jd);

        return this;
    }

    public GameInfo UpdateFaithNum(int num, int type, string signName)
    {
        // Unlike the one-argument form this neither caps at maxFaithNum nor fixes the type;
        // listeners get the caller's type and sign name.
        faithNum += num;

        JsonData jd = new JsonData();
        jd["type"] = type;
        jd["signName"] = signName;
        NotiCenter.DispatchEvent(NCEvent.FaithChangeEvent, jd);

        return this;
    }

    public bool IsNewGame()
    {
        // True from Initialize until the first Update adds time, unless SetCurGameTime sets a
        // nonzero value.
        return curGameTime == 0;
    }

    void CheckIsGameOver()
    {
        // Skipped in test config, in the editor and in era 1. The test reduces to 2 × population /
        // consume² < 0.5, so the game ends when population falls below consume² / 4: consume 10
        // ends it under 25 people, consume 7.18 under about 12.9.
        if (Config.ISTEST)
        {
            return;
        }

        if (Utility.IsEditor())
        {
            return;
        }

        if (gameTimes == 1)
        {
            return;
        }

        //计算结局的
        float endValue = GetTotalDayConsume() * 2;
        float currentValue = 4 * populationNum / GetTotalDayConsume();
        float exponent = currentValue / endValue;
        UILog.Debug("calcEnd " + exponent);
        if (exponent < 0.5f)
        {
            GameOver(true, "无法继续发展,游戏结束。");
        }
    }

    void CheckPopNum()
    {
        // From the second era on, the era's entry in baseTargetPopNumList, indexed by era − 1, is
        // a minimum population; falling below it ends the game.
        if (gameTimes == 1)
        {
            return;
        }

        int targetPopNum = SysData.gameConfig.baseTargetPopNumList[gameTimes - 1];
        if (targetPopNum > populationNum)
        {
            GameOver(true, "人口不足");
        }
    }

    public void GameOver(bool isShowEndView = false, string tip = "")
    {
        // Runs once, since later calls stop at the isGaming check. All DOTween tweens are killed
        // before saving, and the end view is optional.
        if (!isGaming)
        {
            return;
        }
        DG.Tweening.DOTween.KillAll();
        isGaming = false;

        UserData.SaveGameData();


        if (isShowEndView)
        {
            UICanvas.Instance.GetUIComponent<UIMain>().ShowEndTip(tip);
        }
    }

    #region 获得战斗胜利的加成 计算
    /// <summary>
    /// 获得战斗胜利的加成
    /// </summary>
    public void AddBuildByWarWin()
    {
        // Asking for the culture and economic fractions here also runs their ending checks, and
        // locked signs count as 0.5. The six scores are sorted highest first and the two best
        // building types each get RandomAddBuild(1, 5) buildings; List.Sort is not stable, so tied
        // scores may come out in either order.
        float foodExpo = GetFoodExponent(true);
        float safeExpo = GetSafeExponent(true);
        float metiExpo = GetMedicalExponent(true);
        float cultExpo = GetCultureExponent(true);
        float polluExpo = GetPollutionExponent(true);
        float ecomExpo = GetEconomicExponent(true);

        List<ExponentInfo> expoList = new List<ExponentInfo>();
        expoList.Add(new ExponentInfo((int)BuildType.Money, ecomExpo));
        expoList.Add(new ExponentInfo((int)BuildType.Pollution, polluExpo));
        expoList.Add(new ExponentInfo((int)BuildType.Culture, cultExpo));
        expoList.Add(new ExponentInfo((int)BuildType.Medical, metiExpo));
        expoList.Add(new ExponentInfo((int)BuildType.War, safeExpo));
        expoList.Add(new ExponentInfo((int)BuildType.Food, foodExpo));

        //排序
        expoList.Sort(CompareExponent);

        int addBuildNum1 = RandomAddBuild(1, 5, expoList[0].type);
        int addBuildNum2 = RandomAddBuild(1, 5, expoList[1].type);

        float time = 5;

        // All three tips are scheduled for the same moment, five seconds from now.
        float startTime = UserData.gameInfo.GetCurGameTime() + time;

        string tipStr = UserData.buildMap.GetBuildChangeStr(addBuildNum1, expoList[0].type);
        int playtime = Utility.FloatToInt_1000(startTime);
        UITipCtrl.Tip(tipStr, TipType.Msg, null, null, playtime);

        tipStr = UserData.buildMap.GetBuildChangeStr(addBuildNum2, expoList[1].type);
        playtime = Utility.FloatToInt_1000(startTime);
        UITipCtrl.Tip(tipStr, TipType.Msg, null, null, playtime);

        tipStr = "战争胜利!!";
        playtime = Utility.FloatToInt_1000(startTime);
        UITipCtrl.Tip(tipStr, TipType.Msg, null, null, playtime);
    }

    public int RandomAddBuild(int min, int max, int type)
    {
        // Random.Range with ints excludes max, so (1, 5) yields 1 to 4 buildings. The config is
        // chosen by the current era directly rather than the build map's per-type era offset used
        // by the UpdateBuildType methods.
        int buildNum = UnityEngine.Random.Range(min, max);

        SysBuildConfig sysBuildConfig = SysData.GetBuildConfigByGameTimesAndType(gameTimes, type);//用当前值 严格来说 这里是 对当前产值造成比率的增加才对


        for (int i = 0; i < buildNum; i++)
        {
            Debug.Log(sysBuildConfig);
            UserData.buildMap.AddBuild(sysBuildConfig);
        }

        return buildNum;
    }

    /// <summary>
    /// Compares y to x, so sorting puts higher exponents first; null entries sort after all
    /// non-null ones.
    /// </summary>
    public int CompareExponent(ExponentInfo x, ExponentInfo y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            if (y == null)
            {
                return -1;
            }
            else
            {
                return y.exponent.CompareTo(x.exponent);
            }
        }
    }
    #endregion

    /// <summary>
    /// Returns the day.
    /// </summary>
    /// <returns>The day.</returns>
    public string GetDayStr()
    {
        // 第?天/天
        return string.Format("第{0}天", gameDays);
    }
}
