/*
 * Wraps one AudioSource that this component adds to its own GameObject in Awake. It offers
 * chainable calls that set the clip, play it looped or once at AudioManager.globalVolume, seek,
 * stop, and switch the source off and on for reuse. Every call except the getter needs Awake to
 * have run first.
 */
using UnityEngine;
/// <summary>
/// 音源播放控制器
/// </summary>
public class AudioControl : MonoBehaviour
{
  /// <summary>
  /// Null until Awake; AddAudioSource fills it only once.
  /// </summary>
  private AudioSource mAudioSource;

  private void Awake()
  {
    AddAudioSource();
  }

  public AudioSource audioSource
  {
    get
    {
      return mAudioSource;
    }
  }

  /// <summary>
  /// 给本游戏物体添加音源播放器
  /// </summary>
  private AudioControl AddAudioSource()
  {
    if(mAudioSource == null)
    {
      mAudioSource = gameObject.AddComponent<AudioSource>();
      mAudioSource.playOnAwake = false;
    }
    return this;
  }

  /// <summary>
  /// 把音频文件重新添加到音源播放器上
  /// </summary>
  public AudioControl SetAudioClip(AudioClip clip)
  {
    // Only an empty source takes a clip, so a later call with a different clip keeps the first
    // one.
    if(mAudioSource.clip == null)
    {
      mAudioSource.clip = clip;
    }
    return this;
  }

  /// <summary>
  /// 循环播放
  /// </summary>
  public AudioControl PlayLoop()
  {
    mAudioSource.loop = true;
    // Looping always restarts from the start, while PlayOnce can begin at any second.
    mAudioSource.time = 0;
    mAudioSource.volume = AudioManager.globalVolume;
    mAudioSource.Play();
    return this;
  }

  /// <summary>
  /// 单次播放
  /// </summary>
  /// <param name="jumpTime">跳转时间(秒)</param>
  public AudioControl PlayOnce(float jumpTime = 0)
  {
    mAudioSource.loop = false;
    mAudioSource.time = jumpTime;
    mAudioSource.volume = AudioManager.globalVolume;
    mAudioSource.Play();
    return this;
  }

  /// <summary>
  /// 跳转播放时间点
  /// </summary>
  /// <param name="time">时间点(秒)</param>
  /// <returns></returns>
  public AudioControl JumpToTime(float time)
  {
    mAudioSource.time = time;
    return this;
  }

  /// <summary>
  /// 重置播放状态
  /// </summary>
  /// <returns></returns>
  public AudioControl ReSetStatus()
  {
    if(mAudioSource.isPlaying)
    {
      mAudioSource.Stop();
    }
    return this;
  }

  /// <summary>
  /// 重复使用
  /// </summary>
  /// <returns></returns>
  public AudioControl ReUse()
  {
    this.enabled = true;
    mAudioSource.enabled = true;
    return this;
  }

  /// <summary>
  /// 废弃使用
  /// </summary>
  public void UnUse()
  {
    // Stops playback first, then disables this component and its source; ReUse turns both back on.
    ReSetStatus().enabled = false;
    mAudioSource.enabled = false;
  }
}
