/*
 * Debug panel whose buttons switch between three background music levels and show or hide the
 * view, with a slider that sets a game time offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITest : MonoBehaviour {

	public Button[] btns;
	public GameObject view;
	public Slider offsetTimeSlider;
	public Text timeText;

	void Start () {
        UITool.AddBtnsLisener(btns, OnBtnClick);
        btns[0].gameObject.SetActive(true);
        // The slider holds half the offset: a stored 3 shows as 1.5, and SetOffsetTime doubles it
        // back to 3 and shows "3 s".
        offsetTimeSlider.value = PlayerPrefs.GetFloat( "offsetTime" ) / 2;
    }

    void ShowUI() {
		view.SetActive(true);
	}

	void HideUI() {
		view.SetActive(false);
	}

    // 设置偏移时间
    public void SetOffsetTime() {
        float value = offsetTimeSlider.value * 2;
        UserData.gameInfo.SetOffsetTime(value);
        timeText.text = value.ToString() + " s";
    }

    private void OnBtnClick(GameObject go) {

        switch( go.name ) {

            case "Level1Btn":
                AudioManager.Instance.BGMLevel1();
                break;

            case "Level2Btn":
                AudioManager.Instance.BGMLevel2();
                break;

            case "Level3Btn":
                AudioManager.Instance.BGMLevel3();
                break;

            case "CloseBtn":
                HideUI();
                break;

            case "TestLevelBtn":
                ShowUI();
                break;
        }
    }
}
