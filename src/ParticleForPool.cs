/*
 * A pooled particle effect that restarts its particle systems and can follow a target each frame.
 * It returns itself to its pool once the given duration has passed, or when the title state
 * starts.
 */
using UnityEngine;
using UniRx;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleForPool : MonoBehaviour
{
    bool isFirstStart = true;
    ComponentPool<ParticleForPool> pool;
    public ParticleSystem[] particles;
    Transform target;

    float time;
    float deleteTime;

    void OnEnable()
    {
        // The title-state subscription is made only on the first enable, so reuse from the pool
        // does not add another one.
        if (!isFirstStart) return;
        isFirstStart = false;
        if (particles[0] == null)
        {
            particles[0] = GetComponent<ParticleSystem>();
        }

        StateManager.Title.OnStart
            .Subscribe(_ => {
                if (pool != null)
                {
                    pool.Return(this);
                }
            });
    }

    void Update()
    {
        if (time > deleteTime)
        {
            if(pool != null)
            {
                pool.Return(this);
            }
        }
        time += Time.deltaTime;

        if (target != null)
        {
            transform.position = target.transform.position;
        }
    }

    public void Play(float duration, ComponentPool<ParticleForPool> pool, Transform target = null)
    {
        if (particles[0] == null)
        {
            particles[0] = GetComponent<ParticleSystem>();
        }

        time = 0;
        this.deleteTime = duration;
        this.pool = pool;
        this.target = target;
        // Calling Stop before Play restarts each system from the beginning when an instance is
        // reused.
        foreach (ParticleSystem particle in particles)
        {
            particle.Stop();
            particle.Play();
        }
    }
}
