/*
 * Holds run statistics: the current game id is read from and written back to PlayerPrefs, while
 * Initialize gives the two totals fixed values instead of reading them from storage.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class StatisticalInfo
{
    public int curGameId = 0;

    public int totalGameNums = 0;

    public int totalGameTime = 0;

    public StatisticalInfo ()
    {

    }

    public StatisticalInfo Initialize ()
    {
        curGameId = PlayerPrefs.GetInt(Config.GetKey("curGameId"));
        totalGameNums = 10;
        totalGameTime = 54654;
        return this;
    }

    public int UpdateGameId ()
    {
        curGameId++;
        PlayerPrefs.SetInt(Config.GetKey("curGameId"), curGameId);
        return curGameId;
    }
}
