/*
 * Pairs a language code string with a Unity SystemLanguage. Both values are set only by the
 * constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class LanguageItem
{
    public string langCode { get; private set; }
    public SystemLanguage systemLanguage { get; private set; }

    public LanguageItem(string thatLangCode, SystemLanguage thatSystemLanguage)
    {
        langCode = thatLangCode;
        systemLanguage = thatSystemLanguage;
    }
}
