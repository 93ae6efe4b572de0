/*
 * Achievement config row. doneCondition and rewards map a category such as build, skill or faith
 * to named integers.
 */
using System.Collections.Generic;
using UnityEngine;

public class SysAchievementConfig
{
    public int id;
    public string name;
    public string levelName;
    public string typeName;
    public string doneDescribe;
    public string rewardsDescribe;
    public string picName;
    public Dictionary<string, Dictionary<string, int>> doneCondition;
    public Dictionary<string,Dictionary<string, int>> rewards;
}
