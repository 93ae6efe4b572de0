/*
 * Announces newly unlocked signs and keeps the row of unlocked sign icons in step with the saved
 * faith code. Show turns the code into a zero-based index and compares it with curSignIndex; a new
 * index pops up a large centred icon with localized text. The OK button fades the text, shrinks
 * the icon onto its slot in the row and reveals that slot. LoadConfig restores the row without an
 * announcement, and OnRemove clears it. DoFullSign greys or highlights each icon by whether
 * current faith covers its configured cost.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINewSign : MonoBehaviour
{
    public RectTransform[] signs;
    public HorizontalLayoutGroup horiLayout;
    public Image lockImg;
    public Image newSignBg;
    public Image newSign;
    public Text title;
    public Text descript1;
    public Text signName;
    public Text descript2;
    public Button[] btns;

    private static UINewSign instance;
    private bool isInitDoTweener;
    private bool isInit;
    private bool isShowing;
    private int curSignIndex = -1;

    /// <summary>
    /// The popup icon starts at 405x405 at the canvas centre and shrinks to 120x120 at its slot.
    /// </summary>
    private Vector2 signStartSize = Vector2.one * 405f;
    private Vector2 signEndSize = Vector2.one * 120f;

    private float thisGoScaleTime = 0.5f;
    private float fadeTime = 1f;
    private float doFadeDelayTime = 3f;

    private float newSignDoSizeOrPosTime = 1f;
    /// <summary>
    /// Sum of the three durations: 1 + 3 + 1 = 5 seconds.
    /// </summary>
    private float doTime
    {
        get
        {
            return fadeTime+ doFadeDelayTime+ newSignDoSizeOrPosTime;
        }
    }

    /// <summary>
    /// Tween id used to find and kill blur tweens through DOTween.TweensById.
    /// </summary>
    private string blur_Radius = "blur_Radius";
    /// <summary>
    /// One flag per sign, seven in all, true while the icon is shown as unaffordable; DoFullSign
    /// plays its highlight only on the change to affordable.
    /// </summary>
    private bool[] signReFullArr = new bool[] { true, true, true, true, true, true, true };

    void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        UITool.AddBtnsLisener(btns, OnBtnClick);
    }

    public void LoadConfig()
    {
        instance = this;
        Debug.Log("LoadConfig:" + UserData.gameInfo.GetCurGameTime());
        if (!isInit)
        {
            isInit = true;
        }

        // The faith code is 1-based: code 3 gives index 2 and shows slots 0 to 2.
        var signNum = UserData.signInfo.GetCurFaithCode() - 1;
        // As Show() keeps it, so the next day does not announce the saved sign again.
        curSignIndex = signNum;
        ShowSign(signNum);
    }

    private void ShowSign(int highIndex)
    {
        // Out-of-range indexes are ignored; a code of 0 gives -1 and shows nothing.
        if (highIndex < 0)
            return;
        if (highIndex > signs.Length - 1)
            return;

        Debug.Log("显示神迹");
        // Activates every slot up to and including highIndex and leaves higher slots as they are.
        for (var i = 0; i < highIndex + 1; i++)
        {
            signs[i].gameObject.SetActive(true);
        }
    }

    private void HideAllSign()
    {
        Debug.Log("隐藏神迹");
        for (var i = 0; i < signs.Length; i++)
        {
            signs[i].gameObject.SetActive(false);
            // Kills the icon tween and its child's scale tween, so a pending DoFullSign highlight
            // cannot finish later.
            signs[i].GetComponent<Image>().DOKill();
            var sign = signs[i].GetChild(0);
            sign.gameObject.SetActive(false);
            sign.DOKill();
        }
    }

    private void KillBlurAndGlowTween()
    {
        var ts = DOTween.TweensById(blur_Radius);
        // The null check covers the case where no tween carries the id.
        if (ts != null)
        {
            for (var i = 0; i < ts.Count; i++)
            {
                ts[i].Kill();
            }
        }
    }

    public void Show()
    {
        if (!instance)
        {
            instance = this;
        }

        if (!isInit)
        {
            isInit = true;
        }

        var signType = UserData.signInfo.GetCurFaithCode();
        signType--;
        // A repeated index returns early, so one code is announced once; after Remove sets -1, the
        // current sign is announced again.
        if (curSignIndex == signType)
            return;
        curSignIndex = signType;

        if (curSignIndex < 0 || curSignIndex > signs.Length - 1)
        {
            Debug.LogError("神迹索引超出界线");
            return;
        }

        ShowNewSign(curSignIndex);
    }

    private void ShowNewSign(int index)
    {
        // If an announcement is still running, slots up to index minus one (floored at 0) are
        // revealed directly and the old tweens are killed before the popup is reused.
        if (isShowing)
        {
            var i = index - 1;
            if (i < 0)
                i = 0;
            ShowSign(i);
            KillTween();
        }

        AudioManager.Instance.PlaySE("新神迹出现").PlaySE("新欲望图标出现");
        var curOrder = index - 1;

        // Passes index minus one, which is -1 for the first sign.
        UICanvas.Instance.GetUIComponent<UIMain>().ShowBuildBtnByIndex(curOrder);

        isShowing = true;
        SetData(index);

        // The popup grows from zero to full size over 0.5 s.
        gameObject.transform.localScale = Vector3.zero;
        gameObject.transform.DOScale(Vector3.one, thisGoScaleTime);
    }

    private void HideNewSign(int index)
    {
        // The OK button is hidden first, so the hide cannot be started twice.
        btns[0].gameObject.SetActive(false);

        if (index < 0)
            index = 0;

        // Text and background fade over fadeTime. The icon's size and position tweens wait that
        // same delay, so the icon moves only once the text is gone and reaches its slot at 1 + 1 =
        // 2 s.
        newSignBg.DOFade(0f, fadeTime).SetEase(Ease.InExpo).OnComplete(() =>
        {
            lockImg.gameObject.SetActive(false);
        });
        title.DOFade(0f, fadeTime).SetEase(Ease.InExpo);
        descript1.DOFade(0f, fadeTime).SetEase(Ease.InExpo);
        signName.DOFade(0f, fadeTime).SetEase(Ease.InExpo);
        descript2.DOFade(0f, fadeTime).SetEase(Ease.InExpo);
        newSign.rectTransform.DOSizeDelta(signEndSize, newSignDoSizeOrPosTime).SetDelay(fadeTime);
        newSign.rectTransform.DOAnchorPos(signs[index].anchoredPosition, newSignDoSizeOrPosTime).SetDelay(fadeTime).OnComplete(() =>
        {
            // The popup closes and the real slot appears only after the icon lands. The first sign
            // then opens Tutorial1; the second opens Tutorial7 and marks it done.
            gameObject.SetActive(false);
            signs[index].gameObject.SetActive(true);
            isShowing = false;
            if (index == 0)
            {
                UICanvas.Instance.GetUIComponent<UIMain>().uiTutorial.Show(TutorialTyep.Tutorial1);
            }
            else if (index == 1)
            {
                UICanvas.Instance.GetUIComponent<UIMain>().uiTutorial.Show(TutorialTyep.Tutorial7);
                UserData.tutorialInfo.DoneTutorial((int)TutorialTyep.Tutorial7);
            }
        });
    }

    public static void OnRemove()
    {
        // Set before the instance check, so it happens even when no instance exists.
        MainCamera.blurAndGlowActive = true;
        if (instance)
        {
            instance.Remove();
        }
    }

    private void Remove()
    {
        // There is nothing to undo until Show or LoadConfig has set isInit.
        if (!isInit)
            return;
        isShowing = false;
        curSignIndex = -1;

        KillTween();
        HideAllSign();
    }

    private void KillTween()
    {
        KillBlurAndGlowTween();
        gameObject.transform.DOKill();
        newSignBg.DOKill();
        title.DOKill();
        descript1.DOKill();
        signName.DOKill();
        descript2.DOKill();
        newSign.rectTransform.DOKill();
    }

    private void SetData(int index)
    {
        SetTextByIndex(index);

        gameObject.SetActive(true);
        lockImg.gameObject.SetActive(true);
        btns[0].gameObject.SetActive(true);
        newSignBg.color = Color.white;
        descript1.color = Color.white;
        descript2.color = Color.white;
        title.color = Utility.SetColorA(title.color, 1f);
        signName.color = Utility.SetColorA(title.color, 1f);

        // The popup sprite is looked up by the slot object's name.
        newSign.sprite = SpriteManager.Instance.GetSprite(signs[index].name);
        newSign.rectTransform.sizeDelta = signStartSize;
        newSign.rectTransform.anchoredPosition = UICanvas.Instance.GetResolution() / 2f;
    }

    private void SetTextByIndex(int index)
    {
        var configId = index + 1;
        var textColor = Color.white;
        // index + 1 is cast to GestureResultCode, and its name keys the localized entry. Without a
        // match, the texts keep their previous content and the colour falls back to white.
        var s = ((GestureResultCode)configId).ToString();
        if (Localization.text.signInfo.ContainsKey(s))
        {
            var config = Localization.text.signInfo[s];
            title.text = config["title"];
            signName.text = config["signName"];
            descript2.text = config["descript"];

            textColor = Utility.HexToColor(config["color"]);
        }

        title.color = textColor;
        signName.color = textColor;

        GameManager.Instance.DelayDo(() =>
        {
            // Toggling spacing between 0 and 1 on a zero-delay DelayDo changes a layout property
            // after the new text is set, so the group lays itself out again.
            horiLayout.spacing = horiLayout.spacing == 0f ? 1f : 0f;
        }, 0f);
    }

    public void DoFullSign()
    {
        float faithNum = UserData.gameInfo.faithNum;
        Dictionary<string, int> baseSign = SysData.gameConfig.baseSignConsume;
        // Checks codes 1 to 7, which requires seven entries in signs; a code missing from
        // baseSignConsume is skipped.
        for (int i = 1; i < 8; i++)
        {
            string s = ((GestureResultCode)i).ToString();
            if (baseSign.ContainsKey(s))
            {
                int signConsume = baseSign[s];
                if (faithNum < signConsume)
                {
                    // When unaffordable, the flag is set and the AlphaBlended material is applied
                    // on every call.
                    signReFullArr[i - 1] = true;
                    Image image = signs[i - 1].GetComponent<Image>();
                    image.material = MateralManager.Instance.GetMaterial("AlphaBlended");
                }
                else
                {
                    // Only the first affordable call after an unaffordable one clears the material
                    // and scales the child to 1.5 over 0.5 s, then hides it. For example, a cost
                    // of 12 with faith 10 greys the icon, and faith rising to 15 plays the
                    // highlight once.
                    if (signReFullArr[i - 1])
                    {
                        int curIndex = i - 1;
                        signReFullArr[curIndex] = false;
                        Image image = signs[curIndex].GetComponent<Image>();
                        image.material = null;

                        Transform ts = signs[curIndex].GetChild(0);
                        ts.gameObject.SetActive(true);
                        ts.localScale = Vector3.one;
                        ts.DOKill();
                        ts.DOScale(Vector3.one * 1.5f, 0.5f).OnComplete(() =>
                        {
                            ts.gameObject.SetActive(false);
                        });
                    }
                }
            }
        }
    }

    private void OnBtnClick(GameObject go)
    {
        // The click sound plays for any button, but only OKBtn acts, hiding the current sign.
        AudioManager.Instance.PlaySE("游戏内通用点击");
        switch (go.name)
        {
            case "OKBtn":
                HideNewSign(curSignIndex);
                break;
        }
    }


}
