/*
 * Config row describing a completion condition by name, text and type.
 */
using UnityEngine;

public class SysDoneCondition
{
    public string name;
    public string describe;
    public int type;
}
