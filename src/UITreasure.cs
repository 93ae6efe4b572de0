/*
 * Shows a choice of treasure rewards. OpenById hides the main UI, pauses the game and renders the
 * canvas through the model camera, then fills reward slots that are cached by slot id as
 * TreasureInfo. Slot 1 gives population and slot 4 gives faith; slots 2 and 3 give buildings
 * picked by faith level; slots 5 and 6 clear negative skills that currently have a positive count.
 * Choosing ButtonN applies slot N, uses up one faith treasure, removes it through TreasureManager
 * and closes. Close undoes the canvas, main UI and pause changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// UseTreasure reads type to decide how to apply the reward: 1 population, 2 faith, 3 buildings of
/// buildType, 4 clearing the skill named skillName.
/// </summary>
public class TreasureInfo
{
    //编号
    public int id;

    //宝物类型
    public int type;

    //宝物数量
    public int num;

    //类型为3时建筑类型
    public int buildType;

    //类型为4时负面名称
    public string skillName;
}

public class UITreasure : MonoBehaviour
{
    public Button[] btns;
    public Text[] texts;

    public UIMain uiMain;

    public Camera modelCamera;

    /// <summary>
    /// These are the negative-skill keys that CreateTreasureRedNeg checks, and SetText has a label
    /// for each of them.
    /// </summary>
    string[] skillNames = { "love", "rain", "ray", "light", "sound", "wind", "gold" };

    /// <summary>
    /// Maps slot id to reward; ids 1 to 6 match Button1 to Button6.
    /// </summary>
    Dictionary<int, TreasureInfo> treasureDic = new Dictionary<int, TreasureInfo>();

    static Dictionary<string, int> dy;
    static Dictionary<string, int> dz;

    void Start()
    {
        UITool.AddBtnsLisener(btns, OnBtnClick);
    }

    public void OpenById(int id)
    {
        uiMain.SetBodysActive(false);

        this.gameObject.SetActive(true);

        GameManager.Instance.PauseGame();

        UICanvas.Instance.SetCanvasRenderMode(2, modelCamera);

        CreateTreasurePop();
        CreateTreasureFaith();
        CreateTreasureRedNeg();
        CreateTreasureBuild();
    }

    //获取数据或新建再获取
    TreasureInfo GetInfo(int id)
    {
        // An entry is created on first use and reused afterwards, so its fields keep earlier
        // values until the Create methods overwrite them.
        if (!treasureDic.ContainsKey(id))
        {
            treasureDic.Add(id, new TreasureInfo());

            treasureDic[id].id = id;
        }

        return treasureDic[id];
    }

    //设置人口奖励
    void CreateTreasurePop()
    {
        TreasureInfo info = GetInfo(1);

        // Two people per total day: 7 days gives 14.
        int num = UserData.gameInfo.GetTotalDay() * 2;

        info.type = 1;
        info.num = num;

        texts[0].text = "人口\n+" + num;
    }

    //设置信仰奖励
    void CreateTreasureFaith()
    {
        TreasureInfo info = GetInfo(4);

        // Five per play count plus ten, capped at 30. A gameTimes of 2 gives 20; 5 gives 35, which
        // is capped to 30.
        int num = UserData.gameInfo.gameTimes * 5 + 10;

        if (num > 30)
        {
            num = 30;
        }

        info.type = 2;
        info.num = num;

        texts[3].text = "信仰\n+" + num;
    }

    //设置建筑奖励
    void CreateTreasureBuild()
    {
        int faithCode = UserData.signInfo.GetCurFaithCode();

        // Below 2 both building slots are hidden. Exactly 2 shows only slot 2, with building type
        // 2. Above 2, two different types are drawn from 2 to faithCode.
        if (faithCode < 2)
        {
            btns[1].gameObject.SetActive(false);
            btns[2].gameObject.SetActive(false);
        }
        else if (faithCode == 2)
        {
            btns[1].gameObject.SetActive(true);

            TreasureInfo info = GetInfo(2);

            info.type = 3;
            info.num = SysData.gameConfig.baseAddBuildNumByTreasure;
            info.buildType = 2;

            SetTextByBuildInfo(info.buildType, texts[1]);
            
            btns[2].gameObject.SetActive(false);
        }
        else
        {
            List<int> indexs = new List<int>();

            // With faithCode 4 the candidates are 2, 3 and 4. Since faithCode is at least 3 here,
            // there are always two or more to draw from.
            for (int i = 2; i < faithCode + 1; i++)
            {
                indexs.Add(i);
            }

            for (int i = 0; i < 2; i++)
            {
                // Random.Range with int arguments excludes the maximum, so the index is always
                // valid. Removing the pick keeps slots 2 and 3 from getting the same type.
                int index = indexs[Random.Range(0, indexs.Count)];
                indexs.Remove(index);

                btns[i + 1].gameObject.SetActive(true);

                TreasureInfo info = GetInfo(i + 2);

                info.type = 3;
                info.num = SysData.gameConfig.baseAddBuildNumByTreasure;
                info.buildType = index;

                SetTextByBuildInfo(info.buildType, texts[i + 1]);
            }
        }
    }

    void SetTextByBuildInfo(int buildType, Text text)
    {
        // The building name depends on both the current gameTimes and the type. The shown count is
        // the same config value that UseTreasure adds.
        SysBuildConfig buildConfig = SysData.GetBuildConfigByGameTimesAndType(UserData.gameInfo.gameTimes, buildType);

        text.text = buildConfig.name + string.Format("\n+{0}", SysData.gameConfig.baseAddBuildNumByTreasure);
    }

    //设置负面奖励
    void CreateTreasureRedNeg()
    {
        List<string> negtives = new List<string>();

        Debug.Log(skillNames.Length);

        // Keeps only the skills whose negative count is above zero; if none qualify, both negative
        // slots are hidden.
        for (int i = 0; i < skillNames.Length; i++)
        {
            int num = UserData.skillMap.GetSkillNegativeNum(skillNames[i]);

            if (num > 0)
            {
                negtives.Add(skillNames[i]);
            }
        }

        if (negtives.Count == 0)
        {
            btns[4].gameObject.SetActive(false);
            btns[5].gameObject.SetActive(false);
        }
        else if (negtives.Count == 1)
        {
            btns[4].gameObject.SetActive(true);

            TreasureInfo info = GetInfo(5);

            // With one candidate this always picks it.
            string skillName = negtives[Random.Range(0, negtives.Count)];

            info.type = 4;
            info.skillName = skillName;

            SetText(skillName, info, texts[4]);

            btns[5].gameObject.SetActive(false);
        }
        else
        {
            btns[4].gameObject.SetActive(true);

            TreasureInfo info = GetInfo(5);

            string skillName = negtives[Random.Range(0, negtives.Count)];

            info.type = 4;
            info.skillName = skillName;

            SetText(skillName, info, texts[4]);

            // The first pick is removed so slot 6 always clears a different skill than slot 5.
            negtives.Remove(skillName);

            btns[5].gameObject.SetActive(true);

            TreasureInfo info2 = GetInfo(6);

            string skillName2 = negtives[Random.Range(0, negtives.Count)];

            info2.type = 4;
            info2.skillName = skillName2;

            SetText(skillName2, info2, texts[5]);
        }
    }

    void SetText(string skillName, TreasureInfo info, Text text)
    {
        // Every negative slot carries the amount 99, which UseTreasure passes to
        // RedNegByNameAndNum.
        info.num = 99; //默认

        switch (skillName)
        {
            case "love":
                text.text = "欲望\n清零";
                break;
            case "rain":
                text.text = "洪涝\n清零";
                break;
            case "ray":
                text.text = "暴力\n清零";
                break;
            case "light":
                text.text = "疾病\n清零";
                break;
            case "sound":
                text.text = "罢工\n清零";
                break;
            case "wind":
                text.text = "风暴\n清零";
                break;
            case "gold":
                text.text = "贪婪\n清零";
                break;
        }
    }

    //使用宝物
    void UseTreasure(int id)
    {
        // An id with no cached entry does nothing, so the window stays open.
        if (treasureDic.ContainsKey(id))
        {
            TreasureInfo info = treasureDic[id];

            switch (info.type)
            {
                case 1: //人口奖励

                    UserData.gameInfo.UpdatePopulationNum(info.num);

                    break;
                case 2: //信仰奖励

                    UserData.gameInfo.UpdateFaithNum(info.num);

                    break;
                case 3: //建筑奖励

                    // Buildings are added one at a time, and each one's config is resolved from
                    // the current gameTimes and the slot's buildType.
                    for (int j = 0; j < SysData.gameConfig.baseAddBuildNumByTreasure; j++)
                    {
                        UserData.buildMap.AddBuild(SysData.GetBuildConfigByGameTimesAndType(UserData.gameInfo.gameTimes, info.buildType));
                    }

                    break;
                case 4: //负面

                    UserData.skillMap.RedNegByNameAndNum(info.skillName, info.num);

                    break;
            }

            // Every reward type, once applied, uses one faith treasure and removes it before the
            // window closes.
            UserData.signInfo.UseFaithTreasure();

            TreasureManager.Instance.Remove();

            Close();
        }
    }

    void Close()
    {
        // Reverses the canvas, main UI and pause changes made in OpenById.
        UICanvas.Instance.SetCanvasRenderMode(1);
        uiMain.SetBodysActive(true);
        GameManager.Instance.PlayGame();

        this.gameObject.SetActive(false);
    }

    void OnBtnClick(GameObject go)
    {
        AudioManager.Instance.PlaySE("游戏内通用点击");

        switch (go.name)
        {
            // Button1 to Button6 map directly to the slot ids used by the Create methods.
            case "Button1":
                UseTreasure(1);
                break;
            case "Button2":
                UseTreasure(2);
                break;
            case "Button3":
                UseTreasure(3);
                break;
            case "Button4":
                UseTreasure(4);
                break;
            case "Button5":
                UseTreasure(5);
                break;
            case "Button6":
                UseTreasure(6);
                break;
            case "CancelBtn":
                Close();
                break;
        }
    }
}
