/*
 * Runs the in-game HUD. It copies game state from UserData into texts, fill bars and sprites, and
 * redraws when notification events report a day or era change, a faith or population change, or a
 * sign being added, used or undone. Awake wires the buttons, creates the pool for sign buttons,
 * subscribes the listeners, loads the starting values and then deactivates the object; OnStart
 * later shows the newbie panel and refreshes. Four panels in bodys slide on and off screen with
 * DOTween, and the saved StreamlineMode preference decides whether panels 0 to 2 take part.
 * Stopping or leaving freezes time, slides the panels out on unscaled time and closes the HUD when
 * that tween ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using DG.Tweening.Plugins.Options;


public class UIMain : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it holds whichever UIMain woke last.
    /// </summary>
    public static UIMain Instance;

    /// <summary>
    /// The same derived name is used to create, take from and return to the pool, so those calls
    /// all reach one pool.
    /// </summary>
    private string mUIUsingSignBtnPoolName = PrefabName.UIUsingSign+"Pool";
    public UITreasure uiTreasure;
    public UINewbie   uiNewbie;
    public UIEndView  endView;
    public UITutorial uiTutorial;

    /// <summary>
    /// Indices 0 to 3 are read directly, so at least four panels are required. Panels 0 to 2 follow
    /// StreamlineMode, while panel 3 always slides in and out.
    /// </summary>
    public RectTransform[] bodys;
    public GameObject      tipLayoutGo;
    /// <summary>
    /// Read in pairs: tipTexts[i] is shown only when signRTs[i / 2] is active, so there must be at
    /// least half as many sign panels as texts.
    /// </summary>
    public Text[]          tipTexts;
    public Image           drawSignImg;
    public Image           drawedSignImg;
    public Image           faithFore;
    public Text            faithNumText;
    public Image           faithShine;
    public Image              dayBg;
    public Image              dayFore;
    public Image           selectImg;
    public Button[]        buildBtns;
    public Button[]        btns;
    public Text            timesText;
    public Text            populationText;
    public Text            targetPopText;
    public GameObject[]    growthGos;

    public UINewSign  uiNewSign;
    public UIBuildInfo uiBuildInfo;
    public UISkills   uiSkills;
    /// <summary>
    /// ShowHighSelectSign parents to signRTs[type - 1], so BuildType values from 1 up to this
    /// length map onto these entries.
    /// </summary>
    public RectTransform[] signRTs;
    public GameObject usingSignParent;
    public RectTransform newPopPosRTF;
    public Image      highSelectSign;

    /// <summary>
    /// Slide duration in seconds for panel tweens. The two distances are the off-screen offsets:
    /// 200 down or right, and 300 up or left.
    /// </summary>
    private float showTime = 1;
    private float bodyDistance = 200;
    private float bodyDistanceUp = 300;
    /// <summary>
    /// Listeners are added before LoadGameData, and the object is deactivated last. Because of
    /// that, Start, and so SetStreamlineBtn, runs only when the HUD is first enabled.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        
        UITool.AddBtnsLisener(buildBtns, OnBuildBtnClick);
        UITool.AddBtnsLisener(btns,OnBtnClick);

        GameObject signBtnPrefab = PrefabManager.Instance.GetPrefab(PrefabName.UIUsingSign);
        // The pool starts with a count of 0 and is filled only through GetPoolObj and PutPoolObj
        // in this class.
        PoolerManager.Instance.CreatePool(mUIUsingSignBtnPoolName, signBtnPrefab, 0);

        // Day and era changes both go to FreshUI, so each one shows the new-sign popup.
        NotiCenter.AddEventListener(NCEvent.GameDaysChangeEvent,FreshUI, EventLv.Lv10);
        NotiCenter.AddEventListener(NCEvent.GameTimesChangeEvent,FreshUI, EventLv.Lv10);
        NotiCenter.AddEventListener(NCEvent.FaithChangeEvent, OnFaithChangeEvent, EventLv.Lv10);
        NotiCenter.AddEventListener(NCEvent.PopChangeEvent, FreshPopNumUI, EventLv.Lv10);

        NotiCenter.AddEventListener(NCEvent.AddSignEvent, OnAddSignEvent, EventLv.Lv10);
        NotiCenter.AddEventListener(NCEvent.UseSignEvent, OnUseSignEvent, EventLv.Lv10);
        NotiCenter.AddEventListener(NCEvent.UndoSignEvent, OnUndoSignEvent, EventLv.Lv10);
        Debug.Log("UIMain Awake");
        LoadGameData();
        gameObject.SetActive(false);
    }

    private void Start()
    {
        SetStreamlineBtn();
    }

    private void OnEnable() {
        // 45 fps while the HUD is active; OnDisable drops it back to 30.
        Application.targetFrameRate = 45;
    }

    private void OnDisable() {
        Application.targetFrameRate = 30;
    }

    private void Update() 
    {
        // Advances the game clock every frame, before the day bar reads the current time.
        UserData.gameInfo.Update();
        UpdateDayFillAmount();
    }

    public void LoadGameData() {
        Debug.Log("读取数据");
        populationText.text = UserData.gameInfo.populationNum.ToString();
        faithFore.fillAmount = UserData.signInfo.GetFaithPer();
        faithNumText.text = UserData.gameInfo.faithNum.ToString();
        uiNewSign.LoadConfig();
        // The era, target and day as FreshUI sets them, without the sign popup.
        SetDaySprite();
        SetTimesText();
    }

    /// <summary>
    /// Hide resets the build buttons and ends running tweens. Fresh then redraws population and
    /// faith, and because it passes no event data, the population text updates at once without the
    /// pulse.
    /// </summary>
    public void OnStart() {
        Debug.Log("UIMain  OnStart");

        uiNewbie.Show();
        Hide();
        Fresh();
    }

    public void SetBodysActive(bool active) {
        for (int i = 0; i < bodys.Length; i++)
        {
            bodys[i].gameObject.SetActive(active);
        }
    }
    private void SetStreamlineBtn() {
        // The same key is also read by OnStreamlineBtn, ShowBody and HideBody, and written by
        // StreamlineMode and UnStreamlineMode.
        int mode = PlayerPrefs.GetInt("StreamlineMode");
        // Restores the saved layout without animating: 0 leaves the button as is, 1 turns it 180
        // degrees and puts panels 0 to 2 where StreamlineMode sends them. This relies on
        // PlayerPrefs defaulting to 0 when the key is missing.
        btns[0].transform.Rotate(Vector3.forward * mode * 180);
        if (mode == 1)
        {
            bodys[0].anchoredPosition = Vector2.up*bodyDistanceUp;
            bodys[1].anchoredPosition = Vector2.down*bodyDistance;
            bodys[2].anchoredPosition = Vector2.left*bodyDistanceUp;
        }
    }

    /// <summary>
    /// Calls both handlers with null data, which selects their immediate update paths.
    /// </summary>
    private void Fresh() {
        FreshPopNumUI();
        OnFaithChangeEvent();
    }

    private void FreshUI(JsonData data = null) {
        Debug.Log("时代变化");
        SetDaySprite();
        // Waits 0.01 s before showing the new-sign popup and lighting the camera; the day sprite
        // and era text change right away.
        GameManager.Instance.DelayDo(()=> {
            uiNewSign.Show();
            MainCamera.LightTween();
        },0.01f);
        SetTimesText();
    }

    private void SetTimesText() {
        timesText.text = SysData.GetEraConfigById(UserData.gameInfo.gameTimes).name;
        // Era 5 shows no target. Every other era indexes baseTargetPopNumList by its era id, so
        // the list needs an entry for each such id.
        if (UserData.gameInfo.gameTimes == 5)
        {
            targetPopText.gameObject.SetActive(false);
        }
        else {
            targetPopText.gameObject.SetActive(true);
            targetPopText.text = "目标" + SysData.gameConfig.baseTargetPopNumList[UserData.gameInfo.gameTimes].ToString() + "人";
        }
    }

    /// <summary>
    /// Null data sets the text straight from UserData. Event data plays a pulse instead and shows
    /// the new figure only afterward.
    /// </summary>
    private void FreshPopNumUI(JsonData data = null) {
        if (data == null)
        {
            populationText.text = UserData.gameInfo.populationNum.ToString();
        }
        else
        {
            float duration = 1;
            int addNum = (int)data["addNum"];
            
            // Ends a running pulse and resets scale first, so a second population change does not
            // start from an enlarged size.
            populationText.transform.DOKill();
            populationText.transform.localScale = Vector3.one;
            // The label grows to 2x over 1 s, then shrinks back over the next second. The text
            // changes to data["populationNum"] only at the end, 2 s after the event.
            populationText.transform.DOScale(2, duration);
            populationText.transform.DOScale(1, duration).SetDelay(duration).OnComplete(() =>
            {
                populationText.text = data["populationNum"].ToString();
            });
            
            UIEffects.Instance.PlayNewPopulationEffect(addNum);
        }
        // Runs on both paths, so music can change even when no pulse is played.
        PlayBGMLevel();
    }

    /// <summary>
    /// Maps population to a music level: 100 gives level 1, 101 gives level 2, and 301 gives level
    /// 3. The early return stops repeated changes inside one band from restarting the music.
    /// </summary>
    private void PlayBGMLevel() {
        int oldLv = AudioManager.Instance.mBGMManager.curLevel;
        int curLv = 1;
        int popNum = UserData.gameInfo.populationNum;
        if (popNum > 300)
        {
            curLv = 3;
        }
        else if(popNum > 100) {
            curLv = 2;
        }

        if (oldLv == curLv) {
            return;
        }

        if (curLv == 1)
        {
            AudioManager.Instance.BGMLevel1();
        }
        else if (curLv == 2)
        {
            AudioManager.Instance.BGMLevel2();
        }
        else if (curLv == 3) {
            AudioManager.Instance.BGMLevel3();
        }
    }

    private void  UseSign() {
        // Reads the child at index 0, which may not be the button just added in OnAddSignEvent.
        // Its name must parse as an integer, or int.Parse throws.
        string name = usingSignParent.transform.GetChild(0).name;
        int signId = int.Parse(name);
        UserData.signInfo.UseSign(signId);
    }

    private void RemoveSign(int signId) {
        string name = signId.ToString();
        // Looks the button up by its id string. A missing button is skipped, so a repeated use or
        // undo event for the same id does nothing.
        Transform trans = usingSignParent.transform.Find(name);
        if (trans != null)
        {
            trans.GetComponent<UIUsingSign>().Reset();
            PoolerManager.Instance.PutPoolObj(mUIUsingSignBtnPoolName, trans.gameObject);
        }
    }

    private void OnAddSignEvent(JsonData data) {
        string name = data["name"].ToString();
        // Takes a pooled button, attaches it under usingSignParent, resets its scale and stores
        // the id and name before UseSign reads the first child.
        GameObject pObj = PoolerManager.Instance.GetPoolObj(mUIUsingSignBtnPoolName);
        pObj.transform.SetParent(usingSignParent.transform);
        pObj.transform.localScale = Vector3.one;
        pObj.GetComponent<UIUsingSign>().SetSignId((int)data["id"]).SetSignName(name);
        UseSign();

        float duration = 1;
        // Builds the sprite name from the sign name plus "Sign", passed through ToUpper0.
        string signSpriteName = (name + "Sign").ToUpper0();

        // Ends the earlier animation so a quick second sign restarts from scale 0 and is not
        // hidden by the first one's OnComplete.
        drawedSignImg.DOKill();
        drawedSignImg.transform.DOKill();
        drawedSignImg.sprite = SpriteManager.Instance.GetSprite(signSpriteName);
        drawedSignImg.SetNativeSize();
        drawedSignImg.gameObject.SetActive(true);
        drawedSignImg.transform.localScale = Vector3.zero;
        // Grows the sign image from 0 to 2x over 1 s, then hides it.
        drawedSignImg.transform.DOScale(2, duration).OnComplete(() => {
            drawedSignImg.gameObject.SetActive(false);
        });

        AudioManager.Instance.PlayPhrase(name);
        AudioManager.Instance.PlaySE("绘制神迹成功");
    }

    private void OnUseSignEvent(JsonData data ) {
        // Use and undo both take the sign's button out of the row and return it to the pool.
        RemoveSign((int)data["id"]);
        
    } 

    private void OnUndoSignEvent(JsonData data ) {
        RemoveSign((int)data["id"]);
    }

    public void OnFaithAdd() {
        
        // Flashes the shine from transparent to opaque over 0.1 s, then snaps it back to
        // transparent.
        faithShine.color = faithShine.color.SetColorA(0);
        faithShine.DOFade(1,0.1f).OnComplete(()=> {
            faithShine.color = faithShine.color.SetColorA(0);
        });
    }

    private void OnFaithChangeEvent(JsonData data = null) {
        // Also called with null from Fresh; the data argument is never read. DoFullSign runs on
        // every faith change.
        faithFore.fillAmount = UserData.signInfo.GetFaithPer();
        faithNumText.text = UserData.gameInfo.faithNum.ToString();
        uiNewSign.DoFullSign();
    }

    /// <summary>
    /// Matches the exact GameObject name of a build button and returns null when none matches;
    /// MoveSelectImg treats null as "hide".
    /// </summary>
    private GameObject GetBtnGoByName(string name) {
        GameObject go = null;
        for (int i = 0; i < buildBtns.Length; i++)
        {
            if (name == buildBtns[i].name) {
                go = buildBtns[i].gameObject;
                break;
            }
        }
        return go;
    }

    private void Hide() {
        HideAllBuildBtn();
        HideDrawedSignImg();
        HidePopulationText();
    }

    private void HidePopulationText() {
        populationText.transform.DOKill();
    }

    private void HideDrawedSignImg() {
        drawedSignImg.gameObject.SetActive(false);
        drawedSignImg.DOKill();
        drawedSignImg.transform.DOKill();
    }

    /// <summary>
    /// Parks every build button at y = 50 and keeps its x. ShowBuildBtnByIndex later slides it to y
    /// = -50.
    /// </summary>
    private void HideAllBuildBtn() {
        for (int i = 0; i < buildBtns.Length; i++)
        {
            RectTransform rtf = buildBtns[i].GetComponent<RectTransform>();
            Vector2 pos = rtf.anchoredPosition;
            rtf.anchoredPosition = new Vector2(pos.x,50);
        }
        selectImg.gameObject.SetActive(false);
        highSelectSign.gameObject.SetActive(false);
    }

    public void ShowBuildBtnByIndex(int index) {
        // Indices outside 0 to length - 1 are ignored rather than thrown on.
        if (index < 0) return;
        if (index >= buildBtns.Length) return;

        RectTransform rtf = buildBtns[index].GetComponent<RectTransform>();
        Vector2 pos = rtf.anchoredPosition;
        // Slides the button to y = -50 over 1 s and refreshes its UIBalance component.
        rtf.DOAnchorPos(new Vector2(pos.x,-50),1);
        rtf.GetComponent<UIBalance>().Fresh();
    }

    private void StreamlineMode() {
        // Saves the new mode before animating. The target positions match what SetStreamlineBtn
        // restores on the next launch.
        PlayerPrefs.SetInt("StreamlineMode",1);
        btns[0].transform.DORotate(Vector3.forward * 180,0.5f);
        bodys[0].DOAnchorPos(Vector2.up*bodyDistanceUp,showTime);
        bodys[1].DOAnchorPos(Vector2.down*bodyDistance,showTime);
        bodys[2].DOAnchorPos(Vector2.left*bodyDistanceUp,showTime);
    }

    private void UnStreamlineMode() {
        PlayerPrefs.SetInt("StreamlineMode",0);
        btns[0].transform.DORotate(Vector3.zero,0.5f);
        bodys[0].DOAnchorPos(Vector2.zero,showTime);
        bodys[1].DOAnchorPos(Vector2.zero,showTime);
        bodys[2].DOAnchorPos(Vector2.zero,showTime);
    }

    private void OnStreamlineBtn() {
        // Toggles based on the saved value, not on where the panels are now.
        int mode = PlayerPrefs.GetInt("StreamlineMode");
        if (mode == 0)
        {
            StreamlineMode();
        }
        else
        {
            UnStreamlineMode();
        }
    }

    private void OnFaithTipBtn() {
        // Shows or hides the tip layout. When it becomes visible, each visible text restarts from
        // alpha 0 and fades to 0.6 over 0.5 s.
        tipLayoutGo.SetActive(!tipLayoutGo.activeSelf);

        if (tipLayoutGo.activeSelf == true)
        {
            
            for (int i = 0; i < tipTexts.Length; i++)
            {
                // Each sign panel has two texts. For example, texts 4 and 5 both follow
                // signRTs[2].
                int index = i / 2;
                if (signRTs[index].gameObject.activeSelf)
                {
                    tipTexts[i].gameObject.SetActive(true);
                    tipTexts[i].DOFade(0,0);
                    tipTexts[i].DOFade(0.6f,0.5f);
                }
                else {
                    tipTexts[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public void ShowFaithBody() {
        bodys[2].gameObject.SetActive(true);
        bodys[2].anchoredPosition = Vector2.left*bodyDistanceUp;
        // SetUpdate(true) moves the tween onto unscaled time, so it still plays while
        // Time.timeScale is 0.
        bodys[2].DOAnchorPos(Vector2.zero,showTime).SetUpdate(true);
    }

    /// <summary>
    /// Activates panels 0, 1 and 3 and slides them in from their off-screen offsets. Panel 3 enters
    /// from the left here, but HideBody sends it off to the right.
    /// </summary>
    public void ShowOtherBody() {
        bodys[0].gameObject.SetActive(true);
        bodys[1].gameObject.SetActive(true);
        bodys[3].gameObject.SetActive(true);
        bodys[0].anchoredPosition = Vector2.up*bodyDistanceUp;
        bodys[1].anchoredPosition = Vector2.down*bodyDistance;
        bodys[3].anchoredPosition = Vector2.left*bodyDistanceUp;
        bodys[0].DOAnchorPos(Vector2.zero,showTime).SetUpdate(true);
        bodys[1].DOAnchorPos(Vector2.zero,showTime).SetUpdate(true);
        bodys[3].DOAnchorPos(Vector2.zero,showTime).SetUpdate(true);
    }

    public void ShowBody() {
        int mode = PlayerPrefs.GetInt("StreamlineMode");
        // In streamline mode, panels 0 to 2 stay off screen and only panel 3 returns.
        if (mode == 0)
        {
            bodys[0].DOAnchorPos(Vector2.zero,showTime).SetUpdate(true);
            bodys[1].DOAnchorPos(Vector2.zero,showTime).SetUpdate(true);
            bodys[2].DOAnchorPos(Vector2.zero,showTime).SetUpdate(true);
        }
        bodys[3].DOAnchorPos(Vector2.zero,showTime).SetUpdate(true);
    }

    /// <summary>
    /// Returns panel 3's tweener so callers can chain OnComplete. All the panel tweens share
    /// showTime, so it ends together with the others.
    /// </summary>
    private Tweener HideBody() {
        int mode = PlayerPrefs.GetInt("StreamlineMode");
        if (mode == 0)
        {
            bodys[0].DOAnchorPos(Vector2.up*bodyDistanceUp,showTime).SetUpdate(true);
            bodys[1].DOAnchorPos(Vector2.down*bodyDistance,showTime).SetUpdate(true);
            bodys[2].DOAnchorPos(Vector2.left*bodyDistanceUp,showTime).SetUpdate(true);
        }
        return bodys[3].DOAnchorPos(Vector2.right*bodyDistance,showTime).SetUpdate(true);
    }

    private void SetDaySprite() {
        // Picks sprites by a fixed prefix plus the day number, so each possible gameDays value
        // needs a matching sprite.
        string str = "天数" + UserData.gameInfo.gameDays;
        dayBg.sprite = SpriteManager.Instance.GetSprite(str);
        dayFore.sprite = SpriteManager.Instance.GetSprite(str);
        dayBg.SetNativeSize();
        dayFore.SetNativeSize();
    }

    private void UpdateDayFillAmount() {

        SysEraConfig config = SysData.GetEraConfigById(UserData.gameInfo.gameTimes);
        // Both arrays are indexed by the current day. daysSeconds is compared against the current
        // game time, and sysDaysSeconds is that day's length.
        float dayTime = config.sysDaysSeconds[UserData.gameInfo.gameDays];
        float allTime = config.daysSeconds[UserData.gameInfo.gameDays];

        float loseTime = allTime - UserData.gameInfo.GetCurGameTime();
        // Example: allTime 60, current time 50 and dayTime 20 give loseTime 10, so the fill is 1 -
        // 10 / 20 = 0.5.
        dayFore.fillAmount =  1 - loseTime / dayTime;
    }

    /// <summary>
    /// Hides the HUD and the effects layer, then plays the menu's show tween if a UIMenu exists.
    /// </summary>
    private void Close() {
        
        gameObject.SetActive(false);
        UIEffects.Instance.gameObject.SetActive(false);
        UIMenu uiMenu = UICanvas.Instance.GetUIComponent<UIMenu>();
        if (uiMenu)
        {
            uiMenu.ShowTween();
        }
    }

    public void OnStop() {
        // Saves data and pauses the audio before freezing time. The panel slide uses unscaled
        // time, so Close still runs with timeScale at 0.
        UserData.SaveGameData();
        AudioManager.Instance.PauseBGM().PausePhrase().PauseDays();
        Time.timeScale = 0;
        HideBody().OnComplete(Close);
    }

    public void OnEndGameBack() {
        // Unlike OnStop, this does not save and it stops the music rather than pausing it.
        Time.timeScale = 0;
        AudioManager.Instance.StopBGM();
        HideBody().OnComplete(Close);
    }

    public void OnReStartGame() {
        // The game state is reset first, so OnStart and the factory Init then read the restarted
        // data.
        GameManager.Instance.ReStartGame();
        AudioManager.Instance.PlayBGM().StopPhrase().StopDays();
        
        OnStart();
        FactoryManager.Instance.Init();
    }

    private void OnBtnClick(GameObject go) {
        AudioManager.Instance.PlaySE("游戏内通用点击");
        switch (go.name)
        {
            case "StreamlineBtn":
            {
                // In the editor this button shows a threat instead of toggling the layout. StopBtn
                // calls OnStop on both branches.
                if (Utility.IsEditor())
                {
                    ThreatManager.Instance.ShowThreat();
                }
                else
                {
                    OnStreamlineBtn();
                }
            }
                break;
 
            case "StopBtn":
            {
                if (Utility.IsEditor())
                {
                    OnStop();
                }
                else
                {
                    OnStop();
                }
                break;
            }
            case "FaithTipBtn":
            {
                OnFaithTipBtn();
                break;
            }
        }
    }

    private void OnBuildBtnClick(GameObject go) {
        AudioManager.Instance.PlaySE("游戏内通用点击");
        // Stays Food when the name matches no case.
        BuildType type = BuildType.Food;
        switch (go.name)
        {
            case "FoodBtn":
            {
                type = BuildType.Food;
                break;
            }
            case "WarBtn":
            {
                type = BuildType.War;
                break;
            }
            case "MedicalBtn":
            {
                type = BuildType.Medical;
                break;
            }
            case "CultureBtn":
            {
                type = BuildType.Culture;
                break;
            }
            case "PollutionBtn":
            {
                type = BuildType.Pollution;
                break;
            }
            case "MoneyBtn":
            {
                type = BuildType.Money;
                break;
            }
       
        }
        uiBuildInfo.FreshInfo(type);
        ShowHighSelectSign(type);
        MoveSelectImg(go);
        // Unlike OnBuildTouch, a button click also switches the factory highlight.
        FactoryManager.Instance.SwithHightlight((int)type);
    }

    /// <summary>
    /// Maps the type to a button by name, for example Food to "FoodBtn". A missing button hides the
    /// selection image.
    /// </summary>
    private void MoveSelectImg(BuildType type) {
        string btnName = type.ToString() + "Btn";
        GameObject go = GetBtnGoByName(btnName);
        MoveSelectImg(go);
    }
    public void MoveSelectImg(GameObject go) {
        if (go == null) {
            HideSelectImg();
            return;
        }

        if (!selectImg.gameObject.activeInHierarchy) {
            selectImg.gameObject.SetActive(true);
        }

        // Reparents the selection image to the button and puts it first among the button's
        // children. It then tweens the image to the button's size and centre over 0.5 s, after
        // ending any move still running.
        selectImg.transform.SetParent(go.transform);
        selectImg.transform.SetSiblingIndex(0);
        selectImg.rectTransform.DOKill();
        selectImg.rectTransform.DOSizeDelta(go.GetComponent<RectTransform>().sizeDelta, 0.5f);
        selectImg.rectTransform.DOAnchorPos(Vector2.zero,0.5f);
    }

    public void HideSelectImg() {
        selectImg.rectTransform.DOKill();
        selectImg.gameObject.SetActive(false);
    }

    public void OnBuildTouch(int intType) {
        // The int is cast straight to BuildType without a range check, so ShowHighSelectSign's
        // guard is the only bound applied.
        uiBuildInfo.FreshInfo((BuildType)intType);
        ShowHighSelectSign((BuildType)intType);
        MoveSelectImg((BuildType)intType);
    }

    public void ShowEndTip(string tip) {
        endView.gameObject.SetActive(true);
        endView.Tip(tip);
    }

    public void OpenTreasureById(int id) {
        uiTreasure.OpenById(id);
    }

    public void ShowHighSelectSign(BuildType type) {

        int index = (int)type;
        // An index equal to the array length passes this check and uses the last entry,
        // signRTs[length - 1].
        if (index > signRTs.Length) {
            return ;
        }

        // Parents to signRTs[index-1], so a type with value 0 would index -1 and throw. Case
        // labels 1 to 7 pick the sprite; any other index keeps the previous sprite.
        highSelectSign.transform.SetParent(signRTs[index-1]);
        switch (index)
        {
            case 1:
                highSelectSign.sprite = SpriteManager.Instance.GetSprite("LoveSign");
                break;
            case 2:
                highSelectSign.sprite = SpriteManager.Instance.GetSprite("RainSign");
                break;
            case 3:
                highSelectSign.sprite = SpriteManager.Instance.GetSprite("RaySign");
                break;
            case 4:
                highSelectSign.sprite = SpriteManager.Instance.GetSprite("LightSign");
                break;
            case 5:
                highSelectSign.sprite = SpriteManager.Instance.GetSprite("SoundSign");
                break;
            case 6:
                highSelectSign.sprite = SpriteManager.Instance.GetSprite("WindSign");
                break;
            case 7:
                highSelectSign.sprite = SpriteManager.Instance.GetSprite("GoldSign");
                break;
        }

        highSelectSign.gameObject.SetActive(true);
        // Kills tweens on the image and the scale tween on its rectTransform, so a pending
        // OnComplete from an earlier call cannot hide the sign early.
        highSelectSign.DOKill();
        highSelectSign.rectTransform.DOKill();
        highSelectSign.rectTransform.localScale = Vector3.one;
        highSelectSign.rectTransform.anchoredPosition = new Vector2(0,0);
        // Grows the sign from 1x to 1.5x over 0.5 s, then hides it.
        highSelectSign.rectTransform.DOScale(Vector3.one*1.5f,0.5f).OnComplete(()=> {
            highSelectSign.gameObject.SetActive(false);
        });
        
    }

}
