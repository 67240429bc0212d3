using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The UI interface of a question
public class DisplayQuestion : MonoBehaviour {

    [Header("UI")]
    [Tooltip("The question textfield.")]
    public Text questionText;
    [Tooltip("The buttons used to choose an answer.")]
    public Button[] answerButtons;
    [Tooltip("The text of the buttons used to choose an answer.")]
    public Text[] answerButtonTexts;

    // The question being shown.
    private QuestionFromDB selectedQuestion;
    /// <summary>
    /// Index of the button showing the correct answer after the shuffle, not an answer id.
    /// </summary>
    private int correctAnswer;
    private int chosenAnswer;
    private bool questionAnswered;
    private bool answeredCorrectly;
    /// <summary>
    /// Initializes this instance.
    /// </summary>
    void Awake () {
        questionText.text = string.Empty;
        questionAnswered = false;

        // Island 4 draws from every subject. Other islands use their island name as the subject
        // name, which must exist in the Subject table.
        if (GameSettings.selectedIsland == 4)
        {
            selectedQuestion = new QuestionFromDB();
        }
        else
        {
            selectedQuestion = new QuestionFromDB(GameSettings.GetIslandName(GameSettings.selectedIsland));
        }
    }

    /// <summary>
    /// Displays the question.
    /// </summary>
    public void ShowQuestion()
    {
        if (GameSettings.selectedIsland == 4)
        {
            selectedQuestion.GetRandomQuestion();
        } else
        {
            selectedQuestion.GetQuestionFromSubjectOrGeneric();
        }
        // shows the question text
        questionText.text = selectedQuestion.questionString;
        // Pool of answer indices still unplaced. Button i takes a random one, which is then
        // removed. With 3 answers the pool goes from 3 entries to 2 to 1, so no answer appears
        // twice.
        List<int> answersList = new List<int>();

        for(int i = 0; i < selectedQuestion.answers.Count; i++)
        {
            answersList.Add(i);
        }
        // answerButtons and answerButtonTexts need at least answers.Count entries. If no answer id
        // matches trueAnswerId, correctAnswer keeps its previous value.
        for (int i = 0;  i < selectedQuestion.answers.Count; i++)
        {
            int index = UnityEngine.Random.Range(0, answersList.Count);
            //setting the correct answer index (cause it's random)
            if (selectedQuestion.answers[answersList[index]].id == selectedQuestion.trueAnswerId)
            {
                correctAnswer = i;
            }
            answerButtonTexts[i].text = selectedQuestion.answers[answersList[index]].answer;
            answersList.RemoveAt(index);
            answerButtons[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the question. Doesn't do much otherwise.
    /// </summary>
    public void HideQuestion()
    {
        questionText.text = string.Empty;
        questionAnswered = false;
        for (int i = 0; i < answerButtons.Length; i++)
        {
            answerButtons[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Chooses the answer.
    /// </summary>
    /// <param name="answerNumber">The number of the chosen answer.</param>
    public void ChooseAnswer(int answerNumber)
    {
        // Only the first choice counts; later clicks are ignored until HideQuestion clears the
        // flag.
        if (questionAnswered)
        {
            return;
        }
        chosenAnswer = answerNumber;

        if (correctAnswer == answerNumber)
        {
            answeredCorrectly = true;
        } 
        else
        {
            answeredCorrectly = false;
        }
        questionAnswered = true;
    }

    // Various getter functions
    public int GetCorrectAnswer()
    {
        return correctAnswer;
    }

	public bool GetAnsweredCorrectly()
    {
        return answeredCorrectly;
    }

	public bool GetQuestionAnswered()
    {
        return questionAnswered;
    }

    /// <summary>
    /// Displays the correct answer and immediately colours the over answers red.
    /// </summary>
    public void ShowCorrectAnswer()
    {
        // Colours every button, including inactive ones.
        for (int i = 0; i < answerButtons.Length; i++)
        {
            if (i == correctAnswer)
            {
                answerButtons[i].gameObject.GetComponent<Image>().color = new Color(0.14f, 0.57f, 0.07f);
            }
            else
            {
                answerButtons[i].gameObject.GetComponent<Image>().color = new Color(0.71f, 0.22f, 0.11f);
            }
        }
    }

    /// <summary>
    /// Sets the answers colour back to blue.
    /// </summary>
    public void AnswersToBlue()
    {
        for (int i = 0; i < answerButtons.Length; i++)
        {
            answerButtons[i].gameObject.GetComponent<Image>().color = new Color(0.13f, 0.52f, 0.7f);
        }
    }

    /// <summary>
    /// Gets the number answers.
    /// </summary>
    /// <returns>The number of possible answers in the question.</returns>
    public int GetNumberAnswers()
    {
        return selectedQuestion.answers.Count;
    }

    /// <summary>
    /// Gets the answer button position.
    /// </summary>
    /// <returns>The answer button position of the answer requested</returns>
    /// <param name="answer">The number of the button you want the position.</param>
    public Vector3 GetAnswerButtonPosition(int answer)
    {
        return answerButtons[answer].GetComponent<RectTransform>().anchoredPosition;
    }

    // Getter function
    public int GetChosenAnswer()
    {
        if (!questionAnswered)
        {
            // -1 signals that no answer has been chosen yet.
            return -1;
        }
        return chosenAnswer;
    }

    /// <summary>
    /// Determines whether this instance is question displayed.
    /// </summary>
    /// <returns><c>true</c> if the first answer is displayed; otherwise, <c>false</c>.</returns>
    public bool IsQuestionDisplayed()
    {
        // Relies on button 0 being active whenever a question is on screen.
        return answerButtons[0].IsActive();
    }
}
