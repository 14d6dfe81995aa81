/*
 * A stop on the character's path whose type decides what happens on arrival. Done swaps in the
 * completed sprite, but only for question points.
 */
using UnityEngine;

public class QuestionPoint : MonoBehaviour
{
    [field: SerializeField]
    public PointType pointType { get; private set; }

    [SerializeField]
    private SpriteRenderer compliteSr;

    [SerializeField]
    private Sprite compliteSprite;

    public void Done()
    {
        if( pointType == PointType.Dialogue)
        {
            return;
        }
        compliteSr.sprite = compliteSprite;
    }
}

public enum PointType
{
    Dialogue,
    Question
}
