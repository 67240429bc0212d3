using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;


[System.Serializable]
public class LanguageChangeEvent : UnityEvent
{

}


public class UILanguage : MonoBehaviour
{
    #region Variables
    // TECHNICAL
    [Tooltip("The functions that will be invoked when the language changes.")]
    public LanguageChangeEvent languageChangesFunctions;

    private static bool languageCanvasExists;
    private List<Language> languages;
    private byte selectedLanguage;
    private Transform canvas;
    private Dropdown dropdown;
    private string languagePath;

    [Header("Language Settings")]
    [Tooltip("When true it automatically searchs the text for each Text field in the canvas.")]
    public bool findTextAutomatically = true;
    [Tooltip("Shows in the debug window when can't find an entry.")]
    public bool showNotFound = true;
    #endregion


    #region Unity methods

    /// <summary>
    /// Method that runs when the game starts.
    /// </summary>
    void Awake()
    {
        if (languageCanvasExists)
        {
            Destroy(gameObject);
        }
        languageCanvasExists = true;

        DontDestroyOnLoad(gameObject);

        canvas = GameObject.Find("Canvas").transform;

        languagePath = Application.streamingAssetsPath;

        InitiateAllLanguages();
        OnLevelWasLoaded(SceneManager.GetActiveScene().buildIndex);
    }
    #endregion


    #region Functions

    /// <summary>
    /// Method to initiate the dropdown, if it exists.
    /// </summary>
    private void InitiateDropdown()
    {
        if (!dropdown)
        {
            return;
        }

        dropdown.options.RemoveAt(0);
        for (byte i = 0; i < languages.Count; i++)
        {
            dropdown.options.Add(new Dropdown.OptionData(languages[i].LanguageNameOwnLanguage));
        }

        dropdown.value = selectedLanguage;

        dropdown.onValueChanged.AddListener(delegate
        {
            ChangeLanguage(dropdown.value);
        });
    }
    

    /// <summary>
    /// Method to initiate all the languages.
    /// </summary>
    private void InitiateAllLanguages()
    {
        languages = new List<Language>();
        languages.Add(new Language("English", "English", languagePath + "/Languages/english.xml"));
        languages.Add(new Language("Portuguese", "Português", languagePath + "/Languages/portuguese.xml"));

        bool deviceLanguageWasFound = false;
        if (PlayerPrefs.HasKey("SelectedLanguage"))
        {
            selectedLanguage = (byte)PlayerPrefs.GetInt("SelectedLanguage");
            if (selectedLanguage < languages.Count)
            {
                deviceLanguageWasFound = true;
            }
        }
        else
        {
            for (byte i = 0; i < languages.Count; i++)
            {
                if (languages[i].LanguageName.Equals(Application.systemLanguage.ToString()))
                {
                    selectedLanguage = i;
                    deviceLanguageWasFound = true;
                }
            }
        }
        if (!deviceLanguageWasFound)
        {
            selectedLanguage = 0;
        }
    }
    

    /// <summary>
    /// Method to update all the UI text objects of a scene.
    /// </summary>
    private void UpdateTexts()
    {
        if (!findTextAutomatically)
        {
            return;
        }

        Text[] objects = canvas.GetComponentsInChildren<Text>(true);

        int i;
        for (i = 0; i < objects.Length; i++)
        {
            string text = GetString(objects[i].name); // Name of the object = name of the string.
            if (text != null)
            {
                objects[i].text = text;
            }
        }
    }


    /// <summary>
    /// Method that runs when a scene loads.
    /// </summary>
    /// <param name="level">The current level of the scene.</param>
    void OnLevelWasLoaded(int level)
    {
        languages[selectedLanguage].CurrentScene = SceneManager.GetActiveScene().name;

        canvas = GameObject.Find("Canvas").transform;

        Transform dropdownObj = canvas.Find("LanguageDropdown");
        if (dropdownObj != null)
        {
            dropdown = dropdownObj.GetComponent<Dropdown>();

            InitiateDropdown();
        }

        UpdateTexts();
    }


    /// <summary>
    /// Method to change the current language.
    /// </summary>
    /// <param name="language">The name/code of the language.</param>
    public void ChangeLanguage(int language)
    {
        string aux = languages[selectedLanguage].CurrentScene;
        selectedLanguage = (byte)language;
        languages[selectedLanguage].CurrentScene = aux;

        PlayerPrefs.SetInt("SelectedLanguage", selectedLanguage);
        PlayerPrefs.Save();

        UpdateTexts();

        languageChangesFunctions.Invoke();
    }
    #endregion


    #region Externa functions

    /// <summary>
    /// Method to get the string in the current scene.
    /// </summary>
    /// <param name="name">the name of that string.</param>
    /// <returns>The value of the string, in the current scene and that language.</returns>
    public string GetString(string name)
    {
        return GetString(null, name);
    }


    /// <summary>
    /// Method to get the string of a specified scene. 
    /// </summary>
    /// <param name="sceneName">The scene that the string belongs to.</param>
    /// <param name="name">The name of that string.</param>
    /// <returns>The value of the string, in the specified scene and that language.</returns>
    public string GetString(string sceneName, string name)
    {
        string result = languages[selectedLanguage].GetString(sceneName, name);

        if (result == null && showNotFound)
        {
            Debug.Log("Entry '" + name + "' in scene '" + sceneName + "' was not found!");
        }

        return result;
    }
    

    /// <summary>
    /// Method to get the selected index of the language.
    /// </summary>
    /// <returns>The index of the selected language.</returns>
    public byte GetSelectedLanguage()
    {
        return selectedLanguage;
    }


    /// <summary>
    /// Method to get the list of all the languages.
    /// </summary>
    /// <returns>The list of all the languages.</returns>
    public List<Language> GetLanguages()
    {
        return languages;
    }
    #endregion
}
