/*
 * Builds and runs the answer window for one question at a time. Generate has the question spoken
 * and replaces the previous answer buttons with fresh ones, and Show opens the window. CheckAnswer
 * judges each click and gives feedback through QuestionController. On a correct answer it also
 * closes the window and reports completion.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class QuestionUI : MonoBehaviour
{
    [SerializeField]
    private Transform answerContainer;
    [SerializeField]
    private AnswerUi answerPf;
    [SerializeField]
    private BaseWindowsTween windowsTween;

    private List<AnswerUi> answers = new List<AnswerUi>();

    private Question question;

    private QuestionController questionController;

    /// <summary>
    /// Must be called before Generate, which uses the controller to speak the question.
    /// </summary>
    public void Init(QuestionController controller)
    {
        questionController = controller;
    }

    public void Generate(Question question)
    {
        questionController.SayQuestion(question.question);
        this.question = question;
        CreateAnswer();
    }

    private void CreateAnswer()
    {
        // Old buttons are destroyed and the list is cleared so answers from the previous question
        // never linger.
        foreach (var item in answers)
        {
            Destroy(item.gameObject);
        }
        answers.Clear();

        for (int i = 0; i < question.answer.Count; i++)
        {
            AnswerUi answer = Instantiate(answerPf, answerContainer);
            answer.Init(i, question.answer[i], this);
            answers.Add(answer);
        }
    }

    public bool CheckAnswer(int index)
    {
        if (index == question.correctAnswerIndex)
        {
            questionController.SayCorrectAnswer();
            Hide();
            questionController.Complite();
            return true;
        }

        questionController.SayError();
        return false;
    }

    public void Show()
    {
        windowsTween.SetTweenActive(true);
    }

    private void Hide()
    {
        windowsTween.SetTweenActive(false);
    }
}
