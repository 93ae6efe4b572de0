using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The world: a new game (J3), the clock (J4), people (J5), faith (J6), pause, save and continue
/// (J18), and the rules they rest on. Each test plays from scene "Load" behind the licence gate.
/// </summary>
public class WorldTests
{
    // The heart of Play.cs's Strokes: the love sign.
    const string Love = "draw GestureRectPanel " + Strokes.Love;

    // Menu → new world → story → its faith → the first-faith page, whose CloseBtn ends the story.
    static readonly string[] NewGame = { "click NewGameBtn", "wait 1", "click EnterBtn", "wait 6", "click UINewbie", "wait 5", "click CloseBtn", "wait 3" };

    // The settings' tutorial switch, so no page pauses a long run (the first-faith page still shows).
    static readonly string[] SkipTutorials = { "click GameSettingBtn", "wait 1", "click CloseTutorialBtn", "click CloseBtn", "wait 1" };

    static string Run(params IEnumerable<string>[] parts)
    {
        return Play.Run("Load", parts.SelectMany(p => p).ToArray());
    }

    static string[] Cmd(params string[] commands)
    {
        return commands;
    }

    /// <summary>
    /// A fresh game running with tutorials skipped, about 1 s of game time in.
    /// </summary>
    static void StartQuietGame()
    {
        Play.NewPrefs();
        Run(Cmd("wait 6"), SkipTutorials, NewGame);
        Assert.True(UserData.gameInfo.isGaming);
    }

    static void Frames(float seconds)
    {
        int frames = Mathf.RoundToInt(seconds / Player.Step);
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(Player.Step);
        }
    }

    static List<Humen> PeopleOnTable()
    {
        return UnityEngine.Object.FindObjectsOfType<Humen>().Where(h => !h.isDie).ToList();
    }

    static string FireModel()
    {
        return GameObject.Find("FactoryManager").transform.Find("Fire").GetChild(0).name;
    }

    static Build BuildOf(int type)
    {
        return UnityEngine.Object.FindObjectsOfType<Build>().FirstOrDefault(b => b.data.type == type);
    }

    [Fact]
    public void J3_NewGameShowsTheStoryGivesFaithAndPlacesFireAndPeople()
    {
        Play.NewPrefs();
        string menu = Run(Cmd("wait 6", "click NewGameBtn", "wait 1", "screen"));
        Assert.Contains("UIMenu/UINewWorld/EnterBtn/Text: 进入世界", menu);

        string story = Run(Cmd("wait 6", "click NewGameBtn", "wait 1", "click EnterBtn", "wait 6", "screen"));
        Assert.Contains("UINewbie/TextLayout/Text: 混沌黑暗中，微弱的火光唤醒了“你”。", story);
        Assert.Contains("他们在为“你”奉献信仰，期望“你”能展现神迹引导他们走向光明。", story);
        // The new game is saved under its id; the story holds the clock until it is closed.
        Assert.True(PlayerPrefs.HasKey(Config.GetKey("curGameInfo", UserData.statisticalInfo.curGameId.ToString())));
        Assert.False(UserData.gameInfo.isGaming);

        Play.NewPrefs();
        string faith = Run(Cmd("wait 6", "click NewGameBtn", "wait 1", "click EnterBtn", "wait 6", "click UINewbie", "wait 0.5", "screen"));
        Assert.Contains("Left/FaithNumText: 28", faith);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<UICollectFlame>().Length);

        // The tokens land: faith is back to 30 and the first-faith page opens. A second click on
        // the story does nothing; only that page's CloseBtn ends the story.
        Frames(4.5f);
        Assert.Equal("30", UIMain.Instance.faithNumText.text);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<UICollectFlame>());
        Assert.Equal("第一次获得信仰，每一个舞蹈的小人，都会为你奉献1点信仰。", UIMain.Instance.uiTutorial.tipText.text);
        Assert.False(UserData.gameInfo.isGaming);

        Play.NewPrefs();
        string play = Run(Cmd("wait 6"), NewGame, Cmd("screen"));
        Assert.True(UserData.gameInfo.isGaming);
        Assert.Contains("Top/TimesText: 原始时代", play);
        Assert.Contains("Top/TargetPopText: 目标12人", play);
        Assert.Contains("Top/PopulationText: 10", play);
        Assert.False(UIMain.Instance.uiNewbie.gameObject.activeSelf);
        Assert.StartsWith("火焰_1", FireModel());
        Assert.Equal(7, PeopleOnTable().Count);
        Assert.Equal(UserData.gameInfo.GetDisplayHumenNum(true), PeopleOnTable().Count);
    }

    [Fact]
    public void J4_DaysAndErasPassAndMissingTheTargetEndsTheGame()
    {
        Play.NewPrefs();
        string screens = Run(Cmd("wait 6"), SkipTutorials, NewGame, Cmd("wait 10", "screen"));
        Assert.Contains("Top/TimesText: 原始时代", screens);
        Assert.Equal("天数1", UIMain.Instance.dayBg.sprite.name);
        Assert.InRange(UIMain.Instance.dayFore.fillAmount, 0.3f, 0.4f);

        Frames(20f);
        Assert.Equal(2, UserData.gameInfo.gameDays);
        Assert.Equal("天数2", UIMain.Instance.dayBg.sprite.name);

        // Ten people at the end of the first era are too few: the second era shows, then the game
        // ends with the end view.
        Frames(180f);
        Assert.Equal(2, UserData.gameInfo.gameTimes);
        Assert.Equal(1, UserData.gameInfo.gameDays);
        Assert.Equal("农耕时代", UIMain.Instance.timesText.text);
        Assert.Equal("目标20人", UIMain.Instance.targetPopText.text);
        Assert.False(UserData.gameInfo.isGaming);
        Assert.True(UIMain.Instance.endView.gameObject.activeInHierarchy);
        Assert.Equal("无法继续发展,游戏结束。", UIMain.Instance.endView.tipText.text);
    }

    [Fact]
    public void J5_LoversWalkKissReturnAndTheirChildrenAreBorn()
    {
        Play.NewPrefs();
        Run(Cmd("wait 6"), NewGame, Cmd("click OKBtn", "wait 3", Love, "wait 0.1"));
        Assert.Single(UserData.gameInfo.fallInLoveList);
        List<Humen> pair = PeopleOnTable().Where(h => h.data.isFallInLove).ToList();
        Assert.Equal(2, pair.Count);
        int children = UserData.gameInfo.fallInLoveList[0].childNum;
        Vector3 home = pair[0].GetCurGo().transform.position;

        HashSet<LoveStatus> seen = new HashSet<LoveStatus>();
        bool sign = false;
        bool moved = false;
        int kissFrames = 0;
        for (int i = 0; i < 30 * 12 && UserData.gameInfo.fallInLoveList.Count > 0; i++)
        {
            Engine.Frame(Player.Step);
            seen.Add((LoveStatus)pair[0].data.loveStatus);
            sign |= pair[0].GetCurGo().GetComponentsInChildren<Transform>().Any(t => t.name.StartsWith("Love"));
            moved |= Vector3.Distance(home, pair[0].GetCurGo().transform.position) > 1f;
            if ((LoveStatus)pair[0].data.loveStatus == LoveStatus.DoKiss)
            {
                Assert.Equal((int)HumenBehaviour.Kiss, pair[0].data.status);
                kissFrames++;
            }
        }
        // The kiss lasts its 2.5 s clip.
        Assert.InRange(kissFrames * Player.Step, 2.3f, 2.7f);
        Assert.True(sign);
        Assert.True(moved);
        Assert.Subset(seen, new HashSet<LoveStatus> { LoveStatus.WindLove, LoveStatus.Nav, LoveStatus.Arrive, LoveStatus.DoKiss, LoveStatus.ZorePos });
        // Back home, the children are born: the population and its popup show them.
        Assert.Empty(UserData.gameInfo.fallInLoveList);
        Assert.Equal(10 + children, UserData.gameInfo.populationNum);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<UINewPopulation>(), p => p.newPopulationText.text == children.ToString());
        Frames(2.5f);
        Assert.Equal((10 + children).ToString(), UIMain.Instance.populationText.text);
        Assert.False(pair[0].data.isFallInLove);
        Assert.Equal(UserData.gameInfo.GetDisplayHumenNumByValue(10 + children), PeopleOnTable().Count);
    }

    [Fact]
    public void J6_FaithArrivesEveryIntervalAsTokens()
    {
        StartQuietGame();
        Frames(4.2f - UserData.gameInfo.GetCurGameTime());
        int before = UserData.gameInfo.faithNum;
        Assert.Equal(before.ToString(), UIMain.Instance.faithNumText.text);

        // At 5 s the seven dancers' faith is on its way: tokens fly, the number waits for them.
        Frames(1f);
        Assert.Equal(7, UserData.gameInfo.unbeliefFaithNum);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<UICollectFlame>());
        Assert.Equal(before, UserData.gameInfo.faithNum);

        Frames(4f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<UICollectFlame>());
        int gained = UserData.gameInfo.faithNum - before;
        Assert.InRange(gained, 1, 7);
        Assert.Equal(7 - gained, UserData.gameInfo.unbeliefFaithNum);
        Assert.Equal(UserData.gameInfo.faithNum.ToString(), UIMain.Instance.faithNumText.text);
        Assert.Equal(UserData.gameInfo.faithNum / 300f, UIMain.Instance.faithFore.fillAmount, 3);
    }

    [Fact]
    public void J18_StopSavesGoOnResumesAndASecondStartContinues()
    {
        StartQuietGame();
        // The love sign's popup lands in its slot.
        Engine.PointerClick(GameObject.Find("OKBtn"));
        // A finished food building, as the building jobs (J9) make one.
        UserData.buildMap.AddBuild(SysData.GetBuildConfigByGameTimesAndType(1, (int)BuildType.Food));
        Frames(95f);
        float saved = UserData.gameInfo.GetCurGameTime();
        Engine.PointerClick(GameObject.Find("StopBtn"));
        Frames(2f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameObject.Find("GoOnBtn").GetComponent<Button>().interactable);
        Assert.Equal(saved, PlayerPrefs.GetFloat("curGameTime"), 2);
        Assert.True(UIMain.Instance.signRTs[0].gameObject.activeSelf);

        Engine.PointerClick(GameObject.Find("GoOnBtn"));
        Frames(3f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(UserData.gameInfo.GetCurGameTime() > saved + 1f);
        // About game second 100 the first wolves run to the fire to die there; the stop comes on
        // their way, and they are not kept in the saved list.
        for (int i = 0; i < 200 && UnityEngine.Object.FindObjectsOfType<Threat>().Length == 0; i++)
        {
            Engine.Frame(Player.Step);
        }
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Threat>());
        Engine.PointerClick(GameObject.Find("StopBtn"));
        Assert.Empty(UserData.gameInfo.threatDataList);
        Frames(2f);
        float stopped = UserData.gameInfo.GetCurGameTime();
        int faith = UserData.gameInfo.faithNum + UserData.gameInfo.unbeliefFaithNum;
        int code = UserData.signInfo.GetCurFaithCode();
        // Quit: the player saves PlayerPrefs as it ends.
        PlayerPrefs.Save();

        // The program starts again on the same prefs file; the top bar shows the era at once.
        string menu = Run(Cmd("wait 6", "screen", "click GoOnBtn", "wait 2", "screen"));
        Assert.Contains("GameTimes/DaysText: 第4天", menu);
        Assert.Contains("GameTimes/PopNumsText: 10", menu);
        Assert.Contains("Top/TimesText: " + SysData.GetEraConfigById(1).name, menu);
        Assert.Contains("Top/TargetPopText: 目标12人", menu);
        Assert.Equal("天数4", UIMain.Instance.dayBg.sprite.name);
        Assert.True(UserData.gameInfo.GetCurGameTime() > stopped);
        Assert.True(UserData.gameInfo.faithNum >= faith);
        Assert.StartsWith("火焰_1", FireModel());
        Build build = BuildOf((int)BuildType.Food);
        Assert.NotNull(build);
        Assert.Equal(SysData.GetBuildConfigByGameTimesAndType(1, (int)BuildType.Food).id, build.data.sysId);
        // The sign slots come back up to the saved faith code.
        Assert.Equal(code, UserData.signInfo.GetCurFaithCode());
        Assert.True(UIMain.Instance.signRTs[code - 1].gameObject.activeSelf);
        Assert.False(UIMain.Instance.signRTs[code].gameObject.activeSelf);
        // No wolf comes back to kill, and the next day (second 120) announces no sign again.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Threat>());
        Frames(2f);
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Humen>(), h => h.isDie);
        Frames(20f);
        Assert.Equal(7, PeopleOnTable().Count);
        Assert.Equal(5, UserData.gameInfo.gameDays);
        Assert.Null(GameObject.Find("UINewSign"));
    }

    /// <summary>
    /// Sets the clock just before the last day of the era before `era` ends, with `population`
    /// people, and runs the frames that end it.
    /// </summary>
    static void EnterEra(int era, int population)
    {
        GameInfo game = UserData.gameInfo;
        game.gameTimes = era - 1;
        game.gameDays = 7;
        game.populationNum = population;
        game.SetCurGameTime(SysData.GetEraConfigById(era - 1).daysSeconds[7] - 0.01f);
        Engine.Frame(Player.Step);
        Engine.Frame(Player.Step);
    }

    [Fact]
    public void TheClockStepsOnceAFrameAndAnEraChangeUpgradesBuildingsAndFire()
    {
        StartQuietGame();
        GameInfo game = UserData.gameInfo;
        SysBuildConfig food1 = SysData.GetBuildConfigByGameTimesAndType(1, (int)BuildType.Food);
        SysBuildConfig food2 = SysData.GetBuildConfigByGameTimesAndType(2, (int)BuildType.Food);
        UserData.buildMap.AddBuild(food1);
        Engine.Frame(Player.Step);
        Build build = BuildOf((int)BuildType.Food);
        Assert.Equal(food1.id, build.data.sysId);

        // Mid-way through day 2 the bar is half full.
        game.SetCurGameTime(45f);
        Engine.Frame(Player.Step);
        Assert.Equal(2, game.gameDays);
        Assert.Equal("天数2", UIMain.Instance.dayBg.sprite.name);
        Assert.Equal(0.5f, UIMain.Instance.dayFore.fillAmount, 1);

        // Late in the era, the days still come one a frame.
        game.populationNum = 12;
        game.SetCurGameTime(209.95f);
        Engine.Frame(Player.Step);
        Assert.Equal(3, game.gameDays);
        for (int i = 0; i < 4; i++)
        {
            Engine.Frame(Player.Step);
        }
        Assert.Equal(7, game.gameDays);
        Assert.Equal(1, game.gameTimes);

        Engine.Frame(Player.Step);
        Engine.Frame(Player.Step);
        Assert.Equal(2, game.gameTimes);
        Assert.Equal(1, game.gameDays);
        Assert.True(game.isGaming);
        Assert.Equal("农耕时代", UIMain.Instance.timesText.text);
        Assert.Equal("目标20人", UIMain.Instance.targetPopText.text);
        Assert.Equal("天数1", UIMain.Instance.dayBg.sprite.name);
        Assert.Equal(food2.id, build.data.sysId);
        Assert.Contains(build.GetComponentsInChildren<Transform>(), t => t.name.StartsWith(food2.prefabName));
        Assert.StartsWith("火焰_2", FireModel());
    }

    [Fact]
    public void TooFewPeopleEndTheGame()
    {
        // The first era has no target: only fewer than two people end it.
        StartQuietGame();
        UserData.gameInfo.UpdatePopulationNum(-7);
        Frames(0.5f);
        Assert.True(UserData.gameInfo.isGaming);
        UserData.gameInfo.UpdatePopulationNum(-2);
        Assert.False(UserData.gameInfo.isGaming);
        Assert.Equal("人口不足,游戏结束。", UIMain.Instance.endView.tipText.text);

        // Entering the third era takes 20 people.
        StartQuietGame();
        EnterEra(3, 19);
        Assert.Equal(3, UserData.gameInfo.gameTimes);
        Assert.False(UserData.gameInfo.isGaming);
        Assert.Equal("人口不足", UIMain.Instance.endView.tipText.text);

        StartQuietGame();
        EnterEra(3, 20);
        Assert.True(UserData.gameInfo.isGaming);
        Assert.Equal("中世纪", UIMain.Instance.timesText.text);
        Assert.Equal("目标30人", UIMain.Instance.targetPopText.text);

        // Within the second era, falling below its 12 ends the game at once.
        StartQuietGame();
        EnterEra(2, 13);
        Assert.True(UserData.gameInfo.isGaming);
        UserData.gameInfo.UpdatePopulationNum(-1);
        Assert.True(UserData.gameInfo.isGaming);
        UserData.gameInfo.UpdatePopulationNum(-1);
        Assert.False(UserData.gameInfo.isGaming);
        Assert.Equal("人口不足", UIMain.Instance.endView.tipText.text);
    }

    [Fact]
    public void ThePeopleShownFollowThePopulation()
    {
        StartQuietGame();
        Assert.Equal(7, PeopleOnTable().Count);

        // Births: 37 people are shown by 10 figures; the counter and a popup tell the gain.
        UserData.gameInfo.UpdatePopulationNum(27);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<UINewPopulation>(), p => p.newPopulationText.text == "27");
        Frames(3f);
        Assert.Equal("37", UIMain.Instance.populationText.text);
        Assert.Equal(10, PeopleOnTable().Count);

        // Deaths: down to 4, each shown one to one.
        UserData.gameInfo.UpdatePopulationNum(-33);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<UINewPopulation>(), p => p.newPopulationText.text == "-33");
        Frames(5f);
        Assert.Equal("4", UIMain.Instance.populationText.text);
        Assert.Equal(4, PeopleOnTable().Count);
        Assert.True(UserData.gameInfo.isGaming);
    }

    [Fact]
    public void FaithCollectionsSkipTheIntervalsSpentAtTheCap()
    {
        StartQuietGame();
        GameInfo game = UserData.gameInfo;
        game.faithNum = game.maxFaithNum;
        Frames(5.5f - game.GetCurGameTime());
        Assert.Equal(1, game.faithColletId);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<UICollectFlame>());

        // Below the cap again, the skipped interval is not made up: the next tokens come at 10 s.
        game.faithNum = 100;
        Frames(4f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<UICollectFlame>());
        Frames(1f);
        Assert.Equal(2, game.faithColletId);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<UICollectFlame>());
        Assert.Equal(7, game.unbeliefFaithNum);
    }

    [Fact]
    public void ASavedGameLoadsBackWithItsLoversOnTheirWay()
    {
        Play.NewPrefs();
        Run(Cmd("wait 6"), SkipTutorials, NewGame, Cmd(Love, "wait 2.3", "click StopBtn", "wait 2"));
        GameInfo saved = UserData.gameInfo;
        Assert.Equal(LoveStatus.Nav, (LoveStatus)saved.humenDataList[0].loveStatus);
        int children = saved.fallInLoveList[0].childNum;
        int faith = saved.faithNum + saved.unbeliefFaithNum;

        Run(Cmd("wait 6"));
        GameInfo loaded = UserData.gameInfo;
        Assert.NotSame(saved, loaded);
        Assert.Equal(saved.GetCurGameTime(), loaded.GetCurGameTime(), 3);
        Assert.Equal(saved.gameDays, loaded.gameDays);
        Assert.Equal(10, loaded.populationNum);
        Assert.Equal(10 + children, loaded.expectPopulationNum);
        Assert.Equal(faith, loaded.faithNum);
        Assert.Equal(2, loaded.humenDataList.Count);
        Assert.Single(loaded.fallInLoveList);
        Assert.True(UserData.signInfo.IsUnLockFaithByName("love"));

        // Continued, the lovers finish their walk and their children are born.
        Engine.PointerClick(GameObject.Find("GoOnBtn"));
        Frames(12f);
        Assert.Empty(UserData.gameInfo.fallInLoveList);
        Assert.Equal(10 + children, UserData.gameInfo.populationNum);
        Assert.Equal(UserData.gameInfo.GetDisplayHumenNumByValue(10 + children), PeopleOnTable().Count);
    }
}
