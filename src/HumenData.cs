/*
 * A plain per-person record with no behavior: ids and status codes, love and weather flags, and
 * positions and rotations stored as strings.
 */
using UnityEngine;

public class HumenData
{
    public int id;
    public int sex;
    public int placeIndex;
    public int status;
    public int loveStatus;
    public bool isFallInLove;
    public bool isCheckLovePos;
    public bool isCheckZorePos;
    public bool isInAllFallInLove;
    public bool isBreakInAllFallInLove;
    public string lovePosStr;
    public string offlinePosStr;
    public string offlineRotaStr;
    public bool isInWind;
    public bool isInRain;
}
