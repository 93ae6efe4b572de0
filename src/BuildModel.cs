/*
 * Swaps a building's skinned mesh to a construction material while it is being built. Each frame
 * it sets that material from construction progress in UserData.buildMap. Once the entry is gone it
 * restores the original material. Build calls InitMat, then the setters, then Show, and OnBuilded
 * ends the effect.
 */
using UnityEngine;
using DG.Tweening;

public class BuildModel : MonoBehaviour
{
    public Animator animator;
    public GameObject modelGo;

    public SkinnedMeshRenderer skinned;
    Material buildMardMaterial;
    Material glassMaterial;
    private bool isUseGlass = false;
    Material sourceMaterial;
    [HideInInspector]
    public int sysId;
    [HideInInspector]
    public int type;
    private int id;
    [HideInInspector]
    public bool isShowing = false;

    private void Awake()
    {
        // Caches the mesh's own material so OnBuilded can put it back.
        sourceMaterial = skinned.material;
    }

    public void InitMat()
    {
        if (glassMaterial == null)
        {
            glassMaterial = MateralManager.Instance.GetMaterial("Glass", true);
        }
        if (buildMardMaterial == null)
        {
            buildMardMaterial = MateralManager.Instance.GetMaterial("BuildMark", true);
        }
    }
    public BuildModel SetId(int id)
    {
        this.id = id;
        return this;
    }

    public BuildModel SetSyId(int sysId)
    {
        this.sysId = sysId;
        return this;
    }

    public BuildModel SetType(int type)
    {
        this.type = type;
        return this;
    }

    public int GetBulldId()
    {
        return sysId;
    }

    public int GetBuildType()
    {
        return type;
    }

    private void Update()
    {
        if (isShowing)
        {
            UpdateMat();
        }
    }

    private Material GetMatById()
    {
        Material m = glassMaterial;
        isUseGlass = true;
        // These seven sysIds use the BuildMark material. All others fade in with glass.
        if (sysId == 101 || 
            sysId == 102 || 
            sysId == 103 ||
            sysId == 104 ||
            sysId == 205 ||
            sysId == 206 ||
            sysId == 207 
            )
        {
            m = buildMardMaterial;
            isUseGlass = false;
        }
        return m;        
    }

    private void UpdateMat()
    {
        float rate = 0f;
        var buildInfo = UserData.buildMap.GetBuildInfoByIdInConstructList(id);
        if (buildInfo == null)
        {
            OnBuilded();
            return;
        }
        var startTime = Utility.Int_1000ToFloat(buildInfo.starttime);
        var endTime = Utility.Int_1000ToFloat(buildInfo.endtime);
        var curTime = UserData.gameInfo.GetCurGameTime();
        // Progress runs from start to end and is clamped to 0–1. For example, with start 10, end
        // 20 and current time 15, the rate is 0.5.
        rate = (curTime - startTime) / (endTime - startTime);

        if (rate < 0f) rate = 0f;
        else if (rate > 1f) rate = 1f;

        if (isUseGlass)
        {
            // A DOTween fade with duration 0 sets alpha at once, so glass becomes more opaque as
            // the build goes on.
            glassMaterial.DOFade(rate, 0f);
        }
        else
        {
            // _RongJie goes from 2 at the start to 0 at the end, and it is 1 at rate 0.5.
            buildMardMaterial.SetFloat("_RongJie", (1 - rate) * 2);
        }
    }

    public void Show()
    {
        isShowing = true;
        skinned.material = GetMatById();
    }

    public void OnBuilded()
    {
        isShowing = false;
        skinned.material = sourceMaterial;
    }
}
