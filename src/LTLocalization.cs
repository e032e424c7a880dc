/*
 * Maps Chinese UI strings to translations per language, held in one static table whose only
 * language is English. GetText uses the language ManualSetLanguage last set, for the whole app.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 多语言文本。Keys are the Chinese texts; with no language set, or no translation, the key is shown.
/// </summary>
public static class LTLocalization
{
    static readonly Dictionary<SystemLanguage, Dictionary<string, string>> texts = new Dictionary<SystemLanguage, Dictionary<string, string>>
    {
        {
            SystemLanguage.English, new Dictionary<string, string>
            {
                { "确定要退出游戏吗?", "Are you sure you want to quit the game?" },
                { "确定退出", "Quit" },
                { "确定要切换页面吗?", "Are you sure you want to switch pages?" },
                { "确定切换", "Switch" },
            }
        },
    };

    /// <summary>
    /// Stays null until ManualSetLanguage is called; each later call replaces the choice.
    /// </summary>
    static SystemLanguage? language;

    public static void ManualSetLanguage(SystemLanguage systemLanguage)
    {
        language = systemLanguage;
    }

    public static string GetText(string key)
    {
        Dictionary<string, string> languageTexts;
        string text;
        // With English set, "确定退出" gives "Quit".
        if (language.HasValue && texts.TryGetValue(language.Value, out languageTexts) && languageTexts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }
}
