/*
 * Plays and times the game's weather and effect particles through static calls on one scene
 * instance. Each particle group has a flag and an end time: a Play method starts the group and
 * sets its end to Time.timeSinceLevelLoad plus duration (6 s), and Update stops the group once
 * that time passes. Lightning is staggered: each ray gets a random position and a delayed start
 * run by GameManager.DelayDo, and the pending routines are kept so they can be cancelled. Remove
 * stops everything at once and hides the flood, tornado, locust and plague objects. The static
 * methods need Start to have set instance first.
 */
using UnityEngine;
using System.Collections;
using System;

public class ParticleManager : MonoBehaviour {
    public ParticleSystem[] psLoveArray;
    public ParticleSystem[] psAddArray;
    public ParticleSystem[] psRainArray;
    public Animator flood;
    public ParticleSystem[] psRayArray;
    public ParticleSystem[] psSoundArray;
    public ParticleSystem[] psWindArray;
    public Animator tornado;
    public ParticleSystem[] psGoldArray;

    public ParticleSystem threatRay;
    float loveEndtime;
    float rainEndtime;
    float addEndtime;
    float rayEndtime;
    
    float soundEndtime;
    float windEndtime;
    float goldEndtime;

    float threatRayEndtime;
    /// <summary>
    /// Holds each ray's pending delayed start. SetRayPos indexes it by ray, so psRayArray must not
    /// have more than five entries.
    /// </summary>
    IEnumerator[] psrayIEArray = new IEnumerator[5];

    /// <summary>
    /// Rays land within -8 to 8 on x and z. rayDelay is both the longest ray start delay and the
    /// threat ray's lifetime, and duration is the length of every timed group.
    /// </summary>
    float rayRange = 8.0f;
    float rayDelay = 1.0f;
    float duration = 6.0f;

    bool isLoving = false;
    bool isRainning = false;
    bool isAdding = false;
    bool isRaying = false;
    
    bool isSounding = false;
    bool isWinding = false;
    bool isGolding = false;
    

    bool isThreatRay = false;

    public static ParticleManager instance;
    public Locust locust;
    public Plague plague;

    /// <summary>
    /// Read once in Start from the skill map. PlayFlood picks its animation state from floodtime.
    /// </summary>
    public static float floodtime;     //洪水持续时间
    public static float windtime;      //旋风持续时间

    public DisasterEffect floodDis;
    public DisasterEffect windDis;
    void Start()
    {
        instance = this;

        floodtime = UserData.skillMap.GetSkillDuration(SkillName.rain.ToString());
        windtime = UserData.skillMap.GetSkillDuration(SkillName.wind.ToString());
        Debug.Log("水" + floodtime);
    }
    void Update()
    {
        
        if(isLoving)
        {
            if (Time.timeSinceLevelLoad > loveEndtime)
            {
                Stop(psLoveArray);
                isLoving = false;
            }
        }
        if (isRainning)
        {
            if (Time.timeSinceLevelLoad > rainEndtime)
            {
                Stop(psRainArray);
                isRainning = false;
            }
        }
        if (isAdding)
        {
            if (Time.timeSinceLevelLoad > addEndtime)
            {
                Stop(psAddArray);
                isAdding = false;
            }
        }
        if (isRaying)
        {
            if (Time.timeSinceLevelLoad > rayEndtime)
            {
                // The handles are only dropped, because by now every delayed start (at most
                // rayDelay after the call) has already run.
                for (int i = 0; i < psrayIEArray.Length; i++)
                {
                    psrayIEArray[i] = null;
                }
                Stop(psRayArray);
                isRaying = false;
            }
        }

        if(isSounding)
        {
            if(Time.timeSinceLevelLoad>soundEndtime)
            {
                Stop(psSoundArray);
                isSounding = false;
            }
        }
        if(isWinding)
        {
            if(Time.timeSinceLevelLoad>windEndtime)
            {
                Stop(psWindArray);
                isWinding = false;
            }
        }
        if(isGolding)
        {
            if(Time.timeSinceLevelLoad>goldEndtime)
            {
                Stop(psGoldArray);
                isGolding = false;
            }
        }

        if(isThreatRay)
        {
            if(Time.timeSinceLevelLoad>threatRayEndtime)
            {
                isThreatRay = false;
                threatRay.gameObject.SetActive(false);
            }
        }
    }
    public static void Remove()
    {
        if (instance)
        {
            instance.OnRemove();
        }
    }
    /// <summary>
    /// Stops only the groups that are running, then resets every flag and hides the single-object
    /// effects whether or not they were showing.
    /// </summary>
    void OnRemove()
    {
        if (isLoving)
        {
            Stop(psLoveArray);
        }
        if (isRainning)
        {
            Stop(psRainArray);
        }
        if (isAdding)
        {
            Stop(psAddArray);
        }
        if (isRaying)
        {
            // Pending ray starts are cancelled before the rays stop, so none can switch back on
            // afterwards.
            RemoveRayIE();
            Stop(psRayArray);
        }


        if (isSounding)
        {
            Stop(psSoundArray);
        }
        if (isWinding)
        {
            Stop(psWindArray);
        }
        if (isGolding)
        {
            Stop(psGoldArray);
        }


        isLoving = false;
        isRainning = false;
        isAdding = false;
        isRaying = false;

        isSounding = false;
        isWinding = false;
        isGolding = false;

        isThreatRay = false;
        threatRay.gameObject.SetActive(false);

        flood.gameObject.SetActive(false);
        tornado.gameObject.SetActive(false);
        locust.gameObject.SetActive(false);
        plague.gameObject.SetActive(false);

    }
    void RemoveRayIE()
    {
        for (int i = 0; i < psrayIEArray.Length; i++)
        {
            if (psrayIEArray[i] != null)
            {
                // The routines run on GameManager, so they must be stopped there.
                GameManager.Instance.StopCoroutine(psrayIEArray[i]);
            }
        }
    }
    void Play(ParticleSystem[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            // The object is activated before Play; Stop stops the particles before deactivating
            // it.
            arr[i].gameObject.SetActive(true);
            arr[i].Play();
        }
    }
    void Stop(ParticleSystem[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {

            arr[i].Stop();
            arr[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Calling again while running restarts the particles and moves the end time to 6 s from now.
    /// </summary>
    public static void PlayLove()
    {
        instance.Play(instance.psLoveArray);
        instance.loveEndtime = Time.timeSinceLevelLoad + instance.duration;
        instance.isLoving = true;
    }
    public static void PlayRain()
    {
        instance.Play(instance.psRainArray);
        instance.rainEndtime = Time.timeSinceLevelLoad + instance.duration;
        instance.isRainning = true;
    }
    public static void PlayAdd()
    {
        instance.Play(instance.psAddArray);
        instance.addEndtime = Time.timeSinceLevelLoad + instance.duration;
        instance.isAdding = true;
    }
    public static void PlayRay()
    {
        instance.SetRayPos();
        // The extra rayDelay covers the latest possible start. With duration 6 and rayDelay 1, the
        // rays stop 7 s after the call.
        instance.rayEndtime = Time.timeSinceLevelLoad + instance.duration + instance.rayDelay;
        instance.isRaying = true;
    }
    private void SetRayPos()
    {
        // Cancels starts left over from an earlier call before new ones replace them.
        RemoveRayIE();
        for (int i = 0; i < psRayArray.Length; i++)
        {
            float x = UnityEngine.Random.Range(-rayRange, rayRange);
            float y = UnityEngine.Random.Range(7.0f, 8.0f);
            float z = UnityEngine.Random.Range(-rayRange, rayRange);
            psRayArray[i].transform.position = new Vector3(x,y,z);
            // Float bounds give a start delay between 0 and 1 s. A delay of exactly 0 waits for
            // the end of the frame.
            float time = UnityEngine.Random.Range(0, rayDelay);
            // index copies i so each callback keeps its own ray rather than the loop variable.
            int index = i;
            Debug.Log("打雷" + time);
            psrayIEArray[i] = GameManager.Instance.DelayDo(()=> {
                PlayRay(index);
            },time);
        }
    }
    private void PlayRay(int index)
    {
        psRayArray[index].gameObject.SetActive(true);
        psRayArray[index].Play();
        // Clearing the handle keeps RemoveRayIE from stopping a routine that has already finished.
        psrayIEArray[index] = null;
    }
    public static void PlaySound()
    {
        instance.Play(instance.psSoundArray);
        instance.soundEndtime = Time.timeSinceLevelLoad + instance.duration;
        instance.isSounding = true;
    }
    public static void PlayWind()
    {
        instance.Play(instance.psWindArray);
        instance.windEndtime = Time.timeSinceLevelLoad + instance.duration;
        instance.isWinding = true;
    }
    public static void PlayGold()
    {
        instance.Play(instance.psGoldArray);
        instance.goldEndtime = Time.timeSinceLevelLoad + instance.duration;
        instance.isGolding = true;
    }
    public static void PlayFlood()
    {
        instance.flood.gameObject.SetActive(true);
        // Only exact matches count: 25, 20 and 15 s each pick their own state, and any other
        // value, for example 18, plays Take30.
        if (floodtime == 25.0f)
        {
            instance.flood.Play("Take25", 0, 0);
        }
        else if (floodtime == 20.0f)
        {
            instance.flood.Play("Take20", 0, 0);
        }
        else if (floodtime == 15.0f)
        {
            instance.flood.Play("Take15", 0, 0);
        }
        else
        {
            instance.flood.Play("Take30", 0, 0);
        }
    }
    

    public static void PlayTornado()
    {
        instance.tornado.gameObject.SetActive(true);
        // Layer 0 at normalised time 0, so each call replays the animation from its start.
        instance.tornado.Play("Take 001",0,0);
    }

    public static void ShowThreatRay(Vector3 pos)
    {
        instance._ShowThreatRay(pos);
    }
    public void _ShowThreatRay(Vector3 pos)
    {
        float y = UnityEngine.Random.Range(7.0f, 8.0f);
        threatRay.gameObject.SetActive(true);
        threatRay.transform.position = new Vector3(pos.x, y, pos.z);
        threatRay.Play();
        // The threat ray lasts rayDelay (1 s). A second call moves it to the new position and
        // restarts the timer.
        threatRayEndtime = Time.timeSinceLevelLoad + rayDelay;
        isThreatRay = true;
    }

    public void ShowLocust()
    {
        locust.Show();
    }
    public void ShowPlague()
    {
        plague.Show();
    }

}
