/*
 * Builds the achievement window: one cell per system achievement, with each cell's progress and an
 * optional "hide done" filter taken from user data. Start makes the cells under content and keeps
 * them in uiMap by achievement id. OnEnable refreshes the done count and every cell on each
 * reopen, and SetShowOrHideDone reapplies the filter. Other code can refresh one cell through the
 * static FreshUIById, which routes through Instance once Start has run. The filter choice is kept
 * in PlayerPrefs, and closing clears the canvas camera before handing back to the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIAchievement : MonoBehaviour
{

    public Button[] btns;
    public Text unLockNumText;
    public Image selectImg;
    public RectTransform content;
    public Camera modelCamera;
    bool isHideDone = false;
    string achievementCell = "UIAchievementCell";
    /// <summary>
    /// Keyed by achievement id; Add throws if two configs share an id, so ids must be unique across
    /// the config map.
    /// </summary>
    Dictionary<int, UIAchievementCell> uiMap = new Dictionary<int, UIAchievementCell>();
    private string isHideDoneKey = "ShowOrHideDone";
    private static UIAchievement Instance;
    private void OnDisable()
    {
        // 隐藏的时候设置为overlay渲染模式
        UICanvas.Instance.SetCanvasRenderMode(1);
    }
    /// <summary>
    /// The done count, each cell's progress and the hide-done choice are fresh each time the
    /// window opens; the cells are made at the first Start, which comes after this.
    /// </summary>
    private void OnEnable()
    {
        unLockNumText.text = UserData.achievementMap.GetAllDoneNum() + "/" + UserData.achievementMap.GetAllNum();
        foreach (KeyValuePair<int, UIAchievementCell> item in uiMap)
        {
            item.Value.FreshDoneProgress();
        }
        SetShowOrHideDone();
    }

    void Start()
    {
        // Orthographic size is half the view height in world units, so half the screen height
        // gives one unit per pixel; for example a 1080 pixel screen gives 540. The division is
        // integer, so 1081 also gives 540.
        modelCamera.orthographicSize = Screen.height / 2;
        // GetInt returns 0 for a key that was never saved, so the filter starts off on first run.
        isHideDone = PlayerPrefs.GetInt(isHideDoneKey) == 0 ? false : true;
        selectImg.gameObject.SetActive(isHideDone);
        // Until this runs, FreshUIById calls do nothing.
        Instance = this;
        UITool.AddBtnsLisener(btns, OnBtnClick);
        Dictionary<string, SysAchievementConfig> achievementMap = SysData.GetAchievementMap();
        GameObject uiCell = PrefabManager.Instance.GetPrefab(achievementCell);
        foreach (KeyValuePair<string, SysAchievementConfig> item in achievementMap)
        {
            GameObject go = Instantiate(uiCell);
            go.transform.SetParent(content);
            go.transform.localScale = Vector3.one;
            UIAchievementCell cell = go.GetComponent<UIAchievementCell>();
            AchievementInfo achievementInfo = UserData.achievementMap.GetAchievementInfoById(item.Value.id);
            cell.SetData(item.Value, achievementInfo);
            uiMap.Add(item.Value.id, cell);
            // OnEnable has already run before this Start with an empty uiMap, so the filter must
            // be applied here while each cell is created.
            if (isHideDone && achievementInfo.isDone)
            {
                go.SetActive(false);
            }
        }
    }

    public void _FreshUIById(int id)
    {
        // Ids without a cell are ignored.
        if (uiMap.ContainsKey(id))
        {
            uiMap[id].FreshDoneProgress();
        }
    }


    public static void FreshUIById(int id)
    {
        if (Instance)
        {
            Instance._FreshUIById(id);
        }
    }
    public void SetShowOrHideDone()
    {
        if (isHideDone)
        {
            foreach (KeyValuePair<int, UIAchievementCell> item in uiMap)
            {
                if (item.Value.IsDone())
                {
                    item.Value.gameObject.SetActive(false);
                }
                else
                {
                    item.Value.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            foreach (KeyValuePair<int, UIAchievementCell> item in uiMap)
            {
                item.Value.gameObject.SetActive(true);
            }
        }
        // 刷新宽度
        content.gameObject.SetActive(false);
        // Turning content off and on again makes its layout rebuild, so the list resizes to only
        // the cells left visible.
        content.gameObject.SetActive(true);
    }

    void Close()
    {
        // Setting mode 3 only clears the canvas camera; OnDisable of this window then puts the
        // canvas back to overlay once the background callback hides it.
        UIMenu uiMenu = UICanvas.Instance.GetUIComponent<UIMenu>();
        // 设置相机为空
        UICanvas.Instance.SetCanvasRenderMode(3);
        // 隐藏背景
        uiMenu.ShowBg(() =>
        {
            gameObject.SetActive(false);
            uiMenu.mainGo.SetActive(true);
            uiMenu.Show();
        });
    }

    private void OnBtnClick(GameObject go)
    {
        AudioManager.Instance.PlaySE("menuClick");
        // Buttons are told apart by GameObject name; any other name only plays the click sound.
        switch (go.name)
        {
            case "CloseBtn":
                Close();
                break;
            case "ShowOrHideDoneBtn":
                isHideDone = !isHideDone;
                selectImg.gameObject.SetActive(isHideDone);
                // Saved at once as 1 or 0, the same values Start reads back.
                PlayerPrefs.SetInt(isHideDoneKey, isHideDone ? 1 : 0);
                SetShowOrHideDone();
                break;
        }
    }
}
