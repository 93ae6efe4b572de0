/*
 * Loads the game's static configuration from one JSON text asset and serves it through static
 * lookups. InitDataByText splits the root object into music, game, era, fire, character, building,
 * history and achievement sections, and LitJson deserializes each into a string-keyed dictionary
 * or object held in static fields. Era day-second lists become running totals right after parsing.
 * Lookups turn an int id into its string key and return null when it is absent. Initialize or
 * InitDataByText must run before any getter.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class SysData
{
    public static SysGameConfig gameConfig
    {
        get
        {
            return mGameConfig;
        }
    }
    private static SysGameConfig mGameConfig;

    // bgm系统配置
    public static Dictionary<string, Dictionary<string, List<string>>> bgmConfigDic;

    private static Dictionary<string, SysEraConfig> mEraConfigDic = new Dictionary<string, SysEraConfig> ();
    private static Dictionary<string, SysBaseConfig> mFireConfigDic = new Dictionary<string, SysBaseConfig> ();
    private static Dictionary<string, SysBaseConfig> mHumenConfigDic = new Dictionary<string, SysBaseConfig> ();
    private static Dictionary<string, SysBuildConfig> mBuildConfigDic = new Dictionary<string, SysBuildConfig> ();
    private static Dictionary<string, SysHistroyConfig> mHistroyConfigDic = new Dictionary<string, SysHistroyConfig> ();
    private static Dictionary<string, SysAchievementConfig> mAchievementConfigDic = new Dictionary<string, SysAchievementConfig> ();

    public static void Initialize ()
    {
        InitData ();
    }

    private static void InitData ()
    {
        // Utility.Load gets the asset path from Config, and the asset's text goes straight to
        // InitDataByText, which callers may also invoke directly with other JSON.
        var txta = Utility.Load<UnityEngine.TextAsset> (Config.sysInfoPath);
        InitDataByText (txta.text);
    }

    public static void InitDataByText (string text)
    {
        JsonData jsonData = JsonMapper.ToObject (text);

        // Each section is indexed from the root and serialized again with ToJson so that the typed
        // ToObject overload can map it into its target type.
        bgmConfigDic = JsonMapper.ToObject<Dictionary<string, Dictionary<string, List<string>>>> (jsonData["musicConfig"].ToJson ());

        mGameConfig = JsonMapper.ToObject<SysGameConfig> (jsonData["gameConfig"].ToJson ());

        mEraConfigDic = JsonMapper.ToObject<Dictionary<string, SysEraConfig>> (jsonData["allEraList"].ToJson ());
        // Must follow the era assignment because it rewrites that dictionary's lists in place;
        // each parse produces fresh lists, so reloading does not add the totals twice.
        ConverDaysSeconds ();

        mFireConfigDic = JsonMapper.ToObject<Dictionary<string, SysBaseConfig>> (jsonData["allSysFireList"].ToJson ());

        mHumenConfigDic = JsonMapper.ToObject<Dictionary<string, SysBaseConfig>> (jsonData["allSysHumenList"].ToJson ());

        mBuildConfigDic = JsonMapper.ToObject<Dictionary<string, SysBuildConfig>> (jsonData["allSysBuildList"].ToJson ());

        mHistroyConfigDic = JsonMapper.ToObject<Dictionary<string, SysHistroyConfig>> (jsonData["allSysHistoryList"].ToJson ());

        mAchievementConfigDic = JsonMapper.ToObject<Dictionary<string, SysAchievementConfig>> (jsonData["allSysAchievementList"].ToJson ());
    }

    // 转换时代列表中的天与秒
    private static void ConverDaysSeconds ()
    {
        // The accumulator is declared outside the era loop, so the running total carries from one
        // era into the next in dictionary enumeration order; for example, eras holding [10, 20]
        // then [5] become [10, 30] then [35].
        int time = 0;
        foreach (var item in mEraConfigDic)
        {
            var daysSeconds = item.Value.daysSeconds;
            var count = daysSeconds.Count;
            for (var i = 0; i < count; i++)
            {
                time += daysSeconds[i];
                daysSeconds[i] = time;
            }
        }
    }

    // 根据id获取系统等级配置
    public static SysEraConfig GetEraConfigById (int id)
    {
        var key = id.ToString ();
        if (mEraConfigDic.ContainsKey (key))
        {
            return mEraConfigDic[key];
        }
        else
        {
            return null;
        }
    }

    // 根据次数获取火焰配置
    public static SysBaseConfig GetFireConfigByTimes ()
    {
        var gameTimes = UserData.gameInfo.gameTimes;
        // Fire ids are offset by 100 from the play count, so gameTimes 2 looks up key "102"; a
        // count with no entry yields null.
        var id = gameTimes + 100;
        return GetFireConfigById (id);
    }

    // 根据id获取火焰配置
    public static SysBaseConfig GetFireConfigById (int id)
    {
        var key = id.ToString ();
        if (mFireConfigDic.ContainsKey (key))
        {
            return mFireConfigDic[key];
        }
        else
        {
            return null;
        }
    }

    // 根据次数获取人物配置
    public static SysBaseConfig GetHumenConfigByTimes ()
    {
        var gameTimes = UserData.gameInfo.gameTimes;
        // Uses the same offset as the fire lookup, so gameTimes 0 maps to key "100".
        var id = gameTimes + 100;
        return GetHumenConfigById (id);
    }

    // 根据id获取人物配置
    public static SysBaseConfig GetHumenConfigById (int id)
    {
        var key = id.ToString ();
        if (mHumenConfigDic.ContainsKey (key))
        {
            return mHumenConfigDic[key];
        }
        else
        {
            return null;
        }
    }

    // 建筑配置
    public static Dictionary<string, SysBuildConfig> GetBuildConfigDic ()
    {
        // Returns the live dictionary, so any change a caller makes alters the shared
        // configuration.
        return mBuildConfigDic;
    }

    public static SysBuildConfig GetBuildConfigById (int id)
    {
        var key = id.ToString ();
        Debug.Log ("根据建筑id获取建筑结构信息 " + key);
        if (mBuildConfigDic.ContainsKey (key))
        {
            return mBuildConfigDic[key];
        }
        else
        {
            return null;
        }
    }

    public static SysBuildConfig GetBuildConfigByGameTimesAndType (int gameTimes, int type)
    {
        SysBuildConfig rtSysBuildConfig = null;
        // Returns the first entry that matches both type and gameTimes in enumeration order, or
        // null when none matches.
        foreach (var item in mBuildConfigDic)
        {
            if (item.Value.type == type && item.Value.gameTimes == gameTimes)
            {
                rtSysBuildConfig = item.Value;
                break;
            }
        }
        return rtSysBuildConfig;
    }

    // 历史配置表
    public static Dictionary<string, SysHistroyConfig> GetHistoryMap ()
    {
        return mHistroyConfigDic;
    }

    /// <summary>
    /// Both history overloads and both achievement overloads pass the int form on to the string
    /// form, which returns null for an unknown key.
    /// </summary>
    public static SysHistroyConfig GetHistroyConfigById (int id)
    {
        return GetHistroyConfigById (id.ToString ());
    }

    public static SysHistroyConfig GetHistroyConfigById (string id)
    {
        SysHistroyConfig rtSysHistroyConfig = null;
        if (mHistroyConfigDic.ContainsKey (id))
        {
            rtSysHistroyConfig = mHistroyConfigDic[id];
        }
        return rtSysHistroyConfig;
    }

    // 成就配置表
    public static Dictionary<string, SysAchievementConfig> GetAchievementMap ()
    {
        return mAchievementConfigDic;
    }

    public static SysAchievementConfig GetSysAchievementConfigById (int id)
    {
        return GetSysAchievementConfigById (id.ToString ());
    }

    public static SysAchievementConfig GetSysAchievementConfigById (string id)
    {
        SysAchievementConfig rtSysAchievementConfig = null;
        if (mAchievementConfigDic.ContainsKey (id))
        {
            rtSysAchievementConfig = mAchievementConfigDic[id];
        }
        return rtSysAchievementConfig;
    }

    /// <summary>
    /// Comparison delegate for sorting builds: nulls go after every non-null entry, and non-null
    /// entries sort by id descending because y is compared with x; for example, ids 3 and 5 give
    /// 5.CompareTo(3) &gt; 0, which places 3 after 5.
    /// </summary>
    public static int CompareBuildId (SysBuildConfig x, SysBuildConfig y)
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
                return (y.id).CompareTo (x.id);
            }

        }
    }

}
