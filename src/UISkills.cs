/*
 * Drives the in-game hazard bar: one slot per active skill with a draining cooldown fill, plus a
 * threat slot whose countdown re-arms itself. Awake stores the instance in a static field so the
 * static members can reach it; all of them except OnRemove need that instance to exist. Each
 * Update starts the threat once game time passes the configured trigger, then drains the threat
 * fill and all seven skill fills from UserData game time. A skill slot hides itself when its fill
 * reaches 0, which also stops its sound and runs that skill's end handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UISkills : MonoBehaviour {

    public UIMain uiMain;
    public GridLayoutGroup gridLayout;
    private static UISkills uiSkills = null;

    public GameObject[] skillsGo;
    public Image[] skillsCD;
    public Button[] skillsBtn;

    public GameObject threatGo;
    public Image threatIcon;
    public Image threatProgress;
    /// <summary>
    /// Overwritten in Awake from SysData.gameConfig.
    /// </summary>
    private int threatDuration = 30;
    /// <summary>
    /// End time stored as an int through Utility.FloatToInt_1000 and read back with
    /// Int_1000ToFloat.
    /// </summary>
    private int threatEndtime = 0;
    /// <summary>
    /// True while a countdown runs; it stops _ShowThreat from restarting one.
    /// </summary>
    private bool isThreat = false;

    private void Awake() {
        threatDuration = SysData.gameConfig.baseThreatDuration;
        uiSkills = this;
    }

    void Start () {
        UITool.AddBtnsLisener(skillsBtn, OnBtnClick);
        Init();
    }

    /// <summary>
    /// Shows a slot for each skill already active in UserData.skillMap, with slot indices following
    /// SkillName order.
    /// </summary>
    private void Init() {
        bool isHave = false;
        SkillMap sm = UserData.skillMap;

        if( sm.IsLove() ) {
            isHave = true;
            skillsGo[0].SetActive(true);
        }

        if( sm.IsRain() ) {
            isHave = true;
            skillsGo[1].SetActive(true);
        }

        if( sm.IsRay() ) {
            isHave = true;
            skillsGo[2].SetActive(true);
        }

        if( sm.IsLight() ) {
            isHave = true;
            skillsGo[3].SetActive(true);
        }

        if( sm.IsStrike() ) {
            isHave = true;
            skillsGo[4].SetActive(true);
        }

        if( sm.IsWind() ) {
            isHave = true;
            skillsGo[5].SetActive(true);
        }

        if( sm.IsGreed() ) {
            isHave = true;
            skillsGo[6].SetActive(true);
        }

        // 刷新
        if( isHave ) {
            // Toggling the layout object off and on makes the grid lay out the newly shown slots
            // again.
            gridLayout.gameObject.SetActive(false);
            gridLayout.gameObject.SetActive(true);
        }
    }
	
	void Update () {

        // 检查威胁
        if( !isThreat ) {
            // Checked only while no threat runs; once started, the countdown re-arms itself in
            // UpdateThreat.
            if( UserData.gameInfo.GetCurGameTime() >= SysData.gameConfig.baseThreatTriggerTime ) {
                _ShowThreat();
            }
        }
        UpdateThreat();

        // 技能UI显示
        UpdateSkillGo(0);
        UpdateSkillGo(1);
        UpdateSkillGo(2);
        UpdateSkillGo(3);
        UpdateSkillGo(4);
        UpdateSkillGo(5);
        UpdateSkillGo(6);
    }

    // 重置
    public static void OnRemove() {
        if(uiSkills) {
            uiSkills._HideThreat();
            uiSkills.isThreat = false;

            uiSkills._HideSkill((int)SkillName.love);
            uiSkills._HideSkill((int)SkillName.rain);
            uiSkills._HideSkill((int)SkillName.ray);
            uiSkills._HideSkill((int)SkillName.light);
            uiSkills._HideSkill((int)SkillName.strike);
            uiSkills._HideSkill((int)SkillName.wind);
            uiSkills._HideSkill((int)SkillName.gold);
        }
    }

    public static void ShowWarThreat() {
        // Clearing isThreat first lets _ShowThreat restart the countdown even mid-threat; it swaps
        // in the wolf icon only when ThreatManager.isShowWarThreat is false.
        uiSkills.isThreat = false;
        uiSkills.threatIcon.sprite = SpriteManager.Instance.GetSprite("威胁_战争");
        uiSkills._ShowThreat();
    }

    // ================ 灾难威胁Go ================

    private void _ShowThreat() {
        if( isThreat ) {
            return;
        }
        if( !ThreatManager.Instance.isShowWarThreat ) {
            threatIcon.sprite = SpriteManager.Instance.GetSprite("威胁_狼");
        }
        isThreat = true;
        // Every countdown restarts from the full duration: at game time 100 with a duration of 30,
        // it ends at 130.
        threatEndtime = Utility.FloatToInt_1000( UserData.gameInfo.GetCurGameTime() + threatDuration );
        threatProgress.fillAmount = 0;

        // The pop-in plays only if the slot was hidden, so re-arming a visible threat just resets
        // the fill. Tutorial 9 shows once, after the pop-in completes.
        if( !threatGo.activeSelf ) {
            threatGo.SetActive(true);
            threatGo.transform.DOKill();
            threatGo.transform.localScale = Vector3.zero;

            // 弹出教程
            if( !UserData.tutorialInfo.IsDoneTutorial((int)TutorialTyep.Tutorial9) ) {
                threatGo.transform.DOScale(Vector3.one, 1).OnComplete(delegate () {
                    UICanvas.Instance.GetUIComponent<UIMain>().uiTutorial.Show(TutorialTyep.Tutorial9);
                    UserData.tutorialInfo.DoneTutorial((int)TutorialTyep.Tutorial9);
                });
            } else {
                threatGo.transform.DOScale(Vector3.one, 1);
            }

        }
    }

    private void UpdateThreat() {
        if( !isThreat ) {
            return;
        }

        float endtime = Utility.Int_1000ToFloat( threatEndtime );
        float curTime = UserData.gameInfo.GetCurGameTime();

        // Fraction remaining, clamped to 0..1: with an end of 130 and a duration of 30, time 115
        // gives (130 - 115) / 30 = 0.5.
        float per = (endtime - curTime) / threatDuration;
        if( per < 0 ) {
            per = 0;
        } else if( per > 1 ) { 
            per = 1;
        }

        threatProgress.fillAmount = per;

        // At zero the threat fires through ThreatManager and a new countdown starts at once, so
        // threats repeat every threatDuration of game time.
        if( per == 0 ) {
            isThreat = false;
            ThreatManager.Instance.ShowThreat();
            _ShowThreat();
        }
    }

    private void _HideThreat() {
        if( !isThreat ) {
            return;
        }
        isThreat = false;
        threatEndtime = 0;
        threatGo.transform.DOKill();
        threatGo.SetActive(false);
    }
    // ================ 灾难技能Go ================

    private void UpdateSkillGo(int index) {
        // Hidden slots are skipped, so the end handling in FreshFillAmount runs once per
        // activation; the slot index is cast straight to SkillName.
        if( skillsGo[index].activeInHierarchy ) {
            SkillName type = (SkillName)index;
            float endtime = UserData.skillMap.GetSkillEndtime(type.ToString());
            float curTime = UserData.gameInfo.GetCurGameTime();
            int duration = UserData.skillMap.GetSkillDuration(type.ToString());

            // Remaining time is clamped to 0..duration and then turned into a fraction: a duration
            // of 20 ending at 50 gives 5 / 20 = 0.25 at time 45.
            float res = endtime - curTime;
            if( res < 0 ) {
                res = 0;
            }

            if( res > duration ) {
                res = duration;
            }

            FreshFillAmount(index, res / duration);
        }
    }

    public static void ShowSkill(int index, float per) {
        uiSkills._ShowSkill(index, per);
    }

    private void _ShowSkill(int index, float per) {
        if( index < 0 ) {
            return;
        }

        if( index > skillsGo.Length - 1 ) {
            return;
        }

        AudioManager.Instance.PlaySE("新灾难图标出现");
        // Bad-sound numbers start at 1, hence index + 1; FreshFillAmount and HideSkill stop the
        // same number.
        AudioManager.Instance.PlayBad( index + 1 );

        skillsGo[index].SetActive(true);
        gridLayout.gameObject.SetActive(false);
        gridLayout.gameObject.SetActive(true);
    }

    private void FreshFillAmount(int index, float per) {
        if( index < 0 ) {
            return;
        }

        if( index > skillsGo.Length - 1 ) {
            return;
        }

        skillsCD[index].fillAmount = per;

        // Reaches exactly 0 once the remaining time has been clamped. Strike and gold only
        // re-dispatch the food and economy events.
        if( per == 0 ) {
            skillsGo[index].SetActive(false);
            AudioManager.Instance.StopBad( index + 1 );

            switch( (SkillName)index ) {
                case SkillName.love:
                    FactoryManager.Instance.humenFactory.OnAllFallInLoveEnd();
                    break;
                case SkillName.rain:
                    FactoryManager.Instance.humenFactory.OnFloodEnd();
                    ThreatManager.Instance.OnFloodEnd();
                    break;
                case SkillName.strike:
                    NotiCenter.DispatchEvent(NCEvent.FoodChangeEvent);
                    NotiCenter.DispatchEvent(NCEvent.EconomicChangeEvent);
                    break;
                case SkillName.wind:
                    FactoryManager.Instance.humenFactory.OnTornadoEnd();
                    ThreatManager.Instance.OnTornadoEnd();
                    break;
                case SkillName.gold:
                    NotiCenter.DispatchEvent(NCEvent.FoodChangeEvent);
                    NotiCenter.DispatchEvent(NCEvent.EconomicChangeEvent);
                    break;
            }
        }
    }

    public static void HideSkill(int index) {
        // Unlike _HideSkill and OnRemove, this also stops the skill's bad sound.
        uiSkills._HideSkill(index);
        AudioManager.Instance.StopBad( index + 1 );
    }

    private void _HideSkill(int index) {
        skillsGo[index].SetActive(false);
    }

    // 按钮
    public void OnBtnClick(GameObject go) {
        Debug.Log(go.name);
        AudioManager.Instance.PlaySE("游戏内通用点击");
        // Moves the shared highlight to the clicked slot, then shows that skill's info by its
        // SkillName string.
        uiMain.MoveSelectImg(go);

        switch( go.name ) {

            case "ThreatGo":
                uiMain.uiBuildInfo.FreshSkill(SkillName.threat.ToString());
                break;

            case "Skill_Love":
                uiMain.uiBuildInfo.FreshSkill(SkillName.love.ToString());
                break;

            case "Skill_Rain":
                uiMain.uiBuildInfo.FreshSkill(SkillName.rain.ToString());
                break;

            case "Skill_Ray":
                uiMain.uiBuildInfo.FreshSkill(SkillName.ray.ToString());
                break;

            case "Skill_Light":
                uiMain.uiBuildInfo.FreshSkill(SkillName.light.ToString());
                break;

            case "Skill_Sound":
                uiMain.uiBuildInfo.FreshSkill(SkillName.sound.ToString());
                break;

            case "Skill_Wind":
                uiMain.uiBuildInfo.FreshSkill(SkillName.wind.ToString());
                break;

            case "Skill_Gold":
                uiMain.uiBuildInfo.FreshSkill(SkillName.gold.ToString());
                break;
        }

    }

}
