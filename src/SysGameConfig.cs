using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global base values read from the setup tables.
/// </summary>
public class SysGameConfig
{
    //游戏次数
    public int baseGameTimes;
    //游戏天数
    public int baseGameDays;
    //基础人数
    public int basePopulationNum;
    //基础的最大的人口
    public int baseMaxPopulationNum;
    //基础食物
    public int baseFoodNum;
    //基础绿地
    public int baseGreenSpace;
    //基础战斗力
    public int baseFightWill;
    //基础安全
    public int baseSafe;
    //基础危险度
    public int baseDangerous;
    //危险度的一个转换表
    public List<int> baseDangerousList;
    //基础危险系数
    public int baseDangerousCoefficient;
    //基础医疗
    public int baseMedical;
    //基础健康度
    public int baseHealth;
    //基础真相
    public int baseTruth;
    //基础文化
    public int baseCulture;
    //基础欲望
    public int baseGreed;
    //基础愤怒
    public int baseRage;
    //基础性欲
    public int baseLibido;
    //基础食欲
    public int baseGluttony;

    //基础自然
    public int baseNatural;
    //基础绿化
    public int baseGreening;
    //基础污染
    public int basePollution;

    //基础食物产量
    public int baseFoodProduction;
    //基础天灾
    public int baseNaturalDisaster;

    //基础财富
    public int baseWealth;
    //基础经济
    public int baseEconomic;
    //基础消耗
    public int baseCost;

    //基础信仰点数
    public int baseFaithNum;
    //基础信仰点数上限
    public int baseMaxFaithNum;

    //基础信仰系数
    public int baseFaithCoefficient;
    //基础策略分奖励
    public int baseFaithGetBonus;
    //基础的显示建筑数目
    public int baseBuildDisplayNum;
    //基础的显示圈圈建筑数目列表
    public List<int> baseBuildNumInCircle;
    //基础的信仰点数获取间隔时间(60秒1分钟)
    public int baseFaithGetIntervalTime;

    //打造一次轮回需要的消耗
    public Dictionary<string, int> baseSignConsume;


    //威胁出现的时间数
    public int baseThreatTriggerTime;
    //威胁存在的时间
    public int baseThreatDuration;

    //击杀威胁所需要消耗的信仰
    public int baseKillThreatNeedFaith;

    //突破需要的信仰
    public int baseBreakNeedFaith;

    //最多存放多少个遗赠物
    public int baseMaxFaithTreasureNum;
    //随着遗赠物增加的上限
    public int baseAddBuildNumByTreasure;

    //遗赠物奖励列表
    public Dictionary<string, int> baseFaithTreasureList;

    //要拿到多少星呢
    public List<int> baseTargetPopNumList;
}
