/*
 * Plain data object that LitJson fills from a language file, so its public field names must match
 * the JSON keys and the TextType names used by GetValue.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 列表检视器中翻译文本
/// </summary>
public class LocalizationText {
    /// <summary>
    /// （测试版本）开始新游戏中文显示
    /// </summary>
    public string newGameText;
    public string newSignText;
    public string newSignFailText;
    public string addFaithNumText;
    public string overflowFaithNum;
    public string days;
    /// <summary>
    /// 等待时间
    /// </summary>
    public string locking;
    public string times;
    public string get;
    public Dictionary<string, List<string>> buildEffects;
    public string signDraw;
    public string signTip_001;
    public string signTip_002;

    public Dictionary<string, Dictionary<string, string>> signInfo;
    public Dictionary<string, Dictionary<string, string>> skillInfo;
    /// <summary>
    /// End descriptions keyed by end id plus 100, each a list of lines that End fades in order.
    /// </summary>
    public Dictionary<string, List<string>> endDescript;
}
