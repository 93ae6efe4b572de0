/*
 * End-of-game panel that shows a tip text and, on a button click, hides itself and hands restart
 * or back-to-menu to UIMain.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEndView : MonoBehaviour
{
    public Button[] btns;
    public Text tipText;
    public UIMain uiMain;

    void Start()
    {
        UITool.AddBtnsLisener(btns, OnBtnClick);
    }

    public void Tip(string tip)
    {
        tipText.text = tip;
    }

    void Close()
    {
        gameObject.SetActive(false);
    }

    #region 点击事件处理

    /// <summary>
    /// Buttons are told apart by GameObject name, so a renamed ReStartBtn or BackBtn matches no
    /// case. The panel closes before UIMain is called.
    /// </summary>
    void OnBtnClick(GameObject go)
    {
        AudioManager.Instance.PlaySE("游戏内通用点击");
        switch (go.name)
        {
            case "ReStartBtn":
                Close();
                uiMain.OnReStartGame();
                break;
            case "BackBtn":
                Close();
                uiMain.OnEndGameBack();
                break;
        }
    }
    #endregion
}
