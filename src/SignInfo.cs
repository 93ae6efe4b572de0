/*
 * Tracks the player's signs (miracles). Each added sign gets a rising id and stays in a running
 * table until it is used or undone, which tallies it by name and raises a notification event.
 * ConsumeFaithNum decides whether a sign can be cast from unlock progress, active debuffs, faith
 * cost and population, then deducts faith, adds to the spend total and may award a treasure.
 * CollectFaithNum works out how much faith believers yield and splits it into random chunks.
 * Unlock rules and the current faith code depend on the run count and day in UserData.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

public class SignInfo
{
    /// <summary>
    /// Last id handed out by AddSign; ids start at 1 after Initialize and are not reused until
    /// Initialize resets this.
    /// </summary>
    public int curSignId;
    /// <summary>
    /// Running total of faith spent on signs; AddFaithTreasure compares it against the treasure
    /// thresholds.
    /// </summary>
    public int totalUseSignNum;
    public int curTreasureNum;
    public int allTreasureNum;
    /// <summary>
    /// When set, CollectFaithNum adds addNum to each collection before the zero check.
    /// </summary>
    public bool isDoneFaithAchievement3001 = false;
    public int addNum = 0;

    /// <summary>
    /// 正运行的神迹,Value为签名
    /// </summary>
    Dictionary<int, string> usingSignDic = new Dictionary<int, string>();
    /// <summary>
    /// 操作完成的次数记录,‘key为神迹签名,Value为次数
    /// </summary>
    Dictionary<string, int> usedSignDic = new Dictionary<string, int>();
    /// <summary>
    /// 撤销操作的次数记录,‘key为神迹签名,Value为次数
    /// </summary>
    Dictionary<string, int> undoSignDic = new Dictionary<string, int>();

    public SignInfo()
    {
    }

    public SignInfo Initialize()
    {
        // Resets the counters and tables but leaves isDoneFaithAchievement3001 and addNum as they
        // were; returns this so calls can chain.
        curSignId = 0;
        totalUseSignNum = 0;
        curTreasureNum = 0;
        allTreasureNum = 0;
        usingSignDic.Clear();
        usedSignDic.Clear();
        undoSignDic.Clear();
        return this;
    }

    public SignInfo AddSign(string name)
    {
        curSignId += 1;
        // Add cannot collide here because the id was just incremented.
        usingSignDic.Add(curSignId, name);
        JsonData jd = new JsonData();
        jd["id"] = curSignId;
        jd["name"] = name;
        NotiCenter.DispatchEvent(NCEvent.AddSignEvent, jd);
        return this;
    }

    public SignInfo UseSign(int id)
    {
        // An id that is not running (already used, undone or never added) is ignored: no count
        // changes and no event is sent.
        if (usingSignDic.ContainsKey(id))
        {
            string name = usingSignDic[id];
            usingSignDic.Remove(id);
            if (!usedSignDic.ContainsKey(name))
            {
                usedSignDic.Add(name, 0);
            }
            // Counts are kept per sign name, so two running "rain" signs used separately give
            // usedSignDic["rain"] = 2.
            usedSignDic[name] += 1;
            JsonData jd = new JsonData();
            jd["id"] = id;
            NotiCenter.DispatchEvent(NCEvent.UseSignEvent, jd);
        }
        return this;
    }

    public SignInfo UndoSign(int id)
    {
        if (usingSignDic.ContainsKey(id))
        {
            string name = usingSignDic[id];
            usingSignDic.Remove(id);
            if (!undoSignDic.ContainsKey(name))
            {
                undoSignDic.Add(name, 0);
            }
            undoSignDic[name] += 1;
            JsonData jd = new JsonData();
            jd["id"] = id;
            NotiCenter.DispatchEvent(NCEvent.UndoSignEvent, jd);
        }
        return this;
    }

    /// <summary>
    /// Unknown names return false. Thresholds depend on the run count gameTimes and the day
    /// gameDays: love is always open; rain, ray and light need a second run or, in run 1, more than
    /// 1, 2 or 5 days; sound, wind and gold need a third run or, in run 2, more than 0, 1 or 2
    /// days. For example, run 1 day 3 unlocks love, rain and ray but not light.
    /// </summary>
    public bool IsUnLockFaithByName(string signName)
    {
        bool isUnLock = false;
        int gameTimes = UserData.gameInfo.gameTimes;
        int gameDays = UserData.gameInfo.gameDays;
        switch (signName)
        {
            case "love":
                isUnLock = true;
                break;
            case "rain":
                if (gameTimes > 1)
                {
                    isUnLock = true;
                }
                else if (gameTimes == 1)
                {
                    isUnLock = gameDays > 1 ? true : false;
                }
                break;
            case "ray":
                if (gameTimes > 1)
                {
                    isUnLock = true;
                }
                else if (gameTimes == 1)
                {
                    isUnLock = gameDays > 2 ? true : false;
                }
                break;
            case "light":
                if (gameTimes > 1)
                {
                    isUnLock = true;
                }
                else if (gameTimes == 1)
                {
                    isUnLock = gameDays > 5 ? true : false;
                }
                break;
            case "sound":
                if (gameTimes > 2)
                {
                    isUnLock = true;
                }
                else if (gameTimes == 2)
                {
                    isUnLock = gameDays > 0 ? true : false;
                }
                break;
            case "wind":
                if (gameTimes > 2)
                {
                    isUnLock = true;
                }
                else if (gameTimes == 2)
                {
                    isUnLock = gameDays > 1 ? true : false;
                }
                break;
            case "gold":
                if (gameTimes > 2)
                {
                    isUnLock = true;
                }
                else if (gameTimes == 2)
                {
                    isUnLock = gameDays > 2 ? true : false;
                }
                break;
        }
        return isUnLock;
    }

    /// <summary>
    /// 获取当前神迹信仰代号
    /// </summary>
    public int GetCurFaithCode()
    {
        int code = 0;
        int gameTimes = UserData.gameInfo.gameTimes;
        int gameDays = UserData.gameInfo.gameDays;
        // A total day count above 10 overrides everything and gives 7. Otherwise run 1 maps days
        // 1, 2, 3–5 and 6+ to codes 1–4, run 2 maps days 1–3 to codes 5–7, and any other
        // combination, such as run 2 day 4 or run 3, stays 0.
        if (UserData.gameInfo.GetTotalDay() > 10)
        {
            code = 7;
        }
        else if (gameTimes == 1)
        {
            if (gameDays == 1)
            {
                code = 1;
            }
            else if (gameDays == 2)
            {
                code = 2;
            }
            else if (gameDays >= 3 && gameDays <= 5)
            {
                code = 3;
            }
            else if (gameDays > 5)
            {
                code = 4;
            }
        }
        else if (gameTimes == 2)
        {
            if (gameDays == 1)
            {
                code = 5;
            }
            else if (gameDays == 2)
            {
                code = 6;
            }
            else if (gameDays == 3)
            {
                code = 7;
            }
        }
        return code;
    }

    public float GetFaithPer()
    {
        float curFaith = UserData.gameInfo.faithNum;
        float maxFaith = UserData.gameInfo.maxFaithNum;
        // This is float division, so a zero maximum gives infinity or NaN rather than an
        // exception.
        return curFaith / maxFaith;
    }

    public System.Collections.Generic.List<int> CollectFaithNum(bool isPassive)
    {
        // There is no collection while wind or rain is active; callers get null, not an empty
        // list.
        if (UserData.skillMap.IsWind() || UserData.skillMap.IsRain())
        {
            return null;
        }

        int coll = CountFaithCollectNum(isPassive);

        if (isDoneFaithAchievement3001)
        {
            coll += addNum;
        }

        if (coll <= 0)
        {
            return null;
        }

        

        // The full amount is recorded before it is split, so unbeliefFaithNum holds the total, not
        // any one chunk.
        UserData.gameInfo.unbeliefFaithNum = coll;
        Debug.Log("重新获得unbeliefFaithNum:" + UserData.gameInfo.unbeliefFaithNum);

        List<int> list = new List<int>();
        List<int> listFaithArg = new List<int>();
        int totalFaithArg = 0;
        // Draws up to ten random weights from 0 to 9 (the integer Range excludes its upper bound)
        // and stops once they sum to at least 10; all ten may still sum below 10.
        for (int i = 0; i < 10; i++)
        {
            int faithArg = UnityEngine.Random.Range(0, 10);
            listFaithArg.Add(faithArg);
            totalFaithArg += faithArg;
            if (totalFaithArg >= 10)
            {
                break;
            }
        }

        int totalFaith = 0;
        for (int i = 0; i < listFaithArg.Count; i++)
        {
            // Each chunk is coll times its weight over 10, using integer division, raised to at
            // least 1 and clipped to what remains. For coll 25 and weights 4 and 7, the chunks are
            // 10, then 17 clipped to 15, giving [10, 15]. With weights 3 and 7 the chunks are 7
            // and 17, so the list sums to 24, below coll.
            int faith = coll * listFaithArg[i] / 10;

            if (faith <= 0)
            {
                faith = 1;
            }
            if (totalFaith + faith > coll)
            {
                faith = coll - totalFaith;
            }
            totalFaith += faith;
            list.Add(faith);
            if (totalFaith >= coll)
            {
                break;
            }
        }

        return list;
    }

    int CountFaithCollectNum(bool isPassive)
    {
        int faithHumenNum = FactoryManager.Instance.humenFactory.GetFiathHumenNum();
        Debug.Log("获取信仰值" + faithHumenNum);
        // Passive collection is faithHumenNum times the coefficient over 100, capped at 100. Active
        // collection also multiplies by the bonus and divides by 10000, with no cap. For example,
        // 20 people at a coefficient of 50 give 10 passive.
        int bonus = faithHumenNum * SysData.gameConfig.baseFaithCoefficient;
        if (isPassive)
        {
            bonus /= 100;
            if (bonus > 100)
            {
                bonus = 100;
            }
        }
        else
        {
            bonus *= SysData.gameConfig.baseFaithGetBonus;
            bonus /= 10000;
        }
        return bonus;
    }

    public bool ConsumeFaithNum(string signName)
    {
        // Test and editor builds overwrite the stored faith before it is read, and the editor
        // check runs last, so the editor gives 100.
        if (Config.ISTEST)
        {
            UserData.gameInfo.faithNum = 50;
        }

        if (Utility.IsEditor())
        {
            UserData.gameInfo.faithNum = 100;
        }

        int faithNum = UserData.gameInfo.faithNum;
        bool isCanUse = UserData.signInfo.IsUnLockFaithByName(signName);
        if (Utility.IsEditor()) {
            isCanUse = true;
        }
        if (!isCanUse)
        {
            Dictionary<string, string> dic = Localization.text.signInfo[signName];
            UITipCtrl.Tip(string.Format(Localization.text.signTip_002, Utility.AddRichStr_Color(dic["signName"], dic["color"])));
            return isCanUse;
        }

        // The checks run in the order unlock, debuff, cost, love population. Each failing check
        // shows its own tip (debuff tips come from IsDebuffByName), and nothing is deducted.
        if (IsDebuffByName(signName))
        {
            return false;
        }

        int consume = 0;
        // A sign missing from the cost table costs 0, so it always passes the faith check.
        if (SysData.gameConfig.baseSignConsume.ContainsKey(signName))
        {
            consume = SysData.gameConfig.baseSignConsume[signName];
        }
        if (faithNum >= consume)
        {
            if (!CheckLoveSignIsCanUse(signName))
            {
                isCanUse = false;
            }
            else
            {
                // Only on success is faith deducted and the spend total raised by the cost, and at
                // most one treasure can be awarded for this cast.
                UserData.gameInfo.OnNewSign(signName);
                UserData.gameInfo.UpdateFaithNum(-consume, 1, signName);

                totalUseSignNum += consume;
                AddFaithTreasure();
                UserData.achievementMap.OnUseFaithUpdateAchievementMap(consume);
            }
        }
        else
        {
            isCanUse = false;
            Dictionary<string, string> dic = Localization.text.signInfo[signName];
            UITipCtrl.Tip(string.Format(Localization.text.signTip_001, Utility.AddRichStr_Color(dic["signName"], dic["color"])));
        }
        return isCanUse;
    }

    public void AddFaithTreasure()
    {
        // Stops once the configured maximum number of treasures has been granted.
        if (allTreasureNum >= SysData.gameConfig.baseMaxFaithTreasureNum)
        {
            return ;
        }
        Dictionary<string, int> dic = SysData.gameConfig.baseFaithTreasureList;
        // The number already granted is the key of the next threshold. With thresholds {"0": 100,
        // "1": 300}, a spend of 120 grants the first treasure, and the next needs a spend of 300
        // under key "1". A missing key grants nothing.
        string key = allTreasureNum.ToString();
        if (dic.ContainsKey(key)) {
            int limitNum = dic[key];
            if (totalUseSignNum >= limitNum)
            {
                allTreasureNum += 1;
                curTreasureNum += 1;
                TreasureManager.Instance.Add();
            }
        }
    }
    public void UseFaithTreasure()
    {
        // Only the current count falls; allTreasureNum, which drives the thresholds, is unchanged.
        curTreasureNum -= 1;
    }

    bool CheckLoveSignIsCanUse(string signName)
    {
        // Only love has a population requirement. It needs both kinds of population, and the tip
        // names the first one that is lacking.
        if (signName != "love")
        {
            return true;
        }
        bool hasLovePop = UserData.gameInfo.HasLovePop();
        bool hasShowLovePop = UserData.gameInfo.HasShowLovePop();
        if (hasLovePop && hasShowLovePop)
        {
            return true;
        }
        else
        {
            if (!hasLovePop)
            {
                UITipCtrl.Tip("人口不足,无法相爱");
            }
            else if (!hasShowLovePop)
            {
                UITipCtrl.Tip("表现人口不足,无法相爱");
            }
            return false;
        }
    }

    public bool IsDebuffByName(string signName)
    {
        bool isDebuff = false;
        switch (signName)
        {
            // Love is blocked while IsLove, IsWind or IsRain holds, checked in that order so only
            // the first matching tip appears; ray and light are never blocked.
            case "love":
                //迷乱之夜无法相爱
                isDebuff = UserData.skillMap.IsLove();
                if (isDebuff)
                {
                    UITipCtrl.Tip("处于迷乱之夜，不能继续操作爱心神迹");
                }
                //龙卷风时无法相爱
                if (!isDebuff)
                {
                    isDebuff = UserData.skillMap.IsWind();
                    if (isDebuff)
                    {
                        UITipCtrl.Tip("处于龙卷风中,不能继续操作爱心神迹");
                    }
                }
                //洪涝时无法相爱
                if (!isDebuff)
                {
                    isDebuff = UserData.skillMap.IsRain();
                    if (isDebuff)
                    {
                        UITipCtrl.Tip("处于洪涝中,不能继续操作爱心神迹");
                    }
                }
                break;
            case "rain":
                isDebuff = UserData.skillMap.IsRain();
                if (isDebuff)
                {
                    UITipCtrl.Tip("处于洪涝中,不能继续操作圆圈神迹");
                }
                break;
            case "ray":                
                break;
            case "light":            
                break;
            case "sound":
                isDebuff = UserData.skillMap.IsStrike();
                if (isDebuff)
                {
                    UITipCtrl.Tip("处于罢工中,不能继续操作三角神迹");
                }
                break;
            case "wind":
                isDebuff = UserData.skillMap.IsWind();
                if (isDebuff)
                {
                    UITipCtrl.Tip("处于龙卷风中,不能继续操作 W 神迹");
                }
                break;
            case "gold":
                isDebuff = UserData.skillMap.IsGreed();
                if (isDebuff)
                {
                    UITipCtrl.Tip("处于贪婪中,不能继续操作箭头神迹");
                }
                break;
        }
        return isDebuff;
    }
}
