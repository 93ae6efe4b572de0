/*
 * Saved state of one placed building: config link, type, state code, values and construction
 * times.
 */
using UnityEngine;

public class BuildInfo {
    public int id;
    public int sysId;
    //建筑类型(人口,肥力,医疗，安全，财富，五种)
    public int type;
    //建筑状态，0未开发，1正在开发，2建筑完成，3拆除了
    public int state;
    //当前的值
    public int curValue;
    //配置表中的值
    public int sysValue;
    //开始建造的时间
    public int starttime;
    //结束建造的时间
    public int endtime;
    public int calcEconTimes;
}
