/*
 * Tests the game's rules outside the scenes: NotiCenter's level-ordered dispatch and listener
 * removal, the running day-end totals SysData builds from SysConfig, the three kinds of GLock,
 * when signs unlock by era and day, what ConsumeFaithNum spends, and gesture recognition against
 * the loaded library. Each test starts from Play.NewPrefs and a Boot entry point, so each has
 * fresh saved state. Time-based checks advance the engine with Step, which runs fixed frames of
 * Player.Step, except for the wall-clock lock, which uses Thread.Sleep.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A scene object that listens, so that its destruction can be seen by NotiCenter.
/// </summary>
public class Ear : MonoBehaviour
{
    /// <summary>
    /// Counts calls to Hear on this instance, so a test can see that a destroyed Ear gets no more
    /// calls.
    /// </summary>
    public List<string> heard = new List<string>();

    public void Hear(JsonData data)
    {
        heard.Add("ear");
    }

    /// <summary>
    /// Static, so it outlives every test; the test that reads it clears it before use.
    /// </summary>
    public static List<string> heardByStatic = new List<string>();

    public static void HearStatic(JsonData data)
    {
        heardByStatic.Add("static");
    }
}

public class RuleTests
{
    [Fact]
    public void NotiCenterCallsLevelOneFirstAndPassesTheData()
    {
        Play.NewPrefs();
        Boot.Start();
        // Clears the listeners Boot registered, so only this test's listeners run.
        NotiCenter.RemoveAllEventListener();
        List<string> heard = new List<string>();
        // Added with no level; the expected order puts it after Lv5, which its "10:" label
        // records.
        NotiCenter.AddEventListener(NCEvent.PopChangeEvent, d => heard.Add("10:" + d["n"]));
        NotiCenter.AddEventListener(NCEvent.PopChangeEvent, d => heard.Add("5:" + d["n"]), EventLv.Lv5);
        NotiCenter.AddEventListener(NCEvent.PopChangeEvent, d => heard.Add("1:" + d["n"]), EventLv.Lv1);
        // A listener on another event, which must not run when PopChangeEvent is dispatched.
        NotiCenter.AddEventListener(NCEvent.FoodChangeEvent, d => heard.Add("food"), EventLv.Lv1);
        // A static method has no target object; it hears, and so do the listeners after it.
        Ear.heardByStatic.Clear();
        NotiCenter.AddEventListener(NCEvent.PopChangeEvent, Ear.HearStatic, EventLv.Lv1);

        JsonData data = new JsonData();
        data["n"] = 7;
        NotiCenter.DispatchEvent(NCEvent.PopChangeEvent, data);
        // The order follows the levels (1, 5, then the one with no level), not the reverse order
        // in which they were added.
        Assert.Equal(new[] { "1:7", "5:7", "10:7" }, heard);
        Assert.Single(Ear.heardByStatic);
    }

    [Fact]
    public void RemovedOrDestroyedListenersNoLongerHear()
    {
        Play.NewPrefs();
        Boot.Start();
        NotiCenter.RemoveAllEventListener();
        List<string> heard = new List<string>();
        // The returned CallBack is kept so that this same delegate can be named later when
        // removing it.
        CallBack a = NotiCenter.AddEventListener(NCEvent.PopChangeEvent, d => heard.Add("a"), EventLv.Lv2);
        CallBack b = NotiCenter.AddEventListener(NCEvent.PopChangeEvent, d => heard.Add("b"), EventLv.Lv3);
        NotiCenter.AddEventListener(NCEvent.PopChangeEvent, d => heard.Add("c"), EventLv.Lv4);
        NotiCenter.AddEventListener(NCEvent.FoodChangeEvent, d => heard.Add("food"), EventLv.Lv4);
        Ear ear = new GameObject("Ear").AddComponent<Ear>();
        NotiCenter.AddEventListener(NCEvent.PopChangeEvent, ear.Hear, EventLv.Lv5);

        NotiCenter.DispatchEvent(NCEvent.PopChangeEvent);
        Assert.Equal(new[] { "a", "b", "c" }, heard);
        Assert.Single(ear.heard);

        // Removal at the wrong level keeps it; at its level, or at every level, drops it.
        NotiCenter.RemoveEventListener(NCEvent.PopChangeEvent, a, EventLv.Lv3);
        NotiCenter.RemoveEventListener(NCEvent.PopChangeEvent, b);
        // Unity carries out Destroy at the end of the frame, so one Engine.Frame runs before the
        // next dispatch.
        UnityEngine.Object.Destroy(ear.gameObject);
        Engine.Frame(Player.Step);
        heard.Clear();
        NotiCenter.DispatchEvent(NCEvent.PopChangeEvent);
        Assert.Equal(new[] { "a", "c" }, heard);
        // Still one call, from the first dispatch: the destroyed Ear was skipped.
        Assert.Single(ear.heard);

        // A whole level, then a whole event, go; other events still reach their listeners.
        NotiCenter.RemoveEventListener(EventLv.Lv2);
        heard.Clear();
        NotiCenter.DispatchEvent(NCEvent.PopChangeEvent);
        Assert.Equal(new[] { "c" }, heard);
        NotiCenter.RemoveEventListener(NCEvent.PopChangeEvent);
        heard.Clear();
        NotiCenter.DispatchEvent(NCEvent.PopChangeEvent);
        NotiCenter.DispatchEvent(NCEvent.FoodChangeEvent);
        Assert.Equal(new[] { "food" }, heard);
    }

    [Fact]
    public void EraDayEndsAreRunningTotalsOfTheDaySecondsAcrossEras()
    {
        Play.NewPrefs();
        Boot.Start();
        // Reads the raw config, so the expectation is built independently of SysData's parsing.
        JsonData eras = JsonMapper.ToObject(Resources.Load<TextAsset>("Data/SysConfig").text)["allEraList"];
        // Never reset between eras, so each era's expected ends continue from the last end of the
        // era before it. For per-day lengths 10, 20 and then 5 the ends would be 10, 30 and 35.
        int total = 0;
        // Era keys are the strings "1" up to the era count.
        for (int id = 1; id <= eras.Count; id++)
        {
            JsonData days = eras[id.ToString()]["daysSeconds"];
            List<int> expected = new List<int>();
            for (int day = 0; day < days.Count; day++)
            {
                total += (int)days[day];
                expected.Add(total);
            }
            SysEraConfig era = SysData.GetEraConfigById(id);
            Assert.Equal(expected, era.daysSeconds);
            // The per-day lengths stay as shipped.
            Assert.Equal(eras[id.ToString()]["sysDaysSeconds"].Cast<JsonData>().Select(s => (int)s), era.sysDaysSeconds);
        }
        // On the shipped data: day 1 of era 2 ends 30 s after the last day of era 1.
        Assert.Equal(SysData.GetEraConfigById(1).daysSeconds.Last() + 30, SysData.GetEraConfigById(2).daysSeconds[1]);
    }

    [Fact]
    public void DateTimeLockHoldsUntilItsWallClockEnd()
    {
        Play.NewPrefs();
        Boot.Start();
        // Clears any lock left on the name, so AddLock starts from nothing.
        GLock.UnLock(LockName.buildClick);
        GLock.AddLock(LockType.DateTime, LockName.buildClick, 60000);
        Assert.True(GLock.GetIsLock(LockName.buildClick));
        int left = GLock.GetIsLockDT(LockName.buildClick);
        // 60000 ms were asked for; the lower bound allows for time spent between the add and the
        // read.
        Assert.InRange(left, 59000, 60000);

        // A second add keeps the lock as it is; a replacing add starts it again.
        GLock.AddDTLock(LockName.buildClick, 50);
        Assert.InRange(GLock.GetIsLockDT(LockName.buildClick), 59000, 60000);
        // With replace set, the lock restarts at 50 ms; 120 ms of sleep passes its end with no
        // frames run, so it follows the wall clock.
        GLock.AddDTLock(LockName.buildClick, 50, true);
        Thread.Sleep(120);
        Assert.False(GLock.GetIsLock(LockName.buildClick));

        GLock.AddDTLock(LockName.buildClick, 60000);
        // UnLock ends the lock long before its 60000 ms are up.
        GLock.UnLock(LockName.buildClick);
        Assert.False(GLock.GetIsLock(LockName.buildClick));
    }

    [Fact]
    public void GameTimeLockFollowsScaledOrUnscaledTime()
    {
        Play.NewPrefs();
        Boot.Start();
        GLock.UnLock(LockName.clickThreat);
        GLock.UnLock(LockName.scrollRectSE);
        GLock.AddLock(LockType.GameTime, LockName.clickThreat, 1000);
        // Per the comment below, the last argument puts this lock on unscaled time.
        GLock.AddGTLock(LockName.scrollRectSE, 1000, false, true);

        Step(0.5f);
        Assert.True(GLock.GetIsLock(LockName.clickThreat));
        // 1000 ms less 0.5 s of frames leaves about 500; the range allows for frame rounding.
        Assert.InRange(GLock.GetIsLockGT(LockName.clickThreat), 400, 600);

        // Paused: scaled game time stands still, unscaled time runs on, and each lock keeps the
        // clock it was added on.
        Time.timeScale = 0f;
        // One second of frames at timeScale 0: clickThreat gains no time, while scrollRectSE has
        // now had 1.5 s of unscaled time against its 1000 ms, so it is over.
        Step(1f);
        Assert.True(GLock.GetIsLock(LockName.clickThreat));
        Assert.False(GLock.GetIsLock(LockName.scrollRectSE));
        // The last argument reads the remaining time on the unscaled clock, which here is zero.
        Assert.Equal(0, GLock.GetIsLockGT(LockName.scrollRectSE, null, true));

        Time.timeScale = 1f;
        // Scaled time reaches 0.5 + 0.6 = 1.1 s, past the 1000 ms of clickThreat.
        Step(0.6f);
        Assert.False(GLock.GetIsLock(LockName.clickThreat));
    }

    [Fact]
    public void ClickLockOpensAfterItsClicks()
    {
        Play.NewPrefs();
        Boot.Start();
        GLock.UnLock(LockName.playPhrase);
        GLock.UnLock(LockName.newBuildDone);
        // A count of 3: each UpdateCTLockTime lowers it and returns what is left (2, then 1), and
        // the lock opens when 0 is reached.
        GLock.AddLock(LockType.ClickTimes, LockName.playPhrase, 3);
        Assert.True(GLock.GetIsLock(LockName.playPhrase));
        Assert.Equal(2, GLock.UpdateCTLockTime(LockName.playPhrase));
        Assert.Equal(1, GLock.UpdateCTLockTime(LockName.playPhrase));
        Assert.Equal(1, GLock.GetIsLockCT(LockName.playPhrase));
        Assert.True(GLock.GetIsLock(LockName.playPhrase));
        Assert.Equal(0, GLock.UpdateCTLockTime(LockName.playPhrase));
        Assert.False(GLock.GetIsLock(LockName.playPhrase));

        // Clicks count only on click locks.
        GLock.AddDTLock(LockName.newBuildDone, 60000);
        // On a DateTime lock the call returns 0 and leaves the lock in place.
        Assert.Equal(0, GLock.UpdateCTLockTime(LockName.newBuildDone));
        Assert.True(GLock.GetIsLock(LockName.newBuildDone));
        GLock.UnLock(LockName.newBuildDone);
    }

    [Fact]
    public void SignsUnlockByEraAndDay()
    {
        Play.NewPrefs();
        Boot.Start();
        UserData.NewGameData();
        // "none" is not a real sign and must never open.
        string[] signs = { "love", "rain", "ray", "light", "sound", "wind", "gold", "none" };
        // (era, day) -> the signs open then.
        var table = new (int times, int days, string open)[]
        {
            (1, 1, "love"),
            (1, 2, "love rain"),
            (1, 3, "love rain ray"),
            (1, 5, "love rain ray"),
            (1, 6, "love rain ray light"),
            (1, 7, "love rain ray light"),
            (2, 1, "love rain ray light sound"),
            (2, 2, "love rain ray light sound wind"),
            (2, 3, "love rain ray light sound wind gold"),
            (3, 1, "love rain ray light sound wind gold"),
        };
        // Era and day are set directly on gameInfo; no frames run between the rows.
        foreach (var row in table)
        {
            UserData.gameInfo.gameTimes = row.times;
            UserData.gameInfo.gameDays = row.days;
            // Lists the open signs in the order of the signs array, so each row's string can be
            // compared as a whole.
            string open = string.Join(" ", signs.Where(s => UserData.signInfo.IsUnLockFaithByName(s)));
            // The era and day go on both sides, so a failure names its row.
            Assert.Equal(row.times + "," + row.days + ": " + row.open, row.times + "," + row.days + ": " + open);
        }
    }

    [Fact]
    public void ConsumeFaithNumSpendsOnlyWhenTheSignMayBeUsed()
    {
        Play.NewPrefs();
        // Boots to the menu rather than straight into the game, because the new game below is
        // started through the menu's UI.
        Boot.ToMenu();
        // A new game on the table, as the new world's enter button starts it.
        UICanvas.Instance.GetUIComponent<UIMenu>().OnNewWorldEnterGame();
        // One second of frames lets the new game finish starting before its state is read.
        Step(1f);
        GameInfo game = UserData.gameInfo;
        SignInfo signs = UserData.signInfo;
        List<string> events = new List<string>();
        // Records each faith change as type:signName, with an empty name when the data has none.
        NotiCenter.AddEventListener(NCEvent.FaithChangeEvent, d => events.Add(d["type"] + ":" + (d.ContainsKey("signName") ? d["signName"] : "")), EventLv.Lv1);

        // Locked: ray opens on day 3 of era 1.
        game.faithNum = 30;
        Assert.True(Refused("ray"));
        // The expected text is formatted with an empty argument and compared against Tips(), which
        // strips colour-tagged spans.
        Assert.Contains(string.Format(Localization.text.signTip_002, ""), Tips());

        // Too little faith for the cost.
        game.faithNum = SysData.gameConfig.baseSignConsume["love"] - 1;
        Assert.True(Refused("love"));
        Assert.Contains(string.Format(Localization.text.signTip_001, ""), Tips());

        // Open but blocked: no love during a night of love.
        game.faithNum = 30;
        // A non-zero endtime on the love skill blocks love; it is reset to 0 afterwards so the
        // allowed case below can pass.
        UserData.skillMap.skillDic["love"].endtime = 10000;
        Assert.True(Refused("love"));
        UserData.skillMap.skillDic["love"].endtime = 0;

        // An unknown name.
        Assert.True(Refused("none"));
        // After all four refusals, faith is unchanged and no FaithChangeEvent was sent.
        Assert.Equal(30, game.faithNum);
        Assert.Empty(events);

        // Allowed: the cost is spent and the faith change names the sign.
        Assert.True(signs.ConsumeFaithNum("love"));
        int cost = SysData.gameConfig.baseSignConsume["love"];
        Assert.Equal(30 - cost, game.faithNum);
        // totalUseSignNum grows by the cost spent, not by one use.
        Assert.Equal(cost, signs.totalUseSignNum);
        Assert.Contains("1:love", events);
    }

    [Fact]
    public void DrawnTemplateIsRecognisedAndScribbleIsNot()
    {
        Play.NewPrefs();
        // LoadGestureLibrary is called on Boot.Start's result, and its gestureLibrary is used for
        // every match below.
        GestureLibrary library = Boot.Start().LoadGestureLibrary().gestureLibrary;
        // The heart of Play.cs's Strokes and a scribble, in screen points, y negated as
        // GestureBehaviour passes them.
        List<Vector2> heart = Stroke(Strokes.Love);
        List<Vector2> scribble = Stroke("900,500 1050,640 820,700 1100,420 860,380 990,700 1120,560 800,450 1000,380 940,650");
        // Runs each stroke through both recognition methods, chosen by the useProtractor flag.
        foreach (bool useProtractor in new[] { false, true })
        {
            // The same result object is reused, so the scribble's Recognize overwrites the heart's
            // result.
            GestureResult result = new GestureResult();
            new Gesture(heart, string.Empty).Recognize(library, result, useProtractor);
            Assert.Equal("love", result.signName);
            Assert.True(result.isSucceed, useProtractor + " " + result.precision);

            new Gesture(scribble, string.Empty).Recognize(library, result, useProtractor);
            Assert.False(result.isSucceed, useProtractor + " " + result.signName + " " + result.precision);
        }
    }

    static bool Refused(string sign)
    {
        // Faith and the spent total are snapshotted so the return value can show that nothing
        // changed.
        int faith = UserData.gameInfo.faithNum;
        int spent = UserData.signInfo.totalUseSignNum;
        bool used;
        try
        {
            used = UserData.signInfo.ConsumeFaithNum(sign);
        }
        catch (KeyNotFoundException)
        {
            // A name without a localization entry throws while building its tip (SignInfo.cs).
            used = false;
        }
        // A refusal needs all three: a false return, the same faith, and the same spent total.
        return !used && faith == UserData.gameInfo.faithNum && spent == UserData.signInfo.totalUseSignNum;
    }

    /// <summary>
    /// Every active Text, joined, with rich-text colour tags taken out.
    /// </summary>
    static string Tips()
    {
        // Unity's FindObjectsOfType returns only active objects, so hidden tips are left out.
        string all = string.Join("\n", UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.text));
        // Removes each colour-tagged span together with the text inside it.
        return System.Text.RegularExpressions.Regex.Replace(all, "<color=[^>]*>[^<]*</color>", "");
    }

    /// <summary>
    /// Takes space-separated "x,y" pairs, parsed with the invariant culture so that a decimal point
    /// reads the same in any locale; "900,500" becomes (900, -500).
    /// </summary>
    static List<Vector2> Stroke(string points)
    {
        return points.Split(' ').Select(p => p.Split(','))
            .Select(xy => new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), -float.Parse(xy[1], CultureInfo.InvariantCulture)))
            .ToList();
    }

    static void Step(float seconds)
    {
        // The frame count is rounded from seconds / Player.Step; with a step of 0.02 s, 0.5 s
        // would give 25 frames.
        for (int i = 0; i < Mathf.RoundToInt(seconds / Player.Step); i++)
        {
            Engine.Frame(Player.Step);
        }
    }
}
