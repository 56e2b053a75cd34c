/*
 * Holds the available Translation assets and the dictionary of the one currently applied. Applying
 * a translation rebuilds CurrentDict from its fields and records its array index. Get looks
 * strings up by lowercased key and returns an empty string when the key is empty or nothing has
 * been applied yet.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[CreateAssetMenu(fileName = "Translations", menuName = "Translations/Translations", order = 2)]
public class Translations : ScriptableObject
{
    public Translation[] TranslationLanguages;
    public Dictionary<string, string> CurrentDict;

    private int currentAppliedIndex;
   

    public Translation ApplyTranslation(SystemLanguage langToApply)
    {
        foreach (var lang in TranslationLanguages)
        {  
            if(lang.LangCode == langToApply)
            {
                CreateRuntimeLanguageDictionary(lang);
                return lang;
            }
        }

        // With no match, the first translation is used, so the array must hold at least one entry.
        CreateRuntimeLanguageDictionary(TranslationLanguages[0]);
        return TranslationLanguages[0];
    }

    public Translation ApplyTranslation(int index)
    {
        if(currentAppliedIndex == index)
        {
             return TranslationLanguages[currentAppliedIndex]; // same translation already applyed 
        }

        // An out-of-range index changes nothing and returns the translation already applied.
        if(index < TranslationLanguages.Length && index >= 0)
        {
            CreateRuntimeLanguageDictionary(TranslationLanguages[index]);
        }

        return TranslationLanguages[currentAppliedIndex];
    }

    public int GetTranslationIndex(Translation t)
    {
        return Array.IndexOf( TranslationLanguages, t );
    }
    
    public int GetCurrentIndex()
    {
        return currentAppliedIndex;
    }

    public string  Get(string translationKey)
    {
        string s = string.Empty ;

        if(string.IsNullOrEmpty(translationKey) || CurrentDict == null)
        {
            return s;
        }

        // A missing key leaves s null, so callers get null rather than an empty string.
        CurrentDict.TryGetValue(translationKey.ToLower(), out s);

        return s;
    }

    private void CreateRuntimeLanguageDictionary(Translation translationLang)
    {
        CurrentDict = new Dictionary<string, string>();
         
        // Every public field becomes an entry, including LangCode, whose value text is its enum
        // name.
        FieldInfo[] fields = typeof(Translation).GetFields();

        foreach( var f in fields )
        {
            CurrentDict.Add(f.Name.ToLower(),  f.GetValue(translationLang).ToString() );
        }

        currentAppliedIndex = GetTranslationIndex(translationLang);
    }
    
}
