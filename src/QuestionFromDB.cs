using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SQLite4Unity3d;

// Class that describes the format in which one question is recovered from the DB
public class QuestionFromDB
{
    public QuestionFromDB()
    {
        answers = new List<Answer>();
        // Requires a Subject named "Generic"; First() throws if there is none.
        IEnumerable<Subject> s = GameSettings.ds.GetSubject("Generic");
        genericSubject = s.First().id;
        // -1 marks that no subject is chosen yet, so the subject-based getters log an error and
        // return.
        selectedSubject = -1;
    }

    public QuestionFromDB(string subject)
    {
        answers = new List<Answer>();
        IEnumerable<Subject> s = GameSettings.ds.GetSubject("Generic");
        genericSubject = s.First().id;
        SetSelectedSubject(subject);
    }
    // The question's id
    private int qId
    {
        get;
        set;
    }

    // The actual question
	public string questionString
    {
        get;
        set;
    }

    // The true answer's id
	public int trueAnswerId
    {
        get;
        set;
    }

    // The selected subject
    public int selectedSubject
    {
        get;
        set;
    }

    // the generic subject
    public int genericSubject
    {
        get;
        set;
    }

    // The answers
    public List<Answer> answers
    {
        get;
        set;
    }

    // Difficulty of the question
    public int difficulty
    {
        get;
        set;
    }

    /// <summary>
    /// Sets the selected subject.
    /// </summary>
    public void SetSelectedSubject(string subject)
    {
        IEnumerable<Subject> s = GameSettings.ds.GetSubject(subject);
        selectedSubject = s.First().id;
    }

    /// <summary>
    /// Gets the random question.
    /// </summary>
    public void GetRandomQuestion()
    {
        IEnumerable<Question> questions = GameSettings.ds.GetAllUnusedQuestions();
        // When every question has been used, all flags are reset and the query runs again. An
        // empty Question table still leaves nElements at 0, and ElementAt then throws.
        if(questions.Count() == 0)
        {
            GameSettings.ds.SetAllQuestionsUnused();
            questions = GameSettings.ds.GetAllUnusedQuestions();
        }

        int nElements = questions.Count();
        // The upper bound is exclusive for ints, giving 0 to nElements-1.
        int index = UnityEngine.Random.Range(0, nElements);
        Question q = questions.ElementAt(index);
        selectedSubject = q.subject;
        GetQuestionData(q);
    }

    /// <summary>
    /// Gets the a question from only the selected subject.
    /// </summary>
    public void GetQuestionFromSubject()
    {
        if(selectedSubject == -1)
        {
            Debug.LogError("The question subject hasn't been selected!");
            return;
        }
        IEnumerable<Question> questions = GameSettings.ds.GetUnusedQuestionsBySubject(selectedSubject);
        if (questions.Count() == 0)
        {
            GameSettings.ds.SetAllQuestionsUnused();
            questions = GameSettings.ds.GetUnusedQuestionsBySubject(selectedSubject);
        }

        int nElements = questions.Count();
        int index = UnityEngine.Random.Range(0, nElements);
        Question q = questions.ElementAt(index);
        GetQuestionData(q);
    }

    /// <summary>
    /// Gets the question from the selected or generic subject.
    /// </summary>
    public void GetQuestionFromSubjectOrGeneric()
    {
        if (selectedSubject == -1)
        {
            Debug.LogError("The question subject hasn't been selected!");
            return;
        }
        IEnumerable<Question> questions = GameSettings.ds.GetUnusedQuestionsBySubjectOrGeneric(selectedSubject, genericSubject);
        if (questions.Count() == 0)
        {
            // The reset clears the used flags of every subject, not only these two.
            GameSettings.ds.SetAllQuestionsUnused();
            questions = GameSettings.ds.GetUnusedQuestionsBySubjectOrGeneric(selectedSubject, genericSubject);
        }

        int nElements = questions.Count();
        int index = UnityEngine.Random.Range(0, nElements);
        Question q = questions.ElementAt(index);
        GetQuestionData(q);
    }

    /// <summary>
    /// Gets the question from an id.
    /// </summary>
    /// <param name="id">The id of the question.</param>
    public void GetQuestionFromId(int id)
    {
        IEnumerable<Question> questions = GameSettings.ds.GetQuestionN(id);
        // Zero or one match. An unknown id leaves the previous question data in place.
        foreach (Question q in questions)
        {
            selectedSubject = q.subject;
            GetQuestionData(q);
        }
    }

    /// <summary>
    /// Clears all the used ids.
    /// </summary>
    public void ClearUsedIds()
    {
        GameSettings.ds.SetAllQuestionsUnused();
    }

    /// <summary>
    /// Gets all the data of a question from a question object.
    /// </summary>
    /// <param name="q">The question to be read.</param>
    public void GetQuestionData(Question q)
    {
        // Cleared first so answers from the previous question do not pile up.
        answers.Clear();
        qId = q.id;
        questionString = q.question;
        trueAnswerId = q.trueAnswerId;
        difficulty = q.difficulty;
        IEnumerable<Answer> ans = GameSettings.ds.GetQuestionNAnswers(qId);
        foreach (Answer aux in ans)
        {
            answers.Add(aux);
        }
        // The question is marked used as soon as it is loaded, before it is answered.
        GameSettings.ds.SetQuestionNUsed(qId);
    }
}
