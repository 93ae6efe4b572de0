/*
 * Keeps a static table of named locks, keyed by LockName as int, that expire after wall-clock
 * time, after game time, or after a number of clicks. Each Add*Lock method creates a lock only if
 * none exists under that name, unless asked to replace it. GetIsLock chooses the check by the
 * lock's stored type. Each GetIsLock* method returns the amount remaining, clamped at zero, and
 * removes the lock once that reaches zero. Click locks advance only through UpdateCTLockTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// dtEndtime is in wall-clock milliseconds and gtEndtime in game-time milliseconds, scaled or
/// unscaled as isUnScaletime says. Click locks use only the two click counters.
/// </summary>
public struct LockInfo
{
    public LockType type;
    public LockName name;
    public long dtEndtime;
    public int gtEndtime;
    public bool isUnScaletime;
    public int curClickTimes;
    public int totalClickTimes;

    public void UpdateCurClickTimes()
    {
        this.curClickTimes++;
    }
}

public class GLock
{
    static Dictionary<int, LockInfo> mLockMap = new Dictionary<int, LockInfo>();

    /// <summary>
    /// The Unix epoch converted to local time, so subtracting it from the local DateTime.Now counts
    /// the time elapsed since the epoch.
    /// </summary>
    static DateTime mStartTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));

    /// <summary>
    /// Ticks are 100 ns each, so dividing by 10000 gives milliseconds and a further division by
    /// 1000 gives seconds; the lock code uses only the millisecond form.
    /// </summary>
    static long GetNowTime(bool isReturnMS = false)
    {
        if (isReturnMS)
        {
            return (DateTime.Now.Ticks - mStartTime.Ticks) / 10000;
        }
        return (DateTime.Now.Ticks - mStartTime.Ticks) / 10000 / 1000;
    }

    /// <summary>
    /// Time.time or Time.unscaledTime is in seconds, so multiplying by 1000 gives milliseconds;
    /// callers cast the result to int, which drops any fraction.
    /// </summary>
    static float GetNowGameTime(bool isReturnMS = false, bool isUnScaletime = false)
    {
        if (isUnScaletime)
        {
            if (isReturnMS)
            {
                return Time.unscaledTime * 1000;
            }
            return Time.unscaledTime;
        }
        else
        {
            if (isReturnMS)
            {
                return Time.time * 1000;
            }
            return Time.time;
        }
    }

    // 判断任意锁剩余锁DT定时间
    public static int GetIsLockDT(LockName name, Action<int> callBack = null)
    {
        int dtEndtime = 0;
        int lockName = (int)name;
        if (mLockMap.ContainsKey(lockName))
        {
            // Example: a lock added with time 1000 and checked 400 ms later returns 600. Checked
            // 1200 ms later, the result is -200, which is clamped to 0, and the entry is removed.
            dtEndtime = (int)(mLockMap[lockName].dtEndtime - GetNowTime(true));
            if (dtEndtime <= 0)
            {
                dtEndtime = 0;
            }

            if (dtEndtime == 0)
            {
                mLockMap.Remove(lockName);
            }
        }

        // The callback runs even when no lock exists, and it then receives 0.
        if (callBack != null)
        {
            callBack(dtEndtime);
        }

        return dtEndtime;
    }

    // 判断任意锁剩余锁GT定时间
    public static int GetIsLockGT(LockName name, Action<int> callBack = null, bool isUnScaletime = false)
    {
        int gtEndtime = 0;
        int lockName = (int)name;
        if (mLockMap.ContainsKey(lockName))
        {
            // The isUnScaletime argument must match the flag the lock was created with; GetIsLock
            // passes the stored flag.
            gtEndtime = mLockMap[lockName].gtEndtime - (int)GetNowGameTime(true, isUnScaletime);
            if (gtEndtime <= 0)
            {
                gtEndtime = 0;
            }

            if (gtEndtime == 0)
            {
                mLockMap.Remove(lockName);
            }
        }

        if (callBack != null)
        {
            callBack(gtEndtime);
        }

        return gtEndtime;
    }

    // 判断任意锁剩余锁点击次数
    public static int GetIsLockCT(LockName name, Action<int> callBack = null)
    {
        int curClickTimes = 0;
        int lockName = (int)name;
        if (mLockMap.ContainsKey(lockName))
        {
            // Example: with totalClickTimes 3 and one recorded click, the remaining count is 2.
            curClickTimes = mLockMap[lockName].totalClickTimes - mLockMap[lockName].curClickTimes;
            if (curClickTimes <= 0)
            {
                curClickTimes = 0;
            }

            if (curClickTimes == 0)
            {
                mLockMap.Remove(lockName);
            }
        }

        if (callBack != null) 
        {
            callBack(curClickTimes);
        }

        return curClickTimes;
    }

    /// <summary>
    /// Counts one click against a ClickTimes lock and returns the clicks still left. It returns 0
    /// for a missing name or a lock of another type. A lock that reaches zero here stays in the
    /// table until the next GetIsLockCT or GetIsLock call removes it.
    /// </summary>
    public static int UpdateCTLockTime(LockName name)
    {
        int curClickTimes = 0;
        int lockName = (int)name;
        if (mLockMap.ContainsKey(lockName))
        {
            if (mLockMap[lockName].type == LockType.ClickTimes)
            {
                // LockInfo is a struct, so the value is copied out, incremented and written back.
                // Calling the method on the dictionary indexer would only change a temporary copy.
                LockInfo lockInfo = mLockMap[lockName];
                lockInfo.UpdateCurClickTimes();
                mLockMap[lockName] = lockInfo;
                curClickTimes = mLockMap[lockName].totalClickTimes - mLockMap[lockName].curClickTimes;
                if (curClickTimes <= 0)
                {
                    curClickTimes = 0;
                }
            }
        }

        return curClickTimes;
    }

    // 判断锁 任意锁剩余时间
    public static bool GetIsLock(LockName name, Action<int> callBack = null)
    {
        int lockName = (int)name;
        if (mLockMap.ContainsKey(lockName))
        {
            if (mLockMap[lockName].type == LockType.DateTime)
            {
                return GetIsLockDT(name, callBack) > 0 ? true : false;
            }
            else if (mLockMap[lockName].type == LockType.GameTime)
            {
                return GetIsLockGT(name, callBack, mLockMap[lockName].isUnScaletime) > 0 ? true : false;
            }
            else if (mLockMap[lockName].type == LockType.ClickTimes)
            {
                return GetIsLockCT(name, callBack) > 0 ? true : false;
            }
        }

        return false;
    }

    // 加锁DT
    public static void AddDTLock(LockName name, int time = 1000, bool isRepace = false)
    {
        // Without isRepace, an existing lock with this name is kept as it is, whatever its type,
        // and the new time is ignored.
        if (isRepace) 
        {
            UnLock(name);
        }       

        if (mLockMap.ContainsKey((int)name))
        {
            return;
        }

        LockInfo lockInfo = new LockInfo();
        lockInfo.type = LockType.DateTime;
        lockInfo.name = name;
        lockInfo.dtEndtime = GetNowTime(true) + time;
        mLockMap.Add((int)name, lockInfo);
    }

    public static void AddGTLock(LockName name, int time = 1000, bool isRepace = false, bool isUnScaletime = false)
    {
        if (isRepace)
        {
            UnLock(name);
        }

        if (mLockMap.ContainsKey((int)name))
        {
            return;
        }

        LockInfo lockInfo = new LockInfo();
        lockInfo.type = LockType.GameTime;
        lockInfo.name = name;
        // The end time is stored as integer milliseconds on the same clock (scaled or unscaled)
        // that later checks use.
        lockInfo.gtEndtime = (int)GetNowGameTime(true, isUnScaletime) + time;
        lockInfo.isUnScaletime = isUnScaletime;
        mLockMap.Add((int)name, lockInfo);
    }

    public static void AddCTLock(LockName name, int totalClickTimes = 1, bool isRepace = false)
    {
        if (isRepace)
        {
            UnLock(name);
        }

        if (mLockMap.ContainsKey((int)name))
        {
            return;
        }

        LockInfo lockInfo = new LockInfo();
        lockInfo.type = LockType.ClickTimes;
        lockInfo.name = name;
        lockInfo.curClickTimes = 0;
        lockInfo.totalClickTimes = totalClickTimes;
        mLockMap.Add((int)name, lockInfo);
    }

    /// <summary>
    /// For ClickTimes, time is passed on as the click count. GameTime locks added this way always
    /// use scaled time. The replacement happens here, so the inner calls keep their default of not
    /// replacing.
    /// </summary>
    public static void AddLock(LockType type, LockName name, int time, bool isRepace = false)
    {
        if (isRepace)
        {
            UnLock(name);
        }

        if (type == LockType.DateTime)
        {
            AddDTLock(name, time);
        }
        else if (type == LockType.GameTime)
        {
            AddGTLock(name, time);
        }
        else if (type == LockType.ClickTimes)
        {
            AddCTLock(name, time);
        }
    }

    /// <summary>
    /// Names that have no lock are ignored.
    /// </summary>
    public static void UnLock(LockName name)
    {
        if (mLockMap.ContainsKey((int)name))
        {
            mLockMap.Remove((int)name);
        }
    }
}
