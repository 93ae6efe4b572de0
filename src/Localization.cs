/*
 * Holds the current language's LocalizationText, loaded from a JSON resource named after the
 * Language enum value and cached per language. Initialize restores the saved choice from
 * PlayerPrefs, which is 0 if none was saved. SetLanguage saves the choice, switches the text and
 * calls each subscriber. GetValue reads one string field by its TextType name through reflection.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine.UI;
using System.Reflection;

/// <summary>
/// 类说明：简易游戏翻译类（暂时只有静态文本。js、配置感觉非常复杂）
/// </summary>

public class Localization  {

    static  LocalizationText mLocalizationText;
    static Dictionary<int, LocalizationText> mLanTextDic = new Dictionary<int, LocalizationText>();

    public delegate void LCallBack();
    static int mLanguage;
    public static LCallBack OnChangeLanguage;//回调事件，注意+= 移除时-=
    public static LocalizationText text
    {
        get {
            return mLocalizationText;
        }
    }
    static string configKey
    {
        get {
            return "LocalizationConfig";
        }
    }

    public static void Initialize()
    {
        int language = PlayerPrefs.GetInt(configKey);
        SetLanguage(language);
    }

    public static void SetLanguage(Language language) {
        SetLanguage((int)language);
    }

    public static void SetLanguage(int language)
    {
        PlayerPrefs.SetInt(configKey, language);
        mLanguage = language;
        Load(language);
        if (OnChangeLanguage!=null)
        {
            // Subscribers are called one at a time so that entries whose Target prints as "null",
            // as a destroyed Unity object does, can be skipped.
            Delegate[] delArray = OnChangeLanguage.GetInvocationList();
            foreach (Delegate del in delArray)
            {
                if (del as LCallBack == null) continue;
                if ((del as LCallBack).Target.ToString() == "null") continue;
                (del as LCallBack).Invoke();
            }
        } 
    }

    static void Load( int language)
    {
        // Each language file is parsed only once; later switches to the same language reuse the
        // cached object.
        if (mLanTextDic.ContainsKey(language))
        {
            mLocalizationText = mLanTextDic[language];
        }
        else
        {
            string path = "Data/Localization/" + Enum.GetName(typeof(Language), (Language)language);
            TextAsset txt = Utility.Load<TextAsset>(path);
            JsonData jd= JsonMapper.ToObject(txt.text);
             mLocalizationText = JsonMapper.ToObject<LocalizationText>(jd.ToJson());
            mLanTextDic.Add(language, mLocalizationText);
        }
    }

    public static string GetValue(TextType key)
    {
        // TextType member names must match public string fields of LocalizationText exactly; for
        // example, a member named days reads the days field.
        string keyStr = Enum.GetName(typeof(TextType), key);
        Type type = text.GetType();
        FieldInfo field = type.GetField(keyStr);
        return (string)field.GetValue(text);
    }

    /// <summary>
    /// 获取当前语言字符
    /// </summary>
    public static int GetLanguage() {
        return GetLanguageInt();
    }
    public static int GetLanguageInt()
    {
        return mLanguage;
    }

    public static Language GetLanguageEnum()
    {
        return (Language)mLanguage;
    }

    public static string GetLanguageString()
    {
        return Enum.GetName(typeof(Language), (Language)mLanguage);
    }

}
