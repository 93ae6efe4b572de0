/*
 * Tracks tutorial progress as 0/1 integer flags mirrored to PlayerPrefs under keys built by
 * Config.GetKey. Initialize loads every flag, and the setters update a field and persist it at
 * once, while IsDoneTutorial reads most answers back from PlayerPrefs rather than from the fields.
 * The skip and done-all flags short-circuit every tutorial except 8, which is checked on its own
 * and survives ReStart. ReStart clears per-game progress between games but leaves the first-play
 * and skip flags alone.
 */
using UnityEngine;

public class TutorialInfo
{
    // 是否已游玩过 0否
    int isFirstPlayGame = 0;
    // 是否跳过教程 0否
    int isSkip = 0;
    // 是否完成所有教程 0否
    int isDoneAll = 0;
    // 是否完成新手教程
    int isDoneTutorial1 = 0;
    // 是否完成地址转点击（已取消）
    int isDoneTutorial2 = 0;
    // 是否完成信仰教程
    int isDoneTutorial3 = 0;
    // 是否完成树间三顿教程
    int isDoneTutorial4 = 0;
    // 是否完成建造房屋教程
    int isDoneTutorial5 = 0;
    // 是否完成远古故事教程
    int isDoneTutorial6 = 0;
    // 是否完成守护火焰教程
    int isDoneTutorial7 = 0;
    // 是否完成记录历史教程
    int isDoneTutorial8 = 0;
    // 是否完成流浪者教程
    int isDoneTutorial9 = 0;
    // 是否完成流浪者进村教程
    int isDoneTutorial10 = 0;

    // 再来一局重置教程记录
    public TutorialInfo ReStart ()
    {
        // Tutorial 8 is neither cleared nor rewritten here, so once done it stays done across new
        // games, and IsDoneTutorial handles 8 separately to match.
        isDoneAll = 0;
        isDoneTutorial1 = 0;
        isDoneTutorial2 = 0;
        isDoneTutorial3 = 0;
        isDoneTutorial4 = 0;
        isDoneTutorial5 = 0;
        isDoneTutorial6 = 0;
        isDoneTutorial7 = 0;
        isDoneTutorial9 = 0;
        isDoneTutorial10 = 0;

        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneAll"), isDoneAll);

        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial1"), isDoneTutorial1);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial2"), isDoneTutorial2);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial3"), isDoneTutorial3);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial4"), isDoneTutorial4);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial5"), isDoneTutorial5);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial6"), isDoneTutorial6);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial7"), isDoneTutorial7);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial9"), isDoneTutorial9);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial10"), isDoneTutorial10);
        return this;
    }

    // 初始化
    public TutorialInfo Initialize ()
    {
        // A missing key reads as 0, so on a fresh install every flag is off and IsFirstPlayGame
        // returns true.
        isFirstPlayGame = PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isPlayGame"));
        isSkip = PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isSkip"));

        isDoneAll = PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneAll"));

        isDoneTutorial1 = PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial1"));
        isDoneTutorial2 = PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial2"));
        isDoneTutorial3 = PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial3"));
        isDoneTutorial4 = PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial4"));
        isDoneTutorial5 = PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial5"));
        isDoneTutorial6 = PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial6"));
        isDoneTutorial7 = PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial7"));
        isDoneTutorial8 = PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial8"));
        isDoneTutorial9 = PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial9"));
        isDoneTutorial10 = PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial10"));
        return this;
    }

    // 初次游玩
    public bool IsFirstPlayGame ()
    {
        return isFirstPlayGame == 0;
    }

    // 初次游玩设置
    public void SetIsFirstPlayGame ()
    {
        // Writes the TutorialInfo_isPlayGame key, the same one Initialize reads into
        // isFirstPlayGame.
        isFirstPlayGame = 1;
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isPlayGame"), isFirstPlayGame);
    }

    // 跳过教程
    public void SetIsSkip (bool isSkip)
    {
        // Stored as 1 or 0 so that IsSkip and IsDoneTutorial can test it against zero.
        this.isSkip = isSkip ? 1 : 0;
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isSkip"), this.isSkip);
    }

    // 是否跳过教程
    public bool IsSkip ()
    {
        return this.isSkip != 0;
    }

    // 完成教程
    public void DoneTutorial (int tutorial)
    {
        // The switch updates an in-memory field only for 1 to 10; any other number falls to
        // default but is still persisted below under a key ending in that number.
        switch (tutorial)
        {
            case 1:
                isDoneTutorial1 = 1;
                break;
            case 2:
                isDoneTutorial2 = 1;
                break;
            case 3:
                isDoneTutorial3 = 1;
                break;
            case 4:
                isDoneTutorial4 = 1;
                break;
            case 5:
                isDoneTutorial5 = 1;
                break;
            case 6:
                isDoneTutorial6 = 1;
                break;
            case 7:
                isDoneTutorial7 = 1;
                break;
            case 8:
                isDoneTutorial8 = 1;
                break;
            case 9:
                isDoneTutorial9 = 1;
                break;
            case 10:
                isDoneTutorial10 = 1;
                break;
            default:
                break;
        }

        // The key is formed by appending the number, so 3 gives TutorialInfo_isDoneTutorial3,
        // matching the keys that Initialize and IsDoneTutorial read.
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial" + tutorial), 1);
    }

    // 是否完成教程
    public bool IsDoneTutorial (int tutorial)
    {
        // Tutorial 8 is answered from storage before the skip and done-all checks, so skipping the
        // tutorials does not mark it done.
        if (tutorial == 8)
        {
            return (PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial" + tutorial)) != 0);
        }

        if (isSkip != 0)
        {
            return true;
        }

        if (isDoneAll != 0)
        {
            return true;
        }

        // Individual flags are read from PlayerPrefs, not from the fields, so a DoneTutorial call
        // is seen here immediately.
        return (PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial" + tutorial)) != 0);
    }

    // 直接完成所有流程
    public void DoneAllTutorial ()
    {
        // Only PlayerPrefs is written. The in-memory fields, isDoneAll included, keep their old
        // values until Initialize runs, though IsDoneTutorial still sees each tutorial as done
        // through storage.
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneAll"), 1);

        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial1"), 1);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial2"), 1);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial3"), 1);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial4"), 1);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial5"), 1);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial6"), 1);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial7"), 1);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial8"), 1);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial9"), 1);
        PlayerPrefs.SetInt(Config.GetKey("TutorialInfo_isDoneTutorial10"), 1);
    }
}
