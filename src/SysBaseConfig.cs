/*
 * Config row holding an id, a display name and a prefab name.
 */
using UnityEngine;

public class SysBaseConfig
{
    public int id;
    public string name;
    public string prefabName;
}
