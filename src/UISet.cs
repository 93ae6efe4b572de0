/*
 * Settings panel with a version label and four toggle indicators: music, sound effects, reduced
 * quality and tutorial skip. Each toggle button reads the current state from its indicator image's
 * activeSelf. It then stores the opposite value through AudioManager, PlayerPrefs or UserData and
 * refreshes the image from that store.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISet : MonoBehaviour {

    public Text versionText;
    public Button[] btns;
    public Image[] imgs;

    private void Start() {

        versionText.text = "版本号:" + Config.version;
        UITool.AddBtnsLisener(btns, OnBtnClick);
        FreshMusicTog();
        FreshSETog();
        FreshQualityTog();
        FreshTutorialTog();
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so reduced quality counts as on until 1 is
    /// saved.
    /// </summary>
    public static bool IsRedQuality() {
        int idx = PlayerPrefs.GetInt(Config.GetKey("UISet_ReduceQualityBtn"));
        return idx == 0;
    }

    private void SetRedQuality(bool isRedQuality) {
        // Stores 0 for reduced quality and 1 for normal, matching IsRedQuality.
        int idx = isRedQuality ? 0 : 1;
        PlayerPrefs.SetInt(Config.GetKey("UISet_ReduceQualityBtn"), idx);
    }

    private void FreshMusicTog() {
        imgs[0].gameObject.SetActive(AudioManager.Instance.IsPlayMusic());
    }

    private void FreshSETog() {
        imgs[1].gameObject.SetActive(AudioManager.Instance.IsPlaySE());
    }

    private void FreshQualityTog() {
        imgs[2].gameObject.SetActive(IsRedQuality());
    }

    private void FreshTutorialTog() {
        imgs[3].gameObject.SetActive(UserData.tutorialInfo.IsSkip());
    }

    private void Close() {
        UIMenu uiMenu = UICanvas.Instance.GetUIComponent<UIMenu>();
        // The menu is found through UICanvas here, and the panel is hidden inside the ShowBg
        // callback.
        uiMenu.ShowBg(delegate () {
            gameObject.SetActive(false);
            uiMenu.mainGo.SetActive(true);
            uiMenu.Show();
        });
    }

    private void OnBtnClick(GameObject go) {

        AudioManager.Instance.PlaySE("menuClick");
        Debug.Log(go.name);

        switch( go.name ) {

            case "CloseBtn":
                Close();
                break;

            case "MusicBtn":
                AudioManager.Instance.SetIsPlayMusic(!imgs[0].gameObject.activeSelf);
                FreshMusicTog();
                break;

            case "SEBtn":
                AudioManager.Instance.SetIsPlaySE(!imgs[1].gameObject.activeSelf);
                FreshSETog();
                break;

            case "ReduceQualityBtn":
                SetRedQuality(!imgs[2].gameObject.activeSelf);
                FreshQualityTog();
                break;

            case "CloseTutorialBtn":
                UserData.tutorialInfo.SetIsSkip(!imgs[3].gameObject.activeSelf);
                FreshTutorialTog();
                break;

            // These four button names are matched but do nothing.
            case "TeamBtn":
                break;

            case "PublicBtn":
                break;

            case "ContactBtn":
                break;

            case "ClearBtn":
                break;
        }
    }

}
