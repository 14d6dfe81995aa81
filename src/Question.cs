/*
 * Data for one multiple-choice question; correctAnswerIndex points into the answer list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Question
{
    [TextArea(3, 10)]
    public string question;
    [TextArea(1, 5)]
    public List<string> answer;
    public int correctAnswerIndex;
}
