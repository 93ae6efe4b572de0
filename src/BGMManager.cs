/*
 * Plays background music as a chain of short pieces. On Start it indexes three inspector clip
 * arrays by name and takes the piece table from SysData. Each piece comes from taking a key (A, B
 * or C) off a queue and picking a random clip name listed for that key under the current
 * gameTimes. The clip goes to an idle BGMSource along with the next key. Level and bad layers are
 * bound to a source through SetLevel2AndLevel3 and SetBadSource, and start at that source's
 * playback time so they stay in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class BGMManager : MonoBehaviour
{
    public AudioClip[] clips;
    public AudioClip[] levelClips;
    public AudioClip[] badClips;

    public BGMSource[] bgmSource;
    public BGMSource[] levelSource;
    public BGMSource[] badSource;

    Dictionary<string, AudioClip> clipDic = new Dictionary<string, AudioClip>();
    Dictionary<string, AudioClip> levelClipDic = new Dictionary<string, AudioClip>();
    Dictionary<string, AudioClip> badClipDic = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Keyed first by gameTimes as a string and then by piece key, giving candidate clip names;
    /// SysData must have filled it before Start.
    /// </summary>
    Dictionary<string, Dictionary<string, List<string>>> configDic;

    /// <summary>
    /// Queue of piece keys still to play; Stop empties it so the next Play starts a new round.
    /// </summary>
    List<string> playPieceList = new List<string>();

    public int curLevel = 1;

    string[] names = new string[] { "Threat", "Love", "Rain", "Ray", "Light", "Sound", "Wind", "Gold" };

    void Start()
    {
        configDic = SysData.bgmConfigDic;
        ParseArrayToDic(clips, clipDic);
        ParseArrayToDic(levelClips, levelClipDic);
        ParseArrayToDic(badClips, badClipDic);
    }

    void ParseArrayToDic(AudioClip[] array, Dictionary<string, AudioClip> dic)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (dic.ContainsKey(array[i].name))
                continue;
            dic.Add(array[i].name, array[i]);
        }
    }

    private void SetPlayPieceList()
    {
        if (playPieceList.Count == 0)
        {
            int aNum = UnityEngine.Random.Range(1, 3);
            int bNum = UnityEngine.Random.Range(1, 3);
            int cNum = UnityEngine.Random.Range(0, 2);
            aNum = 1;
            bNum = 1;
            cNum = 1;
            // With the counts as assigned, each round queues exactly A, B and C in that order.
            for (int i = 0; i < aNum; i++)
            {
                playPieceList.Add("A");
            }
            for (int i = 0; i < bNum; i++)
            {
                playPieceList.Add("B");
            }
            for (int i = 0; i < cNum; i++)
            {
                playPieceList.Add("C");
            }
            for (int i = 0; i < playPieceList.Count; i++)
            {
                Debug.Log(playPieceList[i]);
            }
        }
    }

    private string GetPiece()
    {
        string result = "1A1";
        if (playPieceList.Count == 0)
        {
            SetPlayPieceList();
        }
        // Removes the head key. configDic must contain the current gameTimes and that key, or the
        // indexer throws. For example, queue [A,B,C] becomes [B,C] and returns a random entry from
        // the A list.
        string key = playPieceList[0];
        playPieceList.RemoveAt(0);
        string gameTimes = UserData.gameInfo.gameTimes.ToString();
        List<string> list = configDic[gameTimes][key];
        result = list[Random.Range(0, list.Count)];
        Debug.Log(result);
        return result;
    }

    string GetNextPiece()
    {
        string result = "1A1";
        if (playPieceList.Count == 0)
        {
            SetPlayPieceList();
        }
        // Peeks without removing, refilling first if empty: after C is taken the queue refills, so
        // the peek returns "A".
        result = playPieceList[0];
        return result;
    }
    public void Play()
    {
        // Stop runs first, resetting every source and the piece queue before the first idle source
        // gets a clip.
        Stop();
        for (int i = 0; i < bgmSource.Length; i++)
        {
            if (!bgmSource[i].IsPlaying())
            {
                AudioClip curClip = GetClip(GetPiece());
                string nextPiece = GetNextPiece();
                bgmSource[i].SetClip(curClip, nextPiece);
                break;
            }
        }
    }

    /// <summary>
    /// Unlike Play, nothing is reset here, so the chain continues on the first idle source only.
    /// </summary>
    public void NextPlay()
    {
        for (int i = 0; i < bgmSource.Length; i++)
        {
            if (!bgmSource[i].IsPlaying())
            {
                AudioClip curClip = GetClip(GetPiece());
                string nextPiece = GetNextPiece();
                bgmSource[i].SetClip(curClip, nextPiece);
                break;
            }
        }
    }

    public void Pause()
    {
        for (int i = 0; i < bgmSource.Length; i++)
        {
            bgmSource[i].Pause();
        }
        // Only the first two level sources are addressed, so levelSource needs at least two
        // entries; UnPause and Stop do the same.
        levelSource[0].Pause();
        levelSource[1].Pause();
        for (int i = 0; i < badSource.Length; i++)
        {
            badSource[i].Pause();
        }
    }

    public void UnPause()
    {
        for (int i = 0; i < bgmSource.Length; i++)
        {
            bgmSource[i].UnPause();
        }
        levelSource[0].UnPause();
        levelSource[1].UnPause();
        for (int i = 0; i < badSource.Length; i++)
        {
            badSource[i].UnPause();
        }
    }

    public void Stop()
    {
        playPieceList.Clear();
        for (int i = 0; i < bgmSource.Length; i++)
        {
            bgmSource[i].Stop();
        }
        levelSource[0].Stop();
        levelSource[1].Stop();
        for (int i = 0; i < badSource.Length; i++)
        {
            badSource[i].Stop();
        }
    }

    public void PlayLevel1()
    {
        curLevel = 1;
        for (int i = 0; i < bgmSource.Length; i++)
        {
            bgmSource[i].PlayLevel1();
        }
    }

    public void PlayLevel2()
    {
        curLevel = 2;
        for (int i = 0; i < bgmSource.Length; i++)
        {
            // Passing each source's current time lets the level layer start in step with it.
            bgmSource[i].PlayLevel2(bgmSource[i].audioSource.time);
        }

    }

    public void PlayLevel3()
    {
        curLevel = 3;
        for (int i = 0; i < bgmSource.Length; i++)
        {
            bgmSource[i].PlayLevel3(bgmSource[i].audioSource.time);
        }
    }

    AudioClip GetClip(string clipname)
    {
        AudioClip clip = null;
        if (clipDic.ContainsKey(clipname))
        {
            clip = clipDic[clipname];
        }
        return clip;
    }

    public void SetLevel2AndLevel3(BGMSource source, string clipname)
    {
        // For example, clip name "X" looks up "XL2" and "XL3" in levelClipDic. Each clip found
        // goes on the first unlocked level source, which is then locked and bound to the given
        // source; if none is free, that layer is skipped.
        string key = clipname + "L2";
        if (levelClipDic.ContainsKey(key))
        {
            for (int i = 0; i < levelSource.Length; i++)
            {
                if (!levelSource[i].isLockBgmLvel)
                {
                    source.bgmLevl2 = levelSource[i];
                    levelSource[i].isLockBgmLvel = true;
                    levelSource[i].SetLevelClip(levelClipDic[key]);
                    break;
                }
            }
        }

        key = clipname + "L3";
        if (levelClipDic.ContainsKey(key))
        {
            for (int i = 0; i < levelSource.Length; i++)
            {
                if (!levelSource[i].isLockBgmLvel)
                {
                    source.bgmLevl3 = levelSource[i];
                    levelSource[i].isLockBgmLvel = true;
                    levelSource[i].SetLevelClip(levelClipDic[key]);
                    break;
                }
            }
        }
    }

    public void SetBadSource(BGMSource source,string clipname)
    {
        for (int i = 0; i < badSource.Length; i++)
        {
            // badSource[i] pairs with names[i], so index 1 looks up clipname+"Love"; badSource
            // needs no more entries than names. A source with no matching clip is cleared.
            string key = clipname + names[i];
            if(badClipDic.ContainsKey(key))
            {
                badSource[i].SetBadClip(source, badClipDic[key]);
            }
            else
            {
                badSource[i].Clear();
            }
        }
    }

    public void PlayBad(int type)
    {
        // Out-of-range types and sources with no bound BGMSource are ignored; otherwise the layer
        // starts at the bound source's current time.
        if(type<0)
        {
            return;
        }
        if (type >= badSource.Length)
        {
            return;
        }
        if(!badSource[type].bindBGMSource)
        {
            return;
        }
        badSource[type].Play(badSource[type].bindBGMSource.audioSource.time);
    }

    public void StopBad(int type)
    {
        if (type < 0)
        {
            return;
        }
        if (type >= badSource.Length)
        {
            return;
        }
        // Stops the underlying AudioSource directly rather than through BGMSource.Stop.
        badSource[type].audioSource.Stop();
    }
}
