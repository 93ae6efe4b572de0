/*
 * Draws one row of the achievement list from a system config and the user's progress record given
 * to SetData, which then calls Fresh. The row shows a sprite icon, or a spinning building model
 * when the done condition has a "build" entry. The target count is the "num" of the first key
 * found among "build", "skill" and "faith". FreshDoneProgress turns the user's totalDoneNum into a
 * fill fraction of that target. It stays public so the list can call it again later, but it needs
 * SetData to have stored both records first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementCell : MonoBehaviour
{

    public GameObject lockGo;
    public Text unlockConditionText;
    public GameObject unlockGo;
    public GameObject doneImgGo;
    public Image icon;
    public Image foreProgress;
    public Text nameText;
    public Text doneConditionText;
    public Text rewardsText;
    private SysAchievementConfig sysAchievementConfig;
    private AchievementInfo achievementInfo;
    // 默认解锁
    private bool isUnlock = true;
    /// <summary>
    /// Stays 0 when the done condition has none of the three keys; FreshDoneProgress then leaves
    /// the bar untouched.
    /// </summary>
    private int sysTotalNum;
    private GameObject modelGo;
    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="config"></param>
    /// <param name="info"></param>
    public void SetData(SysAchievementConfig config, AchievementInfo info)
    {
        // On a null argument nothing is stored and Fresh is not called, so the row keeps its
        // prefab state.
        if (config == null)
        {
            Debug.LogError("未获取到系统成就配置");
            return;
        }
        if (info == null)
        {
            Debug.LogError("未获取到用户成就信息");
            return;
        }
        sysAchievementConfig = config;
        achievementInfo = info;
        Fresh();
    }
    /// <summary>
    /// 完成没有
    /// </summary>
    /// <returns></returns>
    public bool IsDone()
    {
        // Before SetData succeeds the row counts as not done, so the hide-done filter keeps it
        // visible.
        if (achievementInfo == null)
        {
            return false;
        }
        return achievementInfo.isDone;
    }
    private void Fresh()
    {
        if (isUnlock)
        {
            lockGo.SetActive(false);
            unlockGo.SetActive(true);
            doneImgGo.SetActive(achievementInfo.isDone);
            FreshText();
            FreshIconOrModel();
        }
        else
        {
            lockGo.SetActive(true);
            unlockGo.SetActive(false);
        }
    }
    void Update()
    {
        // 模型旋转
        if (modelGo)
        {
            // Turns one degree about local Y every frame, so the speed follows the frame rate:
            // about 60 degrees a second at 60 fps.
            modelGo.transform.Rotate(new Vector3(0, 1, 0));
        }
    }
    private void FreshIconOrModel()
    {
        // 完成条件有build字段,有就是模型
        if (sysAchievementConfig.doneCondition.ContainsKey("build"))
        {
            icon.enabled = false;
            // The build id picks a build config, and its prefabName picks the model to copy.
            int id = sysAchievementConfig.doneCondition["build"]["id"];
            SysBuildConfig config = SysData.GetBuildConfigById(id);
            GameObject model = PrefabManager.Instance.GetModel(config.prefabName);
            modelGo = Instantiate(model);
            modelGo.transform.SetParent(icon.transform);
            // The prefab's own position and scale are reused as the offset and scale under the
            // icon.
            modelGo.transform.localPosition = model.transform.position;
            modelGo.transform.localScale = model.transform.localScale;
        }
        else
        {
            icon.enabled = true;
            icon.sprite = SpriteManager.Instance.GetSprite(sysAchievementConfig.picName);
            icon.SetNativeSize();
            // 宽度一致，缩放图标为两倍
            icon.transform.localScale = Vector3.one * 2;
        }
    }
    private void FreshText()
    {
        SetSysTotalNum();
        nameText.text = sysAchievementConfig.levelName + "：" + sysAchievementConfig.typeName;
        doneConditionText.text = sysAchievementConfig.doneDescribe;
        rewardsText.text = sysAchievementConfig.rewardsDescribe;
    }
    private void SetSysTotalNum()
    {
        // When several keys are present, the order build, skill, faith decides which num is used.
        if (sysAchievementConfig.doneCondition.ContainsKey("build"))
        {
            sysTotalNum = sysAchievementConfig.doneCondition["build"]["num"];
        }
        else if (sysAchievementConfig.doneCondition.ContainsKey("skill"))
        {
            sysTotalNum = sysAchievementConfig.doneCondition["skill"]["num"];
        }
        else if (sysAchievementConfig.doneCondition.ContainsKey("faith"))
        {
            sysTotalNum = sysAchievementConfig.doneCondition["faith"]["num"];
        }
        FreshDoneProgress();
    }
    /// <summary>
    /// 刷新完成进度
    /// 需要刷新的有： 完成,总数
    /// </summary>
    public void FreshDoneProgress()
    {
        doneImgGo.SetActive(achievementInfo.isDone);
        // A target of zero or less would divide by zero, so the fill keeps its last value.
        if (sysTotalNum <= 0)
        {
            return;
        }
        // The float cast avoids integer division: 3 of 10 gives 0.3, not 0. Image clamps
        // fillAmount to 0..1, so progress past the target shows a full bar.
        foreProgress.fillAmount = achievementInfo.totalDoneNum / (float)sysTotalNum;
    }
}
