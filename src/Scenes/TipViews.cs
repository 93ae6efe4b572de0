// Views of the small UI prefabs: the UILog window and its pooled lines, the tip window, the tip
// rows that UITipCtrl pools, the using-sign buttons of UIMain, and the faith tokens and population
// numbers that UIEffects pools.
using UnityEngine;
using UnityEngine.UI;

public static class TipViews
{
    /// <summary>
    /// The on-screen log: the last error text and the layout its pooled lines go under.
    /// </summary>
    public static GameObject UILogPrefab()
    {
        GameObject root = CanvasViews.UI(null, PrefabName.UILog.ToString());
        CanvasViews.Stretch(root);
        UILog log = root.AddComponent<UILog>();
        log.debug = CanvasViews.Label(root, "Debug");
        log.textVLayoutGo = CanvasViews.UI(root, "TextVLayout");
        return root;
    }

    public static GameObject UILogTextPrefab()
    {
        GameObject root = CanvasViews.UI(null, PrefabName.UILogText.ToString());
        root.AddComponent<Text>();
        root.AddComponent<UILogText>();
        return root;
    }

    /// <summary>
    /// Confirm/cancel dialog (UICanvas.TipWindow).
    /// </summary>
    public static GameObject UITipWindowPrefab()
    {
        GameObject root = CanvasViews.UI(null, PrefabName.UITipWindow.ToString());
        CanvasViews.Stretch(root);
        UITipWindow window = root.AddComponent<UITipWindow>();
        CanvasViews.Img(root, "Bg");
        window.titleText = CanvasViews.Label(root, "TitleText");
        window.msgText = CanvasViews.Label(root, "MsgText");
        window.btns = new Button[]
        {
            CanvasViews.Btn(root, "ConfirmBtn", "确定"),
            CanvasViews.Btn(root, "CancelBtn", "取消")
        };
        return root;
    }

    /// <summary>
    /// A sign in use: its button (renamed to the sign id by UIUsingSign) undoes the sign.
    /// </summary>
    public static GameObject UIUsingSignPrefab()
    {
        Image image = CanvasViews.Img(null, PrefabName.UIUsingSign.ToString());
        CanvasViews.Place(image, 0, 0, 80, 80);
        GameObject root = image.gameObject;
        UIUsingSign sign = root.AddComponent<UIUsingSign>();
        sign.btn = root.AddComponent<Button>();
        sign.signIcon = CanvasViews.Img(root, "SignIcon");
        return root;
    }

    /// <summary>
    /// A sliding tip: one background per TipType (Msg, Achie, Hist), each with its text; UITip
    /// reads each background's width.
    /// </summary>
    public static GameObject UITipPrefab()
    {
        GameObject root = CanvasViews.UI(null, "UITip");
        CanvasViews.Place(root.transform, 0, 0, 800, 160);
        UITip tip = root.AddComponent<UITip>();

        Image msg = CanvasViews.Img(root, "MsgBg");
        CanvasViews.Place(msg, 0, 0, 800, 80);
        Text msgText = CanvasViews.Label(msg.gameObject, "MsgText");

        Image achie = CanvasViews.Img(root, "AchieBg");
        CanvasViews.Place(achie, 0, 0, 800, 160);
        Text achieText = CanvasViews.Label(achie.gameObject, "AchieText");
        tip.achiePic = CanvasViews.Img(achie.gameObject, "AchiePic");
        tip.rewardsText = CanvasViews.Label(achie.gameObject, "RewardsText");

        Image hist = CanvasViews.Img(root, "HistBg");
        CanvasViews.Place(hist, 0, 0, 800, 160);
        Text histText = CanvasViews.Label(hist.gameObject, "HistText");
        tip.pic = CanvasViews.Img(hist.gameObject, "Pic");

        tip.bgs = new RectTransform[] { msg.rectTransform, achie.rectTransform, hist.rectTransform };
        tip.texts = new Text[] { msgText, achieText, histText };
        return root;
    }

    /// <summary>
    /// A faith token that flies to the faith bar.
    /// </summary>
    public static GameObject UICollectFlamePrefab()
    {
        Image image = CanvasViews.Img(null, "UICollectFlame");
        UICollectFlame flame = image.gameObject.AddComponent<UICollectFlame>();
        flame.rectTransform = image.rectTransform;
        return image.gameObject;
    }

    /// <summary>
    /// A population change number that flies to or past the population counter.
    /// </summary>
    public static GameObject UINewPopulationPrefab()
    {
        GameObject root = CanvasViews.UI(null, "UINewPopulation");
        UINewPopulation pop = root.AddComponent<UINewPopulation>();
        pop.rectTransform = root.GetComponent<RectTransform>();
        pop.newPopulationIcon = CanvasViews.Img(root, "NewPopulationIcon");
        pop.newPopulationText = CanvasViews.Label(root, "NewPopulationText");
        return root;
    }
}
