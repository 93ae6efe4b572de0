using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Strokes;

/// <summary>
/// Disasters (J11) and threats and war (J12), and the rules they rest on. Each test plays from
/// scene "Load" behind the licence gate with a seeded Random, then goes on as the player would:
/// drawing signs, waiting and tapping, closing the achievement popups that pause the game.
/// </summary>
public class DisasterTests
{
    // The strokes of Play.cs's Strokes.

    static GameInfo Game { get { return UserData.gameInfo; } }

    static SkillMap Skills { get { return UserData.skillMap; } }

    /// <summary>
    /// A fresh game with tutorials switched off in the settings, past the story and the
    /// first-faith page, the clock running.
    /// </summary>
    static void Begin(int seed)
    {
        Play.NewPrefs();
        UnityEngine.Random.InitState(seed);
        Play.Run("Load", "wait 6", "click GameSettingBtn", "wait 1", "click CloseTutorialBtn", "click CloseBtn", "wait 1",
            "click NewGameBtn", "wait 1", "click EnterBtn", "wait 2", "click UINewbie", "wait 8", "click UINewbie",
            "wait 4", "click CloseBtn", "wait 3");
        Assert.True(Game.isGaming);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// Runs frames for the given seconds; an achievement popup (it pauses the game) is closed
    /// with its CloseBtn, a new sign's panel with its OKBtn.
    /// </summary>
    static void Wait(float seconds)
    {
        int frames = Mathf.RoundToInt(seconds / Player.Step);
        for (int i = 0; i < frames; i++)
        {
            GameObject achie = GameObject.Find("AchiTip");
            if (achie != null && Time.timeScale == 0)
            {
                Tap(achie.transform.Find("CloseBtn").gameObject);
            }
            GameObject ok = GameObject.Find("OKBtn");
            if (ok != null)
            {
                Tap(ok);
            }
            Engine.Frame(Player.Step);
        }
    }

    static void WaitUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.5f)
        {
            Wait(0.5f);
        }
        Assert.True(done(), "not reached in " + seconds + " s: game time " + Game.GetCurGameTime() + ", era " + Game.gameTimes
            + ", people " + Game.populationNum + ", safety " + Game.GetSafeExponent(true) + ", playing " + Game.isGaming);
    }

    /// <summary>
    /// The player's click: pointer down, up and click on the object, then a frame.
    /// </summary>
    static void Tap(GameObject go)
    {
        Engine.PointerDown(go);
        Engine.PointerUp(go);
        Engine.PointerClick(go);
        Engine.Frame(Player.Step);
    }

    /// <summary>
    /// The player's draw on the gesture panel: press, hold through each point a frame, release.
    /// </summary>
    static void Draw(string stroke)
    {
        GameObject panel = GameObject.Find("GestureRectPanel");
        Vector3[] points = stroke.Split(' ').Select(p => p.Split(','))
            .Select(xy => new Vector3(float.Parse(xy[0]), float.Parse(xy[1]))).ToArray();
        Engine.SetMouse(points[0], true);
        Engine.PointerDown(panel);
        foreach (Vector3 point in points)
        {
            Engine.SetMouse(point, true);
            Engine.Frame(Player.Step);
        }
        Engine.SetMouse(points[points.Length - 1], false);
        Engine.PointerUp(panel);
        Engine.Frame(Player.Step);
    }

    /// <summary>
    /// Draws the sign again and again, a second apart, until its disaster has started.
    /// </summary>
    static void DrawUntil(string stroke, Func<bool> started)
    {
        for (int i = 0; i < 60 && !started(); i++)
        {
            Draw(stroke);
            if (!started())
            {
                Wait(1f);
            }
        }
        Assert.True(started(), "the disaster did not start");
    }

    /// <summary>
    /// Every active Text, as the player's screen command prints them (texts only).
    /// </summary>
    static string Screen()
    {
        return string.Join("\n", UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.text));
    }

    static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    static float Countdown(string icon)
    {
        return GameObject.Find(icon).transform.Find("CD").GetComponent<Image>().fillAmount;
    }

    static string QueuedTip(string start)
    {
        return Game.tipList.Select(t => t.msg).LastOrDefault(m => m.StartsWith(start));
    }

    static int Number(string text)
    {
        return int.Parse(Regex.Match(text, @"\d+").Value);
    }

    /// <summary>
    /// Love signs through two nights of love, then time, until the second era.
    /// </summary>
    static void PlayIntoEraTwo()
    {
        Wait(1);
        DrawUntil(Love, Skills.IsLove);
        WaitUntil(() => !Skills.IsLove(), 40);
        DrawUntil(Love, Skills.IsLove);
        WaitUntil(() => Game.gameTimes == 2, 320);
        Assert.True(Game.isGaming);
    }

    [Fact]
    public void J11_LoveNightFloodAndRiotFromTheSignsOfTheFirstEra()
    {
        Begin(1);
        Wait(1);

        // Love pressure: the night of love, its icon counting down, births all night long.
        DrawUntil(Love, Skills.IsLove);
        Assert.True(Shown("Skill_Love"));
        Assert.InRange(Countdown("Skill_Love"), 0.5f, 1f);
        int popAtNight = Game.populationNum;
        Tap(GameObject.Find("Skill_Love"));
        Assert.Contains("过多的爱心神迹会引发迷乱之夜,族人彻夜相爱,人口不断增长。", Screen());
        Draw(Love);
        Assert.Contains("处于迷乱之夜，不能继续操作爱心神迹", Screen());
        WaitUntil(() => !Shown("Skill_Love"), 30);
        Assert.False(Skills.isAllLove);
        Assert.True(Game.populationNum > popAtNight);

        // Rain pressure from day 2: the flood, its water, people lost now, its tip at its end.
        WaitUntil(() => UserData.signInfo.IsUnLockFaithByName("rain"), 30);
        int popBeforeFlood = 0;
        DrawUntil(Rain, () =>
        {
            popBeforeFlood = Skills.IsRain() ? popBeforeFlood : Game.populationNum;
            return Skills.IsRain();
        });
        Assert.True(Shown("Skill_Rain"));
        Assert.True(Shown("Flood"));
        string floodTip = QueuedTip("洪涝爆发,损失人口:");
        int drowned = Number(floodTip);
        Assert.InRange(drowned, popBeforeFlood * 10 / 100, popBeforeFlood * 30 / 100);
        Assert.DoesNotContain(floodTip, Screen());
        Draw(Rain);
        Assert.Contains("处于洪涝中,不能继续操作圆圈神迹", Screen());
        WaitUntil(() => !Shown("Skill_Rain"), 20);
        Wait(0.5f);
        Assert.Contains(floodTip, Screen());
        Assert.False(Shown("Flood"));

        // Ray pressure from day 3: the riot costs people at once, with its tip.
        WaitUntil(() => UserData.signInfo.IsUnLockFaithByName("ray"), 60);
        int popBeforeRiot = 0;
        DrawUntil(Strokes.Ray, () =>
        {
            popBeforeRiot = Skills.IsRay() ? popBeforeRiot : Game.populationNum;
            return Skills.IsRay();
        });
        Assert.True(Shown("Skill_Ray"));
        string riot = Screen().Split('\n').Last(t => t.StartsWith("自相残杀,损失人口:"));
        // 5 to 15 % of the people, less the riot's loss cut (an achievement reward).
        float cut = 1 - Skills.skillDic["ray"].effectNum / 100f;
        Assert.InRange(Number(riot), (int)(popBeforeRiot * 5 / 100 * cut), popBeforeRiot * 15 / 100);
        WaitUntil(() => !Shown("Skill_Ray"), 15);
    }

    [Fact]
    public void J11_StrikeTornadoAndGreedFromTheSignsOfTheSecondEra()
    {
        Begin(2);
        PlayIntoEraTwo();

        // Sound pressure: the strike; while it lasts the sign is refused and food and economy fall.
        DrawUntil(Sound, Skills.IsStrike);
        Assert.True(Shown("Skill_Sound"));
        Assert.InRange(Skills.GetStrikeEffectNum(), 10, 30);
        Draw(Sound);
        Assert.Contains("处于罢工中,不能继续操作三角神迹", Screen());
        WaitUntil(() => !Shown("Skill_Sound"), 25);

        // Wind pressure: the tornado crosses the table; its losses show when it has passed.
        DrawUntil(Wind, Skills.IsWind);
        Assert.True(Shown("Skill_Wind"));
        Assert.True(Shown("Tornado"));
        string stormTip = QueuedTip("风暴出现,损失人口:");
        Assert.NotNull(stormTip);
        WaitUntil(() => !Shown("Skill_Wind"), 20);
        Wait(0.5f);
        Assert.Contains(stormTip, Screen());
        Assert.False(Shown("Tornado"));

        // Gold pressure: greed, with its icon and countdown, then its end.
        DrawUntil(Gold, Skills.IsGreed);
        Assert.True(Shown("Skill_Gold"));
        Assert.InRange(Skills.GetGreedEffectNum(), 10, 30);
        Tap(GameObject.Find("Skill_Gold"));
        Assert.Contains("过多的黄金神迹会引发贪婪,食物和经济产出减少。", Screen());
        WaitUntil(() => !Shown("Skill_Gold"), 25);
        Assert.False(Skills.IsGreed());

        // The wind's greening keeps the environment gauge above 0.75: on the sixth 10 s check
        // the beasts come, once.
        Assert.True(Game.GetPollutionExponent(true) > 0.75f);
        Assert.True(Skills.isUpdateBeastTog);
        WaitUntil(() => Skills.isBeast, 70);
        Assert.Contains("繁茂的自然环境，野兽经常在附近出现。", Screen());
        string beasts = Screen().Split('\n').Last(t => t.StartsWith("野兽出没,损失人口:"));
        Assert.InRange(Number(beasts), 5, 10);
    }

    [Fact]
    public void J11_InfestationFromFoodAboveItsLimitThenDiseaseAndLocustsFromTheClockAndPollution()
    {
        Begin(7);
        // Loves for people; from day 6 (light open) rains for food, until the food index passes
        // 0.75 and the checks start: six 10 s checks above 0.75 bring the rats, with their tip
        // and a medical index 10 to 30 lower.
        for (int i = 0; i < 3; i++)
        {
            Draw(Love);
            Wait(3);
        }
        WaitUntil(() => UserData.signInfo.IsUnLockFaithByName("light"), 160);
        for (int i = 0; i < 6 && !Skills.isUpdateInfestationTog; i++)
        {
            Draw(Rain);
            Wait(8);
        }
        Assert.True(Skills.isUpdateInfestationTog && Game.GetFoodExponent(true) > 0.75f);
        float light = Game.GetCurGameTime();
        WaitUntil(() => Skills.isInInfestation, 75);
        Assert.InRange(Game.GetCurGameTime() - light, 50f, 70f);
        Assert.Contains("堆积如山的食物，豢养了大量的老鼠，增加了各种疾病的传染。", Screen());
        Assert.InRange(Skills.redRandomMedNum, 10, 30);
        Assert.Equal(Mathf.Clamp(Game.health - Game.populationNum + 50 - Skills.redRandomMedNum, 0, 100), Game.GetMedicalExponent(false));

        // Medicine below 0.4 now: disease, whose countdown ends in its tip and starts again;
        // light signs raise medicine to 0.4 and end it.
        Assert.True(Skills.isShowNegDisease);
        WaitUntil(() => Screen().Contains("疾病爆发,损失人口:"), 35);
        Assert.True(Skills.isShowNegDisease);
        DrawUntil(Strokes.Light, () => !Skills.isShowNegDisease);
        Assert.True(Game.GetMedicalExponent(true) >= 0.4f);

        // Locusts, by play: from game second 720 (era 4), with food above 0.75 and the environment
        // below 0.25. Loves keep the people above each era's target, rains the food, lights the
        // medicine, rays the safety; the rest goes to gold, whose later buildings pollute, and no
        // greenery is raised (no wind sign). A fifth to two fifths of the food buildings are lost.
        while (Game.isGaming && Game.gameTimes < 5 && !Shown("Locust"))
        {
            Draw(Game.populationNum < SysData.gameConfig.baseTargetPopNumList[Game.gameTimes] + 6 ? Love
                : Game.GetFoodExponent(true) < 0.55f ? Rain : Game.GetMedicalExponent(true) < 0.45f ? Strokes.Light
                : Game.GetSafeExponent(true) < 0.45f ? Strokes.Ray : Gold);
            Wait(4);
        }
        Assert.True(Shown("Locust"));
        Assert.True(Game.GetCurGameTime() >= 720 && Game.GetPollutionExponent(true) < 0.25f);
        Assert.Contains("触发蝗虫灾害", Screen());
        Assert.True(UserData.historyMap.GetHistoryInfoById(110).isUnLock);
        int lost = Number(Screen().Split('\n').Last(t => t.StartsWith("损失食物类建筑")));
        int food = UserData.buildMap.GetBuildNumByType((int)BuildType.Food) + lost;
        Assert.InRange(lost, System.Math.Max(1, food * 20 / 100), food * 40 / 100);

        // The swarm leaves after its 10 s; for 100 s no more locusts, though a rain's new food
        // buildings come with the food above 0.75.
        float swarm = Game.GetCurGameTime();
        WaitUntil(() => !Shown("Locust"), 11);
        Draw(Rain);
        Wait(7);
        Assert.True(UserData.buildMap.GetBuildNumByType((int)BuildType.Food) > food - lost);
        Assert.True(Game.GetFoodExponent(true) > 0.75f && Game.GetCurGameTime() < swarm + 100);
        Assert.False(Shown("Locust"));
    }
    static List<Threat> Threats()
    {
        return UnityEngine.Object.FindObjectsOfType<Threat>().ToList();
    }

    static float ThreatCountdown()
    {
        return GameObject.Find("ThreatGo").transform.Find("ThreatProgress").GetComponent<Image>().fillAmount;
    }

    /// <summary>
    /// What EndingInfo.Pre_War does when safety is high and culture low: the war omen, whose
    /// countdown ends in the war.
    /// </summary>
    static void DeclareWar()
    {
        ThreatManager.Instance.isShowWarThreat = true;
        NotiCenter.DispatchEvent(NCEvent.DangerousChangeEvent);
        UISkills.ShowWarThreat();
    }

    [Fact]
    public void J12_ThreatsComeAndKillATapKillsOneForFaithAndWarEndsInLosses()
    {
        Begin(3);

        // The countdown shows after a minute and runs down; its tap names the era's threat.
        WaitUntil(() => Shown("ThreatGo"), 65);
        Assert.True(ThreatCountdown() > 0.9f);
        Wait(10);
        Assert.InRange(ThreatCountdown(), 0.6f, 0.8f);
        Tap(GameObject.Find("ThreatGo"));
        Assert.Contains("狼群在远处窥探,国防不足时它们会袭击你的子民。", Screen());

        // In the second era safety falls below 0.4: the threats come with people to kill.
        PlayIntoEraTwo();
        WaitUntil(() => Threats().Count(t => t.data.killNum > 0) >= 2, 240);
        List<Threat> killers = Threats().Where(t => t.data.killNum > 0).ToList();
        Assert.Equal(ThreatManager.NubiansPoolName, killers[0].data.modelPoolName);

        // A tap on a threat kills it for faith; it leaves the saved list and sinks away.
        int faith = Game.faithNum;
        int saved = Game.threatDataList.Count;
        Tap(killers[0].gameObject);
        Assert.Equal(faith - SysData.gameConfig.baseKillThreatNeedFaith, Game.faithNum);
        Assert.Equal(saved - 1, Game.threatDataList.Count);

        // With too little faith the tap only tells so.
        Game.UpdateFaithNum(-Game.faithNum);
        Tap(killers[1].gameObject);
        Assert.Contains("信仰不足,无法击杀威胁", Screen());
        Assert.Equal(saved - 1, Game.threatDataList.Count);

        // The other one reaches its target and kills.
        int pop = Game.populationNum;
        int kill = killers[1].data.killNum;
        int most = Game.GetPreLevelNeedKillNum();
        WaitUntil(() => Game.populationNum < pop, 20);
        Assert.Equal(pop - (kill < most ? kill : most), Game.populationNum);
        Assert.Equal(saved - 2, Game.threatDataList.Count);
        WaitUntil(() => !killers[0].gameObject.activeSelf && !killers[1].gameObject.activeSelf, 20);

        // War with safety too low: it breaks out, and the threats come to kill; no victory bonus.
        DeclareWar();
        Assert.False(Game.IsResistSucceed());
        WaitUntil(() => !ThreatManager.Instance.isShowWarThreat, 45);
        Assert.Contains("战争爆发!!", Screen());
        Assert.True(Threats().Count(t => t.data.killNum > 0) >= 1);
        Assert.Null(QueuedTip("战争胜利!!"));

        // A tapped threat sinks for 7 s. A new game begun meanwhile takes the threats back to the
        // pool, and the old sink does not end the new game's threat that reuses its object: that
        // one dies at the fire at once and sinks for its own 7 s.
        Game.UpdateFaithNum(SysData.gameConfig.baseKillThreatNeedFaith);
        Threat tapped = Threats().First(t => t.data.killNum > 0);
        Tap(tapped.gameObject);
        Wait(3);
        Tap(GameObject.Find("StopBtn"));
        Wait(2);
        Tap(GameObject.Find("NewGameBtn"));
        Wait(1);
        Tap(GameObject.Find("EnterBtn"));
        Wait(1);
        ThreatManager.Instance.ShowThreat();
        Assert.Contains(tapped, Threats());
        Wait(5);
        Assert.True(tapped.gameObject.activeSelf);
        // With the new game's threats gone, their mood track stops.
        Wait(4);
        Assert.Empty(Threats());
        Assert.False(AudioManager.Instance.mBGMManager.badSource[0].audioSource.isPlaying);
    }

    [Fact]
    public void WarWonWhenSafetyHoldsGivesBuildingsAndTheVictoryTip()
    {
        Begin(4);
        // Before the ray sign the safety index stays at 0.5, so the war is won.
        DeclareWar();
        Assert.True(Shown("ThreatGo"));
        int builds = UserData.buildMap.GetBuildNum();
        WaitUntil(() => !ThreatManager.Instance.isShowWarThreat, 45);
        Assert.Contains("战争爆发!!", Screen());
        Assert.True(Game.gameTimes == 1 && !UserData.signInfo.IsUnLockFaithByName("ray"));
        Assert.True(Threats().All(t => t.data.killNum == 0));
        Assert.NotNull(QueuedTip("战争胜利!!"));
        Wait(6);
        Assert.Contains("战争胜利!!", Screen());
        Assert.True(UserData.buildMap.GetBuildNum() + UserData.buildMap.constructList.Count > builds);
    }

    [Fact]
    public void PlagueKillsTheShareLeftAtItsEnd()
    {
        Begin(6);
        // What EndingInfo.Pre_Plague calls after a heavy loss: the plague icon and a death share of 100 %.
        Skills.OnLightEvent();
        Assert.True(Shown("Skill_Light"));
        Assert.Equal(100, Skills.plagueRadio);
        // Medicine between 0.25 and 0.5 (0.5 until the light sign) lowers the share by 10 every
        // 5 s; at the skill's end the share left dies, and the plague is over.
        int share = 0, pop = 0;
        float medical = 0;
        while (Skills.isUpdatePlagueTog)
        {
            share = Skills.plagueRadio;
            pop = Game.populationNum;
            medical = Game.GetMedicalExponent(true);
            Wait(Player.Step);
        }
        Assert.InRange(medical, 0.25f, 0.5f);
        string tip = Screen().Split('\n').Last(t => t.StartsWith("瘟疫死亡"));
        Assert.Equal(pop * (share - 10) / 100, Number(tip));
        Assert.Equal(pop - Number(tip), Game.populationNum);
        Assert.Equal(0, Skills.plagueRadio);
        WaitUntil(() => !Shown("Skill_Light"), 5);
    }

    [Fact]
    public void SignPressureStartsEachDisasterOnlyAtItsLimitAndDecays()
    {
        Begin(5);
        var disasters = new (string sign, string icon, Func<bool> started)[]
        {
            ("ray", "Skill_Ray", Skills.IsRay), ("rain", "Skill_Rain", Skills.IsRain),
            ("sound", "Skill_Sound", Skills.IsStrike), ("wind", "Skill_Wind", Skills.IsWind),
            ("gold", "Skill_Gold", Skills.IsGreed), ("love", "Skill_Love", Skills.IsLove),
        };
        foreach (var d in disasters)
        {
            // What a recognised sign with enough faith calls: each adds 1 to 3 pressure.
            int limit = Skills.skillDic[d.sign].sysNegativeNum;
            Assert.Equal(d.sign == "love" ? 12 : 8, limit);
            for (int i = 0; i < limit; i++)
            {
                int before = Skills.skillDic[d.sign].negativeNum;
                Game.OnNewSign(d.sign);
                int after = Skills.skillDic[d.sign].negativeNum;
                if (d.started())
                {
                    Assert.InRange(before, limit - 3, limit - 1);
                    Assert.Equal(0, after);
                    Assert.True(Shown(d.icon));
                    break;
                }
                Assert.InRange(after - before, 1, 3);
                Assert.True(after < limit);
                Assert.False(Shown(d.icon));
            }
            Assert.True(d.started(), d.sign);
        }

        // Light pressure has no disaster of its own: past its limit nothing starts.
        for (int i = 0; i < 6; i++)
        {
            Game.OnNewSign("light");
        }
        Assert.True(Skills.skillDic["light"].negativeNum > 8);
        Assert.False(Skills.IsLight());
        Assert.False(Shown("Skill_Light"));

        // Pressure left below the limit falls by one when its 30 s window ends (safety <= 0.75).
        Wait(25);
        int ray = Skills.skillDic["ray"].negativeNum;
        Game.OnNewSign("ray");
        int raised = Skills.skillDic["ray"].negativeNum;
        Assert.InRange(raised - ray, 1, 3);
        Assert.True(Game.GetSafeExponent(true) <= 0.75f);
        Wait(20);
        Assert.Equal(raised, Skills.skillDic["ray"].negativeNum);
        Wait(12);
        Assert.Equal(raised - 1, Skills.skillDic["ray"].negativeNum);
    }
}
