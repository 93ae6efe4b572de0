/*
 * Progress record for one achievement, serialized by AchievementMap; isAdded marks rewards already
 * applied.
 */
using UnityEngine;

public class AchievementInfo {
    public int id;
    //总共完成的数目
    public int totalDoneNum;
    public bool isDone;
    public bool isUnLock;
    private bool isAdded;

    public bool GetIsAdded() {
        return isAdded;
    }

    public void SetIsAdded (bool isAdded) {
        this.isAdded = isAdded;
    }
}
