/*
 * Acts as the central audio front end. On Start it loads the saved music and effect switches from
 * PlayerPrefs, creates an "SE" child with an SEManager, and indexes the inspector clip array by
 * clip name. Music calls go to the assigned BGMManager and effect calls go to that SEManager, and
 * each returns this for chaining. Calls that start or resume sound check the saved switch, while
 * pause and stop calls pass through unconditionally. Clip lookups call Init themselves, so they
 * also work before Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {
    [HideInInspector]
    public static float globalVolume = 1f;


    public BGMManager mBGMManager;

    SEManager mSEManager;
    Dictionary<string, AudioClip> mClipDic = new Dictionary<string, AudioClip>();
    public AudioClip[] audioClips;

    bool mIsInit = false;

    #region 单例
    public static AudioManager Instance
    {
        get
        {
            // The instance is not held here but comes from GameManager, so it is only as available
            // as that manager.
            return GameManager.Instance.GetAudioManager();
        }
    }
    void Start()
    {
        InitSetData();
        Init();
    }

    #endregion

    //初始化数据
    void InitSetData()
    {
        // A missing key reads as 0, and 0 means on, so with nothing saved both music and effects
        // play.
        isPlayMusic = PlayerPrefs.GetInt(Config.GetKey("AudioManager_isPlayMusic"));
        isPlaySE = PlayerPrefs.GetInt(Config.GetKey("AudioManager_isPlaySE"));
    }

    #region 状态存储
    /// <summary>
    /// Stored inverted: 0 is on and 1 is off, matching the PlayerPrefs values.
    /// </summary>
    int isPlaySE;
    int isPlayMusic;

    public bool IsPlayMusic()
    {
        return isPlayMusic == 0;
    }

    public bool IsPlaySE()
    {
        return isPlaySE == 0;
    }

    public void SetIsPlayMusic(bool isPlay)
    {
        // For example, SetIsPlayMusic(false) stores 1, and IsPlayMusic then returns false until it
        // is set back.
        isPlayMusic = isPlay ? 0 : 1;
        PlayerPrefs.SetInt(Config.GetKey("AudioManager_isPlayMusic"),isPlayMusic);
    }

    public void SetIsPlaySE(bool isPlay)
    {
        isPlaySE = isPlay ? 0 : 1;
        PlayerPrefs.SetInt(Config.GetKey("AudioManager_isPlaySE"), isPlaySE);
    }

    #endregion

    #region 初始化
    void Init()
    {
        // Start and both GetAudioClip overloads call Init, so this guard stops a second SE child
        // and a second indexing pass from being created.
        if (mIsInit)
            return;
        mIsInit = true;

        GameObject seObj = new GameObject("SE");
        seObj.transform.SetParent(transform);

        mSEManager = seObj.AddComponent<SEManager>();

        ParsingDictionary();
    }
    #endregion

    /// <summary>
    /// 新游戏开始时的处理
    /// </summary>
    public void OnNewGame()
    {
        mSEManager.OnNewGame();
    }

    AudioManager ParsingDictionary()
    {
        for (int i = 0; i < audioClips.Length; i++)
        {
            if (audioClips[i] == null)
                continue;

            // A duplicate name is logged and the first clip is kept; null slots are skipped.
            if (mClipDic.ContainsKey(audioClips[i].name))
            {
                Debug.LogError("请勿重复添加相同的资源:" + audioClips[i].name);
            }
            else
            {
                mClipDic.Add(audioClips[i].name, audioClips[i]);
            }
        }
        return this;
    }

    public AudioClip GetAudioClip(AudioClipName audioClipName)
    {
        Init();
        AudioClip clip = null;
        // The enum member's name is the dictionary key, so a member named like a clip resolves to
        // that clip; an unknown name returns null after a log line.
        string key = System.Enum.GetName(typeof(AudioClipName), audioClipName);
        if (mClipDic.ContainsKey(key))
            clip = mClipDic[key];

        if (!clip)
            Debug.Log("没有找到音频资源" + audioClipName.ToString());

        return clip;
    }

    public AudioClip GetAudioClip(string audioClipName)
    {
        Init();
        AudioClip clip = null;
        if (mClipDic.ContainsKey(audioClipName))
            clip = mClipDic[audioClipName];

        if (!clip)
            Debug.Log("没有找到音频资源" + audioClipName);

        return clip;
    }

    #region 控制
    //循环播放背景音乐
    public AudioManager PlayBGM()
    {
        mBGMManager.Play();
        return this;
    }

    public AudioManager PauseBGM()
    {
        mBGMManager.Pause();
        return this;
    }

    //恢复播放背景音乐
    public AudioManager UnPauseBGM()
    {
        // Switched off, the music stops; switched on after a stop, the current era's music
        // starts again.
        if (!IsPlayMusic())
        {
            mBGMManager.Stop();
        }
        else if (System.Array.TrueForAll(mBGMManager.bgmSource, s => s.audioSource.clip == null))
        {
            mBGMManager.Play();
        }
        else
        {
            mBGMManager.UnPause();
        }
        return this;
    }

    //停止播放背景音乐
    public AudioManager StopBGM()
    {
        mBGMManager.Stop();
        return this;
    }


    public AudioManager BGMLevel1()
    {
        mBGMManager.PlayLevel1();
        return this;
    }

    public AudioManager BGMLevel2()
    {
        mBGMManager.PlayLevel2();
        return this;
    }

    public AudioManager BGMLevel3()
    {
        mBGMManager.PlayLevel3();
        return this;
    }

    public AudioManager PlayBad(int type)
    {
        // Bad layers are gated by the music switch, not the effect switch, and StopBad is not
        // gated.
        if (IsPlayMusic())
        {
            mBGMManager.PlayBad(type);
        }
        return this;
    }

    public AudioManager StopBad(int type)
    {
        mBGMManager.StopBad(type);
        return this;
    }

    //播放本原SE
    public AudioManager PlayDays()
    {
        // Starting and resuming effects honours the saved effect choice, while pause and stop
        // always pass through so sounds can still be halted.
        if (IsPlaySE())
        {
            mSEManager.PlayDays();
        }
        return this;
    }

    public AudioManager PauseDays()
    {
        mSEManager.PauseDays();
        return this;
    }



    public AudioManager UnPauseDays()
    {
        if (IsPlaySE())
        {
            mSEManager.UnPauseDays();
        }
        return this;
    }

    public AudioManager StopDays()
    {
        mSEManager.StopDays();
        return this;
    }
    #endregion

    public AudioManager PlayStartGesture(float duration)
    {
        if (IsPlaySE())
        {
            mSEManager.PlayStartGesture(duration);
        }
        return this;
    }

    public AudioManager StopGesture(float duration)
    {
        if (IsPlaySE())
        {
            mSEManager.StopGesture(duration);
        }
        return this;
    }

    /// <summary>
    /// 播放本源自言自语声
    /// </summary>
    /// <returns></returns>
    public AudioManager PlayPhrase(string name)
    {
        if (IsPlaySE())
        {
            mSEManager.PlayPhrase(name);
        }
        return this;
    }

    /// <summary>
    /// 暂停本源自言自语声
    /// </summary>
    /// <returns></returns>
    public AudioManager PausePhrase()
    {
        mSEManager.PausePhrase();
        return this;
    }

    public AudioManager UnPausePhrase()
    {
        if (IsPlaySE())
        {
            mSEManager.UnPausePhrase();
        }
        return this;
    }

    //停止本原自言自语声
    public AudioManager StopPhrase()
    {
        mSEManager.StopPhrase();
        return this;
    }

    //播通用SE
    public AudioManager PlaySE(string name)
    {
        if (IsPlaySE())
        {
            // The same name is passed as both arguments to SEManager.Play.
            mSEManager.Play(name, name);
        }
        return this;
    }

    //播放界面下滑
    public AudioManager PlaySlipPageSE()
    {
        // A GLock time lock on scrollRectSE throttles this sound: while the lock is held the call
        // does nothing, and otherwise it takes a new lock with duration 1000 and plays.
        if (GLock.GetIsLockGT(LockName.scrollRectSE, null, true) > 0)
        {
            return this;
        }
        GLock.AddGTLock(LockName.scrollRectSE, 1000, false, true);
        // The integer Random.Range excludes its upper bound, so the suffix is 1 or 2, picking
        // between two slide clips.
        int no = UnityEngine.Random.Range(1, 3);
        PlaySE("通用滑页" + no);
        return this;
    }

    //播放界面下滑提示
    public void PlaySlipTipSE()
    {
        if (GLock.GetIsLockGT(LockName.slipTipSE, null, false) > 0)
        {
            return;
        }

        // Uses the same throttle as the slide sound but on its own slipTipSE lock, so neither
        // sound blocks the other.
        GLock.AddGTLock(LockName.slipTipSE, 1000, false, false);
      
        PlaySE("通用滑动提示UI");
    }
}
