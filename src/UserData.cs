/*
 * Holds the player's data models as static singletons and moves them between memory and
 * PlayerPrefs. Initialize loads the long-lived models at startup. NewGameData resets the per-game
 * models, clears tutorial progress and saves at once. SaveGameData serializes the per-game models
 * to JSON strings, and LoadGameData restores each one whose stored string is non-empty. The game
 * info key includes the statistical curGameId, so StatisticalInfo must be initialized before any
 * save or load, and a changed id reads and writes a different slot.
 */
using LitJson;
using UnityEngine;

public class UserData
{
    private static UserInfo mUserInfo = new UserInfo ();
    private static StatisticalInfo mStatisticalInfo = new StatisticalInfo ();
    private static GameInfo mGameInfo = new GameInfo ();
    private static BuildMap mBuildMap = new BuildMap ();
    private static SignInfo mSignInfo = new SignInfo ();
    private static SkillMap mSkillMap = new SkillMap ();
    private static HistoryMap mHistoryMap = new HistoryMap ();
    private static AchievementMap mAchievementMap = new AchievementMap ();
    private static TutorialInfo mTutorialInfo = new TutorialInfo ();
    private static EndingInfo mEndingInfo = new EndingInfo ();

    /// <summary>
    /// These are base key names; each one except curGameTime is passed through Config.GetKey before
    /// use.
    /// </summary>
    private static string curGameInfo
    {
        get
        {
            return "curGameInfo";
        }
    }

    private static string curGameTime
    {
        get
        {
            return "curGameTime";
        }
    }
    private static string curSignInfo
    {
        get
        {
            return "curSignInfo";
        }
    }

    private static string curSkillMap
    {
        get
        {
            return "curSkillMap";
        }
    }

    private static string curBuildMap
    {
        get
        {
            return "curBuildMap";
        }
    }

    private static string curEndingInfo
    {
        get
        {
            return "curEndingInfo";
        }
    }

    public static UserInfo userInfo
    {
        get
        {
            return mUserInfo;
        }
    }
    public static StatisticalInfo statisticalInfo
    {
        get
        {
            return mStatisticalInfo;
        }
    }

    public static GameInfo gameInfo
    {
        get
        {
            return mGameInfo;
        }
    }

    public static BuildMap buildMap
    {
        get
        {
            return mBuildMap;
        }
    }

    public static SignInfo signInfo
    {
        get
        {
            return mSignInfo;
        }
    }

    public static SkillMap skillMap
    {
        get
        {
            return mSkillMap;
        }
    }

    public static HistoryMap historyMap
    {
        get
        {
            return mHistoryMap;
        }
    }

    public static AchievementMap achievementMap
    {
        get
        {
            return mAchievementMap;
        }
    }

    public static TutorialInfo tutorialInfo
    {
        get
        {
            return mTutorialInfo;
        }
    }

    public static EndingInfo endingInfo
    {
        get
        {
            return mEndingInfo;
        }
    }

    public static void Initialize ()
    {
        mUserInfo.Initialize ();
        mStatisticalInfo.Initialize ();

        mHistoryMap.Initialize ();
        mAchievementMap.Initialize ();

        mTutorialInfo.Initialize ();
        mEndingInfo.Initialize ();
    }

    // 新游戏
    public static void NewGameData ()
    {
        // Only per-game models are reset here; user, statistics and history are left as they are,
        // and the achievement map gets ReInitializeRewards rather than a full Initialize.
        mGameInfo.Initialize ();
        mSignInfo.Initialize ();
        mSkillMap.Initialize ();
        mBuildMap.Initialize ();
        mAchievementMap.ReInitializeRewards ();
        mTutorialInfo.ReStart ();

        // Saving straight away overwrites the earlier save, so a later LoadGameData cannot bring
        // back the previous run.
        SaveGameData ();
    }

    public static void SaveGameData ()
    {
        // 游戏信息
        var data = JsonMapper.ToJson (mGameInfo);
        // With curGameId 4, for example, the game info goes under the key Config.GetKey builds
        // from curGameInfo and "4".
        PlayerPrefs.SetString (Config.GetKey (curGameInfo, mStatisticalInfo.curGameId.ToString ()), data);
        // The elapsed time is stored apart from the JSON, under the raw curGameTime name without
        // Config.GetKey, and LoadGameData restores it through SetCurGameTime.
        PlayerPrefs.SetFloat (curGameTime, mGameInfo.GetCurGameTime ());

        // 启迪信息
        var workshopData = JsonMapper.ToJson (mSignInfo);
        PlayerPrefs.SetString (Config.GetKey (curSignInfo), workshopData);

        // 技能配置
        var skillMapData = JsonMapper.ToJson (mSkillMap);
        PlayerPrefs.SetString (Config.GetKey (curSkillMap), skillMapData);

        // 建筑数据
        var buildMapData = JsonMapper.ToJson (mBuildMap);
        PlayerPrefs.SetString (Config.GetKey (curBuildMap), buildMapData);

        // 结局
        var endingInfoData = JsonMapper.ToJson (mEndingInfo);
        PlayerPrefs.SetString (Config.GetKey (curEndingInfo), endingInfoData);
    }

    public static void LoadGameData ()
    {
        // 游戏信息
        var gameInfoData = PlayerPrefs.GetString (Config.GetKey (curGameInfo, mStatisticalInfo.curGameId.ToString ()));
        // An empty or absent string leaves the current object as it is, so loading with no save
        // keeps whatever Initialize or NewGameData built.
        if (!string.IsNullOrEmpty (gameInfoData))
        {
            // Deserializing creates a new GameInfo instance, so the SetCurGameTime and GoOn calls
            // must follow it in order to act on the loaded object.
            mGameInfo = JsonMapper.ToObject<GameInfo> (gameInfoData);
            mGameInfo.SetCurGameTime (PlayerPrefs.GetFloat (curGameTime));
            mGameInfo.GoOn ();

            Debug.Log ("加载数据");
            Debug.Log (JsonMapper.ToJson (mGameInfo));
        }


        // 启迪信息
        var workshopData = PlayerPrefs.GetString (Config.GetKey (curSignInfo));
        if (!string.IsNullOrEmpty (workshopData))
        {
            mSignInfo = JsonMapper.ToObject<SignInfo> (workshopData);
            Debug.Log ("信仰启迪");
            Debug.Log (workshopData);
        }

        // 技能配置
        var skillMapData = PlayerPrefs.GetString (Config.GetKey (curSkillMap));
        if (!string.IsNullOrEmpty (skillMapData))
        {
            mSkillMap = JsonMapper.ToObject<SkillMap> (skillMapData);
            Debug.Log ("技能数据");
            Debug.Log (skillMapData);
        }

        // 建筑数据
        var buildMapData = PlayerPrefs.GetString (Config.GetKey (curBuildMap));
        if (!string.IsNullOrEmpty (buildMapData))
        {
            mBuildMap = JsonMapper.ToObject<BuildMap> (buildMapData);

            Debug.Log ("建筑数据");
            Debug.Log (buildMapData);
        }

        // 结局
        var endingInfoData = PlayerPrefs.GetString (Config.GetKey (curEndingInfo));
        if (!string.IsNullOrEmpty (endingInfoData))
        {
            mEndingInfo = JsonMapper.ToObject<EndingInfo> (endingInfoData);

            Debug.Log ("结束数据");
            Debug.Log (endingInfoData);
        }

        // Runs whether or not any save was found, after the other models are in place.
        mAchievementMap.ReInitializeRewards ();
    }

}
