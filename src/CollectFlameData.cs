/*
 * Serializable record of one flame's flight (phase, carried faith, positions, end times), enough
 * to resume it mid-flight.
 */
using UnityEngine;

[System.Serializable]
public class CollectFlameData
{
    public int doStatus;    //1上升，2移动
    public int carryFaithNum;
    public int movePosX;
    public int movePosY;
    public string endUpPosTimeStr;
    public int newUpPosX;
    public int newUpPosY;
    public string endMovePosTimeStr;
    public int targetPosX;
    public int targetPosY;
}
