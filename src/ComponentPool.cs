/*
 * Pools instances of a prefab component; each new instance is created from the prefab and parented
 * under the given transform.
 */
using UniRx.Toolkit;
using UnityEngine;

public class ComponentPool<T> : ObjectPool<T> where T : Component
{
    readonly T prefab;
    readonly Transform parentTransform;

    public ComponentPool(Transform parentTransform, T prefab)
    {
        this.parentTransform = parentTransform;
        this.prefab = prefab;
    }

    protected override T CreateInstance()
    {
        var newInstance = UnityEngine.Object.Instantiate(prefab);
        // Parenting keeps pooled objects grouped under one transform.
        newInstance.transform.SetParent(parentTransform);
        return newInstance;
    }
}
