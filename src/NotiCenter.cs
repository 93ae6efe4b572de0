/*
 * A static event bus that stores listeners by level (EventLv as int) and then by event (NCEvent as
 * int), each as a multicast CallBack delegate. Adding combines a callback into the slot for its
 * level and event. Removal can work by callback, by a whole level, by a whole event, or on
 * everything. Dispatching by event alone visits levels 1 through 10 in ascending order; within one
 * slot, callbacks run in the order they were added.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NotiCenter
{

    /*事件监听列表*/
    private static Dictionary<int, Dictionary<int, CallBack>> mEventListerners = new Dictionary<int, Dictionary<int, CallBack>>();

    /*添加指定事件的监听*/
    public static CallBack AddEventListener(NCEvent ncEvent, CallBack cb, EventLv key = EventLv.Lv10)
    {
        int k = (int)key;
        int t = (int)ncEvent;

        if (!mEventListerners.ContainsKey(k))
        {
            mEventListerners[k] = new Dictionary<int, CallBack>();
        }

        if (!mEventListerners[k].ContainsKey(t))
        {
            // The slot starts as null, so += yields cb itself. Adding the same cb twice makes it
            // run twice on each dispatch.
            mEventListerners[k][t] = null;
        }

        mEventListerners[k][t] += cb;

        return cb;
    }

    /*移除指定事件监听*/
    public static void RemoveEventListener(NCEvent ncEvent, CallBack cb, EventLv key)
    {

        int k = (int)key;
        int t = (int)ncEvent;
        
        if (mEventListerners.ContainsKey(k) && mEventListerners[k].ContainsKey(t) && mEventListerners[k][t] != null)
        {
            // Subtracting removes the most recently added occurrence of cb and can leave the slot
            // null, which dispatch checks for.
            mEventListerners[k][t] -= cb;
        }
    }

    /*根据type移除指定事件监听*/
    public static void RemoveEventListener(NCEvent type, CallBack cb)
    {
        // Tries every defined level; levels with no table are skipped inside the call.
        foreach (EventLv item in Enum.GetValues(typeof(EventLv)))
        {
            RemoveEventListener(type, cb, item);
        }
    }

    /*根据key移除指定事件监听*/
    public static void RemoveEventListener(EventLv key)
    {
        int k = (int)key;
        if (mEventListerners.ContainsKey(k))
        {
            mEventListerners.Remove(k);
        }
    }

    /*移除指定的type监听*/
    public static void RemoveEventListener(NCEvent ncEvent)
    {
        int t = (int)ncEvent;

        // Only level keys 1 through 10 are scanned, the same range that dispatch by event visits.
        for (int i = 1, imax = 11; i < imax; i++)
        {
            if (mEventListerners.ContainsKey(i) && mEventListerners[i].ContainsKey(t))
            {
                mEventListerners[i].Remove(t);
            }
        }
    }

    /*移除所有类型的指定监听*/
    public static void RemoveAllEventListener()
    {
        mEventListerners.Clear();
    }

    /// <summary>
    /// 检测消息（指定事件）
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="data">Data.</param>
    public static void DispatchEvent(int type, int eLv, JsonData data = null)
    {

        if (!mEventListerners.ContainsKey(eLv)) {
            return;
        }

        if (!mEventListerners[eLv].ContainsKey(type)) {
            return;
        }

        if (mEventListerners[eLv][type] == null) {
            return;
        }

        // The invocation list is an array snapshot, so listeners added or removed by a callback do
        // not change this round.
        Delegate[] listeners = mEventListerners[eLv][type].GetInvocationList();

        for (int i = 0; i < listeners.Length; i++) {
            CallBack del = listeners [i] as CallBack;
            if (del == null)
                continue;
            // Skips callbacks whose target prints as "null", as a destroyed Unity object does; a
            // static method has no target.
            if(del.Target != null && del.Target.ToString() == "null") {
                continue;
            }
            del (data);
        }
    }

    /// <summary>
    /// 检测消息（指定分区）
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="data">Data.</param>
    public static void DispatchEvent(NCEvent type, JsonData data = null)
    {
        // Runs levels 1 through 10 in order, so listeners under a lower level number receive the
        // event first.
        for (int i = 1, iMax = 11; i < iMax; i++) {
            DispatchEvent ((int)type, i, data);
        }
    }
}
