/*
 * Tracks a disaster value for each skill type, loaded from system JSON into skillDic, and turns
 * those values into timed events. Callers raise a value with the OnNeg methods. When it reaches
 * the skill's sysNegativeNum, the matching event method resets it, sets the skill's endtime and
 * applies population, building and UI effects. Update must run each frame: it advances every open
 * decay window (a flag plus start, end and tick counter) and the love-day, beast, infestation and
 * plague timers. Initialize must run first, because most methods index skillDic by fixed keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using DG.Tweening;

/// <summary>
/// A plain class with no Unity base type, so its owner must call Initialize once and then Update
/// every frame.
/// </summary>
public class SkillMap
{
    /// <summary>
    /// Keyed by skill name. The code reads the fixed keys love, rain, ray, light, sound, wind and
    /// gold, and indexing a key the loaded JSON lacks throws KeyNotFoundException. Initialize
    /// replaces the whole dictionary.
    /// </summary>
    public Dictionary<string,SkillInfo> skillDic =new Dictionary<string, SkillInfo>();
      

    /// <summary>
    /// Length of every decay window, including the hunger and disease windows. It goes through
    /// Utility.FloatToInt_1000 before being added to a stored start time.
    /// </summary>
    public int negBaseDuration =30;       //负面效果基础持续时间
    

    /// <summary>
    /// Each disaster type keeps the same four fields: a flag for an open decay window, the window's
    /// stored start and end, and a count of adjustment ticks since the start. A tick fires only
    /// when elapsed time has reached the count, and at most one fires per call. Each tick can move
    /// the end earlier.
    /// </summary>
    public bool isShowNegLove;
    public int loveStarttime;
    public int loveEndtime;
    public int calcLoveTimes; //计算自然计数

    public bool isShowNegRain;
    public int rainStarttime;
    public int rainEndtime;
    public int calcRainTimes; //计算自然计数

    public bool isShowNegHunger;
    public int hungerStarttime;
    public int hungerEndtime;
    public int calcHungerTimes; //计算自然计数

    public bool isShowNegRay;
    public int rayStarttime;
    public int rayEndtime;
    public int calcRayTimes; //计算自然计数

    public bool isShowNegLight;
    public int lightStarttime;
    public int lightEndtime;
    public int calcLightTimes; //计算自然计数

    public bool isShowNegDisease;
    public int diseaseStarttime;
    public int diseaseEndtime;
    public int calcDiseaseTimes; //计算自然计数

    public bool isShowNegSound;
    public int soundStarttime;
    public int soundEndtime;
    public int calcSoundTimes; //计算自然计数

    public bool isShowNegWind;
    public int windStarttime;
    public int windEndtime;
    public int calcWindTimes; //计算自然计数

    public bool isShowNegGold;
    public int goldStarttime;
    public int goldEndtime;
    public int calcGoldTimes; //计算自然计数

    public int onLovePopNum; //欲望之夜人数
    public int onLoveAddPopId; //欲望之夜增长人口ID
    public int startLoveTime; //欲望之夜开始时间

    /// <summary>
    /// True while Update pays love-day population growth. Set by OnLoveEvent and cleared by
    /// EndLoveDay.
    /// </summary>
    public bool isAllLove;


    public bool isInInfestation; //是否在鼠患中
    public bool isUpdateInfestationTog;  //更新鼠患
    public int preUpdatetime; //更新开始时间

    public int infestationNum;  //重新更新批次次数

    /// <summary>
    /// Set to a random value from 10 to 30 inclusive when an infestation begins. Initialize sets it
    /// back to 0.
    /// </summary>
    public int redRandomMedNum;

    public bool isUpdateBeastTog;    //更新野生动物出没
    public bool isBeast;             //是否野生动物出没
    public int preUpdateBeasttime;   //更新野生动物出没开始时间
    public int beastNum;             //野生动物出没批次次数

    public bool isUpdatePlagueTog;    //瘟疫
    public int preUpdatePlaguetime;   //瘟疫开始时间
    /// <summary>
    /// Percentage of the population at risk while the plague runs. OnLightEvent starts it at 100,
    /// and each plague step lowers it by 10 or 20. If it is still above 0 when the light skill's
    /// endtime passes, it is applied as deaths.
    /// </summary>
    public int plagueRadio;


    /// <summary>
    /// Game-time intervals between love-day growth steps and between plague steps.
    /// </summary>
    float loveDuration = 5;
    float plagueDuration=5;
    /// <summary>
    /// Resets every flag and timer, then rebuilds skillDic from the allSysSkillList node of the
    /// system info JSON. Because the dictionary is rebuilt from JSON, bonuses added by an earlier
    /// call are dropped before AddAchievementAwards applies them again, so repeated calls do not
    /// stack them.
    /// </summary>
    public void Initialize()
    {
        isUpdatePlagueTog = false;
        preUpdatePlaguetime = 0;
        plagueRadio = 0;

        isUpdateBeastTog = false;
        isBeast = false;
        preUpdateBeasttime = 0;

        isInInfestation = false;
        isUpdateInfestationTog = false;
        preUpdatetime = 0;
        infestationNum = 0;
        beastNum = 0;
        redRandomMedNum = 0;

        isShowNegLove = false;
        loveStarttime=loveEndtime=calcLoveTimes= 0;

        isShowNegRain = false;
        rainStarttime = rainEndtime = calcRainTimes =0;

        isShowNegHunger = false;
        hungerStarttime = hungerEndtime = calcHungerTimes = 0;

        isShowNegRay = false;
        rayStarttime = rayEndtime = calcRayTimes = 0;

        isShowNegLight = false;
        lightStarttime = lightEndtime = calcLightTimes = 0;

        isShowNegDisease = false;
        diseaseStarttime = diseaseEndtime = calcDiseaseTimes = 0;

        isShowNegSound = false;
        soundStarttime = soundEndtime = calcSoundTimes = 0;

        isShowNegWind = false;
        windStarttime = windEndtime = calcWindTimes = 0;

        isShowNegGold = false;
        goldStarttime = goldEndtime = calcGoldTimes = 0;

        isAllLove = false;
        startLoveTime = onLovePopNum = onLoveAddPopId = 0;

        TextAsset sysInfoText = Utility.Load<TextAsset>(Config.sysInfoPath);
        JsonData sysInfoJson = JsonMapper.ToObject(sysInfoText.text);
        skillDic =
            JsonMapper.ToObject<Dictionary<string,SkillInfo>>(sysInfoJson["allSysSkillList"].ToJson());
        // Must come after the load, because it edits the freshly loaded SkillInfo entries in
        // place.
        AddAchievementAwards();
    }

    /// <summary>
    /// For each skill, checks two achievements whose ids come from the skill id: 2000 + id for
    /// unlocking and 2100 + id for finishing, so skill id 3 checks 2003 and 2103. Each completed
    /// one whose config has a skill reward adds its duration bonus to duration, or, when there is
    /// none, its redLoss bonus to effectNum. Both achievements can add to the same skill.
    /// </summary>
    private void AddAchievementAwards()
    {
        foreach (var item in skillDic)
        {
            int unlockSkillAchieId = 2000 + item.Value.id;
            int finishSkillAchieId= 2100 + item.Value.id;

            AchievementInfo unlockSkillAchieve= UserData.achievementMap.GetAchievementInfoById(unlockSkillAchieId);
            AchievementInfo finishSkillAchieve= UserData.achievementMap.GetAchievementInfoById(finishSkillAchieId);

            if (unlockSkillAchieve.isDone)
            {
                SysAchievementConfig sacc = SysData.GetSysAchievementConfigById(unlockSkillAchieId);
                if (sacc.rewards.ContainsKey("skill"))
                {
                    if (sacc.rewards["skill"].ContainsKey("duration"))
                    {
                        item.Value.duration += sacc.rewards["skill"]["duration"];
                    }
                    else if(sacc.rewards["skill"].ContainsKey("redLoss"))
                    {
                        item.Value.effectNum += sacc.rewards["skill"]["redLoss"];
                        UnityEngine.Debug.Log("暴乱减损失"+ sacc.rewards["skill"]["redLoss"]);
                    }
                }
            }

            if (finishSkillAchieve.isDone)
            {
                SysAchievementConfig sacc = SysData.GetSysAchievementConfigById(finishSkillAchieId);
                if (sacc.rewards.ContainsKey("skill"))
                {
                    if (sacc.rewards["skill"].ContainsKey("duration"))
                    {
                        item.Value.duration += sacc.rewards["skill"]["duration"];
                    }
                    else if (sacc.rewards["skill"].ContainsKey("redLoss"))
                    {
                        item.Value.effectNum += sacc.rewards["skill"]["redLoss"];
                    }
                }
            }
        }

        // The particle timers are pushed only if the particle manager exists. They receive the
        // rain and wind durations after the bonuses above were added.
        if (ParticleManager.instance)
        {
            ParticleManager.floodtime = GetSkillDuration(SkillName.rain.ToString());
            ParticleManager.windtime = GetSkillDuration(SkillName.wind.ToString());
            UnityEngine.Debug.Log("水" + ParticleManager.floodtime);
            UnityEngine.Debug.Log("风" + ParticleManager.windtime);
        }

    }

    /// <summary>
    /// Adds 1 to 3 to the love value (Random.Range with int arguments excludes 4). It fires the
    /// love event once the value reaches sysNegativeNum, opens a decay window if none is open and
    /// the value is still positive, and then broadcasts the value. The return value says whether
    /// the threshold was reached, judged from the value before the event reset it.
    /// </summary>
    public bool OnNegLove()
    {
        string key = "love";
        int addNum = UnityEngine.Random.Range(1, 4);
        skillDic[key].negativeNum += addNum;

        int negNum = skillDic[key].negativeNum;
        int sysNegNum = skillDic[key].sysNegativeNum;
        UILog.Debug("当前欲望之夜灾害值" + negNum, LogType.INFO);

        if(negNum >= sysNegNum)
        {
            OnLoveEvent();
        }

        // After a successful love event the value is 0, so no window opens. If the event returned
        // early because of low population, the value stays at or over the threshold, and the next
        // call fires the event again.
        if (!isShowNegLove && skillDic[key].negativeNum>0)
        {
            isShowNegLove = true;
            int nowTime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime());
            loveStarttime = nowTime;
            loveEndtime = nowTime + Utility.FloatToInt_1000(negBaseDuration);
            calcLoveTimes = 0;
            FactoryManager.Instance.humenFactory.FreshHumenNegative((int)NegType.Love);
        }

        OnNegativeNumLoveChange();
        return negNum >= sysNegNum;
    }

    //欲望之夜灾害值变化
    void OnNegativeNumLoveChange()
    {
        string key = "love";
        // The payload holds the type code plus the current and threshold values.
        // RedNegByNameAndNum sends the same shape for love, ray and gold.
        JsonData jd = new JsonData();
        jd["type"] = (int)NegType.Love;
        jd["negativeNum"] = skillDic[key].negativeNum;
        jd["sysNegativeNum"] = skillDic[key].sysNegativeNum;

        NotiCenter.DispatchEvent(NCEvent.NegativeNumChange, jd);
    }

    /// <summary>
    /// Same flow as OnNegLove, but with no change broadcast and no humen marker. In the editor the
    /// value is forced to 15 after the increment, so the threshold test sees 15 rather than the
    /// accumulated total.
    /// </summary>
    public void OnNegRain()
    {
        string key = "rain";

        int addNum = UnityEngine.Random.Range(1, 4);
        skillDic[key].negativeNum += addNum;

        if (Utility.IsEditor())
        {
            skillDic[key].negativeNum = 15;
        }

        int negNum = skillDic[key].negativeNum;
        int sysNegNum = skillDic[key].sysNegativeNum;
        // Water rises by the random increment, not by the editor-forced value. RedNegByNameAndNum
        // later lowers water by the same amount it subtracts from the value.
        WaterManager.AddWater(addNum);
        UILog.Debug("当前洪涝灾害值" + negNum, LogType.INFO);

        if (negNum >= sysNegNum)
        {
            OnRainEvent();
        }

        if (!isShowNegRain && skillDic[key].negativeNum > 0)
        {
            isShowNegRain = true;
            int nowTime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime());
            rainStarttime = nowTime;
            rainEndtime = nowTime + Utility.FloatToInt_1000(negBaseDuration);
            calcRainTimes = 0;
        }
    }

    /// <summary>
    /// Starts a hunger countdown and shows the hunger marker. A call while a countdown is already
    /// running does nothing, so the window is never extended. CalcHungerNeg ends the countdown and
    /// applies the loss once the end time passes.
    /// </summary>
    public void OnHunger()
    {
        if (isShowNegHunger)
        {
            return;
        }

        FactoryManager.Instance.humenFactory.FreshHumenNegative((int)NegType.Hunger);
        isShowNegHunger = true;
        calcHungerTimes = 0;
        int nowTime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime());
        hungerStarttime = nowTime;
        hungerEndtime = nowTime + Utility.FloatToInt_1000(negBaseDuration);
    }

    /// <summary>
    /// Ends the countdown with no population loss and does nothing if no countdown is running.
    /// CalcHungerNeg also calls it just before OnHungerEvent.
    /// </summary>
    public void OnUnHunger()
    {
        if (!isShowNegHunger)
        {
            return;
        }
        FactoryManager.Instance.humenFactory.HideHumenNegative((int)NegType.Hunger);
        isShowNegHunger = false;
        calcHungerTimes = 0;
        hungerStarttime = 0;
        hungerEndtime = 0;
    }

    /// <summary>
    /// Same flow as OnNegLove for the ray value. OnRayEvent clears both isShowNegRay and the value,
    /// so crossing the threshold leaves no window open.
    /// </summary>
    public void OnNegRay()
    {
        string key = "ray";
        int addNum = UnityEngine.Random.Range(1, 4);
        skillDic[key].negativeNum += addNum;

        int negNum = skillDic[key].negativeNum;
        int sysNegNum = skillDic[key].sysNegativeNum;
        UILog.Debug("当前暴乱灾害值" + negNum, LogType.INFO);

        if (negNum >= sysNegNum)
        {
            OnRayEvent();
        }

        if (!isShowNegRay && skillDic[key].negativeNum > 0)
        {
            isShowNegRay = true;
            int nowTime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime());
            rayStarttime = nowTime;
            rayEndtime = nowTime + Utility.FloatToInt_1000(negBaseDuration);
            calcRayTimes = 0;
            FactoryManager.Instance.humenFactory.FreshHumenNegative((int)NegType.Ray);
        }

        OnNegativeNumRayChange();
    }

    //暴乱灾害值变化
    void OnNegativeNumRayChange()
    {
        string key = "ray";
        JsonData jd = new JsonData();
        jd["type"] = (int)NegType.Ray;
        jd["negativeNum"] = skillDic[key].negativeNum;
        jd["sysNegativeNum"] = skillDic[key].sysNegativeNum;

        NotiCenter.DispatchEvent(NCEvent.NegativeNumChange, jd);
    }

    /// <summary>
    /// Raises the light value and passes the new total to endingInfo.TriggerZombies. Unlike the
    /// other OnNeg methods, it tests no threshold and fires no event here; it only opens a decay
    /// window.
    /// </summary>
    public void OnNegLight()
    {
        string key = "light";
        int addNum = UnityEngine.Random.Range(1, 4);
        skillDic[key].negativeNum += addNum;

        int negNum = skillDic[key].negativeNum;
        int sysNegNum = skillDic[key].sysNegativeNum;

        UserData.endingInfo.TriggerZombies(negNum);

        UILog.Debug("当前疾病灾害值" + negNum, LogType.INFO);

        if (!isShowNegLight && skillDic[key].negativeNum > 0)
        {
            isShowNegLight = true;
            int nowTime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime());
            lightStarttime = nowTime;
            lightEndtime = nowTime + Utility.FloatToInt_1000(negBaseDuration);
            calcLightTimes = 0;
        }
    }

    /// <summary>
    /// Starts a disease cycle. Unlike hunger, the cycle repeats: each time its window closes,
    /// CalcDiseaseNeg opens a new one and applies a loss, until OnUnDisease is called.
    /// </summary>
    public void OnDisease()
    {
        if (isShowNegDisease)
        {
            return;
        }

        FactoryManager.Instance.humenFactory.FreshHumenNegative((int)NegType.Disease);
        isShowNegDisease = true;
        calcDiseaseTimes = 0;
        int nowTime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime());
        diseaseStarttime = nowTime;
        diseaseEndtime = nowTime + Utility.FloatToInt_1000(negBaseDuration);
    }

    /// <summary>
    /// Stops the disease cycle and hides its marker. Does nothing when no cycle is running.
    /// </summary>
    public void OnUnDisease()
    {
        if (!isShowNegDisease)
        {
            return;
        }
        FactoryManager.Instance.humenFactory.HideHumenNegative((int)NegType.Disease);
        isShowNegDisease = false;
        calcDiseaseTimes = 0;
        diseaseStarttime = 0;
        diseaseEndtime = 0;
    }

    /// <summary>
    /// Same flow for the strike value, with no marker and no broadcast. OnSoundEvent resets the
    /// value but not the flag, so a window that was already open keeps running.
    /// </summary>
    public void OnNegSound()
    {
        string key = "sound";
        int addNum = UnityEngine.Random.Range(1, 4);
        skillDic[key].negativeNum += addNum;

        int negNum = skillDic[key].negativeNum;
        int sysNegNum = skillDic[key].sysNegativeNum;
        UILog.Debug("当前罢工灾害值" + negNum, LogType.INFO);

        if (negNum >= sysNegNum)
        {
            OnSoundEvent();
        }

        if (!isShowNegSound && skillDic[key].negativeNum > 0)
        {
            isShowNegSound = true;
            int nowTime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime());
            soundStarttime = nowTime;
            soundEndtime = nowTime + Utility.FloatToInt_1000(negBaseDuration);
            calcSoundTimes = 0;
        }
    }

    /// <summary>
    /// Same flow as OnNegRain, including the editor override to 15, but without any water change.
    /// </summary>
    public void OnNegWind()
    {
        string key = "wind";
        int addNum = UnityEngine.Random.Range(1, 4);
        skillDic[key].negativeNum += addNum;

        if(Utility.IsEditor())
        {
            skillDic[key].negativeNum = 15;
        }

        int negNum = skillDic[key].negativeNum;
        int sysNegNum = skillDic[key].sysNegativeNum;

        UILog.Debug("当前风暴灾害值" + negNum, LogType.INFO);

        if (negNum >= sysNegNum)
        {
            OnWindEvent();
        }

        if (!isShowNegWind && skillDic[key].negativeNum > 0)
        {
            isShowNegWind = true;
            int nowTime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime());
            windStarttime = nowTime;
            windEndtime = nowTime + Utility.FloatToInt_1000(negBaseDuration);
            calcWindTimes = 0;
        }
    }

    /// <summary>
    /// Same flow as OnNegRay for the gold value. OnGoldEvent clears both the flag and the value,
    /// and the new total is broadcast in every case.
    /// </summary>
    public void OnNegGold()
    {
        string key = "gold";
        int addNum = UnityEngine.Random.Range(1, 4);
        skillDic[key].negativeNum += addNum;

        int negNum = skillDic[key].negativeNum;
        int sysNegNum = skillDic[key].sysNegativeNum;
        UILog.Debug("当前贪婪灾害值" + negNum, LogType.INFO);

        if (negNum >= sysNegNum)
        {
            OnGoldEvent();
        }

        if (!isShowNegGold && skillDic[key].negativeNum > 0)
        {
            isShowNegGold = true;
            int nowTime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime());
            goldStarttime = nowTime;
            goldEndtime = nowTime + Utility.FloatToInt_1000(negBaseDuration);
            calcGoldTimes = 0;
            FactoryManager.Instance.humenFactory.FreshHumenNegative((int)NegType.Gold);
        }

        OnNegativeNumGoldChange();
    }

    //贪婪灾害值变化
    void OnNegativeNumGoldChange()
    {
        string key = "gold";
        JsonData jd = new JsonData();
        jd["type"] = (int)NegType.Gold;
        jd["negativeNum"] = skillDic[key].negativeNum;
        jd["sysNegativeNum"] = skillDic[key].sysNegativeNum;

        NotiCenter.DispatchEvent(NCEvent.NegativeNumChange, jd);
    }

    //欲望之夜事件
    void OnLoveEvent()
    {
        string key = "love";
        // The achievement is counted before the population check, so it updates even when no love
        // day starts.
        UserData.achievementMap.OnSkillEventUpdateAchievementMap((int)SkillName.love);
        onLovePopNum = UserData.gameInfo.populationNum;
        // With fewer than two people, no love day starts and the value is not reset, so it stays
        // over the threshold.
        if (onLovePopNum < 2)
        {
            return;
        }

        onLoveAddPopId = 0;
        startLoveTime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime());
        isAllLove = true;
        skillDic[key].negativeNum = 0;
        OnNegativeNumLoveChange();
        FactoryManager.Instance.humenFactory.HideHumenNegative((int)NegType.Love);
        // endtime serves IsLove and the skill UI. The love day itself is ended by EndLoveDay from
        // Update, once duration has passed since startLoveTime.
        skillDic[key].endtime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime() + skillDic[key].duration);
        UISkills.ShowSkill((int)SkillName.love, 1);
        FactoryManager.Instance.humenFactory.OnAllFallInLove();
    }
    //结束爱情日
    public void ForceLoveDay()
    {
        // A forced end clears endtime and isAllLove without the duration check, so growth steps
        // stop at once.
        EndLoveDay(isFource: true);
        UISkills.HideSkill((int)SkillName.love);
    }

    //洪涝事件
    void OnRainEvent()
    {
        string key = "rain";
        skillDic[key].negativeNum = 0;
        // The end is the current game time plus the skill's duration, including any achievement
        // bonus, stored through FloatToInt_1000. IsRain reads it back.
        skillDic[key].endtime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime() + skillDic[key].duration);
        UISkills.ShowSkill((int)SkillName.rain, 1);
        //下雨
        UserData.achievementMap.OnSkillEventUpdateAchievementMap((int)SkillName.rain);
        WaterManager.RemoveAll(false);
        ParticleManager.PlayFlood();
        FactoryManager.Instance.humenFactory.OnFlood();

        ThreatManager.Instance.OnFlood();

        // Building damage and population loss use fixed arguments here, while OnRayEvent takes
        // them from the skill entry. endTime is passed to the building call and as the tip's
        // playtime.
        int redCount = 5;
        int redSetNum = 15;
        int endTime = skillDic[key].endtime;
        UserData.buildMap.RandomRedBuild(redCount, redSetNum, 0, endTime);

        int lossNum = UserData.gameInfo.RedPopulationNum(10, 30, 0);
        string title = "洪涝爆发,损失人口:" + lossNum + "人";
        UITipCtrl.Tip(title, TipType.Msg, playtime: endTime);
    }

    public void OnHungerEvent()
    {
        // Subtracts whatever GetRemainPopNum reports and shows that same count in the tip.
        int lossNum = UserData.gameInfo.GetRemainPopNum();
        UITipCtrl.Tip("饥饿爆发,损失人口:" + lossNum + "人", TipType.Msg);
        UserData.gameInfo.UpdatePopulationNum(-lossNum);
    }

    //暴乱
    void OnRayEvent()
    {
        string key = "ray";
        // Clears the window flag as well as the value, so the ray marker and its decay both stop
        // at once.
        isShowNegRay = false;
        skillDic[key].negativeNum = 0;

        FactoryManager.Instance.humenFactory.HideHumenNegative((int)NegType.Ray);
        skillDic[key].endtime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime() + skillDic[key].duration);
        UserData.achievementMap.OnSkillEventUpdateAchievementMap((int)SkillName.ray);
        UISkills.ShowSkill((int)SkillName.ray, 1);

        // effectNum, which redLoss achievement rewards can raise, is passed as the third argument
        // to both the population call and the building call.
        int lossNum = UserData.gameInfo.RedPopulationNum(skillDic[key].minEffectNum, skillDic[key].maxEffectNum, skillDic[key].effectNum);
        UITipCtrl.Tip("自相残杀,损失人口:" + lossNum + "人", TipType.Msg);
        UserData.buildMap.RandomRedBuild(5, 15, skillDic[key].effectNum);
    }

    /// <summary>
    /// Starts the plague. It marks everyone as plagued, sets plagueRadio to 100 and records the
    /// step base time, so the first UpdatePlagueInfo step comes plagueDuration after this call. The
    /// light skill's endtime is the deadline at which any remaining plagueRadio becomes deaths.
    /// </summary>
    public void OnLightEvent()
    {
        string key = "light";
        skillDic[key].endtime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime() + skillDic[key].duration);
        UISkills.ShowSkill((int)SkillName.light, 1);

        FactoryManager.Instance.humenFactory.SetAllPlague(true);
        isUpdatePlagueTog = true;
        preUpdatePlaguetime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime());

        plagueRadio = 100;        
    }

    /// <summary>
    /// Runs one plague step every plagueDuration of game time. A medical exponent above 0.5 cuts
    /// plagueRadio by 20, one from 0.25 to 0.5 cuts it by 10, and a lower one leaves it unchanged.
    /// At 0 everyone is cured and nobody dies. With 0.6 on every step, 100 reaches 0 after five
    /// steps, 25 units after the start. Otherwise, when the deadline passes, deaths are the
    /// population times plagueRadio / 100, truncated.
    /// </summary>
    void UpdatePlagueInfo(float time)
    {
        if (isUpdatePlagueTog)
        {
            float lastUpdateTime = Utility.Int_1000ToFloat(preUpdatePlaguetime);
            if (time >= lastUpdateTime + plagueDuration)
            {
                preUpdatePlaguetime = Utility.FloatToInt_1000(time);

                float medicalExponent = UserData.gameInfo.GetMedicalExponent(true);
                if (medicalExponent > 0.5f)
                {
                    plagueRadio -= 20;
                }
                else if (medicalExponent >= 0.25f && medicalExponent <= 0.5f)
                {
                    plagueRadio -= 10;
                }

                if (plagueRadio <= 0)
                {
                    isUpdatePlagueTog = false;
                    plagueRadio = 0;
                    preUpdatePlaguetime = 0;
                    FactoryManager.Instance.humenFactory.SetAllPlague(false);
                    return;
                }

                // The deadline is checked only on step ticks, so deaths land on the first step at
                // or after the light endtime. Example: 47 people at 60 gives 28.2, so 28.
                if (time >= Utility.Int_1000ToFloat(skillDic["light"].endtime))
                {
                    isUpdatePlagueTog = false;
                    if (plagueRadio > 0 && plagueRadio <= 100)
                    {
                        float plagueNum = (float)UserData.gameInfo.populationNum * plagueRadio / 100F;
                        int plagueNumInt = (int)plagueNum;
                        UserData.gameInfo.UpdatePopulationNum(-plagueNumInt);
                        UITipCtrl.Tip("瘟疫死亡" + plagueNumInt + "人", TipType.Msg);
                        plagueRadio = 0;
                        FactoryManager.Instance.humenFactory.SetAllPlague(false);
                    }
                    
                    return;
                }

                // Between the start and the deadline, the humen factory receives the remaining
                // ratio as a fraction, for example 0.6 for 60.
                FactoryManager.Instance.humenFactory.OnPlagueValueChange(plagueRadio / 100F);
            }
        }
    }

    public void OnDiseaseEvent()
    {
        string key = "light";
        // Reads the loss range from the light entry and passes 0 as the third argument.
        int lossNum = UserData.gameInfo.RedPopulationNum(skillDic[key].minEffectNum, skillDic[key].maxEffectNum,0);
        UITipCtrl.Tip("疾病爆发,损失人口:" + lossNum + "人", TipType.Msg);
    }

    void OnSoundEvent()
    {
        // Starts a strike: it resets the value and sets endtime. It then draws a new effectNum
        // from minEffectNum to maxEffectNum inclusive; the +1 offsets Random.Range's exclusive int
        // upper bound. The new draw replaces any effectNum set earlier, including redLoss rewards.
        // The food and economic events go out with no payload, after the new effectNum is stored.
        UserData.endingInfo.Pre_Strike();
        string key = "sound";
        skillDic[key].negativeNum = 0;
        skillDic[key].endtime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime() + skillDic[key].duration);
        UISkills.ShowSkill((int)SkillName.sound, 1);
        UserData.achievementMap.OnSkillEventUpdateAchievementMap((int)SkillName.sound);
        //x%的随机值
        skillDic[key].effectNum = UnityEngine.Random.Range(skillDic[key].minEffectNum, skillDic[key].maxEffectNum + 1);

        NotiCenter.DispatchEvent(NCEvent.FoodChangeEvent, null);
        NotiCenter.DispatchEvent(NCEvent.EconomicChangeEvent, null);
    }

    void OnWindEvent()
    {
        // Mirrors OnRainEvent with smaller fixed damage, 3 and 10 for buildings and a population
        // loss from 5 to 10. It plays the tornado effects instead of the flood and removes no
        // water.
        UserData.endingInfo.Pre_Wind();
        string key = "wind";
        skillDic[key].negativeNum = 0;
        skillDic[key].endtime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime() + skillDic[key].duration);
        UISkills.ShowSkill((int)SkillName.wind, 1);
        UserData.achievementMap.OnSkillEventUpdateAchievementMap((int)SkillName.wind);
        FactoryManager.Instance.humenFactory.OnTornado();

        ThreatManager.Instance.OnTornado();

        int redCount = 3;
        int redSetNum = 10;
        int endTime = skillDic[key].endtime;
        UserData.buildMap.RandomRedBuild(redCount, redSetNum, 0, endTime);

        int lossNum = UserData.gameInfo.RedPopulationNum(5, 10, 0);
        string title = "风暴出现,损失人口:" + lossNum + "人";
        UITipCtrl.Tip(title, TipType.Msg, playtime: endTime);

        ParticleManager.PlayTornado();

    }

    void OnGoldEvent()
    {
        // Mirrors OnSoundEvent for greed, and also hides the gold marker and clears the window
        // flag. GetGreedEffectNum returns the effectNum drawn here.
        string key = "gold";
        skillDic[key].negativeNum = 0;
        FactoryManager.Instance.humenFactory.HideHumenNegative((int)NegType.Gold);
        skillDic[key].endtime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime() + skillDic[key].duration);
        UISkills.ShowSkill((int)SkillName.gold, 1);
        UserData.achievementMap.OnSkillEventUpdateAchievementMap((int)SkillName.gold);
        isShowNegGold = false;
        //x%的随机值
        skillDic[key].effectNum = UnityEngine.Random.Range(skillDic[key].minEffectNum, skillDic[key].maxEffectNum + 1);

        NotiCenter.DispatchEvent(NCEvent.FoodChangeEvent, null);
        NotiCenter.DispatchEvent(NCEvent.EconomicChangeEvent, null);
    }



    public void Update()
    {
        // Game time is read once and passed to every step, so all timers in one call see the same
        // time. The order is: decay windows, love-day growth, then the beast, infestation and
        // plague timers.
        float time = UserData.gameInfo.GetCurGameTime();

        CalcLoveNeg(time);
        CalcRainNeg(time);
        CalcHungerNeg(time);
        CalcRayNeg(time);
        CalcLightNeg(time);
        CalcDiseaseNeg(time);
        CalcSoundNeg(time);
        CalcWindNeg(time);
        CalcGoldNeg(time);


        // The love day pays one growth step per loveDuration of game time, at most one per call. A
        // step is due whenever floor(elapsed / 5) exceeds the number of steps already paid. Each
        // step adds 5 percent of the population captured at the start, by integer division, with a
        // minimum of 1. So 30 people gives 150 / 100 = 1, 50 gives 2, and 10 gives 0, which
        // becomes 1.
        if (isAllLove)
        {
            float startLove = Utility.Int_1000ToFloat(startLoveTime);
            if (Mathf.Floor((time - startLove) / loveDuration) > onLoveAddPopId)
            {
                onLoveAddPopId++;
                int addNum = onLovePopNum * 5 / 100;
                if (addNum == 0)
                {
                    addNum = 1;
                }

                UserData.gameInfo.UpdatePopulationNum(addNum);
                // EndLoveDay is tried only on a step, so the love day ends on the first step at or
                // after duration has passed, and that step's growth is still paid.
                EndLoveDay();


            }
        }

        UpdateBeast(time);
        UpdateInfestation(time);
        UpdatePlagueInfo(time);
    }

    /// <summary>
    /// While the toggle is on, counts a beast tick every 10 units of game time. Once isBeast is set
    /// the ticks stop, so the attack fires once until Initialize clears it.
    /// </summary>
    void UpdateBeast(float time)
    {
        if (!isUpdateBeastTog)
        {
            return;
        }
        if (isBeast)
        {
            return;
        }


        float lastUpdateTime = Utility.Int_1000ToFloat(preUpdateBeasttime);
        if (time >= lastUpdateTime + 10f)
        {
            preUpdateBeasttime = Utility.FloatToInt_1000(time);
            onBeastEvent();
        }
    }

    /// <summary>
    /// The sixth tick, about 60 units after the toggle is turned on and left on, sets isBeast and
    /// removes 5 to 10 people (Random.Range excludes 11). SetIsUpdateBeastTog does not reset
    /// beastNum, so turning the toggle off and on resumes the count.
    /// </summary>
    void onBeastEvent()
    {
        beastNum++;
        if (beastNum >= 6)
        {
            isBeast = true;
            int lossNum = UnityEngine.Random.Range(5, 11);
            UITipCtrl.Tip("繁茂的自然环境，野兽经常在附近出现。", TipType.Msg);
            UITipCtrl.Tip("野兽出没,损失人口:" + lossNum + "人", TipType.Msg);
                
            UserData.gameInfo.UpdatePopulationNum(-lossNum);
        }
    }

    /// <summary>
    /// Turning it on stamps the current time, so the first tick comes 10 units later. Turning it
    /// off sets the stamp to 0.
    /// </summary>
    public void SetIsUpdateBeastTog(bool active)
    {
        if (!active)
        {
            preUpdateBeasttime = 0;
        }
        else if (active)
        {
            preUpdateBeasttime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime());
        }

        isUpdateBeastTog = active;
    }

    /// <summary>
    /// While the toggle is on, calls OnInfestationEvent every 10 units of game time. Once an
    /// infestation begins, these calls stop for good until Initialize runs.
    /// </summary>
    void UpdateInfestation(float time)
    {
        if (isInInfestation)
        {
            return;
        }
        if (isUpdateInfestationTog)
        {
            float lastUpdateTime = Utility.Int_1000ToFloat(preUpdatetime);
            if (time >= lastUpdateTime + 10f)
            {
                preUpdatetime = Utility.FloatToInt_1000(time);
                OnInfestationEvent();
            }
        }
    }

    void OnInfestationEvent()
    {
        // Only ticks where the food exponent is above 0.75 are counted. The sixth counted tick
        // starts the infestation.
        float foodExponent = UserData.gameInfo.GetFoodExponent(true);
        if (foodExponent > 0.75f)
        {
            infestationNum++;
        }

        if (infestationNum >= 6)
        {
            isInInfestation = true;

            // Random.Range(10, 31) gives 10 to 30 inclusive. The health change event goes out with
            // no payload after the value is stored.
            redRandomMedNum = UnityEngine.Random.Range(10, 31);
            UITipCtrl.Tip("堆积如山的食物，豢养了大量的老鼠，增加了各种疾病的传染。", TipType.Msg);
            Debug.Log("减少医学指数" + redRandomMedNum);

            NotiCenter.DispatchEvent(NCEvent.HealthChangeEvent, null);
        }
    }

    /// <summary>
    /// Counting starts from now. A second call while the toggle is already on keeps the original
    /// base time.
    /// </summary>
    public void OnOpenUpdateInfestationTog()
    {
        if (isUpdateInfestationTog)
        {
            return;
        }

        isUpdateInfestationTog = true;
        preUpdatetime = Utility.FloatToInt_1000(UserData.gameInfo.GetCurGameTime());
    }

    /// <summary>
    /// Only clears the toggle. infestationNum is kept, so reopening resumes the count from a new
    /// base time.
    /// </summary>
    public void OnCloseUpdateInfestationTog()
    {
        if (!isUpdateInfestationTog)
        {
            return;
        }

        isUpdateInfestationTog = false;

    }

    #region 自然计算灾害值
    /// <summary>
    /// Advances the love decay window. When the end passes, RedNegNumByName lowers the value by one
    /// and a new negBaseDuration window starts from now. Separately, ticks fire for counts 0
    /// through 10, so at most eleven per window. Each tick with a culture exponent above 0.6 moves
    /// the end earlier by (culture - 0.6) * 2.5; for example, 0.8 gives 0.5.
    /// </summary>
    void CalcLoveNeg(float time)
    {
        if (!isShowNegLove)
        {
            return;
        }

        float endTime = Utility.Int_1000ToFloat(loveEndtime);
        if (time >= endTime)
        {
            RedNegNumByName("love");
            //以开始计数作为基数
            int intTime = Utility.FloatToInt_1000(time);
            loveStarttime = intTime;
            loveEndtime = intTime + Utility.FloatToInt_1000(negBaseDuration);
            calcLoveTimes = 0;
        }

        float startTime = Utility.Int_1000ToFloat(loveStarttime);
        // Ticks follow elapsed time, so right after a reset the tick for count 0 fires in the same
        // call.
        if (time - startTime >= calcLoveTimes)
        {
            if (calcLoveTimes > 10)
                return;

            calcLoveTimes++;
            float cultureExponent = UserData.gameInfo.GetCultureExponent(true);
            if (cultureExponent > 0.6f)
            {
                float calcNum = 0;
                calcNum = (cultureExponent - 0.6f) * 2.5f;
                loveEndtime -= Utility.FloatToInt_1000(calcNum);
            }
        }
    }

    /// <summary>
    /// Same schedule as CalcLoveNeg. The decrement at the window's end is skipped while the food
    /// exponent is above 0.75, and when it happens it also lowers the water.
    /// </summary>
    void CalcRainNeg(float time)
    {
        if (!isShowNegRain)
        {
            return;
        }

        float endTime = Utility.Int_1000ToFloat(rainEndtime);
        if (time >= endTime)
        {
            RedNegNumByName("rain");
            //以开始计数作为基数
            int intTime = Utility.FloatToInt_1000(time);
            rainStarttime = intTime;
            rainEndtime = intTime + Utility.FloatToInt_1000(negBaseDuration);
            calcRainTimes = 0;
        }

        float startTime = Utility.Int_1000ToFloat(rainStarttime);
        if (time - startTime >= calcRainTimes)
        {
            if (calcRainTimes > 10)
                return;

            calcRainTimes++;
            float cultureExponent = UserData.gameInfo.GetCultureExponent(true);
            if (cultureExponent > 0.6f)
            {
                float calcNum = 0;
                calcNum = (cultureExponent - 0.6f) * 2.5f;
                rainEndtime -= Utility.FloatToInt_1000(calcNum);
            }
        }
    }

    /// <summary>
    /// Unlike the repeating windows, hunger ends when its end time passes: OnUnHunger clears it and
    /// OnHungerEvent applies the loss. Ticks run for counts 0 through 15, so sixteen at most. Each
    /// tick with a food exponent below 0.4 moves the end earlier by (0.4 - food) * (0.5 / 0.4) * 2,
    /// which is (0.4 - food) * 2.5 clamped to 0..1. Food 0.2 gives 0.5, and food 0 gives 1.
    /// </summary>
    void CalcHungerNeg(float time)
    {
        if (!isShowNegHunger)
        {
            return;
        }

        float endTime = Utility.Int_1000ToFloat(hungerEndtime);
        if (time >= endTime)
        {
            OnUnHunger();
            OnHungerEvent();
            // Returns right after ending, so no tick runs against the cleared start time.
            return;
        }

        float startTime = Utility.Int_1000ToFloat(hungerStarttime);
        if (time - startTime >= calcHungerTimes)
        {
            if (calcHungerTimes > 15)
                return;

            float totalRatio = 0.4F;
            float standardLine = 0.4F;
            calcHungerTimes++;
            float foodExponent = UserData.gameInfo.GetFoodExponent(true);
            if (foodExponent < standardLine)
            {
                float calcNum = 0;
                calcNum = (standardLine - foodExponent) * (0.5f / totalRatio) * 2;
                if (calcNum < 0)
                {
                    calcNum = 0;
                }
                else if (calcNum > 1)
                {
                    calcNum = 1;
                }

                hungerEndtime -= Utility.FloatToInt_1000(calcNum);
            }

        }
    }

    /// <summary>
    /// Fraction of the hunger window still left, clamped to 0..1, or 0 when no window is running.
    /// The denominator is the current window length, which shrinks as ticks move the end earlier.
    /// Example: start 100, end 130 and now 115 give 15 / 30 = 0.5.
    /// </summary>
    public float GetHungerNegPer()
    {
        if (!isShowNegHunger)
        {
            return 0;
        }

        float cur = UserData.gameInfo.GetCurGameTime();
        float endTime = Utility.Int_1000ToFloat(hungerEndtime);
        float value = (endTime - cur) / Utility.Int_1000ToFloat(hungerEndtime - hungerStarttime);
        if (value < 0)
            value = 0;
        else if (value > 1)
            value = 1;
        return value;
    }

    /// <summary>
    /// Same schedule as CalcLoveNeg. The end-of-window decrement is skipped while the safe exponent
    /// is above 0.75, and reaching 0 hides the ray marker.
    /// </summary>
    void CalcRayNeg(float time)
    {
        if (!isShowNegRay)
        {
            return;
        }

        float endTime = Utility.Int_1000ToFloat(rayEndtime);
        if (time >= endTime)
        {
            RedNegNumByName("ray");
            //以开始计数作为基数
            int intTime = Utility.FloatToInt_1000(time);
            rayStarttime = intTime;
            rayEndtime = intTime + Utility.FloatToInt_1000(negBaseDuration);
            calcRayTimes = 0;
        }

        float startTime = Utility.Int_1000ToFloat(rayStarttime);
        if (time - startTime >= calcRayTimes)
        {
            if (calcRayTimes > 10)
                return;

            calcRayTimes++;
            float cultureExponent = UserData.gameInfo.GetCultureExponent(true);
            if (cultureExponent > 0.6f)
            {
                float calcNum = 0;
                calcNum = (cultureExponent - 0.6f) * 2.5f;
                rayEndtime -= Utility.FloatToInt_1000(calcNum);
            }
        }
    }

    /// <summary>
    /// Same as CalcLoveNeg, except that ticks have no cap, so every unit of elapsed time can move
    /// the end earlier until the window closes. The medical exponent gates the decrement.
    /// </summary>
    void CalcLightNeg(float time)
    {
        if (!isShowNegLight)
        {
            return;
        }

        float endTime = Utility.Int_1000ToFloat(lightEndtime);
        if (time >= endTime)
        {
            RedNegNumByName("light");
            //以开始计数作为基数
            int intTime = Utility.FloatToInt_1000(time);
            lightStarttime = intTime;
            lightEndtime = intTime + Utility.FloatToInt_1000(negBaseDuration);
            calcLightTimes = 0;
        }

        float startTime = Utility.Int_1000ToFloat(lightStarttime);
        if (time - startTime >= calcLightTimes)
        {
            calcLightTimes++;

            float cultureExponent = UserData.gameInfo.GetCultureExponent(true);
            if (cultureExponent > 0.6f)
            {
                float calcNum = 0;
                calcNum = (cultureExponent - 0.6f) * 2.5f;
                lightEndtime -= Utility.FloatToInt_1000(calcNum);
            }
        }
    }

    /// <summary>
    /// Repeating disease window: each time the end passes, a new window starts and OnDiseaseEvent
    /// applies a loss, so losses recur until OnUnDisease. Ticks have no cap. When the medical
    /// exponent is outside the 0.4 to 0.6 band, they move the end earlier by the distance outside
    /// the band times 2.5, clamped to 0..1. So 0.3 gives 0.25, 0.8 gives 0.5, and 0.5 gives 0.
    /// </summary>
    void CalcDiseaseNeg(float time)
    {
        if (!isShowNegDisease)
        {
            return;
        }

        float endTime = Utility.Int_1000ToFloat(diseaseEndtime);
        if (time >= endTime)
        {
            //以开始计数作为基数
            int intTime = Utility.FloatToInt_1000(time);
            diseaseStarttime = intTime;
            diseaseEndtime = intTime + Utility.FloatToInt_1000(negBaseDuration);
            calcDiseaseTimes = 0;
            // The window is restarted before the event, so the tick below measures from the new
            // start.
            OnDiseaseEvent();
        }

        float startTime = Utility.Int_1000ToFloat(diseaseStarttime);
        if (time - startTime >= calcDiseaseTimes)
        {
            float totalRatio = 0.4F;
            float leftLine = 0.4F;
            float rightLine = 0.6F;
            calcDiseaseTimes++;
            float medicalExponent = UserData.gameInfo.GetMedicalExponent(true);
            float calcNum = 0;
            if (medicalExponent < leftLine)
            {
                calcNum = (leftLine - medicalExponent) * (0.5f / totalRatio) * 2;
            }
            else if (medicalExponent > rightLine)
            {
                calcNum = (medicalExponent - rightLine) * (0.5f / totalRatio) * 2;
            }

            if (calcNum < 0)
            {
                calcNum = 0;
            }
            else if (calcNum > 1)
            {
                calcNum = 1;
            }

            diseaseEndtime -= Utility.FloatToInt_1000(calcNum);
        }
    }

    /// <summary>
    /// Same remaining-fraction calculation as GetHungerNegPer, over the current disease window.
    /// </summary>
    public float GetDiseaseNegPer()
    {
        if (!isShowNegDisease)
        {
            return 0;
        }

        float cur = UserData.gameInfo.GetCurGameTime();
        float endTime = Utility.Int_1000ToFloat(diseaseEndtime);
        float value = (endTime - cur) / Utility.Int_1000ToFloat(diseaseEndtime - diseaseStarttime);
        if (value < 0)
            value = 0;
        else if (value > 1)
            value = 1;
        return value;
    }

    /// <summary>
    /// Same schedule as CalcLoveNeg, with the decrement gated by the culture exponent. A culture
    /// exponent above 0.75 therefore shortens each window but skips the decrement at its end.
    /// </summary>
    void CalcSoundNeg(float time)
    {
        if (!isShowNegSound)
        {
            return;
        }

        float endTime = Utility.Int_1000ToFloat(soundEndtime);
        if (time >= endTime)
        {
            RedNegNumByName("sound");
            //以开始计数作为基数
            int intTime = Utility.FloatToInt_1000(time);
            soundStarttime = intTime;
            soundEndtime = intTime + Utility.FloatToInt_1000(negBaseDuration);
            calcSoundTimes = 0;
        }

        float startTime = Utility.Int_1000ToFloat(soundStarttime);
        if (time - startTime >= calcSoundTimes)
        {
            if (calcSoundTimes > 10)
                return;

            calcSoundTimes++;
            float cultureExponent = UserData.gameInfo.GetCultureExponent(true);
            if (cultureExponent > 0.6f)
            {
                float calcNum = 0;
                calcNum = (cultureExponent - 0.6f) * 2.5f;
                soundEndtime -= Utility.FloatToInt_1000(calcNum);
            }
        }
    }

    /// <summary>
    /// Same schedule as CalcLoveNeg, with the decrement at the window's end gated by the pollution
    /// exponent.
    /// </summary>
    void CalcWindNeg(float time)
    {
        if (!isShowNegWind)
        {
            return;
        }

        float endTime = Utility.Int_1000ToFloat(windEndtime);
        if (time >= endTime)
        {
            RedNegNumByName("wind");
            //以开始计数作为基数
            int intTime = Utility.FloatToInt_1000(time);
            windStarttime = intTime;
            windEndtime = intTime + Utility.FloatToInt_1000(negBaseDuration);
            calcWindTimes = 0;
        }

        float startTime = Utility.Int_1000ToFloat(windStarttime);
        if (time - startTime >= calcWindTimes)
        {
            if (calcWindTimes > 10)
                return;

            calcWindTimes++;
            float cultureExponent = UserData.gameInfo.GetCultureExponent(true);
            if (cultureExponent > 0.6f)
            {
                float calcNum = 0;
                calcNum = (cultureExponent - 0.6f) * 2.5f;
                windEndtime -= Utility.FloatToInt_1000(calcNum);
            }
        }
    }

    /// <summary>
    /// Same schedule as CalcLoveNeg, with the decrement gated by the economic exponent. Reaching 0
    /// hides the gold marker.
    /// </summary>
    void CalcGoldNeg(float time)
    {
        if (!isShowNegGold)
        {
            return;
        }

        float endTime = Utility.Int_1000ToFloat(goldEndtime);
        if (time >= endTime)
        {
            RedNegNumByName("gold");
            //以开始计数作为基数
            int intTime = Utility.FloatToInt_1000(time);
            goldStarttime = intTime;
            goldEndtime = intTime + Utility.FloatToInt_1000(negBaseDuration);
            calcGoldTimes = 0;
        }

        float startTime = Utility.Int_1000ToFloat(goldStarttime);
        if (time - startTime >= calcGoldTimes)
        {
            if (calcGoldTimes > 10)
                return;

            calcGoldTimes++;
            float cultureExponent = UserData.gameInfo.GetCultureExponent(true);
            if (cultureExponent > 0.6f)
            {
                float calcNum = 0;
                calcNum = (cultureExponent - 0.6f) * 2.5f;
                goldEndtime -= Utility.FloatToInt_1000(calcNum);
            }
        }
    }

    /// <summary>
    /// Lowers a value by one when its window closes, unless the matching exponent is above 0.75:
    /// food for rain, pollution for wind, safe for ray, medical for light, culture for sound and
    /// economic for gold. Love, and any other key present in skillDic, is always lowered. A key not
    /// in skillDic returns with no effect.
    /// </summary>
    void RedNegNumByName(string name)
    {
        if (!skillDic.ContainsKey(name))
        {
            return;
        }

        float indexLine = 0.75F;
        switch (name)
        {
            case "love":
                break;
            case "rain":
                float foodExponent = UserData.gameInfo.GetFoodExponent(true);
                if (foodExponent > indexLine)
                {
                    return;
                }
                break;
            case "wind":
                float pollutionExponent = UserData.gameInfo.GetPollutionExponent(true);
                if (pollutionExponent > indexLine)
                {
                    return;
                }
                break;
            case "ray":
                float safeExponent = UserData.gameInfo.GetSafeExponent(true);
                if (safeExponent > indexLine)
                {
                    return;
                }
                break;
            case "light":
                float medicalExponent = UserData.gameInfo.GetMedicalExponent(true);
                if (medicalExponent > indexLine)
                {
                    return;
                }
                break;
            case "sound":
                float cultureExponent = UserData.gameInfo.GetCultureExponent(true);
                if (cultureExponent > indexLine)
                {
                    return;
                }
                break;
            case "gold":
                float economicExponent = UserData.gameInfo.GetEconomicExponent(true);
                if (economicExponent > indexLine)
                {
                    return;
                }
                break;
            default:
                break;
        }

        RedNegByNameAndNum(name, 1);
    }

    //根据技能名称减少负面值一定数量
    public void RedNegByNameAndNum(string name, int num)
    {
        // name must be a skillDic key, because this indexer throws otherwise. RedNegNumByName
        // checks this first, and other callers must do the same.
        SkillInfo info = skillDic[name];
        info.negativeNum -= num;
        if (name == "rain")
        {
            WaterManager.RedWater(num);
        }

        // Clamps the value at 0 and closes the window; love, ray and gold also hide their markers.
        // The Calc methods still set a new window after this call, but with the flag cleared they
        // return early on later frames.
        if (info.negativeNum <= 0)
        {
            info.negativeNum = 0;
            switch (name)
            {
                case "love":
                    isShowNegLove = false;
                    FactoryManager.Instance.humenFactory.HideHumenNegative((int)NegType.Love);
                    break;
                case "rain":
                    isShowNegRain = false;
                    break;
                case "ray":
                    isShowNegRay = false;
                    FactoryManager.Instance.humenFactory.HideHumenNegative((int)NegType.Ray);
                    break;
                case "light":
                    isShowNegLight = false;
                    break;
                case "sound":
                    isShowNegSound = false;
                    break;
                case "wind":
                    isShowNegWind = false;
                    break;
                case "gold":
                    isShowNegGold = false;
                    FactoryManager.Instance.humenFactory.HideHumenNegative((int)NegType.Gold);
                    break;
                default:
                    break;
            }
        }

        // A value that reaches 0 sends no NegativeNumChange from here. Only positive love, ray and
        // gold values are broadcast below.
        if (info.negativeNum == 0)
        {
            return;
        }

        JsonData jd = null;
        switch (name)
        {
            case "love":
                jd = new JsonData();
                jd["type"] = (int)NegType.Love;
                jd["negativeNum"] = skillDic["love"].negativeNum;
                jd["sysNegativeNum"] = skillDic["love"].sysNegativeNum;

                break;
            case "ray":
                jd = new JsonData();
                jd["type"] = (int)NegType.Ray;
                jd["negativeNum"] = skillDic["ray"].negativeNum;
                jd["sysNegativeNum"] = skillDic["ray"].sysNegativeNum;

                break;
            case "gold":
                jd = new JsonData();
                jd["type"] = (int)NegType.Gold;
                jd["negativeNum"] = skillDic["gold"].negativeNum;
                jd["sysNegativeNum"] = skillDic["gold"].sysNegativeNum;

                break;
            default:
                break;
        }

        if (jd == null)
        {
            return;
        }

        NotiCenter.DispatchEvent(NCEvent.NegativeNumChange, jd);
    }
    #endregion

    #region 技能活跃状态
    /// <summary>
    /// Clears endtime and isAllLove either unconditionally when forced, or once game time since
    /// startLoveTime reaches the love skill's duration.
    /// </summary>
    void EndLoveDay(bool isFource = false)
    {
        if (isFource)
        {
            skillDic["love"].endtime = 0;
            isAllLove = false;
        }
        else
        {
            float startLove = Utility.Int_1000ToFloat(startLoveTime);
            if (UserData.gameInfo.GetCurGameTime() - startLove >= skillDic["love"].duration)
            {
                skillDic["love"].endtime = 0;
                isAllLove = false;
            }
        }
    }

    /// <summary>
    /// Active while the stored endtime, read back through Int_1000ToFloat, is later than now.
    /// EndLoveDay sets it to 0 to end the love day early.
    /// </summary>
    public bool IsLove()
    {
        float cur = UserData.gameInfo.GetCurGameTime();
        float end = Utility.Int_1000ToFloat(skillDic["love"].endtime);
        return end > cur;
    }


    /// <summary>
    /// Same test for the flood window. The Is methods below differ only in their key, with sound
    /// for strike and gold for greed.
    /// </summary>
    public bool IsRain()
    {
        float cur = UserData.gameInfo.GetCurGameTime();
        float end = Utility.Int_1000ToFloat(skillDic["rain"].endtime);
        return end > cur;
    }

    public bool IsRay()
    {
        float cur = UserData.gameInfo.GetCurGameTime();
        float end = Utility.Int_1000ToFloat(skillDic["ray"].endtime);
        return end > cur;
    }

    public bool IsLight()
    {
        float cur = UserData.gameInfo.GetCurGameTime();
        float end = Utility.Int_1000ToFloat(skillDic["light"].endtime);
        return end > cur;
    }

    public bool IsStrike()
    {
        float cur = UserData.gameInfo.GetCurGameTime();
        float end = Utility.Int_1000ToFloat(skillDic["sound"].endtime);
        return end > cur;
    }

    /// <summary>
    /// Holds the value drawn by the last OnSoundEvent. Nothing here clears it when the strike ends,
    /// so check IsStrike before using it.
    /// </summary>
    public int GetStrikeEffectNum()
    {
        return skillDic["sound"].effectNum;
    }

    public bool IsWind()
    {
        float cur = UserData.gameInfo.GetCurGameTime();
        float end = Utility.Int_1000ToFloat(skillDic["wind"].endtime);
        return end > cur;
    }

    public bool IsGreed()
    {
        float cur = UserData.gameInfo.GetCurGameTime();
        float end = Utility.Int_1000ToFloat(skillDic["gold"].endtime);
        return end > cur;
    }

    /// <summary>
    /// Holds the value drawn by the last OnGoldEvent, and likewise stays set after the greed window
    /// ends.
    /// </summary>
    public int GetGreedEffectNum()
    {
        return skillDic["gold"].effectNum;
    }
    #endregion

    #region 获取负面值相关

    /// <summary>
    /// Returns 0 for a missing key, and logs the key and value on every call.
    /// </summary>
    public int GetSkillNegativeNum(string key)
    {
        int negNum = 0;
        if(skillDic.ContainsKey(key))
        {
            negNum = skillDic[key].negativeNum;
        }

        Debug.Log(key + negNum);
        return negNum;
    }

    /// <summary>
    /// Returns the endtime converted back to game time, or 0 for a missing key.
    /// </summary>
    public float GetSkillEndtime(string name)
    {
        float endTime = 0;
        if (skillDic.ContainsKey(name))
        {
            endTime = Utility.Int_1000ToFloat(skillDic[name].endtime);
        }
        return endTime;
    }

    /// <summary>
    /// Returns the duration including achievement bonuses, or 0 for a missing key.
    /// AddAchievementAwards uses it for the particle timers.
    /// </summary>
    public int GetSkillDuration(string name)
    {
        int duration = 0;
        if (skillDic.ContainsKey(name))
        {
            duration = skillDic[name].duration;
        }
        return duration;
    }


    /// <summary>
    /// Returns the current value over the threshold, for example 6 / 15 = 0.4, or 0 for a missing
    /// key. The cast makes this float division, so a sysNegativeNum of 0 gives infinity or NaN
    /// instead of an exception.
    /// </summary>
    public float GetSkillNegativeRatio(string name)
    {
        float ratio = 0;
        if (skillDic.ContainsKey(name))
        {
            ratio =(float) skillDic[name].negativeNum / skillDic[name].sysNegativeNum;
        }
        return ratio;
    }
    #endregion
}
