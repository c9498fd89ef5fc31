/*
 * Pulses the object's scale in an endless loop while enabled: grow to 1.4 over 0.6 s, then bounce
 * back to 1.0, repeating every 3.6 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class NotificationIconMover : MonoBehaviour
{
    void OnEnable()
    {
        Debug.Log("NotificationIconMover_OnEnable==========");
        // Resets scale so each enable starts the pulse from 1.
        transform.localScale = Vector3.one;
        StartCoroutine(Animation());
    }

    IEnumerator Animation()
    {
        Debug.Log("NotificationIconMover_Animation==========");
        while (true)
        {
            transform.DOScale(1.4f, 0.6f).SetEase(Ease.OutQuad);
            yield return new WaitForSeconds(0.6f);
            transform.DOScale(1.0f, 1.0f).SetEase(Ease.OutBounce);
            yield return new WaitForSeconds(3.0f);
        }
    }
}
