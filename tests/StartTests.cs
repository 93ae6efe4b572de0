using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Starts the game the way the program does, on the prefs file the test chose (Play.NewPrefs).
/// </summary>
public static class Boot
{
    /// <summary>
    /// A fresh start of the program: nothing live, PlayerPrefs read again from the file, and a
    /// GameManager whose Awake loads the tables, the language and the saved game.
    /// </summary>
    public static GameManager Start()
    {
        Views.Register();
        Engine.Reset();
        return GameManager.Instance;
    }

    /// <summary>
    /// A fresh start behind the licence gate: scene Load, then frames until the menu shows.
    /// </summary>
    public static void ToMenu()
    {
        Views.Register();
        Engine.Reset();
        SceneManager.LoadScene("Load");
        for (int i = 0; i < 150; i++)
        {
            Engine.Frame(Player.Step);
        }
    }
}

public class StartTests
{
    [Fact]
    public void StartLoadsEveryShippedTableAndTheSavedLanguage()
    {
        Play.NewPrefs();
        Boot.Start();

        // Every table of SysConfig.json is read, the ones after the first section too.
        JsonData raw = JsonMapper.ToObject(Resources.Load<TextAsset>("Data/SysConfig").text);
        Assert.Equal(raw["musicConfig"].Count, SysData.bgmConfigDic.Count);
        Assert.Equal((int)raw["gameConfig"]["baseFaithNum"], SysData.gameConfig.baseFaithNum);
        Assert.Equal((int)raw["gameConfig"]["baseSignConsume"]["gold"], SysData.gameConfig.baseSignConsume["gold"]);
        Assert.Equal((string)raw["allEraList"]["5"]["name"], SysData.GetEraConfigById(5).name);
        Assert.Null(SysData.GetEraConfigById(6));
        Assert.Equal(raw["allSysBuildList"].Count, SysData.GetBuildConfigDic().Count);
        Assert.Equal(raw["allSysHistoryList"].Count, SysData.GetHistoryMap().Count);
        Assert.Equal(raw["allSysAchievementList"].Count, SysData.GetAchievementMap().Count);
        Assert.NotNull(SysData.GetFireConfigById(100 + SysData.gameConfig.baseGameTimes).prefabName);
        SysBuildConfig food = SysData.GetBuildConfigByGameTimesAndType(1, (int)BuildType.Food);
        Assert.Equal((int)BuildType.Food, food.type);
        Assert.Equal(1, food.gameTimes);

        // An unset language is the default, Chinese; a listening Text fills in and follows a change.
        Assert.Equal(Language.Chinese, Localization.GetLanguageEnum());
        Assert.Equal("第{0}天", Localization.text.days);
        GameObject go = new GameObject("Label");
        Text label = go.AddComponent<Text>();
        go.AddComponent<LocalizationListener>().key = TextType.times;
        Engine.Frame(Player.Step);
        Assert.Equal("时代", label.text);
        Localization.SetLanguage(Language.English);
        Assert.Equal("Era", label.text);

        // The choice is kept: the next start of the program speaks English.
        PlayerPrefs.Save();
        Boot.Start();
        Assert.Equal(Language.English, Localization.GetLanguageEnum());
        Assert.Equal("Day {0}", Localization.text.days);
        Assert.Equal("Rain", Localization.text.signInfo["rain"]["signName"]);
    }

    [Fact]
    public void NewGameIsSavedAndReadBackByAFreshStart()
    {
        Play.NewPrefs();
        Boot.Start();
        UserData.NewGameData();
        GameInfo played = UserData.gameInfo;
        int gameId = played.gameId;
        Assert.Equal(gameId, UserData.statisticalInfo.curGameId);
        Assert.True(played.isGaming);

        // Play on a little, then save and quit.
        played.gameDays = 4;
        played.faithNum = 42;
        played.unbeliefFaithNum = 5;
        played.SetCurGameTime(100f);
        UserData.signInfo.curSignId = 3;
        UserData.SaveGameData();
        PlayerPrefs.Save();

        Boot.ToMenu();
        GameInfo loaded = UserData.gameInfo;
        Assert.NotSame(played, loaded);
        Assert.Equal(gameId, UserData.statisticalInfo.curGameId);
        Assert.Equal(gameId, loaded.gameId);
        Assert.Equal(4, loaded.gameDays);
        Assert.Equal(100f, loaded.GetCurGameTime());
        // Faith still on its way to the bar is added on resume.
        Assert.Equal(47, loaded.faithNum);
        Assert.Equal(0, loaded.unbeliefFaithNum);
        Assert.Equal(3, UserData.signInfo.curSignId);

        // The menu offers to continue the saved game and shows where it stands.
        UIMenu menu = UICanvas.Instance.GetUIComponent<UIMenu>();
        Assert.True(menu.goOnBtn.interactable);
        Assert.Equal("第4天", menu.daysText.text);

        // The game counter is kept too: the next new game gets the next id.
        UserData.NewGameData();
        Assert.Equal(gameId + 1, UserData.gameInfo.gameId);
    }
}
