/*
 * Saved state of one threat; position is kept as ints via Utility.FloatToInt_1000.
 */
using UnityEngine;

public class ThreatData
{
    public string modelPoolName;
    public int killNum;
    public int status;

    //当前x,z坐标
    public int x;
    public int z;

    public void SetXAndZ(Vector3 pos)
    {
        x = Utility.FloatToInt_1000(pos.x);
        z = Utility.FloatToInt_1000(pos.z);
    }
}
