/*
 * Opens and closes a UI window with a two-step scale animation: first squash to a thin horizontal
 * bar, then expand to full size or collapse to zero. isActiveWithTween records the requested state
 * at once. The GameObject itself is deactivated only when a closing sequence ends.
 */
using DG.Tweening;
using UnityEngine;

public class BaseWindowsTween : MonoBehaviour
{
    private float duration = 0.3f;
    private Tween tween;
    public bool isActiveWithTween { get; private set; }

    protected void SetCurrentActiveStatus()
    {
        isActiveWithTween = gameObject.activeInHierarchy;
    }

    private void Awake()
    {
        SetCurrentActiveStatus();
    }

    public void SetTweenActive(bool val, bool dontUseTween = false)
    {
        // Killing the previous sequence fires its OnKill. An interrupted close therefore
        // deactivates the object before an open reactivates it below.
        tween.Kill();
        isActiveWithTween = val;

        //if tween not needed
        if (dontUseTween)
        {
            gameObject.SetActive(val);
            return;
        }
        //open with tween
        if (val)
        {
            gameObject.SetActive(val);
            transform.localScale = Vector2.zero;

            tween = DOTween.Sequence()
                .Append(transform.DOScale(new Vector2(1f, 0.1f), duration))
                .Append(transform.DOScale(Vector2.one, duration * 0.7f))
                .SetEase(Ease.OutExpo)
                .SetLink(gameObject);
        }
        //close with tween
        else
        {
            transform.localScale = Vector2.one;
            // The object is deactivated in OnKill, which DOTween calls both when the sequence
            // finishes and when it is killed early.
            tween = DOTween.Sequence()
                .Append(transform.DOScale(new Vector2(1f, 0.1f), duration))
                .Append(transform.DOScale(Vector2.zero, duration * 0.7f))
                .SetEase(Ease.OutExpo)
                .OnKill(() => gameObject.SetActive(val))
                .SetLink(gameObject);
        }
    }

    public void SetTweenActive(bool val)
    {
        SetTweenActive(val, false);
    }

    public void KillTween()
    {
        tween.Kill();
    }
}
