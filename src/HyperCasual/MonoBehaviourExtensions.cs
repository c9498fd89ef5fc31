/*
 * MonoBehaviour helpers. DoOnEveryUpdate runs a coroutine that calls onUpdate with the elapsed time
 * once per frame for the duration, then calls onComplete.
 */
using System;
using System.Collections;
using UnityEngine;

namespace HyperCasual
{
    public static class MonoBehaviourExtensions
    {
        public static Coroutine DoOnEveryUpdate(this MonoBehaviour behaviour, float duration, Action<float> onUpdate, Action onComplete)
        {
            return behaviour.StartCoroutine(EveryUpdate(duration, onUpdate, onComplete));
        }

        private static IEnumerator EveryUpdate(float duration, Action<float> onUpdate, Action onComplete)
        {
            for (var elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
            {
                onUpdate(elapsed);
                yield return null;
            }
            onComplete();
        }
    }
}
