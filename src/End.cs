/*
 * Shows one of the end screens and restores the previous UI when the player clicks through.
 * ShowEnd hides the game view and the main and effects panels, remembering their active states;
 * Close puts them back. Without openGo it is a game-over sequence: the game stops and the texts
 * fade in one by one. With openGo, time keeps running, and on close time is paused and openGo is
 * shown again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class End : MonoBehaviour {
    public static End Instance;
    public Button[] btns;
    public Image cliclBtnImg;
    public Transform textLayout;
    public Text tipText;
    public Text textDay;
    public Text textEnd;
    public Text[] descripts;

    public GameObject canvas;
    public GameObject game;

    public GameObject[] ends;

    GameObject openGo;//使用遗物结束灾难
    int endId;

    UIMain uiMain;
    UIEffects effects;
    bool uiMainPreActive;
    /// <summary>
    /// Active states captured in ShowEnd so that Close can restore each panel as it was.
    /// </summary>
    bool effectsPreActive;

    bool isTimer;
    float time;
    /// <summary>
    /// Seconds of unscaled time before a click may close the game-over sequence.
    /// </summary>
    float duration = 10;
    private int clicktimes;

    void Start() {
        Instance = this;

        UITool.AddBtnsLisener(btns, OnBtnClick);
    }

    private void Update()
    {
        if (isTimer)
        {
            time += Time.unscaledDeltaTime;
        }
    }

    public void ShowEnd(int endId, GameObject openGo = null)
    {
        // A null entry makes the call do nothing, and an index past the array throws.
        if (ends[endId])
        {
            tipText.text = string.Empty;
            clicktimes = 0;
            time = 0;
            this.endId = endId;
            this.openGo = openGo;
            ends[endId].SetActive(true);
            if (openGo)
            {
                // In openGo mode the click overlay is fully transparent and no timer runs, so
                // IsClose counts clicks instead.
                cliclBtnImg.color = cliclBtnImg.color.SetColorA(0);
                Time.timeScale = 1;
                openGo.SetActive(false);
                isTimer = false;
                textLayout.gameObject.SetActive(false);
            }
            else
            {
                cliclBtnImg.color = cliclBtnImg.color.SetColorA(0.6f);
                isTimer = true;
                GameManager.Instance.StopGame();
                textLayout.gameObject.SetActive(true);
                InitTexts();
            }
            canvas.SetActive(true);
            game.SetActive(false);

            uiMain = UICanvas.Instance.GetUIComponent<UIMain>();
            if (uiMain)
            {
                uiMainPreActive = uiMain.gameObject.activeSelf;
                uiMain.gameObject.SetActive(false);
            }
            effects = UICanvas.Instance.GetUIComponent<UIEffects>();
            if (effects)
            {
                effectsPreActive = effects.gameObject.activeSelf;
                effects.gameObject.SetActive(false);
            }
            UIMenu menu = UICanvas.Instance.GetUIComponent<UIMenu>();
            if (menu) menu.HideMenuView();
        }
    }

    void InitTexts()
    {
        tipText.text = "点击屏幕结束游戏";
        tipText.color = tipText.color.SetColorA(0);
        textEnd.text = "文明毁灭";
        textEnd.color = textEnd.color.SetColorA(0);
        textDay.text = SysData.GetEraConfigById(UserData.gameInfo.gameTimes).name + " " + UserData.gameInfo.GetDayStr();
        textDay.color = textDay.color.SetColorA(0);
        // Descriptions are keyed by endId plus 100 as a string, so end 3 looks up "103". Lines
        // beyond the available slots are dropped, and unused slots are hidden.
        string key = (endId + 100).ToString();
        if (Localization.text.endDescript.ContainsKey(key))
        {
            var list = Localization.text.endDescript[key];
            for (int i = 0; i < descripts.Length; i++)
            {
                if (i >= list.Count)
                {
                    descripts[i].gameObject.SetActive(false);
                }
                else
                {
                    descripts[i].gameObject.SetActive(true);
                    descripts[i].text = list[i];
                    descripts[i].color = descripts[i].color.SetColorA(0);
                }
            }
        }
        else
        {
            for (int i = 0; i < descripts.Length; i++)
            {
                descripts[i].gameObject.SetActive(false);
            }
        }
        List<Text> texts = new List<Text>();
        for (int i = 0; i < descripts.Length; i++)
        {
            if (descripts[i].gameObject.activeSelf)
            {
                texts.Add(descripts[i]);
            }
        }
        texts.Add(textDay);
        texts.Add(textEnd);
        texts.Add(tipText);
        // Each text starts its one-second fade i seconds in. With two descriptions, the tip is the
        // fifth text, starts at four seconds and finishes at five. Its completion pushes time past
        // duration, so a click can close before the ten seconds are up.
        for (int i = 0; i < texts.Count; i++)
        {
            var t = texts[i].DOFade(1, 1).SetDelay(i * 1);
            if (i == texts.Count - 1)
            {
                t.OnComplete(delegate
                {
                    time = duration + 1;
                });
            }
        }
    }

    /// <summary>
    /// In click mode every call counts a click, and it returns true from the second click onward.
    /// </summary>
    bool IsClose()
    {
        if (isTimer)
        {
            if (time > duration)
            {
                return true;
            }
        }
        else
        {
            tipText.text = "点击屏幕结束游戏";
            clicktimes++;
            if (clicktimes > 1) return true;
        }
        return false;
    }

    void Close()
    {
        ends[endId].SetActive(false);
        endId = 0;
        canvas.SetActive(false);
        game.SetActive(true);
        if (uiMain)
        {
            uiMain.gameObject.SetActive(uiMainPreActive);
        }
        if (effects)
        {
            effects.gameObject.SetActive(effectsPreActive);
        }

        if (openGo)
        {
            // Pauses time again when returning to openGo, undoing the timeScale of 1 set in
            // ShowEnd.
            Time.timeScale = 0;
            openGo.SetActive(true);
        }
        else
        {
            uiMain.OnStop();
        }
        openGo = null;
    }

    void OnBtnClick(GameObject go)
    {
        switch (go.name)
        {
            case "ClickBtn":
                if(IsClose()) Close();
                break;
        }
    }

}
