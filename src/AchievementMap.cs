/*
 * Keeps every achievement's progress in a dictionary keyed by the id as a string, and persists it
 * as JSON in PlayerPrefs. Initialize loads it, and on first run seeds zero-progress entries from
 * SysData. The update calls save the whole dictionary again after a change. Game events map onto
 * achievement ids by offset: buildings 1000+, skills 2000+ and 2100+, faith 3001. They feed
 * progress through ReplaceDoneNumById or AddTotalDoneNumById, and DoneById compares the total with
 * the configured threshold, marks completion and refreshes the tip and the UI. ReInitializeRewards
 * applies completed building rewards into the in-memory build configs.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class AchievementMap
{
    /// <summary>
    /// Key stem only; Config.GetKey turns it into the real PlayerPrefs key.
    /// </summary>
    private static string achievementMap { get { return "achievementMap"; } }

    /// <summary>
    /// Keys are id strings, so the int overloads convert with ToString: 1005 and "1005" reach the
    /// same entry.
    /// </summary>
    private Dictionary<string, AchievementInfo> mAchievementDic = new Dictionary<string, AchievementInfo>();

    public void Initialize()
    {
        Load();
    }

    public void Save()
    {
        // Rewrites the whole dictionary on every change, and the Debug.Log dumps the full JSON
        // each time.
        string json = JsonMapper.ToJson(mAchievementDic);
        PlayerPrefs.SetString(Config.GetKey(achievementMap), json);
        Debug.Log(json);
    }

    private void Load()
    {
        string json = PlayerPrefs.GetString(Config.GetKey(achievementMap));
        // An empty stored string is treated as first run: one zero-progress entry per SysData
        // achievement. This seed is not written until the first Save.
        if (string.IsNullOrEmpty(json))
        {
            var dic = SysData.GetAchievementMap();

            foreach (var kv in dic)
            {
                if (mAchievementDic.ContainsKey(kv.Key))
                {
                    continue;
                }
                AchievementInfo info = new AchievementInfo();
                info.id = kv.Value.id;
                info.totalDoneNum = 0;
                mAchievementDic.Add(info.id.ToString(), info);
            }
        } else
        {
            // Otherwise the stored JSON replaces the dictionary as it is.
            mAchievementDic = JsonMapper.ToObject<Dictionary<string, AchievementInfo>>(json);
        }
    }

    public int GetAllNum()
    {
        return mAchievementDic.Count;
    }

    //获得已完成的所有的
    public int GetAllDoneNum()
    {
        int doneNum = 0;
        foreach (var kv in mAchievementDic)
        {
            if (kv.Value.isDone)
            {
                doneNum++;
            }
        }
        return doneNum;
    }

    public AchievementInfo GetAchievementInfoById(int id)
    {
        return GetAchievementInfoById(id.ToString());
    }

    public AchievementInfo GetAchievementInfoById(string id)
    {
        // Returns null for an unknown id.
        AchievementInfo info = null;
        if (mAchievementDic.ContainsKey(id))
        {
            info = mAchievementDic[id];
        }
        return info;
    }

    public bool IsDoneById(int id)
    {
        return IsDoneById(id.ToString());
    }

    public bool IsDoneById(string id)
    {
        // An unknown id counts as not done.
        if (mAchievementDic.ContainsKey(id))
        {
            return mAchievementDic[id].isDone;
        }
        return false;
    }

    /*
     解锁
         */
    public void UnLockById(int id)
    {
        UnLockById(id.ToString());
    }

    public void UnLockById(string id)
    {
        AchievementInfo info = null;
        // An unknown id is ignored; a known one is flagged and saved at once.
        if (mAchievementDic.ContainsKey(id))
        {
            info = mAchievementDic[id];
            info.isUnLock = true;
            Save();
        }
    }

    //替换数值
    public void ReplaceDoneNumById(int id, int num)
    {
        ReplaceDoneNumById(id.ToString(), num);
    }

    public void ReplaceDoneNumById(string id, int num)
    {
        AchievementInfo info = null;
        if (mAchievementDic.ContainsKey(id))
        {
            info = mAchievementDic[id];
            // Keeps a running maximum. With 3 stored, num 2 changes nothing, while num 5 stores 5,
            // rechecks completion and saves.
            if (num > info.totalDoneNum)
            {
                info.totalDoneNum = num;
                DoneById(info);
                Save();
            }
        }
    }

    //累计数值，直接加进去，判断是否达到要求
    public void AddTotalDoneNumById(int id, int num = 1)
    {
        AddTotalDoneNumById(id.ToString(), num);
    }

    public void AddTotalDoneNumById(string id, int num = 1)
    {
        AchievementInfo info = null;
        if (mAchievementDic.ContainsKey(id))
        {
            info = mAchievementDic[id];
            // Finished achievements stop accumulating. Otherwise num is added (4 + 1 = 5),
            // completion is rechecked, the change is saved and the UI row is refreshed.
            if (info.isDone)
            {
                return;
            }
            info = mAchievementDic[id];
            info.totalDoneNum += num;
            DoneById(info);
            Save();

            UIAchievement.FreshUIById(info.id);

        }
    }

    public void DoneById(AchievementInfo info)
    {
        SysAchievementConfig sysData = SysData.GetSysAchievementConfigById(info.id);
        // Only the first key found in the order build, skill, faith is tested, against its "num"
        // entry: num 10 with a total of 10 completes. This method neither saves nor checks isDone,
        // so its callers guard and save.
        if (sysData.doneCondition.ContainsKey("build"))
        {
            int doneNum = sysData.doneCondition["build"]["num"];
            if (info.totalDoneNum >= doneNum)
            {
                info.isDone = true;
                UITipCtrl.Tip("", TipType.Achie, sysData);
                UIAchievement.FreshUIById(sysData.id);
            }
        } else if (sysData.doneCondition.ContainsKey("skill"))
        {
            int doneNum = sysData.doneCondition["skill"]["num"];
            if (info.totalDoneNum >= doneNum)
            {
                info.isDone = true;
                UITipCtrl.Tip("", TipType.Achie, sysData);
                UIAchievement.FreshUIById(sysData.id);
            }
        } else if (sysData.doneCondition.ContainsKey("faith"))
        {
            int doneNum = sysData.doneCondition["faith"]["num"];
            if (info.totalDoneNum >= doneNum)
            {
                info.isDone = true;
                UITipCtrl.Tip("", TipType.Achie, sysData);
                UIAchievement.FreshUIById(sysData.id);
            }
        }
    }

    //建筑次数更新的成就
    public void OnDoneBuildUpdateAchievementMap(int buildSysId)
    {
        // A building achievement uses id buildSysId + 1000 (5 gives 1005), and its progress is the
        // absolute count of that building, not an increment.
        int achievementId = buildSysId + 1000;
        if (mAchievementDic.ContainsKey(achievementId.ToString()))
        {
            if (mAchievementDic[achievementId.ToString()].isDone)
            {
                return; 
            }
            ReplaceDoneNumById(achievementId, UserData.buildMap.GetBuildNumBySysId(buildSysId));
        }
    }

    public void OnSkillEventUpdateAchievementMap(int skillType)
    {
        // Each skill event advances two achievements: type 3 gives 2003 and 2103.
        int achievementId1 = 2000 + skillType;
        int achievementId2 = 2100 + skillType;

        if (mAchievementDic.ContainsKey(achievementId1.ToString()))
        {
            if (!mAchievementDic[achievementId1.ToString()].isDone)
            {
                AddTotalDoneNumById(achievementId1, 1);
            }
        }

        if (mAchievementDic.ContainsKey(achievementId2.ToString()))
        {
            if (mAchievementDic[achievementId2.ToString()].isDone)
            {
                return;
            }
            AddTotalDoneNumById(achievementId2, 1);
        }
    }

    public void OnUseFaithUpdateAchievementMap(int useFaithNum)
    {
        // Faith use adds the amount spent to the single achievement 3001.
        int achievementId = 3001;
        if (mAchievementDic.ContainsKey(achievementId.ToString()))
        {
            if (mAchievementDic[achievementId.ToString()].isDone)
            {
                return;
            }
            AddTotalDoneNumById(achievementId, useFaithNum);
        }
    }

    /// <summary>
    /// For each building config, a done build achievement that is not yet marked added has its
    /// reward values, except the "id" entry, added into the effect entries of that config with the
    /// same name. An effect of 10 plus a reward of 5 gives 15. The config changes only in memory,
    /// and isAdded stops a second call from adding again.
    /// </summary>
    public void ReInitializeRewards()
    {
        Dictionary<string, SysBuildConfig> dic = SysData.GetBuildConfigDic();
        foreach (var kv in dic)
        {
            int id = kv.Value.id;
            int achievementId = id + 1000;
            if (!mAchievementDic.ContainsKey(achievementId.ToString()))
            {
                continue;
            }
            AchievementInfo info = mAchievementDic[achievementId.ToString()];
            if (!info.isDone || info.GetIsAdded())
            {
                continue;
            }
            SysAchievementConfig sysData = SysData.GetSysAchievementConfigById(info.id);
            if (sysData.rewards.ContainsKey("build")) {
                Dictionary<string, int> rewards = sysData.rewards["build"];
                foreach (var rewardKey in rewards)
                {
                    if (rewardKey.Key == "id")
                    {
                        continue;
                    }
                    if (kv.Value.effect.ContainsKey(rewardKey.Key))
                    {
                        kv.Value.effect[rewardKey.Key] += rewardKey.Value;
                        // Marked only when at least one reward key matched an effect entry.
                        info.SetIsAdded(true);
                    }
                }
            }
        }

        // The reward of faith achievement 3001 goes to signInfo as a flag plus the addNum value
        // taken from rewards["faith"].
        if (IsDoneById(3001))
        {
            UserData.signInfo.isDoneFaithAchievement3001 = true;
            SysAchievementConfig sysData = SysData.GetSysAchievementConfigById(3001);
            UserData.signInfo.addNum = sysData.rewards["faith"]["addNum"];
        }
    }
}
