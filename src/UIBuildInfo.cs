/*
 * Runs an info panel with three views, skill, building and free text, each shown by activating one
 * of the skill, build and other groups. FreshInfo stores the building type in curBuildType and
 * makes the matching UIBalance on UIMain's build buttons recompute. That gauge writes its sprite,
 * fill and effect text back into this panel. FreshInfo then fills name and description from the
 * build config for the current game round and fades the texts in. Any button hides the panel,
 * clears the main screen's selection and calls SwithHightlight(-1).
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class UIBuildInfo : MonoBehaviour
{
    public Button[] btns;
    public GameObject skill;
    public Text skillName;
    public Text skillDescribeText;
    public GameObject build;
    public Text nameText;
    public Text describeText;
    public GameObject other;
    public Text otherTitle;
    public Text otherDescribeText;
    public Text effectText;
    public Image buildBg;
    public Image buildFore;
    public HorizontalLayoutGroup horizontal;
    private bool isChangedSpcing = false;
    /// <summary>
    /// Compared by UIBalance with its own type to decide whether to draw into this panel.
    /// </summary>
    [HideInInspector]
    public int curBuildType;
    private float duration = 0.5f;
    void Awake()
    {
        UITool.AddBtnsLisener(btns, OnBtnClick);
    }
    /// <summary>
    /// 显示技能信息
    /// </summary>
    public UIBuildInfo FreshSkill(string name)
    {
        gameObject.SetActive(true);
        build.SetActive(false);
        skill.SetActive(true);
        other.SetActive(false);
        // 特殊的threat技能名后加上游戏次数
        if (name == SkillName.threat.ToString())
        {
            // The threat text is kept per game round, so gameTimes 2 looks up "threat2".
            name += UserData.gameInfo.gameTimes;
        }
        // An unknown key shows placeholder text instead of throwing.
        if (Localization.text.skillInfo.ContainsKey(name))
        {
            Dictionary<string, string> info = Localization.text.skillInfo[name];
            skillName.text = info["name"];
            skillDescribeText.text = info["descript"];
        }
        else
        {
            skillName.text = "404";
            skillDescribeText.text = "出错啦,出错啦,出错啦";
        }
        return this;
    }
    /// <summary>
    /// 显示建筑信息
    /// </summary>
    public UIBuildInfo FreshInfo(BuildType type)
    {
        gameObject.SetActive(true);
        build.SetActive(true);
        skill.SetActive(false);
        other.SetActive(false);
        // 修改效果显示
        FreshEffect(type);
        // 获取配置
        SysBuildConfig sysBuildConfig = SysData.GetBuildConfigByGameTimesAndType(UserData.gameInfo.gameTimes, (int)type);
        // 有可能为空,那就不要刷新了
        if (sysBuildConfig == null) return this;
        // 修改名字
        int highBuildSysId = UserData.endingInfo.GetHighBuildSysIdByType(type);
        // A value of zero or less means there is no higher building, so only the base name shows;
        // otherwise it reads "base + higher".
        if (highBuildSysId <= 0)
        {
            nameText.text = sysBuildConfig.name;
        }
        else
        {
            SysBuildConfig highConfig = SysData.GetBuildConfigById(highBuildSysId);
            nameText.text = sysBuildConfig.name + " + " + highConfig.name;
        }
        // 修改描述
        describeText.text = sysBuildConfig.describe;

        // 设置透明度
        nameText.color = nameText.color.SetColorA(0);
        // The alpha is set to zero first, so each call replays the fade from transparent to opaque
        // over duration even when the texts were already visible.
        describeText.color = describeText.color.SetColorA(0);
        effectText.color = effectText.color.SetColorA(0);
        // 淡入
        nameText.DOFade(1, duration);
        describeText.DOFade(1, duration);
        effectText.DOFade(1, duration);
        return this;
    }
    /// <summary>
    /// 刷新建筑效果
    /// </summary>
    private void FreshEffect(BuildType type)
    {
        // 设置当前建筑类型
        curBuildType = (int)type;
        // Build buttons are named after the type, so Food looks for "FoodBtn". The panel's parent
        // must carry UIMain.
        string name = type.ToString() + "Btn";
        UIMain uiMain = transform.parent.GetComponent<UIMain>();
        bool isFinded = false;
        foreach (Button buildBtn in uiMain.buildBtns)
        {
            if (buildBtn.name == name)
            {
                // This runs Calc on the gauge, which reads curBuildType set above and fills
                // buildBg, buildFore and effectText here.
                buildBtn.GetComponent<UIBalance>().CalcByType();
                isFinded = true;
                break;
            }
        }
        // 如果不是建筑类型就隐藏
        horizontal.gameObject.SetActive(isFinded);
        // 修改上下间距
        if (!isChangedSpcing)
        {
            // The spacing is changed only on the first call.
            isChangedSpcing = true;
            horizontal.spacing = 1;
        }

    }

    /// <summary>
    /// 获取建筑的效果显示
    /// </summary>
    /// <returns></returns>
    public string GetEffectNum(BuildType type)
    {
        string title = string.Empty;
        string symbol = string.Empty;
        int num = 0;
        switch (type)
        {
            case BuildType.Living:
                title = "可居住人口";
                num = UserData.gameInfo.maxPopulationNum;
                break;
            case BuildType.Food:
                title = "食物";
                num = UserData.gameInfo.GetFoodNum();
                break;
            case BuildType.Safe:
                title = "国防力";
                num = UserData.gameInfo.safe;
                break;
            case BuildType.Medical:
                title = "医学";
                num = UserData.gameInfo.health;
                break;
            case BuildType.Culture:
                title = "教育";
                num = UserData.gameInfo.culture;
                break;
            case BuildType.Greening:
                title = "绿化";
                num = UserData.gameInfo.greening;
                break;
            case BuildType.Economic:
                title = "经济";
                num = UserData.gameInfo.GetEconomic();
                break;
            default:
                break;
        }
        // Zero counts as positive, and the sign is written before the absolute value, so economic
        // -30 gives " 经济-30 ". A type with no case gives an empty title and " +0 ".
        if (num >= 0)
            symbol = "+";
        else
            symbol = "-";
        return " " + title + symbol + Mathf.Abs(num).ToString() + " ";
    }
    /// <summary>
    /// 显示其他组件
    /// </summary>
    public void ShowOther(string title, string describe)
    {
        // Shows the free-text view; unlike the other two views it does not return the panel for
        // chaining.
        gameObject.SetActive(true);
        build.SetActive(false);
        skill.SetActive(false);
        other.SetActive(true);
        otherTitle.text = title;
        otherDescribeText.text = describe;
    }
    private void OnBtnClick(GameObject go)
    {
        AudioManager.Instance.PlaySE("游戏内通用点击");
        // 隐藏
        this.gameObject.SetActive(false);
        // Every button does the same thing, so no name dispatch is needed here.
        UICanvas.Instance.GetUIComponent<UIMain>().HideSelectImg();
        FactoryManager.Instance.SwithHightlight(-1);
    }
}
