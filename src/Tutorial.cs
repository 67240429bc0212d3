using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


[System.Serializable]
public class TutorialEventStart : UnityEvent<Vector2>
{

}


[System.Serializable]
public class TutorialEventEnd : UnityEvent
{

}


public class Tutorial : MonoBehaviour
{
    #region Variables

    // TECHNICAL
    private static bool tutorialExists;

    [Tooltip("The image that covers the whole screen, focusing on a position.")]
    [Header("Tutorial Objects")]
    public RectTransform focusImage;
    [Tooltip("The textfield that shows the desired message.")]
    public Text tutorialText;
    [Tooltip("The functions that will be invoked when a tutorial starts.")]
    public TutorialEventStart tutorialStartFunctions;
    [Tooltip("The functions that will be invoked when a tutorial ends.")]
    public TutorialEventEnd tutorialEndFunctions;

    private RectTransform canvasTransform;
    private UILanguage languageScript;
    #endregion


    #region Unity methods

    /// <summary>
    /// Method that runs when the game starts.
    /// </summary>
    private void Awake()
    {
        if (tutorialExists)
        {
            Destroy(this.gameObject);
        }
        tutorialExists = true;

        DontDestroyOnLoad(this.gameObject);

        canvasTransform = GetComponent<RectTransform>();

        languageScript = GameSettings.GetLanguageScript();
    }


    /// <summary>
    /// Method that is invoked when a scene starts.
    /// </summary>
    /// <param name="level">The current level of the scene.</param>
    private void OnLevelWasLoaded(int level)
    {
        tutorialStartFunctions.RemoveAllListeners();
        tutorialEndFunctions.RemoveAllListeners();
    }
    #endregion


    #region Functions

    /// <summary>
    /// Method to stop the tutorial, after a specified time.
    /// </summary>
    /// <param name="time">Time before stopping the tutorial.</param>
    /// <returns>Yields the time before ending the function.</returns>
    private IEnumerator RemoveFocus(float time)
    {
        yield return new WaitForSeconds(time);
        focusImage.gameObject.SetActive(false);
        tutorialText.gameObject.SetActive(false);

        tutorialEndFunctions.Invoke();
    }


    /// <summary>
    /// Method to focus on a certain position on the screen.
    /// </summary>
    /// <param name="anchor">The anchor of the focus.</param>
    /// <param name="position">The position of the focus, in the canvas.</param>
    /// <param name="textPosition">The position of the text.</param>
    /// <param name="size">The size of the focus.</param>
    public void FocusPosition(Vector2 anchor, Vector2 position, Vector2 textPosition, Vector3 size)
    {
        focusImage.anchorMin = anchor;
        focusImage.anchorMax = anchor;
        focusImage.anchoredPosition = position;
        tutorialText.rectTransform.localPosition = textPosition;
        size.z = 1;
        focusImage.localScale = size / 550; // The size of the image.
        focusImage.gameObject.SetActive(true);
        tutorialText.gameObject.SetActive(true);

        tutorialStartFunctions.Invoke(position);
    }
    

    /// <summary>
    /// Method to focus on a certain position on the screen, for a specified time.
    /// </summary>
    /// <param name="anchor">The anchor of the focus.</param>
    /// <param name="position">The position of the focus, in the canvas.</param>
    /// <param name="textPosition">The position of the text.</param>
    /// <param name="size">The size of the focus.</param>
    /// <param name="time">The time to focus the position.</param>
    public void FocusPosition(Vector2 anchor, Vector2 position, Vector2 textPosition, Vector2 size, float time)
    {
        FocusPosition(anchor, position, textPosition, size);
        StartCoroutine("RemoveFocus", time);
    }


    /// <summary>
    /// Method to convert a position from world position for a canvas one.
    /// </summary>
    /// <param name="pos">The position in the world.</param>
    /// <returns>The position in the canvas.</returns>
    public Vector2 WorldToCanvas(Vector3 pos)
    {
        Vector2 viewportPos = Camera.main.WorldToViewportPoint(pos);
        Vector2 proportionalPos = new Vector2((viewportPos.x * canvasTransform.sizeDelta.x) -
            (canvasTransform.sizeDelta.x * 0.5f), (viewportPos.y * canvasTransform.sizeDelta.y) -
            (canvasTransform.sizeDelta.y * 0.5f));
        return proportionalPos;
    }


    /// <summary>
    /// Method to set the tutorial text.
    /// </summary>
    /// <param name="key">The name of the string that you want to set in the tutorial.</param>
    public void SetText(string key)
    {
        tutorialText.text = languageScript.GetString(key);
    }


    /// <summary>
    /// Method to set the tutorial text.
    /// </summary>
    /// <param name="sceneName">The scene that the string belongs to.</param>
    /// <param name="key">The name of the string that you want to set in the tutorial.</param>
    public void SetText(string sceneName, string key)
    {
        tutorialText.text = languageScript.GetString(sceneName, key);
    }
    #endregion


    #region Externa functions

    /// <summary>
    /// Method to stop the tutorial.
    /// </summary>
    public void StopTutorial()
    {
        StartCoroutine("RemoveFocus", 0);
    }
    #endregion
}
