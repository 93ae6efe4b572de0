/*
 * A pooled enemy that chases a villager, kills it and runs back out. In the resisted case it
 * instead runs to the centre and dies. ThreatManager starts it with Show or OnlyShow, or rebuilds
 * it from saved ThreatData with ShowByData. Update then drives it each frame along either the
 * only-show path or the hunting path. Its ThreatData object is shared with
 * UserData.gameInfo.threatDataList for saving, and hunting copies the position into it every
 * frame. Death and a finished retreat both end in OnRemove, which tells ThreatManager and returns
 * the model and this object to their pools.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.AI;

public class Threat : MonoBehaviour
{
    /// <summary>
    /// ThreatManager.Init swaps in a saved entry before ShowByData, and Show adds this same object
    /// to the saved list.
    /// </summary>
    public ThreatData data = new ThreatData();

    private GameObject curModel;

    private Animator animator;

    /// <summary>
    /// Guards OnRemove so the die tween and arrival after a retreat cannot both release the threat.
    /// </summary>
    private bool isUsing = true;

    public NavMeshAgent navMeshAgent;

    /// <summary>
    /// The villager being chased. It comes from humenFactory.GetLockHumen and is cleared once it
    /// dies or is killed.
    /// </summary>
    private Humen target;

    /// <summary>
    /// Seconds between re-picking the target and re-pathing to it while hunting, so 0.5 means at
    /// most twice a second.
    /// </summary>
    private float lockDuration = 0.5f;

    //击杀了敌人
    private bool isKilled;

    //是否是逃回去的
    private bool isBack;

    //是否死亡
    private bool isDie;

    private bool isOnlyShow = false;

    /// <summary>
    /// Shared timer: counts towards lockDuration while hunting, then towards 1.3 s after a kill.
    /// </summary>
    private float time;

    private Vector3 showPos;

    /// <summary>
    /// Chosen on retreat; coming within 0.5 units of it ends the threat.
    /// </summary>
    private Vector3 hidePos;


    public void ShowByData()
    {
        // Saved coordinates are ints converted back with Utility.Int_1000ToFloat, and y is always
        // 0.
        float x = Utility.Int_1000ToFloat(data.x);
        float z = Utility.Int_1000ToFloat(data.z);
        transform.position = new Vector3(x, 0, z);

        isUsing = true;
        isKilled = false;
        isBack = false;
        isDie = false;
        isOnlyShow = false;

        transform.LookAt(Vector3.zero);
        // The era's model and speed, as Show takes them.
        UpdateModel();
        // The saved status is already in data, so UpdateAni's same-status check would skip the
        // crossfade: the saved clip is started here.
        animator.CrossFade(((TBehaviour)data.status).ToString(), 0, 0);
        navMeshAgent.isStopped = false;
    }

    /// <summary>
    /// Spawn path used when the player resisted: no kill count, and it dies on reaching the centre.
    /// It is not kept in the saved list, so Continue does not rebuild it as an attacker.
    /// </summary>
    public void OnlyShow()
    {
        isOnlyShow = true;
        Show(0);
    }

    /// <summary>
    /// Hunting spawn: a random route start jittered by up to 1 unit in x and z, facing the centre.
    /// killNum is the population this threat removes when it reaches its target.
    /// </summary>
    public void Show(int killNum)
    {
        isUsing = true;
        
        isKilled = false;
        isBack = false;
        isDie = false;

        showPos = ThreatManager.Instance.GetThreatPos();
        float x = Random.Range(-1f, 1f);
        float z = Random.Range(-1f, 1f);
        showPos.x += x;
        showPos.z += z;

        data.killNum = killNum;
        transform.localPosition = showPos;

        transform.LookAt(Vector3.zero);
        UpdateModel();
        UpdateAni(TBehaviour.Stand);
        navMeshAgent.isStopped = false;

        // Registered for saving, unless it only shows; removed again when it kills or dies.
        if (!isOnlyShow)
        {
            UserData.gameInfo.threatDataList.Add(data);
        }
    }

    /// <summary>
    /// Takes a model from the pool for the current era and seats it at this object's origin.
    /// UpdateAni uses the animator found here, so this must run first.
    /// </summary>
    private void UpdateModel()
    {
        SetModelPoolName();
        curModel = PoolerManager.Instance.GetPoolObj(data.modelPoolName);
        curModel.transform.SetParent(transform);
        curModel.transform.localPosition = Vector3.zero;
        curModel.transform.localRotation = Quaternion.identity;
        animator = curModel.GetComponent<Animator>();
    }

    private void SetModelPoolName()
    {
        // gameTimes 1 to 5 picks the model pool and the agent speed; any other value leaves both
        // as they were.
        switch (UserData.gameInfo.gameTimes)
        {
            case 1:
                data.modelPoolName = ThreatManager.WolfPoolName;
                navMeshAgent.speed = 5;
                break;
            case 2:
                data.modelPoolName = ThreatManager.NubiansPoolName;
                navMeshAgent.speed = 3;
                break;
            case 3:
                data.modelPoolName = ThreatManager.HunsPoolName;
                navMeshAgent.speed = 3;
                break;
            case 4:
                data.modelPoolName = ThreatManager.GermansPoolName;
                navMeshAgent.speed = 3;
                break;
            case 5:
                data.modelPoolName = ThreatManager.TerroristPoolName;
                navMeshAgent.speed = 2;
                break;
        }
    }

    /// <summary>
    /// Skips the crossfade when the status id is unchanged, so calling this every frame does not
    /// restart the clip. The status id is saved with data.
    /// </summary>
    private void UpdateAni(TBehaviour behav)
    {
        int id = (int)behav;
        if (data.status == id)
        {
            return;
        }
        data.status = id;
        animator.CrossFade(behav.ToString(), 0, 0);
    }

    private void CheckHumen()
    {
        if (target == null)
        {
            target = FactoryManager.Instance.humenFactory.GetLockHumen();
        }
    }

    private void Update()
    {
        // A dead threat stays inert while its sink tween runs.
        if (isDie)
        {
            return;
        }

        // The first time any threat comes within 10 units of the centre, tutorial 10 is shown and
        // marked done.
        if (!UserData.tutorialInfo.IsDoneTutorial((int)TutorialTyep.Tutorial10) && Vector3.Distance(transform.position, Vector3.zero) < 10)
        {
            UICanvas.Instance.GetUIComponent<UIMain>().uiTutorial.Show(TutorialTyep.Tutorial10);
            UserData.tutorialInfo.DoneTutorial((int)TutorialTyep.Tutorial10);
        }

        if (isOnlyShow)
        {
            UpdateOnlyShow();
        }
        else
        {
            UpdateShow();
        }
    }

    private void UpdateOnlyShow()
    {
        // Dies within 13 units of the centre; otherwise the path is reset every frame, but only
        // while the agent is enabled.
        if (Vector3.Distance(transform.position, Vector3.zero) < 13)
        {
            Die();
            return;
        }
        UpdateAni(TBehaviour.Run);
        if (navMeshAgent.enabled)
        {
            navMeshAgent.SetDestination(Vector3.zero);
        }
    }

    private void UpdateShow()
    {
        // Order matters: a retreat only checks arrival. After a kill the threat waits 1.3 s before
        // Back. Otherwise it records its position, re-picks the target and path every
        // lockDuration, and checks the distance every frame.
        if (isBack)
        {
            CheckBackDistance();
            return;
        }
        time += Time.deltaTime;
        if (isKilled)
        {
            if (time >= 1.3f)
            {
                Back();
            }
            return;
        }
        data.SetXAndZ(transform.position);
        if (time >= lockDuration)
        {
            time = 0;
            CheckHumen();
            SetDestination();
        }
        CheckDistance();
    }

    private void SetDestination()
    {
        if (target == null)
        {
            return;
        }
        UpdateAni(TBehaviour.Run);
        navMeshAgent.SetDestination(target.GetCurGo().transform.position);
    }

    //检测与目标的距离
    private void CheckDistance()
    {
        if (target == null)
        {
            return;
        }
        // A target found already dead is dropped, so CheckHumen picks a new one. Otherwise the
        // kill removes killNum population through ThreatManager and removes the villager. Then
        // killNum is zeroed and data leaves the saved list, so a reload will not rebuild this
        // threat.
        if (Vector3.Distance(transform.position, target.GetCurGo().transform.position)  < 0.5f)
        {
            if (target.isDie)
            {
                target = null;
                return;
            }
            //击杀人
            ThreatManager.Instance.KillHumen(data.killNum);
            isKilled = true;
            time = 0;
            UpdateAni(TBehaviour.Kill);
            FactoryManager.Instance.humenFactory.RemoveHumen(target);
            target.OnDie();
            target = null;
            data.killNum = 0;
            PlayHitSE();
            UserData.gameInfo.threatDataList.Remove(data);
        }
    }

    private void Back()
    {
        // Retreats to a fresh random route start, which need not be the spawn point.
        isBack = true;
        UpdateAni(TBehaviour.Run);
        hidePos = ThreatManager.Instance.GetThreatPos();
        if (navMeshAgent.enabled)
        {
            navMeshAgent.SetDestination(hidePos);
        }
    }

    private void CheckBackDistance()
    {
        if (Vector3.Distance(transform.position, hidePos) < 0.5f)
        {
            OnRemove();
        }
    }

    //击杀威胁
    public void ClickToDie()
    {
        // A resisted threat dies free on click. Others need gaming to be on and at least
        // baseKillThreatNeedFaith faith, which is then spent. With too little faith, the tip is
        // silenced while the clickThreat lock added with 1500 is still active.
        if (isDie)
        {
            return;
        }
        if (isOnlyShow)
        {
            Die();
            return;
        }
        if (!UserData.gameInfo.isGaming)
        {
            return;
        }
        int needFaith = SysData.gameConfig.baseKillThreatNeedFaith;
        if (UserData.gameInfo.faithNum >= needFaith)
        {
            UserData.gameInfo.UpdateFaithNum(-needFaith);
            Die();
        } else
        {
            if (GLock.GetIsLockGT(LockName.clickThreat) > 0)
            {
                return;
            }
            GLock.AddGTLock(LockName.clickThreat, 1500);
            UITipCtrl.Tip("信仰不足,无法击杀威胁");
        }
    }

    /// <summary>
    /// Releases the lock on a living target so another threat can take it and leaves the saved
    /// list, then sinks the model 1 unit over 2 s after a 5 s delay before recycling.
    /// </summary>
    public void Die()
    {
        if (target && !target.isDie)
        {
            target.isLock = false;
        }
        UserData.gameInfo.threatDataList.Remove(data);
        ParticleManager.ShowThreatRay(transform.position);
        // isDie stops Update, and the halted agent keeps the body in place during the delay.
        navMeshAgent.isStopped = true;
        isDie = true;
        UpdateAni(TBehaviour.Die);
        curModel.transform.DOLocalMoveY(-1, 2).SetDelay(5).OnComplete(() => 
        {
            OnRemove();
        });      
    }

    private void OnRemove()
    {
        // Only the first call takes effect, so the threat is never removed from ThreatManager or
        // pooled twice this way.
        if (!isUsing)
        {
            return;
        }
        isUsing = false;
        ThreatManager.Instance.RemoveThreat(this);
        Remove();
    }

    public void Remove()
    {
        // Kills the tweens on both objects before pooling, so a pending die tween does not
        // complete later. The flags and saved status are reset; isDie is left for Show or
        // ShowByData to clear.
        transform.DOKill();
        curModel.transform.DOKill();
        target = null;
        isOnlyShow = false;
        isUsing = false;
        isKilled = false;
        isBack = false;
        data.killNum = 0;
        data.status = 0;
        RemoveModelGo();
        PoolerManager.Instance.PutPoolObj(ThreatManager.ThreatPoolName, gameObject);
    }

    private void PlayHitSE()
    {
        // Only one of the five model pools has a hit sound; the other cases play nothing.
        switch (data.modelPoolName)
        {
            case "威胁_狼":
                break;
            case "威胁_努比亚人":
                AudioManager.Instance.PlaySE("封建时代威胁打击");
                break;
            case "威胁_匈奴":
                break;
            case "威胁_德意志":
                break;
            case "威胁_恐怖分子":
                break;
        }
    }

    private void RemoveModelGo()
    {
        // The case strings equal the values of ThreatManager's pool-name properties, so each model
        // goes back to the pool it came from.
        switch (data.modelPoolName)
        {
            case "威胁_狼":
                PoolerManager.Instance.PutPoolObj(ThreatManager.WolfPoolName, curModel);
                break;
            case "威胁_努比亚人":
                PoolerManager.Instance.PutPoolObj(ThreatManager.NubiansPoolName, curModel);
                break;
            case "威胁_匈奴":
                PoolerManager.Instance.PutPoolObj(ThreatManager.HunsPoolName, curModel);
                break;
            case "威胁_德意志":
                PoolerManager.Instance.PutPoolObj(ThreatManager.GermansPoolName, curModel);
                break;
            case "威胁_恐怖分子":
                PoolerManager.Instance.PutPoolObj(ThreatManager.TerroristPoolName, curModel);
                break;
        }
    }
}
