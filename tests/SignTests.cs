using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Signs drawn on the gesture panel (J7), the sign buttons in use (J8) and the treasure chests (J13),
/// played from scene Load with the player's loop; strokes from Play.cs's Strokes.
/// </summary>
public class SignTests
{
    static readonly Dictionary<string, string> strokes = new Dictionary<string, string>
    {
        { "love", Strokes.Love },
        { "rain", Strokes.Rain },
        { "ray", Strokes.Ray },
        { "light", Strokes.Light },
        { "sound", Strokes.Sound },
        { "wind", Strokes.Wind },
        { "gold", Strokes.Gold },
        // Five points only, and a straight line that no sign matches above 0.85.
        { "five", "960,625 972,659 998,686 1031,701 1068,700" },
        { "line", "780,540 820,540 860,540 900,540 940,540 980,540 1020,540 1060,540 1100,540 1140,540" },
    };

    // Every faith change dispatches FaithChangeEvent; a sign's spend is the one of type 1.
    readonly List<string> spends = new List<string>();
    int lastFaith;

    static string Draw(string stroke)
    {
        return "draw GestureRectPanel " + strokes[stroke];
    }

    void OnFaithChange(JsonData data)
    {
        int faith = UserData.gameInfo.faithNum;
        if ((int)data["type"] == 1)
        {
            spends.Add(data["signName"] + " " + (faith - lastFaith));
        }
        lastFaith = faith;
    }

    /// <summary>
    /// Plays the commands from scene Load, the script deciding each next command from the game's
    /// state; the faith listener is on while it plays.
    /// </summary>
    string Play(IEnumerable<string> script)
    {
        global::Play.NewPrefs();
        StringWriter output = new StringWriter();
        NotiCenter.AddEventListener(NCEvent.FaithChangeEvent, OnFaithChange, EventLv.Lv1);
        try
        {
            Player.Run("Load", new Steps(script), output);
        }
        finally
        {
            NotiCenter.RemoveEventListener(NCEvent.FaithChangeEvent, OnFaithChange, EventLv.Lv1);
        }
        return output.ToString();
    }

    /// <summary>
    /// A new game from the menu, through the opening story, the first faith page and the love
    /// sign's popup, to the drawing page.
    /// </summary>
    static IEnumerable<string> NewGame(List<string> titles = null)
    {
        foreach (string s in new[] { "wait 6", "click NewGameBtn", "wait 1", "click EnterBtn", "wait 6", "click UINewbie", "wait 6", "click CloseBtn", "wait 4" })
            yield return s;
        foreach (string s in Until(() => false, 3f, titles))
            yield return s;
    }

    /// <summary>
    /// Lets the game run until done() holds (at most seconds), closing the popups that pause it
    /// (new sign, achievement, tutorial pages); the new signs' titles are kept in titles.
    /// </summary>
    static IEnumerable<string> Until(Func<bool> done, float seconds, List<string> titles = null)
    {
        for (float t = 0; t < seconds && !done(); t += 0.5f)
        {
            UINewSign newSign = UIMain.Instance.uiNewSign;
            if (newSign.btns[0].gameObject.activeInHierarchy)
            {
                if (titles != null)
                    titles.Add(newSign.title.text);
                yield return "click OKBtn";
            }
            if (GameObject.Find("CloseBtn") != null)
                yield return "click CloseBtn";
            // Threats are tapped away, as a player keeps the people alive.
            foreach (EnemyEvent threat in UnityEngine.Object.FindObjectsOfType<EnemyEvent>())
                Engine.PointerClick(threat.gameObject);
            yield return "wait 0.5";
        }
    }

    static bool Day(int era, int day)
    {
        return UserData.gameInfo.gameTimes > era || UserData.gameInfo.gameTimes == era && UserData.gameInfo.gameDays >= day;
    }

    static readonly string[] signs = { "love", "rain", "ray", "light", "sound", "wind", "gold" };

    /// <summary>
    /// What a sign's effect raises: pairs in love, green space, or an index that turns into
    /// buildings of the sign's type (a building uses the index up, so both count).
    /// </summary>
    static int Effect(string sign)
    {
        GameInfo info = UserData.gameInfo;
        BuildMap map = UserData.buildMap;
        switch (sign)
        {
            case "love": return info.GetFallInLoveNum();
            case "rain": return info.greenSpace;
            case "ray": return info.fightWill + 1000 * map.GetBuildAllNumByType((int)BuildType.War);
            case "light": return info.medical + 1000 * map.GetBuildAllNumByType((int)BuildType.Medical);
            case "sound": return info.truth + 1000 * map.GetBuildAllNumByType((int)BuildType.Culture);
            case "wind": return info.natural + 1000 * map.GetBuildAllNumByType((int)BuildType.Pollution);
            default: return info.wealth + 1000 * map.GetBuildAllNumByType((int)BuildType.Money);
        }
    }

    [Fact]
    public void EachSignSpendsItsFaithAsItUnlocks()
    {
        // Era and day each sign unlocks on (SignInfo.IsUnLockFaithByName).
        int[][] unlock = { new[] { 1, 1 }, new[] { 1, 2 }, new[] { 1, 3 }, new[] { 1, 6 }, new[] { 2, 1 }, new[] { 2, 2 }, new[] { 2, 3 } };
        List<string> titles = new List<string>();
        List<string> drawn = new List<string>();
        string screen = Play(Walk());

        IEnumerable<string> Walk()
        {
            foreach (string s in NewGame(titles))
                yield return s;
            for (int i = 0; i < signs.Length; i++)
            {
                int era = unlock[i][0], day = unlock[i][1];
                foreach (string s in Until(() => Day(era, day), 300f, titles))
                    yield return s;
                foreach (string s in Until(() => false, 1f, titles))
                    yield return s;
                // Love each day keeps the people up to the eras' targets.
                if (i > 0)
                    yield return Draw("love");
                string sign = signs[i];
                int spent = spends.Count, effect = Effect(sign), used = UserData.signInfo.totalUseSignNum;
                lastFaith = UserData.gameInfo.faithNum;
                yield return Draw(sign);
                drawn.Add(sign + ": " + string.Join(",", spends.GetRange(spent, spends.Count - spent))
                    + (Effect(sign) > effect ? " effect" : " no effect")
                    + (UserData.skillMap.GetSkillNegativeNum(sign) > 0 ? " negative" : "")
                    + " used " + (UserData.signInfo.totalUseSignNum - used));
            }
            yield return "screen";
        }

        Assert.Equal(new[] { "神迹·爱", "神迹·雨", "神迹·雷", "神迹·光", "神迹·声", "神迹·风", "神迹·金" }, titles);
        Assert.Equal(new[]
        {
            "love: love -5 effect negative used 5", "rain: rain -10 effect negative used 10", "ray: ray -10 effect negative used 10",
            "light: light -10 effect negative used 10", "sound: sound -15 effect negative used 15", "wind: wind -15 effect negative used 15",
            "gold: gold -20 effect negative used 20",
        }, drawn);
        Assert.Contains("UIMain/Top/TimesText: 农耕时代", screen);
        Assert.Contains("UIMain/Left/FaithNumText: " + UserData.gameInfo.faithNum, screen);
    }

    /// <summary>
    /// Draws the sign until it has spent its faith times more (waiting for faith to come in when
    /// short, at most 60 draws).
    /// </summary>
    IEnumerable<string> Spend(string sign, int times)
    {
        int cost = SysData.gameConfig.baseSignConsume[sign];
        for (int done = 0, tries = 0; done < times && tries < 60; tries++)
        {
            foreach (string s in Until(() => UserData.gameInfo.faithNum >= cost, 30f))
                yield return s;
            int spent = spends.Count;
            yield return Draw(sign);
            done += spends.Count - spent;
        }
    }

    static int Chests()
    {
        return UnityEngine.Object.FindObjectsOfType<TreasureEvent>().Length;
    }

    /// <summary>
    /// Taps a chest: TreasureEvent takes the click (chests are named "1", like people).
    /// </summary>
    static IEnumerable<string> Open()
    {
        Engine.PointerClick(UnityEngine.Object.FindObjectsOfType<TreasureEvent>()[0].gameObject);
        yield return "wait 0.5";
    }

    /// <summary>
    /// Takes a reward with no frame between the click and the reading of its result.
    /// </summary>
    static void Take(string button)
    {
        Engine.PointerClick(GameObject.Find(button));
    }

    [Fact]
    public void SignButtonIsTakenFromThePoolAndUsedAtOnce()
    {
        List<string> events = new List<string>();
        CallBack add = data => events.Add("add " + data["id"] + " " + data["name"]);
        CallBack undo = data => events.Add("undo " + data["id"]);
        // UIMain hears the events at level 10, after this: the button is still in the bar here.
        CallBack use = data =>
        {
            Transform bar = UIMain.Instance.usingSignParent.transform;
            UIUsingSign button = bar.GetChild(0).GetComponent<UIUsingSign>();
            events.Add("use " + data["id"] + " button " + button.name + " " + button.signIcon.sprite.name);
        };
        GameObject pool = null;
        try
        {
            Play(Walk());
        }
        finally
        {
            NotiCenter.RemoveEventListener(NCEvent.AddSignEvent, add, EventLv.Lv1);
            NotiCenter.RemoveEventListener(NCEvent.UseSignEvent, use, EventLv.Lv1);
            NotiCenter.RemoveEventListener(NCEvent.UndoSignEvent, undo, EventLv.Lv1);
        }

        IEnumerable<string> Walk()
        {
            // Heard from the game's start on (a test starts with fresh static state).
            NotiCenter.AddEventListener(NCEvent.AddSignEvent, add, EventLv.Lv1);
            NotiCenter.AddEventListener(NCEvent.UseSignEvent, use, EventLv.Lv1);
            NotiCenter.AddEventListener(NCEvent.UndoSignEvent, undo, EventLv.Lv1);
            foreach (string s in NewGame())
                yield return s;
            yield return Draw("love");
            pool = GameObject.Find("UIUsingSignPool");
        }

        // UIMain uses the sign as soon as its button is in the bar, so the button is back in the
        // pool, reset, before a click could reach it: no undo.
        Assert.Equal(new[] { "add 1 love", "use 1 button 1 sign_love" }, events);
        Assert.Equal(0, UIMain.Instance.usingSignParent.transform.childCount);
        UIUsingSign back = pool.transform.Find("1").GetComponent<UIUsingSign>();
        Assert.False(back.gameObject.activeSelf);
        Assert.Null(back.signIcon.sprite);
    }

    [Fact]
    public void ChestFromSpentFaithGivesItsReward()
    {
        string panel = null;
        int chests = -1, pop = 0;
        string screen = Play(Walk());

        IEnumerable<string> Walk()
        {
            foreach (string s in NewGame())
                yield return s;
            foreach (string s in Spend("love", 1))
                yield return s;
            foreach (string s in Until(() => Day(1, 2), 60f))
                yield return s;
            foreach (string s in Until(() => false, 1f))
                yield return s;
            // 5 + 10 + 10 passes the first threshold, 20.
            foreach (string s in Spend("rain", 2))
                yield return s;
            chests = Chests();
            foreach (string s in Open())
                yield return s;
            panel = UIMain.Instance.uiTreasure.gameObject.activeSelf + " " + Time.timeScale;
            yield return "screen";
            pop = UserData.gameInfo.populationNum;
            Take("Button1");
            pop = UserData.gameInfo.populationNum - pop;
            yield return "wait 0.5";
        }

        Assert.Equal(1, chests);
        Assert.Equal("True 0", panel);
        Assert.Contains("UITreasure/Button1/Text: 人口\n+4", screen);
        Assert.Contains("UITreasure/Button4/Text: 信仰\n+15", screen);
        // Two days in, the day's population reward: 2 a day.
        Assert.Equal(4, pop);
        Assert.Equal(0, Chests());
        Assert.Equal(0, UserData.signInfo.curTreasureNum);
        Assert.False(UIMain.Instance.uiTreasure.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// The message tips on screen.
    /// </summary>
    static string Tips()
    {
        List<string> tips = new List<string>();
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (text.name == "MsgText")
                tips.Add(text.text);
        }
        return string.Join("|", tips);
    }

    [Fact]
    public void RefusedStrokesLeaveFaithAsItWas()
    {
        List<string> refused = new List<string>();
        List<string> tips = new List<string>();
        Play(Walk());

        // Draws the stroke and notes whether it spent nothing, left faith the same, found faith
        // short of the sign's cost, and the tips on screen after it.
        IEnumerable<string> Try(string stroke, string sign)
        {
            int spent = spends.Count, used = UserData.signInfo.totalUseSignNum, id = UserData.signInfo.curSignId;
            int faith = UserData.gameInfo.faithNum;
            yield return Draw(stroke);
            refused.Add(stroke + (spends.Count == spent && UserData.signInfo.totalUseSignNum == used && UserData.signInfo.curSignId == id ? " kept" : " spent")
                + (UserData.gameInfo.faithNum == faith ? " same" : "")
                + (faith < SysData.gameConfig.baseSignConsume[sign] ? " short" : ""));
            tips.Add(Tips());
        }

        IEnumerable<string> Walk()
        {
            foreach (string s in NewGame())
                yield return s;
            // The drawing page holds the game (no faith comes in) until love is drawn: five
            // points, a line that no sign matches above 0.85 (rain's 0.76), a sign locked until
            // day 3.
            foreach (string s in Try("five", "love"))
                yield return s;
            foreach (string s in Try("line", "love"))
                yield return s;
            foreach (string s in Try("ray", "ray"))
                yield return s;
            // Love until the free people, the shown people or a night of love stop it.
            for (int i = 0; i < 20 && (refused.Count == 3 || refused[3].StartsWith("love spent")); i++)
            {
                refused.RemoveRange(3, refused.Count - 3);
                tips.RemoveRange(3, tips.Count - 3);
                foreach (string s in Try("love", "love"))
                    yield return s;
            }
            foreach (string s in Until(() => Day(1, 2), 60f))
                yield return s;
            // Rain until its flood, which stops rain.
            foreach (string s in Until(() => false, 1f))
                yield return s;
            for (int i = 0; i < 20 && !UserData.skillMap.IsRain(); i++)
            {
                foreach (string s in Spend("rain", 1))
                    yield return s;
            }
            foreach (string s in Try("rain", "rain"))
                yield return s;
            foreach (string s in Until(() => Day(1, 3), 60f))
                yield return s;
            foreach (string s in Until(() => false, 1f))
                yield return s;
            // Ray until faith runs short of its 10: drawing spends faster than the people give it.
            for (int i = 0; i < 40 && (refused.Count == 5 || refused[5].StartsWith("ray spent")); i++)
            {
                refused.RemoveRange(5, refused.Count - 5);
                tips.RemoveRange(5, tips.Count - 5);
                foreach (string s in Try("ray", "ray"))
                    yield return s;
            }
        }

        Assert.Equal(new[] { "five kept same", "line kept same", "ray kept same" }, refused.GetRange(0, 3));
        // The flood is checked before the cost, so its tip comes whatever faith is left.
        Assert.StartsWith("love kept", refused[3]);
        Assert.StartsWith("rain kept", refused[4]);
        Assert.StartsWith("ray kept", refused[5]);
        Assert.EndsWith(" short", refused[5]);
        Assert.Equal(6, refused.Count);
        // Five points and no match show no tip; the others show theirs.
        Assert.Equal("", tips[0] + tips[1]);
        Assert.Equal("<color=#FFD24AFF>雷霆</color>尚未解锁", tips[2]);
        Assert.Matches("人口不足,无法相爱|表现人口不足,无法相爱|处于迷乱之夜，不能继续操作爱心神迹", tips[3]);
        Assert.Contains("处于洪涝中,不能继续操作圆圈神迹", tips[4]);
        Assert.Contains("信仰不足,无法施展<color=#FFD24AFF>雷霆</color>", tips[5]);
    }

    [Fact]
    public void ChestsComeAtEachThresholdAndEachRewardApplies()
    {
        Dictionary<string, string> negatives = new Dictionary<string, string> { { "欲望\n清零", "love" }, { "洪涝\n清零", "rain" }, { "暴力\n清零", "ray" } };
        List<string> steps = new List<string>();
        string panel = null;
        int negativesUp = 0;
        string screen = Play(Walk());

        void Note(string what)
        {
            steps.Add(what + ": spent " + UserData.signInfo.totalUseSignNum + " chests " + Chests() + "/" + UserData.signInfo.curTreasureNum + "/" + UserData.signInfo.allTreasureNum);
        }

        IEnumerable<string> Walk()
        {
            foreach (string s in NewGame())
                yield return s;
            foreach (string s in Spend("love", 1))
                yield return s;
            foreach (string s in Until(() => Day(1, 2), 60f))
                yield return s;
            foreach (string s in Until(() => false, 1f))
                yield return s;
            foreach (string s in Spend("rain", 1))
                yield return s;
            Note("rain");
            foreach (string s in Spend("rain", 1))
                yield return s;
            Note("rain");
            foreach (string s in Until(() => Day(1, 3), 60f))
                yield return s;
            foreach (string s in Until(() => false, 1f))
                yield return s;
            foreach (string s in Spend("ray", 2))
                yield return s;
            Note("ray x2");
            foreach (string s in Spend("ray", 1))
                yield return s;
            Note("ray");

            // The panel on day 3: population, faith, two of the buildings unlocked so far, and
            // up to two of the negatives that are up; Cancel closes it and keeps the chest.
            foreach (string s in Open())
                yield return s;
            List<string> shown = new List<string>();
            foreach (Button btn in UIMain.Instance.uiTreasure.btns)
            {
                if (btn.gameObject.activeSelf)
                    shown.Add(btn.name);
            }
            int up = 0;
            foreach (string sign in signs)
            {
                if (UserData.skillMap.GetSkillNegativeNum(sign) > 0)
                    up++;
            }
            panel = string.Join(" ", shown) + " paused " + (Time.timeScale == 0f);
            negativesUp = up;
            yield return "screen";
            yield return "click CancelBtn";
            Note("cancel");

            foreach (string s in Open())
                yield return s;
            int faith = UserData.gameInfo.faithNum;
            Take("Button4");
            steps.Add("faith +" + (UserData.gameInfo.faithNum - faith));
            yield return "wait 0.5";
            Note("faith");

            foreach (string s in Spend("ray", 5))
                yield return s;
            Note("ray x5");

            foreach (string s in Open())
                yield return s;
            int builds = UserData.buildMap.GetBuildNum();
            Take("Button2");
            steps.Add("buildings +" + (UserData.buildMap.GetBuildNum() - builds));
            yield return "wait 0.5";
            Note("building");

            // Love raises its negative, so one is up to clear.
            foreach (string s in Spend("love", 1))
                yield return s;
            foreach (string s in Open())
                yield return s;
            string negative = negatives[UIMain.Instance.uiTreasure.texts[4].text];
            Take("Button5");
            steps.Add(negative + " negative " + UserData.skillMap.GetSkillNegativeNum(negative));
            yield return "wait 0.5";
            Note("negative");
        }

        Assert.Equal("Button1 Button2 Button3 Button4" + (negativesUp > 0 ? " Button5" : "") + (negativesUp > 1 ? " Button6" : "") + " CancelBtn paused True", panel);
        Assert.Contains("UITreasure/Button1/Text: 人口\n+6", screen);
        Assert.Contains("UITreasure/Button4/Text: 信仰\n+15", screen);
        Assert.Equal(new[]
        {
            "rain: spent 15 chests 0/0/0", "rain: spent 25 chests 1/1/1", "ray x2: spent 45 chests 1/1/1", "ray: spent 55 chests 2/2/2",
            "cancel: spent 55 chests 2/2/2", "faith +15", "faith: spent 55 chests 1/1/2", "ray x5: spent 105 chests 2/2/3",
            "buildings +2", "building: spent 105 chests 1/1/3", steps[10], "negative: spent 110 chests 0/0/3",
        }, steps);
        Assert.EndsWith(" negative 0", steps[10]);
        Assert.False(UIMain.Instance.uiTreasure.gameObject.activeSelf);
    }
}
