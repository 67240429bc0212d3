/*
 * Builds one database file name per language, "questionDB_" plus the language name plus ".db", and
 * stores a DataService built from them and the selected language in GameSettings.ds.
 */
using UnityEngine;
using SQLite4Unity3d;

public class CreateDB : MonoBehaviour
{
    UILanguage languageScript;
    string[] dbNames;

    void Awake()
    {
        languageScript = GetComponent<UILanguage>();
    }

    // Use this for initialization
    void Start()
    {
        var languages = languageScript.GetLanguages();
        dbNames = new string[languages.Count];

        for (int i = 0; i < dbNames.Length; i++)
        {
            dbNames[i] = "questionDB_" + languages[i].LanguageName + ".db";
        }

        SelectedLanguageDataService();
    }

    /// <summary>
    /// Can be called again to rebuild the service; it does nothing until Start has filled dbNames.
    /// </summary>
    public void SelectedLanguageDataService()
    {
        if (languageScript != null && dbNames != null)
        {
            GameSettings.ds = new DataService(dbNames, languageScript.GetSelectedLanguage());
        }
    }
}
