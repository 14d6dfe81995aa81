/*
 * Asset describing a dialogue speaker: portrait sprite, displayed name and how the name label is
 * aligned.
 */
using UnityEngine;
using TMPro;

[CreateAssetMenu(fileName = "CharacterSO", menuName = "so/Character")]
public class CharacterSO : ScriptableObject
{
    public Sprite icon;
    public string nameCharacter;
    public TextAlignmentOptions alignmentOptions;
}
