/*
 * Owns the scene's fire, faith, people and building objects. Start loads saved builds from
 * UserData into ring parents under the "Builds" child. After that, notification events add, update
 * or remove builds, while mBuildMap, keyed by build type, holds the Build components shown. Builds
 * are taken from and returned to a shared object pool, and their BuildData is kept in
 * UserData.buildMap alongside the map. Ray picks threats, treasures, people, water or build boxes
 * under the pointer, and SwithHightlight turns on the highlight renderer and marks every build of
 * the chosen type.
 */
using UnityEngine;
using LitJson;
using HighlightingSystem;
using System.Collections.Generic;
public class FactoryManager : MonoBehaviour {
    /// <summary>
    /// Each pool name is the prefab name plus "Pool", and every build taken in AddBuild or
    /// InitBuild goes back to mBuildPoolName.
    /// </summary>
    public static string mHumenPoolName = PrefabName.OBHumen.ToString() + "Pool";
    public static string mBuildPoolName = PrefabName.OBBuild.ToString() + "Pool"; 
    /// <summary>
    /// Maps a build type to the Build components shown for it. Lists are created when a type first
    /// appears, and a type may show fewer builds than UserData holds.
    /// </summary>
    private Dictionary<int, List<Build>> mBuildMap = new Dictionary<int, List<Build>>();  // 建筑
    private HighlightingRenderer highlightingRenderer;
    private BuildPos buildPos;
    private Vector3 endTouchPoint;
    private Ray ray;
    private RaycastHit hit;

    private Fire mFire;
    private Faith mFaith;
    private GameObject mBuilds;
    /// <summary>
    /// The type last passed to SwithHightlight, where -1 means none. It starts at 0, so a first
    /// call with 0 only toggles the renderer and marks no builds.
    /// </summary>
    private int curShowBuildType;
    [HideInInspector]
    public HumenFactory humenFactory;
    private float normalizedTime { get { return UserData.gameInfo.GetNormalizedTime(2); } }
    public static FactoryManager Instance {
        get {
            return GameManager.Instance.GetFactoryManager();
        }
    }
    /// <summary>
    /// Listeners are registered before the new-game check, so build and time events still arrive in
    /// a new game. For a new game, fire, faith and people are left to the public Init methods.
    /// </summary>
    void Start() {
        // Start uses an existing "Builds" child, and InitBuildGo only creates one when this field
        // is unset.
        mBuilds = transform.Find("Builds").gameObject;
        
        humenFactory = gameObject.AddComponent<HumenFactory>();
        buildPos = GetComponentInChildren<BuildPos>();
        highlightingRenderer = MainCamera.GetHighlighting();

        NotiCenter.AddEventListener(NCEvent.GameTimesChangeEvent, OnGameTimesChangeEvent);
        NotiCenter.AddEventListener(NCEvent.BuildChangeEvent, OnBuildChangeEvent);
        NotiCenter.AddEventListener(NCEvent.BuildRemoveEvent, OnBuildRemoveEvent);

        if (UserData.gameInfo.IsNewGame()) {
            return;
        }
        InitFireGo();
        InitFaithGo();
        InitHumenAndBuild();
    }
    /// <summary>
    /// Builds are loaded before people.
    /// </summary>
    private void InitHumenAndBuild() {
        InitBuild();
        InitHumen();
    }
    // 加载人物
    private void InitHumen() {
        humenFactory.Init();
    }
    //加载建筑
    private void InitBuild() {
        // A saved build with index 1 goes under Builds0 at its type's fixed first position. Every
        // other build returns to the ring and place it was saved in.
        List<BuildData> data = UserData.buildMap.buildDataList;
        for (int i = 0; i < data.Count; i++) {
            BuildData buildData = data[i];
            int type = buildData.type;
            if (!mBuildMap.ContainsKey(type)) {
                mBuildMap[type] = new List<Build>();
            }
            GameObject buildGo = PoolerManager.Instance.GetPoolObj(mBuildPoolName);
            if (buildData.index == 1) {
                buildGo.transform.SetParent(mBuilds.transform.Find("Builds0"));
                buildGo.transform.localPosition = Build.GetFirstPos(type);
            } else {
                Transform parent = mBuilds.transform.Find("Builds" + buildData.placeType);
                buildGo.transform.SetParent(parent);
                buildGo.transform.localPosition = GetBuildPosByIndexAndType(buildData.placeIndex, buildData.placeType);
            }
            Build build = buildGo.GetComponent<Build>();
            mBuildMap[type].Add(build);
            build.data = buildData;
            build.UpdateModel();
            // The under-construction object follows the saved isBuilding flag.
            build.buildingGo.SetActive(buildData.isBuilding);
        }
    }
    // 初始化建筑
    public FactoryManager Init() {
        InitFireGo();
        InitFaithGo();
        humenFactory.Init();
        return this;
    }
    /// <summary>
    /// Creates the Faith object under this transform only once, then refreshes its model and
    /// animation on every call.
    /// </summary>
    public FactoryManager InitFaithGo() {
        if (mFaith == null) {
            GameObject faith = new GameObject("Faith");
            faith.transform.SetParent(transform);
            mFaith = faith.AddComponent<Faith>();
        }
        mFaith.UpdateModel().UpdateAni();
        return this;
    }
    /// <summary>
    /// Adds the Fire component to the existing "Fire" child the first time, then refreshes its
    /// model and animation on every call.
    /// </summary>
    public FactoryManager InitFireGo() {
        if (mFire == null) {
            mFire = transform.Find("Fire").gameObject.AddComponent<Fire>();
        }
        mFire.UpdateModel().UpdateAni();
        return this;
    }

    /// <summary>
    /// Creates one ring parent named "Builds" plus each entry of baseBuildNumInCircle. Every ring
    /// except the first is turned about y by its own value in degrees, so an entry of 14 gives a 14
    /// degree turn.
    /// </summary>
    public FactoryManager InitBuildGo() {
        if (!mBuilds) {
            mBuilds = new GameObject("Builds");
            mBuilds.transform.SetParent(transform);
            List<int> slotList = SysData.gameConfig.baseBuildNumInCircle;
            for (int i = 0; i < slotList.Count; i++) {
                GameObject build = new GameObject("Builds" + slotList[i]);
                build.transform.SetParent(mBuilds.transform);
                if (i == 0) {
                    continue;
                }
                build.transform.Rotate(0, slotList[i], 0);
            }
        }
        return this;
    }
    /// <summary>
    /// True inside the build button bar at the top of the screen. On a 1920 by 1080 screen, that is
    /// x from 530 to 1390 and y above 980.
    /// </summary>
    private bool IsTouchBuildBtnBox(Vector3 touchOrMousePos) {
        float xLeft = Screen.width / 2 - 430;
        float xRight = Screen.width / 2 + 430;
        float yTip = Screen.height - 100;
        if (touchOrMousePos.y > yTip
            && touchOrMousePos.x >= xLeft && touchOrMousePos.x <= xRight) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// True in the bottom-right corner: the last 100 pixels in x and the lowest 200 pixels in y.
    /// </summary>
    private bool IsInBanBox(Vector3 touchOrMousePos) {
        float xTip = Screen.width - 100;
        float yTip = 200;
        if (touchOrMousePos.x > xTip && touchOrMousePos.y < yTip) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The next Time.timeSinceLevelLoad at which a treasure may open again.
    /// </summary>
    private float time;
    /// <summary>
    /// Highlights are cleared while a gesture is drawn. Otherwise each call raycasts the current
    /// touch or held mouse position, and on button release the last recorded point is cast again
    /// with isLeave set.
    /// </summary>
    private void Ray() {
        if (GestureBehaviour.isDraw) {
            SwithHightlight(-1);
            return;
        }
        if (Utility.IsTouchDevice()) {
            if (Input.touchCount > 0) {
                Vector3 touchOrMousePos = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
                endTouchPoint = touchOrMousePos;
                Ray(endTouchPoint);
            }
        } else {
            if (Input.GetMouseButton(0)) {
                endTouchPoint = Input.mousePosition;
                Ray(endTouchPoint);
            }
        }
        if (Input.GetMouseButtonUp(0)) {
            Ray(endTouchPoint, true);
        }
    }

    /// <summary>
    /// A press on the button bar is ignored and leaves the highlight as it is, while a press in the
    /// bottom-right corner clears it.
    /// </summary>
    private void Ray(Vector3 pos, bool isLeave = false) {
        if (IsTouchBuildBtnBox(pos)) {
            return;
        }
        if (IsInBanBox(pos)) {
            SwithHightlight(-1);
            return;
        }
        ray = Camera.main.ScreenPointToRay(pos);
        // Only the first collider within 1000 units counts.
        if (Physics.Raycast(ray, out hit, 1000)) {
			Debug.Log (hit.collider.tag);
            if (hit.collider.tag == "Threat") {
                Threat threat = hit.transform.GetComponent<Threat>();
                if (threat) {
                    threat.ClickToDie();
                }
                return;
            } else if (hit.collider.tag == "Treasure") {
                // Limits treasure opening to once per half second of level time.
                if (Time.timeSinceLevelLoad > time) {
                    TreasureManager.Instance.Open(hit.collider.gameObject);
                    time = Time.timeSinceLevelLoad + 0.5f;
                }
                return;
            } else if (hit.collider.tag == "Humen") {
                HumenModel humenModel = hit.transform.GetComponent<HumenModel>();
                // A person whose IsBreakBehv is true consumes the press. Any other person falls
                // through to the BuildBox check below.
                if (humenModel && humenModel.humen.IsBreakBehv()) {
                    return;
                }
            } else if (hit.collider.tag == "Water") {
                UICanvas.Instance.GetUIComponent<UIMain>().uiBuildInfo.ShowOther("积水", "积水过多将导致洪涝爆发。");
                return;
            }
            // Anything hit that has no BuildBox, including a person, clears the highlight.
            BuildBox b = hit.transform.GetComponent<BuildBox>();
            if (b == null) {
                SwithHightlight(-1);
                return ;
            }
            // On release, the build type goes to the main UI. While the press is held, the click
            // sound plays under the shared lock and the type is highlighted.
            if (isLeave) {
                UICanvas.Instance.GetUIComponent<UIMain>().OnBuildTouch(b.GetBuildType());
            } else {
                int id = b.GetBulldId();
                string musicName = string.Format("build_{0}_1", id);
                if (AudioManager.Instance.GetAudioClip(musicName) && GLock.GetIsLockGT(LockName.buildClick) <= 0) {
        			GLock.AddGTLock(LockName.buildClick, 500);
                    AudioManager.Instance.PlaySE(musicName);
                }
                SwithHightlight(b.GetBuildType());
            }
        } else {
            SwithHightlight(-1);
        }
    }
    /// <summary>
    /// The renderer is switched before the early return, so it follows every call, but the builds
    /// are walked only when the type changes.
    /// </summary>
    public void SwithHightlight(int type) {
        SetHighlighter(type != -1);
        if (curShowBuildType == type) {
            return;
        }
        curShowBuildType = type;
        foreach (KeyValuePair<int, List<Build>> kv in mBuildMap) {
            for (int i = 0; i < kv.Value.Count; i++) {
                kv.Value[i].SwithHightlightByType(type);
            }
        }
    }
    private void SetHighlighter(bool active) {
        if (highlightingRenderer.enabled != active) {
            highlightingRenderer.enabled = active;
        }
    }
    private void OnGameTimesChangeEvent(JsonData data) {
        mFire.OnRemove().UpdateModel().UpdateAni();
    }
    /// <summary>
    /// Searches one type's list in order for a build with the given data id, and returns null when
    /// the type or the id is missing.
    /// </summary>
    private Build HasBuildById(int type, int id) {
        Build build= null;
        if (mBuildMap.ContainsKey(type)) {
            for (int i = 0; i < mBuildMap[type].Count; i++) {
                if (mBuildMap[type][i].data.id == id) {
                    return mBuildMap[type][i];
                }
            }
        }
        return build;
    }
    /// <summary>
    /// Events for a build already shown only update that build: SeedPlant sets its curValue,
    /// Builded sets its state, and any other state changes nothing.
    /// </summary>
    private void OnBuildChangeEvent(JsonData data) {
        int state = (int)data["state"];
        int sysId = (int)data["sysId"];
        int type = (int)data["type"];
        int id = (int)data["id"];
        Debug.Log("建筑信息发生变化" + state);
        Build build = HasBuildById(type, id);
        if (build != null) {
            if (state == (int)BuildState.SeedPlant) {
                int curValue = (int)data["curValue"];
                Debug.Log("计划变更 curValue" + curValue);
                build.UpdatePlaneCurValue(curValue);
            } else if (state == (int)BuildState.Builded) {
                Debug.Log("建造状态变更 state" + state);
                build.UpdateBuildState(state);
            }
            return;
        }
        // Builds shown per type are capped at the smaller of the type's total count and
        // baseBuildDisplayNum. With 5 builds of a type, a cap of 3 and 2 shown, stillCanShow is 1,
        // so a new build is added.
        int maxSlotNum = UserData.buildMap.GetBuildAllNumByType(type);
        int buildSlot = SysData.gameConfig.baseBuildDisplayNum;
        if (!mBuildMap.ContainsKey(type)) {
            mBuildMap[type] = new List<Build>();
        }
        int curShowNum = mBuildMap[type].Count;
        int maxShowNum = maxSlotNum > buildSlot ? buildSlot : maxSlotNum;
        int stillCanShow = maxShowNum - curShowNum;
        if (stillCanShow > 0) {
            // One build for this data's id; the free places fill as later builds come.
            AddBuild(data);
        } else {
            // When there is no free display room, only a Builded event reuses a shown build. The
            // first build that is not building shows the construction for this id, or the first in
            // the list if all are building.
            if (state != (int)BuildState.Builded) {
                return;
            }
            List<Build> buildList = mBuildMap[type];
            bool hasIdleBuild = false;
            for (int i = 0; i < buildList.Count; i++) {
                if (buildList[i].IsBuilding()) {
                    continue;
                }
                build = buildList[i];
                hasIdleBuild = true;
                Debug.Log("开启建筑" + i);
                break;
            }
            if (hasIdleBuild == false && buildList.Count > 0) {
                build = buildList[0];
            }
            if (build) {
                build.ShowBuilding(id);
                
            }
        }
    }
    /// <summary>
    /// Only builds that are shown are removed; an unknown id is ignored.
    /// </summary>
    private void OnBuildRemoveEvent(JsonData data) {
        Build build = HasBuildById((int)data["type"], (int)data["id"]);
        if (build != null) {
            RevemoBuild(data, build);
        }
    }
    /// <summary>
    /// The first build of a type gets index 1 and the fixed first position. Each later build gets
    /// index 0 and a place in a ring.
    /// </summary>
    private FactoryManager AddBuild(JsonData data) {
        int state = (int)data["state"];
        int sysId = (int)data["sysId"];
        int type = (int)data["type"];
        Debug.Log("添加1个建筑" + state + "  sysId " + sysId + "  type " + type);
        int index = mBuildMap[type].Count == 0 ? 1 : 0;
        GameObject buildGo = PoolerManager.Instance.GetPoolObj(mBuildPoolName);
        Build build = buildGo.GetComponent<Build>();
        // A pooled object may still hold earlier data, which is reused and overwritten below.
        if (build.data == null) {
            build.data = new BuildData();
        }
        PlaceBuild(buildGo, index, type, build);
        // The same BuildData object is stored in UserData, so the fields set next are saved with
        // it.
        UserData.buildMap.buildDataList.Add(build.data);
        build.data.id = (int)data["id"];
        build.data.sysId = sysId;
        build.data.type = type;
        build.data.state = state;
        build.data.curValue = (int)data["curValue"];
        build.data.index = index;
        build.UpdateModel();
        mBuildMap[type].Add(build);
        return this;
    }
    /// <summary>
    /// Index 1 goes under Builds0. Otherwise the rings are tried in list order from the second
    /// entry, and the first whose child count is below its size takes the build. If no ring has
    /// room, neither parent nor position is set here.
    /// </summary>
    private FactoryManager PlaceBuild(GameObject buildGo, int index, int type, Build build) {
        if (index == 1) {
            buildGo.transform.SetParent(mBuilds.transform.Find("Builds0"));
            buildGo.transform.localPosition = Build.GetFirstPos(type);
            return this;
        }
        List<int> slotNum = SysData.gameConfig.baseBuildNumInCircle;
        for (int i = 1; i < slotNum.Count; i++) {
            Transform pTf = mBuilds.transform.Find("Builds" + slotNum[i]);
            if (pTf != null) {
                if (pTf.childCount < slotNum[i]) {
                    buildGo.transform.SetParent(pTf);
                    int placeType = slotNum[i];
                    // The lowest place of the ring that no other build holds (lost builds leave it).
                    int placeIndex = 0;
                    // Example: other builds at places 0, 2 and 1 push placeIndex to 1, then 2,
                    // then 3. A final pass with no match leaves it at 3.
                    for (int j = 0; j < pTf.childCount; j++) {
                        Build other = pTf.GetChild(j).GetComponent<Build>();
                        if (other != build && other.data.placeIndex == placeIndex) {
                            // Taken: the next place, checked against every build again.
                            placeIndex++;
                            j = -1;
                        }
                    }
                    build.data.placeType = placeType;
                    build.data.placeIndex = placeIndex;
                    buildGo.transform.localPosition = GetBuildPosByIndexAndType(placeIndex, placeType);
                    break;
                }
            }
        }
        return this;
    }
    private Vector3 GetBuildPosByIndexAndType(int index, int type) {
        return buildPos.Get(index, type);
    }
    /// <summary>
    /// Takes the build out of the map and the saved list before returning it to the pool.
    /// </summary>
    private FactoryManager RevemoBuild(JsonData data, Build build) {
        int sysId = (int)data["sysId"];
        int type = (int)data["type"];
        mBuildMap[type].Remove(build);
        UserData.buildMap.buildDataList.Remove(build.data);
        build.OnRemove();
        PoolerManager.Instance.PutPoolObj(mBuildPoolName, build.gameObject);
        return this;
    }
    //回收
    public void Recycle() {
        mBuildMap.Clear();
        humenFactory.OnRecycle();
        if (mFire) {
            mFire.OnRemove();
        }
        if (mFaith) {
            mFaith.OnRemove();
        }
        if (mBuilds) {
            for (int i = 0; i < mBuilds.transform.childCount; i++) {
                Transform child = mBuilds.transform.GetChild(i);
                if (child.childCount == 0) {
                    continue;
                }
                for (int j = 0; j < child.childCount; j++) {
                    child.GetChild(j).GetComponent<Build>().OnRemove();
                }
                PoolerManager.Instance.PutPoolObjByParent(mBuildPoolName, child);
            }
        }

    }
    /// <summary>
    /// Hides the glass of only the first build of the type with a matching id.
    /// </summary>
    public void HideBuildGlassByTypeAndId(int type, int id) {
        if (mBuildMap.ContainsKey(type)) {
            List<Build> builds = mBuildMap[type];
            for (int i = 0; i < builds.Count; i++) {
                if (builds[i].data.id == id) {
                    builds[i].HideGlass();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// InitFireGo must have run first, because mFire is used here without a check.
    /// </summary>
    public void OnFirstPlayGameUpdateAni() {
        mFire.UpdateAni();
        humenFactory.UpdateAllHumenAni();
    }
}
