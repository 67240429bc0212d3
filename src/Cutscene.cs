/*
 * The island's stage is saved, then after two seconds the next scene loads, either from the
 * island's scene order or by name. Escape returns to the Map scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Cutscene : MonoBehaviour
{
    public bool loadIslandScene;
    public string nextSceneName;


    // Start is called before the first frame update
    void Start()
    {
        // InitializeVariables sets -1 when no island is chosen, and in that case no stage is
        // saved.
        if (GameSettings.selectedIsland != -1)
            GameSettings.SaveCurrentStage(GameSettings.selectedIsland);
        if(loadIslandScene)
            Invoke("LoadScene", 2.0f);
        else
            Invoke("LoadSceneByName", 2.0f);
    }

    public void BackButton()
    {
        SceneManager.LoadScene("Map");
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            BackButton();
    }

    void LoadScene()
    {
        // GetNextScene moves the stage forward in memory before loading. A finished island
        // resolves to "Map".
        SceneManager.LoadScene(GameSettings.GetNextScene(GameSettings.selectedIsland));
    }

    void LoadSceneByName()
    {
        SceneManager.LoadScene(nextSceneName);
    }
}
