/*
 * One entry in the history list. It keeps its static config and the player's unlock record,
 * colours its point marker white or black by unlock state, and on click fills the shared detail
 * widgets of its UIHistory. Locked entries show a per-id condition text and up to two gauges with
 * fixed fills and colours; unlocked entries show the name and description. ShowHistory opens the
 * ending view for selected unlocked ids.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHistoryCell : MonoBehaviour
{
    public Button button;
    public Image pointImg;

    /// <summary>
    /// Assigned by UIHistory after SetData and shared by all cells, so each refresh overwrites what
    /// the previous cell wrote.
    /// </summary>
    [HideInInspector]
    public Image picImg;
    [HideInInspector]
    public Text nameText;
    [HideInInspector]
    public Text descript;


    SysHistroyConfig sysHistroyConfig;
    HistoryInfo historyInfo;

    UIHistory uiHistory;


    void Start()
    {
        UITool.AddBtnLisener(button, OnBtnClick);
    }

    /// <summary>
    /// uiHistory is kept even when config or info is missing; in that case neither is stored and
    /// Fresh is skipped.
    /// </summary>
    public void SetData(SysHistroyConfig config, HistoryInfo info, UIHistory uiHistory)
    {
        this.uiHistory = uiHistory;
        if (config == null)
        {
            Debug.LogError("未获取到系统历史配置");
            return;
        }
        if (info == null)
        {
            Debug.LogError("未获取到用户历史记录信息");
            return;
        }
        sysHistroyConfig = config;
        historyInfo = info;
        Fresh();
    }

    public void Fresh()
    {
        if (historyInfo.isUnLock)
        {
            pointImg.color = Color.white;
        }
        else
        {
            pointImg.color = Color.black;
        }
    }

    /// <summary>
    /// 刷新历史信息界面
    /// </summary>
    public void FreshHistoryUI()
    {
        // Skips the work when this entry is already shown, so clicking the selected cell does
        // nothing.
        if (uiHistory.showId == sysHistroyConfig.id)
        {
            return;
        }

        picImg.sprite = SpriteManager.Instance.GetSprite(sysHistroyConfig.picUrl);
        picImg.SetNativeSize();
        // Reparenting the single selection marker under this cell and zeroing its anchored
        // position moves the highlight here.
        uiHistory.selectImg.transform.SetParent(transform);
        uiHistory.selectImg.anchoredPosition = Vector2.zero;
        uiHistory.showId = sysHistroyConfig.id;
        if (historyInfo.isUnLock)
        {
            nameText.text = sysHistroyConfig.name;
            descript.text = sysHistroyConfig.descript;
            descript.alignment = TextAnchor.UpperLeft;
            picImg.color = Color.white;

            HideLockGo();
        }
        else
        {
            // Locked entries show the unlock condition, centred, over a black silhouette of the
            // picture.
            nameText.text = "达成条件";
            FreshDescript();
            descript.alignment = TextAnchor.UpperCenter;
            picImg.color = Color.black;
        }
    }

    void HideLockGo()
    {
        uiHistory.exponent1.SetActive(false);
        uiHistory.exponent2.SetActive(false);
        uiHistory.popInfoGo.SetActive(false);
    }

    /// <summary>
    /// Each case sets the condition text and chooses which of the two gauges and the info panel are
    /// visible. The gauges use fixed fill amounts; for example, 0.75 gets orange from GetColor. Ids
    /// without a case leave the text and panels as the previous cell left them.
    /// </summary>
    void FreshDescript()
    {
        switch (sysHistroyConfig.id)
        {
            case 101:
                descript.text = "信息时代\n核武器\n(军事600+ 经济800+ )";
                uiHistory.exponent1.SetActive(true);
                uiHistory.exponent2.SetActive(true);
                uiHistory.popInfoGo.SetActive(false);

                uiHistory.exponent1Text.text = "国防指数高";
                uiHistory.exponent1ImgBg.sprite = SpriteManager.Instance.GetSprite("图标_建筑_安全");
                uiHistory.exponent1ImgFore.sprite = SpriteManager.Instance.GetSprite("图标_建筑_安全");
                uiHistory.exponent1ImgFore.fillAmount = 0.75f;
                uiHistory.exponent1ImgFore.color = GetColor(0.75f);
                uiHistory.exponent1ImgBg.SetNativeSize();
                uiHistory.exponent1ImgFore.SetNativeSize();
                uiHistory.exponent2Text.text = "教育指数低";
                uiHistory.exponent2ImgBg.sprite = SpriteManager.Instance.GetSprite("图标_建筑_文化");
                uiHistory.exponent2ImgFore.sprite = SpriteManager.Instance.GetSprite("图标_建筑_文化");
                uiHistory.exponent2ImgFore.fillAmount = 0.45f;
                uiHistory.exponent2ImgFore.color = GetColor(0.45f);
                uiHistory.exponent2ImgBg.SetNativeSize();
                uiHistory.exponent2ImgFore.SetNativeSize();
                break;
            case 102:
                descript.text = "信息时代\n不建造生物研究所\n(医学少于500)";
                uiHistory.exponent1.SetActive(false);
                uiHistory.exponent2.SetActive(false);
                uiHistory.popInfoGo.SetActive(false);
                break;
            case 103:
                descript.text = "信息时代\n航空航天局\n(经济1500+ 军事800+ 教育1200+)";
                uiHistory.exponent1.SetActive(false);
                uiHistory.exponent2.SetActive(false);
                uiHistory.popInfoGo.SetActive(true);
                break;
            case 104:
                descript.text = "信息时代\n生态环境研究所\n(环境500+ 教育700+ 经济1000+)\n生物研究所\n(医学500+ 教育500+)";
                uiHistory.exponent1.SetActive(true);
                uiHistory.exponent2.SetActive(false);
                uiHistory.popInfoGo.SetActive(false);

                uiHistory.exponent1Text.text = "经济指数高";
                uiHistory.exponent1ImgBg.sprite = SpriteManager.Instance.GetSprite("图标_建筑_经济");
                uiHistory.exponent1ImgFore.sprite = SpriteManager.Instance.GetSprite("图标_建筑_经济");
                uiHistory.exponent1ImgFore.fillAmount = 0.5f;
                uiHistory.exponent1ImgFore.color = GetColor(0.5f);
                uiHistory.exponent1ImgBg.SetNativeSize();
                uiHistory.exponent1ImgFore.SetNativeSize();
                break;
            case 105:
                descript.text = "信息时代\n不建造全球金融安全局\n(经济少于700)\n触发罢工事件";
                uiHistory.exponent1.SetActive(false);
                uiHistory.exponent2.SetActive(false);
                uiHistory.popInfoGo.SetActive(false);
                break;
            case 106:
                descript.text = "信息时代\n不建造生态环境研究所\n(环境少于500)\n触发龙卷风";
                uiHistory.exponent1.SetActive(false);
                uiHistory.exponent2.SetActive(false);
                uiHistory.popInfoGo.SetActive(false);
                break;
            case 107:
                descript.text = "任何时代\n";
                uiHistory.exponent1.SetActive(true);
                uiHistory.exponent2.SetActive(true);
                uiHistory.popInfoGo.SetActive(false);

                uiHistory.exponent1Text.text = "国防指数高";
                uiHistory.exponent1ImgBg.sprite = SpriteManager.Instance.GetSprite("图标_建筑_安全");
                uiHistory.exponent1ImgFore.sprite = SpriteManager.Instance.GetSprite("图标_建筑_安全");
                uiHistory.exponent1ImgFore.fillAmount = 0.75f;
                uiHistory.exponent1ImgFore.color = GetColor(0.75f);
                uiHistory.exponent1ImgBg.SetNativeSize();
                uiHistory.exponent1ImgFore.SetNativeSize();
                uiHistory.exponent2Text.text = "教育指数低";
                uiHistory.exponent2ImgBg.sprite = SpriteManager.Instance.GetSprite("图标_建筑_文化");
                uiHistory.exponent2ImgFore.sprite = SpriteManager.Instance.GetSprite("图标_建筑_文化");
                uiHistory.exponent2ImgFore.fillAmount = 0.45f;
                uiHistory.exponent2ImgFore.color = GetColor(0.45f);
                uiHistory.exponent2ImgBg.SetNativeSize();
                uiHistory.exponent2ImgFore.SetNativeSize();
                break;
            case 108:
                descript.text = "任何时代\n\n人口大量死亡";
                uiHistory.exponent1.SetActive(false);
                uiHistory.exponent2.SetActive(false);
                uiHistory.popInfoGo.SetActive(false);
                break;
            case 109:
                descript.text = "任何时代\n\n触发瘟疫\n细菌耐药大于30";
                uiHistory.exponent1.SetActive(false);
                uiHistory.exponent2.SetActive(false);
                uiHistory.popInfoGo.SetActive(false);
                break;
            case 110:
                descript.text = "任何时代\n";
                uiHistory.exponent1.SetActive(true);
                uiHistory.exponent2.SetActive(true);
                uiHistory.popInfoGo.SetActive(false);

                uiHistory.exponent1Text.text = "食物指数高";
                uiHistory.exponent1ImgBg.sprite = SpriteManager.Instance.GetSprite("图标_建筑_食物");
                uiHistory.exponent1ImgFore.sprite = SpriteManager.Instance.GetSprite("图标_建筑_食物");
                uiHistory.exponent1ImgFore.fillAmount = 0.75f;
                uiHistory.exponent1ImgFore.color = GetColor(0.75f);
                uiHistory.exponent1ImgBg.SetNativeSize();
                uiHistory.exponent1ImgFore.SetNativeSize();
                uiHistory.exponent2Text.text = "环境指数低";
                uiHistory.exponent2ImgBg.sprite = SpriteManager.Instance.GetSprite("图标_建筑_污染");
                uiHistory.exponent2ImgFore.sprite = SpriteManager.Instance.GetSprite("图标_建筑_污染");
                uiHistory.exponent2ImgFore.fillAmount = 0.25f;
                uiHistory.exponent2ImgFore.color = GetColor(0.25f);
                uiHistory.exponent2ImgBg.SetNativeSize();
                uiHistory.exponent2ImgFore.SetNativeSize();
                break;
            case 111:
                descript.text = "火种起源\n暂无";
                uiHistory.exponent1.SetActive(false);
                uiHistory.exponent2.SetActive(false);
                uiHistory.popInfoGo.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Green for 0.4 to 0.6 inclusive, orange for [0.2, 0.4) and (0.6, 0.8], and red below 0.2 or
    /// above 0.8. For example, 0.75 gives orange, 0.45 gives green and 0.1 gives red.
    /// </summary>
    Color GetColor(float value)
    {
        Color color = new Color(90f / 255f, 179f / 255f, 0f / 255f, 255f / 255f);
        if (value < 0.2f || value > 0.8f)
        {
            color = new Color(224f / 255f, 12f / 255f, 17f / 255f, 255f / 255f);
        }
        else
        {
            if ((value >= 0.2f && value < 0.4f) || (value <= 0.8f && value > 0.6f))
            {
                color = new Color(243f / 255f, 139f / 255f, 10f / 255f, 255f / 255f);
            }
        }
        return color;
    }

    /// <summary>
    /// 是否显示
    /// </summary>
    public bool IsShow(int index)
    {
        // True only for 1, 2, 3, 4 and 7.
        if (index == 1)
        {
            return true;
        }
        if (index == 2)
        {
            return true;
        }
        if (index == 3)
        {
            return true;
        }
        if (index == 4)
        {
            return true;
        }
        if (index == 7)
        {
            return true;
        }
        return false;
    }

    public void ShowHistory()
    {
        if (!historyInfo.isUnLock)
        {
            return;
        }
        // Config ids are offset by 100. For example, 107 gives index 7, which IsShow accepts,
        // while 105 gives 5 and nothing opens.
        int index = sysHistroyConfig.id - 100;
        if (!IsShow(index))
        {
            return;
        }
        End.Instance.ShowEnd(index, uiHistory.gameObject);


    }

    #region 点击事件处理

    /// <summary>
    /// A click only refreshes the detail area; ShowHistory is reached through UIHistory's
    /// HistoryImg button.
    /// </summary>
    void OnBtnClick(GameObject go)
    {
        AudioManager.Instance.PlaySE("menuClick");
        FreshHistoryUI();
    }
    #endregion
}
