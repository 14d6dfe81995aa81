/*
 * Walks the character along an ordered list of points, advancing one point per MoveToNextPoint
 * call. Update moves it at a fixed speed each frame until it lands on the target, then raises
 * OnNextPoint with that point's type. A call made at the last point raises OnPointsEnd instead. A
 * looping vertical squash plays while the character walks.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CharacterMover : MonoBehaviour
{
    [field: SerializeField]
    public List<QuestionPoint> points { get; private set; }
    [SerializeField]
    private float speed;
    private QuestionPoint targetPoint;
    private bool isNeedToMove;
    /// <summary>
    /// Starts at -1 so the first call targets index 0.
    /// </summary>
    private int targetPointIndex = -1;
    private Tween tween;
    public event System.Action<PointType> OnNextPoint;
    public event System.Action OnPointsEnd;

    private void Update()
    {
        Move();
    }

    [ContextMenu("Следующая точка")]
    public void MoveToNextPoint()
    {
        //check end points
        if (targetPointIndex == points.Count - 1)
        {
            OnPointsEnd?.Invoke();
            return;
        }
        targetPointIndex++;
        // Marks the point just left as done; targetPoint is still null on the first call.
        targetPoint?.Done();
        targetPoint = points[targetPointIndex];


        isNeedToMove = true;
        tween.Kill();
        tween = transform.DOScaleY(0.7f, 0.2f).SetLoops(-1, LoopType.Yoyo).OnKill(() =>
        {
            transform.localScale = new Vector3(0.6198f, 0.6198f, 0);
        });
    }

    private void Move()
    {
        if (!isNeedToMove)
        {
            return;
        }
        if (transform.position == targetPoint.transform.position)
        {
            tween.Kill();
            isNeedToMove = false;
            OnNextPoint?.Invoke(targetPoint.pointType);
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPoint.transform.position, speed * Time.deltaTime);
        }
    }
}
