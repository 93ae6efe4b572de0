/*
 * Runs the tutorial overlay. Show turns a TutorialTyep value into panel index value minus one,
 * skips tutorials that tutorialInfo already marks done, shows the panel and pauses the game.
 * OnlyShowTip shows the same panel as a plain hint, with no done check, no pause and no guide
 * line. ShowTip fills in the text and the negative-type icons, and for panels 1 to 5 it animates a
 * guide line toward the matching negative's screen point. curShowIndex tracks the single visible
 * panel, and isShowTip decides which close path runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UITutorial : MonoBehaviour
{
    public UIMain uiMain;

    public Transform gestureRectPanel;

    public Button[] btns;

    //引导弹窗教学
    public GameObject[] tutorialsGo;

    //弹窗文字
    public Text tipText;

    //负面通知panel
    public GameObject showOrHideGo;

    //显示控制右负面图标
    public Image rightImg;

    //显示控制左负面图标
    public Image leftImg;

    //显示控制引导线
    public RectTransform guideLine;

    //当前显示引导索引
    int curShowIndex;

    /// <summary>
    /// True after OnlyShowTip. Close then only hides the overlay, without resuming play or closing
    /// the newbie panel.
    /// </summary>
    bool isShowTip;

    void Start()
    {
        UITool.AddBtnsLisener(btns, OnBtnClick);
    }

    void Stop()
    {
        GameManager.Instance.PauseGame();
    }

    void Play()
    {
        GameManager.Instance.PlayGame();
    }

    //枚举同步显示教程
    public void Show(TutorialTyep type)
    {
        // Reset so that ShowTip draws the guide line and Close takes the full path.
        isShowTip = false;

        int index = (int)type;

        Debug.Log(index);

        //如果已引导则返回
        if (UserData.tutorialInfo.IsDoneTutorial(index))
        {
            return;
        }

        //显示布帘
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        // Enum value n shows panel n − 1. Values outside the panel array are ignored by
        // ShowTutorial, but the pause below still runs.
        ShowTutorial(index - 1);

        // Panel 7 leaves the game running; its Close closes the newbie panel instead of resuming.
        if (curShowIndex == 7)
        {
            return;
        }

        Stop();
    }

    //只显示提示
    public void OnlyShowTip(TutorialTyep type)
    {
        isShowTip = true;

        int index = (int)type;

        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        ShowTutorial(index - 1);

        // In hint mode ShowTip never draws the line, so this hides any line left over from an
        // earlier Show.
        guideLine.gameObject.SetActive(false);
    }

    void ShowTutorial(int index)
    {
        if (index < 0)
        {
            return;
        }

        if (index >= tutorialsGo.Length)
        {
            return;
        }

        // The previous panel is hidden first. Before any earlier call curShowIndex is 0, so panel
        // 0 is the one hidden.
        tutorialsGo[curShowIndex].SetActive(false);
        curShowIndex = index;
        tutorialsGo[curShowIndex].SetActive(true);

        ShowTip();
    }

    void ShowTip()
    {
        //第一个引导隐藏按钮
        btns[0].gameObject.SetActive(curShowIndex != 0);


        // Except on the gesture panel, the gesture area moves behind the other children. On panel
        // 0 it goes last, so it draws on top and receives the L-shaped drawing.
        if (curShowIndex != 0)
        {
            AudioManager.Instance.PlaySE("引导弹窗通用");
            gestureRectPanel.SetAsFirstSibling();
        }
        else
        {
            gestureRectPanel.SetAsLastSibling();
        }

        switch (curShowIndex)
        {
            case 0:
                tipText.text = "用你的手指画出L形状，释放神迹‘L’";
                break;
            case 1:
                rightImg.sprite = SpriteManager.Instance.GetSprite("UI_负面阴影_欲望2");
                leftImg.sprite = SpriteManager.Instance.GetSprite("UI_负面阴影_欲望1");
                tipText.text = Localization.text.skillInfo["love"]["descript"];

                if (!isShowTip)
                {
                    Vector2 sp = FactoryManager.Instance.humenFactory.GetNegativeScreenPointByType((int)NegType.Love);

                    // Height is half of Config.height, minus 300, plus the point's y. For example,
                    // with Config.height 1920 and y −200: 960 − 300 − 200 = 460. Results below
                    // zero are clamped to 0 later.
                    float height = Config.height / 2 - 300 + sp.y;

                    SetGuideLineXAndHeight(sp.x, height);
                }

                break;
            case 2:
                rightImg.sprite = SpriteManager.Instance.GetSprite("UI_负面阴影_饥饿1");
                leftImg.sprite = SpriteManager.Instance.GetSprite("UI_负面阴影_饥饿2");
                tipText.text = Localization.text.skillInfo["rain"]["descript2"];

                if (!isShowTip)
                {
                    Vector2 sp = FactoryManager.Instance.humenFactory.GetNegativeScreenPointByType((int)NegType.Hunger);

                    float height = Config.height / 2 - 300 + sp.y;

                    SetGuideLineXAndHeight(sp.x, height);
                }

                break;
            case 3:
                rightImg.sprite = SpriteManager.Instance.GetSprite("UI_负面阴影_暴力1");
                leftImg.sprite = SpriteManager.Instance.GetSprite("UI_负面阴影_暴力2");
                tipText.text = Localization.text.skillInfo["ray"]["descript"];

                if (!isShowTip)
                {
                    Vector2 sp = FactoryManager.Instance.humenFactory.GetNegativeScreenPointByType((int)NegType.Ray);

                    float height = Config.height / 2 - 300 + sp.y;

                    SetGuideLineXAndHeight(sp.x, height);
                }

                break;
            case 4:
                rightImg.sprite = SpriteManager.Instance.GetSprite("UI_负面阴影_疾病1");
                leftImg.sprite = SpriteManager.Instance.GetSprite("UI_负面阴影_疾病2");
                tipText.text = Localization.text.skillInfo["light"]["descript"];

                if (!isShowTip)
                {
                    Vector2 sp = FactoryManager.Instance.humenFactory.GetNegativeScreenPointByType((int)NegType.Disease);

                    float height = Config.height / 2 - 300 + sp.y;

                    SetGuideLineXAndHeight(sp.x, height);
                }

                break;
            case 5:
                rightImg.sprite = SpriteManager.Instance.GetSprite("UI_负面阴影_贪婪1");
                leftImg.sprite = SpriteManager.Instance.GetSprite("UI_负面阴影_贪婪2");
                tipText.text = Localization.text.skillInfo["gold"]["descript"];

                if (!isShowTip)
                {
                    Vector2 sp = FactoryManager.Instance.humenFactory.GetNegativeScreenPointByType((int)NegType.Gold);

                    float height = Config.height / 2 - 300 + sp.y;

                    SetGuideLineXAndHeight(sp.x, height);
                }

                break;
            case 6:
                tipText.text = "点击查看食物";
                break;
            case 7:
                tipText.text = "第一次获得信仰，每一个舞蹈的小人，都会为你奉献1点信仰。";
                break;
            case 8:
                tipText.text = "远方有狼群窥探这你的子民，正找寻机会荡平整个部落。倒计时结束时它们会尝试发动进攻，如果你的国防不足，它们将杀死你的子民。提升国防不要给它们可乘之机。";
                break;
            case 9:
                tipText.text = string.Format("可通过点击威胁将其击杀,需要消耗{0}点信仰。", SysData.gameConfig.baseKillThreatNeedFaith);
                break;
        }
    }

    void SetGuideLineXAndHeight(float x, float height)
    {
        guideLine.gameObject.SetActive(true);

        if (height < 0)
        {
            height = 0;
        }

        // Running tweens are killed without completing, and the line is reset to zero height at x
        // 0. It then slides to x over one second and grows to full height over the next second.
        // SetUpdate(true) lets the tweens run even when Time.timeScale is 0.
        guideLine.DOKill(false);
        guideLine.sizeDelta = new Vector2(guideLine.sizeDelta.x, 0);
        guideLine.anchoredPosition = new Vector2(0, guideLine.anchoredPosition.y);
        guideLine.DOAnchorPos(new Vector2(x, guideLine.anchoredPosition.y), 1f).SetUpdate(true);
        guideLine.DOSizeDelta(new Vector2(guideLine.sizeDelta.x, height), 1f).SetDelay(1f).SetUpdate(true);
    }

    void Close()
    {
        if (isShowTip)
        {
            OnlyShowClose();
            return;
        }


        // Panel 7 never paused in Show, so it is not resumed here; the newbie panel is closed
        // instead.
        if (curShowIndex != 7)
        {
            Play();
        }
        else
        {
            UICanvas.Instance.GetUIComponent<UIMain>().uiNewbie.Close();
        }

        //关闭布帘
        this.gameObject.SetActive(false);
        //隐藏最后一个引导对象
        tutorialsGo[curShowIndex].SetActive(false);
    }

    //爱心视角更换
    public void CloseByLoveSign()
    {
        // Only the gesture panel closes on a love sign, and only while the overlay is showing.
        if (curShowIndex != 0)
        {
            return;
        }

        if (!this.gameObject.activeSelf)
        {
            return;
        }

        if (curShowIndex == 0)
        {
            // The gesture area goes back behind the other children before closing, matching how
            // the other panels leave it.
            gestureRectPanel.SetAsFirstSibling();
        }

        Close();
    }

    void OnlyShowClose()
    {
        //关闭布帘
        this.gameObject.SetActive(false);
        //隐藏最后一个引导对象
        tutorialsGo[curShowIndex].SetActive(false);
    }

    void OnBtnClick(GameObject go)
    {
        switch (go.name)
        {
            case "CloseBtn":
                AudioManager.Instance.PlaySE("游戏内通用点击");

                Close();
                break;
            // FoodBtn opens the food building and ThreatGo selects the threat and shows its skill
            // info. Both then close through the normal path, which resumes play.
            case "FoodBtn":
                uiMain.OnBuildTouch((int)BuildType.Food);

                Close();
                break;
            case "ThreatGo":
                uiMain.MoveSelectImg(go);

                uiMain.uiBuildInfo.FreshSkill(SkillName.threat.ToString());

                Close();
                break;
        }
    }
}
