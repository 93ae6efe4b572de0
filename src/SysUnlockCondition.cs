/*
 * Config row describing an unlock condition by name, text and type.
 */
using UnityEngine;

public class SysUnlockCondition
{
    public string name;
    public string describe;
    public int type;
}
