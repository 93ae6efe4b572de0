/*
 * Shows a five-slot carousel of worlds. The selected world sits in the centre at full size, its
 * neighbours at 0.8 and the next ones out at 0.6, wrapping around both ends. Start computes the
 * slot positions from the canvas width and snaps each world into place. Every later selection,
 * whether from a world button, NextWorld or PreWorld, goes through SwitchWorld, which tweens the
 * colours, moves the selection frame, reorders siblings and slides every world to its new slot.
 * Close and Enter hand control back to uiMenu through its ShowBg callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UINewWorld : MonoBehaviour {

    /// <summary>
    /// Hidden in the Inspector, so another script must assign it before Close or the Enter button
    /// runs.
    /// </summary>
    [HideInInspector]
    public UIMenu uiMenu;

    public Button[] btns;
    public RectTransform[] worldRtf;
    public RectTransform selectRtf;

    public Image bgImg;
    public Image maskBg;

    public Text descript;

    private int curWorldIndex = 0;
    /// <summary>
    /// Base hex colours per world with no alpha; a two-character alpha suffix is appended wherever
    /// they are used.
    /// </summary>
    private string[] bgColors = new string[] { "A55A5C", "64B38D", "BC4A2B", "A06EAC", "CDA97B" };
    /// <summary>
    /// Slot positions rather than world positions: slot 0 is the centre, 1 and 2 lie to the right,
    /// and 3 and 4 mirror them on the left; InitWorld fills them.
    /// </summary>
    private Vector2[] worldV2Pos = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
    private Vector2 canvasSizeDalta;

    void Start() {
        UITool.AddBtnsLisener(btns, OnBtnClick);
        // Read before InitWorld because the slot spacing depends on the canvas width.
        canvasSizeDalta = UICanvas.Instance.GetComponent<RectTransform>().sizeDelta;
        InitWorld();
    }

    private void InitWorld() {

        string colorValue = bgColors[curWorldIndex];
        maskBg.color = Utility.HexToColor(colorValue + "97");
        bgImg.color = Utility.HexToColor(colorValue + "FF");

        SwitchSelectImgParent();
        SwitchDescript();

        float w = canvasSizeDalta.x;
        // The spare half-width after the fixed sizes is split into two gaps and capped at 60, with
        // no lower limit. A 1920 canvas gives (960 - 780) / 2 = 90, capped to 60, so the slots sit
        // at ±420 and ±760; a 1280 canvas gives -70, so slot 1 sits at 290.
        float offset = (w / 2 - 200 - 320 - 240 - 20) / 2;
        if( offset > 60 ) {
            offset = 60;
        }

        worldV2Pos[0] = Vector2.zero;
        worldV2Pos[1] = new Vector2(200 + offset + 160, 0);
        worldV2Pos[2] = new Vector2(200 + offset + 320 + offset + 120, 0);
        worldV2Pos[3] = new Vector2(200 + offset + 320 + offset + 120, 0) * -1;
        worldV2Pos[4] = new Vector2(200 + offset + 160, 0) * -1;

        // Snaps world i to slot i with no tween, which matches GetPos while curWorldIndex is still
        // 0.
        for( int i = 0; i < worldV2Pos.Length; i++ ) {
            worldRtf[i].anchoredPosition = worldV2Pos[i];
        }
    }

    private void SwitchWorld(int index) {
        // Reselecting the current world does nothing, so no tweens restart.
        if( index == curWorldIndex ) {
            return;
        }
        curWorldIndex = index;
        SwitchBgColor();
        SwitchSelectImgParent();
        SwitchDescript();
        DoMoveWorld();
    }

    private void SwitchBgColor() {
        string colorValue = bgColors[curWorldIndex];
        // SetUpdate(true) makes these one-second colour tweens ignore Time.timeScale.
        maskBg.DOColor(Utility.HexToColor(colorValue + "97"), 1).SetUpdate(true);
        bgImg.DOColor(Utility.HexToColor(colorValue + "FF"), 1).SetUpdate(true);
    }

    private void SwitchDescript() {
        // The same text is written whatever curWorldIndex is.
        descript.text = "释放“风”神迹不花费信仰    无龙卷风\n国防低    经济低";
    }

    private void SwitchSelectImgParent() {
        // Parenting the frame to the selected world makes it follow that world's tweens; position
        // and scale are reset because SetParent keeps world-space values by default.
        selectRtf.SetParent(worldRtf[curWorldIndex]);
        selectRtf.anchoredPosition = Vector2.zero;
        selectRtf.localScale = Vector3.one;
    }

    /// <summary>
    /// Chooses a draw order from where a world is heading. The default of 5 goes to the world
    /// moving into the centre (target x of 0). Otherwise the side the new selection is still on and
    /// the direction of travel decide the order: if the selection came from the right, a world
    /// moving left into a 0.8 slot gets 3, into a 0.6 slot gets 2, and worlds moving right get 0.
    /// </summary>
    private int GetSiblingIndex(Vector2 curPos, Vector2 pos, Vector3 scale) {
        int result = 5;

        // 判断移动的方向
        if( pos.x != 0 ) {

            // 当前世界的位置
            float curWorldPosX = worldRtf[curWorldIndex].anchoredPosition.x;
            // 计算移动方向
            float moveDis = curPos.x - pos.x;

            // 右侧
            if( curWorldPosX > 0 ) {
                if( moveDis > 0 && scale.x == 0.8f ) {
                    result = 3;
                } else if( moveDis > 0 && scale.x == 0.6f ) {
                    result = 2;
                } else if( moveDis < 0 && scale.x == 0.8f ) {
                    result = 0;
                } else if( moveDis < 0 && scale.x == 0.6f ) {
                    result = 0;
                }
            }
            // 左侧
            else {
                if( moveDis > 0 && scale.x == 0.8f ) {
                    result = 1;
                } else if( moveDis > 0 && scale.x == 0.6f ) {
                    result = 0;
                } else if( moveDis < 0 && scale.x == 0.8f ) {
                    result = 3;
                } else if( moveDis < 0 && scale.x == 0.6f ) {
                    result = 2;
                }
            }
        }

        return result;
    }

    private void DoMoveWorld() {
        float t = 0.6f;

        // Targets use the already updated curWorldIndex, and the sibling index is set before the
        // 0.6 s tweens start, so curPos is still the old position.
        for( int i = 0; i < worldRtf.Length; i++ ) {
            Vector2 curPos = worldRtf[i].anchoredPosition;
            Vector2 pos = GetPos(i);
            Vector3 scale = GetScale(i);

            int idx = GetSiblingIndex(curPos, pos, scale);
            worldRtf[i].SetSiblingIndex(idx);

            worldRtf[i].DOAnchorPos(pos, t).SetUpdate(true);
            worldRtf[i].DOScale(scale, t).SetUpdate(true);
        }

        // 移动遮罩层
        maskBg.rectTransform.SetSiblingIndex(4);
    }

    public void NextWorld() {
        int newIdx = curWorldIndex + 1;
        // Wraps past the last world to 0; PreWorld wraps the other way.
        if( newIdx > worldRtf.Length - 1 ) {
            newIdx = 0;
        }
        SwitchWorld(newIdx);
    }

    public void PreWorld() {
        int newIdx = curWorldIndex - 1;
        if(  newIdx < 0 ) {
            newIdx = worldRtf.Length - 1;
        }
        SwitchWorld(newIdx);
    }

    // 获取位置
    private Vector2 GetPos(int index) {
        Vector2 result = worldV2Pos[0];
        // p is the signed step from this world back to the selection, between -4 and 4. One after
        // the selection (p = -1) or four before it (p = 4) both land in slot 1. With curWorldIndex
        // 0 and index 4, p = -4 gives slot 4 on the left, and p = 0 keeps the centre.
        int p = curWorldIndex - index;

        switch( p ) {
            case 1:
                result = worldV2Pos[4];
                break;
            case 2:
                result = worldV2Pos[3];
                break;
            case 3:
                result = worldV2Pos[2];
                break;
            case 4:
                result = worldV2Pos[1];
                break;
            case -1:
                result = worldV2Pos[1];
                break;
            case -2:
                result = worldV2Pos[2];
                break;
            case -3:
                result = worldV2Pos[3];
                break;
            case -4:
                result = worldV2Pos[4];
                break;
        }

        return result;
    }

    // 获取大小
    private Vector3 GetScale(int index) {
        Vector3 result = Vector3.one;
        // Uses the same p as GetPos: a ring distance of one gives 0.8, two gives 0.6, and the
        // selection stays at 1.
        int p = curWorldIndex - index;

        switch( p ) {
            case 1:
                result = new Vector3(0.8f, 0.8f, 1); break;
            case 2:
                result = new Vector3(0.6f, 0.6f, 1); break;
            case 3:
                result = new Vector3(0.6f, 0.6f, 1); break;
            case 4:
                result = new Vector3(0.8f, 0.8f, 1); break;
            case -1:
                result = new Vector3(0.8f, 0.8f, 1); break;
            case -2:
                result = new Vector3(0.6f, 0.6f, 1); break;
            case -3:
                result = new Vector3(0.6f, 0.6f, 1); break;
            case -4:
                result = new Vector3(0.8f, 0.8f, 1); break;
        }

        return result;
    }

    public void Open() {
        gameObject.SetActive(true);
    }

    private void Close() {

        // Hiding this panel and restoring the menu happen inside the ShowBg callback, not
        // immediately.
        uiMenu.ShowBg(delegate () {
            gameObject.SetActive(false);
            uiMenu.mainGo.SetActive(true);
            uiMenu.Show();
        });

    }

    private void OnEnterBtn() {

        uiMenu.ShowBg(delegate () {
            gameObject.SetActive(false);
            uiMenu.mainGo.SetActive(true);
            // Unlike Close, this resets the menu content position and starts the game instead of
            // calling Show.
            uiMenu.SetContentPos(Vector2.zero);
            uiMenu.OnNewWorldEnterGame();
        });

    }

    private void OnBtnClick(GameObject go) {

        AudioManager.Instance.PlaySE("menuClick");

        switch( go.name ) {

            case "CloseBtn":
                Close();
                break;

            case "EnterBtn":
                OnEnterBtn();
                break;

            case "WorldBtn0":
                SwitchWorld(0);
                break;

            case "WorldBtn1":
                SwitchWorld(1);
                break;

            case "WorldBtn2":
                SwitchWorld(2);
                break;

            case "WorldBtn3":
                SwitchWorld(3);
                break;

            case "WorldBtn4":
                SwitchWorld(4);
                break;
        }

    }

}
