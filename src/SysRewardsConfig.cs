/*
 * Reward config row holding a name, a description and a type code.
 */
using UnityEngine;

public class SysRewardsConfig{
    public string name;
    public string describe;
    public int type;
}
