/*
 * Moves a star object from a start point out to a random nearby point and then on to a goal, in
 * world or local space. When the goal is reached it raises OnComplete and destroys its own game
 * object, so each instance plays once.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public class StarAnimation : MonoBehaviour
{
    /// <summary>
    /// Radius of the random burst around the start point, in the same space as the positions passed
    /// in: world units for Play, local units for PlayLocal.
    /// </summary>
    [SerializeField] float startCircleDistance = 100f;

    public event Action OnComplete;

    public void Play(Vector3 start, Vector3 goal)
    {
        Debug.Log("StarAnimation_Play==============");

        transform.position = start;
        var startPoint = UnityEngine.Random.insideUnitCircle * startCircleDistance;
        // The first leg runs 0.35 s with OutCirc easing to a random point in the XY circle around
        // start. The 0.25 s second leg to goal is created only when the first leg completes.
        transform.DOMove(start + new Vector3(startPoint.x, startPoint.y), 0.35f)
            .SetEase(Ease.OutCirc)
            .OnComplete(() => {
                transform.DOMove(goal, 0.25f)
                    .OnComplete(() => {
                        OnComplete?.Invoke();
                        // Subscribers are notified before the object is destroyed.
                        Destroy(gameObject);
                    });
            });
    }

    public void PlayLocal(Vector3 start, Vector3 goal)
    {
        Debug.Log("StarAnimation_PlayLocal==============");

        transform.localPosition = start;
        var startPoint = UnityEngine.Random.insideUnitCircle * startCircleDistance;
        // SetRelative makes this target an offset from the starting local position, matching the
        // world version; the second leg to goal is absolute.
        transform.DOLocalMove(new Vector3(startPoint.x, startPoint.y), 0.35f)
            .SetEase(Ease.OutCirc)
            .SetRelative()
            .OnComplete(() => {
                transform.DOLocalMove(goal, 0.25f)
                    .OnComplete(() => {
                        OnComplete?.Invoke();
                        Destroy(gameObject);
                    });
            });
    }
}
