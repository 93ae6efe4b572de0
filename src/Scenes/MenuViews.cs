// Views of the main menu window (UIMenu) and its panels: the new world carousel (UINewWorld),
// the history gallery (UIHistory), the achievements list (UIAchievement) and the settings
// (UISet); and the cell prefabs the gallery and the list instantiate.
using UnityEngine;
using UnityEngine.UI;

public static class MenuViews
{
    // The four menu buttons: name, label, and the animator states' suffix.
    static readonly string[][] menuBtns = new string[][]
    {
        new string[] { "NewGameBtn", null, "新的开始" },
        new string[] { "HistoryBtn", "历史大事件", "历史大事件" },
        new string[] { "MyAchievementBtn", "成就", "成就" },
        new string[] { "GameSettingBtn", "设置", "设置" }
    };

    /// <summary>
    /// The menu: HideGo holds what the menu shows over the world (the world scroll, the era panel,
    /// GoOnBtn and the four menu buttons, which UIMenu.ShowAnimator shows); the panels sit beside
    /// MainGo, hidden until opened; Bg is the fade backdrop.
    /// </summary>
    public static GameObject UIMenuPrefab()
    {
        GameObject root = CanvasViews.UI(null, PrefabName.UIMenu.ToString());
        CanvasViews.Stretch(root);
        // Calls wired in the inspector: the carousel's and the gallery's arrows.
        ViewCalls calls = root.AddComponent<ViewCalls>();
        UIMenu menu = root.AddComponent<UIMenu>();

        menu.mainGo = CanvasViews.UI(root, "MainGo");
        CanvasViews.Stretch(menu.mainGo);
        menu.hideGo = CanvasViews.UI(menu.mainGo, "HideGo");
        CanvasViews.Stretch(menu.hideGo);

        // The world behind the menu; UIMenu moves the camera with this content.
        GameObject scroll = CanvasViews.UI<ScrollRect>(menu.hideGo, "ScrollView").gameObject;
        CanvasViews.Stretch(scroll);
        menu.content = CanvasViews.UI(scroll, "Content").GetComponent<RectTransform>();

        // Era, day and population of the saved game; slides in from the top (index 1 shown,
        // index 0 hidden).
        GameObject times = CanvasViews.UI(menu.hideGo, "GameTimes");
        menu.gameTimesRT = times.GetComponent<RectTransform>();
        menu.gameTimesRT.anchorMin = new Vector2(0.5f, 1f);
        menu.gameTimesRT.anchorMax = new Vector2(0.5f, 1f);
        CanvasViews.Place(times.transform, 0, 200, 600, 160);
        menu.gameTimesV2s = new Vector2[] { new Vector2(0, 200), new Vector2(0, -120) };
        CanvasViews.Localized(times, "TimesLabel", TextType.times);
        menu.gameTimesText = CanvasViews.Label(times, "GameTimesText");
        menu.daysText = CanvasViews.Label(times, "DaysText");
        CanvasViews.Label(times, "PopLabel", "人口");
        menu.popNumsText = CanvasViews.Label(times, "PopNumsText");

        // Continue; slides in from the bottom.
        menu.goOnBtn = CanvasViews.Btn(menu.hideGo, "GoOnBtn");
        menu.goOnImage = menu.goOnBtn.GetComponent<Image>();
        menu.goOnText = CanvasViews.Label(menu.goOnBtn.gameObject, "Text", "继续游戏");
        menu.goOnBtnRT = menu.goOnBtn.GetComponent<RectTransform>();
        menu.goOnBtnRT.anchorMin = new Vector2(0.5f, 0f);
        menu.goOnBtnRT.anchorMax = new Vector2(0.5f, 0f);
        CanvasViews.Place(menu.goOnBtn, 0, -200, 400, 120);
        menu.goOnBtnV2s = new Vector2[] { new Vector2(0, -200), new Vector2(0, 150) };

        // The four menu buttons, each with its animator (appear, rise, press and its reverse).
        Button[] buttons = new Button[menuBtns.Length];
        Animator[] animators = new Animator[menuBtns.Length];
        for (int i = 0; i < menuBtns.Length; i++)
        {
            string[] b = menuBtns[i];
            buttons[i] = CanvasViews.Btn(menu.hideGo, b[0], b[1]);
            CanvasViews.Place(buttons[i], Screen.width / 2f - 150f, 300f - i * 200f, 240, 160);
            GameObject go = buttons[i].gameObject;
            if (b[1] == null)
            {
                CanvasViews.Localized(go, "Text", TextType.newGameText);
            }
            AnimationClip down = new AnimationClip("主菜单按下_" + b[2], 0.2f);
            animators[i] = CanvasViews.Anim(go, "MenuBtn_" + b[2],
                new AnimationClip("主菜单出生_" + b[2], 1f),
                new AnimationClip("主菜单弹起_" + b[2], 1f),
                down,
                new AnimationClip("主菜单按下_" + b[2] + "_反向", 0.2f));
            MenuBtnEventHandler handler = go.AddComponent<MenuBtnEventHandler>();
            handler.button = buttons[i];
            handler.animator = animators[i];
            handler.downClip = down;
            go.SetActive(false);
        }
        menu.animatorNewGameBtn = animators[0];
        menu.animatorHistoryBtn = animators[1];
        menu.animatorMyAchievementBtn = animators[2];
        menu.animatorGameSettingBtn = animators[3];
        menu.btns = new Button[] { menu.goOnBtn, buttons[0], buttons[1], buttons[2], buttons[3] };

        // Stays active while the game runs; UIMenu moves it off screen.
        GameObject onlyShow = CanvasViews.UI(menu.mainGo, "OnlyShow");
        menu.onlyShowRtf = onlyShow.GetComponent<RectTransform>();
        menu.hightImage = CanvasViews.Img(onlyShow, "HightImage").rectTransform;

        menu.newWorld = NewWorld(root, calls);
        menu.historyGo = History(root, calls);
        menu.uiAchievement = Achievement(root);
        menu.achievementGo = menu.uiAchievement.gameObject;
        menu.setGo = Set(root);

        // The fade backdrop, above everything.
        menu.bg = CanvasViews.Img(root, "Bg");
        CanvasViews.Stretch(menu.bg.gameObject);
        menu.bg.color = new Color(0f, 0f, 0f, 0f);
        menu.bg.gameObject.SetActive(false);
        return root;
    }

    /// <summary>
    /// Five worlds in NewWorldScrollView (a CustomScroll: drags page the worlds), the world
    /// buttons WorldBtn0-4 with the mask between them, arrows, CloseBtn and EnterBtn.
    /// </summary>
    static UINewWorld NewWorld(GameObject root, ViewCalls calls)
    {
        UINewWorld world = CanvasViews.UI<UINewWorld>(root, "UINewWorld");
        GameObject go = world.gameObject;
        CanvasViews.Stretch(go);
        world.bgImg = CanvasViews.Img(go, "BgImg");
        CanvasViews.Stretch(world.bgImg.gameObject);

        GameObject scroll = CanvasViews.UI<CustomScroll>(go, "NewWorldScrollView").gameObject;
        CanvasViews.Stretch(scroll);
        world.worldRtf = new RectTransform[5];
        Button[] worldBtns = new Button[5];
        for (int i = 0; i < 5; i++)
        {
            worldBtns[i] = CanvasViews.Btn(scroll, "WorldBtn" + i);
            world.worldRtf[i] = CanvasViews.Place(worldBtns[i], 0, 0, 400, 600);
        }
        // UINewWorld keeps the mask at sibling index 4, among the worlds.
        world.maskBg = CanvasViews.Img(scroll, "MaskBg");
        CanvasViews.Stretch(world.maskBg.gameObject);
        world.selectRtf = CanvasViews.Img(world.worldRtf[0].gameObject, "SelectImg").rectTransform;

        world.descript = CanvasViews.Label(go, "Descript");
        Button pre = CanvasViews.Btn(go, "PreBtn");
        Button next = CanvasViews.Btn(go, "NextBtn");
        calls.Add(pre, world, "PreWorld");
        calls.Add(next, world, "NextWorld");
        Button close = CanvasViews.Btn(go, "CloseBtn");
        Button enter = CanvasViews.Btn(go, "EnterBtn", "进入世界");
        world.btns = new Button[] { close, enter, worldBtns[0], worldBtns[1], worldBtns[2], worldBtns[3], worldBtns[4] };
        go.SetActive(false);
        return world;
    }

    /// <summary>
    /// The gallery: MainScrollView (a CustomScroll: drags page the entries) with the picture
    /// HistoryImg, whose click replays an ending; the entry's name and text, the indicator
    /// panels of a locked entry, the completion text, the cells' row and the arrows.
    /// </summary>
    static GameObject History(GameObject root, ViewCalls calls)
    {
        UIHistory history = CanvasViews.UI<UIHistory>(root, "UIHistory");
        GameObject go = history.gameObject;
        CanvasViews.Stretch(go);
        CanvasViews.Img(go, "HistoryBg");

        GameObject scroll = CanvasViews.UI<CustomScroll>(go, "MainScrollView").gameObject;
        Button picture = CanvasViews.Btn(scroll, "HistoryImg");
        history.picImg = picture.GetComponent<Image>();

        history.nameText = CanvasViews.Label(go, "NameText");
        history.descript = CanvasViews.Label(go, "Descript");

        history.exponent1 = CanvasViews.UI(go, "Exponent1");
        history.exponent1ImgBg = CanvasViews.Img(history.exponent1, "ImgBg");
        history.exponent1ImgFore = CanvasViews.Img(history.exponent1, "ImgFore");
        history.exponent1Text = CanvasViews.Label(history.exponent1, "Text");
        history.exponent1.SetActive(false);
        history.exponent2 = CanvasViews.UI(go, "Exponent2");
        history.exponent2ImgBg = CanvasViews.Img(history.exponent2, "ImgBg");
        history.exponent2ImgFore = CanvasViews.Img(history.exponent2, "ImgFore");
        history.exponent2Text = CanvasViews.Label(history.exponent2, "Text");
        history.exponent2.SetActive(false);
        history.popInfoGo = CanvasViews.Img(go, "PopInfo").gameObject;
        history.popInfoGo.SetActive(false);

        history.unLockNumText = CanvasViews.Label(go, "UnLockNumText");
        GameObject cells = CanvasViews.UI<ScrollRect>(go, "CellScrollView").gameObject;
        history.content = CanvasViews.UI<HorizontalLayoutGroup>(cells, "Content").GetComponent<RectTransform>();
        history.selectImg = CanvasViews.Img(go, "SelectImg").rectTransform;
        history.selectImg.gameObject.SetActive(false);

        Button pre = CanvasViews.Btn(go, "PreBtn");
        Button next = CanvasViews.Btn(go, "NextBtn");
        calls.Add(pre, history, "PreHistory");
        calls.Add(next, history, "NextHistory");
        Button close = CanvasViews.Btn(go, "CloseBtn");
        history.btns = new Button[] { close, picture };
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// One gallery entry: its button and the point that is white when unlocked.
    /// </summary>
    public static GameObject UIHistoryCellPrefab()
    {
        Image image = CanvasViews.Img(null, "UIHistoryCell");
        CanvasViews.Place(image, 0, 0, 60, 60);
        UIHistoryCell cell = image.gameObject.AddComponent<UIHistoryCell>();
        cell.button = image.gameObject.AddComponent<Button>();
        cell.pointImg = CanvasViews.Img(image.gameObject, "PointImg");
        return image.gameObject;
    }

    /// <summary>
    /// The achievements: the done count, ShowOrHideDoneBtn with its tick, the list's content, the
    /// camera of the building models and CloseBtn.
    /// </summary>
    static UIAchievement Achievement(GameObject root)
    {
        UIAchievement achievement = CanvasViews.UI<UIAchievement>(root, "UIAchievement");
        GameObject go = achievement.gameObject;
        CanvasViews.Stretch(go);
        CanvasViews.Img(go, "AchievementBg");
        achievement.modelCamera = Views.Child<Camera>(go, "ModelCamera");
        CanvasViews.Label(go, "Title", "我的成就");
        achievement.unLockNumText = CanvasViews.Label(go, "UnLockNumText");

        Button hideDone = CanvasViews.Btn(go, "ShowOrHideDoneBtn", "隐藏已完成");
        achievement.selectImg = CanvasViews.Img(hideDone.gameObject, "SelectImg");

        GameObject scroll = CanvasViews.UI<ScrollRect>(go, "ScrollView").gameObject;
        achievement.content = CanvasViews.UI(scroll, "Content").GetComponent<RectTransform>();
        Button close = CanvasViews.Btn(go, "CloseBtn");
        achievement.btns = new Button[] { close, hideDone };
        go.SetActive(false);
        return achievement;
    }

    /// <summary>
    /// One achievement row: the locked part, and the unlocked part with icon (or building model),
    /// name, condition, reward, progress bar and done mark.
    /// </summary>
    public static GameObject UIAchievementCellPrefab()
    {
        GameObject root = CanvasViews.UI(null, "UIAchievementCell");
        CanvasViews.Place(root.transform, 0, 0, 400, 600);
        UIAchievementCell cell = root.AddComponent<UIAchievementCell>();

        cell.lockGo = CanvasViews.UI(root, "Lock");
        CanvasViews.Img(cell.lockGo, "LockImg");
        cell.unlockConditionText = CanvasViews.Label(cell.lockGo, "UnlockConditionText");

        cell.unlockGo = CanvasViews.UI(root, "Unlock");
        cell.icon = CanvasViews.Img(cell.unlockGo, "Icon");
        cell.nameText = CanvasViews.Label(cell.unlockGo, "NameText");
        cell.doneConditionText = CanvasViews.Label(cell.unlockGo, "DoneConditionText");
        cell.rewardsText = CanvasViews.Label(cell.unlockGo, "RewardsText");
        CanvasViews.Img(cell.unlockGo, "ProgressBg");
        cell.foreProgress = CanvasViews.Img(cell.unlockGo, "ForeProgress");
        cell.foreProgress.fillAmount = 0f;
        cell.doneImgGo = CanvasViews.Img(cell.unlockGo, "DoneImg").gameObject;
        cell.doneImgGo.SetActive(false);
        return root;
    }

    /// <summary>
    /// The settings: version text, the switches with their ticks (imgs: music, sound effects,
    /// reduced quality, skip tutorials) and CloseBtn.
    /// </summary>
    static GameObject Set(GameObject root)
    {
        UISet set = CanvasViews.UI<UISet>(root, "UISet");
        GameObject go = set.gameObject;
        CanvasViews.Stretch(go);
        CanvasViews.Img(go, "SetBg");
        CanvasViews.Label(go, "Title", "设置");
        set.versionText = CanvasViews.Label(go, "VersionText");

        string[][] switches = new string[][]
        {
            new string[] { "MusicBtn", "音乐" },
            new string[] { "SEBtn", "音效" },
            new string[] { "ReduceQualityBtn", "降低画质" },
            new string[] { "CloseTutorialBtn", "关闭教程" }
        };
        set.imgs = new Image[switches.Length];
        Button[] buttons = new Button[switches.Length + 1];
        for (int i = 0; i < switches.Length; i++)
        {
            buttons[i] = CanvasViews.Btn(go, switches[i][0], switches[i][1]);
            set.imgs[i] = CanvasViews.Img(buttons[i].gameObject, "Tick");
        }
        buttons[switches.Length] = CanvasViews.Btn(go, "CloseBtn");
        set.btns = buttons;
        go.SetActive(false);
        return go;
    }
}
