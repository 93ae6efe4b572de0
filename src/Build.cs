/*
 * Manages one building plot: it loads a pooled model for the plot's current sysId, plays that
 * model's animation in step with the game clock, and shows plants or a construction scaffold
 * depending on plot state. Data comes in through NotiCenter events and public calls that update
 * `data` and then reload or refresh the model. OnUpBuild must run before UpdateModel for a reload
 * to happen, because OnUpdateModel only swaps models when the prefab name differs from the cached
 * one. OnRemove puts the plot back to an empty Plane.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using HighlightingSystem;

public class Build : MonoBehaviour
{
    public Transform plantLayer;
    public GameObject buildingGo;
    public BuildData data = new BuildData();
    /// <summary>
    /// Added in Start, so it is null until then; the highlight methods check for that.
    /// </summary>
    Highlighter mHighlight;
    Color highlightColor = Color.green;
    BuildModel buildModel;
    /// <summary>
    /// Pool key of the loaded model; the empty string means no model is loaded.
    /// </summary>
    private string mCurModelName;
    private GameObject mCurGo;
    /// <summary>
    /// Set by the first ShowGlass; only OnRemove clears it.
    /// </summary>
    private bool isShowGlass = false;

    private void Start()
    {
        mHighlight = gameObject.AddComponent<Highlighter>();
        NotiCenter.AddEventListener(NCEvent.UpBuildEvent, OnUpBuildEvent, EventLv.Lv10);
        NotiCenter.AddEventListener(NCEvent.BuildChangeEvent, OnBuildChange, EventLv.Lv10);
        NotiCenter.AddEventListener(NCEvent.HighBuildEvent, OnUpHighBuildEvent, EventLv.Lv10);
    }

    /// <summary>
    /// Only the plot with index 1 reacts to this event.
    /// </summary>
    private void OnUpHighBuildEvent(JsonData data)
    {
        if (IsFirstBuild()) OnUpBuildEvent(data);
    }

    /// <summary>
    /// Only plots of the event's type react. OnUpBuild clears the cached prefab name, so the model
    /// is reloaded for the new sysId even when both sysIds use the same prefab. A seed plot still
    /// skips the model.
    /// </summary>
    private void OnUpBuildEvent(JsonData data)
    {
        if (this.data.sysId > 1000) return;

        if (this.data.type != (int) data["type"]) return;
        this.data.sysId = (int) data["sysId"];
        OnUpBuild().UpdateModel().UpdateAni(UserData.gameInfo.GetNormalizedTime(2f));
    }

    /// <summary>
    /// The highlight is turned on only for a matching type, and every other plot fades it off over
    /// 0.25.
    /// </summary>
    public Build SwithHightlightByType(int buildType)
    {
        if (mHighlight != null)
        {
            var isShow = buildType == data.type;
            SwithHightlight(isShow);
        }

        return this;
    }

    public Build SwithHightlight(bool isShow)
    {
        if (mHighlight != null)
        {
            if (isShow)
                mHighlight.ConstantOn(highlightColor, 0.25f);
            else
                mHighlight.ConstantOff(0.25f);
        }

        return this;
    }

    public Build UpdateModel()
    {
        // Seed plots show data.curValue plants under plantLayer instead of a model.
        if (data.state == (int) BuildState.SeedPlant)
        {
            WaterManager.AddPlant(data.curValue, plantLayer);
            return this;
        }

        if (UserData.gameInfo.gameTimes == 1 && data.type == (int) BuildPartType.PlanDrug)
        {
            WaterManager.RemovePlant(plantLayer, false);
            return this;
        }

        OnUpdateModel();
        return this;
    }

    public void OnUpdateModel()
    {
        var curModelName = SysData.GetBuildConfigById(data.sysId).prefabName;
        // Turning the component off and then on runs its OnDisable and OnEnable in turn, and it
        // also turns the highlight back on after OnRemove disabled it.
        if (mHighlight) mHighlight.enabled = false;
        if (mHighlight) mHighlight.enabled = true;
        if (mCurModelName != curModelName)
        {
            mCurModelName = curModelName;
            if (!PoolerManager.Instance.ContainsKey(mCurModelName))
            {
                // Pools are made per prefab name the first time that name is needed.
                PoolerManager.Instance.CreatePool(mCurModelName, PrefabManager.Instance.GetPrefab(mCurModelName), 0);
            }

            mCurGo = PoolerManager.Instance.GetPoolObj(mCurModelName);
            mCurGo.name = mCurModelName;
            mCurGo.transform.SetParent(transform);
            // The model sits at the plot's origin, and LookAt then turns the whole plot to face
            // its parent.
            mCurGo.transform.localPosition = Vector3.zero;
            mCurGo.transform.localRotation = Quaternion.identity;
            buildModel = mCurGo.GetComponent<BuildModel>();
            buildModel.InitMat();
            buildModel.SetId(data.id).SetSyId(data.sysId).SetType(data.type);
            ShowGlass();
            LookAt();

            UpdateAni(UserData.gameInfo.GetNormalizedTime(2f));
        }
    }

    public Build ShowGlass()
    {
        // Show runs only once until OnRemove resets the flag, so a later reload keeps whatever
        // material its pooled model has.
        if (isShowGlass) return this;
        isShowGlass = true;
        buildModel.Show();
        return this;
    }

    public Build HideGlass()
    {
        if (buildModel)
            buildModel.OnBuilded();
        // Restores the model's own material and lines its animation up with the clock again.
        UpdateAni(UserData.gameInfo.GetNormalizedTime(2f));
        return this;
    }

    public Build UpdateAni(float normalizedTime)
    {
        
        // Seed plots, and plots whose model is not loaded (or went back to its pool), have none.
        if (data.state == (int) BuildState.SeedPlant || mCurGo == null) return this;
        // buildModel comes from mCurGo, so it is set whenever mCurGo is not null.
        buildModel.animator.Play("Take 001", 0, normalizedTime);
        return this;
    }

    public Build OnUpBuild()
    {
        if (mCurGo != null)
        {
            PoolerManager.Instance.PutPoolObj(mCurModelName, mCurGo);
        }

        mCurModelName = string.Empty;
        mCurGo = null;

        return this;
    }

    /// <summary>
    /// Returns the model to its pool and clears the plot to an empty Plane with no state, plants
    /// index or scaffold. buildModel still points at the pooled object, so clearing isShowing stops
    /// its per-frame material updates.
    /// </summary>
    public Build OnRemove()
    {
        transform.localScale = Vector3.one;
        if (mCurGo != null)
        {
            PoolerManager.Instance.PutPoolObj(mCurModelName, mCurGo);
        }

        if (mHighlight) mHighlight.enabled = false;

        mCurModelName = string.Empty;
        mCurGo = null;
        data.sysId = 0;
        data.type = (int) BuildPartType.Plane;
        data.index = 0;
        data.state = (int) BuildState.None;
        data.buildingList.Clear();
        buildingGo.SetActive(false);
        data.isBuilding = false;
        isShowGlass = false;
        if (buildModel)
        {
            buildModel.isShowing = false;
        }
        return this;
    }

    public Build LookAt()
    {
        // Needs a parent transform, because transform.parent is read directly.
        transform.LookAt(transform.parent.position);
        return this;
    }

    /// <summary>
    /// These are fixed starting offsets for each building type. Four sit on the axes at distance 8
    /// and four sit on the diagonals at (±5.5, ±5.5), about 7.78 from the centre. Any other type
    /// returns the origin.
    /// </summary>
    public static Vector3 GetFirstPos(int type)
    {
        switch (type)
        {
            case (int) BuildPartType.EnergyAltar:
                return new Vector3(0f, 0f, 8f);
            case (int) BuildPartType.Greenhouse:
                return new Vector3(8f, 0f, 0f);
            case (int) BuildPartType.MedicineBase:
                return new Vector3(5.5f, 0f, -5.5f);
            case (int) BuildPartType.FollowerResidence:
                return new Vector3(-5.5f, 0f, 5.5f);
            case (int) BuildPartType.MiracleTitan:
                return new Vector3(5.5f, 0f, 5.5f);
            case (int) BuildPartType.Hospital:
                return new Vector3(-5.5f, 0f, -5.5f);
            case (int) BuildPartType.BeliefPool:
                return new Vector3(-8f, 0f, 0f);
            case (int) BuildPartType.BelieveTower:
                return new Vector3(0f, 0f, -8f);
        }

        return Vector3.zero;
    }

    public bool IsFirstBuild()
    {
        return data.index == 1;
    }

    /// <summary>
    /// Only growth adds plants. For example, going from 3 to 5 adds 2, while going from 5 to 3 only
    /// stores 3.
    /// </summary>
    public void UpdatePlaneCurValue(int curValue)
    {
        var addValue = curValue - data.curValue;
        data.curValue = curValue;

        if (addValue > 0)
        {
            WaterManager.AddPlant(addValue, plantLayer);
        }
    }

    public void UpdateBuildState(int state)
    {
        data.state = state;

        // The model refreshes only on Builded, and other states just record the value.
        if (state == (int) BuildState.Builded)
        {
            UpdateModel();
        }
    }

    /// <summary>
    /// buildingList works as a set of construction ids, and the scaffold stays visible while it is
    /// non-empty.
    /// </summary>
    public void ShowBuilding(int id)
    {
        if (data.buildingList.Contains(id)) return;
        buildingGo.SetActive(true);
        data.isBuilding = true;
        data.buildingList.Add(id);
    }

    public void HideBuilding(int id)
    {
        Debug.Log("隐藏建造中" + id);
        if (!data.buildingList.Contains(id)) return;
        Debug.Log("隐藏建造中2" + id);
        data.buildingList.Remove(id);
        if (data.buildingList.Count == 0)
        {
            buildingGo.SetActive(false);
            data.isBuilding = false;
        }
    }

    /// <summary>
    /// Reads the list count rather than the isBuilding flag.
    /// </summary>
    public bool IsBuilding()
    {
        return data.buildingList.Count != 0;
    }

    private void OnBuildChange(JsonData jsonData)
    {
        var id = (int) jsonData["id"];
        var state = (int) jsonData["state"];
        // Every plot hears this event, and a plot that does not hold the id ignores it.
        if (state == 3 || state == 4)
        {
            HideBuilding(id);
        }
    }
}
