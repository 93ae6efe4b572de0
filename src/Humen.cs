/*
 * Drives one pooled human: it swaps its pooled model when the configured prefab name changes,
 * plays Animator states, and runs the couple, mass-love, rain, tornado, death and negative-marker
 * behaviours through flags on its HumenData and per-frame checks in Update. A couple starts with
 * FallInLove, whose tween sequence spawns the love effect and then walks modelParent to a spot
 * beside a shared meeting point; arrival and the walk home are detected each frame, and the kiss
 * needs both partners ready. Partners are linked through loveObject and allFallInLoveObject and
 * call into each other on kiss, death and break. While in a couple, the model's world pose is
 * saved into data so SetStatusByData can rebuild the state. OnRemove resets everything and returns
 * the object to the humen pool.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.AI;
using LitJson;

/// <summary>
/// 人类
/// </summary>
public class Humen : MonoBehaviour
{
    /// <summary>
    /// Mirrors whether plagueGo is shown; SetPlague sets both together, and Die reports plague by
    /// checking plagueGo.activeSelf.
    /// </summary>
    [HideInInspector]
     public bool isPlague;
    /// <summary>
    /// Set from outside to request a model refresh. OnGameTimeChange clears it only once the human
    /// is out of love, mass-love, wind and rain, so the request is retried every frame until then.
    /// </summary>
    [HideInInspector]
     public bool isUpdateModel;
    [HideInInspector]
     public bool isLock;
    /// <summary>
    /// Once OnDie sets it, Update stops and most handlers return early; OnRemove clears it when the
    /// object goes back to the pool.
    /// </summary>
    [HideInInspector]
     public bool isDie;
    /// <summary>
    /// Set when this human finishes turning toward the meeting point. The partner that finishes
    /// second sees the first one's flag and starts the kiss for both.
    /// </summary>
    [HideInInspector]
     public bool isReadyDoKiss;
    /// <summary>
    /// Type of the marker currently shown, also used as an index into negatives and skinned; None
    /// when nothing is shown.
    /// </summary>
    [HideInInspector]
     public int negative = (int)HumenNegative.None;
    /// <summary>
    /// Set by UnFallInLove when this human gets home with a partner. Whichever partner returns
    /// second sees the other's flag and registers the new child.
    /// </summary>
    [HideInInspector]
     public bool isBack;


    public GameObject plagueGo;
    /// <summary>
    /// Marker animators indexed by negative type. skinned holds the matching renderers at the same
    /// indices, because ShowNegProgressByType reads skinned[i] for the active negatives[i].
    /// </summary>
    public Animator[] negatives;
    public SkinnedMeshRenderer[] skinned;
    /// <summary>
    /// Carries the pooled model and the NavMeshAgent. During love, flood and tornado it is
    /// reparented away from this transform so it can walk on its own, and it goes back under this
    /// transform when it gets home or dies.
    /// </summary>
    public GameObject modelParent;
    public BoxCollider box;

    [HideInInspector]
    public HumenData data;
    [HideInInspector]
    NavMeshAgent navMeshAgent;
    HumenModel humenModel;
    string mCurModelName;
    /// <summary>
    /// Local spot above the model where the love effect appears before WindLove raises it to 2.5.
    /// </summary>
    private Vector3 loveEffectsPos=new Vector3(0,2,0);
    private Transform loveLayer;
    private Transform doDieLayer;
    private GameObject mCurGo;
    /// <summary>
    /// Shared meeting point of a couple. targetLovePos is this human's own spot 0.9 units from it,
    /// computed by GetPos.
    /// </summary>
    Vector3 lovePos= Vector3.zero;
    Vector3 targetLovePos = Vector3.zero;
    /// <summary>
    /// Partner in a couple. allFallInLoveObject is the partner during the mass-love event. OnDie
    /// clears both links on both sides.
    /// </summary>
    [HideInInspector]
    public Humen loveObject;
    [HideInInspector]
    public Humen allFallInLoveObject;
    GameObject loveGo;
    public static string lovePoolName = "LovePool";
    /// <summary>
    /// Pending FallInLove sequence. It is kept so CancelLove and OnRemove can kill it before its
    /// callbacks fire, and NavPath nulls it once the sequence has run.
    /// </summary>
    Sequence onLoveSequence;
    /// <summary>
    /// Seconds spent in a couple, counted in Update. IsBreakBehv cancels a couple that is still
    /// dancing, looking or walking after more than 5.
    /// </summary>
    float totalLovetime;
    float floodMovetime;
    /// <summary>
    /// These two flags make UpdateRainNeg and UpdateLightNeg rewrite texture offsets every frame.
    /// </summary>
    bool isShowRainNeg;
    bool isShowLightNeg;

    void Awake()
    {
        // Listens for negative-count changes so the marker's texture offset follows the skill
        // ratio. The handler ignores calls made before SetData has run.
        NotiCenter.AddEventListener(NCEvent.NegativeNumChange, ShowNegProgress, EventLv.Lv10);
    }

    void Update()
    {
        // A dead human only waits for the death tween to call OnRemove, so all per-frame work
        // stops here.
        if (isDie) return;

        if (isUpdateModel)
            OnGameTimeChange();

        if(data!=null && data.isFallInLove)
            totalLovetime += Time.deltaTime;

        UpdateTargetLovePos();
        UpdateZorePos();
        LoveGoLookAtCamera();
        LookAtToAllFallInLoveObject();
        UpdateRainNeg();
        UpdateLightNeg();
        UpdateNegativesRot();

        // Saving the model's world pose each frame while in a couple lets SetPosAndRot put it back
        // at the same spot when the state is rebuilt from data.
        if (data.isFallInLove)
        {
            data.offlinePosStr = modelParent.transform.position.ToString();
            data.offlineRotaStr = modelParent.transform.rotation.ToString(); 
        }
    }

    /// <summary>
    /// Runs while NavPath's isCheckLovePos is set. Within 0.5 units of targetLovePos the flag is
    /// cleared, so this fires once. The model then slides onto the spot and turns to lovePos over
    /// 0.2 seconds. After that the handshake runs: the first partner to finish stands and waits,
    /// and the second, seeing the first one ready, makes both kiss.
    /// </summary>
    void UpdateTargetLovePos()
    {
        if (!data.isCheckLovePos) return;

        if (Vector3.Distance(modelParent.transform.position, targetLovePos) < 0.5f)
        {
            data.loveStatus = (int)LoveStatus.Arrive;
            data.isCheckLovePos = false;
            float time = 0.2f;
            modelParent.transform.DOLocalMove(targetLovePos, time);
            modelParent.transform.DOLookAt(lovePos,time).OnComplete(() => 
            {
                isReadyDoKiss = true;
                if (!loveObject.isReadyDoKiss)
                {
                    CrossFadeAni(HumenBehaviour.Stand);
                }
                else
                {
                    DoKiss();
                    loveObject.DoKiss();
                }
            });
        }
    }

    /// <summary>
    /// Walks the model back to this object's position after a kiss, flood, tornado or partner
    /// death. The destination is re-sent every frame. Within 0.5 units the agent stops, the model
    /// is reparented here and eased to local zero over 0.2 seconds while facing the parent's
    /// position, and UnFallInLove ends the return.
    /// </summary>
    void UpdateZorePos()
    {
        if (!data.isCheckZorePos) return;

        data.loveStatus = (int)LoveStatus.ZorePos;
        if (navMeshAgent.isStopped)
        {
            navMeshAgent.isStopped = false;
        }
        navMeshAgent.SetDestination(this.transform.position);
        if (Vector3.Distance(modelParent.transform.position, this.transform.position) < 0.5f)
        {
            data.isCheckZorePos = false;
            if (!navMeshAgent.isStopped)
            {
                navMeshAgent.isStopped = true;
            }
            modelParent.transform.SetParent(this.transform);
            float time = 0.2f;
            modelParent.transform.DOLocalMove(Vector3.zero, time);
            modelParent.transform.DOLocalRotate(Vector3.zero, time).OnUpdate(()=> 
            {
                modelParent.transform.LookAt(this.transform.parent.position);
            }).OnComplete(()=> 
            {
               UnFallInLove();
            });
        }
    }

    /// <summary>
    /// Must be called before use, because Update and most methods read data without a null check.
    /// </summary>
    public Humen SetData(HumenData data)
    {
        this.data = data;
        return this;
    }

    public Humen UpdateLoveLayer(Transform loveLayer)
    {
        this.loveLayer = loveLayer;
        return this;
    }

    /// <summary>
    /// The prefab name comes from SysData.GetHumenConfigByTimes, and nothing happens while it
    /// equals mCurModelName. Callers force a reload by clearing mCurModelName first, as
    /// OnGameTimeChange does. A pool for the prefab is created the first time it is needed, and the
    /// new instance is placed at the model root with its HumenModel pointing back to this human.
    /// </summary>
    public Humen UpdateModel()
    {
        string curModel = SysData.GetHumenConfigByTimes().prefabName;
        if (mCurModelName != curModel)
        {
            mCurModelName = curModel;

            if (!PoolerManager.Instance.ContainsKey(mCurModelName))
            {
                PoolerManager.Instance.CreatePool(mCurModelName, PrefabManager.Instance.GetPrefab(mCurModelName));
            }

            mCurGo = PoolerManager.Instance.GetPoolObj(mCurModelName);
            mCurGo.name = mCurModelName;
            mCurGo.transform.SetParent(modelParent.transform);
            mCurGo.transform.localPosition = Vector3.zero;
            mCurGo.transform.localRotation = Quaternion.identity;
            // The agent is fetched here and nowhere else, so navigation methods need UpdateModel
            // to have run first.
            navMeshAgent = modelParent.GetComponent<NavMeshAgent>();
            humenModel = mCurGo.GetComponent<HumenModel>();
            humenModel.humen = this;
        }
        return this;
    }

    /// <summary>
    /// Picks the resting animation for the current skill state. With the love skill active, a human
    /// broken out by OnBreakBehav dances, synced to GetNormalizedTime(2f) and facing the world
    /// origin, instead of rejoining the mass-love Look. Without the skill it dances from the given
    /// time.
    /// </summary>
    public Humen UpdateAni(float normalizedTime)
    {
        Debug.Log("更新人类动画"+normalizedTime);
        if (UserData.skillMap.IsLove())
        {
            if (data.isBreakInAllFallInLove)
            {
                data.isInAllFallInLove = false;
                data.status = (int)HumenBehaviour.Dance;
                humenModel.animator.Play(HumenBehaviour.Dance.ToString(), 0, UserData.gameInfo.GetNormalizedTime(2f));
                transform.LookAt(Vector3.zero);
            }
            else
            {
                data.isInAllFallInLove = true;
                data.status = (int)HumenBehaviour.Look;
                humenModel.animator.Play(HumenBehaviour.Look.ToString(), 0, normalizedTime);
            }
            
        }
        else
        {
            data.status = (int)HumenBehaviour.Dance;
            humenModel.animator.Play(HumenBehaviour.Dance.ToString(), 0, normalizedTime);
        }

        return this;
    }

    /// <summary>
    /// Plays the state from normalizedTime with no blend and records it in data.status, which
    /// IsBreakBehv and SetStatusByData read back.
    /// </summary>
    public Humen UpdateAni(float normalizedTime,HumenBehaviour behaviour)
    {
        Debug.Log(behaviour.ToString()+" 转换人类动作 ");
        data.status = (int)behaviour;
        humenModel.animator.Play(behaviour.ToString(), 0, normalizedTime);
        return this;
    }

    /// <summary>
    /// The float is passed to Animator.CrossFade as the transition duration, not as a start time,
    /// so the default 0 switches at once.
    /// </summary>
    public Humen CrossFadeAni(HumenBehaviour behaviour,float normalizedTime=0)
    {
        data.status = (int)behaviour;
        humenModel.animator.CrossFade(behaviour.ToString(), normalizedTime);
        return this;
    }

    /// <summary>
    /// While any of the four states holds, it returns without clearing isUpdateModel, so the swap
    /// waits until the human is idle. The current model then goes back to its pool, and the cleared
    /// name makes UpdateModel load the configured prefab even if the name has not changed.
    /// </summary>
    void OnGameTimeChange()
    {
        if (data.isFallInLove)
            return;

        if (data.isInAllFallInLove)
            return;

        if (data.isInWind)
            return;

        if (data.isInRain)
            return;

        isUpdateModel = false;
        if (mCurGo != null)
        {
            PoolerManager.Instance.PutPoolObj(mCurModelName, mCurGo);
            mCurGo = null;
        }
        mCurModelName = string.Empty;
        UpdateModel();
        UpdateAni(UserData.gameInfo.GetNormalizedTime(2f));
    }

    /// <summary>
    /// Tears the human down for reuse. Tweens are killed first, so a pending OnComplete such as
    /// Die's cannot run on the pooled object. The model goes back to its pool, modelParent returns
    /// under this transform, and the flags and couple fields of data are reset before the object
    /// itself is pooled.
    /// </summary>
    public Humen OnRemove()
    {
        Debug.Log("移除触发");
        // HideNegative runs while humenModel still refers to the model, because it changes that
        // model's shadow mode.
        HideNegative();
        
        if (onLoveSequence != null)
        {
            onLoveSequence.Kill();
            onLoveSequence = null;
        }
        transform.DOKill();
        if (mCurGo != null)
        {
            mCurGo.transform.DOKill();
            modelParent.transform.DOKill();
            PoolerManager.Instance.PutPoolObj(mCurModelName, mCurGo);
            mCurGo = null;
        }

        if (modelParent.transform.parent != this.transform)
        {
            modelParent.transform.SetParent(this.transform);
        }

        RemoveLoveGo();
        isPlague = false;
        SetPlague(isPlague);
        mCurModelName = string.Empty;
        loveObject = null;
        allFallInLoveObject = null;
        floodMovetime = 0f;
        data.sex = 0;
        data.placeIndex = 0;
        negative = (int)HumenNegative.None;
        data.isFallInLove = false;
        data.isCheckLovePos = false;
        data.isCheckZorePos = false;
        isReadyDoKiss = false;
        data.isInAllFallInLove = false;
        data.isInWind = false;
        data.isInRain = false;
        isDie = false;
        isLock = false;
        PoolerManager.Instance.PutPoolObj(HumenFactory.humenPooleName, gameObject);
        return this;
    }

    public Humen SetPositionAndRotation()
    {
        modelParent.transform.localPosition = Vector3.zero;
        modelParent.transform.localRotation = Quaternion.identity;
        return this;
    }

    /// <summary>
    /// Tweens this transform over 1 second and turns it toward its parent's position on every tween
    /// update.
    /// </summary>
    public Humen LocalMove(Vector3 targetValue)
    {
        transform.DOLocalMove(targetValue, 1f).OnUpdate(LookAt);
        return this;
    }

    /// <summary>
    /// Snaps to the parent's origin first, then tweens to the target in world space.
    /// </summary>
    public Humen SetHumenPos(Vector3 targetValue)
    {
        transform.localPosition = Vector3.zero;
        transform.DOMove(targetValue, 1f).OnUpdate(LookAt);
        return this;
    }

    /// <summary>
    /// Turning toward the parent is skipped while a mass-love partner exists, so
    /// LookAtToAllFallInLoveObject's facing wins.
    /// </summary>
    private void LookAt()
    {
        if (data != null && data.isInAllFallInLove && allFallInLoveObject!=null)
        {
            return;
        }
        transform.LookAt(transform.parent.position);
    }

    public bool IsFallInLove()
    {
        return data.isFallInLove;
    }

    /// <summary>
    /// Abandons a pending couple. With the love skill active the human joins the mass-love state
    /// through OnLoveDay and returns; otherwise it goes back to the default animation and its love
    /// timer restarts.
    /// </summary>
    public void DontFallInLove()
    {
        data.isFallInLove = false;
        loveObject = null;
        if (UserData.skillMap.IsLove())
        {
            OnLoveDay();
            return;
        }
       UpdateAni(UserData.gameInfo.GetNormalizedTime(2f));
        totalLovetime = 0;
    }

    /// <summary>
    /// Starts a couple. sex picks the side of lovePos in GetPos, and placeIndex is the slot
    /// CancelLove later frees. The sequence fires WindLove after 1 second and NavPath 1 second
    /// after that, so the effect shows before the human runs. data joins humenDataList, and
    /// UnFallInLove removes it when the human gets home.
    /// </summary>
    public Humen FallInLove(Vector3 lovePos, int sex,int placeIndex,int id)
    {
        data.loveStatus = (int)LoveStatus.CallBack;
        totalLovetime = 0;
        data.isFallInLove = true;
        isBack = false;
        data.id = id;
        this.lovePos = lovePos;
        data.lovePosStr = lovePos.ToString();
        data.sex = sex;
        data.placeIndex = placeIndex;
        onLoveSequence = DOTween.Sequence().AppendInterval(1f).AppendCallback(WindLove).AppendInterval(1f).AppendCallback(NavPath);
        UserData.gameInfo.humenDataList.Add(data);
        return this;
    }

    public GameObject GetCurGo()
    {
        return modelParent;
    }

    /// <summary>
    /// True while rain or wind is acting on the human.
    /// </summary>
    bool IsInDebuff()
    {
        if (data.isInWind)
            return true;
        if (data.isInRain)
            return true;

        return false;
    }

    /// <summary>
    /// Records the WindLove status and spawns the love effect from its pool on the model. It stops
    /// early while an effect is already active, so repeated calls from SetStatusByData do not stack
    /// effects. The effect starts 2 units up and rises to 2.5 over 1 second.
    /// </summary>
    void WindLove()
    {
        data.loveStatus = (int)LoveStatus.WindLove;
        if (loveGo!=null && loveGo.activeInHierarchy)
        {
            return;
        }
        GameObject go = PoolerManager.Instance.GetPoolObj(lovePoolName);
        go.transform.SetParent(humenModel.transform);
        go.transform.localPosition = loveEffectsPos;
        go.transform.localRotation = Quaternion.identity;
        go.transform.DOLocalMoveY(2.5f,1f);
        loveGo = go;
    }

    /// <summary>
    /// Each frame turns the love effect and a visible plague marker toward a point offset from the
    /// main camera by -180 on y and on z.
    /// </summary>
    void LoveGoLookAtCamera()
    {
        Vector3 cameraPos = Camera.main.transform.position;
        if (loveGo)
        {
            loveGo.transform.LookAt(new Vector3(cameraPos.x, cameraPos.y - 180, cameraPos.z - 180));
        }

        if (plagueGo.activeSelf)
        {
            plagueGo.transform.LookAt(new Vector3(cameraPos.x, cameraPos.y - 180, cameraPos.z - 180));
        }
    }

    public void SetPlague(bool isActive)
    {
        isPlague = isActive;
        plagueGo.SetActive(isActive);
    }

    /// <summary>
    /// Second step of the love sequence. The model moves from this transform to loveLayer so it can
    /// walk independently, its target spot is computed, and the agent is restarted toward it.
    /// isCheckLovePos then hands arrival detection to UpdateTargetLovePos.
    /// </summary>
    void NavPath()
    {
        data.loveStatus = (int)LoveStatus.Nav;
        modelParent.transform.SetParent(loveLayer);
        CrossFadeAni(HumenBehaviour.Run);
        targetLovePos = GetPos(lovePos,data.sex);
        Debug.Log(targetLovePos);
        data.isCheckLovePos = true;

        if (navMeshAgent.isStopped)
        {
            navMeshAgent.isStopped = false;
        }
        navMeshAgent.SetDestination(targetLovePos);
        onLoveSequence = null;
    }

    /// <summary>
    /// Clearing the ready flag makes the kiss handshake fire once per arrival.
    /// </summary>
    Humen DoKiss()
    {
        data.loveStatus = (int)LoveStatus.DoKiss;
        isReadyDoKiss = false;
        CrossFadeAni(HumenBehaviour.Kiss);
        return this;
    }

    /// <summary>
    /// Places this human 0.9 units from the meeting point at an angle of 180 * data.sex degrees, so
    /// the two sexes stand on opposite sides. For sex 0 the spot is (start.x + 0.9, 0, start.z).
    /// For sex 1, with 3.14 used for pi, it is about (start.x - 0.9, 0, start.z + 0.0014). Y is
    /// always 0.
    /// </summary>
    Vector3 GetPos(Vector3 start,int sex)
    {
        float kissDis = 0.9f;
        float kissZoar = Random.Range(0, 90);
        float kissRadio = 180 * data.sex;
        float x = start.x + kissDis * Mathf.Cos(kissRadio * 3.14f / 180);
        float z = start.z + kissDis * Mathf.Sin(kissRadio * 3.14f / 180);
        return new Vector3(x, 0, z);
    }

    /// <summary>
    /// Ends the kiss: the love effect is dropped and the model runs home through UpdateZorePos.
    /// </summary>
    public void OnKissed()
    {
        data.loveStatus = (int)LoveStatus.Kissed;
        CrossFadeAni(HumenBehaviour.Run);
        data.isCheckZorePos = true;
        RemoveLoveGo();
    }

    void RemoveLoveGo()
    {
        if (loveGo == null)
            return;

        PoolerManager.Instance.PutPoolObj(lovePoolName, loveGo);
        loveGo = null;
    }

    public Humen SetLoveObject(Humen humen)
    {
        loveObject = humen;
        return this;
    }

    public Humen GetLoveObject()
    {
        return loveObject;
    }

    /// <summary>
    /// Called when the model is back home. Without a partner, it only restores the default
    /// animation and leaves the couple. With a partner, it marks itself back and leaves
    /// humenDataList. The partner that returns second finds isBack set on the other one and
    /// registers the child with data.id.
    /// </summary>
    public Humen UnFallInLove()
    {
        if (isDie)
            return this;

        Debug.Log("解除相爱状态");
        if (loveObject == null)
        {
            Debug.Log("没有相爱对象");
            UpdateAni(UserData.gameInfo.GetNormalizedTime(2f));
            data.isFallInLove = false;
            return this;
        }
        Debug.Log("正常回来");
        isBack = true;
        UserData.gameInfo.humenDataList.Remove(data);
        if (loveObject.isBack)
        {
            UserData.gameInfo.UpdateNewChild(data.id);
        }
        return this;
    }
    /// <summary>
    /// 根据数据还原状态
    /// </summary>
    public Humen SetStatusByData() 
    {
        // In a couple, the model goes back on loveLayer at its saved pose. Statuses up to Arrive
        // rerun WindLove and NavPath; for Arrive the saved pose is already at the spot, so the
        // next check detects arrival again. DoKiss, Kissed and ZorePos skip the kiss and send the
        // model home.
        if (data.isFallInLove)
        {
            modelParent.transform.SetParent(loveLayer);
            SetPosAndRot();

            Debug.Log("相爱状态" + data.loveStatus);
            if (data.loveStatus == (int)LoveStatus.CallBack|| data.loveStatus == (int)LoveStatus.WindLove) 
            {
                WindLove();
                NavPath();
            }
            else if (data.loveStatus == (int)LoveStatus.Nav)
            {
                WindLove();
                NavPath();
            }
            else if (data.loveStatus == (int)LoveStatus.Arrive)
            {
                WindLove();
                NavPath();
            }
            else if (data.loveStatus == (int)LoveStatus.DoKiss)
            {
                CrossFadeAni(HumenBehaviour.Run);
                data.isCheckZorePos = true;
            }
            else if (data.loveStatus == (int)LoveStatus.Kissed)
            {
                CrossFadeAni(HumenBehaviour.Run);
                data.isCheckZorePos = true;
            }
            else if (data.loveStatus == (int)LoveStatus.ZorePos)
            {
                CrossFadeAni(HumenBehaviour.Run);
                data.isCheckZorePos = true;
            }
        }
        else if (data.isInAllFallInLove)
        {
            // In mass-love, the saved animation is replayed, with Run mapped to Dance.
            if (data.status==(int)(HumenBehaviour.Kiss))
            {
                UpdateAni(UserData.gameInfo.GetNormalizedTime(2.5f),HumenBehaviour.Kiss);
            }
            else if (data.status == (int)(HumenBehaviour.Look))
            {
                CrossFadeAni(HumenBehaviour.Look);
            }
            else if (data.status == (int)(HumenBehaviour.Dance)|| data.status == (int)(HumenBehaviour.Run))
            {
                UpdateAni(UserData.gameInfo.GetNormalizedTime(2f),HumenBehaviour.Dance);
            }
        }
        return this;
    }

    /// <summary>
    /// Parses the strings that Update saved with Vector3 and Quaternion ToString, and restores
    /// lovePos so NavPath can recompute the target spot.
    /// </summary>
    public Humen SetPosAndRot()
    {
        lovePos = Utility.StringToVector3(data.lovePosStr);
        Vector3 pos = Utility.StringToVector3(data.offlinePosStr);
        Quaternion rot = Utility.StringToQuaternion(data.offlineRotaStr);
        modelParent.transform.SetPositionAndRotation(pos,rot);
        return this;
    }

    #region  迷乱之夜
    /// <summary>
    /// Enters the mass-love state. The human only looks on if it has no partner, the partner is
    /// dead, or the partner is in a couple; otherwise both start kissing through LoveDay.
    /// </summary>
    public void OnLoveDay()
    {
        if (isDie)
            return;
        Debug.Log("触发迷乱之夜");
        data.isInAllFallInLove = true;
        
        if (allFallInLoveObject == null)
        {
            UpdateAni(UserData.gameInfo.GetNormalizedTime(3f),HumenBehaviour.Look);
        }
        else if (allFallInLoveObject.isDie)
        {
          UpdateAni(UserData.gameInfo.GetNormalizedTime(3f), HumenBehaviour.Look);
        }
        else if (allFallInLoveObject.data.isFallInLove)
        {
            UpdateAni(UserData.gameInfo.GetNormalizedTime(3f), HumenBehaviour.Look);
        }
        else
        {
            LoveDay();
            allFallInLoveObject.LoveDay();
        }
    }

    /// <summary>
    /// Keeps a mass-love pair facing each other every frame, unless the partner has gone off in a
    /// couple.
    /// </summary>
    void LookAtToAllFallInLoveObject()
    {
        if (data == null)
            return;
        if (isDie)
        {
            return;
        }
        if (data.isInAllFallInLove &&
            allFallInLoveObject!=null &&
            !allFallInLoveObject.data.isFallInLove)
        {
            transform.LookAt(allFallInLoveObject.transform.position);
        }
    }

    /// <summary>
    /// Kiss synced to GetNormalizedTime(2.5f), plus the love effect.
    /// </summary>
    void LoveDay()
    {
        if (isDie)
            return;
        UpdateAni(UserData.gameInfo.GetNormalizedTime(2.5f),HumenBehaviour.Kiss);
        WindLove();
        Debug.Log("迷乱之夜");
    }

    /// <summary>
    /// Ends the mass-love state. It unlinks the partner on this side only, turns toward the parent
    /// over 0.5 seconds, and dances.
    /// </summary>
    public void OnUnLoveDay()
    {
        if (isDie)
            return;
        allFallInLoveObject = null;
        data.isInAllFallInLove = false;
        transform.DOLookAt(transform.parent.position, 0.5f);
        UpdateAni(UserData.gameInfo.GetNormalizedTime(2f),HumenBehaviour.Dance);
        RemoveLoveGo();
    }

    /// <summary>
    /// Undoes a couple at any stage. The id entry is removed only when an id was set, and the
    /// pending sequence is killed so WindLove and NavPath cannot fire later. The place slot is
    /// returned only while isFallInLove is set. isFallInLove itself is left as it is; UnFallInLove
    /// clears it when the model gets home without a partner.
    /// </summary>
    void CancelLove()
    {
        Debug.Log("取消相爱" + data.id);

        if (data.id != 0)
        {
            UserData.gameInfo.RemoveFallInLoveById(data.id);
        }

        if (onLoveSequence != null)
        {
            onLoveSequence.Kill();
            onLoveSequence = null;

        }

        RemoveLoveGo();
        loveObject = null;
        data.id = 0;
        data.sex = 0;
        data.isCheckLovePos = false;
        data.isCheckZorePos = false;
        isReadyDoKiss = false;

        if (data.isFallInLove)
        {
            FactoryManager.Instance.humenFactory.humenPos.PutPlace(data.placeIndex);
        }
        data.placeIndex = 0;
        modelParent.transform.DOKill();
        transform.DOKill();
    }

    void CancelLoveDay()
    {
        Debug.Log("取消迷乱");
        allFallInLoveObject = null;
        data.isInAllFallInLove = false;
        RemoveLoveGo();
    }
    #endregion

    #region 风暴
    /// <summary>
    /// Rain interrupts both love states: the model is detached onto loveLayer's parent and stands
    /// looking. isInRain blocks model swaps in OnGameTimeChange and Look breaks in IsBreakBehv
    /// until OnFloodEnd.
    /// </summary>
    public void OnFlood()
    {
        if (isDie)
            return;
        data.isInRain = true;
        isLock = false;
        CancelLove();
        CancelLoveDay();
        modelParent.transform.SetParent(loveLayer.parent);
        CrossFadeAni(HumenBehaviour.Look);
    }

    /// <summary>
    /// A human that died during the rain finishes its death here. If the wind skill is active, the
    /// rain leads straight into a tornado. Otherwise the model runs home through UpdateZorePos,
    /// whose UnFallInLove takes the no-partner path because CancelLove cleared loveObject.
    /// </summary>
    public void OnFloodEnd()
    {
        if (isDie)
        {
            Die();
            return;
        }
        data.isInRain = false;
        if (UserData.skillMap.IsWind())
        {
            OnTornado();
        }
        else
        {
            if (navMeshAgent.isStopped)
            {
                navMeshAgent.isStopped = false;
            }
            data.isCheckZorePos = true;
            CrossFadeAni(HumenBehaviour.Run);
            modelParent.transform.SetParent(this.transform);
        }
    }

    /// <summary>
    /// For each second of rain, sends the agent to a random point up to 5 units away on x and z
    /// from the model's current position. floodMovetime carries the leftover part of a second
    /// between calls.
    /// </summary>
    void UpdatePosInRain()
    {
        if (isDie)
            return;
        if (data.isInRain)
        {
            floodMovetime += Time.deltaTime;
            if (floodMovetime>=1f)
            {
                if (navMeshAgent.isStopped)
                {
                    navMeshAgent.isStopped = false;
                }
                floodMovetime = 0f;
                Vector3 targetPos = modelParent.transform.position;
                float x = Random.Range(-5f, 5f);
                float z = Random.Range(-5f, 5f);
                targetPos.x += x;
                targetPos.z += z;
                navMeshAgent.SetDestination(targetPos);
            }  
        }
    }
    /// <summary>
    /// 龙卷
    /// </summary>
    public void OnTornado()
    {
        // Works like OnFlood, but it also stops the agent so the model stays in place during the
        // wind.
        if (isDie)
            return;
        data.isInWind = true;
        isLock = false;
        CancelLove();
        CancelLoveDay();
        modelParent.transform.SetParent(loveLayer.parent);
        CrossFadeAni(HumenBehaviour.Look);
        if (!navMeshAgent.isStopped)
        {
            navMeshAgent.isStopped = true;
        }
    }

    /// <summary>
    /// Same return path as OnFloodEnd's fallback, with no wind-skill check.
    /// </summary>
    public void OnTornadoEnd()
    {
        if (isDie)
        {
            Die();
            return;
        }
        Debug.Log("OnTornadoEnd 龙卷风走了");
        data.isInWind = false;
        if (navMeshAgent.isStopped)
        {
            navMeshAgent.isStopped = false;
        }
        data.isCheckZorePos = true;
        CrossFadeAni(HumenBehaviour.Run);
        modelParent.transform.SetParent(this.transform);
    }
    #endregion

    /// <summary>
    /// Kills the human once. The couple partner is sent running home with its love cancelled. A
    /// mass-love partner that is not in a couple goes back to looking, and the mass-love link is
    /// cleared on both sides. This human's own love states are then cancelled before Die runs.
    /// </summary>
    public void OnDie()
    {
        if (isDie)
            return;
        isDie = true;
        
        if (loveObject)
        {
            Debug.Log("我是"+gameObject.name+" 相爱对象" + loveObject.gameObject.name);
            loveObject.CrossFadeAni(HumenBehaviour.Run);
            loveObject.CancelLove();
            loveObject.OnLoveObjectDie();
        }

        if (allFallInLoveObject)
        {
            Debug.Log("我是" + gameObject.name + " 迷乱对象" + allFallInLoveObject.gameObject.name);

            if (!allFallInLoveObject.data.isFallInLove)
            {
                allFallInLoveObject.OnAllFallInLoveObjectDie();
            }
            allFallInLoveObject.allFallInLoveObject = null;
            allFallInLoveObject = null;
        }
        CancelLove();
        CancelLoveDay();
        Die();
    }

    /// <summary>
    /// Plays the death. The collider turns off, the human moves under the factory, and after 5
    /// seconds the model sinks 1 unit over 2 seconds before OnRemove recycles everything. The
    /// factory refreshes the shown negative, re-adds a human at this transform and repositions
    /// humans. A visible plague marker reports plagueRadio / 100, so 30 gives 0.3.
    /// </summary>
    public void Die() 
    {
        SetBoxEnabled(false);
        this.transform.SetParent(FactoryManager.Instance.transform);
        modelParent.transform.SetParent(this.transform);
        CrossFadeAni(HumenBehaviour.Die);
        mCurGo.transform.DOLocalMoveY(-1,2).SetDelay(5).OnComplete(()=> 
        {
            OnRemove();
        });

        if (negative!=(int)HumenNegative.None)
        {
            FactoryManager.Instance.humenFactory.FreshHumenNegative(negative);
            HideNegative();
            negative = (int)HumenNegative.None;
        }
        FactoryManager.Instance.humenFactory.OnHumenDieReAddHumen(this.transform);
        FactoryManager.Instance.humenFactory.SetHumenPosition(false,false);
        if (plagueGo.activeSelf)
        {
            FactoryManager.Instance.humenFactory.OnPlagueValueChange(UserData.skillMap.plagueRadio/100f);
            plagueGo.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing when no collider is assigned or the state already matches.
    /// </summary>
    public void SetBoxEnabled(bool active) 
    {
        if (box)
        {
            if (box.enabled==active)
            {
                return;
            }
            box.enabled = active;
        }
    }

    /// <summary>
    /// Sends the survivor home and drops its love effect.
    /// </summary>
    public void OnLoveObjectDie()
    {
        data.isCheckZorePos = true;
        RemoveLoveGo();
    }

    public void OnAllFallInLoveObjectDie()
    {
        Debug.Log("当自己的迷乱对象死亡");
        allFallInLoveObject = null;
        CrossFadeAni(HumenBehaviour.Look);
        RemoveLoveGo();
        transform.LookAt(Vector3.zero);
    }

    /// <summary>
    /// Handles a request to break the human's current action and returns true when it broke. A
    /// human in a couple never breaks: with no partner the couple is cancelled, and one stuck in
    /// Dance, Look or Walk after more than 5 seconds of love is cancelled and sent home. Otherwise
    /// a dancing human breaks for free, and one in mass-love, or looking outside rain and wind,
    /// breaks through OnBreakBehav, which costs faith.
    /// </summary>
    public bool IsBreakBehv() 
    {
        Debug.Log("动作状态" + data.status);
        if (data.isFallInLove)
        {
            if (loveObject==null)
            {
                CancelLove();
            }
            else if (data.status == (int)(HumenBehaviour.Dance) || data.status == (int)(HumenBehaviour.Look) || data.status == (int)(HumenBehaviour.Walk))
            {
                if (totalLovetime > 5)
                {
                    CancelLove();
                    OnLoveObjectDie();
                }
            }
            return false;
        }
        else
        {
            // Dance is tested first, so a mass-love human who is dancing breaks without paying
            // faith.
            if (data.status == (int)HumenBehaviour.Dance)
            {
                UpdateAni(0f, HumenBehaviour.Break);
                return true;
            }
            else if (data.isInAllFallInLove)
            {
                return OnBreakBehav();
            }
            else if (data.status == (int)HumenBehaviour.Look)
            {
                if (data.isInRain)
                    return false;
                if (data.isInWind)
                    return false;
                return OnBreakBehav();
            }
        }
        return false;
    }

    /// <summary>
    /// Breaking costs baseBreakNeedFaith and needs at least that much faith; with exactly that
    /// amount it succeeds and leaves 0. A living mass-love partner is released to look on alone.
    /// isBreakInAllFallInLove makes later UpdateAni calls play Dance instead of Look while the love
    /// skill lasts. Without enough faith a tip is shown and nothing changes.
    /// </summary>
    bool OnBreakBehav()
    {
        int needNum = SysData.gameConfig.baseBreakNeedFaith;
        if (UserData.gameInfo.faithNum >= needNum)
        {
            if (allFallInLoveObject && !allFallInLoveObject.isDie)
            {
                allFallInLoveObject.allFallInLoveObject = null;
                allFallInLoveObject.RemoveLoveGo();
                allFallInLoveObject.CrossFadeAni(HumenBehaviour.Look);
                allFallInLoveObject = null;
            }

             CancelLoveDay();

            UserData.gameInfo.UpdateFaithNum(-needNum);
            data.isBreakInAllFallInLove = true;
            UpdateAni(0f, HumenBehaviour.Break);
            return true;
        }
        else
        {
            UITipCtrl.Tip("信仰不足,无法打断人物动作。");
        }
        return false;
    }

    public void Drowning(Transform parent)
    {
        CrossFadeAni(HumenBehaviour.Drowning);
    }

    public void EndDrowning()
    {
        CrossFadeAni(HumenBehaviour.Look);
    }

    #region 劣化
    /// <summary>
    /// The type doubles as an index. The negatives element at that index is shown at local (0,
    /// 0.02, -0.3) on the model root, tilted -90 degrees on x and played in sync with
    /// GetNormalizedTime(2f); every other element is hidden. Rain and light types turn on per-frame
    /// texture updates, shadows go off while a marker shows, and the type's tutorial is queued.
    /// </summary>
    public void ShowNegative(int type)
    {
        Debug.Log("ShowNegative :"+type);
        if (type == (int)Negative.AntiRain)
        {
            ShowRainNeg();
        } 
        else if (type == (int)Negative.AntiLight)
        {
            ShowLightNeg();
        }
        negative = type;
        humenModel.SetShadowCastingMode(false);
        for (int i = 0; i < negatives.Length; i++)
        {
            bool activeState = i == type;
            negatives[i].gameObject.SetActive(activeState);
            if (activeState)
            {
                negatives[i].transform.SetParent(modelParent.transform);
                negatives[i].transform.localPosition = new Vector3(0f, 0.02f, -0.3f);
                negatives[i].transform.localRotation = Quaternion.identity;
                negatives[i].transform.Rotate(-90, 0, 0);
                negatives[i].Play("Take 001",0, UserData.gameInfo.GetNormalizedTime(2f));
                ShowNegProgressByType(type);
            }
        }
        ShowTutorial(type);
    }

    /// <summary>
    /// Each of the four types opens its tutorial once. The check happens now, but showing it and
    /// marking it done both run in GameManager.DelayDo's callback. Other types do nothing.
    /// </summary>
    void ShowTutorial(int type)
    {
        switch (type)
        {          
            case (int)Negative.AntiRain:
                if (!UserData.tutorialInfo.IsDoneTutorial((int)TutorialTyep.Tutorial3))
                {
                    GameManager.Instance.DelayDo(() => 
                    {
                        UICanvas.Instance.GetUIComponent<UIMain>().uiTutorial.Show(TutorialTyep.Tutorial3);
                        UserData.tutorialInfo.DoneTutorial((int)TutorialTyep.Tutorial3);
                    });
                }
                break;
            case (int)Negative.AntiVirus:
                if (!UserData.tutorialInfo.IsDoneTutorial((int)TutorialTyep.Tutorial4))
                {
                    GameManager.Instance.DelayDo(() =>
                    {
                        UICanvas.Instance.GetUIComponent<UIMain>().uiTutorial.Show(TutorialTyep.Tutorial4);
                        UserData.tutorialInfo.DoneTutorial((int)TutorialTyep.Tutorial4);
                    });
                }
                break;
            case (int)Negative.AntiLight:
                if (!UserData.tutorialInfo.IsDoneTutorial((int)TutorialTyep.Tutorial5))
                {
                    GameManager.Instance.DelayDo(() =>
                    {
                        UICanvas.Instance.GetUIComponent<UIMain>().uiTutorial.Show(TutorialTyep.Tutorial5);
                        UserData.tutorialInfo.DoneTutorial((int)TutorialTyep.Tutorial5);
                    });
                }
                break;
            case (int)Negative.AntiMind:
                if (!UserData.tutorialInfo.IsDoneTutorial((int)TutorialTyep.Tutorial6))
                {
                    GameManager.Instance.DelayDo(() =>
                    {
                        UICanvas.Instance.GetUIComponent<UIMain>().uiTutorial.Show(TutorialTyep.Tutorial6);
                        UserData.tutorialInfo.DoneTutorial((int)TutorialTyep.Tutorial6);
                    });
                }
                break;
          
        }
    }
    /// <summary>
    /// Undoes ShowNegative: stops the per-frame updates, restores shadows, and hides every marker.
    /// </summary>
    public void HideNegative()
    {
        Debug.Log("HideNegative :" + negative);
        if (negative == (int)Negative.AntiRain)
        {
            HideRainNeg();
        }
        else if (negative == (int)Negative.AntiLight)
        {
            HideLightNeg();
        }
        negative = (int)HumenNegative.None;
        humenModel.SetShadowCastingMode(true);
        for (int i = 0; i < negatives.Length; i++)
        {
            negatives[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Event handler registered in Awake. A pooled object without data ignores it, and the event's
    /// type is re-applied only if it is the type this human shows.
    /// </summary>
    void ShowNegProgress(JsonData jsonData)
    {
        if (data == null)
            return;
        int type = (int)jsonData["type"];
        ShowNegProgressByType(type);
    }

    /// <summary>
    /// Rain and light markers are updated every frame instead, so they return early. For the shown
    /// type, the active marker's texture offset tweens over 1 second to 1 - ratio / 2 on both axes:
    /// a ratio of 0 gives 1, and a ratio of 0.6 gives 0.7.
    /// </summary>
    void ShowNegProgressByType(int type)
    {      
        if (type == (int)Negative.AntiRain)
        {
            return;
        }    
        if (type == (int)Negative.AntiLight)
        {
            return;
        }       
        if (negative == type)
        {
            for (int i = 0; i < negatives.Length; i++)
            {
                if (negatives[i].gameObject.activeInHierarchy)
                {
                    // Love, Ray and Gold, the types that reach here, are named as their skills.
                    float negRatio = UserData.skillMap.GetSkillNegativeRatio(((NegType)type).ToString().ToLower());
                    float x = 1f - (negRatio / 2f);
                    Vector2 offset = new Vector2(x, x);
                    skinned[i].material.DOOffset(offset, 1f);
                }
            }
        }
    }

    void ShowRainNeg()
    {
        isShowRainNeg = true;
    }

    /// <summary>
    /// Clamps the hunger percentage to 0..1 and sets the offset to 1 - (1 - per) / 2 with no tween:
    /// per 0 gives 0.5, per 0.4 gives 0.7, per 1 gives 1. It writes skinned[1] by a fixed index,
    /// not through negative.
    /// </summary>
    void UpdateRainNeg() 
    {
        if (!isShowRainNeg)
        {
            return;
        }
        float per = UserData.skillMap.GetHungerNegPer();
        if (per<0)
        {
            per = 0;
        }
        else if(per>1)
        {
            per = 1;
        }
        float x = 1f - (1f - per) / 2f;
        Vector2 offset = new Vector2(x, x);
        skinned[1].material.mainTextureOffset = offset;
    }
    void HideRainNeg()
    {
        isShowRainNeg = false;
    }

    void ShowLightNeg()
    {
        isShowLightNeg = true;
    }

    /// <summary>
    /// Same mapping as UpdateRainNeg, but it takes the disease percentage and writes skinned[3].
    /// </summary>
    void UpdateLightNeg()
    {
        if (!isShowLightNeg)
        {
            return;
        }
        float per = UserData.skillMap.GetDiseaseNegPer();
        if (per < 0)
        {
            per = 0;
        }
        else if (per > 1)
        {
            per = 1;
        }
        float x = 1f - (1f - per) / 2f;
        Vector2 offset = new Vector2(x, x);
        skinned[3].material.mainTextureOffset = offset;
    }
    void HideLightNeg()
    {
        isShowLightNeg = false;
    }

    /// <summary>
    /// Turns every visible marker toward the world origin each frame.
    /// </summary>
    void UpdateNegativesRot()
    {
        for (int i = 0; i < negatives.Length; i++)
        {
            if (negatives[i].gameObject.activeInHierarchy)
            {              
                negatives[i].gameObject.transform.LookAt(Vector3.zero);
            }
        }
    }
    #endregion
}
