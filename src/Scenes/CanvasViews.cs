// Views of the UI prefabs that PrefabManager holds by name: UICanvas (made by
// GameManager.InitUICanvas) with its windows UIMain, UIMenu and UILog, and the small prefabs the
// scripts instantiate or pool. Builders of the windows are in MainViews, MenuViews and TipViews;
// the helpers below make UI objects (each with a RectTransform) for all of them.
using UnityEngine;
using UnityEngine.UI;

public static class CanvasViews
{
    public static void Register()
    {
        Views.Prefab(PrefabName.UICanvas.ToString(), UICanvasPrefab);
        Views.Prefab(PrefabName.UIMain.ToString(), MainViews.UIMainPrefab);
        Views.Prefab(PrefabName.UIMenu.ToString(), MenuViews.UIMenuPrefab);
        Views.Prefab(PrefabName.UILog.ToString(), TipViews.UILogPrefab);
        Views.Prefab(PrefabName.UILogText.ToString(), TipViews.UILogTextPrefab);
        Views.Prefab(PrefabName.UITipWindow.ToString(), TipViews.UITipWindowPrefab);
        Views.Prefab(PrefabName.UIUsingSign.ToString(), TipViews.UIUsingSignPrefab);
        Views.Prefab("UITip", TipViews.UITipPrefab);
        Views.Prefab("UICollectFlame", TipViews.UICollectFlamePrefab);
        Views.Prefab("UINewPopulation", TipViews.UINewPopulationPrefab);
        Views.Prefab("UIHistoryCell", MenuViews.UIHistoryCellPrefab);
        Views.Prefab("UIAchievementCell", MenuViews.UIAchievementCellPrefab);
    }

    /// <summary>
    /// The root canvas. UICanvas.Start adds the windows UIMain, UIMenu and UILog under it; the
    /// effects layer, the tips and the test panel are part of it.
    /// </summary>
    static GameObject UICanvasPrefab()
    {
        GameObject root = UI(null, PrefabName.UICanvas.ToString());
        // Calls wired in the inspector: the test panel's slider.
        ViewCalls calls = root.AddComponent<ViewCalls>();
        root.AddComponent<Canvas>();
        root.AddComponent<CanvasScaler>();
        UICanvas canvas = root.AddComponent<UICanvas>();

        // The top text, which UICanvas.Start moves above the windows.
        canvas.text = Label(root, "Text").transform;

        GameObject effects = UI(root, "UIEffects");
        Stretch(effects);
        effects.AddComponent<UIEffects>();

        TipCtrl(root);
        Test(root, calls);
        return root;
    }

    /// <summary>
    /// The message tips (pooled UITip rows under VLayout) and the achievement popup with its
    /// model camera and CloseBtn.
    /// </summary>
    static void TipCtrl(GameObject root)
    {
        UITipCtrl ctrl = UI<UITipCtrl>(root, "UITipCtrl");
        Stretch(ctrl.gameObject);
        GameObject go = ctrl.gameObject;
        ctrl.vLayoutTf = UI(go, "VLayout").transform;
        ctrl.modelCamera = Views.Child<Camera>(go, "ModelCamera");

        ctrl.achiTip = UI(go, "AchiTip");
        Img(ctrl.achiTip, "AchiBg");
        ctrl.achiePic = Img(ctrl.achiTip, "AchiePic");
        ctrl.achieText = Label(ctrl.achiTip, "AchieText");
        ctrl.btns = new Button[] { Btn(ctrl.achiTip, "CloseBtn", "确定") };
        ctrl.achiTip.SetActive(false);
    }

    /// <summary>
    /// TestLevelBtn opens the view with the music level buttons and the offset time slider, whose
    /// change calls UITest.SetOffsetTime.
    /// </summary>
    static void Test(GameObject root, ViewCalls calls)
    {
        UITest test = UI<UITest>(root, "UITest");
        GameObject go = test.gameObject;
        Button open = Btn(go, "TestLevelBtn", "测试");
        // UITest.Start shows it.
        open.gameObject.SetActive(false);

        test.view = UI(go, "View");
        Img(test.view, "ViewBg");
        Button level1 = Btn(test.view, "Level1Btn", "Level1");
        Button level2 = Btn(test.view, "Level2Btn", "Level2");
        Button level3 = Btn(test.view, "Level3Btn", "Level3");
        Button close = Btn(test.view, "CloseBtn", "关闭");
        test.btns = new Button[] { open, level1, level2, level3, close };

        test.offsetTimeSlider = UI<Slider>(test.view, "OffsetTimeSlider");
        test.offsetTimeSlider.minValue = 0f;
        test.offsetTimeSlider.maxValue = 5f;
        // A press or drag sets the value from the pointer's place along the width.
        Place(test.offsetTimeSlider, 0, -100, 500, 40);
        test.timeText = Label(test.view, "TimeText");
        calls.Add(test.offsetTimeSlider, test, "SetOffsetTime");
        test.view.SetActive(false);
    }

    // ---- helpers for the UI views ----

    /// <summary>
    /// A UI object (with a RectTransform) under parent, or at the root.
    /// </summary>
    public static GameObject UI(GameObject parent, string name)
    {
        GameObject go = Views.Child(parent, name);
        if (go.GetComponent<RectTransform>() == null)
        {
            go.AddComponent<RectTransform>();
        }
        return go;
    }

    public static T UI<T>(GameObject parent, string name) where T : Component
    {
        return UI(parent, name).AddComponent<T>();
    }

    /// <summary>
    /// Stretches a UI object over its parent's rectangle.
    /// </summary>
    public static RectTransform Stretch(GameObject go)
    {
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.sizeDelta = Vector2.zero;
        rt.anchoredPosition = Vector2.zero;
        return rt;
    }

    /// <summary>
    /// Places a UI object: anchored position and size in its parent.
    /// </summary>
    public static RectTransform Place(Component c, float x, float y, float w, float h)
    {
        RectTransform rt = c.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    /// <summary>
    /// A Text; text is the static string a scene would hold (null: the scripts set it).
    /// </summary>
    public static Text Label(GameObject parent, string name, string text = null)
    {
        Text label = UI<Text>(parent, name);
        if (text != null)
        {
            label.text = text;
        }
        return label;
    }

    /// <summary>
    /// A Text filled in by LocalizationListener from the current language's key.
    /// </summary>
    public static Text Localized(GameObject parent, string name, TextType key)
    {
        Text label = Label(parent, name);
        label.gameObject.AddComponent<LocalizationListener>().key = key;
        return label;
    }

    /// <summary>
    /// An Image with a blank placeholder sprite named after the object.
    /// </summary>
    public static Image Img(GameObject parent, string name)
    {
        Image image = UI<Image>(parent, name);
        image.sprite = new Sprite(name);
        return image;
    }

    /// <summary>
    /// A Button on an Image, with a child "Text" holding label when one is given.
    /// </summary>
    public static Button Btn(GameObject parent, string name, string label = null)
    {
        Image image = Img(parent, name);
        Button button = image.gameObject.AddComponent<Button>();
        if (label != null)
        {
            Label(button.gameObject, "Text", label);
        }
        return button;
    }

    /// <summary>
    /// An Animator whose states are the given clips; the first is the default state.
    /// </summary>
    public static Animator Anim(GameObject go, string name, params AnimationClip[] clips)
    {
        Animator animator = go.AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController(name, clips);
        return animator;
    }
}
