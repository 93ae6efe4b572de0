/*
 * Runs the main menu over a paused world. It freezes Time.timeScale and slides a large content
 * panel, moving the main camera to follow it. It also animates the menu buttons and panels in and
 * out, and sends each button either to a sub-panel or into play. Every DOTween call here uses
 * SetUpdate(true), so the tweens run on unscaled time while the scale is zero. A button click
 * starts Hide(), whose returned tween hands over to HideMenuView or Close when it completes,
 * usually alongside ShowBg's fade-in/fade-out cover.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMenu : MonoBehaviour
{
    /// <summary>
    /// Only x and z are used: they are added to the camera position worked out from content, while
    /// the camera keeps its current y.
    /// </summary>
    private Vector3 cameraStartV3 = new Vector3(0f, 15f, -20f);
    /// <summary>
    /// Multiplier on screen size for the content panel: on a 1920x1080 screen content becomes
    /// 7680x4320.
    /// </summary>
    private float cameraRadio = 4f;
    /// <summary>
    /// UI units per world unit when mapping content offset to camera movement: a 400-unit offset
    /// moves the camera 2 world units.
    /// </summary>
    private float scaleValueV2ToV3 = 200f;

    public UINewWorld newWorld;
    public UIAchievement uiAchievement;
    public Image bg;
    public GameObject mainGo;
    public GameObject historyGo;
    public GameObject achievementGo;
    public GameObject setGo;
    public GameObject hideGo;
    public RectTransform onlyShowRtf;
    public RectTransform content;

    private Vector2 cameraStartV2;
    /// <summary>
    /// Two anchored positions per panel: index 0 is the hidden spot used by Hide() and MSetStart,
    /// index 1 the shown spot Show() tweens to.
    /// </summary>
    public Vector2[] gameTimesV2s;
    public Vector2[] goOnBtnV2s;
    public RectTransform gameTimesRT;
    public RectTransform goOnBtnRT;
    public RectTransform hightImage;

    public Button[] btns;

    public Text gameTimesText;
    public Text daysText;
    public Text popNumsText;
    public Image goOnImage;
    public Text goOnText;
    public Button goOnBtn;

    public Animator animatorNewGameBtn;
    public Animator animatorHistoryBtn;
    public Animator animatorMyAchievementBtn;
    public Animator animatorGameSettingBtn;

    private static UIMenu instance;
    /// <summary>
    /// How far content slides left when the menu opens; on a 1920-wide screen this is 1620.
    /// </summary>
    private float targetX;
    private float showTime = 1f;
    private float hideTime = 1f;
    private int level = 1;
    private void Awake()
    {
        instance = this;

        var screenSize = new Vector2(Screen.width, Screen.height) * cameraRadio;
        content.sizeDelta = screenSize;
        cameraStartV2 = new Vector2(screenSize.x / -2f, screenSize.y / 2f);
        content.anchoredPosition = Vector2.zero;

        // Time starts frozen, so the menu opens over a paused world; Play() restores it.
        Time.timeScale = 0;
        targetX = Screen.width - 300f;
        newWorld.uiMenu = this;
    }

    private void Start()
    {
        UITool.AddBtnsLisener(btns, OnBtnClick);
    }

    private void OnShowDoContent()
    {
        // On a 1920-wide screen this sends content to (-1620, 0) over one second.
        content.DOAnchorPos(new Vector2(-targetX, 0f), 1f).SetUpdate(true);
    }

    private void MoveViewCenter()
    {
        content.DOAnchorPos(new Vector2(0f, 0f), 1f).SetUpdate(true);
    }

    private void Update()
    {
        // The camera follows content only while hideGo is active; HideMenuView turns it off and
        // releases the camera.
        if (!hideGo.activeSelf)
            return;

        UpdateCameraPos();
    }

    private void UpdateCameraPos()
    {
        var cameraPos = Camera.main.transform.position;
        // Negating the offset turns a leftward content slide into positive camera x: content at
        // (-1620, 0) gives x = 8.1 and z = 0 + -20 = -20, while content y maps to world z.
        var v2 = content.anchoredPosition * -1f;

        var x = v2.x / scaleValueV2ToV3;
        var z = v2.y / scaleValueV2ToV3;
        Camera.main.transform.position = new Vector3(x + cameraStartV3.x, cameraPos.y, z + cameraStartV3.z);
    }

    public void SetContentPos(Vector2 pos)
    {
        // Moves content and syncs the camera in the same call, without waiting for Update.
        content.anchoredPosition = pos;
        UpdateCameraPos();
    }

    private void Play()
    {
        Debug.Log("主菜单 play");
        Time.timeScale = 1;
        content.anchoredPosition = Vector2.zero;
    }

    private void Stop()
    {
        // The slide starts before time is zeroed, and it still plays because it updates on
        // unscaled time.
        OnShowDoContent();
        Debug.Log("主菜单 stop");
        Time.timeScale = 0;
        SetGoOnGameAndGameData();
    }

    private void SetGoOnGameAndGameData()
    {
        // Continue is enabled only for a running game that IsNewGame() reports as not fresh;
        // otherwise the button is greyed and cannot be clicked.
        if (UserData.gameInfo.isGaming && !UserData.gameInfo.IsNewGame())
        {
            goOnBtn.interactable = true;
            goOnText.color = Color.white;
            goOnImage.color = new Color(245f / 255f, 224f / 255f, 4f / 255f, 1f);
        }
        else
        {
            goOnBtn.interactable = false;
            goOnText.color = Color.gray;
            goOnImage.color = Color.gray;
        }

        gameTimesText.text = SysData.GetEraConfigById(UserData.gameInfo.gameTimes).name;
        daysText.text = string.Format(Localization.text.days, UserData.gameInfo.gameDays.ToString());
        popNumsText.text = UserData.gameInfo.populationNum.ToString();
    }

    public void ShowTween()
    {
        // Stop must come first so time is paused and the continue button and stats are refreshed
        // before the entry animations start.
        Stop();
        Show();
    }
    public void MSetStart()
    {
        // Snaps both panels to their hidden positions without tweening, so a later Show() animates
        // them in from there.
        gameTimesRT.anchoredPosition = gameTimesV2s[0];
        goOnBtnRT.anchoredPosition = goOnBtnV2s[0];
    }

    private void ShowAnimator()
    {
        // Only btns 1 to 4 are toggled, which needs at least five entries in btns; btns[0] is left
        // as it is.
        btns[1].interactable = true;
        btns[2].interactable = true;
        btns[3].interactable = true;
        btns[4].interactable = true;
        animatorNewGameBtn.gameObject.SetActive(true);
        animatorHistoryBtn.gameObject.SetActive(true);
        animatorMyAchievementBtn.gameObject.SetActive(true);
        animatorGameSettingBtn.gameObject.SetActive(true);

        animatorNewGameBtn.Play("主菜单出生_新的开始");
        animatorHistoryBtn.Play("主菜单出生_历史大事件");
        animatorMyAchievementBtn.Play("主菜单出生_成就");
        animatorGameSettingBtn.Play("主菜单出生_设置");
    }

    public void Show()
    {
        hideGo.SetActive(true);
        // Undoes the 5000-unit upward offset that HideMenuView applies.
        onlyShowRtf.localPosition = Vector3.zero;
        AudioManager.Instance.PlaySE("menuShow");

        var index = 1;
        gameTimesRT.DOAnchorPos(gameTimesV2s[index], showTime).SetUpdate(true);
        goOnBtnRT.DOAnchorPos(goOnBtnV2s[index], showTime).SetUpdate(true);

        ShowAnimator();
    }
    private Tweener Hide()
    {
        var index = 0;
        // The buttons are disabled so no second click can start another transition while the
        // panels slide out. The animators jump to their exit states with zero-length cross-fades.
        // Both panel tweens share hideTime, so returning only the gameTimes tween lets callers
        // chain OnComplete on a tween that ends when both do.
        btns[1].interactable = false;
        btns[2].interactable = false;
        btns[3].interactable = false;
        btns[4].interactable = false;
        animatorNewGameBtn.CrossFade("主菜单弹起_新的开始", 0f);
        animatorHistoryBtn.CrossFade("主菜单弹起_历史大事件", 0f);
        animatorMyAchievementBtn.CrossFade("主菜单弹起_成就", 0f);
        animatorGameSettingBtn.CrossFade("主菜单弹起_设置", 0f);
        goOnBtnRT.DOAnchorPos(goOnBtnV2s[index], hideTime).SetUpdate(true).SetEase(Ease.InExpo);

        return gameTimesRT.DOAnchorPos(gameTimesV2s[index], hideTime).SetUpdate(true).SetEase(Ease.InExpo);
    }
    public void OnNewGameBtn()
    {
        // The game restarts at once and content re-centres while the menu slides out; resuming
        // time, the main UI, music and factories waits for the hide to complete.
        GameManager.Instance.ReStartGame();
        MoveViewCenter();

        Hide().OnComplete(() =>
        {
            Close();
            UICanvas.Instance.uiMain.OnStart();
            AudioManager.Instance.PlayBGM();
            FactoryManager.Instance.Init();
        });
    }

    public void OnNewWorldEnterGame()
    {
        // Same start sequence as OnNewGameBtn but immediate, with no hide tween or content
        // re-centring.
        GameManager.Instance.ReStartGame();
        Close();

        UICanvas.Instance.uiMain.OnStart();
        AudioManager.Instance.PlayBGM();
        FactoryManager.Instance.Init();
    }

    private void OnNewWorld()
    {
        // The sub-panel opens only once the hide tween completes, after the menu buttons are gone.
        Hide().OnComplete(() =>
        {
            HideMenuView();
            newWorld.Open();
        });

    }
    private void OnHistory()
    {
        Hide().OnComplete(() =>
        {
            HideMenuView();
            historyGo.SetActive(true);
        });

    }
    private void OnMyAchievement()
    {
        Hide().OnComplete(() =>
        {
            HideMenuView();
            achievementGo.SetActive(true);
        });

    }
    private void OnGameSetting()
    {
        Hide().OnComplete(() =>
        {
            HideMenuView();
            setGo.SetActive(true);
        });
    }

    private void Close()
    {
        // Hides the menu view, resumes time, and reactivates the main UI and effects layers.
        HideMenuView();
        Play();

        UIMain.Instance.gameObject.SetActive(true);
        UIMain.Instance.ShowBody();
        UIEffects.Instance.gameObject.SetActive(true);
    }

    public void HideMenuView()
    {
        hideGo.SetActive(false);
        // Pushes the panel far above the screen rather than deactivating it; Show() puts it back
        // at zero.
        onlyShowRtf.localPosition = Vector3.up * 5000f;
    }

    private void OnGoOnBtn()
    {
        MoveViewCenter();
        Hide().OnComplete(() =>
        {
            Close();
            // Paused music, phrase and day progress resume only after the menu has finished
            // sliding out.
            AudioManager.Instance.UnPauseBGM().UnPausePhrase().UnPauseDays();
        });
    }

    #region 显示背景
    /// <summary>
    /// Fades bg in over hideTime, runs cb at full cover, then fades out and runs cb2 before
    /// deactivating bg. With hideTime 1, cover is full at 1 s, the same moment a Hide() started on
    /// the same click completes, and gone at 2 s.
    /// </summary>
    public void ShowBg(System.Action cb = null,System.Action cb2 = null)
    {
        bg.gameObject.SetActive(true);
        bg.DOFade(1,hideTime).SetUpdate(true).OnComplete(() =>
        {
            if (cb != null)
            {
                cb();
            }

            bg.DOFade(0, hideTime).SetUpdate(true).OnComplete(() =>
            {
                if (cb2 != null)
                {
                    cb2();
                }

                bg.gameObject.SetActive(false);
            });
        });
    }

    public void ShowBgByAwake(System.Action cb = null)
    {
        bg.gameObject.SetActive(true);
        // Two separate tweens: full opacity instantly after a 0.1 s delay, where cb runs, and a
        // fade to zero that starts at 0.2 s regardless of cb.
        bg.DOFade(1, 0).SetUpdate(true).SetDelay(0.1f).OnComplete(() =>
        {
            if (cb != null)
            {
                cb();
            }
        });

        bg.DOFade(0, hideTime).SetUpdate(true).SetDelay(0.2f).OnComplete(() =>
        {
            bg.gameObject.SetActive(false);
        });
    }
    #endregion

    private void TestFunc()
    {
        if (Utility.IsEditor())
        {

        }
    }

    private void OnBtnClick(GameObject go)
    {
        // Dispatches by the clicked object's name; an unlisted name does nothing.
        switch (go.name)
        {
            case "NewGameBtn":
                AudioManager.Instance.PlaySE("menuClickStartGame");
                OnNewWorld();
                ShowBg();
                break;
            case "GoOnBtn":
                AudioManager.Instance.PlaySE("menuClick");
                // Disabled before Hide() so repeated clicks cannot queue another resume.
                goOnBtn.interactable = false;
                OnGoOnBtn();
                break;
            case "HistoryBtn":
                AudioManager.Instance.PlaySE("menuClick");
                OnHistory();
                ShowBg();
                break;
            case "MyAchievementBtn":
                AudioManager.Instance.PlaySE("menuClick");
                OnMyAchievement();
                ShowBg(null, () =>
                {
                    // Runs once the cover has faded out, switching the canvas render mode with the
                    // achievement panel's model camera.
                    UICanvas.Instance.SetCanvasRenderMode(2, uiAchievement.modelCamera);
                });
                break;
            case "GameSettingBtn":
                AudioManager.Instance.PlaySE("menuClick");
                OnGameSetting();
                ShowBg();
                break;
        }
    }
}
