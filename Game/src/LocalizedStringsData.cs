/*
 * Stores one piece of text in many languages, one public string field per language, and finds the
 * current language's text by reflection. The no-argument GetLocalizedString asks MasterObject for
 * the language, turns it into a name and reads the field with exactly that name. An empty or
 * missing result falls back to English. LocalizedStringData holds the array of entries.
 */
using System;
using System.Reflection;
using UnityEngine;

[Serializable]
public class LocalizedStringEntry : ManagedEntry
{
    [DefaultNameField]
    public string English = String.Empty;
   
    public string Spanish = String.Empty;
    public string German = String.Empty;
    public string French = String.Empty;
    public string Italian = String.Empty;
    public string Portuguese = String.Empty;
    public string Russian = String.Empty;
    public string Hungarian = String.Empty;
    public string Hugarian = String.Empty;
    public string Chinese = String.Empty;
    public string Korean = String.Empty;
    public string Czech = String.Empty;
    public string Dutch = String.Empty;
    public string Catalan = String.Empty;
    public string Thai = String.Empty;
    public string Ukrainian = String.Empty;
    public string Arabic = String.Empty;
    public string Bulgarian = String.Empty;
    public string Danish = String.Empty;
    public string Estonian = String.Empty;
    public string Faroese = String.Empty;
    public string Finnish = String.Empty;
    public string Greek = String.Empty;
    public string Hebrew = String.Empty;
    public string Icelandic = String.Empty;
    public string Indonesian = String.Empty;
    public string Japanese = String.Empty;
    public string Latvian = String.Empty;
    public string Lithuanian = String.Empty;
    public string Norwegian = String.Empty;
    public string Polish = String.Empty;
    public string Romanian = String.Empty;
    public string SerboCroatian = String.Empty;
    public string Slovak = String.Empty;
    public string Slovenian = String.Empty;
    public string Swedish = String.Empty;
    public string Turkish = String.Empty;
    public string Vietnamese = String.Empty;
    public string Belarusian = String.Empty;
    public string Basque = String.Empty;
    public string Afrikaans = String.Empty;

    public LocalizedStringEntry()
    {}

    /// <summary>
    /// Sets only English; every other language stays empty and so falls back to English.
    /// </summary>
    public LocalizedStringEntry(string stringIn)
    {
        this.English = stringIn;
    }

    public string GetLocalizedString()
    {
        // The language's ToString must equal a field name exactly; for example, a value printing
        // as French reads the French field.
        string language = MasterObject.GetLanguage().ToString();
        string localizedString = GetLocalizedString(language);
        if (string.IsNullOrEmpty(localizedString))
        {
            return English;
        }
        return localizedString;
    }

    public string GetLocalizedString(string languageName)
    {
        Type mine = typeof(LocalizedStringEntry);
        // GetField matches public fields by exact, case-sensitive name. A name with no field logs
        // an error and returns empty, which the no-argument overload turns into English.
        FieldInfo languageFieldInfo = mine.GetField(languageName);
        if (languageFieldInfo == null)
        {
            GeneratedPlugin.DebugLogError("unable to get language field for " + languageName);
            return string.Empty;
        } else
        {
            string res = (string)languageFieldInfo.GetValue(this);
            // Null and empty values both come back as string.Empty.
            if (string.IsNullOrEmpty(res))
            {
                return string.Empty;
            } else
            {
                return res;
            }
        }
    }
}

[Serializable]
public class LocalizedStringData
{
    public LocalizedStringEntry[] entries;

    private int LocalizedStringSort(LocalizedStringEntry a, LocalizedStringEntry b)
    {
        return String.Compare(a.displayName, b.displayName);
    }
}
