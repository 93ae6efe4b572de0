/*
 * Scene-wide owner of the live threats. On Start it sets the static Instance and rebuilds one
 * Threat per saved ThreatData. ShowThreat spawns a new wave sized from the population loss, unless
 * wind or rain is active. Threats call back into KillHumen to remove population, into GetThreatPos
 * for route points and into RemoveThreat when they leave, and the bad audio stops once the list
 * empties. Flood and tornado make all threats die, while Remove pools them all at once.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ThreatManager : MonoBehaviour
{

    public bool isShowWarThreat;

    public Transform[] posList;

    public Transform threatTrans;

    /// <summary>
    /// Only set in Start, so it is null before this component has started.
    /// </summary>
    public static ThreatManager Instance;

    private List<Threat> threatList = new List<Threat>();

    public static string ThreatPoolName { get { return "OBThreatPool"; } }

    public static string WolfPoolName { get { return "威胁_狼"; } }

    public static string NubiansPoolName { get { return "威胁_努比亚人"; } }

    public static string HunsPoolName { get { return "威胁_匈奴"; } }

    public static string GermansPoolName { get { return "威胁_德意志"; } }

    public static string TerroristPoolName { get { return "威胁_恐怖分子"; } }

    /// <summary>
    /// Total population loss for the current wave, split evenly across its threats.
    /// </summary>
    public int killNum;


    void Start()
    {
        Instance = this;
        Init();
    }

    private void Init()
    {
        // Each saved entry becomes that threat's own data object, so changes the threat makes land
        // in the saved list directly.
        List<ThreatData> dataList = UserData.gameInfo.threatDataList;
        for (int i = 0; i < dataList.Count; i++)
        {
            GameObject go = PoolerManager.Instance.GetPoolObj(ThreatPoolName);
            go.transform.SetParent(threatTrans);
            Threat threat = go.GetComponent<Threat>();
            threatList.Add(threat);
            threat.data = dataList[i];
            threat.ShowByData();
        }
    }

    //触发威胁
    public void ShowThreat()
    {
        if (UserData.skillMap.IsWind())
        {
            return;
        }
        if (UserData.skillMap.IsRain())
        {
            return;
        }
        //触发威胁
        //狼，努比亚人，匈奴，德志，恐怖分子
        AudioManager.Instance.PlayBad(0);
        int threatNum = 0;
        bool isWin = UserData.gameInfo.IsResistSucceed();
        // In the editor, the resist check is forced to a loss and killNum to 10.
        if (Utility.IsEditor())
        {
            isWin = false;
        }
        // A win spawns 2 to 4 only-show threats, since the upper bound of the int Random.Range is
        // exclusive.
        if (isWin)
        {
            killNum = 0;
            threatNum = Random.Range(2, 5);
        }
        else {
            killNum = UserData.gameInfo.GetRedPopulationNum();
            if (Utility.IsEditor())
            {
                killNum = 10;
            }
            int curPopulationNum = UserData.gameInfo.populationNum;
            int curIconZ = UserData.gameInfo.GetDisplayHumenNumByValue(curPopulationNum);
            int redIconZ = UserData.gameInfo.GetDisplayHumenNumByValue(curPopulationNum - killNum);
            // The count is how many displayed villager icons the loss removes, kept within 1 to 5
            // and raised to 2 when more than one person dies. Icons going from 12 to 9 give 3
            // threats; 12 to 12 with killNum 3 gives 2.
            threatNum = curIconZ - redIconZ;
            if (threatNum <= 1)
            {
                threatNum = 1;
                if (killNum > 1)
                {
                    threatNum = 2;
                }
            } else if (threatNum > 5)
            {
                threatNum = 5;
            }
        }

        for (int i = 0; i < threatNum; i++)
        {
            GameObject go = PoolerManager.Instance.GetPoolObj(ThreatPoolName);
            go.transform.SetParent(threatTrans);
            Threat threat = go.GetComponent<Threat>();
            threatList.Add(threat);
            if (killNum > 0)
            {
                // Integer division drops the remainder, so killNum 7 over 3 threats gives 2 each.
                // A loss with killNum 0 also spawns only-show threats.
                threat.Show(killNum / threatNum);
            } else
            {
                threat.OnlyShow();
            }
        }

        // isShowWarThreat is cleared here, so the war effects apply to one wave only.
        if (isShowWarThreat)
        {
            UITipCtrl.Tip("战争爆发!!");
            UserData.buildMap.RandomRedBuildByType(10, 50, 3);
            if (isWin)
            {
                UserData.gameInfo.AddBuildByWarWin();
            }
            isShowWarThreat = false;
            NotiCenter.DispatchEvent(NCEvent.DangerousChangeEvent);
        }
    }

    public void KillHumen(int _killNum)
    {
        // Caps the loss at GetPreLevelNeedKillNum: with a cap of 5, killNum 8 removes 5 and
        // killNum 3 removes 3.
        int preNeedKillNum = UserData.gameInfo.GetPreLevelNeedKillNum();
        if (_killNum > preNeedKillNum)
        {
            UserData.gameInfo.OnlyUpdatePopulationNum(-preNeedKillNum);
        } else
        {
            UserData.gameInfo.OnlyUpdatePopulationNum(-_killNum);
        }

    }

    //随机获取线路的一个开始点
    public Vector3 GetThreatPos()
    {
        // Returns the local position of a random posList entry, so posList must not be empty.
        return posList[Random.Range(0, posList.Length)].localPosition;
    }

    private void AllDie()
    {
        if (threatList.Count == 0)
        {
            return;
        }
        // Each Die also leaves the saved list. threatList only shrinks later, when the die tweens
        // reach OnRemove, so this loop is not disturbed.
        for (int i = 0; i < threatList.Count; i++)
        {
            threatList[i].Die();
        }
        UserData.gameInfo.threatDataList.Clear();
    }

    //发大水除掉所有点
    public void OnFlood()
    {
        AllDie();
    }

    public void OnFloodEnd()
    {
    }

    //发龙卷风
    public void OnTornado()
    {
        AllDie();
    }

    public void OnTornadoEnd()
    {
    }

    public void RemoveThreat(Threat threat)
    {
        if (threatList.Contains(threat))
        {
            threatList.Remove(threat);
        }
        // When the last threat leaves, the bad audio started in ShowThreat stops.
        if (threatList.Count == 0)
        {
            AudioManager.Instance.StopBad(0);
        }
    }

	/// <summary>
	/// Immediate teardown. Threat.Remove pools each threat without calling RemoveThreat, so the
	/// list is cleared here.
	/// </summary>
	public void Remove () {
        for (int i = 0; i < threatList.Count; i++) {
            threatList [i].Remove ();
        }
        threatList.Clear ();
        UISkills.OnRemove ();
        UserData.gameInfo.threatDataList.Clear ();
    }
}
