/*
 * Plays the menu's journeys as scripted runs of the game and checks the screen and game state
 * between steps. Run resets the game's static state, gives the player a new output writer and a
 * Steps built from a test's iterator, then plays from scene "Load". Each script is a local
 * iterator that yields commands ("wait", "click", "screen", "draw"), and its assertions run
 * between those commands. Printed reads the output from the shared offset, so each "screen" dump
 * is checked once. Tests that call Run twice make new PlayerPrefs only once, so the second start
 * reads what the first one saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu: loading (J2), the new world carousel up to entering (J3), achievements (J15), history
/// (J16), settings (J19), language (J20) and the test panel (J22), and the branches they rest on.
/// Each test plays from scene "Load" behind the licence gate, on a PlayerPrefs file of its own.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Prefix of the object paths the "screen" dump prints; assertions join it with a child path
    /// and the shown text.
    /// </summary>
    const string Menu = "GameManager/UICanvas/UIMenu/";
    const string Times = Menu + "MainGo/HideGo/GameTimes/";
    /// <summary>
    /// Opens the carousel, enters the chosen world and waits; tests that need a running game replay
    /// these steps after the menu is up.
    /// </summary>
    static readonly string[] EnterNewWorld = { "click NewGameBtn", "wait 2.5", "click EnterBtn", "wait 6" };

    /// <summary>
    /// Shared by Run and Printed: Run replaces the writer and zeroes the offset, so the offset
    /// never points past the end of a new writer.
    /// </summary>
    static StringWriter output;
    static int mark;

    /// <summary>
    /// One start of the program: the game's static state begins as a new process has it.
    /// </summary>
    static void Run(IEnumerable<string> script)
    {
        // The tests and both starts of a two-start test share one process, so static state left by
        // an earlier run would carry over without this reset.
        Play.FreshStatics();
        output = new StringWriter();
        mark = 0;
        // The script is a lazy iterator, so its body runs only as Player.Run pulls each step; an
        // assertion after a yield sees the game after that step has played.
        Player.Run("Load", new Steps(script), output);
    }

    /// <summary>
    /// What the player printed since the last call.
    /// </summary>
    static string Printed()
    {
        string all = output.ToString();
        // Example: with 120 characters written and the offset at 80, this returns characters 80 to
        // 119, and the next call starts at 120.
        string text = all.Substring(mark);
        mark = all.Length;
        // Removing carriage returns lets assertions match "\n" whatever line ending the writer
        // uses.
        return text.Replace("\r", "");
    }

    static UIMenu TheMenu()
    {
        return UICanvas.Instance.GetUIComponent<UIMenu>();
    }

    static bool MenuShown()
    {
        // Whether hideGo is active is the signal every test uses for "the menu is shown".
        return TheMenu().hideGo.activeSelf;
    }

    static List<UIAchievementCell> Cells()
    {
        // Passing true includes inactive cells, so done cells hidden by the switch still count,
        // which gives 22 cells with 21 active.
        return TheMenu().uiAchievement.content.GetComponentsInChildren<UIAchievementCell>(true).ToList();
    }

    [Fact]
    public void J2_LoadMakesTheGameAndItsLoadedStateShowsTheMenu()
    {
        Play.NewPrefs();
        Run(Script());

        IEnumerable<string> Script()
        {
            yield return "wait 1";
            yield return "screen";
            // After one second the game is still loading: the era label prints with nothing after
            // it, which is what "GameTimesText: \n" matches.
            string loading = Printed();
            Assert.Contains("Load/Tip: 这是一个扮演神的世界", loading);
            Assert.Contains(Times + "GameTimesText: \n", loading);

            yield return "wait 5";
            yield return "screen";
            string menu = Printed();
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.True(PoolerManager.Instance.ContainsKey(FactoryManager.mHumenPoolName));
            Assert.True(PoolerManager.Instance.ContainsKey(FactoryManager.mBuildPoolName));
            Assert.NotNull(FactoryManager.Instance);
            Assert.NotNull(UICanvas.Instance);
            // The end of "Loaded" (OnCompleteAni) shows the menu and destroys the loading screen.
            Assert.Null(GameObject.Find("Load"));
            Assert.True(MenuShown());
            // A time scale of 0 with the menu shown means the menu holds the game paused until a
            // world is entered.
            Assert.Equal(0f, Time.timeScale);
            // With new prefs the era, the day and the population all show their starting values.
            Assert.Contains(Times + "GameTimesText: 原始时代", menu);
            Assert.Contains(Times + "DaysText: 第1天", menu);
            Assert.Contains(Times + "PopNumsText: 2", menu);
        }
    }

    [Fact]
    public void J3_TheNewWorldCarouselTurnsClosesAndEntersTheGame()
    {
        Play.NewPrefs();
        Run(Script());

        IEnumerable<string> Script()
        {
            // Six seconds covers the 1 + 5 seconds that J2 needs for the menu to appear.
            yield return "wait 6";
            yield return "click NewGameBtn";
            yield return "wait 2.5";
            UINewWorld world = TheMenu().newWorld;
            Assert.True(world.gameObject.activeSelf);
            Assert.False(MenuShown());

            // The chosen world comes to the centre at full size, marked, with its colour behind it.
            string[] steps = { "click WorldBtn2", "click NextBtn", "click PreBtn", "click PreBtn", "click WorldBtn4", "click NextBtn", "click PreBtn" };
            // The index each step should centre. WorldBtn2 gives 2, Next gives 3, Pre gives 2, Pre
            // gives 1, WorldBtn4 gives 4, Next from 4 wraps to 0, and Pre from 0 wraps back to 4,
            // so the five worlds wrap at both ends.
            int[] chosen = { 2, 3, 2, 1, 4, 0, 4 };
            // Indexed by world; the "FF" added below gives full alpha before HexToColor builds the
            // colour.
            string[] colours = { "A55A5C", "64B38D", "BC4A2B", "A06EAC", "CDA97B" };
            for (int i = 0; i < steps.Length; i++)
            {
                yield return steps[i];
                yield return "wait 1";
                RectTransform centre = world.worldRtf[chosen[i]];
                // The selection mark is re-parented under the centred world's button, so the
                // parent's name shows which world is chosen.
                Assert.Equal("WorldBtn" + chosen[i], world.selectRtf.parent.name);
                Assert.Equal(Vector2.zero, centre.anchoredPosition);
                Assert.Equal(Vector2.one, (Vector2)centre.localScale);
                Assert.Equal(Utility.HexToColor(colours[chosen[i]] + "FF"), world.bgImg.color);
            }
            // After the last step world 4 is centred, and world 0 stands beside it at the smaller
            // side scale.
            Assert.Equal(0.8f, world.worldRtf[0].localScale.x);

            yield return "click CloseBtn";
            yield return "wait 2.5";
            Assert.False(world.gameObject.activeSelf);
            Assert.True(MenuShown());

            yield return "click NewGameBtn";
            yield return "wait 2.5";
            yield return "click EnterBtn";
            yield return "wait 1.5";
            // OnNewWorldEnterGame: a new game saved, the menu closed, time running, the story up.
            Assert.False(world.gameObject.activeSelf);
            Assert.False(MenuShown());
            Assert.Equal(1f, Time.timeScale);
            Assert.True(UIMain.Instance.uiNewbie.gameObject.activeInHierarchy);
            // The save key is built from the current game id, so this checks that entering saved
            // the new game under its own id.
            Assert.True(PlayerPrefs.HasKey(Config.GetKey("curGameInfo", UserData.statisticalInfo.curGameId.ToString())));
        }
    }

    [Fact]
    public void J15_AchievementsListEveryOneWithItsProgress()
    {
        Play.NewPrefs();
        Run(Script());

        IEnumerable<string> Script()
        {
            yield return "wait 6";
            yield return "click MyAchievementBtn";
            yield return "wait 2.5";
            yield return "screen";
            string list = Printed();
            // The 22 in the count text and the 22 name lines below must match the size of the
            // achievement map.
            Assert.Equal(22, SysData.GetAchievementMap().Count);
            Assert.Contains(Menu + "UIAchievement/UnLockNumText: 0/22", list);
            // Counts the dump lines that carry a cell's name, one per achievement.
            Assert.Equal(22, list.Split('\n').Count(line => line.Contains("UIAchievementCell(Clone)/Unlock/NameText: ")));
            Assert.Contains("UIAchievementCell(Clone)/Unlock/NameText: 安居：建筑", list);
            Assert.Contains("UIAchievementCell(Clone)/Unlock/DoneConditionText: 累计消耗200点信仰", list);
            Assert.Contains("UIAchievementCell(Clone)/Unlock/RewardsText: 每次收集信仰额外+2", list);
            // With new prefs no achievement has progress, so every bar is empty.
            Assert.All(Cells(), c => Assert.Equal(0f, c.foreProgress.fillAmount));
            yield return "click CloseBtn";
            yield return "wait 2.5";
            Assert.False(TheMenu().achievementGo.activeSelf);
            Assert.True(MenuShown());

            // New progress as the game reports it (a love night; two watchtowers of three): the
            // window opened again shows the fresh count and bars.
            UserData.achievementMap.OnSkillEventUpdateAchievementMap((int)SkillName.love);
            UserData.achievementMap.ReplaceDoneNumById(1103, 2);
            yield return "click MyAchievementBtn";
            yield return "wait 2.5";
            yield return "screen";
            Assert.Contains(Menu + "UIAchievement/UnLockNumText: 1/22", Printed());
            // Two of three gives a bar of 0.667; the last argument compares to three decimal
            // places.
            Assert.Equal(2f / 3, Cells().Single(c => c.nameText.text == "戍边：建筑").foreProgress.fillAmount, 3);
        }
    }

    // A done achievement counts, fills and hides while the switch is on; the switch holds over a
    // second start.
    [Fact]
    public void DoneAchievementsHideWhileTheSwitchIsOnAcrossStarts()
    {
        // Prefs are made once, so Second sees the switch value that First saved, while Run resets
        // only static state.
        Play.NewPrefs();
        Run(First());
        Run(Second());

        IEnumerable<string> First()
        {
            yield return "wait 6";
            // As a love night reports itself: "经历1次迷乱之夜" is done, "欲望之主" is 1 of 5.
            UserData.achievementMap.OnSkillEventUpdateAchievementMap((int)SkillName.love);
            yield return "click MyAchievementBtn";
            yield return "wait 2.5";
            yield return "screen";
            Assert.Contains("UIAchievement/UnLockNumText: 1/22", Printed());
            // Single also requires that exactly one cell is done.
            UIAchievementCell done = Cells().Single(c => c.IsDone());
            Assert.Equal("迷乱之夜：灾难", done.nameText.text);
            Assert.Equal(1f, done.foreProgress.fillAmount);
            Assert.True(done.doneImgGo.activeSelf);
            UIAchievementCell fifth = Cells().Single(c => c.nameText.text == "欲望之主：灾难");
            // One of five gives a fill of 0.2.
            Assert.Equal(0.2f, fifth.foreProgress.fillAmount, 3);
            Assert.False(fifth.doneImgGo.activeSelf);

            // The switch hides the done one and is saved.
            yield return "click ShowOrHideDoneBtn";
            Assert.True(TheMenu().uiAchievement.selectImg.gameObject.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("ShowOrHideDone"));
            Assert.False(done.gameObject.activeSelf);
            // 21 of the 22 cells stay active: all but the done one.
            Assert.Equal(21, Cells().Count(c => c.gameObject.activeSelf));
        }

        IEnumerable<string> Second()
        {
            yield return "wait 6";
            yield return "click MyAchievementBtn";
            yield return "wait 2.5";
            Assert.True(TheMenu().uiAchievement.selectImg.gameObject.activeSelf);
            // On the second start the cell is hidden as soon as the window opens, with no click,
            // because the switch was read back from the saved prefs.
            Assert.False(Cells().Single(c => c.IsDone()).gameObject.activeSelf);
            Assert.Equal(21, Cells().Count(c => c.gameObject.activeSelf));
            yield return "click ShowOrHideDoneBtn";
            Assert.False(TheMenu().uiAchievement.selectImg.gameObject.activeSelf);
            Assert.Equal(22, Cells().Count(c => c.gameObject.activeSelf));
        }
    }

    // J16, with an entry unlocked: the completion, a cell an entry, locked hints and unlocked
    // texts, and arrows that wrap at both ends.
    [Fact]
    public void J16_HistoryShowsCompletionEntriesAndWraps()
    {
        Play.NewPrefs();
        Run(Script());

        IEnumerable<string> Script()
        {
            yield return "wait 6";
            // As a mass death unlocks it (BuildMap).
            Assert.True(UserData.historyMap.UnLockById(108));
            yield return "click HistoryBtn";
            yield return "wait 2.5";
            yield return "screen";
            string first = Printed();
            UIHistory history = TheMenu().historyGo.GetComponent<UIHistory>();
            // 1 of 11 entries is 9.1% exactly and 2 of 11 is 18.2%, yet 10% and 19% are expected,
            // so these tests fix rounding up.
            Assert.Contains(Menu + "UIHistory/UnLockNumText: 完成度10%", first);
            List<UIHistoryCell> cells = history.content.GetComponentsInChildren<UIHistoryCell>(true).ToList();
            Assert.Equal(11, cells.Count);
            // Ten black points are the locked entries; the unlocked entry's point is checked as
            // white further down.
            Assert.Equal(10, cells.Count(c => c.pointImg.color == Color.black));
            // The first entry, locked: its conditions and two gauges.
            Assert.Equal(101, history.showId);
            Assert.Contains(Menu + "UIHistory/NameText: 达成条件", first);
            Assert.Contains(Menu + "UIHistory/Descript: 信息时代\n核武器\n(军事600+ 经济800+ )", first);
            Assert.Contains(Menu + "UIHistory/Exponent1/Text: 国防指数高", first);
            Assert.Contains(Menu + "UIHistory/Exponent2/Text: 教育指数低", first);

            // Before the first entry comes the last, after the last the first.
            yield return "click PreBtn";
            yield return "screen";
            Assert.Equal(111, history.showId);
            Assert.Contains("UIHistory/Descript: 火种起源\n暂无", Printed());
            yield return "click NextBtn";
            Assert.Equal(101, history.showId);

            // Seven Next steps from 101 land on 108, the entry unlocked above.
            for (int i = 0; i < 7; i++)
                yield return "click NextBtn";
            yield return "screen";
            string unlocked = Printed();
            Assert.Equal(108, history.showId);
            Assert.Contains("UIHistory/NameText: 瘟疫", unlocked);
            Assert.Contains("UIHistory/Descript: 大量人口死亡,瘟疫随之蔓延。", unlocked);
            // An unlocked entry shows its text and no gauges.
            Assert.DoesNotContain("Exponent1/Text", unlocked);
            Assert.Equal(Color.white, history.picImg.color);
            // The selection image sits under the cell of the shown entry, and that cell's point is
            // white because the entry is unlocked.
            Assert.Equal(Color.white, history.selectImg.parent.GetComponent<UIHistoryCell>().pointImg.color);

            yield return "click CloseBtn";
            yield return "wait 2.5";
            Assert.False(TheMenu().historyGo.activeSelf);
            Assert.True(MenuShown());

            // A second entry unlocked: the window opened again shows the fresh completion.
            Assert.True(UserData.historyMap.UnLockById(110));
            yield return "click HistoryBtn";
            yield return "wait 2.5";
            yield return "screen";
            Assert.Contains(Menu + "UIHistory/UnLockNumText: 完成度19%", Printed());
        }
    }

    [Fact]
    public void J19_SettingsSwitchMusicSoundAndTutorialsAndRememberThem()
    {
        Play.NewPrefs();
        Run(First());
        Run(Second());

        bool[] Ticks()
        {
            Image[] imgs = TheMenu().setGo.GetComponent<UISet>().imgs;
            // Ticks for music, effects and closed tutorials, in the order of the three clicks
            // below; index 2 is not read.
            return new[] { imgs[0].gameObject.activeSelf, imgs[1].gameObject.activeSelf, imgs[3].gameObject.activeSelf };
        }

        IEnumerable<string> First()
        {
            yield return "wait 6";
            yield return "click GameSettingBtn";
            yield return "wait 2.5";
            yield return "screen";
            Assert.Contains(Menu + "UISet/VersionText: 版本号:" + Config.version, Printed());
            // Defaults on new prefs: music and effects on, tutorials not closed.
            Assert.Equal(new[] { true, true, false }, Ticks());

            yield return "click MusicBtn";
            yield return "click SEBtn";
            yield return "click CloseTutorialBtn";
            Assert.Equal(new[] { false, false, true }, Ticks());
            Assert.False(AudioManager.Instance.IsPlayMusic());
            Assert.False(AudioManager.Instance.IsPlaySE());
            // Closing tutorials marks Tutorial3 done, and on the next start IsSkip reports true.
            Assert.True(UserData.tutorialInfo.IsDoneTutorial((int)TutorialTyep.Tutorial3));

            yield return "click CloseBtn";
            yield return "wait 2.5";
            Assert.False(TheMenu().setGo.activeSelf);
            Assert.True(MenuShown());
        }

        IEnumerable<string> Second()
        {
            yield return "wait 6";
            // These hold before the settings window is opened, so the switches come back from the
            // saved prefs at start-up.
            Assert.False(AudioManager.Instance.IsPlayMusic());
            Assert.False(AudioManager.Instance.IsPlaySE());
            Assert.True(UserData.tutorialInfo.IsSkip());
            yield return "click GameSettingBtn";
            yield return "wait 2.5";
            Assert.Equal(new[] { false, false, true }, Ticks());
            yield return "click MusicBtn";
            Assert.True(AudioManager.Instance.IsPlayMusic());
        }
    }

    /// <summary>
    /// How far the named object is turned about z: 0 upright, 1 a half turn (sin of half the angle).
    /// </summary>
    static float HalfTurns(string name)
    {
        // The z part of a rotation about z is sin(angle/2). Turns of 180° and 0° give 1 and 0, and
        // Abs makes both directions count alike.
        return Mathf.Abs(GameObject.Find(name).transform.rotation.z);
    }

    // J19: StreamlineBtn on the main screen turns the compact layout on and off; a second start
    // keeps it.
    [Fact]
    public void J19_StreamlineBtnSwitchesTheCompactLayoutAndIsRemembered()
    {
        Play.NewPrefs();
        Run(First());
        Run(Second());

        IEnumerable<string> First()
        {
            yield return "wait 6";
            foreach (string step in EnterNewWorld)
                yield return step;
            // The story, its faith, and the first-faith page.
            yield return "click UINewbie";
            yield return "wait 5";
            yield return "click CloseBtn";
            yield return "wait 3";
            // The top body sits at the origin before the compact layout is on.
            RectTransform top = UIMain.Instance.bodys[0];
            Assert.Equal(Vector2.zero, top.anchoredPosition);
            yield return "click StreamlineBtn";
            yield return "wait 1.5";
            Assert.Equal(1, PlayerPrefs.GetInt("StreamlineMode"));
            Assert.Equal(1f, HalfTurns("StreamlineBtn"), 3);
            // The compact layout lifts the top body by 300 and leaves bodys[3] where it was.
            Assert.Equal(new Vector2(0f, 300f), top.anchoredPosition);
            Assert.Equal(Vector2.zero, UIMain.Instance.bodys[3].anchoredPosition);
        }

        IEnumerable<string> Second()
        {
            yield return "wait 6";
            foreach (string step in EnterNewWorld)
                yield return step;
            // On the second start the button is already turned, because the mode was read back
            // from prefs.
            Assert.Equal(1f, HalfTurns("StreamlineBtn"), 3);
            yield return "click StreamlineBtn";
            yield return "wait 1.5";
            Assert.Equal(0, PlayerPrefs.GetInt("StreamlineMode"));
            Assert.Equal(0f, HalfTurns("StreamlineBtn"), 3);
        }
    }

    [Fact]
    public void J20_LocalizedTextsFillFromTheLanguageFileAndFollowSetLanguage()
    {
        Play.NewPrefs();
        Run(Script());

        IEnumerable<string> Script()
        {
            yield return "wait 6";
            yield return "screen";
            string chinese = Printed();
            Assert.Contains(Times + "TimesLabel: 时代", chinese);
            Assert.Contains(Menu + "MainGo/HideGo/NewGameBtn/Text: 开始新游戏", chinese);

            // No wait comes between setting the language and the next dump, so the texts already
            // on screen change to English within that step.
            Localization.SetLanguage(Language.English);
            yield return "screen";
            string english = Printed();
            Assert.Contains(Times + "TimesLabel: Era", english);
            Assert.Contains(Menu + "MainGo/HideGo/NewGameBtn/Text: New Game", english);
        }
    }

    [Fact]
    public void J22_TheTestPanelSetsTheMusicLevelAndTheOffsetTime()
    {
        Play.NewPrefs();
        Run(Script());

        IEnumerable<string> Script()
        {
            yield return "wait 6";
            yield return "click TestLevelBtn";
            // GameObject.Find returns only active objects, so the panel must be active after the
            // click for this to work.
            UITest test = GameObject.Find("UITest").GetComponent<UITest>();
            Assert.True(test.view.activeSelf);
            BGMManager bgm = AudioManager.Instance.mBGMManager;
            yield return "click Level2Btn";
            // Each level button sets the music level directly and at once, in any order.
            Assert.Equal(2, bgm.curLevel);
            yield return "click Level3Btn";
            Assert.Equal(3, bgm.curLevel);
            yield return "click Level1Btn";
            Assert.Equal(1, bgm.curLevel);

            // The slider, dragged from its left end to 3/10 of its width, holds half the offset.
            yield return "draw OffsetTimeSlider 710,440 800,445 860,440";
            yield return "screen";
            Assert.Contains("GameManager/UICanvas/UITest/View/TimeText: 3 s", Printed());
            // The 3 appears in the text, the game model and the prefs, so the slider writes to all
            // three.
            Assert.Equal(3f, UserData.gameInfo.GetOffsetTime());
            Assert.Equal(3f, PlayerPrefs.GetFloat("offsetTime"));

            yield return "click CloseBtn";
            // The view closes in the click step, with no wait.
            Assert.False(test.view.activeSelf);
        }
    }

    // The menu's Continue is off before any game and off for a new game saved before any time
    // passed, where a click on it does nothing. (On for a game saved in play: StartTests, J18 in
    // WorldTests.)
    [Fact]
    public void ContinueIsOffBeforeAnyGameAndForANewOne()
    {
        Play.NewPrefs();
        // Fresh enters a new world and ends there, and the saved game time is read afterward
        // outside any script, where it is still 0.
        Run(Fresh());
        Assert.Equal(0f, PlayerPrefs.GetFloat("curGameTime"));
        Run(Started());

        void AssertContinueOff()
        {
            Assert.False(TheMenu().goOnBtn.interactable);
            Assert.Equal(Color.gray, TheMenu().goOnText.color);
            Assert.Equal(Color.gray, TheMenu().goOnImage.color);
        }

        IEnumerable<string> Fresh()
        {
            yield return "wait 6";
            AssertContinueOff();
            foreach (string step in EnterNewWorld)
                yield return step;
        }

        IEnumerable<string> Started()
        {
            yield return "wait 6";
            // The game is marked as playing, yet Continue stays off because no time has passed.
            Assert.True(UserData.gameInfo.isGaming);
            AssertContinueOff();
            yield return "click GoOnBtn";
            yield return "wait 2";
            // After the click the menu is still shown and time still stopped, so the disabled
            // button did nothing.
            Assert.True(MenuShown());
            Assert.Equal(0f, Time.timeScale);
        }
    }
}
