using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Xml;
using Debug = UnityEngine.Debug;


public class Language
{
    #region Variables
    private string languageName; // The "english" name for it.
    private string languageFile; // The path to the file.
    private string languageNameOwnLanguage; // The name in its own language.
    private Hashtable scenes; // All the scenes information in that language.
    private string currentScene; // The name of the current scene.
    #endregion


    #region Setters and Gettters
    public string CurrentScene
    {
        get { return this.currentScene; }
        set { this.currentScene = value; }
    }
    public string LanguageName
    {
        get { return this.languageName; }
        set { this.languageName = value; }
    }
    public string LanguageNameOwnLanguage
    {
        get { return this.languageNameOwnLanguage; }
        set { this.languageNameOwnLanguage = value; }
    }
    #endregion


    #region Constructor
    /// <summary>
    /// Constructor method.
    /// </summary>
    /// <param name="languageName">The "english" name of the language.</param>
    /// <param name="languageNameOwnLanguage">The name of the language in its own language.</param>
    /// <param name="languageFile">The path to the file.</param>
    public Language(string languageName, string languageNameOwnLanguage, string languageFile)
    {
        this.languageName = languageName;
        this.languageNameOwnLanguage = languageNameOwnLanguage;
        this.languageFile = languageFile;
        currentScene = SceneManager.GetActiveScene().name;

        ReadFile();
    }
    #endregion


    #region Functions
    /// <summary>
    /// Method to read the file.
    /// </summary>
    private void ReadFile()
    {
        scenes = new Hashtable();
        Hashtable hashtable; // Use a hashtable for each scene.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;

        // Android does not support XmlDocument.Load().
        if (Application.platform == RuntimePlatform.Android)
        {
            WWW xmlData = new WWW(languageFile);
            Stopwatch stopWatch = Stopwatch.StartNew();

            while (!xmlData.isDone)
            {
                if (stopWatch.ElapsedMilliseconds > 5000)
                {
                    Debug.Log("Could Not Open XML!");
                    xmlData.Dispose();
                    return;
                }
            }

            stopWatch.Stop();
            xmlDoc.LoadXml(xmlData.text);
            xmlData.Dispose();
        }
        else
        {
            xmlDoc.Load(languageFile);
        }

        XmlNode xmlRoot = xmlDoc.DocumentElement;
        XmlNodeList scenesNodes = xmlRoot.SelectNodes("*"); // Get the scene list.

        foreach (XmlNode node in scenesNodes) // For each scene.
        {
            XmlNodeList scene = node.SelectNodes("*");
            XmlElement element = (XmlElement)node;
            hashtable = new Hashtable();

            // id = language in that language (default, english).
            scenes.Add(element.GetAttribute("id"), hashtable);


            foreach (XmlElement e in scene) // Get each of the scene elements.
            {
                hashtable.Add(e.GetAttribute("name"), e.InnerText);
            }
        }
    }


    /// <summary>
    /// Method to get the string of a specified scene.
    /// </summary>
    /// <param name="name">The name of the string.</param>
    /// <param name="sceneS">The scene in which the string is.</param>
    /// <returns>The value of the string.</returns>
    private string GetStringScene(string name, string sceneS)
    {
        Hashtable scene = (Hashtable)scenes[sceneS];

        if (scene == null)
        {
            return null;
        }

        if (!scene.ContainsKey(name))
        {
            return null;
        }

        return (string)scene[name];
    }
    #endregion


    #region Externa functions

    /// <summary>
    /// Method to get the string of a specified scene.
    /// </summary>
    /// <param name="sceneName">The scene in which the string is.</param>
    /// <param name="name">The name of the string.</param>
    /// <returns>The value of the string.</returns>
    public string GetString(string sceneName, string name)
    {
        string result;
        if (sceneName != null)
        {
            result = GetStringScene(name, sceneName);
        }
        else
        {
            result = GetStringScene(name, currentScene);
        }

        if (result == null)
        {
            result = GetStringScene(name, String.Empty);
        }

        return result;
    }
    #endregion
}
