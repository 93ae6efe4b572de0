/*
 * Shows tip messages in two ways: immediate tips take a pooled UITip object placed under the
 * vertical layout, while delayed tips wait in the game info's tipList until Update releases them.
 * Update checks that list about every half second and shows any entry whose playtime is behind the
 * current game time. Achievement tips instead open a dedicated panel that pauses the game and
 * shows either a sprite or a spinning building model rendered through the model camera. Pressing
 * CloseBtn undoes the panel's changes and resumes play. The static entry points reach the scene
 * object through Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UITipCtrl : MonoBehaviour
{
    public Button[] btns;

    public GameObject achiTip;
    public Text achieText;
    public Image achiePic;
    GameObject achieModelGo;
    public Camera modelCamera;

    public Transform vLayoutTf;

    float time = 0;

    /// <summary>
    /// Assigned in Start. Tip with no delay dereferences it, so immediate tips need this component
    /// to have started first.
    /// </summary>
    static UITipCtrl Instance;

    void Start()
    {
        Instance = this;
        UITool.AddBtnsLisener(btns, OnBtnClick);

        // An orthographic size is half the visible height, so half the screen height in pixels
        // makes one world unit about one pixel. The division is an integer division: 1080 gives
        // 540.
        modelCamera.orthographicSize = Screen.height / 2;

        // The pool is registered under uiTipPoolName, the same key that _Tip draws from.
        PoolerManager.Instance.CreatePool(uiTipPoolName, PrefabManager.Instance.GetPrefab("UITip"));
    }

    void Update()
    {
        if (achieModelGo)
        {
            // One degree per frame around Y, so the spin speed follows the frame rate.
            achieModelGo.transform.Rotate(new Vector3(0, 1, 0));
        }

        if (UserData.gameInfo.tipList.Count == 0)
        {
            return;
        }

        // The counter only advances while tips are waiting. Reaching 0.5 s runs one scan and
        // restarts the count.
        time += Time.deltaTime;

        if (time > 0.5f)
        {
            time = 0f;

            float now = UserData.gameInfo.GetCurGameTime();

            // The list is walked backwards so that removing entry i does not shift the entries
            // still to be visited.
            for (int i = UserData.gameInfo.tipList.Count - 1; i >= 0; i--)
            {
                // This local shadows the throttle field. The stored int playtime is converted by
                // Utility.Int_1000ToFloat before it is compared with the game time.
                float time = Utility.Int_1000ToFloat(UserData.gameInfo.tipList[i].playtime);

                if (time < now)
                {
                    // Queued entries keep only the message, so released tips always use the
                    // default Msg type.
                    _Tip(UserData.gameInfo.tipList[i].msg);

                    UserData.gameInfo.tipList.Remove(UserData.gameInfo.tipList[i]);
                }
            }
        }
    }

    /// <summary>
    /// A positive playtime queues the tip and keeps only msg; type and configs are dropped. Zero or
    /// a negative value shows the tip now.
    /// </summary>
    public static void Tip(string msg, TipType type = TipType.Msg, SysAchievementConfig achievementConfig = null, SysHistroyConfig histroyConfig = null, int playtime = 0)
    {
        if (playtime > 0)
        {
            TipInfo tipInfo = new TipInfo();
            tipInfo.playtime = playtime;
            tipInfo.msg = msg;

            UserData.gameInfo.tipList.Add(tipInfo);
        }
        else
        {
            Instance._Tip(msg, type, achievementConfig, histroyConfig);
        }
    }

    void _Tip(string msg, TipType type = TipType.Msg, SysAchievementConfig achievementConfig = null, SysHistroyConfig histroyConfig = null)
    {
        if (type == TipType.Achie)
        {
            AchieTip(achievementConfig);
        }
        else
        {
            GameObject go = PoolerManager.Instance.GetPoolObj(uiTipPoolName);

            // SetParent keeps world placement by default, which can change the local scale.
            // Resetting it to one keeps pooled tips at layout size.
            go.transform.SetParent(vLayoutTf);
            go.transform.localScale = Vector3.one;

            go.GetComponent<UITip>().Show(msg, type, achievementConfig, histroyConfig);
        }
    }

    public static void OnRemove()
    {
        if (Instance)
        {
            Instance._OnRemove();
        }
    }

    void _OnRemove()
    {
        // The pending queue and the throttle are cleared, then each visible UITip is asked to
        // remove itself. The walk goes backwards in case removal detaches the child.
        time = 0f;
        UserData.gameInfo.tipList.Clear();

        int count = vLayoutTf.childCount;
        for (int i = count - 1; i >= 0; i--)
        {
            UITip tip = vLayoutTf.GetChild(i).GetComponent<UITip>();

            tip.OnRemove();
        }
    }

    void AchieTip(SysAchievementConfig achievementConfig)
    {
        achiTip.SetActive(true);
        // The game stays paused until CloseBtn calls PlayGame.
        GameManager.Instance.PauseGame();

        achieText.text = "已完成 " + achievementConfig.levelName + " 成就，" + achievementConfig.rewardsDescribe;

        if (!string.IsNullOrEmpty(achievementConfig.picName))
        {
            achiePic.gameObject.SetActive(true);
            achiePic.sprite = SpriteManager.Instance.GetSprite(achievementConfig.picName);
            achiePic.SetNativeSize();
        }
        else
        {
            // With no picture, the canvas switches to render mode 2 with the model camera so the
            // 3D model can show in the UI. CloseBtn sets mode 1 again.
            UICanvas.Instance.SetCanvasRenderMode(2, modelCamera);

            achiePic.gameObject.SetActive(false);

            // The building id comes from doneCondition["build"]["id"] and is resolved to a config,
            // then to the model prefab named by that config.
            int id = achievementConfig.doneCondition["build"]["id"];
            SysBuildConfig buildConfig = SysData.GetBuildConfigById(id);

            GameObject go = PrefabManager.Instance.GetModel(buildConfig.prefabName);

            achieModelGo = Instantiate(go);
            achieModelGo.transform.SetParent(achiTip.transform);
            // After parenting, the prefab's own local position and scale are copied so the model
            // sits as authored relative to the panel.
            achieModelGo.transform.localPosition = go.transform.localPosition;
            achieModelGo.transform.localScale = go.transform.localScale;
        }
    }

    void OnBtnClick(GameObject go)
    {
        AudioManager.Instance.PlaySE("游戏内通用点击");

        switch (go.name)
        {
            case "CloseBtn":
                // Only the model variant changed the render mode. The model is destroyed and the
                // reference set to null so Update stops rotating it.
                if (achieModelGo)
                {
                    UICanvas.Instance.SetCanvasRenderMode(1);
                    DestroyImmediate(achieModelGo);
                    achieModelGo = null;
                }
                achiTip.SetActive(false);
                GameManager.Instance.PlayGame();
                break;
        }
    }

    /// <summary>
    /// The pool key shared by the pool creation in Start and the lookups in _Tip.
    /// </summary>
    public static string uiTipPoolName
    {
        get
        {
            return "UITipPool";
        }
    }
}
