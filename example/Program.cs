// The start: the host's part for the first scene (Language Canvas, Canvas, SplashScreen) on the
// engine stand-in. It steps frames past the splash time and prints what the game logs and the
// scene that the game loads.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class FirstScene
{
    /// <summary>
    /// Builds "Canvas" and the persistent "Language Canvas" as the first scene holds them, with the
    /// language changes wired to the question database and the manual.
    /// </summary>
    public static GameObject Build()
    {
        new GameObject("Canvas").AddComponent<Canvas>();

        GameObject lang = new GameObject("Language Canvas");
        lang.AddComponent<Canvas>();
        GameObject music = new GameObject("Background Music");
        music.transform.SetParent(lang.transform);
        music.AddComponent<AudioSource>().loop = true;
        GameObject manualButton = new GameObject("ManualButton");
        manualButton.transform.SetParent(lang.transform);
        manualButton.AddComponent<Image>();
        GameObject blocker = new GameObject("Blocker");
        blocker.transform.SetParent(lang.transform);
        blocker.SetActive(false);
        GameObject focus = new GameObject("FocusImage");
        focus.transform.SetParent(lang.transform);
        focus.AddComponent<Image>();
        focus.SetActive(false);
        GameObject tutorialText = new GameObject("TutorialText");
        tutorialText.transform.SetParent(lang.transform);
        tutorialText.AddComponent<Text>();
        tutorialText.SetActive(false);

        UILanguage language = lang.AddComponent<UILanguage>();
        CreateDB createDB = lang.AddComponent<CreateDB>();
        lang.AddComponent<GeneralFunctions>();
        ManualLogic manual = lang.AddComponent<ManualLogic>();
        manual.blocker = blocker;
        Tutorial tutorial = lang.AddComponent<Tutorial>();
        tutorial.focusImage = (RectTransform)focus.transform;
        tutorial.tutorialText = tutorialText.GetComponent<Text>();
        lang.AddComponent<SocialPlatform>();
        lang.AddComponent<AudioManager>();
        language.languageChangesFunctions.AddListener(createDB.SelectedLanguageDataService);
        language.languageChangesFunctions.AddListener(manual.ChangeManualLanguage);
        return lang;
    }

    public static void Main()
    {
        Host.Reset("SplashScreen");
        // Every scene has a "Canvas"; the other scenes' objects are not built here.
        SceneManager.sceneLoaded += (scene, mode) => new GameObject("Canvas").AddComponent<Canvas>();
        Build();
        new GameObject("SplashScreen").AddComponent<SplashScreen>().splashTime = 2;
        Host.Run(2.5f);
        Console.WriteLine("Loaded scene: " + SceneManager.GetActiveScene().name);
    }
}
