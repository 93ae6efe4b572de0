/*
 * Builds the history collection screen. Start creates one UIHistoryCell per configured entry,
 * keyed by id in cellDIc, and gives each cell the shared picture, name and description widgets.
 * showId holds the id shown in the detail area: cells set it when they refresh that area, and
 * PreHistory and NextHistory step it by one with wrap-around. OnEnable shows the unlock
 * percentage, and FreshUIById lets other code refresh one cell's marker through the static
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHistory : MonoBehaviour
{
    public GameObject exponent1;
    public Image exponent1ImgBg;
    public Image exponent1ImgFore;
    public Text exponent1Text;

    public GameObject exponent2;
    public Image exponent2ImgBg;
    public Image exponent2ImgFore;
    public Text exponent2Text;

    public GameObject popInfoGo;

    public Button[] btns;
    public Text unLockNumText;
    public RectTransform content;
    public Image picImg;
    public Text nameText;
    public Text descript;

    public RectTransform selectImg;

    /// <summary>
    /// Written by UIHistoryCell.FreshHistoryUI; it is 0 until the first cell is shown.
    /// </summary>
    [HideInInspector]
    public int showId;

    /// <summary>
    /// Set in Start, so FreshUIById does nothing until the window has started once.
    /// </summary>
    private static UIHistory instance;
    /// <summary>
    /// Ensures that only the first cell from the dictionary enumeration is shown at startup.
    /// </summary>
    private bool isFreshFirst;

    string historyCell = "UIHistoryCell";
    Dictionary<int, UIHistoryCell> cellDIc = new Dictionary<int, UIHistoryCell>();

    /// <summary>
    /// The completion is fresh each time the window opens.
    /// </summary>
    void OnEnable()
    {
        // Rounded up to a whole percent; for example, 7 of 11 unlocked gives 63.6, which is shown
        // as 64%.
        float percent = (float)UserData.historyMap.GetAllUnLockNum() / (float)UserData.historyMap.GetAllNum();
        percent = Mathf.Ceil(percent * 100);
        unLockNumText.text = "完成度" + percent.ToString() + "%";
    }

    void Start()
    {
        instance = this;
        UITool.AddBtnsLisener(btns, OnBtnClick);

        Dictionary<string, SysHistroyConfig> dataDic = SysData.GetHistoryMap();
        GameObject cellPrefab = PrefabManager.Instance.GetPrefab(historyCell);
        foreach (var item in dataDic)
        {
            GameObject historyCellGo = Instantiate(cellPrefab);
            historyCellGo.transform.SetParent(content);
            historyCellGo.transform.localScale = Vector3.one;

            UIHistoryCell uiHistoryCell = historyCellGo.GetComponent<UIHistoryCell>();
            HistoryInfo info = UserData.historyMap.GetHistoryInfoById(item.Value.id);
            uiHistoryCell.SetData(item.Value, info, this);
            // The shared widgets are assigned after SetData, so SetData's own Fresh call only
            // touches the cell's point image.
            uiHistoryCell.picImg = picImg;
            uiHistoryCell.nameText = nameText;
            uiHistoryCell.descript = descript;

            // Keyed by the user record's id, which must be unique because Dictionary.Add throws on
            // a repeat.
            cellDIc.Add(info.id, uiHistoryCell);

            if (!isFreshFirst)
            {
                isFreshFirst = true;
                selectImg.gameObject.SetActive(true);
                // showId is still 0 here, so this cell passes FreshHistoryUI's already-shown
                // check.
                uiHistoryCell.FreshHistoryUI();
            }
        }
    }

    public static void FreshUIById(int id)
    {
        if (instance)
        {
            instance._FreshUIById(id);
        }
    }

    void _FreshUIById(int id)
    {
        if (cellDIc.ContainsKey(id))
        {
            cellDIc[id].Fresh();
        }
    }

    public void PreHistory()
    {
        // Stepping before the first entry wraps to 111. For example, showId 101 gives 100; if 100
        // has no cell, 111 is used instead, and that key must exist or the indexer throws.
        int id = showId - 1;
        if (cellDIc.ContainsKey(id))
        {
            cellDIc[id].FreshHistoryUI();
        }
        else
        {
            id = 111;
            cellDIc[id].FreshHistoryUI();
        }
    }

    public void NextHistory()
    {
        // Mirrors PreHistory: stepping past the last entry wraps to 101, which must be a key.
        int id = showId + 1;
        if (cellDIc.ContainsKey(id))
        {
            cellDIc[id].FreshHistoryUI();
        }
        else
        {
            id = 101;
            cellDIc[id].FreshHistoryUI();
        }
    }

    /// <summary>
    /// The panel hides only inside the ShowBg callback, which then reactivates and shows the menu.
    /// </summary>
    void Close()
    {
        UIMenu uiMenu=UICanvas.Instance.GetUIComponent<UIMenu>();
        uiMenu.ShowBg(() =>
        {
            gameObject.SetActive(false);
            uiMenu.mainGo.SetActive(true);
            uiMenu.Show();
        }, null);
    }
    void ShowHistory()
    {
        if (cellDIc.ContainsKey(showId))
        {
            cellDIc[showId].ShowHistory();
        }
    }


    #region 点击事件处理

    /// <summary>
    /// HistoryImg forwards to the selected cell's ShowHistory, which opens an ending only for
    /// unlocked entries that IsShow accepts.
    /// </summary>
    void OnBtnClick(GameObject go)
    {
        AudioManager.Instance.PlaySE("menuClick");
        switch (go.name)
        {
            case "CloseBtn":
                Close();
                break;
            case "HistoryImg":
                ShowHistory();
                break;
        }
    }
    #endregion
}
