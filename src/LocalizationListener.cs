/*
 * Keeps a UI Text showing the localized string for its TextType key. It fills the text at Start
 * and on every language change, and unsubscribes when destroyed.
 */
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 类说明：文字翻译
/// </summary>

public class LocalizationListener :  MonoBehaviour
{
    public TextType key;
    private Text mText;
    void Start() {
        mText = GetComponent<Text>();
        OnChangeLanguage();
        Localization.OnChangeLanguage += OnChangeLanguage;
    }

    private void OnDestroy()
    {
        Localization.OnChangeLanguage -= OnChangeLanguage;
    }

    void OnChangeLanguage()
    {
        // A missing Text component or a key of None leaves the text untouched.
        if (mText!=null&&key!=TextType.None)
        {
            mText.text = Localization.GetValue(key);
        } 
    }
}
