/*
 * Drives one layered background-music track. SetClip starts a base clip. Update then counts play
 * time, calls bgmManager.NextPlay once when the trigger time from SetEvent is reached, and clears
 * the source once the clip's length has passed. PlayLevel1, PlayLevel2 and PlayLevel3 stop or
 * start two layer sources, bgmLevl2 and bgmLevl3, over the base. isSeted is set by SetClip and
 * reset by Clear, and it gates the timing and the level methods. Clear also clears both layers.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// bgm音乐播放类 赋予其他类，用于自动声音控制
/// </summary>
/// 
public class BGMSource : MonoBehaviour
{
    public BGMSource bgmLevl2;
    public BGMSource bgmLevl3;
    public bool isLockBgmLvel=false;
    
    /// <summary>
    /// Set by SetBadClip. Clear only drops this reference and leaves that source's own state alone.
    /// </summary>
    public BGMSource bindBGMSource;
    public BGMManager bgmManager;
    /// <summary>
    /// 播放器
    /// </summary>
    public AudioSource audioSource;
    /// <summary>
    /// clipname, cliptime and volume mirror the AudioSource. Update copies time and volume each
    /// frame while a clip is set, and Clear zeroes all three.
    /// </summary>
    public string clipname;
    public float cliptime;
    public float volume;

    /// <summary>
    /// 是否已被赋值 播放过
    /// </summary>
    bool isSeted;
    /// <summary>
    /// 触发事件
    /// </summary>
    bool isTriggerEvent;
    float triggerEventtime;
    float endtime;
    float time;
    /// <summary>
    /// Starts a base track and schedules the next piece; a null clip, or music switched off, leaves
    /// all state untouched. The first two characters of the clip name pick the bound source.
    /// </summary>
    public void SetClip(AudioClip clip, string nextClip = null)
    {
        if (clip == null || !AudioManager.Instance.IsPlayMusic())
        {
            return;
        }
        // A source that hands over to itself at its piece's end lets go of the old layers first.
        Clear();
        // Set after Clear, because Clear resets it. Clear also empties audioSource.clip, so the
        // new clip can only be assigned afterwards.
        isSeted = true;
        audioSource.clip = clip;

        audioSource.Play();
        clipname = audioSource.clip.name;
        // SetEvent reads the clip's name and length, so it must come after the assignment.
        SetEvent(nextClip);

        bgmManager.SetLevel2AndLevel3(this,clip.name);
        // Needs a clip name of at least two characters, or Substring throws.
        bgmManager.SetBadSource(this, clip.name.Substring(0,2));
    }
    /// <summary>
    /// Swaps the clip without playing it here. bgmManager.curLevel 1 to 3 picks the manager's level
    /// method, and any other level leaves the clip unplayed.
    /// </summary>
    public void SetLevelClip(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        audioSource.clip = clip;
        clipname = audioSource.clip.name;
        if(bgmManager.curLevel == 1)
        {
            bgmManager.PlayLevel1();
        }
        else if(bgmManager.curLevel == 2)
        {
            bgmManager.PlayLevel2();
        }
        else if (bgmManager.curLevel == 3)
        {
            bgmManager.PlayLevel3();
        }
    }
    public void SetBadClip(BGMSource source, AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        audioSource.clip = clip;
        clipname = audioSource.clip.name;
        bindBGMSource = source;
    }
    public void PlayLevel1()
    {
        if(!isSeted)
        {
            return;
        }
        if (bgmLevl2)
        {
            bgmLevl2.audioSource.Stop();
        }
        if (bgmLevl3)
        {
            bgmLevl3.audioSource.Stop();
        }
    }
    public void PlayLevel2(float jumptime = 0.0f)
    {
        if (!isSeted)
        {
            return;
        }
        if (bgmLevl2)
        {
            bgmLevl2.Play(jumptime);
        }
        if (bgmLevl3)
        {
            bgmLevl3.audioSource.Stop();
        }
    }
    public void PlayLevel3(float jumptime = 0.0f)
    {
        if (!isSeted)
        {
            return;
        }
        if (bgmLevl2)
        {
            bgmLevl2.Play(jumptime);
        }
        if (bgmLevl3)
        {
            bgmLevl3.Play(jumptime);
        }
    }
    /// <summary>
    /// jumptime is applied right after Play, so the source starts from that offset in seconds; 0
    /// restarts it from the beginning.
    /// </summary>
    public void Play(float jumptime = 0.0f)
    {
        audioSource.Play();
        audioSource.time = jumptime;
    }

    void SetEvent(string nextPiece)
    {        
        time = 0;
        isTriggerEvent = false;
        // By default the event fires at the clip's end, and the clip names below move it earlier.
        endtime = audioSource.clip.length;
        triggerEventtime = endtime;
        switch(audioSource.clip.name )
        {
            case "1A1":
                triggerEventtime = 32.0f;
                break;
            case "1A2":
                triggerEventtime = 32.0f;
                break;
            case "1A3":
                triggerEventtime = 32.0f;
                break;
            case "1B1":
                triggerEventtime = 32.0f;
                break;
            case "1B2":
                triggerEventtime = 32.0f;
                break;
            case "1C1":
                triggerEventtime = 12.0f;
                break;
            case "2C1":
                triggerEventtime = 12.0f;
                break;
            default:
                break;
        }
        // Example: clip 1A1 with nextPiece "C" and gameTimes other than 3 fires at 32 - 4 = 28 s.
        // An unlisted 90 s clip with no next piece fires at 90 s.
        triggerEventtime -= GetPretime(nextPiece);
    }
    float GetPretime(string nextPiece)
    {
        float pretime = 0.0f;
        // Only the piece "C" gets a 4 s lead, and not when gameTimes is 3.
        if(nextPiece=="C")
        {
            if (UserData.gameInfo.gameTimes != 3)
                pretime = 4.0f;
        }
        return pretime;
    }
    void Update()
    {
        if (audioSource.clip!=null)
        {
            cliptime = audioSource.time;
            volume = audioSource.volume;
        }
        if (!isSeted)
        {
            return;
        }
        // Time.deltaTime scales with Time.timeScale, so a paused game (timeScale 0) freezes the
        // count.
        time += Time.deltaTime;
        // Event runs before End, so a trigger at the clip's length still fires in the same frame
        // that clears the source.
        Event();
        End();
    }
    void Event()
    {
        if (isTriggerEvent)
        {
            return;
        }
        if (time >= triggerEventtime)
        {
            Debug.Log("事件触发");
            isTriggerEvent = true;
            bgmManager.NextPlay();
        }
    }
    void End()
    {
        if (time >= endtime)
        {
            Clear();
        }
    }
    public bool IsPlaying()
    {
        return audioSource.isPlaying;
    }
    public void Pause()
    {
        audioSource.Pause();
    }
    public void UnPause()
    {
        audioSource.UnPause();
    }
    public void Stop()
    {
        Clear();
        audioSource.Stop();
    }
    public void Clear()
    {
        isSeted = false;
        volume = 0.0f;
        clipname = string.Empty;
        cliptime = 0.0f;
        audioSource.clip = null;
        isLockBgmLvel = false;
        if(bgmLevl2)
        {
            bgmLevl2.Clear();
            bgmLevl2 = null;
        }
        if (bgmLevl3)
        {
            bgmLevl3.Clear();
            bgmLevl3 = null;
        }
        if(bindBGMSource)
        {
            bindBGMSource = null;
        }
    }
}
