/*
 * Plays the first-launch intro, but only when the tutorial data reports a first play. It consumes
 * that flag, hides the main UI bodies and fades out a lock image. It then fades in three story
 * lines one second apart. A button click is accepted only after the last line finishes; it grants
 * the starting faith and plays the flame collect effect. Close later waits 2 seconds before
 * restoring the game state and the remaining UI.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINewbie : MonoBehaviour
{
    public Button[] btns;
    public UIMain uiMain;
    public Image lockImg;
    public Text text;
    public Transform textLayout;
    private bool isCanShowGetFaith;

    void Start()
    {
        UITool.AddBtnsLisener(btns, OnBtnClick);
    }

    public void Show()
    {
        if (!UserData.tutorialInfo.IsFirstPlayGame())
        {
            return;
        }
        // 定位Bug --- 先使用isGaming = false,确保选神迹面板能弹出来
        UserData.gameInfo.isGaming = false;
        // The flag is consumed before any animation, so a second call to Show returns early.
        UserData.tutorialInfo.SetIsFirstPlayGame();

        uiMain.SetBodysActive(false);
        gameObject.SetActive(true);
        lockImg.DOFade(0f, 2f).SetUpdate(true).OnComplete(() =>
        {
            ShowText();
        });
    }

    private void ShowText()
    {
        string[] str =new string[] { "混沌黑暗中，微弱的火光唤醒了“你”。",
            "2个小人围着篝火载歌载舞，“你”听到了他们内心的诉求。",
            "他们在为“你”奉献信仰，期望“你”能展现神迹引导他们走向光明。"
        };

        for (var i = 0; i < str.Length; i++)
        {
            Text textCom = null;
            if (i == 0)
            {
                text.text = str[i];
                textCom = text;
            }
            else
            {
                GameObject go = Instantiate(text.gameObject);
                go.transform.SetParent(textLayout);
                go.transform.localScale = Vector3.one;

                textCom = go.GetComponent<Text>();
                textCom.text = str[i];
            }
            // A delay of i seconds staggers the lines to start at 0, 1 and 2 s, so the last
            // completes at 3 s and unlocks the click.
            var fade = textCom.DOFade(1f, 1f).SetDelay(i* 1f);
            if (i == str.Length - 1)
            {
                fade.OnComplete(() =>
                {
                    isCanShowGetFaith = true;
                });
            }
        }
    }

    private void ShowGetFaith()
    {
        var count = textLayout.childCount;
        for (var i = 0; i < count; i++)
        {
            var text = textLayout.GetChild(i).GetComponent<Text>();
            text.DOFade(0f, 1f);
        }

        uiMain.ShowFaithBody();
        UserData.gameInfo.UpdateFaithNum(-2);
        // The collect effect receives two entries of 1.
        var carryFaithNums = new List<int>();
        carryFaithNums.Add(1);
        carryFaithNums.Add(1);
        UIEffects.Instance.PlayCollectFlameEffect(carryFaithNums);
    }

    public void Close()
    {
        GameManager.Instance.DelayDo(() =>
        {
            OnClose();
        }, 2);
    }

    private void OnClose()
    {
        // Sets isGaming back to true, reversing the reset made in Show.
        UserData.gameInfo.isGaming = true;
        AudioManager.Instance.PlayBGM();
        uiMain.ShowOtherBody();
        gameObject.SetActive(false);
        FactoryManager.Instance.OnFirstPlayGameUpdateAni();
    }

    private void OnBtnClick(GameObject go)
    {
        if (isCanShowGetFaith)
        {
            AudioManager.Instance.PlaySE("游戏内通用点击");
            // Cleared before ShowGetFaith so further clicks do nothing.
            isCanShowGetFaith = false;
            ShowGetFaith();
        }
    }
}
