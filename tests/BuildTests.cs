using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using HighlightingSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Strokes;

/// <summary>
/// J9 buildings and J10 balance gauges, played from scene Load with the player's commands. Each
/// test is a script: between two commands it reads the game's state, so it can wait for a day,
/// close the popups that pause the game and assert on what the last command left.
/// </summary>
public class BuildTests
{

    // UIBalance's three colours: green inside 0.4..0.6, orange from 0.2 and up to 0.8, red outside.
    static readonly Color Green = new Color(90 / 255.0f, 179 / 255.0f, 0, 1);
    static readonly Color Orange = new Color(243 / 255.0f, 139 / 255.0f, 10 / 255.0f, 1);
    static readonly Color Red = new Color(224 / 255.0f, 12 / 255.0f, 17 / 255.0f, 1);

    StringWriter output;

    [Fact]
    public void RainRaisesBuildingsOnTheRingsAndATapOpensTheirInfoWithHighlight()
    {
        Play(RainBuildings());
    }

    IEnumerable<string> RainBuildings()
    {
        foreach (string c in NewGame()) yield return c;
        foreach (string c in Until(1, 2)) yield return c;
        yield return "draw GestureRectPanel " + Rain;
        yield return "wait 0.5";

        // Planned and under construction in BuildMap: rain's green space makes food plots.
        BuildMap map = UserData.buildMap;
        Assert.True(map.constructList.Count >= 2);
        Assert.All(map.constructList, b => Assert.Equal(2, b.state));
        Assert.All(map.planeList, b => Assert.True(b.state == 1 && b.curValue < b.sysValue));
        Assert.Empty(map.buildDic);
        int all = map.constructList.Count + map.planeList.Count;

        // The world: the first food plot in the centre group, the others on the first ring.
        Transform centre = Ring(0);
        Assert.Equal(1, centre.childCount);
        Assert.Equal(Build.GetFirstPos((int)BuildType.Food), centre.GetChild(0).localPosition);
        Assert.Equal(System.Math.Min(all, SysData.gameConfig.baseBuildDisplayNum) - 1, Ring(7).childCount);
        BuildPos slots = GameObject.Find("BuildPos").GetComponent<BuildPos>();
        for (int i = 0; i < Ring(7).childCount; i++)
        {
            Assert.Equal(slots.Get(i, 7), Ring(7).GetChild(i).localPosition);
        }

        foreach (string c in Wait(6)) yield return c;
        Assert.Empty(map.constructList);
        Assert.Equal(all - map.planeList.Count, map.buildDic.Count);
        Assert.All(map.buildDic.Values, b => Assert.Equal(3, b.state));
        // A finished plot carries the building's model.
        Assert.NotNull(centre.GetChild(0).Find("建筑_102").GetComponent<BuildModel>());

        // Tapping the model (the pool that holds idle ones has the same name) opens its info.
        yield return "click OBBuild(Clone)/建筑_102";
        int mark = output.GetStringBuilder().Length;
        yield return "screen";
        string screen = output.ToString().Substring(mark);
        Assert.Contains("UIMain/UIBuildInfo/Build/NameText: 采集地", screen);
        Assert.Contains("UIMain/UIBuildInfo/Build/DescribeText: 族人在这里采集野果和根茎。", screen);
        Assert.Contains("UIMain/UIBuildInfo/Build/Horizontal/EffectText:  食物+" + UserData.gameInfo.GetFoodNum() + " ", screen);
        Assert.True(MainCamera.GetHighlighting().enabled);
        Assert.All(Plots(), b => Assert.Equal(b.data.type == (int)BuildType.Food, Lit(b)));

        yield return "click InfoCloseBtn";
        Assert.Null(GameObject.Find("UIBuildInfo"));
        Assert.False(MainCamera.GetHighlighting().enabled);
        Assert.All(Plots(), b => Assert.False(Lit(b)));

        // The food button opens the same panel and highlight.
        yield return "click FoodBtn";
        Assert.Equal("采集地", GameObject.Find("UIBuildInfo/Build/NameText").GetComponent<Text>().text);
        Assert.All(Plots(), b => Assert.Equal(b.data.type == (int)BuildType.Food, Lit(b)));
        yield return "click InfoCloseBtn";
        Assert.Null(GameObject.Find("UIBuildInfo"));
        Assert.All(Plots(), b => Assert.False(Lit(b)));
    }

    [Fact]
    public void GaugesRefillAndRecolourAsTheIndicesMove()
    {
        Play(Gauges());
    }

    IEnumerable<string> Gauges()
    {
        foreach (string c in NewGame()) yield return c;
        // Enough people for era 2's target of 12 (three loves stay short of a love night).
        for (int i = 0; i < 3; i++)
        {
            yield return "draw GestureRectPanel " + Love;
            yield return "wait 3";
        }
        GameInfo game = UserData.gameInfo;
        foreach (string c in Until(1, 2)) yield return c;
        // Rain unlocked: the food index is food - people + 50; the safety one waits for ray.
        AssertGauge("FoodBtn", (20 - game.populationNum + 50) / 100f, Green);
        AssertGauge("WarBtn", 0.5f, Green);

        yield return "draw GestureRectPanel " + Rain;
        foreach (string c in Wait(6)) yield return c;
        float food = game.GetFoodExponent();
        Assert.True(food > 0.6f);
        AssertGauge("FoodBtn", System.Math.Min(food, 1f), food > 0.8f ? Red : Orange);

        // Its info panel shows the same gauge with the effect and the band's words.
        yield return "click FoodBtn";
        foreach (string c in Wait(1)) yield return c;
        Assert.Equal(System.Math.Min(food, 1f), UICanvas.Instance.GetUIComponent<UIMain>().uiBuildInfo.buildFore.fillAmount, 3);
        int mark = output.GetStringBuilder().Length;
        yield return "screen";
        Assert.Contains("UIBuildInfo/Build/Horizontal/EffectText:  食物+" + game.GetFoodNum() + " "
            + (food > 0.8f ? "食物堆积如山,小心鼠患。" : "食物略有盈余。"), output.ToString().Substring(mark));
        yield return "click InfoCloseBtn";

        // Ray unlocks on day 3; from day 4 the danger grows each day and the safety gauge drains.
        foreach (string c in Until(1, 4)) yield return c;
        AssertGauge("WarBtn", 0.58f, Green);
        foreach (string c in Until(1, 6)) yield return c;
        AssertGauge("WarBtn", 0.54f, Green);
        AssertGauge("MedicalBtn", (20 - game.populationNum + 50) / 100f, Green);
        AssertGauge("CultureBtn", 0.5f, Green);

        // Era 2 brings sound, wind and gold: culture, greening and economy leave 0.5.
        foreach (string c in Until(2, 3)) yield return c;
        AssertGauge("CultureBtn", (20 - game.populationNum + 50) / 100f, Green);
        AssertGauge("PollutionBtn", (10 - 0 + 50) / 100f, Green);
        AssertGauge("MoneyBtn", (20 - 0 + 50) / 100f, Orange);
    }

    [Fact]
    public void PlannedPlotsBecomeBuildingsAndFillTheRingsInOrder()
    {
        Play(Rings());
    }

    IEnumerable<string> Rings()
    {
        foreach (string c in NewGame()) yield return c;
        GameInfo game = UserData.gameInfo;
        BuildMap map = UserData.buildMap;

        // 120 points of green space: two food buildings of 50 and a plot planned at 20.
        game.UpdateBuildTypeFood(120);
        Assert.Equal(2, map.constructList.Count);
        Assert.Equal(20, Assert.Single(map.planeList).curValue);
        // The plot takes the next 40: past its 50 it is built, and the 10 over plans a new plot.
        BuildInfo planned = map.planeList[0];
        game.UpdateBuildTypeFood(40);
        Assert.Contains(planned, map.constructList);
        Assert.Equal(2, planned.state);
        Assert.Equal(10, Assert.Single(map.planeList).curValue);
        Assert.Equal(4, map.GetBuildAllNumByType((int)BuildType.Food));
        Assert.Equal(0, map.GetBuildNumByType((int)BuildType.Food));

        // Four war and four medical buildings: each type's first goes to the centre at its own
        // spot, the rest fill the 7-slot ring, then the 8-slot one.
        // Each costs its sysValue (2) times the day's consumption, paid from will or medicine.
        int cost = 2 * (int)game.GetTotalDayConsume();
        game.UpdateFightWill(4 * cost);
        game.UpdateBuildTypeWar();
        game.UpdateMedical(4 * cost);
        game.UpdateBuildTypeMedical();
        Assert.Equal(3 + 4 + 4, map.constructList.Count);
        Assert.Equal(3, Ring(0).childCount);
        foreach (Build b in Ring(0).GetComponentsInChildren<Build>())
        {
            Assert.Equal(Build.GetFirstPos(b.data.type), b.transform.localPosition);
        }
        BuildPos slots = GameObject.Find("BuildPos").GetComponent<BuildPos>();
        Assert.Equal(7, Ring(7).childCount);
        Assert.Equal(2, Ring(8).childCount);
        Assert.Equal(slots.Get(1, 8), Ring(8).GetChild(1).localPosition);
        Assert.Equal(0, Ring(9).childCount);

        // The plot planned at 10 takes 90: it is built and the 50 over makes a fifth building,
        // but a type shows at most four plots, so a shown one is marked as building.
        game.UpdateBuildTypeFood(90);
        Assert.Empty(map.planeList);
        Assert.Equal(4, Plots().FindAll(b => b.data.type == (int)BuildType.Food).Count);
        Build marked = Plots().Find(b => b.buildingGo.activeSelf);
        Assert.NotNull(marked);

        foreach (string c in Wait(6)) yield return c;
        Assert.Empty(map.constructList);
        Assert.Equal(5, map.GetBuildNumByType((int)BuildType.Food));
        Assert.Equal(4, map.GetBuildNumByType((int)BuildType.War));
        Assert.Equal(4, map.GetBuildNumByType((int)BuildType.Medical));
        Assert.False(marked.buildingGo.activeSelf);
        Assert.All(Plots(), b => Assert.NotNull(b.GetComponentInChildren<BuildModel>()));

        // Losses take shown plots while a building stays unshown: two places are free, and the
        // next building takes one of them, once, and is saved once.
        map.RandomRedBuildByType(40, 40, (int)BuildType.Food);
        List<Build> food = Plots().FindAll(b => b.data.type == (int)BuildType.Food);
        Assert.Equal(2, food.Count);
        Assert.Equal(3, map.GetBuildNumByType((int)BuildType.Food));
        map.AddBuild(SysData.GetBuildConfigByGameTimesAndType(1, (int)BuildType.Food));
        food = Plots().FindAll(b => b.data.type == (int)BuildType.Food);
        Assert.Equal(3, food.Count);
        Assert.Equal(3, food.ConvertAll(b => b.data.id).Distinct().Count());
        Assert.Equal(map.buildDataList.Count, map.buildDataList.Distinct().Count());
    }

    [Fact]
    public void ABuildingPlacedAfterAFloodTakesAPlaceNoOtherHoldsOnItsRing()
    {
        Play(AfterAFlood());
    }

    IEnumerable<string> AfterAFlood()
    {
        foreach (string c in NewGame()) yield return c;
        foreach (string c in Until(1, 2)) yield return c;
        // Rains raise food plots on the first ring until the flood takes one; its rain raises another.
        List<int> before = null;
        for (int i = 0; i < 20 && !UserData.skillMap.IsRain(); i++)
        {
            before = new List<Build>(Ring(7).GetComponentsInChildren<Build>()).ConvertAll(b => b.data.id);
            yield return "draw GestureRectPanel " + Rain;
            foreach (string c in Wait(5)) yield return c;
        }
        List<Build> ring = new List<Build>(Ring(7).GetComponentsInChildren<Build>());
        Assert.True(before.Exists(id => !ring.Exists(b => b.data.id == id)));
        Build added = ring.Find(b => !before.Contains(b.data.id));
        Assert.All(ring, b => Assert.True(b == added || b.data.placeIndex != added.data.placeIndex));
    }

    [Fact]
    public void HungerAndDiseaseStartBelowPointFourAndStopAtIt()
    {
        Play(Thresholds());
    }

    IEnumerable<string> Thresholds()
    {
        foreach (string c in NewGame()) yield return c;
        // Light (day 6) opens the medical index; food and health both start at 20.
        foreach (string c in Until(1, 6)) yield return c;
        GameInfo game = UserData.gameInfo;
        SkillMap skills = UserData.skillMap;
        Assert.False(skills.isShowNegHunger);
        Assert.False(skills.isShowNegDisease);

        // 21 more people: 20 - 31 + 50 = 39, below 0.4 on both gauges.
        game.UpdatePopulationNum(21);
        foreach (string c in Wait(1)) yield return c;
        Assert.True(skills.isShowNegHunger);
        Assert.True(skills.isShowNegDisease);
        AssertGauge("FoodBtn", 0.39f, Orange);
        AssertGauge("MedicalBtn", 0.39f, Orange);
        int hungerStart = skills.hungerStarttime;
        game.UpdatePopulationNum(1);
        Assert.Equal(hungerStart, skills.hungerStarttime);

        // Back to exactly 0.4: both stop.
        game.UpdatePopulationNum(-2);
        foreach (string c in Wait(1)) yield return c;
        Assert.False(skills.isShowNegHunger);
        Assert.False(skills.isShowNegDisease);
        AssertGauge("FoodBtn", 0.4f, Green);

        // Red below 0.2, orange from 0.2.
        game.UpdatePopulationNum(21);
        foreach (string c in Wait(1)) yield return c;
        AssertGauge("FoodBtn", 0.19f, Red);
        game.UpdatePopulationNum(-1);
        foreach (string c in Wait(1)) yield return c;
        AssertGauge("FoodBtn", 0.2f, Orange);

        // Unfed, the countdown ends in a famine that takes the people over 0.4, which ends it.
        Assert.True(skills.isShowNegHunger);
        foreach (string c in WaitUntil(() => !skills.isShowNegHunger, 31)) yield return c;
        int mark = output.GetStringBuilder().Length;
        yield return "screen";
        Assert.Contains("MsgText: 饥饿爆发,损失人口:", output.ToString().Substring(mark));
        Assert.True(game.GetFoodExponent() >= 0.4f);
    }

    // ---- the script runner and what the scripts share ----

    void Play(IEnumerable<string> script)
    {
        global::Play.NewPrefs();
        UnityEngine.Random.InitState(9);
        output = new StringWriter();
        Player.Run("Load", new Steps(script), output);
    }

    /// <summary>
    /// A new game from the menu with the tutorials skipped in the settings (their pages pause the
    /// game). The first-faith page still shows; its CloseBtn ends the story, then the love sign.
    /// </summary>
    static IEnumerable<string> NewGame()
    {
        return new[]
        {
            "wait 6", "click GameSettingBtn", "wait 1", "click CloseTutorialBtn", "click CloseBtn", "wait 1",
            "click NewGameBtn", "wait 1", "click EnterBtn", "wait 6", "click UINewbie", "wait 4",
            "click CloseBtn", "wait 3", "click OKBtn", "wait 1"
        };
    }

    /// <summary>
    /// Game time passes; an achievement popup (it pauses the game) or a new sign is closed.
    /// </summary>
    static IEnumerable<string> Wait(float seconds)
    {
        float end = UserData.gameInfo.GetCurGameTime() + seconds;
        return WaitUntil(() => UserData.gameInfo.GetCurGameTime() >= end, seconds);
    }

    static IEnumerable<string> WaitUntil(Func<bool> done, float seconds)
    {
        float end = UserData.gameInfo.GetCurGameTime() + seconds;
        for (int i = 0; i < 600 && !done(); i++)
        {
            Assert.True(UserData.gameInfo.GetCurGameTime() < end, "not in time");
            yield return "wait 0.5";
            if (GameObject.Find("AchiTip") != null)
                yield return "click AchiTip/CloseBtn";
            if (GameObject.Find("UINewSign") != null)
                yield return "click OKBtn";
        }
        Assert.True(done(), "the game stood still");
    }

    static IEnumerable<string> Until(int era, int day)
    {
        while (UserData.gameInfo.gameTimes < era || UserData.gameInfo.gameTimes == era && UserData.gameInfo.gameDays < day)
        {
            foreach (string c in Wait(1)) yield return c;
        }
        // The new sign flies to its slot before the panel takes strokes again.
        foreach (string c in Wait(3)) yield return c;
    }

    static Transform Ring(int slots)
    {
        return GameObject.Find("Builds" + slots).transform;
    }

    static List<Build> Plots()
    {
        return new List<Build>(GameObject.Find("Builds").GetComponentsInChildren<Build>());
    }

    // The stand-in Highlighter keeps its constant highlight in a private field.
    static bool Lit(Build build)
    {
        Highlighter h = build.GetComponent<Highlighter>();
        return (bool)typeof(Highlighter).GetField("constantly", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(h);
    }

    static void AssertGauge(string button, float fill, Color color)
    {
        Image value = GameObject.Find(button).GetComponent<UIBalance>().value;
        Assert.Equal(fill, value.fillAmount, 3);
        Assert.Equal(color, value.color);
    }
}
