/*
 * Plays sound effects through AudioControl components kept by control name. The first use of a
 * name adds a component to this object, and later uses reuse it. Phrases are throttled by a global
 * lock and start on the next whole second of game time through a DOTween sequence. The Days tracks
 * play as four controls; their position is saved to PlayerPrefs on pause and restored on the first
 * resume. Pause, resume and stop act by control name and ignore names that have never been played.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using DG.Tweening;

/// <summary>
/// 音效播放
/// </summary>
public class SEManager : MonoBehaviour {

    private Dictionary<string, AudioControl> mSEDic = new Dictionary<string, AudioControl>();
    /// <summary>
    /// Every control name PlayPhrase can produce: a base name, alone or with a suffix from 1 to 3.
    /// </summary>
    private string[] phraseNames = new string[] {
        "love","rain","ray","light","sound","wind","gold",
        "love1","love2","love3",
        "rain1","rain2","rain3",
        "ray1","ray2","ray3",
        "light1","light2","light3",
        "sound1","sound2","sound3",
        "wind1","wind2","wind3",
        "gold1","gold2","gold3"
    };
    private string SE_Days = "SE_Days";

    private bool isInitDays = false;

    /// <summary>
    /// Passed to GLock as the length of the phrase lock. PlayPhrase refuses to play while
    /// GLock.GetIsLockGT reports a value above zero.
    /// </summary>
    int phraseLimitTime = 5000;

    /// <summary>
    /// 开始游戏时检测是否有未执行的延迟执行动作
    /// </summary>
    public void OnNewGame()
    {
        // Kill(false) discards the pending phrase without completing it, so its callback never
        // plays.
        if(paraseSequence!=null)
        {
            paraseSequence.Kill(false);
            paraseSequence = null;
        }
    }
    Sequence paraseSequence;
    public void PlayPhrase(string name)
    {
        if (GLock.GetIsLockGT(LockName.playPhrase) > 0)
        {
            return;
        }
        // The lock is taken before the delay, so a second call inside the lock is dropped even if
        // the first phrase has not sounded yet.
        GLock.AddGTLock(LockName.playPhrase, phraseLimitTime);

        float curtime = UserData.gameInfo.GetCurGameTime();
        // The phrase waits for the next whole second of game time. At 12.3 it waits 0.7 s; at
        // exactly 12.0 it plays at once.
        float newtime = Mathf.Ceil(curtime);
        string baseName = name;
        // Int bounds exclude the top value, so the suffix is 1, 2 or 3, matching phraseNames.
        int order = UnityEngine.Random.Range(1, 4);

        name = name + order;


        paraseSequence = DOTween.Sequence();
        paraseSequence.AppendInterval(newtime - curtime)
            .AppendCallback(() =>
            {
                // Each variant and the base clip play on controls named after themselves, so a new
                // phrase replaces any earlier one of the same name.
                Play(name, name);
                Play(baseName, baseName);
                paraseSequence = null;
            });

    }
    public void PausePhrase()
    {
        for (int i = 0; i < phraseNames.Length; i++)
        {
            Pause(phraseNames[i]);
        }
        paraseSequence.Pause();
    }
    public void UnPausePhrase()
    {
        for (int i = 0; i < phraseNames.Length; i++)
        {
            UnPause(phraseNames[i]);
        }
        paraseSequence.Play();
    }
    public void StopPhrase()
    {
        for (int i = 0; i < phraseNames.Length; i++)
        {
            Stop(phraseNames[i]);
        }
    }


    public void PlayDays()
    {        
        Play(AudioClipName.Days_1, "Days_1").audioSource.volume = 1.0f;
        Play(AudioClipName.Days_2, "Days_2").audioSource.volume = 1.0f;
        Play(AudioClipName.Days_3, "Days_3").audioSource.volume = 1.0f;
        Play(AudioClipName.Days_CYM, "Days_CYM").audioSource.volume = 1.0f;
    }
    public void PauseDays()
    {
        // Only Days_1's position is saved, and on restore it is used for all four tracks.
        SaveDaysConfig();
        Pause("Days_1");
        Pause("Days_2");
        Pause("Days_3");
        Pause("Days_CYM");
    }
    public void UnPauseDays()
    {
        // Only the first resume checks PlayerPrefs. If a position is saved, the tracks restart
        // there instead of unpausing; later resumes just unpause.
        if(!isInitDays)
        {
            isInitDays = true;
            if(LoadDaysConfig())
            {
                return;
            }
        }
        UnPause("Days_1");
        UnPause("Days_2");
        UnPause("Days_3");
        UnPause("Days_CYM");
    }
    public void StopDays()
    {
        Stop("Days_1");
        Stop("Days_2");
        Stop("Days_3");
        Stop("Days_CYM");
        
    }
    void SaveDaysConfig()
    {
        if(mSEDic.ContainsKey("Days_1"))
        {
            float timevalue = mSEDic["Days_1"].audioSource.time;
            // A position of 0 removes the key, so the next first resume unpauses normally.
            if (timevalue == 0.0f)
            {
                PlayerPrefs.DeleteKey(SE_Days);
            }
            else
            {
                PlayerPrefs.SetString(SE_Days, timevalue.ToString());
            }
            
        }
    }
    bool LoadDaysConfig()
    {
        string timestr = PlayerPrefs.GetString(SE_Days);
        if (string.IsNullOrEmpty(timestr))
        {
            return false;
        }
        float settime = 0.0f;
        // An unparsable string leaves settime at 0, which restarts the tracks from the beginning.
        float.TryParse(timestr, out settime);
        Play(AudioClipName.Days_1, "Days_1", settime).audioSource.volume = 1.0f;
        Play(AudioClipName.Days_2, "Days_2", settime).audioSource.volume = 1.0f;
        Play(AudioClipName.Days_3, "Days_3", settime).audioSource.volume = 1.0f;
        Play(AudioClipName.Days_CYM, "Days_CYM", settime).audioSource.volume = 1.0f;
        return true;
    }
    bool isPlayingStartGesture = false;
    public void PlayStartGesture(float pointTime)
    {
        
        if (!isPlayingStartGesture)
        {
            isPlayingStartGesture = true;
            Play("SustainNew", "SustainNew");
        }
        AudioControl ctrl = GetAudioControl("SustainNew");
        // Once playback passes 12 s it jumps back to 4 s, so a held gesture loops the stretch from
        // 4 to 12 s.
        if (ctrl.audioSource.time >= 12.0f)
        {
            ctrl.JumpToTime(4.0f);
        }
    }
    public void StopGesture(float duration)
    {
        Stop("SustainNew");

        isPlayingStartGesture = false;
        // A duration over 0.5 gets an ending sound after the sustain stops.
        if(duration > 0.5f)
        {
            int op = UnityEngine.Random.Range(0, 2);
            if(op == 0)
            {
                Play("OUT1", "OUT1");
            }
            else
            {
                Play("OUT1", "OUT1");
            }
        }
    }
    /// <summary>
    /// 指定播放
    /// </summary>
    /// <param name="clipName">音频名字（枚举方式，需要在AudioClipName添加名字）</param>
    /// <param name="controlName">控制器名字（自己定义）</param>
    /// <returns></returns>
    public AudioControl Play(AudioClipName clipName,string controlName,float jumpTime = 0.0f)
    {
        // Resets the control, loads the clip and plays it once from jumpTime seconds. The control
        // is returned so callers can adjust it, as PlayDays does with the volume.
        return GetAudioControl(controlName).ReUse().SetAudioClip(AudioManager.Instance.GetAudioClip(clipName)).PlayOnce(jumpTime);
    }

    /// <summary>
    /// 指定播放
    /// </summary>
    /// <param name="clipName">音频名字（直接传string格式名字，不推荐，枚举方式更安全）</param>
    /// <param name="controlName">控制器名字（自己定义）</param>
    /// <returns></returns>
    public AudioControl Play(string clipName, string controlName,float jumpTime = 0.0f)
    {
        return GetAudioControl(controlName).ReUse().SetAudioClip(AudioManager.Instance.GetAudioClip(clipName)).PlayOnce(jumpTime);
    }
    private AudioControl PlayLoop(AudioClipName clipName, string controlName)
    {
        return GetAudioControl(controlName).ReUse().SetAudioClip(AudioManager.Instance.GetAudioClip(clipName)).PlayLoop();
    }
    /// <summary>
    /// Creates the control on first use. Entries are never removed here, so each distinct name
    /// keeps its component for the object's lifetime.
    /// </summary>
    private AudioControl GetAudioControl(string name)
    {
        AudioControl ctrl = null;
        if (mSEDic.ContainsKey(name))
        {            
            ctrl = mSEDic[name];
        }
        else
        {
            ctrl = gameObject.AddComponent<AudioControl>();
            mSEDic.Add(name, ctrl);
        }
        return ctrl;
    }
    #region obsolece
    private SEManager Pause(string name)
    {
        if (mSEDic.ContainsKey(name))
        {
            mSEDic[name].audioSource.Pause();
        }
        return this;
    }
    private SEManager UnPause(string name)
    {
        if (mSEDic.ContainsKey(name))
        {
            mSEDic[name].audioSource.UnPause();
        }
        return this;
    }
    private SEManager Stop(string name)
    {
        if (mSEDic.ContainsKey(name))
        {
            // Hands the control back through UnUse instead of stopping its AudioSource directly;
            // the entry stays in the dictionary for reuse.
            mSEDic[name].UnUse();
        }
        return this;
    }
    #endregion
}
