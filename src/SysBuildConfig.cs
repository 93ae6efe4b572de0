/*
 * Building config row. AchievementMap adds achievement rewards into effect in memory, matched by
 * entry name.
 */
using System.Collections.Generic;
using UnityEngine;

public class SysBuildConfig {
    public int id;
    public int gameTimes;
    public int type;
    public string name;
    public string prefabName;
    public string describe;
    public int costTime;
    public int sysValue;
    public Dictionary<string, int> effect;
}
