/*
 * Keeps one record per history entry, holding an unlocked flag and a completion count, keyed by id
 * string and stored as JSON in PlayerPrefs. Initialize must run first: it loads the saved
 * dictionary, or on first run seeds one entry per configured id. Unlocking and counting change
 * entries in place and save after each change.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 历史圣经
/// </summary>
public class HistoryMap
{
    /// <summary>
    /// Keys are the decimal string of each entry's id, which is why the int overloads call ToString
    /// before looking up.
    /// </summary>
    Dictionary<string, HistoryInfo> mHistoryDic = new Dictionary<string, HistoryInfo>();

    static string historyMap
    {
        get
        {
            return "historyMap";
        }
    }

    public HistoryMap()
    {
    }

    public void Initialize()
    {
        Load();
    }

    public void Save()
    {
        string str = LitJson.JsonMapper.ToJson(mHistoryDic);
        PlayerPrefs.SetString(Config.GetKey(historyMap), str);
        Debug.Log(str);
    }

    private void Load()
    {
        string str = PlayerPrefs.GetString(Config.GetKey(historyMap));
        // When the saved string is empty or missing, entries are seeded from config as locked with
        // zero counts, and nothing is written back until a later Save.
        if (string.IsNullOrEmpty(str))
        {
            Dictionary<string, SysHistroyConfig> dic = SysData.GetHistoryMap();
            foreach (KeyValuePair<string, SysHistroyConfig> kv in dic)
            {
                if (mHistoryDic.ContainsKey(kv.Key))
                {
                    continue;
                }
                HistoryInfo info = new HistoryInfo();
                info.id = kv.Value.id;
                mHistoryDic.Add(info.id.ToString(), info);
            }
        }
        else
        {
            // A saved string replaces the dictionary wholesale, so config ids not present in the
            // saved JSON get no entry.
            mHistoryDic = LitJson.JsonMapper.ToObject<Dictionary<string, HistoryInfo>>(str);
        }
    }

    /// <summary>
    /// 历史圣经总数量
    /// </summary>
    public int GetAllNum()
    {
        return mHistoryDic.Count;
    }

    /// <summary>
    /// 历史圣经已解锁数量
    /// </summary>
    public int GetAllUnLockNum()
    {
        int count = 0;
        foreach (KeyValuePair<string, HistoryInfo> kv in mHistoryDic)
        {
            if (kv.Value.isUnLock)
            {
                count++;
            }
        }
        return count;
    }

    public HistoryInfo GetHistoryInfoById(int id)
    {
        return GetHistoryInfoById(id.ToString());
    }

    public HistoryInfo GetHistoryInfoById(string id)
    {
        HistoryInfo info = null;
        // An unknown id returns null rather than throwing.
        if (mHistoryDic.ContainsKey(id))
        {
            info = mHistoryDic[id];
        }
        return info;
    }

    /// <summary>
    /// 解锁历史
    /// </summary>
    public bool UnLockById(int id)
    {
        return UnLockById(id.ToString());
    }

    public bool UnLockById(string id)
    {
        HistoryInfo info = null;
        if (mHistoryDic.ContainsKey(id))
        {
            info = mHistoryDic[id];
            // The completion count rises on every call for a known id, even when the entry is
            // already unlocked and false is returned, and that count triggers its own Save.
            AddTotalDoneNumById(id);
            if (info.isUnLock)
            {
                return false;
            }

            info = mHistoryDic[id];
            info.isUnLock = true;
            // Only a first unlock shows the tip, refreshes that entry's UI and saves again;
            // int.Parse expects a numeric key, which seeded keys are.
            UITipCtrl.Tip(string.Empty, TipType.Hist, null, SysData.GetHistroyConfigById(id));                
            UIHistory.FreshUIById(int.Parse(id));
            Save();
            return true;
        }
        return false;
    }

    public void AddTotalDoneNumById(int id)
    {
        AddTotalDoneNumById(id.ToString());
    }

    public void AddTotalDoneNumById(string id)
    {
        HistoryInfo info = null;
        if (mHistoryDic.ContainsKey(id))
        {
            info = mHistoryDic[id];
            info.totalDoneNum++;
            Save();
        }
    }
}

public class HistoryInfo
{
    public int id;
    public int totalDoneNum;
    public bool isUnLock;

    public HistoryInfo()
    {
    }
}
