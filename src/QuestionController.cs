/*
 * Steps through the serialized questions in order and hands each one to QuestionUI. It relays
 * outcomes as spoken feedback with a sound through DialogueSystem, and raises OnQuestionComplite
 * on a correct answer.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestionController : MonoBehaviour
{
    [SerializeField]
    private List<Question> questions;

    [SerializeField]
    private QuestionUI questionUI;
    [SerializeField]
    private DialogueSystem dialogueSystem;

    private int index;

    public event System.Action OnQuestionComplite;

    private void Awake()
    {
        // Starts at -1 so the first ShowNextQuestion shows index 0; once every question has been
        // shown, further calls do nothing.
        index = -1;
        questionUI.Init(this);
    }

    public void ShowNextQuestion()
    {
        if(index < questions.Count - 1)
        {
            index++;
            questionUI.Generate(questions[index]);
            questionUI.Show();
            // Clicks are locked while a question is open so the dialogue panel cannot be advanced
            // past it.
            dialogueSystem.LockNextBtn();
        }
    }

    public void Complite()
    {
        OnQuestionComplite?.Invoke();
    }

    public void SayError()
    {
        AudioManager.i.PlayClip(AudioManager.i.error);
        dialogueSystem.JustSay("Попробуй ещё раз.");
    }

    public void SayCorrectAnswer()
    {
        AudioManager.i.PlayClip(AudioManager.i.correct);
        dialogueSystem.JustSay("Правильно, молодец пионер.");
    }

    public void SayQuestion(string text)
    {
        dialogueSystem.JustSay(text);
    }
}
