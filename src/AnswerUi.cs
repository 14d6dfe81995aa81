/*
 * A clickable answer option. Init stores its index in the question's answer list, and a click
 * sends that index to QuestionUI.CheckAnswer.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AnswerUi : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI answerText;
    [SerializeField]
    private Button button;
    private int answerIndex;
    private QuestionUI questionUi;

    public void Init(int index, string answer, QuestionUI question)
    {
        answerText.text = answer;
        answerIndex = index;
        questionUi = question;
    }

    public void ClickBtn()
    {
        Debug.Log(answerIndex.ToString() + ": " +answerText.text);
        // A wrong pick disables only this button; the other options stay clickable.
        if (!questionUi.CheckAnswer(answerIndex))
        {
            button.interactable = false;
        }
    }
}
