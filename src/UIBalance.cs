/*
 * Drives one balance gauge for a building type. Each instance listens for the change events tied
 * to its type, reads an exponent from UserData.gameInfo, clamps it to 0..1 and tweens the gauge's
 * color and fill toward it. Some of the calculations also switch game effects at thresholds:
 * hunger and disease below 0.4, an infestation toggle above 0.75 once the light faith is unlocked,
 * and a beast toggle above 0.75 pollution. Food and pollution values also go to the ending check.
 * When the shared UIBuildInfo panel shows the same type, Calc copies the sprite, color, fill and a
 * banded description into it. CalcByType and Fresh both recompute on demand.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
// 食物/粮食平衡度,以及社会平衡度
public class UIBalance : MonoBehaviour
{

    /// <summary>
    /// Read on every Calc, so it must be assigned for every gauge.
    /// </summary>
    public UIBuildInfo uiBuildInfo;
    public Image value;
    /// <summary>
    /// Chooses the listeners and calculation; a type with no case here, such as Living, registers
    /// nothing and its gauge is never set.
    /// </summary>
    public BuildType type;
    /// <summary>
    /// Length in seconds of every color and fill tween started here and on the info panel.
    /// </summary>
    private float duration = 0.5f;
    void Start()
    {
        SetListener();
    }
    private void SetListener()
    {
        switch (type)
        {
            case BuildType.Food:
                NotiCenter.AddEventListener(NCEvent.FoodChangeEvent, OnFoodChangeEvent, EventLv.Lv10);
                NotiCenter.AddEventListener(NCEvent.PopChangeEvent, OnPopChangeEvent, EventLv.Lv10);
                // Computed once at registration so the gauge is right before the first event
                // arrives.
                CalcFoodAndPop();
                break;
            case BuildType.Safe:
                NotiCenter.AddEventListener(NCEvent.SafeChangeEvent, OnSafeChangeEvent, EventLv.Lv10);
                NotiCenter.AddEventListener(NCEvent.DangerousChangeEvent, OnDangerousChangeEvent, EventLv.Lv10);
                CalcSafeAndDangerous();
                break;
            case BuildType.Medical:
                NotiCenter.AddEventListener(NCEvent.HealthChangeEvent, OnHealthChangeEvent, EventLv.Lv10);
                NotiCenter.AddEventListener(NCEvent.PopChangeEvent, OnPopChangeEvent, EventLv.Lv10);
                CalcHealthAndPop();
                break;
            case BuildType.Culture:
                NotiCenter.AddEventListener(NCEvent.CultureChangeEvent, OnCultureChangeEvent, EventLv.Lv10);
                NotiCenter.AddEventListener(NCEvent.PopChangeEvent, OnPopChangeEvent, EventLv.Lv10);
                CalcCultureAndPop();
                break;
            case BuildType.Greening:
                NotiCenter.AddEventListener(NCEvent.GreeningChangeEvent, OnGreeningChangeEvent, EventLv.Lv10);
                NotiCenter.AddEventListener(NCEvent.PollutionChangeEvent, OnPollutionChangeEvent, EventLv.Lv10);
                CalcGreeningAndPollution();
                break;
            case BuildType.Economic:
                NotiCenter.AddEventListener(NCEvent.EconomicChangeEvent, OnEconomicChangeEvent, EventLv.Lv10);
                NotiCenter.AddEventListener(NCEvent.CostChangeEvent, OnCostChangeEvent, EventLv.Lv10);
                CalcEconomicAndCost();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// The same handler is registered for Food, Medical and Culture, so the type decides which
    /// calculation runs.
    /// </summary>
    private void OnPopChangeEvent(JsonData data)
    {
        if (type == BuildType.Food)
        {
            CalcFoodAndPop();
        }
        else if (type == BuildType.Medical)
        {
            CalcHealthAndPop();
        }
        else if (type == BuildType.Culture)
        {
            CalcCultureAndPop();
        }
    }
    private void OnFoodChangeEvent(JsonData data)
    {
        CalcFoodAndPop();
    }
    /// <summary>
    /// The unclamped exponent goes to the hunger, infestation and locust checks; Calc clamps only
    /// its own copy.
    /// </summary>
    private void CalcFoodAndPop()
    {
        float foodExponent = UserData.gameInfo.GetFoodExponent(true);
        Calc(foodExponent);
        // 小于0.4算饥饿
        if (foodExponent < 0.4f)
        {
            // Runs on every recompute, not only when crossing: 0.35 calls OnHunger and exactly 0.4
            // calls OnUnHunger.
            UserData.skillMap.OnHunger();
        }
        else
        {
            UserData.skillMap.OnUnHunger();
        }
        // 信仰光有关
        if (UserData.signInfo.IsUnLockFaithByName("light"))
        {
            // Without the light faith neither infestation call is made; with it, exactly 0.75
            // counts as below and closes the skill.
            if (foodExponent > 0.75f)
            {
                // 触发技能
                UserData.skillMap.OnOpenUpdateInfestationTog();
            }
            else
            {
                // 关闭技能
                UserData.skillMap.OnCloseUpdateInfestationTog();
            }
        }
        // 尝试触发蝗灾
        UserData.endingInfo.TriggerLocust(foodExponent, -1);
    }
    private void OnSafeChangeEvent(JsonData data)
    {
        CalcSafeAndDangerous();
    }
    private void OnDangerousChangeEvent(JsonData data)
    {
        CalcSafeAndDangerous();
    }
    private void CalcSafeAndDangerous()
    {
        Calc(UserData.gameInfo.GetSafeExponent(true));
    }
    private void OnHealthChangeEvent(JsonData data)
    {
        CalcHealthAndPop();
    }
    private void CalcHealthAndPop()
    {
        float healthExponent = UserData.gameInfo.GetMedicalExponent(true);
        Calc(healthExponent);
        // 保持健康状态
        if (healthExponent < 0.4f)
        {
            // Same rule as hunger: values under 0.4 call OnDisease and anything else calls
            // OnUnDisease, on every recompute.
            UserData.skillMap.OnDisease();
        }
        else
        {
            UserData.skillMap.OnUnDisease();
        }
    }
    private void OnCultureChangeEvent(JsonData data)
    {
        CalcCultureAndPop();
    }
    private void CalcCultureAndPop()
    {
        Calc(UserData.gameInfo.GetCultureExponent(true));
    }
    private void OnGreeningChangeEvent(JsonData data)
    {
        CalcGreeningAndPollution();
    }
    private void OnPollutionChangeEvent(JsonData data)
    {
        CalcGreeningAndPollution();
    }
    /// <summary>
    /// The greening gauge shows the pollution exponent. That value also feeds the beast toggle and
    /// the ending check, whose food argument is -1.
    /// </summary>
    private void CalcGreeningAndPollution()
    {
        float pollutionExponent = UserData.gameInfo.GetPollutionExponent(true);
        // Exactly 0.75 counts as not above, so the beast toggle is switched off.
        if (pollutionExponent > 0.75)
        {
            UserData.skillMap.SetIsUpdateBeastTog(true);
        }
        else
        {
            UserData.skillMap.SetIsUpdateBeastTog(false);
        }
        Calc(pollutionExponent);
        // 尝试触发灭世
        UserData.endingInfo.TriggerLocust(-1, pollutionExponent);
    }
    private void OnEconomicChangeEvent(JsonData data)
    {
        CalcEconomicAndCost();
    }
    private void OnCostChangeEvent(JsonData data)
    {
        CalcEconomicAndCost();
    }
    private void CalcEconomicAndCost()
    {
        Calc(UserData.gameInfo.GetEconomicExponent(true));
    }

    public void CalcByType()
    {
        switch (type)
        {
            case BuildType.Food:
                CalcFoodAndPop();
                break;
            case BuildType.Safe:
                CalcSafeAndDangerous();
                break;
            case BuildType.Medical:
                CalcHealthAndPop();
                break;
            case BuildType.Culture:
                CalcCultureAndPop();
                break;
            case BuildType.Greening:
                CalcGreeningAndPollution();
                break;
            case BuildType.Economic:
                CalcEconomicAndCost();
                break;
            default:
                break;
        }
    }
    private void Calc(float calcValue)
    {
        // For example, 1.3 becomes 1 and -0.2 becomes 0, which keeps fill and color bands inside
        // their ranges.
        if (calcValue > 1)
        {
            calcValue = 1;
        }
        else if (calcValue < 0)
        {
            calcValue = 0;
        }
        Color c = GetColor(calcValue);
        // Color and fill tween together over duration instead of jumping to the new value.
        value.DOColor(c, duration);
        value.DOFillAmount(calcValue, duration);
        FreshUIBuildInfoImage(c, calcValue);
    }
    /// <summary>
    /// 当uiBuildInfo的类型符合就修改背景颜色
    /// </summary>
    /// <param name="color"></param>
    /// <param name="calcValue"></param>
    private void FreshUIBuildInfoImage(Color color, float calcValue)
    {
        // curBuildType is set by UIBuildInfo.FreshEffect just before it asks this gauge to
        // recompute; other gauges leave the panel alone.
        if (uiBuildInfo.curBuildType != (int)type)
        {
            return;
        }
        // 设置背景图片
        uiBuildInfo.buildBg.sprite = this.value.sprite;
        uiBuildInfo.buildFore.sprite = this.value.sprite;
        // 设置原始宽度
        uiBuildInfo.buildBg.SetNativeSize();
        uiBuildInfo.buildFore.SetNativeSize();
        // 修改颜色
        uiBuildInfo.buildFore.DOColor(color, duration);
        uiBuildInfo.buildFore.DOFillAmount(calcValue, duration);
        // 显示建筑效果
        uiBuildInfo.effectText.text = uiBuildInfo.GetEffectNum(type) + GetBalanceDescript(calcValue);
    }
    /// <summary>
    /// 获取平衡度描述
    /// </summary>
    /// <returns></returns>
    private string GetBalanceDescript(float calcValue)
    {
        // 获取是否,小于0.2和大于0.8为红色
        // 0.2~0.4,0.6~0.8为橙色
        // 0.4~0.6为绿色
        int index = 0;
        // Picks an index into the localized list: below 0.2 gives 3, above 0.8 gives 4, 0.2 to
        // under 0.4 gives 1, above 0.6 up to 0.8 gives 2, and 0.4 to 0.6 stays 0. For example, 0.7
        // gives 2. The list for the type needs at least five entries.
        if (calcValue < 0.2f)
        {
            index = 3;
        }
        else if (calcValue > 0.8f)
        {
            index = 4;
        }
        else if (calcValue >= 0.2f && calcValue < 0.4f)
        {
            index = 1;
        }
        else if (calcValue <= 0.8f && calcValue > 0.6f)
        {
            index = 2;
        }
        // 获取文字
        if (Localization.text.buildEffects.ContainsKey(type.ToString()))
        {
            return Localization.text.buildEffects[type.ToString()][index];
        }
        else
        {
            // Returned when the localization table has no entry for this type.
            return "bug";
        }
    }
    /// <summary>
    /// 获取根据数值计算出来的颜色
    /// </summary>
    /// <returns></returns>
    private Color GetColor(float value)
    {
        // 设置默认为绿色
        Color c = new Color(90 / 255.0f, 179 / 255.0f, 0, 1);
        // 获取指数对应颜色值
        // 小于.2或者大于.8为红色
        if (value < 0.2f || value > 0.8f)
        {
            // Red. It matches index 3 or 4 in GetBalanceDescript, while the default green covers
            // 0.4 to 0.6 inclusive.
            c = new Color(224 / 255.0f, 12 / 255.0f, 17 / 255.0f, 1);
        }
        // .2到.4或者.6~.8为橙色
        else if (value >= 0.2f && value < 0.4f || value <= 0.8f && value > 0.6f)
        {
            c = new Color(243 / 255.0f, 139 / 255.0f, 10 / 255.0f, 1);
        }
        return c;
    }
    /// <summary>
    /// 刷新缓冲条和数据值
    /// </summary>
    public void Fresh()
    {
        // Does the same work as CalcByType.
        switch (type)
        {
            case BuildType.Food:
                CalcFoodAndPop();
                break;
            case BuildType.Safe:
                CalcSafeAndDangerous();
                break;
            case BuildType.Medical:
                CalcHealthAndPop();
                break;
            case BuildType.Culture:
                CalcCultureAndPop();
                break;
            case BuildType.Greening:
                CalcGreeningAndPollution();
                break;
            case BuildType.Economic:
                CalcEconomicAndCost();
                break;
            default:
                break;
        }
    }
}
