/*
 * A dialogue asset is an ordered list of lines, each paired with the character asset that speaks
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DialogueSO", menuName = "so/Dialogue")]
public class DialogueSO : ScriptableObject
{
    public List<DialogueInfo> dialogues;
}

[System.Serializable]
public class DialogueInfo
{
    public CharacterSO character;
    [TextArea(3, 5)]
    public string line;
}
