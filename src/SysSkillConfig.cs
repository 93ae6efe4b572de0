/*
 * Skill config row: id, type, name, duration and named integer effects.
 */
using System.Collections.Generic;
using UnityEngine;

public class SysSkillConfig
{
    public int id;
    public int type;
    public string name;
    //技能的持续时间
    public int duration;
    //技能加成
    public Dictionary<string, int> effect;
}
