using UnityEngine;

public class SkillInfo {
	public int id;
	public string name;

	/// <summary>
	/// 总可抵消的消极神迹数量
	/// </summary>
	public int negativeNum = 0;
	/// <summary>
	/// 系统配置的基本可抵消神迹数量
	/// </summary>
	public int sysNegativeNum = 0;
	/// <summary>
	/// 持续时长
	/// </summary>
	public int duration = 0;
	public int effectNum = 0;
	public int minEffectNum = 0;
	public int maxEffectNum = 0;

	//过期时间（秒）
	public int endtime = 0;
}
