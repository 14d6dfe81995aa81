/*
 * Drives the game loop. Each arrival at a point starts either the next question or the next
 * dialogue, and finishing either one sends the character to the following point. Start triggers
 * the first move, and running out of points opens the end screen.
 */
using UnityEngine;

public class ProgressController : MonoBehaviour
{

    [SerializeField]
    private CharacterMover characterMover;
    [SerializeField]
    private QuestionController questionController;
    [SerializeField]
    private DialogueSystem dialogueSystem;
    [SerializeField]
    private BaseWindowsTween endScreen;

    private void Awake()
    {
        // Subscribed in Awake so every handler is in place before Start sends the first move.
        characterMover.OnNextPoint += NextTask;
        characterMover.OnPointsEnd += EndScreen;

        questionController.OnQuestionComplite += PointTaskComplite;
        dialogueSystem.OnDialogueEnd += PointTaskComplite;
    }

    private void Start()
    {
        characterMover.MoveToNextPoint();
    }

    private void NextTask(PointType pointType)
    {
        if(pointType == PointType.Question)
        {
            questionController.ShowNextQuestion();
        }
        else
        {
            dialogueSystem.UnlockNextBtn();
            dialogueSystem.NextDialog();
        }
    }

    private void PointTaskComplite()
    {
        characterMover.MoveToNextPoint();
    }

    private void EndScreen()
    {
        endScreen.SetTweenActive(true);
    }
}
