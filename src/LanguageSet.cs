/*
 * Holds the game's display language in a serialized singleton field that starts as English;
 * SetLanguage stores the new value and then hands it to LTLocalization.
 */
using UnityEngine;

/// <summary>
/// 设置游戏的展示语言
/// </summary>
public class LanguageSet : MonoSingletonBase<LanguageSet>
{
    [SerializeField]
    public SystemLanguage language = SystemLanguage.English;

    public SystemLanguage Language
    {
        get
        {
            return language;
        }

        set
        {
            language = value;
        }
    }


    void Awake()
    {
    }


   
    public void SetLanguage(SystemLanguage systemLanguage)
    {
      Language =  systemLanguage      ;
        LTLocalization.ManualSetLanguage(Language);
    }
}
