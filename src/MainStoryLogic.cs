using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Control the story that appears in the beginning of the game.
/// </summary>
public class MainStoryLogic : MonoBehaviour
{
    /// <summary>
    /// Gets a reference to the language script to translate the main story.
    /// </summary>
    private UILanguage languageScript;

    /// <summary>
    /// The text for the story.
    /// </summary>
    [Tooltip("The text for the story."), Header("General UI")]
    public Text storyText;

    /// <summary>
    /// The image position to appear with the current part of the story.
    /// </summary>
    [Tooltip("The image position to appear with the current part of the story.")]
    public Image storyImage;

    /// <summary>
    /// The images to appear with the story.
    /// </summary>
    [Tooltip("The images to appear with the story.")]
    public List<Sprite> listImages;

    /// <summary>
    /// The number of parts the text has.
    /// </summary>
    [Tooltip("The number of parts the text has.")]
    public int nParts;

    /// <summary>
    /// The identifier for the text parts.
    /// </summary>
    [Tooltip("The identifier for the text parts.")]
    public string textPart;

    /// <summary>
    /// Stores the size of the image width.
    /// </summary>
    private float imageWidth;

    /// <summary>
    /// Stores the size of the image height.
    /// </summary>
    private float imageHeight;

    /// <summary>
    /// Stores the image ratio.
    /// </summary>
    private float imageRatio;

    /// <summary>
    /// Stores if the image is visible currently.
    /// </summary>
    private bool isVisible;

    /// <summary>
    /// Stores the current storyPosition
    /// </summary>
    private int storyPosition = 1;

    /// <summary>
    /// Loads the story text.
    /// </summary>
    private void Awake()
    {
        languageScript = GameSettings.GetLanguageScript();
    }

    /// <summary>
    /// Sets the initial story text.
    /// </summary>
    private void Start()
    {
        if (languageScript != null)
        {
            storyText.text = languageScript.GetString(textPart + storyPosition);
            imageWidth = listImages[0].rect.xMax;
            imageHeight = listImages[0].rect.yMax;

            imageRatio = imageWidth / imageHeight;
            storyImage.rectTransform.sizeDelta = new Vector2(1024, (1024/imageRatio));
            storyImage.sprite = listImages[0];

            isVisible = true;
        }
    }

    /// <summary>
    /// Changes the text lines to appear/disappear with a fade effect.
    /// </summary>
    public void fade()
    {
        if (isVisible && storyPosition < nParts)
        {
            StartCoroutine(fadeOut());
        }
        else
        {
            if (storyPosition >= nParts)
            {
                LoadNextScene();
            }
        }
    }

    /// <summary>
    /// Starts to appear the text lines and the image.
    /// </summary>
    private void fadeIn()
    {
        storyPosition += 1;
        storyText.text = languageScript.GetString(textPart + storyPosition);
        imageWidth = listImages[storyPosition-1].rect.xMax/2;
        imageHeight = listImages[storyPosition-1].rect.yMax/2;

        imageRatio = imageWidth / imageHeight;
        storyImage.rectTransform.sizeDelta = new Vector2(512, (512 / imageRatio));
        storyImage.sprite = listImages[storyPosition-1];

        storyText.CrossFadeAlpha(1f, 2, false);
        storyImage.CrossFadeAlpha(1f, 2, false);
        isVisible = true;
    }
    
    /// <summary>
    /// Start to disappear the text lines and the image.
    /// </summary>
    private IEnumerator fadeOut()
    {
        storyText.CrossFadeAlpha(0f, 2, false);
        storyImage.CrossFadeAlpha(0f, 2, false);
        isVisible = false;
        yield return new WaitForSeconds(2);
        fadeIn();
    }

    /// <summary>
    /// Loads either the next level or the main menu if if the tutorial is complete.
    /// </summary>
    private void LoadNextScene()
    {
        if (GameSettings.selectedIsland == -1)
        {
            PlayerPrefsX.SetBool("mainStory", true);
            SceneManager.LoadScene("MainMenu");
        }
        else
        {
            SceneManager.LoadScene(GameSettings.GetNextScene(GameSettings.selectedIsland));
        }
    }
}
