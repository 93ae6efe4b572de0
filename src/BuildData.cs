using System.Collections.Generic;

public class BuildData
{
    public int id; //uuid
    public int sysId;//系统id，上层建筑id
    public int type;//下层大类型
    public int state; //下层类型 0：等待建造，1：正在建造，2：建造结束
    public int curValue;//一块地所有进程
    public int index;
    public int placeType;//下层等待状态下的作为上层变化后两块地的大类型
    public int placeIndex;//一块地建造下标
    public bool isBuilding;//是否在建造
    /// <summary>
    /// Starts empty rather than null, so callers can add without a check.
    /// </summary>
    public List<int> buildingList = new List<int>(); //建造中的所有id
}
