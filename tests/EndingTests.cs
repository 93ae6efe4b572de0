using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A session through the player's loop whose script looks at the game between commands: each
/// yielded line is a player command, run before the script goes on.
/// </summary>
static class Session
{
    public const string Love = "draw GestureRectPanel " + Strokes.Love;

    // Menu to the opening story, whose lines have faded in, clicked for the first faith; its
    // tokens fly for up to 4.1 s before the first faith's page opens.
    public static readonly string[] NewGame = { "wait 6", "click NewGameBtn", "wait 1", "click EnterBtn", "wait 6", "click UINewbie", "wait 4.5" };

    // The settings' CloseTutorialBtn skips every tutorial but the first faith's.
    public static readonly string[] SkipTutorials = { "wait 6", "click GameSettingBtn", "wait 2", "click CloseTutorialBtn", "click CloseBtn", "wait 2" };

    /// <summary>
    /// A new game from the menu, tutorials skipped or not.
    /// </summary>
    public static IEnumerable<string> Begin(bool skipTutorials)
    {
        return skipTutorials ? SkipTutorials.Concat(NewGame) : NewGame;
    }

    static StringWriter output;
    static int mark;

    public static void Run(IEnumerable<string> steps)
    {
        output = new StringWriter();
        mark = 0;
        Player.Run("Load", new Steps(steps), output);
    }

    /// <summary>
    /// What the player printed since the last call.
    /// </summary>
    public static string Printed()
    {
        string all = output.ToString();
        string text = all.Substring(mark);
        mark = all.Length;
        return text;
    }

    public static bool Active(string name)
    {
        return GameObject.Find(name) != null;
    }

    public static bool Shows(string text)
    {
        return Array.Exists(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text.Contains(text));
    }

    public static UITutorial Tutorial
    {
        get { return UICanvas.Instance.uiMain.uiTutorial; }
    }

    /// <summary>
    /// The tutorial page up (TutorialTyep value), 0 for none.
    /// </summary>
    public static int Page()
    {
        if (!Tutorial.gameObject.activeSelf)
            return 0;
        return Array.FindIndex(Tutorial.tutorialsGo, go => go.activeSelf) + 1;
    }
}

public class EndingTests
{
    // J14: the pages come on their first events and pause the game; CloseBtn, FoodBtn (page 7)
    // and ThreatGo (page 9) close them and resume; the love tip slides in and leaves; the
    // achievement popup pauses until its CloseBtn.
    [Fact]
    public void TutorialPagesPauseTheGameAndTipsSlideIn()
    {
        Play.NewPrefs();
        UnityEngine.Random.InitState(14);
        List<int> pages = new List<int>();
        int achievements = 0;
        Session.Run(Script());
        Assert.Contains(7, pages);
        Assert.Contains(9, pages);
        Assert.True(achievements > 0);

        IEnumerable<string> Script()
        {
            foreach (string step in Session.NewGame)
                yield return step;
            // The first faith's page leaves the game running; its close starts the game.
            Assert.Equal(8, Session.Page());
            Assert.Equal(1f, Time.timeScale);
            yield return "screen";
            Assert.Contains("UITutorial/TipText: 第一次获得信仰", Session.Printed());
            yield return "click CloseBtn";
            yield return "wait 3";
            Assert.Equal(0, Session.Page());
            Assert.True(UserData.gameInfo.isGaming);

            // The love sign lands and its page asks for the L stroke, with no CloseBtn.
            yield return "click OKBtn";
            yield return "wait 3";
            Assert.Equal(1, Session.Page());
            Assert.Equal(0f, Time.timeScale);
            Assert.False(Session.Tutorial.btns[0].gameObject.activeSelf);
            yield return Session.Love;
            Assert.Equal(0, Session.Page());
            Assert.Equal(1f, Time.timeScale);
            yield return "screen";
            Assert.Contains("UITipCtrl/VLayout/UITip(Clone)/MsgBg/MsgText: 看，他们相爱了", Session.Printed());
            // A tap on a person's desire overlay shows its page as a tip, the game running on.
            ((Humen)UnityEngine.Object.FindObjectOfType(typeof(Humen))).ShowNegative((int)NegType.Love);
            yield return "click NegativeLove";
            Assert.Equal(2, Session.Page());
            Assert.Equal(1f, Time.timeScale);
            yield return "click CloseBtn";
            Assert.Equal(0, Session.Page());
            float loveTime = Time.time;
            bool resumedUnderPage = false;

            for (float t = 0; t < 150 && !(pages.Contains(7) && pages.Contains(9) && achievements > 0); t += 0.5f)
            {
                if (Session.Active("AchiTip"))
                {
                    achievements++;
                    Assert.Equal(0f, Time.timeScale);
                    // Its close resumes the game even under a tutorial page.
                    resumedUnderPage = Session.Page() > 0;
                    yield return "click CloseBtn";
                    Assert.False(Session.Active("AchiTip"));
                    Assert.Equal(1f, Time.timeScale);
                }
                else if (Session.Page() > 0)
                {
                    int page = Session.Page();
                    pages.Add(page);
                    Assert.True(resumedUnderPage || Time.timeScale == 0f, "page " + page + " runs the game");
                    resumedUnderPage = false;
                    if (page == 7)
                    {
                        yield return "click FoodBtn";
                        UIBuildInfo info = UICanvas.Instance.uiMain.uiBuildInfo;
                        Assert.True(info.gameObject.activeSelf && info.build.activeSelf);
                        Assert.Equal((int)BuildType.Food, info.curBuildType);
                        yield return "click InfoCloseBtn";
                    }
                    else if (page == 9)
                    {
                        yield return "click ThreatGo";
                        yield return "screen";
                        Assert.Contains("UIBuildInfo/Skill/SkillName: 狼群", Session.Printed());
                        Assert.True(UICanvas.Instance.uiMain.uiBuildInfo.skill.activeSelf);
                        yield return "click InfoCloseBtn";
                    }
                    else
                    {
                        yield return "click CloseBtn";
                    }
                    Assert.Equal(0, Session.Page());
                    Assert.Equal(Session.Active("AchiTip") ? 0f : 1f, Time.timeScale);
                }
                else if (Session.Active("OKBtn"))
                {
                    yield return "click OKBtn";
                }
                else if (UserData.gameInfo.faithNum >= 5 && achievements == 0)
                {
                    yield return Session.Love;
                }
                yield return "wait 0.5";
                // The love tip left within 5 s of game time and went back to the pool.
                if (Time.time - loveTime > 5.5f)
                    Assert.False(Session.Shows("看，他们相爱了"));
            }
        }
    }

    // J17 and the ending's rules: the era-5 ending of a continued save shows the End screen,
    // its lines fading in one after another; ClickBtn waits for them, then closes to the menu.
    [Fact]
    public void EndingShowsItsTextsInTurnAndClosesToTheMenu()
    {
        Play.NewPrefs();
        List<string> first = new List<string>(Session.Begin(true));
        first.AddRange(new[] { "click CloseBtn", "wait 3", "click StopBtn", "wait 2" });
        Session.Run(first);
        // The save is moved on to the first day of the last era.
        string key = Config.GetKey("curGameInfo", UserData.statisticalInfo.curGameId.ToString());
        string save = PlayerPrefs.GetString(key);
        Assert.Contains("\"gameTimes\":1,", save);
        PlayerPrefs.SetString(key, save.Replace("\"gameTimes\":1,", "\"gameTimes\":5,"));
        PlayerPrefs.SetFloat("curGameTime", 845f);
        PlayerPrefs.Save();

        Session.Run(Script());
        Assert.True(UserData.historyMap.GetHistoryInfoById(102).isUnLock);

        IEnumerable<string> Script()
        {
            yield return "wait 6";
            yield return "screen";
            Assert.Contains("GameTimesText: 信息时代", Session.Printed());
            yield return "click GoOnBtn";
            End end = End.Instance;
            for (int i = 0; i < 100 && !end.canvas.activeSelf; i++)
                yield return "wait 0.1";
            Assert.True(end.canvas.activeSelf);
            Assert.False(UserData.gameInfo.isGaming);
            Assert.False(UICanvas.Instance.uiMain.gameObject.activeSelf);
            // J14: the history tip of the unlocked entry.
            yield return "screen";
            Assert.Contains("UITip(Clone)/HistBg/HistText: 解锁历史大事件:基因病毒", Session.Printed());

            // Three lines for ending 102, then the day, the end and the tip, a second apart.
            UnityEngine.UI.Text[] texts = { end.descripts[0], end.descripts[1], end.descripts[2], end.textDay, end.textEnd, end.tipText };
            Assert.False(end.descripts[3].gameObject.activeSelf);
            for (int shown = 0; shown < texts.Length; shown++)
            {
                yield return "wait 0.5";
                for (int i = 0; i < texts.Length; i++)
                {
                    float a = texts[i].color.a;
                    Assert.True(i < shown ? a == 1f : i == shown ? a > 0f && a < 1f : a == 0f, "text " + i + " alpha " + a + " at step " + shown);
                }
                if (shown == texts.Length - 1)
                    break;
                yield return "wait 0.5";
                // Clicking before the last line is in does not close the screen.
                yield return "click ClickBtn";
                Assert.True(end.canvas.activeSelf);
            }
            yield return "wait 1";
            yield return "screen";
            string screen = Session.Printed();
            Assert.Contains("End/EndCanvas/TextLayout/Descript1: 没有人研究生物科技。", screen);
            Assert.Contains("End/EndCanvas/TextLayout/TextDay: 信息时代 第1天", screen);
            Assert.Contains("End/EndCanvas/TextLayout/TextEnd: 文明毁灭", screen);
            Assert.Contains("End/EndCanvas/TipText: 点击屏幕结束游戏", screen);

            yield return "click ClickBtn";
            yield return "wait 1.5";
            Assert.False(end.canvas.activeSelf);
            yield return "screen";
            Assert.Contains("UIMenu/MainGo/HideGo/NewGameBtn/Text", Session.Printed());
            Assert.False(GameObject.Find("GoOnBtn").GetComponent<UnityEngine.UI.Button>().interactable);
        }
    }

    // J17 and restart's rules: an era change below the population target ends the game with the
    // end view; ReStartBtn starts over from a fresh world, BackBtn returns to the menu.
    [Fact]
    public void PopulationFailureShowsTheEndViewToRestartOrLeave()
    {
        Play.NewPrefs();
        UnityEngine.Random.InitState(17);
        Session.Run(Script());

        IEnumerable<string> Script()
        {
            foreach (string step in Session.Begin(true))
                yield return step;
            yield return "click CloseBtn";
            // A tip waiting for its time, to be dropped by the restart.
            UITipCtrl.Tip("稍后", TipType.Msg, playtime: 500000);
            // Ten people miss the second era's target of twelve.
            yield return "wait 215";
            Assert.False(UserData.gameInfo.isGaming);
            yield return "screen";
            Assert.Matches("UIEndView/TipText: .*游戏结束", Session.Printed());

            yield return "click ReStartBtn";
            Assert.False(Session.Active("UIEndView"));
            GameInfo game = UserData.gameInfo;
            Assert.True(game.isGaming);
            Assert.True(game.GetCurGameTime() < 0.1f);
            Assert.Equal(new[] { 1, 1, 10, 30 }, new[] { game.gameTimes, game.gameDays, game.populationNum, game.faithNum });
            Assert.Empty(game.tipList);
            Assert.False(Session.Active("UITip(Clone)"));
            // Tutorials start over, except the first faith's, and the music from its first piece.
            Assert.Equal(0, PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial1")));
            Assert.Equal(1, PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial8")));
            BGMSource music = AudioManager.Instance.mBGMManager.bgmSource[0];
            Assert.Equal("1A1", music.audioSource.clip.name);
            Assert.True(music.audioSource.isPlaying && music.audioSource.time < 0.1f);
            yield return "wait 1";
            yield return "screen";
            string screen = Session.Printed();
            Assert.Contains("UIMain/Top/TimesText: 原始时代", screen);
            Assert.Contains("UIMain/Top/PopulationText: 10", screen);

            yield return "wait 215";
            Assert.True(Session.Active("UIEndView"));
            yield return "click BackBtn";
            yield return "wait 2";
            Assert.False(Session.Active("UIMain"));
            Assert.Equal(0f, Time.timeScale);
            yield return "screen";
            Assert.Contains("UIMenu/MainGo/HideGo/NewGameBtn/Text", Session.Printed());
            Assert.False(AudioManager.Instance.mBGMManager.bgmSource[0].IsPlaying());
            Assert.False(AudioManager.Instance.mBGMManager.bgmSource[1].IsPlaying());
        }
    }

    // Tutorials are shown once: the first faith's page survives new games and skipping; the
    // others are skipped while CloseTutorialBtn is on and come back, to be marked done, in the
    // next new game.
    [Fact]
    public void TutorialsAreShownOnceAndMarkedDone()
    {
        Play.NewPrefs();
        Session.Run(Script());

        IEnumerable<string> Script()
        {
            foreach (string step in Session.Begin(true))
                yield return step;
            Assert.Equal(8, Session.Page());
            yield return "click CloseBtn";
            Assert.Equal(1, PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial8")));
            yield return "wait 3";
            yield return "click OKBtn";
            yield return "wait 3";
            Assert.Equal(0, Session.Page());
            Assert.Equal(1f, Time.timeScale);

            yield return "click StopBtn";
            yield return "wait 2";
            yield return "click GameSettingBtn";
            yield return "wait 2";
            yield return "click CloseTutorialBtn";
            Assert.False(UserData.tutorialInfo.IsSkip());
            yield return "click CloseBtn";
            yield return "wait 2";
            // A new game: no story and no first faith's page again, the love sign's page again.
            yield return "click NewGameBtn";
            yield return "wait 1";
            yield return "click EnterBtn";
            yield return "wait 3";
            Assert.False(Session.Active("UINewbie"));
            Assert.Equal(0, Session.Page());
            yield return "click OKBtn";
            yield return "wait 3";
            Assert.Equal(1, Session.Page());
            Assert.Equal(0f, Time.timeScale);
            yield return Session.Love;
            yield return "wait 1";
            Assert.Equal(0, Session.Page());
            Assert.Equal(1, PlayerPrefs.GetInt(Config.GetKey("TutorialInfo_isDoneTutorial1")));
            // Shown once: asking again shows nothing and keeps the game running.
            Session.Tutorial.Show(TutorialTyep.Tutorial1);
            Session.Tutorial.Show(TutorialTyep.Tutorial8);
            Assert.Equal(0, Session.Page());
            Assert.Equal(1f, Time.timeScale);
        }
    }

    // Tips: a timed tip waits in the queue (and through a pause) until the game clock passes its
    // time; a message leaves after 5 s, a history tip a second later; an entry unlocks once.
    [Fact]
    public void TimedTipsWaitInTheQueueAndTipsLeaveInTime()
    {
        Play.NewPrefs();
        Session.Run(Script());

        IEnumerable<string> Script()
        {
            foreach (string step in Session.Begin(true))
                yield return step;
            yield return "click CloseBtn";
            yield return "wait 3";
            float now = UserData.gameInfo.GetCurGameTime();
            UITipCtrl.Tip("稍后", TipType.Msg, playtime: Utility.FloatToInt_1000(now + 2f));
            Assert.Single(UserData.gameInfo.tipList);
            yield return "wait 1";
            yield return "screen";
            Assert.DoesNotContain("MsgText: 稍后", Session.Printed());
            yield return "click StopBtn";
            yield return "wait 4";
            Assert.Single(UserData.gameInfo.tipList);
            yield return "click GoOnBtn";
            yield return "wait 3";
            yield return "screen";
            Assert.Contains("MsgText: 稍后", Session.Printed());
            Assert.Empty(UserData.gameInfo.tipList);

            UITipCtrl.Tip("消息");
            Assert.True(UserData.historyMap.UnLockById(111));
            Assert.False(UserData.historyMap.UnLockById(111));
            yield return "wait 1";
            yield return "screen";
            string screen = Session.Printed();
            Assert.Contains("MsgText: 消息", screen);
            Assert.Contains("HistText: 解锁历史大事件:火种起源", screen);
            // Slid in from the right and resting.
            Transform row = GameObject.Find("MsgText").transform.parent;
            Assert.Equal(0f, ((RectTransform)row).anchoredPosition.x);
            yield return "wait 4.3";
            yield return "screen";
            screen = Session.Printed();
            Assert.DoesNotContain("MsgText: 消息", screen);
            Assert.Contains("HistText: 解锁历史大事件:火种起源", screen);
            yield return "wait 1";
            Assert.False(Session.Active("UITip(Clone)"));
        }
    }
}
