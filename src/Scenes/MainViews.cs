// View of the in-game window (UIMain) and the panels it holds: the gesture panel, the four bodies
// (top: day, era, population and the build buttons with their balance gauges; bottom: the signs
// in use and the disaster icons (UISkills); left: faith bar and the sign slots; right:
// StreamlineBtn and StopBtn), the info panel (UIBuildInfo), the new sign popup (UINewSign), the
// tutorial (UITutorial), the opening story (UINewbie), the treasure panel (UITreasure) and the end
// view (UIEndView).
using UnityEngine;
using UnityEngine.UI;

public static class MainViews
{
    // Sign slots in GestureResultCode order; each name is its sprite's name.
    static readonly string[] signNames = { "LoveSign", "RainSign", "RaySign", "LightSign", "SoundSign", "WindSign", "GoldSign" };
    // The faith tip's two lines per sign slot: the sign and its faith cost.
    static readonly string[] signTips = { "爱心", "5信仰", "雨露", "10信仰", "雷霆", "10信仰", "圣光", "10信仰", "天籁", "15信仰", "清风", "15信仰", "黄金", "20信仰" };
    // Build buttons in the order of the signs that show them (rain shows the first); each name
    // is BuildType.ToString() + "Btn", as UIMain and UIBuildInfo compare.
    static readonly BuildType[] buildTypes = { BuildType.Food, BuildType.War, BuildType.Medical, BuildType.Culture, BuildType.Pollution, BuildType.Money };
    // Disaster icons in SkillName order 0..6.
    static readonly string[] skillNames = { "Skill_Love", "Skill_Rain", "Skill_Ray", "Skill_Light", "Skill_Sound", "Skill_Wind", "Skill_Gold" };

    public static GameObject UIMainPrefab()
    {
        GameObject root = CanvasViews.UI(null, PrefabName.UIMain.ToString());
        CanvasViews.Stretch(root);
        UIMain main = root.AddComponent<UIMain>();

        RectTransform gesture = Gesture(root);
        // Before the bodies, so that while a tutorial page is up its FoodBtn and ThreatGo are the
        // ones found by name.
        main.uiTutorial = Tutorial(root, main, gesture);

        RectTransform top = Top(root, main);
        RectTransform bottom = Bottom(root, main);
        Button faithTip;
        RectTransform left = Left(root, main, out faithTip);
        Button streamline, stop;
        RectTransform right = Right(root, out streamline, out stop);
        main.bodys = new RectTransform[] { top, bottom, left, right };
        // StreamlineBtn first: UIMain turns btns[0] for the compact layout.
        main.btns = new Button[] { streamline, stop, faithTip };
        main.growthGos = new GameObject[0];
        main.drawedSignImg = CanvasViews.Img(root, "DrawedSignImg");
        main.drawedSignImg.gameObject.SetActive(false);

        // Panels above the bodies. UIBuildInfo must be a direct child of UIMain.
        main.uiBuildInfo = BuildInfo(root);
        foreach (Button btn in main.buildBtns)
        {
            btn.GetComponent<UIBalance>().uiBuildInfo = main.uiBuildInfo;
        }
        main.uiNewSign = NewSign(root, main.signRTs);
        main.uiNewbie = Newbie(root, main);
        main.uiTreasure = Treasure(root, main);
        main.endView = EndView(root, main);
        return root;
    }

    /// <summary>
    /// The drawing panel over the whole screen: a press on GestureRectPanel arms one stroke,
    /// whose points count inside it; the trail follows the stroke in the world.
    /// </summary>
    static RectTransform Gesture(GameObject root)
    {
        Image panel = CanvasViews.Img(root, "GestureRectPanel");
        panel.color = new Color(1f, 1f, 1f, 0f);
        RectTransform rt = CanvasViews.Stretch(panel.gameObject);
        GestureBehaviour gesture = panel.gameObject.AddComponent<GestureBehaviour>();
        panel.gameObject.AddComponent<GestureRectPanel>().gestureBehaviour = gesture;
        gesture.gestureLimitRectBounds = rt;
        gesture.lineMaterial = new Material("GestureLine");
        gesture.particle = Views.Child<ParticleSystem>(panel.gameObject, "GestureParticle");
        gesture.particle.gameObject.AddComponent<TrailRenderer>();
        gesture.particle.gameObject.SetActive(false);
        return rt;
    }

    /// <summary>
    /// Top: day images, era name, target and population, and the build buttons (hidden at y 50,
    /// shown at y -50 below the top edge), each with its UIBalance gauge.
    /// </summary>
    static RectTransform Top(GameObject root, UIMain main)
    {
        GameObject top = CanvasViews.UI(root, "Top");
        RectTransform rt = CanvasViews.Stretch(top);
        main.dayBg = CanvasViews.Img(top, "DayBg");
        main.dayFore = CanvasViews.Img(top, "DayFore");
        main.dayFore.fillAmount = 0f;
        main.timesText = CanvasViews.Label(top, "TimesText");
        main.targetPopText = CanvasViews.Label(top, "TargetPopText");
        CanvasViews.Img(top, "PopIcon");
        main.populationText = CanvasViews.Label(top, "PopulationText");
        CanvasViews.Place(main.populationText, 700, 480, 200, 60);
        main.newPopPosRTF = CanvasViews.UI(top, "NewPopPos").GetComponent<RectTransform>();
        CanvasViews.Place(main.newPopPosRTF, 700, 420, 100, 60);

        GameObject btns = CanvasViews.UI(top, "BuildBtns");
        RectTransform btnsRt = btns.GetComponent<RectTransform>();
        btnsRt.anchorMin = new Vector2(0f, 1f);
        btnsRt.anchorMax = new Vector2(1f, 1f);
        btnsRt.sizeDelta = new Vector2(0f, 0f);
        main.buildBtns = new Button[buildTypes.Length];
        for (int i = 0; i < buildTypes.Length; i++)
        {
            Button btn = CanvasViews.Btn(btns, buildTypes[i] + "Btn");
            RectTransform btnRt = btn.GetComponent<RectTransform>();
            btnRt.anchorMin = new Vector2(0.5f, 1f);
            btnRt.anchorMax = new Vector2(0.5f, 1f);
            CanvasViews.Place(btn, -375 + i * 150, 50, 120, 80);
            UIBalance balance = btn.gameObject.AddComponent<UIBalance>();
            balance.type = buildTypes[i];
            balance.value = CanvasViews.Img(btn.gameObject, "Value");
            balance.value.fillAmount = 0f;
            CanvasViews.Img(btn.gameObject, "Icon");
            main.buildBtns[i] = btn;
        }
        main.selectImg = CanvasViews.Img(top, "SelectImg");
        main.selectImg.gameObject.SetActive(false);
        return rt;
    }

    /// <summary>
    /// Bottom: the buttons of the signs in use and the disaster icons with the threat countdown.
    /// </summary>
    static RectTransform Bottom(GameObject root, UIMain main)
    {
        GameObject bottom = CanvasViews.UI(root, "Bottom");
        RectTransform rt = CanvasViews.Stretch(bottom);
        main.usingSignParent = CanvasViews.UI<HorizontalLayoutGroup>(bottom, "UsingSigns").gameObject;

        UISkills skills = CanvasViews.UI<UISkills>(bottom, "UISkills");
        skills.uiMain = main;
        main.uiSkills = skills;
        skills.gridLayout = CanvasViews.UI<GridLayoutGroup>(skills.gameObject, "Grid");
        skills.skillsGo = new GameObject[skillNames.Length];
        skills.skillsCD = new Image[skillNames.Length];
        Button[] buttons = new Button[skillNames.Length + 1];
        for (int i = 0; i < skillNames.Length; i++)
        {
            buttons[i] = CanvasViews.Btn(skills.gridLayout.gameObject, skillNames[i]);
            skills.skillsCD[i] = CanvasViews.Img(buttons[i].gameObject, "CD");
            skills.skillsGo[i] = buttons[i].gameObject;
            skills.skillsGo[i].SetActive(false);
        }
        Button threat = CanvasViews.Btn(skills.gameObject, "ThreatGo");
        skills.threatGo = threat.gameObject;
        skills.threatIcon = CanvasViews.Img(threat.gameObject, "ThreatIcon");
        skills.threatProgress = CanvasViews.Img(threat.gameObject, "ThreatProgress");
        skills.threatGo.SetActive(false);
        buttons[skillNames.Length] = threat;
        skills.skillsBtn = buttons;
        return rt;
    }

    /// <summary>
    /// Left: the faith bar and number, the faith tip, the drawing hint and the seven sign slots
    /// (shown as signs unlock; child 0 is the glow).
    /// </summary>
    static RectTransform Left(GameObject root, UIMain main, out Button faithTip)
    {
        GameObject left = CanvasViews.UI(root, "Left");
        RectTransform rt = CanvasViews.Stretch(left);
        CanvasViews.Img(left, "FaithBg");
        main.faithFore = CanvasViews.Img(left, "FaithFore");
        main.faithShine = CanvasViews.Img(left, "FaithShine");
        main.faithShine.color = new Color(1f, 1f, 1f, 0f);
        main.faithNumText = CanvasViews.Label(left, "FaithNumText");
        main.drawSignImg = CanvasViews.Img(left, "DrawSignImg");
        CanvasViews.Localized(main.drawSignImg.gameObject, "Text", TextType.signDraw);

        GameObject signs = CanvasViews.UI(left, "Signs");
        main.signRTs = new RectTransform[signNames.Length];
        for (int i = 0; i < signNames.Length; i++)
        {
            Image sign = CanvasViews.Img(signs, signNames[i]);
            CanvasViews.Place(sign, -860, 300 - i * 100, 80, 80);
            CanvasViews.Img(sign.gameObject, "Glow").gameObject.SetActive(false);
            main.signRTs[i] = sign.rectTransform;
            sign.gameObject.SetActive(false);
        }
        main.highSelectSign = CanvasViews.Img(signs, "HighSelectSign");
        main.highSelectSign.gameObject.SetActive(false);

        faithTip = CanvasViews.Btn(left, "FaithTipBtn");
        main.tipLayoutGo = CanvasViews.UI(left, "TipLayout");
        main.tipTexts = new Text[signTips.Length];
        for (int i = 0; i < signTips.Length; i++)
        {
            main.tipTexts[i] = CanvasViews.Label(main.tipLayoutGo, "TipText" + i, signTips[i]);
        }
        main.tipLayoutGo.SetActive(false);
        return rt;
    }

    /// <summary>
    /// Right: StreamlineBtn and StopBtn; stays on screen in the compact layout.
    /// </summary>
    static RectTransform Right(GameObject root, out Button streamline, out Button stop)
    {
        GameObject right = CanvasViews.UI(root, "Right");
        RectTransform rt = CanvasViews.Stretch(right);
        streamline = CanvasViews.Btn(right, "StreamlineBtn");
        stop = CanvasViews.Btn(right, "StopBtn");
        return rt;
    }

    /// <summary>
    /// The info panel: a skill, a building with its gauge and effect text, or free text; its
    /// InfoCloseBtn hides it.
    /// </summary>
    static UIBuildInfo BuildInfo(GameObject root)
    {
        UIBuildInfo info = CanvasViews.UI<UIBuildInfo>(root, "UIBuildInfo");
        GameObject go = info.gameObject;
        CanvasViews.Stretch(go);
        Button close = CanvasViews.Btn(go, "InfoCloseBtn");
        close.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        CanvasViews.Stretch(close.gameObject);
        info.btns = new Button[] { close };
        CanvasViews.Img(go, "InfoBg");

        info.skill = CanvasViews.UI(go, "Skill");
        info.skillName = CanvasViews.Label(info.skill, "SkillName");
        info.skillDescribeText = CanvasViews.Label(info.skill, "SkillDescribeText");

        info.build = CanvasViews.UI(go, "Build");
        info.nameText = CanvasViews.Label(info.build, "NameText");
        info.describeText = CanvasViews.Label(info.build, "DescribeText");
        info.horizontal = CanvasViews.UI<HorizontalLayoutGroup>(info.build, "Horizontal");
        GameObject row = info.horizontal.gameObject;
        info.buildBg = CanvasViews.Img(row, "BuildBg");
        info.buildFore = CanvasViews.Img(row, "BuildFore");
        info.effectText = CanvasViews.Label(row, "EffectText");

        info.other = CanvasViews.UI(go, "Other");
        info.otherTitle = CanvasViews.Label(info.other, "OtherTitle");
        info.otherDescribeText = CanvasViews.Label(info.other, "OtherDescribeText");
        go.SetActive(false);
        return info;
    }

    /// <summary>
    /// The new sign popup: the sign's picture flies to its slot after OKBtn.
    /// </summary>
    static UINewSign NewSign(GameObject root, RectTransform[] signs)
    {
        UINewSign newSign = CanvasViews.UI<UINewSign>(root, "UINewSign");
        GameObject go = newSign.gameObject;
        CanvasViews.Stretch(go);
        newSign.signs = signs;
        newSign.lockImg = CanvasViews.Img(go, "LockImg");
        CanvasViews.Stretch(newSign.lockImg.gameObject);
        newSign.newSignBg = CanvasViews.Img(go, "NewSignBg");
        newSign.newSign = CanvasViews.Img(go, "NewSign");
        newSign.horiLayout = CanvasViews.UI<HorizontalLayoutGroup>(go, "HoriLayout");
        GameObject row = newSign.horiLayout.gameObject;
        newSign.descript1 = CanvasViews.Localized(row, "Descript1", TextType.newSignText);
        newSign.title = CanvasViews.Label(row, "Title");
        newSign.signName = CanvasViews.Label(go, "SignName");
        newSign.descript2 = CanvasViews.Label(go, "Descript2");
        newSign.btns = new Button[] { CanvasViews.Btn(go, "OKBtn", "确定") };
        go.SetActive(false);
        return newSign;
    }

    /// <summary>
    /// The tutorial pages Tutorial1-10 (page 7 holds FoodBtn, page 9 ThreatGo), the tip text,
    /// the disaster shadows, the guide line and CloseBtn (btns[0], hidden on page 1).
    /// </summary>
    static UITutorial Tutorial(GameObject root, UIMain main, RectTransform gesture)
    {
        UITutorial tutorial = CanvasViews.UI<UITutorial>(root, "UITutorial");
        GameObject go = tutorial.gameObject;
        CanvasViews.Stretch(go);
        tutorial.uiMain = main;
        tutorial.gestureRectPanel = gesture;

        Button close = CanvasViews.Btn(go, "CloseBtn", "确定");
        Button food = null;
        Button threat = null;
        tutorial.tutorialsGo = new GameObject[10];
        for (int i = 0; i < tutorial.tutorialsGo.Length; i++)
        {
            GameObject page = CanvasViews.UI(go, "Tutorial" + (i + 1));
            CanvasViews.Stretch(page);
            if (i == 6)
            {
                food = CanvasViews.Btn(page, "FoodBtn");
            }
            else if (i == 8)
            {
                threat = CanvasViews.Btn(page, "ThreatGo");
            }
            page.SetActive(false);
            tutorial.tutorialsGo[i] = page;
        }
        tutorial.btns = new Button[] { close, food, threat };

        tutorial.tipText = CanvasViews.Label(go, "TipText");
        tutorial.showOrHideGo = CanvasViews.UI(go, "ShowOrHideGo");
        tutorial.leftImg = CanvasViews.Img(tutorial.showOrHideGo, "LeftImg");
        tutorial.rightImg = CanvasViews.Img(tutorial.showOrHideGo, "RightImg");
        tutorial.guideLine = CanvasViews.Img(go, "GuideLine").rectTransform;
        CanvasViews.Place(tutorial.guideLine, 0, -300, 4, 0);
        tutorial.guideLine.gameObject.SetActive(false);
        go.SetActive(false);
        return tutorial;
    }

    /// <summary>
    /// The opening story: the lock fades, the lines fade in under TextLayout, then a click on
    /// UINewbie (a button over the screen) gives the first faith.
    /// </summary>
    static UINewbie Newbie(GameObject root, UIMain main)
    {
        Image image = CanvasViews.Img(root, "UINewbie");
        image.color = new Color(1f, 1f, 1f, 0f);
        GameObject go = image.gameObject;
        CanvasViews.Stretch(go);
        UINewbie newbie = go.AddComponent<UINewbie>();
        newbie.btns = new Button[] { go.AddComponent<Button>() };
        newbie.uiMain = main;
        newbie.lockImg = CanvasViews.Img(go, "LockImg");
        newbie.lockImg.color = Color.black;
        CanvasViews.Stretch(newbie.lockImg.gameObject);
        GameObject layout = CanvasViews.UI(go, "TextLayout");
        newbie.textLayout = layout.transform;
        newbie.text = CanvasViews.Label(layout, "Text");
        newbie.text.color = new Color(1f, 1f, 1f, 0f);
        go.SetActive(false);
        return newbie;
    }

    /// <summary>
    /// The chest: six rewards Button1-6 (ids 1-6), each with its text, and CancelBtn.
    /// </summary>
    static UITreasure Treasure(GameObject root, UIMain main)
    {
        UITreasure treasure = CanvasViews.UI<UITreasure>(root, "UITreasure");
        GameObject go = treasure.gameObject;
        CanvasViews.Stretch(go);
        treasure.uiMain = main;
        treasure.modelCamera = Views.Child<Camera>(go, "ModelCamera");
        CanvasViews.Img(go, "TreasureBg");
        treasure.btns = new Button[7];
        treasure.texts = new Text[6];
        for (int i = 0; i < 6; i++)
        {
            treasure.btns[i] = CanvasViews.Btn(go, "Button" + (i + 1));
            treasure.texts[i] = CanvasViews.Label(treasure.btns[i].gameObject, "Text");
        }
        treasure.btns[6] = CanvasViews.Btn(go, "CancelBtn", "取消");
        go.SetActive(false);
        return treasure;
    }

    /// <summary>
    /// Game over: the tip, ReStartBtn and BackBtn.
    /// </summary>
    static UIEndView EndView(GameObject root, UIMain main)
    {
        UIEndView end = CanvasViews.UI<UIEndView>(root, "UIEndView");
        GameObject go = end.gameObject;
        CanvasViews.Stretch(go);
        end.uiMain = main;
        CanvasViews.Img(go, "EndBg");
        end.tipText = CanvasViews.Label(go, "TipText");
        end.btns = new Button[]
        {
            CanvasViews.Btn(go, "ReStartBtn", "重新开始"),
            CanvasViews.Btn(go, "BackBtn", "返回")
        };
        go.SetActive(false);
        return end;
    }
}
