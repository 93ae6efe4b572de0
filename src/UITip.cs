/*
 * Pooled tip banner that activates one of three backgrounds (message, achievement or history) and
 * fills it. The banner slides in from the right, holds, slides out to the left and then returns
 * itself to the pool. Achievement tips also pause the game and may spawn a building model.
 * OnRemove kills the tweens, resumes play when a model was spawned, and releases the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UITip : MonoBehaviour {

    public RectTransform[] bgs;
    public Text[] texts;
    public Image achiePic;
    public Image pic;
    public Text rewardsText;

    /// <summary>
    /// Non-null only while an achievement tip shows a building model; OnRemove uses it to decide
    /// whether to resume play.
    /// </summary>
    private GameObject modelGo = null;

    private float showtime = 0.5f;
    /// <summary>
    /// Seconds of hold before sliding out; achievement and history tips add their own extra time on
    /// top.
    /// </summary>
    private float stoptime = 4;
    private float addStoptimeByAchie = 3;
    private float addStoptimeByHist = 1;
    private float hidetime = 0.5f;

    public void Show(string msg, TipType type, SysAchievementConfig achievementConfig, SysHistroyConfig histroyConfig) {

        AudioManager.Instance.PlaySlipTipSE();

        int t = (int)type;
        // TipType values double as indices into bgs and texts.
        SwithBg(t);

        switch( t ) {

            case (int)TipType.Msg: MsgTip(msg, t); break;
            case (int)TipType.Achie: AchieTip(msg, t, achievementConfig); break;
            case (int)TipType.Hist: HistTip(msg, t, histroyConfig); break;
        }

    }

    private void MsgTip(string msg, int type) {
        RectTransform rtf = bgs[type];
        texts[type].text = msg;

        // Left
        float w = rtf.sizeDelta.x;
        float sw =  Config.width;
        // Starts just off the right edge: a 600-wide banner with a width of 1920 gives px = 300 +
        // 960 = 1260. Message tips measure with Config.width and the others with Screen.width. The
        // exit waits 4.5 s, so removal comes at 5.0 s.
        float px = w / 2 + sw / 2;  // X偏移了一个宽高
        rtf.anchoredPosition = new Vector2(px, 0);

        // Out
        rtf.DOAnchorPos(Vector2.zero, showtime);

        // In
        rtf.DOAnchorPos(new Vector2(-px, 0), hidetime)
            .SetDelay(showtime + stoptime)
            .OnStart( delegate () { AudioManager.Instance.PlaySlipTipSE(); } )
            .OnComplete(delegate () { OnRemove(); });
    }

    private void AchieTip(string msg, int type, SysAchievementConfig achievementConfig) {
        RectTransform rtf = bgs[type];
        texts[type].text = "完成成就" + achievementConfig.typeName + achievementConfig.levelName;
        rewardsText.text = achievementConfig.rewardsDescribe;

        if( !string.IsNullOrEmpty( achievementConfig.picName ) ) {
            achiePic.gameObject.SetActive(true);
            achiePic.sprite = SpriteManager.Instance.GetSprite( achievementConfig.picName );
            achiePic.SetNativeSize();
        } else {
            achiePic.gameObject.SetActive(false);

            // Without a picture, the condition's build id picks a building prefab, which is
            // instantiated under the banner at the prefab's own z.
            int id = achievementConfig.doneCondition["build"]["id"];
            SysBuildConfig buildConfig = SysData.GetBuildConfigById(id);

            GameObject prefab = PrefabManager.Instance.GetModel(buildConfig.prefabName);
            modelGo = Instantiate<GameObject>(prefab);
            modelGo.transform.SetParent(rtf.transform);
            modelGo.transform.localPosition = new Vector3(0, 0, prefab.transform.position.z);
        }

        // Left
        float w = rtf.sizeDelta.x;
        float sw = Screen.width;
        float px = w / 2 + sw / 2;   // X偏移了一个宽高
        rtf.anchoredPosition = new Vector2(px, 0);

        // Out
        rtf.DOAnchorPos(Vector2.zero, showtime).SetUpdate(true);

        // In
        rtf.DOAnchorPos(new Vector2(-px, 0), hidetime)
            .SetDelay(showtime + stoptime + addStoptimeByAchie).OnComplete(delegate () { OnRemove(); })
            .SetUpdate(true);

        // These tweens use SetUpdate(true) so they ignore Time.timeScale; removal comes at 0.5 + 4
        // + 3 + 0.5 = 8 s.
        GameManager.Instance.PauseGame();
    }

    private void HistTip(string msg, int type, SysHistroyConfig histroyConfig) {
        RectTransform rtf = bgs[type];
        texts[type].text = "解锁历史大事件:" + histroyConfig.name;
        pic.sprite = SpriteManager.Instance.GetSprite( histroyConfig.picUrl );
        pic.SetNativeSize();

        // Left
        float w = rtf.sizeDelta.x;
        float sw = Screen.width;
        // History tips hold one extra second, so removal comes at 6 s.
        float px = w / 2 + sw / 2;   // X偏移了一个宽高
        rtf.anchoredPosition = new Vector2(px, 0);

        // Out
        rtf.DOAnchorPos(Vector2.zero, showtime);

        // In
        rtf.DOAnchorPos(new Vector2(-px, 0), hidetime)
            .SetDelay(showtime + stoptime + addStoptimeByHist)
            .OnStart(delegate () { AudioManager.Instance.PlaySlipTipSE(); })
            .OnComplete(delegate () { OnRemove(); });
    }

    private void SwithBg(int index) {
        for(int i = 0; i < bgs.Length; i++) {
            // Only the background for this tip's type stays active.
            bgs[i].gameObject.SetActive(i == index);
        }
    }

    public void OnRemove() {
        for( int i = 0; i < bgs.Length; i++) {
            bgs[i].DOKill();
        }
        // PlayGame is called only when a model was spawned.
        if( modelGo ) {
            modelGo.SetActive(false);
            GameManager.Instance.PlayGame(true);
        }
        modelGo = null;
        // Returns this object to the pool named by UITipCtrl.uiTipPoolName instead of destroying
        // it.
        PoolerManager.Instance.PutPoolObj(UITipCtrl.uiTipPoolName, gameObject);
    }

}
